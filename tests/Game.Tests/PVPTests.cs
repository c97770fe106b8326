/*
 * Drives the PVP screens from the home screen, clicking object paths built from Main and Popups,
 * waiting for text in g.Screen and checking the requests g.Server.Received holds. Start opens PVP
 * with the server's usual answers. ClassUpBattle first puts a fixed PVPResult answer into
 * g.Server.Answers, so its battle ends in a class-up. Each test disposes its TestGame through
 * using.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Quarotor.Common.Resource;
using Quarotor.Foundation;
using Xunit;

namespace Game.Tests
{
	/// <summary>PVP (PVPView), from the PVP scene.</summary>
	public class PVPTests
	{
		/// <summary>
		/// Prefix of the PVP main root's buttons; "(Clone)" is the name Unity gives an instantiated
		/// prefab.
		/// </summary>
		const string Main = "PVPView/Canvas/PVPMainRoot(Clone)";
		/// <summary>
		/// Prefix of the canvas that the PVP modals and popups are created under.
		/// </summary>
		const string Popups = "PVPView/Canvas_Popup";

		/// <summary>Title → home (the player is at level 10: PVP opens there) → the PVP button.</summary>
		static TestGame Start()
		{
			// The first argument is the text Open waits for, so callers only click Main's buttons
			// once the class name shows.
			return HomeTests.Open("lblClassName \"ブロンズ\"", "MainMenus/btnPvP");
		}

		[Fact]
		public void HomeShowsClassPointsCoinsAndAnOpponentsUnits()
		{
			using (TestGame g = Start())
			{
				// Points show with a thousands separator and coins with a "×" prefix.
				Assert.Contains("lblPoint \"1,250pt\"", g.Screen);
				Assert.Contains("lblCoinNum \"×100\"", g.Screen);
				g.Click(Main + "/btnRanking");
				g.WaitFor("lblPlayerName \"ランカーA\"");
				string row = g.PathOf("lblPlayerName \"ランカーA\"");
				// The row is the label's path without its last segment, and btnUnitDisp is that
				// row's sibling of lblPlayerName.
				g.Click(row.Substring(0, row.LastIndexOf('/')) + "/btnUnitDisp");
				g.WaitFor("総合戦力:9800");
				Assert.Contains("UnitCheckPopup(Clone)/playerUnitRow/lblPlayerName \"ランカーA\"", g.Screen);
				// The unit popup is filled from a FriendDetail request that names the ranker's
				// player id.
				Assert.Contains(g.Server.Received, r => r.Api == "FriendDetail" && r.Body.Contains("\"other_pid\":200011"));
			}
		}

		[Fact]
		public void BattleGoesToThePvpBattleAndPostsTheResult()
		{
			using (TestGame g = Start())
			{
				g.Click(Main + "/btnBattle");
				g.WaitFor("lblRivalName \"対戦相手C\"");
				g.WaitFor("CombatView");
				Assert.Contains(g.Server.Received, r => r.Api == "PVPBattleStart");
				// The long limit (180f) lets the battle play out before the result screen loads.
				g.WaitFor("BattleResultView", 180f);
				Assert.Contains(g.Server.Received, r => r.Api == "PVPResult" && r.Body.Contains("\"tkn\":2"));
				// The points screen (lost against the stronger rival), then back to PVP home.
				g.WaitFor("lblLeader \"ハルカ\"");
				// 1,260 is 10 above the 1,250pt the PVP home shows.
				g.WaitFor("TotalPoint \"1,260\"");
				g.WaitFor("Button(Clone)/lblMenu \"帰還\"");
				// 相手戦力 opens the rival's unit, then 帰還 goes on.
				g.Click(g.PathOf("lblMenu \"相手戦力\"").Replace("/lblMenu", ""));
				g.WaitFor("UnitDispWindow(Clone)/unitRow/lblPlayerName \"対戦相手C\"");
				g.WaitFor("Button(Clone)/lblMenu \"帰還\"");
				g.Click(g.PathOf("lblMenu \"帰還\"").Replace("/lblMenu", ""));
				// A short limit (5f): PVPView must load soon after 帰還.
				g.WaitFor("PVPView", 5f);
				g.WaitFor("lblClassName \"ブロンズ\"");
			}
		}

		[Fact]
		public void RankingRuleAndStoryOpenAndClose()
		{
			using (TestGame g = Start())
			{
				g.Click(Main + "/btnRanking");
				g.WaitFor("lblPlayerName \"ランカーB\"");
				Assert.Contains(g.Server.Received, r => r.Api == "PVPRanking");
				// The class tab, then the current-ranking tab again.
				g.Click(Popups + "/PVPRankingModal(Clone)/btnClassInfo");
				g.Frames(30);
				// Once the class tab is open, no ranker row remains on the screen.
				Assert.DoesNotContain("lblPlayerName \"ランカーB\"", g.Screen);
				g.Click(Popups + "/PVPRankingModal(Clone)/btnRankingNow");
				g.WaitFor("lblPlayerName \"ランカーB\"");
				RaidTests.ClickUntilGone(g, Popups + "/PVPRankingModal(Clone)/btnBack", "PVPRankingModal");

				g.Click(Main + "/btnRule");
				g.WaitFor("PVPRuleRoot(Clone)/imgRule");
				for (int page = 2; page <= 4; page++)
				{
					// Image names join "pvptutorial_0" and the page number, so page 2 must show
					// pvptutorial_02; the fixed "0" only fits pages below 10.
					g.ClickUntil(g.PathOf("PVPRuleRoot(Clone)/btnNext"), "imgRule [image: pvptutorial_0" + page + "]");
				}
				// and back by the page buttons, each showing its own page
				for (int page = 3; page >= 1; page--)
				{
					// btnList is zero-based: page 3 is btnList[2]. The loop runs 3, 2, 1, so each
					// click changes the shown page.
					g.ClickUntil(Popups + "/PVPRuleRoot(Clone)/btnList[" + (page - 1) + "]", "imgRule [image: pvptutorial_0" + page + "]");
				}
				RaidTests.ClickUntilGone(g, Main + "/btnBack", "PVPRuleRoot");

				g.Click(Main + "/btnStory");
				g.WaitFor("PVPStoryRoot(Clone)/imgStory");
				RaidTests.ClickUntilGone(g, Popups + "/PVPStoryRoot(Clone)/btnClose", "PVPStoryRoot");
				// The screen dump's first line must be exactly PVPView, so no other scene has
				// taken over once the story closes.
				Assert.Equal("PVPView", g.Screen.Split('\n')[0]);
			}
		}

		[Fact]
		public void RuleAndStoryWhoseImagesFailToLoadOpenBlankAndClose()
		{
			using (TestGame g = Start())
			{
				// From here no rule or story image can be fetched, yet both windows must still
				// open and close.
				RaidTests.ServerDownAndCacheGone(g);
				g.Click(Main + "/btnRule");
				g.WaitFor("PVPRuleRoot(Clone)/imgRule");
				RaidTests.ClickUntilGone(g, Main + "/btnBack", "PVPRuleRoot");
				g.Click(Main + "/btnStory");
				g.WaitFor("PVPStoryRoot(Clone)/imgStory");
				RaidTests.ClickUntilGone(g, Popups + "/PVPStoryRoot(Clone)/btnClose", "PVPStoryRoot");
				Assert.DoesNotContain("pvptutorial", g.Screen);
			}
		}

		[Fact]
		public void TheShownPagesButtonStaysSelectedWhenClicked()
		{
			using (TestGame g = Start())
			{
				const string Rule = Popups + "/PVPRuleRoot(Clone)";
				g.Click(Main + "/btnRule");
				g.WaitFor("PVPRuleRoot(Clone)/imgRule [image: pvptutorial_01]");
				g.Click(Rule + "/btnNext");
				g.WaitFor("imgRule [image: pvptutorial_02]");
				// onSprite on btnList[1] marks the second page as the one on show.
				Assert.Contains(Rule + "/btnList[1]/buttonSprite [image: onSprite]", g.Screen);
				// The button of the page on show, clicked again, keeps its selection.
				g.Click(Rule + "/btnList[1]");
				g.Frames(30);
				Assert.Contains(Rule + "/btnList[1]/buttonSprite [image: onSprite]", g.Screen);
				Assert.Contains("imgRule [image: pvptutorial_02]", g.Screen);
			}
		}

		/// <summary>Title → PVP → battle, whose result is a class-up to class 3 with these rewards (JSON array).</summary>
		static TestGame ClassUpBattle(string rewards)
		{
			TestGame g = new TestGame();
			// The rewards text goes into "rwd" unchanged, so it must be a JSON array. The point
			// total 1280 is the 1,250 shown at home plus win 20 and entry 10. cls_next 3 is the
			// class the result screen shows.
			g.Server.Answers["PVPResult"] = JsonNode.Parse("{\"isWin\":true,\"member\":[{\"idx\":1,\"hp_p\":70,\"mvp\":1,\"skill\":[],\"nickName\":\"ハルカ\",\"imgID\":\"wg_10001\",\"voiceID\":\"wg_10001\"}],"
				+ "\"enemyMember\":[],\"leader\":1,\"result\":{\"cls_now\":2,\"cls_next\":3,\"is_up\":1},\"point\":{\"win\":20,\"bonus\":0,\"entry\":10,\"dtl\":[],\"total\":1280},"
				+ "\"rwd\":" + rewards + "}").AsObject();
			// The TestGame is passed in so that the answer set above is kept when the game opens.
			HomeTests.Open(g, "lblClassName \"ブロンズ\"", "MainMenus/btnPvP");
			g.Click(Main + "/btnBattle");
			g.WaitFor("BattleResultView", 180f);
			return g;
		}

		[Fact]
		public void AClassUpResultShowsTheNewClassAndTheReward()
		{
			using (TestGame g = ClassUpBattle("[{\"type\":4,\"id\":0,\"name\":\"特別勲章\",\"num\":1}]"))
			{
				// "\\n" is a backslash and an n, so the screen text must contain those two
				// characters, not a line break.
				g.WaitFor("クラスアップ報酬:\\n『特別勲章』が報酬に送られました。", 60f);
				Assert.Contains("Class/ClassImg [image: Images/BattleResult/PointGet/class_3]", g.Screen);
			}
		}

		[Fact]
		public void AClassUpWithoutARewardShowsTheNewClassAndGoesOn()
		{
			using (TestGame g = ClassUpBattle("[]"))
			{
				g.WaitFor("Class/ClassImg [image: Images/BattleResult/PointGet/class_3]", 60f);
				// With an empty reward array the result screen still reaches its 帰還 button.
				g.WaitFor("Button(Clone)/lblMenu \"帰還\"");
				// No class-up item icon was queued, so none is read from the loaded bundles.
				Assert.DoesNotContain(UnityEngine.Engine.Errors, e => e.Contains("WaitForLoadItemAndLeader"));
			}
		}

		[Fact]
		public void ExchangesAnItemForMedalsAndRefusesADearerOne()
		{
			using (TestGame g = Start())
			{
				const string Modal = Popups + "/PVPItemExModal(Clone)";
				const string Confirm = Popups + "/PVPItemExConfirmPopup(Clone)";
				g.Click(Main + "/btnItemEx");
				g.WaitFor("lblName \"特別勲章\"");

				// 500 medals against 100 held: the exchange button stays off.
				g.Click(Modal + "/transItems/btnItemBase(Clone)#3");
				g.WaitFor("lblNeedCoins \"500\"");
				g.Click(Confirm + "/btnExchange");
				g.Frames(30);
				// After 30 frames the press has still sent no exchange request.
				Assert.DoesNotContain(g.Server.Received, r => r.Api == "PVPItemExchangeDo");
				RaidTests.ClickUntilGone(g, Confirm + "/btnCancel", "PVPItemExConfirmPopup");

				g.Click(Modal + "/transItems/btnItemBase(Clone)");
				g.WaitFor("lblNeedCoins \"30\"");
				g.Click(Confirm + "/btnExchange");
				g.WaitFor("popupItemExDone/pnlItem/lblName \"高速修理材\"");
				Assert.Contains(g.Server.Received, r => r.Api == "PVPItemExchangeDo" && r.Body.Contains("\"exid\":1") && r.Body.Contains("\"num\":1"));
				RaidTests.ClickUntilGone(g, Confirm + "/popupItemExDone/btnClose", "PVPItemExConfirmPopup");
				// 100 medals less the 30 spent leaves 70.
				g.WaitFor("lblMyCoin \"×70\"");
				RaidTests.ClickUntilGone(g, Modal + "/btnBack", "PVPItemExModal");
				// The PVP main screen's coin count shows the same 70 once the modal is closed.
				Assert.Contains("lblCoinNum \"×70\"", g.Screen);
			}
		}

		[Fact]
		public void RepairsTheBattalionThroughTheRepairPopups()
		{
			using (TestGame g = Start())
			{
				g.Click(Main + "/btnRepair");
				g.WaitFor("UnitInfo/UnitName \"PVP兵団\"");
				g.Frames(5);
				g.Click(Popups + "/RepairBattalionConfPopup(Clone)/popup/popupYesBtn");
				g.WaitFor("RepairBattalionResultPopup(Clone)/popup/popupCloseBtn");
				Assert.Contains(g.Server.Received, r => r.Api == "RepairUnitDo");
				// PVPHome requests are counted before the result popup closes, so the check below
				// proves that closing it asked for the PVP home again.
				int homes = g.Server.Received.Count(r => r.Api == "PVPHome");
				RaidTests.ClickUntilGone(g, Popups + "/RepairBattalionResultPopup(Clone)/popup/popupCloseBtn", "RepairBattalionResultPopup");
				g.WaitFor("lblClassName \"ブロンズ\"");
				Assert.True(g.Server.Received.Count(r => r.Api == "PVPHome") > homes);
			}
		}
	}
}
