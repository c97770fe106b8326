using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The character dictionary, the repair line, the room rearranging, the
	/// download and the scenes nothing in src loads, each reached from the title as a user does.
	/// </summary>
	public class MiscScreenTests
	{
		[Fact]
		public void DictionaryListsCardsShowsDetailAndStandAndSwitchesTabs()
		{
			using (TestGame g = HomeTests.Open("夕凪 サキ", "btnSideMenu", "SideMenusPanel/MenusRoot/btnDictionary"))
			{
				g.WaitFor("夕凪 サキ");
				Assert.Contains("？？？", g.Screen);
				g.Click("CharaDictionaryView/cdBaseManager/cardBtnList[0]");
				g.WaitFor("朝の見回りを欠かさない隊員。");
				Assert.Contains(g.Server.Received, r => r.Api == "CharaDictionaryDetail" && r.Body.Contains("\"chid\":1001"));
				g.WaitFor("imgSD [image: ch_1001_sd]");
				g.Click("CharaDictionaryView/popupDictCharaInfoPrefab(Clone)/standBtn");
				g.WaitFor("popupDictCharaStandPrefab(Clone)/StandUnit");
				RaidTests.ClickUntilGone(g, "CharaDictionaryView/popupDictCharaStandPrefab(Clone)/CloseBtn", "popupDictCharaStandPrefab");
				RaidTests.ClickUntilGone(g, "CharaDictionaryView/popupDictCharaInfoPrefab(Clone)/closeBtn", "popupDictChara");
				g.Click("CharaDictionaryView/cdBaseManager/cdTabBtn[2]");
				g.WaitFor("守備隊 第一班");
				g.Click("CharaDictionaryView/backBtn");
				g.WaitFor("HomeView");
			}
		}

		[Fact]
		public void RepairStartsOnALineAndRapidRepairUsesTheItem()
		{
			using (TestGame g = HomeTests.Open("朝霧 ミナ HP 40/100", "MainMenus/btnRepair"))
			{
				g.WaitFor("朝霧 ミナ HP 40/100");
				g.Click("RepairLineView/Units/Unit0");
				g.Frames(30);
				g.Click("RepairLineView/startBtn");
				g.WaitFor("Line0/lblTime \"00:0");
				Assert.Contains(g.Server.Received, r => r.Api == "RepairDo" && r.Body.Contains("\"uids\":[11]"));
				g.Click("RepairLineView/Lines/Line0/btnFast");
				g.WaitFor("lblItemNum \"0\"");
				Assert.Contains(g.Server.Received, r => r.Api == "RepairRapid" && r.Body.Contains("\"idx\":1"));
				// A line dearer than the balance: the buy popup, then the purchase is refused.
				g.Click("RepairLineView/Lines/Line2/btnAddLine");
				g.WaitFor("修理施設追加");
				g.Click("GlobalBox/globalBoxCanvas/basePanel/PopupAddLineConf(Clone)/popupBuyBtn");
				g.WaitFor("購入できませんでした");
				Assert.Contains("Line2/lblName \"未購入\"", g.Screen);
			}
		}

		[Fact]
		public void RearrangeBuysWithinTheBalanceAndPlacesOwnedFurniture()
		{
			// From home, so that the room (HomeFurnituresSetting) is carried into the scene.
			using (TestGame g = HomeTests.Open("絨毯の床 500", "btnSideMenu", "SideMenusPanel/MenusRoot/btnRearrangeRoom"))
			{
				string home = "HomeView/Canvas/basePanel/";
				g.Click("RearrangeRoomView/Canvas/FurnitureListDisp/List/Row1");
				g.WaitFor("コインが足りません");
				Assert.DoesNotContain(g.Server.Received, r => r.Api == "RearrangeBuying");
				g.Click("RearrangeRoomView/Canvas/FurnitureListDisp/List/Row0");
				g.WaitFor("lblCoin \"100\"");
				g.Click("RearrangeRoomView/changeBtn");
				g.WaitFor("家具変更");
				string row = g.PathOf("\"木目の壁\"");
				g.Click(row.Substring(0, row.LastIndexOf('/')));
				g.WaitFor("木目の壁 (配置中)");
				Assert.Contains(g.Server.Received, r => r.Api == "RearrangeExecute" && r.Body.Contains("\"fid\":102"));
				// Back home the room shows it, and HomeInfo carries it on the next visit.
				g.ClickUntil("RearrangeRoomView/backBtn", home + "MainMenus/btnRepair");
				Assert.Equal("f_102", Engine.Find("furnitureSetting/wall").GetComponent<SpriteRenderer>().sprite.name);
				g.ClickUntil(home + "MainMenus/btnSally", "AreaSelectView");
				g.ClickUntil("AreaSelectView/CommonUI/backBtn", home + "MainMenus/btnRepair");
				g.FramesUntil(() => Engine.Find("furnitureSetting/floor").GetComponent<SpriteRenderer>().sprite != null);
				Assert.Equal("f_102", Engine.Find("furnitureSetting/wall").GetComponent<SpriteRenderer>().sprite.name);
				Assert.Equal("f_201", Engine.Find("furnitureSetting/floor").GetComponent<SpriteRenderer>().sprite.name);
			}
		}

		/// <summary>Title → home → shop, then scene loaded now, as the editor loads a scene that nothing in src loads.</summary>
		internal static TestGame Load(string scene, TestGame g = null)
		{
			g = HomeTests.Open(g ?? new TestGame(), "ShopView", "MainMenus/btnShop");
			Engine.LoadScene(scene);
			return g;
		}

		/// <summary>CheckView, loaded after home, loads the images of characters by their id.</summary>
		[Fact]
		public void CheckViewLoadsACharactersImages()
		{
			using (TestGame g = Load("CheckView"))
			{
				const string Window = "CheckView/transCanvas/checkPrefabPath(Clone)/";
				g.WaitFor(Window + "btnLoad");
				g.Type(Window + "inputText", "c_101");
				g.Frames(30);
				g.Click(Window + "btnLoad");
				g.WaitFor(Window + "imgStand [image: c_101_standl_n]");
				Assert.Contains(Window + "imgSD [image: c_101_sd]", g.Screen);
				// another character the data holds; the window's template is no second window
				g.Frames(30);
				g.Type(Window + "inputText", "c_102");
				g.Frames(30);
				g.Click(Window + "btnLoad");
				g.WaitFor(Window + "imgStand [image: c_102_standl_n]");
				Assert.DoesNotContain("CheckView/checkPrefabPath", g.Screen);
				Assert.DoesNotContain(Engine.Errors, e => e.Contains("KeyNotFound"));
			}
		}

		/// <summary>DebugFunctionView, loaded after home, lists its functions with the player's level.</summary>
		[Fact]
		public void DebugFunctionViewListsItsFunctionsWithThePlayersLevel()
		{
			TestGame g = new TestGame();
			g.Server.SetHome("lv", 12);
			using (Load("DebugFunctionView", g))
			{
				g.WaitFor("DebugFunc_ChangePlayerLv/ValueStr \"12\"");
				Assert.Contains("Functions/DebugFunc_AllBattalionUnlock/doBtn", g.Screen);
			}
		}

		/// <summary>BundleLoadView, from home's side menu, downloads, reports it and returns home; its images come from the server stand-in.</summary>
		[Fact]
		public void BundleLoadDownloadsAndReturnsHome()
		{
			using (TestGame g = HomeTests.Open("BundleLoadView", "btnSideMenu", "SideMenusPanel/MenusRoot/btnOther", "OtherMenusPopup(Clone)/menusRoot/btnBundleLoad", "ConfirmDownloadBundlePopup(Clone)/imgPanelBack/btnYes"))
			{
				g.WaitFor("ダウンロード完了");
				Assert.Contains(g.Server.Received, r => r.Script.Contains("images/"));
				g.Frames(30);
				g.Click(g.PathOf("btnDecide"));
				g.WaitFor("HomeView");
			}
		}
	}
}
