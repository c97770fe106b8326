/*
 * Drives the home scene from the title screen as a player would, and gives other test classes
 * their entry points. ToHome plays the new-game flow (agree, name, confirm, post choice). For a
 * returning player it first sets the server's tutorial field, then closes the login bonus and news
 * popups. Open chains ToHome with a sequence of home buttons. ClickUntilGone closes a popup by
 * clicking until its button is gone. The tests cover the player panel and line timers, the reward
 * box, the side menu's record, options and takeover code, each menu's trip to its scene and back,
 * the event banner and the app-end popup.
 */
using System;
using System.Text.Json.Nodes;
using Quarotor.Common.Audio;
using Quarotor.Foundation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The home scene and its popups, reached from the title as a new player.</summary>
	public class HomeTests
	{
		/// <summary>
		/// Prefix of every path under home's basePanel; the title screen's paths use Title.
		/// </summary>
		const string Base = "HomeView/Canvas/basePanel/";
		const string Title = "TitleView/mainCanvas/basePanel/";

		/// <summary>
		/// Title → name → post → home. returning: the server answers a player past the tutorial, whose
		/// startup popups (login bonus, news) are closed unless keepPopups.
		/// </summary>
		internal static void ToHome(TestGame g, bool returning, bool keepPopups = false)
		{
			if (returning)
			{
				// Set before any click, so the home data the game asks for later already carries
				// tuto 0.
				g.Server.SetHome("tuto", 0);
			}
			g.ClickUntil(Title + "btnGameStart", "btnAgree");
			g.ClickUntil(g.PathOf("btnAgree"), "btnDecide");
			g.ClickUntil(g.PathOf("btnDecide"), "nameField");
			// These steps use plain clicks with fixed frame waits instead of waiting for a text.
			// The next check is the wait for PostSelectionView.
			g.Frames(10);
			g.Type(g.PathOf("nameField"), "テスト提督");
			g.Frames(10);
			g.Click(g.PathOf("btnNext"));
			g.Frames(30);
			g.Click(g.PathOf("btnYes"));
			g.WaitFor("PostSelectionView");
			g.ClickUntil(g.PathOf("btnToyama"), "btnDecide");
			// The awaited text differs by case: a returning player lands on the login bonus popup,
			// a new player on the home tutorial box.
			g.ClickUntil(g.PathOf("btnDecide"), returning ? "LoginBonusPopup(Clone)" : "HomeTutorialBox(Clone)");
			g.Frames(10);
			if (returning && !keepPopups)
			{
				// Closing the login bonus brings up the news popup, so this waits for the news
				// popup before closing it in turn.
				g.ClickUntil(Base + "LoginBonusPopup(Clone)/imgPanelBack/btnClose", "PopupScrollNews(Clone)");
				ClickUntilGone(g, Base + "PopupScrollNews(Clone)/btnClose");
			}
		}

		/// <summary>
		/// Title → home as a returning player → each button in turn (paths under home's basePanel) until
		/// text shows: a scene opened as the program opens it, after the title has loaded the bundle list.
		/// </summary>
		internal static TestGame Open(string text, params string[] buttons)
		{
			return Open(new TestGame(), text, buttons);
		}

		/// <summary>As Open, on a game whose server the test has set (the level a locked menu needs).</summary>
		internal static TestGame Open(TestGame g, string text, params string[] buttons)
		{
			ToHome(g, true);
			for (int i = 0; i < buttons.Length; i++)
			{
				// Each button is clicked until the next one shows, and the last until text shows.
				// For example, buttons {"A","B"} with text T click Base+"A" until Base+"B"
				// appears, then Base+"B" until T. With no buttons, the game is left on home.
				g.ClickUntil(Base + buttons[i], i + 1 < buttons.Length ? Base + buttons[i + 1] : text);
			}
			return g;
		}

		/// <summary>Clicks path every half second until it is gone (a popup's button may wait for its loads).</summary>
		internal static void ClickUntilGone(TestGame g, string path)
		{
			// At most 60 clicks, 15 frames apart. The assert fails the test if the path is still
			// on screen.
			for (int i = 0; i < 60 && g.Screen.Contains(path); i++)
			{
				g.Click(path);
				g.Frames(15);
			}
			Assert.DoesNotContain(path, g.Screen);
		}

		[Fact]
		public void HomeShowsThePlayerAndTheLineTimers()
		{
			using (TestGame g = new TestGame())
			{
				g.Server.SetHome("make", JsonNode.Parse("[{\"idx\":1,\"remain\":3725,\"fin\":0},{\"idx\":2,\"remain\":0,\"fin\":1}]"));
				ToHome(g, true);
				// The name is the one typed in ToHome; level and fuel come from the test server's
				// home data.
				Assert.Contains("PlayerInfoPanel/lblName \"テスト提督\"", g.Screen);
				Assert.Contains("PlayerInfoPanel/lblLv \"10\"", g.Screen);
				Assert.Contains("MaterialInfoPanel/lblFuel \"500\"", g.Screen);
				g.ClickUntil(Base + "TimeInfoPanel/InvestigationInfoPanel/timeInfoPanel", "TimeInfoButton(Clone)#2/lblTime \"完了\"");
				// Only the prefix "01:0" is checked, so a few seconds of countdown before the
				// check do not matter.
				Assert.Contains("TimeInfoButton(Clone)/lblTime \"01:0", g.Screen);
			}
		}

		[Fact]
		public void LoginBonusAndNewsOpenFromHomeInfoAndClose()
		{
			using (TestGame g = new TestGame())
			{
				// keepPopups true leaves the login bonus and news popups open so their content can
				// be checked.
				ToHome(g, true, true);
				g.WaitFor("lblBonusTitle \"ログインボーナス 1日目\"");
				Assert.Contains("rewardItem_1/lblDesc \"燃料 ×100\"", g.Screen);
				g.Click(Base + "LoginBonusPopup(Clone)/imgPanelBack/btnClose");
				g.WaitFor("/btnGoto/lblMenu \"移動\"");
				Assert.DoesNotContain("LoginBonusPopup(Clone)", g.Screen);
				ClickUntilGone(g, Base + "PopupScrollNews(Clone)/btnClose");
			}
		}

		[Fact]
		public void RewardBoxTakesOneThenAllAndThenNothing()
		{
			using (TestGame g = new TestGame())
			{
				ToHome(g, true);
				string list = Base + "popupRewardListPrefab(Clone)/";
				string done = Base + "popupRewardConfPrefab(Clone)/";
				g.ClickUntil(Base + "MainMenus/btnReward", "lblCount \"3件\"");
				// Clicking the second row takes that present alone (present_id 2), and the wait is
				// for a row naming it.
				g.ClickUntil(list + "rowList[1]", "rowList[0]/txtName \"着任祝い 弾薬\"");
				Assert.Contains(g.Server.Received, r => r.Api == "RewardGet" && r.Body.Contains("\"present_id\":2"));
				g.ClickUntil(done + "btnClose", "lblCount \"2件\"");
				// After closing the result popup, both the list's count and home's reward badge
				// read 2.
				Assert.Contains("btnReward/baloon/dispNumText \"2\"", g.Screen);
				// Taking all lists the rest in the result popup; its second row is the steel
				// present.
				g.ClickUntil(list + "btnGetAll", "popupRewardConfPrefab(Clone)/rowList[1]/txtName \"着任祝い 鋼材\"");
				g.ClickUntil(done + "btnClose", "lblCount \"0件\"");
				// With 0 presents left, taking all must send no request: the server's received
				// count is compared before and after the click.
				int sent = g.Server.Received.Count;
				g.Click(list + "btnGetAll");
				g.Frames(30);
				Assert.Equal(sent, g.Server.Received.Count);
				Assert.Contains("lblCount \"0件\"", g.Screen);
			}
		}

		[Fact]
		public void SubMenuShowsRecordKeepsVolumesAndIssuesTheTakeoverCode()
		{
			using (TestGame g = new TestGame())
			{
				ToHome(g, true);
				// The record button sits under the side menu panel, so the side menu is opened
				// first.
				g.ClickUntil(Base + "btnSideMenu", "SideMenusPanel/MenusRoot/btnRecord");
				g.ClickUntil(Base + "SideMenusPanel/MenusRoot/btnRecord", "recordMyName \"テスト提督\"");
				g.Click(Base + "PopupRecord(Clone)/btnClose");
				g.Frames(10);
				Assert.DoesNotContain("PopupRecord(Clone)", g.Screen);

				string panel = Base + "SysConfPopup(Clone)/imgPanelBack/imgPanelFront/";
				g.ClickUntil(Base + "SideMenusPanel/MenusRoot/btnOption", "sldVoice");
				// 0.25 and 0.75 are exact in binary floating point, so the exact equality checks
				// after closing are sound.
				g.Slide(panel + "sldBGM", 0.25f);
				g.Slide(panel + "sldVoice", 0.75f);
				g.Click(panel + "btnClose");
				g.Frames(10);
				Assert.DoesNotContain("SysConfPopup(Clone)", g.Screen);
				Assert.Equal(0.25f, SingletonMonoBehaviour<AppData>.Instance.savedata.volumeBGM);
				Assert.Equal(0.75f, SingletonMonoBehaviour<AppData>.Instance.savedata.volumeVoice);

				g.ClickUntil(Base + "SideMenusPanel/MenusRoot/btnOther", "OtherMenusPopup(Clone)/menusRoot/btnTakeOver");
				g.ClickUntil(Base + "OtherMenusPopup(Clone)/menusRoot/btnTakeOver", "inputPassword");
				string takeover = Base + "CreateTakeoverCodePopup(Clone)/imgPanelBack/";
				g.Type(takeover + "inputPassword", "pass1234");
				// Issuing with a password shows a code label whose text begins with TK.
				g.ClickUntil(takeover + "btnIssue", "lblCode \"TK");
				g.Click(takeover + "btnClose");
				g.WaitFor("OtherMenusPopup(Clone)/menusRoot/btnTakeOver");
				g.Click(Base + "OtherMenusPopup(Clone)/btnClose");
				g.Frames(10);
				Assert.DoesNotContain("OtherMenusPopup(Clone)", g.Screen);
				// After the restart, BGM is read back from AppData's save data and voice from
				// SoundManager's voice source, showing the saved volumes are applied again.
				g.Restart();
				g.Frames(10);
				Assert.Equal(0.25f, SingletonMonoBehaviour<AppData>.Instance.savedata.volumeBGM);
				Assert.Equal(0.75f, SoundManager.Instance.SourceVoice.volume);
			}
		}

		[Fact]
		public void MenuButtonsLeaveForTheirScenesAndBackReturnsHome()
		{
			using (TestGame g = new TestGame())
			{
				ToHome(g, true);
				const string Frame = "MainFunction/MenuList/";
				const string FrameHome = "GlobalBox/mainFunctionCanvas/MainFunction/MenuList/btnHome";
				// home button (under basePanel), the scene it leaves for, that scene's back button
				string[,] trips = {
					{ "MainMenus/btnSally", "AreaSelectView", "AreaSelectView/CommonUI/backBtn" },
					{ "MainMenus/btnRepair", "RepairLineView", "RepairLineView/backHomeBtn" },
					{ Frame + "btnAreaSelect", "AreaSelectView", "AreaSelectView/CommonUI/backBtn" },
					{ "MainMenus/btnForm", "UnitOrganizationView", FrameHome },
					{ "MainMenus/btnInvestigation", "InvestigationView", "InvestigationView/Canvas/CommonUI/btnBack" },
					{ Frame + "btnInvestigation", "InvestigationView", "InvestigationView/Canvas/CommonUI/btnBack" },
					{ "MainMenus/btnShop", "ShopView", "ShopView/btnBack" },
					{ "MainMenus/btnPvP", "PVPView", "PVPView/Canvas/PVPMainRoot(Clone)/btnBack" },
					{ Frame + "btnPVP", "PVPView", "PVPView/Canvas/PVPMainRoot(Clone)/btnBack" },
					{ "MainMenus/btnRaid", "RaidView", FrameHome },
					{ Frame + "btnRaid", "RaidView", FrameHome },
					{ "MainMenus/btnManeuvers", "ManeuverView", "ManeuverView/CommonUI/backBtn" },
					{ "SideMenusPanel/MenusRoot/btnDictionary", "CharaDictionaryView", "CharaDictionaryView/backBtn" },
				};
				// Each row of trips holds the home button, the scene name awaited after clicking
				// it, and that scene's back button. Some scenes go back through the global home
				// button instead.
				for (int i = 0; i < trips.GetLength(0); i++)
				{
					// Side-menu buttons only show while the side panel is open, so it is opened
					// before the click.
					if (trips[i, 0].StartsWith("SideMenusPanel"))
					{
						g.ClickUntil(Base + "btnSideMenu", Base + trips[i, 0]);
					}
					g.ClickUntil(Base + trips[i, 0], trips[i, 1]);
					// The back button is clicked until home's repair button is back on screen.
					g.ClickUntil(trips[i, 2], Base + "MainMenus/btnRepair", 90f);
					// Waiting for the player's name makes sure home has filled in before the next
					// trip starts.
					g.WaitFor("PlayerInfoPanel/lblName \"テスト提督\"");
				}
			}
		}

		/// <summary>The event banner's arrow, the story before the event popup, the popup's report.</summary>
		[Fact]
		public void TheEventBannerPlaysItsStoryThenOpensThePopup()
		{
			using (TestGame g = new TestGame())
			{
				ToHome(g, true);
				string banner = Base + "pnlEventBanner/";
				string popup = Base + "popupEventMainPrefab(Clone)/";
				// The banners switch every five seconds: just after a switch the arrows and the banner are pressed in time.
				g.WaitFor("btnBanner/lblMenu \"夏の演習週間\"");
				g.WaitFor("btnBanner/lblMenu \"梅雨の特別作戦\"");
				g.Click(banner + "btnNext");
				g.WaitFor("btnBanner/lblMenu \"夏の演習週間\"");
				g.Click(banner + "btnPrev");
				g.WaitFor("btnBanner/lblMenu \"梅雨の特別作戦\"");
				// Clicking the shown banner first plays its story, whose opening line is awaited.
				g.Click(banner + "btnBanner");
				g.WaitFor("lblMessage \"提督、梅雨の特別作戦が始まりました。\"");
				// Clicking the story's message box advances it until the event popup's caption
				// shows. The game then reports the story as watched, with eid 1.
				g.ClickUntil("GlobalBox/globalBoxCanvas/EventADVBase(Clone)/MessageBox", popup + "popup/txtCaption \"梅雨の特別作戦\"");
				Assert.Contains(g.Server.Received, r => r.Api == "EventAdvWatched" && r.Body.Contains("\"eid\":1"));
				// The eleventh menu button opens the report, whose scroll text is checked.
				g.ClickUntil(popup + "btnMenues[10]", "txtScroll \"\\n各エリアのユニオンポイントの集計はイベント終了後に発表されます。\"");
			}
		}

		[Fact]
		public void AppEndPopupFreezesHomeUntilNo()
		{
			using (TestGame g = new TestGame())
			{
				ToHome(g, true);
				bool closed = false;
				// The popup is loaded from Resources and placed under the global canvas, outside
				// the game's own flows.
				AppEndPopup popup = UnityEngine.Object.Instantiate(Resources.Load<AppEndPopup>("Prefabs/Common/Popup/AppEndPopup"));
				popup.transform.SetParent(SingletonMonoBehaviour<GlobalBox>.Instance.GlobalCanvas);
				// The close callback only records that it ran, which is checked after No.
				popup.Show(act => closed = true);
				g.Frames(10);
				// While the popup is up, the reward button must not open the reward list.
				g.Click(Base + "MainMenus/btnReward");
				g.Frames(30);
				Assert.DoesNotContain("popupRewardListPrefab(Clone)", g.Screen);
				g.Click(g.PathOf("AppEndPopup(Clone)/imgPanelBack/btnNo"));
				g.Frames(30);
				Assert.True(closed);
				// Once the popup is closed, home answers clicks again.
				g.ClickUntil(Base + "MainMenus/btnReward", "lblCount \"3件\"");
			}
		}
	}
}
