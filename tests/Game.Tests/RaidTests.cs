/*
 * Drives the raid screen end to end through TestGame. Each test goes from the title to the raid
 * view, clicks objects by hierarchy path, waits on screen text, and checks the requests the server
 * recorded. Two internal helpers are shared: ClickUntilGone retries a click until a text leaves
 * the screen, and ServerDownAndCacheGone stops the server and empties the bundle cache so that
 * later bundle loads fail. Every test disposes its own game through using.
 */
using System.IO;
using System.Linq;
using Quarotor.Common.Resource;
using Quarotor.Foundation;
using Xunit;

namespace Game.Tests
{
	/// <summary>The raid window (RaidView), from the raid scene.</summary>
	public class RaidTests
	{
		/// <summary>
		/// Path prefixes the clicks below build on: Window is the main raid window, and Popups is
		/// the canvas the raid popups are placed under.
		/// </summary>
		const string Window = "RaidView/transCanvas/RaidMainWindow(Clone)";
		const string Popups = "RaidView/transPopupCanvas";

		/// <summary>Title → home → the raid button.</summary>
		static TestGame Start()
		{
			return HomeTests.Open("マグマ軍遊撃要塞", "MainMenus/btnRaid");
		}

		/// <summary>Clicks path until text leaves the screen (a popup takes clicks once its images are in).</summary>
		internal static void ClickUntilGone(TestGame g, string path, string text)
		{
			// Gives up after 60 rounds of 15 frames (900 frames); the assert below then fails if
			// text is still shown.
			for (int i = 0; i < 60 && g.Screen.Contains(text); i++)
			{
				// Clicks only when a screen line ends exactly in path, so a longer path that
				// merely starts with it does not count.
				if (g.Screen.Contains(path + "\n")) g.Click(path);
				g.Frames(15);
			}
			Assert.DoesNotContain(text, g.Screen);
		}

