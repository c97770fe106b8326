/*
 * Popup for buying an extra repair line. Start writes the name, the description, a quantity of 1
 * and a price of 1000 into its labels, picks the currency caption for the target market and locks
 * the main menu buttons. When VM payment applies, it also fetches the current balance in a
 * coroutine. Update plays the click animation of the cancel or buy button, and only cancel unlocks
 * the menu buttons. Child components are found by path under this popup and cached on first use.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Foundation;
using System.Collections;

public class RLItemBuyPopup : BasePopup {
		[SerializeField]
		private Sprite[] sprSample;

	#region RefComponent
		RepairLineView refRepairView;
		Text txtItemName;
		Text txtItemInfo;
		Text txtItemNum;
		Text txtItemPrice;
		Image imgItemIcon;
		UGUIMenuButton btnNumPlus;
		UGUIMenuButton btnNumMinus;
		RLPopupYesBtn refLineBuyButton;
		RLPopupNoBtn refCancelBtn;
		Text refCaptionPrice;
		Image refImageMixiPointIcon;
		Text lblVMOwn;
		
		
		public RepairLineView RepairView
		{
				get
				{
						if (refRepairView == null)
						{
								refRepairView = GameObject.Find("MainCamera").GetComponent<RepairLineView>();
						}
						return refRepairView;
				}
		}
		public Text TxtItemName
		{
				get
				{
						if (txtItemName == null)
						{
								txtItemName = transform.FindChild("txtItemName").GetComponent<Text>();
						}
						return txtItemName;
				}
		}
		public Text TxtItemInfo
		{
				get
				{
						if (txtItemInfo == null)
						{
								txtItemInfo = transform.FindChild("txtItemInfo").GetComponent<Text>();
						}
						return txtItemInfo;
				}
		}
		public Text TxtItemNum
		{
				get
				{
						if (txtItemNum == null)
						{
								txtItemNum = transform.FindChild("txtItemNum").GetComponent<Text>();
						}
						return txtItemNum;
				}
		}
		public Text TxtItemPrice
		{
				get
				{
						if (txtItemPrice == null)
						{
								txtItemPrice = transform.FindChild("txtItemPrice").GetComponent<Text>();
						}
						return txtItemPrice;
				}
		}
		public Image ImgItemIcon
		{
				get
				{
						if (imgItemIcon == null)
						{
								imgItemIcon = transform.FindChild("imgItemIcon/imgIcon").GetComponent<Image>();
						}
						return imgItemIcon;
				}
		}
		public UGUIMenuButton BtnNumPlus
		{
				get
				{
						if (btnNumPlus == null)
						{
								btnNumPlus = transform.FindChild("btnPlusNum").GetComponent<UGUIMenuButton>();
						}
						return btnNumPlus;
				}
		}
		public UGUIMenuButton BtnNumMinus
		{
				get
				{
						if (btnNumMinus == null)
						{
								btnNumMinus = transform.FindChild("btnMinusNum").GetComponent<UGUIMenuButton>();
						}
						return btnNumMinus;
				}
		}
		public RLPopupYesBtn LineBuyButton
		{
				get
				{
						if (refLineBuyButton == null)
						{
								refLineBuyButton = transform.FindChild("popupBuyBtn").GetComponent<RLPopupYesBtn>();
						}
						return refLineBuyButton;
				}
		}
		public RLPopupNoBtn CancelBtn
		{
				get
				{
						if (refCancelBtn == null)
						{
								refCancelBtn = transform.FindChild("popupCancelBtn").GetComponent<RLPopupNoBtn>();
						}
						return refCancelBtn;
				}
		}
		public Text CaptionPriceTxt
		{
				get
				{
						if (refCaptionPrice == null)
						{
								// This Text, named txtItemNum under CaptionPrice, is distinct from
								// the direct child of that name; Start writes the currency caption
								// here.
								refCaptionPrice = transform.FindChild("CaptionPrice/txtItemNum").GetComponent<Text>();
						}
						return refCaptionPrice;
				}
		}
		public Image ImageMixiPointIcon
		{
				get
				{
						if (refImageMixiPointIcon == null)
						{
								refImageMixiPointIcon = transform.FindChild("imgMixiPointIcon").GetComponent<Image>();
						}
						return refImageMixiPointIcon;
				}
		}
		public Text LabelVMOwn
		{
				get
				{
						if (lblVMOwn == null)
						{
								// The label sits under DispOwnVM; the coroutine activates that
								// parent to reveal the balance.
								lblVMOwn = transform.FindChild("DispOwnVM/lblCoin").GetComponent<Text>();
						}
						return lblVMOwn;
				}
		}
		#endregion
		
		private SHPItem item = new SHPItem();
		private int num;

		#region Marketによる分岐
		/// <summary>
		/// Always GooglePlay, so the market switch in Start takes the default branch and the mixi
		/// point icon stays hidden.
		/// </summary>
		public WWWDef.MarketType TargetMarket
		{
				get
				{
						return WWWDef.MarketType.GooglePlay;
				}
		}

		#endregion

		// Use this for initialization
		void Start () {
				item = new SHPItem();
				item.price = 1000;
				item.name = "修理施設追加";
				item.info = "修理施設のライン数追加";

				switch (TargetMarket)
				{
				case WWWDef.MarketType.Yabage: // やばゲー
						CaptionPriceTxt.text = "モバコイン";
						break;
				case WWWDef.MarketType.Nijiyome: // にじよめ
						CaptionPriceTxt.text = "コイン";
						break;
				case WWWDef.MarketType.Mixi: // mixi
						CaptionPriceTxt.text = "mixiポイント";
						break;
				case WWWDef.MarketType.Gesoten: // ゲソてん
						CaptionPriceTxt.text = "ゲソコイン";
						break;
				case WWWDef.MarketType.GameCity: // ゲームシティ
						CaptionPriceTxt.text = "GCコイン";
						break;
				case WWWDef.MarketType.Hangame: // ハンゲ
						CaptionPriceTxt.text = "ハンコイン";
						break;
				case WWWDef.MarketType.QooApp: // QooApp
						CaptionPriceTxt.text = "陸貨";
						break;
				case WWWDef.MarketType.None:
				case WWWDef.MarketType.Rakuten: // 楽天
				default: // いつも
						CaptionPriceTxt.text = "金 額";
						break;
				}
				
				TxtItemName.text = item.name;
				TxtItemInfo.text = item.info;
				num = 1;
				TxtItemNum.text = num.ToString() + "個";
				// N0 adds group separators and no decimals: 1000 shows as "1,000" under a culture
				// that uses commas.
				TxtItemPrice.text = item.price.ToString("N0");
				if (TargetMarket == WWWDef.MarketType.Mixi)
				{
						ImageMixiPointIcon.gameObject.SetActive(true);
						TxtItemPrice.text += "pt";
				}
				ImgItemIcon.sprite = SHPUtil.GetDetailIconSprite(SHPUtil.DetailIVAddLine);

				// Stays locked until cancel is clicked; the buy click in Update does not unlock
				// it.
				SingletonMonoBehaviour<MainFunction>.Instance.LockMenuBtn(true);

				ReloadButtonNumState();

				// The balance is fetched only when VM payment applies to item purchases.
				if (WWWDef.IsVMPaymentOnBuyItem)
				{
						StartCoroutine(WaitRequestCurrentVM());
				}
		}

		// Update is called once per frame
		void Update () {
				if (CancelBtn.ClickAction())
				{
						CancelBtn.ClickAnimSet();
						SingletonMonoBehaviour<MainFunction>.Instance.LockMenuBtn(false);
				}
				if(LineBuyButton.ClickAction())
				{
						LineBuyButton.ClickAnimSet();
				}
		}
		
		private void ReloadButtonNumState()
		{
		}

		private IEnumerator WaitRequestCurrentVM()
		{
				// The loading panel is shown and clicks are blocked before the request, so no
				// input reaches the popup while it waits.
				loadPanel.ShowUp(0.0f);
				LockClick();
				netManager.PostRequest(WWWDef.APIType.VMInfo);
				// Polls once per frame until the state leaves Connecting.
				while (netManager.WWWState == WWWDef.WWWState.Connecting )
				{
						yield return null;
				}
				switch (netManager.Result)
				{
				case WWWDef.Result.Success:
						VMOwnRes vmResponse = JsonUtil.Deserialize<VMOwnRes>(netManager.GetReponsJSON());
						LabelVMOwn.transform.parent.gameObject.SetActive(true);
						LabelVMOwn.text = vmResponse.vm_now.ToString();
						break;
				// On timeout or server error nothing is shown and the balance area stays hidden;
				// any other result falls through the switch the same way.
				case WWWDef.Result.TimeOut:
						break;
				case WWWDef.Result.SurverError:
						break;
				}
				// Runs for every result, so clicks and the loading panel are always restored once
				// the request ends.
				UnlockClick();
				loadPanel.Hide(0.0f);
		}
}
