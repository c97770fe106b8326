/*
 * Drives the investigation scene's four functions (character making, arms making, arms development
 * and arms discard) from home, along with its back navigation and its exchange and coin-purchase
 * popups. Open goes home, then the investigation button, waits for Lv.2 on the portal, and taps a
 * function button when one is named. See, Tap and Sent run frames with short real sleeps so the
 * asset bundle loads on their own thread can finish. Tap also waits out a button's press blink so
 * that taps in a row all register. The tests check screen text and the bodies of the requests the
 * test server received.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The investigation scene (InvestigationView) and its four functions.</summary>
	public class InvestigationTests
	{
		const string Root = "InvestigationView/root/";
		const string Portal = Root + "InvestigationPortal/";
		const string Popup = "InvestigationView/Canvas_Popup/";

		static TestGame Open(string function)
		{
			// Passing the Portal prefix as the awaited text makes home's button be clicked until
			// any path under the portal shows.
			var g = HomeTests.Open(Portal, "MainMenus/btnInvestigation");
			See(g, "Lv.2");
			// A null function leaves the game on the portal.
			if (function != null) Tap(g, Portal + function);
			return g;
		}

		/// <summary>Runs frames until the screen holds text, leaving real time for the bundle loads' thread.</summary>
		static string See(TestGame g, string text)
		{
			// Up to 2000 frames, each followed by a 2 ms sleep. The loop also stops when text
			// equals the scene name, so See(g, "HomeView") ends on a scene change. The final
			// WaitFor checks once more and returns the screen, which callers can search with
			// Count.
			for (int i = 0; i < 2000 && !g.Screen.Contains(text) && Engine.SceneName != text; i++)
			{
				g.Frames(1);
				System.Threading.Thread.Sleep(2);
			}
			return g.WaitFor(text, 0.1f);
		}

		/// <summary>Clicks path and lets the button's press blink end (the next press is refused until then).</summary>
		static void Tap(TestGame g, string path)
		{
			g.Click(path);
			// 60 single frames with 1 ms sleeps follow each click.
			for (int i = 0; i < 60; i++)
			{
				g.Frames(1);
				System.Threading.Thread.Sleep(1);
			}
		}

		static void SetSlider(TestGame g, string path, float value)
		{
			g.Slide(path, value);
			// One frame runs after the slide before the screen is read.
			g.Frames(1);
		}

		/// <summary>The body of the last request for api, waiting a few seconds for it.</summary>
		static string Sent(TestGame g, string api)
		{
			// Up to 300 frames until any request for api has arrived. If none arrived, Last throws
			// and the test fails. If several arrived, the latest body is returned.
			for (int i = 0; i < 300 && !g.Server.Received.Any(r => r.Api == api); i++)
			{
				g.Frames(1);
				System.Threading.Thread.Sleep(2);
			}
			return g.Server.Received.Last(r => r.Api == api).Body;
		}

		static int Count(string screen, string text)
		{
			// Regex.Escape makes text match literally, so dots and brackets in it are not special.
			// Matches counts non-overlapping occurrences.
			return Regex.Matches(screen, Regex.Escape(text)).Count;
		}

		[Fact]
		public void CharacterMakingStartsReceivesAndRunsTheSpecialModes()
		{
			using var g = Open("btnWeaponGirlMake");
			const string d = Root + "WeaponGirlMakeDisp/";
			See(g, "完成");
			// more fuel than the 500 held is refused: the slider goes back to 500
			SetSlider(g, d + "material/fuel", 999);
			Assert.Contains(d + "material/fuel/num \"500\"", g.Screen);
			SetSlider(g, d + "material/fuel", 300);
			SetSlider(g, d + "material/ammunition", 200);
			SetSlider(g, d + "material/steel", 150);
			Tap(g, d + "line1/btnStart");
			// The prefix 00:09:5 matches 9:59 down to 9:50 left, so the make has just started.
			See(g, "製造中 残り00:09:5");
			Assert.Contains("\"fuel\":300", Sent(g, "InvWeaponGirlMake"));
			Assert.Contains("\"steel\":150", Sent(g, "InvWeaponGirlMake"));

			Tap(g, d + "line2/btnComp");
			See(g, "武器娘04を獲得しました！");

			// the make list, 15 a page
			Tap(g, d + "btnList");
			See(g, "製造確率：5％");
			// The list holds 15 entries a page, so the 16th appears only after the next-page
			// button.
			Assert.DoesNotContain("武器娘16", g.Screen);
			Tap(g, Popup + "PopupWGMakeList/popupPanel/wgMakePopupNextPageBtn");
			See(g, "武器娘16");
			Tap(g, Popup + "PopupWGMakeList/popupPanel/btnClose");

			Tap(g, d + "btnModeSpecial0");
			See(g, "限定開発");
			Tap(g, d + "line3/btnStart");
			Assert.Contains("\"id\":1", Sent(g, "InvWeaponGirlMakeLimited"));
		}

		[Fact]
		public void TenShotMakeConfirmsSendsAndShowsTheResult()
		{
			using var g = Open("btnWeaponGirlMake");
			const string d = Root + "WeaponGirlMakeDisp/";
			See(g, "完成");
			Tap(g, d + "btnModeSpecial1");
			See(g, "SP製造材×10");
			Tap(g, d + "wgMakePanel/wg10ShotManifacturePanel/btnStart");
			// The 10-shot confirm shows the held count, 20, before Yes sends id 2.
			See(g, "所持数:20");
			Tap(g, Popup + "PopupWGConfirm10Shot/btnYes");
			Assert.Contains("\"id\":2", Sent(g, "InvWeaponGirlMake10Limited"));
			See(g, "武器娘01を獲得しました！");
		}

		[Fact]
		public void ArmsMakingListsPagesAndMakesInBothModes()
		{
			using var g = Open("btnArmsMake");
			const string d = Root + "ArmsMakeDisp/";
			See(g, "装備製造");
			SetSlider(g, d + "material/fuel", 120);
			Tap(g, d + "btnList");
			See(g, "製造確率：10％");
			Tap(g, Popup + "PopupARMakeList/popupPanel/arMakePopupNextPageBtn");
			See(g, "失敗確率：10％");
			Tap(g, Popup + "PopupARMakeList/popupPanel/btnClose");
			Tap(g, d + "btnStart");
			See(g, "装備01を製造しました");
			Assert.Contains("\"fuel\":120", Sent(g, "InvArmsMake"));

			Tap(g, Popup + "PopupARMakeDone/popupPanel/popupOKBtn");
			Tap(g, d + "btnModeSpecial");
			See(g, "特殊開発");
			Tap(g, d + "btnStart");
			See(g, "装備21を製造しました");
			// The special mode's request carries fuel 100, not the 120 set on the slider earlier.
			Assert.Contains("\"fuel\":100", Sent(g, "InvArmsMakeLimited"));
		}

		[Fact]
		public void ArmsDevelopmentUnlocksANodeAndTheTreeUpdates()
		{
			using var g = Open("btnArmsDevelop");
			string screen = See(g, "heiki_hohei_buki_2");
			// Before the unlock the node's name appears once on screen. After the unlock, the tree
			// update shows it twice.
			Assert.Equal(1, Count(screen, "heiki_hohei_buki_2"));
			Tap(g, "InvestigationView/Canvas/arDevelopListPanelPrefab(Clone)/armsDevSelBtnPrefab(Clone)");
			See(g, "popupStartBtn");
			Tap(g, g.PathOf("popupStartBtn"));
			See(g, "popupOKBtn");
			Assert.Contains("\"id\":1", Sent(g, "InvArmsTreeUnlock"));
			g.FramesUntil(() => Count(g.Screen, "heiki_hohei_buki_2") >= 2);
			Assert.Equal(2, Count(g.Screen, "heiki_hohei_buki_2"));
		}

		[Fact]
		public void ArmsDiscardChecksOneAllNoneAndDiscards()
		{
			using var g = Open("btnArmsDiscard");
			const string d = Root + "ArmsDiscardDisp/";
			See(g, "小銃09");
			// Removing /lblName from the label's path gives the row itself, whose tap toggles its
			// check.
			string node = g.PathOf("小銃09").Replace("/lblName", "");
			Tap(g, node);
			See(g, "選択数 1 / 20");
			Tap(g, d + "btnAllCheck");
			See(g, "選択数 7 / 20");
			Tap(g, d + "btnAllNonCheck");
			See(g, "選択数 0 / 20");
			Tap(g, g.PathOf("小銃09").Replace("/lblName", ""));
			See(g, "選択数 1 / 20");
			// The start button's path comes from the count label's path, by swapping
			// mainPanel/selectNodeNum for arDiscardStartBtn.
			Tap(g, g.PathOf("選択数 1 / 20").Replace("mainPanel/selectNodeNum", "arDiscardStartBtn"));
			See(g, "popupStartBtn");
			Tap(g, g.PathOf("popupStartBtn"));
			// Up to 120 frames for the discarded row to leave the list.
			for (int i = 0; i < 120 && g.Screen.Contains("小銃09"); i++) { g.Frames(1); System.Threading.Thread.Sleep(2); }
			Assert.Contains("\"uids\":\"9\"", Sent(g, "InvArmsDestroy"));
			Assert.DoesNotContain("小銃09", g.Screen);

			// the sort popup: obtain order, ascending, puts 小銃01 first
			Tap(g, Root.Replace("root/", "") + "Canvas/armsDiscardListPanelPrefab(Clone)/btnChangeSort");
			See(g, "PopupARDiscardListSort");
			// PathOf's result holds text after a space; Split keeps only the path before it.
			Tap(g, g.PathOf("PopupARDiscardListSort").Split(' ')[0] + "/btnAscend");
			Tap(g, g.PathOf("PopupARDiscardListSort").Split(' ')[0] + "/btnChange");
			for (int i = 0; i < 120 && g.Screen.Contains("PopupARDiscardListSort"); i++) { g.Frames(1); System.Threading.Thread.Sleep(2); }
			string list = g.Screen;
			Assert.Contains("小銃01", list);
			Assert.True(list.IndexOf("小銃01") < list.IndexOf("小銃02"), list);
			Assert.DoesNotContain("小銃08", list);
		}

		[Fact]
		public void ArmsDiscardTabsListEachKind()
		{
			using var g = Open("btnArmsDiscard");
			string tabs = Root.Replace("root/", "") + "Canvas/armsDiscardListPanelPrefab(Clone)/tabs/";
			See(g, "小銃09");
			// Each tab replaces the list with its own kind, so the firearm row disappears on the
			// vehicle tab.
			Tap(g, tabs + "btnVehicle");
			See(g, "車両02");
			Assert.DoesNotContain("小銃09", g.Screen);
			Tap(g, tabs + "btnArmor");
			See(g, "装甲02");
			Tap(g, tabs + "btnCarring");
			See(g, "携行品02");
			Tap(g, tabs + "btnFirearms");
			See(g, "小銃09");
		}

		[Fact]
		public void ExchangeConfirmsSendsAndShowsTheDonePopup()
		{
			using var g = Open("btnWeaponGirlMake");
			const string d = Root + "WeaponGirlMakeDisp/";
			See(g, "完成");
			Tap(g, d + "btnModeSpecial0");
			See(g, "120Pt");
			Tap(g, d + "wgMakePanel/btnPoint");
			See(g, "高速製造材");
			Tap(g, Popup + "IVItemExModal(Clone)/btnItem0_0");
			See(g, "所持限定製造Pt");
			// One plus press raises the amount to 2, which the request then sends as num 2.
			Tap(g, Popup + "IVExchangeConfPopup(Clone)/btnPlus");
			See(g, "2個");
			Tap(g, Popup + "IVExchangeConfPopup(Clone)/btnExchange");
			See(g, "2個交換しました。");
			Assert.Contains("\"num\":2", Sent(g, "InvExchangeDo"));
			// The done popup's close ends the exchange: both popups go.
			Tap(g, Popup + "IVExchangeConfPopup(Clone)/popupItemExDone/btnClose");
			Assert.DoesNotContain("IVExchangeConfPopup", g.Screen);
		}

		/// <summary>The message closes, a material is bought with coins, back goes twice.</summary>
		[Fact]
		public void MessageClosesAMaterialIsBoughtAndBackGoesTwice()
		{
			using var g = Open("btnWeaponGirlMake");
			const string d = Root + "WeaponGirlMakeDisp/";
			See(g, d + "item/makesp \"20\"");
			// nothing put in: the message, closed by its OK
			SetSlider(g, d + "material/fuel", 0);
			Tap(g, d + "line1/btnStart");
			See(g, "資材が足りません");
			// RaidTests.ClickUntilGone clicks the decide button until the message text is gone.
			RaidTests.ClickUntilGone(g, Popup + "GeneralInfoPopup/imgPanelBack/btnDecide", "資材が足りません");

			// a material for coins: the shop's requests, then the owned count shows it; Cancel only closes
			Tap(g, d + "btnAddMaterial");
			Tap(g, Popup + "PopupWGAddMaterial/popupPanel/btnBuy2");
			See(g, "SP製造材 1個");
			Tap(g, Popup + "PopupWGMakeConfirm/btnOK");
			// One bought material raises the held count from 20 to 21.
			See(g, d + "item/makesp \"21\"");
			Assert.Contains("iv_makesp_502", Sent(g, "VMPurchaseStart"));
			Sent(g, "VMPurchaseFinish");
			Tap(g, d + "btnAddMaterial");
			Tap(g, Popup + "PopupWGAddMaterial/popupPanel/btnBuy2");
			// Cancel closes the confirm without buying, so VMPurchaseStart is still counted only
			// once.
			RaidTests.ClickUntilGone(g, Popup + "PopupWGMakeConfirm/btnCancel", "PopupWGMakeConfirm");
			Assert.Equal(1, g.Server.Received.Count(r => r.Api == "VMPurchaseStart"));

			Tap(g, "InvestigationView/Canvas/CommonUI/btnBack");
			See(g, Portal + "btnWeaponGirlMake");
			Tap(g, "InvestigationView/Canvas/CommonUI/btnBack");
			See(g, "HomeView");
		}

		/// <summary>Back with the exchange list open closes the list; the make screen stays and opens it again.</summary>
		[Fact]
		public void BackClosesTheOpenExchangeList()
		{
			using var g = Open("btnWeaponGirlMake");
			const string d = Root + "WeaponGirlMakeDisp/";
			See(g, "完成");
			Tap(g, d + "btnModeSpecial0");
			Tap(g, d + "wgMakePanel/btnPoint");
			See(g, "高速製造材");
			// Back only closes the exchange list: neither the list nor the portal is on screen
			// afterwards.
			Tap(g, "InvestigationView/Canvas/CommonUI/btnBack");
			Assert.DoesNotContain("IVItemExModal", g.Screen);
			Assert.DoesNotContain("InvestigationPortal", g.Screen);
			Tap(g, d + "wgMakePanel/btnPoint");
			See(g, "高速製造材");
		}

		/// <summary>A make shows on home's time panel, counts down to 完成 and is received.</summary>
		[Fact]
		public void AMakeCountsDownToDoneAndIsReceived()
		{
			using var g = Open("btnWeaponGirlMake");
			const string d = Root + "WeaponGirlMakeDisp/";
			See(g, "完成");
			Tap(g, d + "line1/btnStart");
			See(g, "製造中 残り00:09:5");
			Tap(g, "InvestigationView/Canvas/CommonUI/btnBack");
			Tap(g, "InvestigationView/Canvas/CommonUI/btnBack");
			// Home's time panel shows the running make with about nine minutes left.
			g.ClickUntil("HomeView/Canvas/basePanel/TimeInfoPanel/InvestigationInfoPanel/timeInfoPanel", "TimeInfoButton(Clone)/lblTime \"00:09:");
			g.ClickUntil("HomeView/Canvas/basePanel/MainMenus/btnInvestigation", Portal + "btnWeaponGirlMake");
			Tap(g, Portal + "btnWeaponGirlMake");
			See(g, "製造中 残り00:0");
			Engine.Wait(600);
			See(g, d + "line1/lblState \"完成\"");
			Tap(g, d + "line1/btnComp");
			See(g, "を獲得しました！");
		}

		/// <summary>After a 10-shot make the lines show their states and their buttons work.</summary>
		[Fact]
		public void AfterATenShotMakeTheLinesSpeedUpAndReceive()
		{
			using var g = Open("btnWeaponGirlMake");
			const string d = Root + "WeaponGirlMakeDisp/";
			See(g, "完成");
			Tap(g, d + "btnModeSpecial1");
			Tap(g, d + "wgMakePanel/wg10ShotManifacturePanel/btnStart");
			Tap(g, Popup + "PopupWGConfirm10Shot/btnYes");
			// The 10-shot effect is clicked through until its result popup appears.
			g.ClickUntil("obtain10ShotEffectBase(Clone)/btnNext", "PopupWG10ShotResult");
			RaidTests.ClickUntilGone(g, Popup + "PopupWG10ShotResult/btnClose", "PopupWG10ShotResult");
			See(g, "SP製造材×10");
			Assert.Contains(d + "line1/lblState \"待機中\"", g.Screen);
			Tap(g, d + "btnModeNormal");
			Tap(g, d + "line1/btnStart");
			See(g, "製造中 残り");
			// The fast button finishes the running make at once.
			Tap(g, d + "line1/btnFast");
			See(g, d + "line1/lblState \"完成\"");
			Tap(g, d + "line1/btnComp");
			See(g, "を獲得しました！");
		}

		[Fact]
		public void BackButtonsReturnToThePortalThenHome()
		{
			using var g = Open("btnArmsMake");
			See(g, "装備製造");
			// The first back returns from a function to the portal; the second leaves for home.
			Tap(g, "InvestigationView/Canvas/CommonUI/btnBack");
			See(g, "InvestigationPortal");
			Tap(g, "InvestigationView/Canvas/CommonUI/btnBack");
			See(g, "HomeView");
		}
	}
}
