using Quarotor.Common.Resource;
using Quarotor.Foundation;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Issue 10: the shop, started at its scene with the bundles' CRC list loaded as the title loads it.
	/// </summary>
	public class ShopTests
	{
		const string Panel = "ShopView/Canvas/ShopViewPanel";
		const string Row = Panel + "/scrItems/Content/rowDataPrefab(Clone)";

		static TestGame Start()
		{
			TestGame g = new TestGame("ShopView");
			AssetBundlesManager bundles = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
			bundles.StartCoroutine(bundles.LoadCRCList(false));
			g.WaitFor("高速修理材");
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
	}
}
