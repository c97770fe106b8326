using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Issue 16: the repair line reached from home. (Its battalion repair popups are tested from PVP and
	/// raid: PVPTests.RepairsTheBattalionThroughTheRepairPopups, RaidTests.RepairsTheUnitThroughTheRepairPopups.)
	/// </summary>
	public class RepairTests
	{
		const string Base = "HomeView/Canvas/basePanel/";

		[Fact]
		public void HomesTimerShowsARunningRepair()
		{
			using (TestGame g = new TestGame())
			{
				HomeTests.ToHome(g, true);
				g.ClickUntil(Base + "MainMenus/btnRepair", "朝霧 ミナ HP 40/100");
				g.Frames(30);
				g.Click("RepairLineView/Units/Unit0");
				g.Frames(30);
				g.Click("RepairLineView/startBtn");
				g.WaitFor("Line0/lblTime \"00:");
				Assert.Contains(g.Server.Received, r => r.Api == "RepairDo" && r.Body.Contains("\"uids\":[11]"));
				g.ClickUntil("RepairLineView/backHomeBtn", Base + "TimeInfoPanel/RepairLineInfoPanel/timeInfoPanel");
				g.ClickUntil(Base + "TimeInfoPanel/RepairLineInfoPanel/timeInfoPanel", "TimeInfoButton(Clone)/lblTime \"00:");
			}
		}
	}
}
