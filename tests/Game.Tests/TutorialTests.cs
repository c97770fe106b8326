/*
 * Plays a new player's tutorial from home through the sortie, battle result and repair, then back
 * home to its end, using the HomeTests and SortieTests helpers. It then checks that a second
 * TestGame on the same save folder reaches home without registering again.
 */
using Xunit;

namespace Game.Tests
{
	/// <summary>A new player's tutorial to its end, and the server knowing the player on the next run.</summary>
	public class TutorialTests
	{
		const string Base = "HomeView/Canvas/basePanel/";
		const string Next = "BattleResultView/transCanvas/Button(Clone)";

		[Fact]
		public void ANewPlayersTutorialEndsWithTheMenuOpen()
		{
			using (TestGame g = new TestGame())
			{
				HomeTests.ToHome(g, false);
				g.ClickUntil(Base + "HomeTutorialBox(Clone)", "「出撃」を押してください。");
				g.ClickUntil(Base + "MainMenus/btnSally", "ExpeditionTutorial(Clone)/lblMessage");
				HomeTests.ClickUntilGone(g, "GlobalBox/globalBoxCanvas/basePanel/ExpeditionTutorial(Clone)");
				SortieTests.ToUnitSelect(g);
				g.ClickUntil(g.PathOf("battleStartBtn"), "CombatView");
				// The battle runs on its own, so this waits up to 300 s of game time for the
				// result scene.
				g.WaitFor("BattleResultView", 300f);
				g.ClickUntil(Next, "ResultTutorial(Clone)/lblMessage \"戦闘に勝利しました。\"");
				HomeTests.ClickUntilGone(g, "GlobalBox/globalBoxCanvas/basePanel/ResultTutorial(Clone)");
				g.ClickUntil(Next, "戦闘で傷ついた隊員は修理区画で回復できます。");
				g.ClickUntil(Base + "HomeTutorialBox(Clone)", "「修理」を押して、隊員を修理しましょう。");
				g.ClickUntil(Base + "MainMenus/btnRepair", "RepairLineView/Units/Unit0");
				// The repair view on the main camera must be in tutorial mode at this step.
				Assert.True(UnityEngine.GameObject.Find("MainCamera").GetComponent<RepairLineView>().tutorialFlag);
				g.Frames(30);
				g.Click("RepairLineView/Units/Unit0");
				g.Frames(30);
				g.ClickUntil("RepairLineView/startBtn", "Line0/lblTime \"00:");
				g.ClickUntil("GlobalBox/mainFunctionCanvas/MainFunction/MenuList/btnHome", "これで基本の説明は終わりです。");
				HomeTests.ClickUntilGone(g, Base + "HomeTutorialBox(Clone)");
				// homeTutorialType reaches Finish only once the closing tutorial box has been
				// clicked away.
				Assert.Equal(TutorialDef.HomeStartTutorial.Finish, AppData.Instance.homeTutorialType);
				HomeTests.ClickUntilGone(g, Base + "popupMissionBingoPrefab(Clone)/imgPanelBack/btnClose");
				g.ClickUntil(Base + "MainMenus/btnShop", "ShopView");
			}
		}

		[Fact]
		public void ASecondRunKnowsThePlayer()
		{
			string dataDir;
			using (TestGame first = new TestGame())
			{
				HomeTests.ToHome(first, false);
				dataDir = first.DataDir;
			}
			// The new TestGame boots the engine and starts a new server on the first run's data
			// folder, which the first run's Dispose left in place.
			using (TestGame g = new TestGame(dataDir: dataDir))
			{
				g.ClickUntil("TitleView/mainCanvas/basePanel/btnGameStart", "HomeView");
				g.WaitFor("PlayerInfoPanel/lblName \"テスト提督\"");
				// The tutorial goes on where the first run left it.
				g.WaitFor("着任おめでとうございます、提督。");
				// Only this run's server is checked, so no PlayerMake may be sent at all.
				Assert.DoesNotContain(g.Server.Received, r => r.Api == "PlayerMake");
			}
		}
	}
}
