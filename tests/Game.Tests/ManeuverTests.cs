using System.Linq;
using Quarotor.Common.Resource;
using Quarotor.Foundation;
using Xunit;

namespace Game.Tests
{
	/// <summary>The maneuver (ManeuverView), from the maneuver scene.</summary>
	public class ManeuverTests
	{
		const string Node = "ManeuverView/Canvas/maneuverListViewPrefab(Clone)/Content/opponentNodePrefab(Clone)/opponentNodeBody";
		const string Disp = "ManeuverView/OpponentUnitDisp";

		/// <summary>Title → home (maneuvers open from level 5) → the maneuver button; the
		/// first opponent chosen, its units and the player's first unit shown.</summary>
		static TestGame ChooseFirstOpponent()
		{
			TestGame g = HomeTests.Open("lblUserName \"演習相手A\"", "MainMenus/btnManeuvers");
			Assert.Contains("lblUserName \"演習相手B\"", g.Screen);
			g.Click(Node + "/btnSelect");
			g.WaitFor("charaName \"ハルカ\"");
			Assert.Contains("opponentCharaGroupPrefab(Clone)/charaBanner2/charaName \"カエデ\"", g.Screen);
			return g;
		}

		[Fact]
		public void StartsTheManeuverWithTheChosenOpponentAndUnit()
		{
			using (TestGame g = ChooseFirstOpponent())
			{
				g.Click(Disp + "/btnManeuverStart");
				g.WaitFor("CombatView");
				Assert.Contains(g.Server.Received, r => r.Api == "ManeuverStart" && r.Body.Contains("\"idx\":1") && r.Body.Contains("\"oid\":200001"));
				g.WaitFor("BattleResultView", 180f);
				Assert.Contains(g.Server.Received, r => r.Api == "ManeuverResult" && r.Body.Contains("\"opid\":200001"));
				// 相手戦力 (beside 帰還, a sibling of the same name) shows the opponent's unit.
				g.WaitFor("Button(Clone)#2/lblMenu \"相手戦力\"", 60f);
				g.Click("BattleResultView/transCanvas/Button(Clone)#2");
				g.WaitFor("UnitDispWindow(Clone)/unitRow/lblPlayerName \"演習相手A\"");
				// Its member at the level the battle data gives.
				Assert.Contains("UnitDispWindow(Clone)/baseBannerPnl(Clone)/lblCharaLv \"Lv.10\"", g.Screen);
			}
		}

		[Fact]
		public void AnEmptyUnitCannotStartAndBackGoesHome()
		{
			using (TestGame g = ChooseFirstOpponent())
			{
				g.Click(Disp + "/unitDispPrefab(Clone)/unitTab2");
				g.WaitFor("unitName \"第二部隊\"");
				g.Frames(10);
				g.Click(Disp + "/btnManeuverStart");
				g.Frames(60);
				Assert.Equal("ManeuverView", g.Screen.Split('\n')[0]);
				Assert.DoesNotContain(g.Server.Received, r => r.Api == "ManeuverStart");
				Assert.Contains(g.Server.Received, r => r.Api == "ManeuverPlayerUnitList" && r.Body.Contains("\"idx\":2"));

				// Back: the unit screen → the opponent list → home.
				g.Click("ManeuverView/CommonUI/backBtn");
				g.WaitFor("lblUserName \"演習相手A\"");
				g.Click("ManeuverView/CommonUI/backBtn");
				g.WaitFor("HomeView");
			}
		}
	}
}
