using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The repair line reached from home. (Its battalion repair popups are tested from PVP and
	/// raid: PVPTests.RepairsTheBattalionThroughTheRepairPopups, RaidTests.RepairsTheUnitThroughTheRepairPopups.)
	/// </summary>
	public class RepairTests
	{
		const string Base = "HomeView/Canvas/basePanel/";

		/// <summary>Picks the first listed unit and starts its repair on line 0.</summary>
		static void RepairFirstUnit(TestGame g)
		{
			g.Frames(30);
			g.Click("RepairLineView/Units/Unit0");
			g.Frames(30);
			g.ClickUntil("RepairLineView/startBtn", "Line0/lblTime \"00:");
		}

		[Fact]
		public void HomesTimerShowsARunningRepair()
		{
			using (TestGame g = new TestGame())
			{
				HomeTests.ToHome(g, true);
				g.ClickUntil(Base + "MainMenus/btnRepair", "朝霧 ミナ HP 40/100");
				RepairFirstUnit(g);
				Assert.Contains(g.Server.Received, r => r.Api == "RepairDo" && r.Body.Contains("\"uids\":[11]"));
				g.ClickUntil("RepairLineView/backHomeBtn", Base + "TimeInfoPanel/RepairLineInfoPanel/timeInfoPanel");
				g.ClickUntil(Base + "TimeInfoPanel/RepairLineInfoPanel/timeInfoPanel", "TimeInfoButton(Clone)/lblTime \"00:");
			}
		}

		/// <summary>After the last rapid repair item the check box is off, and the next repair is a plain one.</summary>
		[Fact]
		public void TheCheckBoxIsOffAfterTheLastRapidRepairItem()
		{
			using (TestGame g = new TestGame())
			{
				HomeTests.ToHome(g, true);
				g.ClickUntil(Base + "MainMenus/btnRepair", "朝霧 ミナ HP 40/100");
				RepairFirstUnit(g);
				g.ClickUntil("RepairLineView/Lines/Line0/btnFast", "lblItemNum \"0\"");
				g.Click("RepairLineView/checkBox");
				RepairFirstUnit(g);
				Assert.Contains("\"fast\":0", g.Server.Received.Last(r => r.Api == "RepairDo").Body);
			}
		}
	}
}