		/// <summary>The server goes down and the bundles the title stored are gone, so a bundle asked for now fails to load.</summary>
		internal static void ServerDownAndCacheGone(TestGame g)
		{
			// The server is stopped first, so nothing can be fetched again after the stored files
			// are removed.
			g.Server.Stop();
			// Files in every subfolder are deleted, but the folders themselves stay.
			foreach (string file in Directory.GetFiles(CacheWWWC.GetCacheDirPath(), "*", SearchOption.AllDirectories))
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void ListsTheBossesWithTheirHpAndShowsARecord()
		{
			using (TestGame g = Start())
			{
				Assert.Contains("6,000/10,000", g.Screen);
				Assert.Contains("マグマ軍重装甲艦", g.Screen);
				g.Click(Window + "/transBossList/pnlBossBase(Clone)/btnRecord");
				g.WaitFor("RaidRecordModal(Clone)/lblUserJoin \"9回\"");
				Assert.Contains("lblBossName \"マグマ軍遊撃要塞\"", g.Screen);
				// The record request names boss 301, the boss whose panel was clicked.
				Assert.Contains(g.Server.Received, r => r.Api == "RaidRecord" && r.Body.Contains("\"rbid\":301"));
			}
		}

		[Fact]
		public void AttackGoesToTheRaidBattleAndPostsTheResult()
		{
			using (TestGame g = Start())
			{
				g.Click(Window + "/transBossList/pnlBossBase(Clone)/btnAttack");
				g.WaitFor("CombatView");
				Assert.Contains(g.Server.Received, r => r.Api == "RaidBattleStart" && r.Body.Contains("\"rbid\":301"));
				g.WaitFor("BattleResultView", 180f);
				// The result carries both the boss id 301 and the battle id 9001.
				Assert.Contains(g.Server.Received, r => r.Api == "RaidResult" && r.Body.Contains("\"rbid\":301") && r.Body.Contains("\"rbdid\":9001"));

				// Won (the stand-in's unit outclasses the boss): experience, then the raid reward.
				g.WaitFor("lblResult \"勝利\"");
				g.WaitFor("Button(Clone)/lblMenu \"次へ\"");
				Assert.Contains("CharaStat(Clone) \"ハルカ Lv.30 EXP+20\"", g.Screen);
				g.Click("BattleResultView/transCanvas/Button(Clone)");
				g.WaitFor("lblDmg \"今回与えたダメージ：12%\"");
				string screen = g.Screen;
				Assert.Contains("lblTotalDmg \"与えたダメージ合計：52%\"", screen);
				Assert.Contains("lblTitle3 \"成\"", screen);
				Assert.Contains("RwdFuel/lblNum \"100\"", screen);
				Assert.Contains("RewardItem(Clone)/lblName \"高速修理材\"", screen);
				g.Click("BattleResultView/transCanvas/RaidReward(Clone)/btnClose");
				g.WaitFor("RaidView", 5f);
				g.WaitFor("マグマ軍遊撃要塞");
			}
		}

		[Fact]
		public void ReliefRewardAndRule()
		{
			using (TestGame g = Start())
			{
				g.Click(Window + "/transBossList/pnlBossBase(Clone)/btnRelief");
				g.WaitFor("RaidReliefPopup(Clone)/btnAllRelief");
				g.Click(Popups + "/RaidReliefPopup(Clone)/btnAllRelief");
				g.Frames(30);
				// Relieving all sends open 2 for boss 301, and the popup then closes by itself.
				Assert.Contains(g.Server.Received, r => r.Api == "RaidRescue" && r.Body.Contains("\"rbid\":301") && r.Body.Contains("\"open\":2"));
				Assert.DoesNotContain("RaidReliefPopup", g.Screen);

				// The beaten boss's reward: the popup, then the boss leaves the list.
				g.Click(Window + "/transBossList/pnlBossBase(Clone)#2/btnReward");
				g.WaitFor("司令官の貢献度：25%");
				Assert.Contains("高速修理材", g.Screen);
				Assert.Contains(g.Server.Received, r => r.Api == "RaidGetReward" && r.Body.Contains("\"rbid\":302"));
				g.Click(Popups + "/RaidRewardPopup(Clone)/btnClose");
				g.Frames(60);
				Assert.DoesNotContain("pnlBossBase(Clone)#2", g.Screen);

				g.Click(Window + "/btnRule");
				g.WaitFor("RaidRulePopup(Clone)/imgRule");
				// the rule's four pages, one by one
				for (int page = 2; page <= 4; page++)
				{
					// Next steps from page 1 to 4; ClickUntil clicks again until the named image
					// shows.
					g.ClickUntil(Popups + "/RaidRulePopup(Clone)/btnNext", "imgRule [image: raidtutorial_0" + page + "]");
				}
				// and back by the page buttons, each showing its own page
				for (int page = 3; page >= 1; page--)
				{
					// btnList is zero-based, so page 3 is btnList[2], down to page 1 at
					// btnList[0].
					g.ClickUntil(Popups + "/RaidRulePopup(Clone)/btnList[" + (page - 1) + "]", "imgRule [image: raidtutorial_0" + page + "]");
				}
				ClickUntilGone(g, Popups + "/RaidRulePopup(Clone)/btnClose", "RaidRulePopup");
			}
		}

		[Fact]
		public void ARuleWhoseImagesFailToLoadOpensBlankAndCloses()
		{
			using (TestGame g = Start())
			{
				// Done before the rule opens, so its images have neither server nor cache to load
				// from.
				ServerDownAndCacheGone(g);
				g.Click(Window + "/btnRule");
				g.WaitFor("RaidRulePopup(Clone)/imgRule");
				g.Click(Popups + "/RaidRulePopup(Clone)/btnNext");
				ClickUntilGone(g, Popups + "/RaidRulePopup(Clone)/btnClose", "RaidRulePopup");
				// No tutorial image name appears, even after Next, so the popup stayed blank
				// throughout.
				Assert.DoesNotContain("raidtutorial", g.Screen);
			}
		}

		[Fact]
		public void RepairsTheUnitThroughTheRepairPopups()
		{
			using (TestGame g = Start())
			{
				g.Click(Window + "/btnRepair");
				g.WaitFor("UnitInfo/UnitName \"第一部隊\"");
				g.Frames(5);
				g.Click(Popups + "/RepairBattalionConfPopup(Clone)/popup/popupYesBtn");
				g.WaitFor("RepairBattalionResultPopup(Clone)/popup/popupCloseBtn");
				Assert.Contains(g.Server.Received, r => r.Api == "RepairUnitDo");
				// Counted before the close click, so the later check shows that closing the result
				// popup asks for raid home again.
				int homes = g.Server.Received.Count(r => r.Api == "RaidHome");
				g.Click(Popups + "/RepairBattalionResultPopup(Clone)/popup/popupCloseBtn");
				g.Frames(60);
				Assert.DoesNotContain("RepairBattalionResultPopup", g.Screen);
				Assert.True(g.Server.Received.Count(r => r.Api == "RaidHome") > homes);
			}
		}
	}
}
