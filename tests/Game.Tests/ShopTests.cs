using System.IO;
using Quarotor.Common.Resource;
using Quarotor.Foundation;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The shop, from home.</summary>
	public class ShopTests
	{
		const string Panel = "ShopView/Canvas/ShopViewPanel";
		const string Row = Panel + "/scrItems/Content/rowDataPrefab(Clone)";

		/// <summary>Title → home (which makes and sets up the store manager) → shop.</summary>
		static TestGame Start()
		{
			TestGame g = HomeTests.Open("高速修理材", "MainMenus/btnShop");
			g.Frames(60);
			return g;
		}

		[Fact]
		public void ShopListsItemsByTabAndBuysWithTheCurrency()
		{
			using (TestGame g = Start())
			{
				Assert.Contains("btnVMBuy/lblMenu \"500\"", g.Screen);
				Assert.Contains("Info/lblInfo \"100\"", g.Screen);
				g.Click(Row);
				g.WaitFor("popupItemBuyConfPrefab(Clone)/btnOK");
				g.Frames(30);
				g.Click("ShopView/Canvas/popupItemBuyConfPrefab(Clone)/btnOK");
				g.WaitFor("popupItemBuyDonePrefab(Clone)/SHPPopupCloseBtn");
				Assert.Contains(g.Server.Received, r => r.Api == "VMPurchaseFinish");
				g.Frames(30);
				g.Click("ShopView/Canvas/popupItemBuyDonePrefab(Clone)/SHPPopupCloseBtn");
				g.WaitFor("btnVMBuy/lblMenu \"400\"");
			}
		}

		[Fact]
		public void DearerItemIsRefusedAndTheCoinListOpens()
		{
			using (TestGame g = Start())
			{
				g.Click(Panel + "/btnMenues[1]");
				g.WaitFor("高速建造材セット");
				g.Frames(30);
				g.Click(Row);
				g.WaitFor("popupItemBuyConfPrefab(Clone)/btnOK");
				g.Frames(30);
				g.Click("ShopView/Canvas/popupItemBuyConfPrefab(Clone)/btnOK");
				g.WaitFor("陸貨が不足しています");
				Assert.DoesNotContain(g.Server.Received, r => r.Api == "VMPurchaseStart");
				// The coin list opens with the packs the server lists; nothing was spent.
				g.WaitFor("コイン 100");
				Assert.Contains("TxtPrice \"600円\"", g.Screen);
				Assert.Contains("txtVMOwn \"500\"", g.Screen);
			}
		}

		[Fact]
		public void CoinPackGoesToTheStoreWhichAnswersUnpaidAndNothingIsCredited()
		{
			using (TestGame g = Start())
			{
				g.ClickUntil(g.PathOf("btnVMBuy"), "コイン 100");
				g.Frames(30);
				StringWriter log = new StringWriter();
				Engine.Log = log;
				try
				{
					// The pack's button blinks, then the store flow runs; the list reports its end in the log.
					g.Click(g.PathOf("RickaDataRow(Clone)/btnConfirm"));
					for (int i = 0; i < 1800 && !log.ToString().Contains("仮想通貨購入失敗"); i++) g.Frames(1);
				}
				finally
				{
					Engine.Log = null;
				}
				Assert.Contains(g.Server.Received, r => r.Api == "PurchaseStart" && r.Body.Contains("vm_coin_100"));
				Assert.Contains("OnPurchaseFailed:PaymentDeclined", log.ToString());
				Assert.DoesNotContain(g.Server.Received, r => r.Api == "PurchaseUpdate" || r.Api == "PurchaseFinish");
				// The failure shows the (emptied, red) message line; the balance is reloaded unchanged.
				g.WaitFor("txtMessage \"\"");
				g.WaitFor("txtVMOwn \"500\"");
			}
		}

		[Fact]
		public void BackButtonReturnsHome()
		{
			using (TestGame g = Start())
			{
				g.ClickUntil("ShopView/btnBack", "HomeView", 120f);
				Assert.Equal("HomeView", Engine.SceneName);
			}
		}
	}
}
