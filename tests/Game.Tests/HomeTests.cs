using System;
using System.Text.Json.Nodes;
using Quarotor.Common.Audio;
using Quarotor.Foundation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>Issue 5: the home scene and its popups, reached from the title as a new player.</summary>
	public class HomeTests
	{
		const string Base = "HomeView/Canvas/basePanel/";
		const string Title = "TitleView/mainCanvas/basePanel/";

		/// <summary>
		/// Title → name → post → home. returning: the server answers a player past the tutorial, whose
		/// startup popups (login bonus, news) are closed unless keepPopups.
		/// </summary>
		static void ToHome(TestGame g, bool returning, bool keepPopups = false)
		{
			if (returning)
			{
				g.Server.SetHome("tuto", 0);
			}
			g.WaitFor("AttentionPanel(Clone)");
			g.Click(Title + "AttentionPanel(Clone)");
			ClickUntil(g, Title + "btnGameStart", "ConfirmTOSPopup(Clone)/btnAgree");
			ClickUntil(g, Title + "ConfirmTOSPopup(Clone)/btnAgree", "ResourceInfoPopup(Clone)/imgPanelBack/btnDecide");
			ClickUntil(g, Title + "ResourceInfoPopup(Clone)/imgPanelBack/btnDecide", "nameField");
			g.Type(Title + "NameInputPopup/imgPanelBack/nameField", "テスト提督");
			ClickUntil(g, Title + "NameInputPopup/imgPanelBack/btnNext", "btnToyama", Title + "NameInputPopup/imgPanelBack/btnYes");
			ClickUntil(g, "PostSelectionView/mainCanvas/basePanel/btnToyama", "PostAreaInfoPanel(Clone)/imgPanelBack/btnDecide");
			ClickUntil(g, "PostSelectionView/mainCanvas/basePanel/PostAreaInfoPanel(Clone)/imgPanelBack/btnDecide", returning ? "LoginBonusPopup(Clone)" : "HomeTutorialBox(Clone)");
			if (returning && !keepPopups)
			{
				ClickUntil(g, Base + "LoginBonusPopup(Clone)/imgPanelBack/btnClose", "PopupScrollNews(Clone)");
				g.Click(Base + "PopupScrollNews(Clone)/btnClose");
				g.Frames(30);
			}
		}

		/// <summary>Clicks path (then next, if given) until text is on the screen (a view takes clicks only once ready).</summary>
		static void ClickUntil(TestGame g, string path, string text, string next = null)
		{
			for (int i = 0; i < 40 && !g.Screen.Contains(text); i++)
			{
				if (Engine.Find(path) != null && Engine.Find(path).activeInHierarchy)
				{
					g.Click(path);
				}
				if (next != null && Engine.Find(next) != null && Engine.Find(next).activeInHierarchy)
				{
					g.Click(next);
				}
				g.Frames(30);
			}
			g.WaitFor(text, 60f);
			g.Frames(10);
		}

		[Fact]
		public void HomeShowsThePlayerAndTheLineTimers()
		{
			using (TestGame g = new TestGame())
			{
				g.Server.SetHome("make", JsonNode.Parse("[{\"idx\":1,\"remain\":3725,\"fin\":0},{\"idx\":2,\"remain\":0,\"fin\":1}]"));
				ToHome(g, true);
				Assert.Contains("PlayerInfoPanel/lblName \"テスト提督\"", g.Screen);
				Assert.Contains("PlayerInfoPanel/lblLv \"1\"", g.Screen);
				Assert.Contains("MaterialInfoPanel/lblFuel \"500\"", g.Screen);
				ClickUntil(g, Base + "TimeInfoPanel/InvestigationInfoPanel/timeInfoPanel", "timeInfoButton1/lblTime \"完了\"");
				Assert.Contains("timeInfoButton0/lblTime \"01:0", g.Screen);
			}
		}

		[Fact]
		public void LoginBonusAndNewsOpenFromHomeInfoAndClose()
		{
			using (TestGame g = new TestGame())
			{
				ToHome(g, true, true);
				g.WaitFor("lblBonusTitle \"ログインボーナス 1日目\"");
				Assert.Contains("rewardItem_1/lblDesc \"燃料 ×100\"", g.Screen);
				g.Click(Base + "LoginBonusPopup(Clone)/imgPanelBack/btnClose");
				g.WaitFor("imgBanner [image: news_welcome]");
				Assert.DoesNotContain("LoginBonusPopup(Clone)", g.Screen);
				g.Click(Base + "PopupScrollNews(Clone)/btnClose");
				g.Frames(30);
				Assert.DoesNotContain("PopupScrollNews(Clone)", g.Screen);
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
				ClickUntil(g, Base + "MainMenus/btnReward", "lblCount \"3件\"");
				ClickUntil(g, list + "rowList[1]", "rowList[0]/txtName \"着任祝い 弾薬\"");
				Assert.Contains(g.Server.Received, r => r.Api == "RewardGet" && r.Body.Contains("\"present_id\":2"));
				ClickUntil(g, done + "btnClose", "lblCount \"2件\"");
				Assert.Contains("btnReward/baloon/dispNumText \"2\"", g.Screen);
				ClickUntil(g, list + "btnGetAll", "popupRewardConfPrefab(Clone)/rowList[1]/txtName \"着任祝い 鋼材\"");
				ClickUntil(g, done + "btnClose", "lblCount \"0件\"");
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
			string dataDir;
			using (TestGame g = new TestGame())
			{
				dataDir = g.DataDir;
				ToHome(g, true);
				ClickUntil(g, Base + "btnSideMenu", "SideMenusPanel/MenusRoot/btnRecord");
				ClickUntil(g, Base + "SideMenusPanel/MenusRoot/btnRecord", "recordMyName \"テスト提督\"");
				g.Click(Base + "PopupRecord(Clone)/btnClose");
				g.Frames(10);
				Assert.DoesNotContain("PopupRecord(Clone)", g.Screen);

				string panel = Base + "SysConfPopup(Clone)/imgPanelBack/imgPanelFront/";
				ClickUntil(g, Base + "SideMenusPanel/MenusRoot/btnOption", "sldVoice");
				Engine.Find(panel + "sldBGM").GetComponent<Slider>().value = 0.25f;
				Engine.Find(panel + "sldVoice").GetComponent<Slider>().value = 0.75f;
				g.Click(panel + "btnClose");
				g.Frames(10);
				Assert.DoesNotContain("SysConfPopup(Clone)", g.Screen);

				ClickUntil(g, Base + "SideMenusPanel/MenusRoot/btnOther", "OtherMenusPopup(Clone)/menusRoot/btnTakeOver");
				ClickUntil(g, Base + "OtherMenusPopup(Clone)/menusRoot/btnTakeOver", "inputPassword");
				string takeover = Base + "CreateTakeoverCodePopup(Clone)/imgPanelBack/";
				g.Type(takeover + "inputPassword", "pass1234");
				ClickUntil(g, takeover + "btnIssue", "lblCode \"TK");
				g.Click(takeover + "btnClose");
				g.WaitFor("OtherMenusPopup(Clone)/menusRoot/btnTakeOver");
				g.Click(Base + "OtherMenusPopup(Clone)/btnClose");
				g.Frames(10);
				Assert.DoesNotContain("OtherMenusPopup(Clone)", g.Screen);
			}
			using (TestGame g = new TestGame("TitleView", dataDir))
			{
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
				ClickUntil(g, Base + "MainMenus/btnSally", "AreaSelectView/CommonUI/backBtn");
				ClickUntil(g, "AreaSelectView/CommonUI/backBtn", Base + "MainMenus/btnRepair");
				ClickUntil(g, Base + "MainMenus/btnRepair", "MainCamera/backHomeBtn");
				ClickUntil(g, "MainCamera/backHomeBtn", Base + "MainFunction/MenuList/btnAreaSelect");
				ClickUntil(g, Base + "MainFunction/MenuList/btnAreaSelect", "AreaSelectView/CommonUI/backBtn");
				ClickUntil(g, "AreaSelectView/CommonUI/backBtn", "PlayerInfoPanel/lblName \"テスト提督\"");
			}
		}

		[Fact]
		public void AppEndPopupFreezesHomeUntilNo()
		{
			using (TestGame g = new TestGame())
			{
				ToHome(g, true);
				bool closed = false;
				AppEndPopup popup = UnityEngine.Object.Instantiate(Resources.Load<AppEndPopup>("Prefabs/Common/Popup/AppEndPopup"));
				popup.transform.SetParent(SingletonMonoBehaviour<GlobalBox>.Instance.GlobalCanvas);
				popup.Show(act => closed = true);
				g.Frames(10);
				g.Click(Base + "MainMenus/btnReward");
				g.Frames(30);
				Assert.DoesNotContain("popupRewardListPrefab(Clone)", g.Screen);
				g.Click(g.PathOf("AppEndPopup(Clone)/imgPanelBack/btnNo"));
				g.Frames(30);
				Assert.True(closed);
				ClickUntil(g, Base + "MainMenus/btnReward", "lblCount \"3件\"");
			}
		}
	}
}
