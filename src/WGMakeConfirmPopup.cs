/*
 * Shows a purchase confirmation for one of five shop make items. Start sends a view event and
 * calls Prepare with a fixed market type. Prepare takes the item from SetItemInfo, which reads the
 * InvestigationView on MainCamera, and fills in the caption, name, info, detail lines, price and
 * icon. Prepare also locks the main menu buttons, and OnDestroy unlocks them again. When the
 * network definition asks for VM payment, Prepare starts a coroutine that fetches the owned
 * currency behind a loading panel, and Update lets only one of OK and Cancel go through.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class WGMakeConfirmPopup : BasePopup {

	/*
	 * インスペクタメンバ
	 */
	[SerializeField]
	private Text txtCaptionPrice;
	[SerializeField]
	private Image imgMixiPointIcon;
	
	[SerializeField]
	private Text txtItemName;	//　アイテム名
	[SerializeField]
	private Text txtItemInfo;	//　アイテム情報
	[SerializeField]
	private Text txtItemNum;	//　アイテム数
	[SerializeField]
	private Text txtItemPrice;	//　アイテム価格
	[SerializeField]
	private Image imgItemIcon;	//　アイテムアイコン

	[SerializeField]
	private Quarotor.Common.GUI.UGUIMenuButton btnNumPlus;
	[SerializeField]
	private Quarotor.Common.GUI.UGUIMenuButton btnNumMinus;
	[SerializeField]
	private Quarotor.Common.GUI.UGUIMenuButton btnOK;
	[SerializeField]
	private Quarotor.Common.GUI.UGUIMenuButton btnCancel;
	
	/*
	 * メンバ変数
	 */

	// 表示データ
	private int buyCount;
	
	// 選択状態
	private enum PopupAction {
		Cancel = 0,
		OK,
	};

	private PopupAction action;

	// メイン処理インスタンス
	private InvestigationView main;
	/// <summary>
	/// Looked up on the MainCamera object on first access and cached in main after that.
	/// </summary>
	private InvestigationView Main { get { return main ?? (main = GameObject.Find ("MainCamera").GetComponent<InvestigationView> ()); } }

	private Text lblVMOwn;
	/// <summary> ゲーム内通貨所持数(陸貨) </summary>
	public Text LabelVMOwn {
		get {
			if (lblVMOwn == null) {
				lblVMOwn = transform.FindChild ("popup/DispOwnVM/lblCoin").GetComponent<Text> ();
			}
			return lblVMOwn;
		}
	}

	/// <summary>
	/// Always returns the same market value, which Start passes to Prepare; no case label in
	/// Prepare's switch lists it, so the caption takes the default text.
	/// </summary>
	public Quarotor.Common.Network.WWWDef.MarketType TargetMarket { get { return Quarotor.Common.Network.WWWDef.MarketType.GooglePlay; }}

	void Start() {

		// 使用するステータスパネルにコールトレースを飛ばす
		UAEventSender.SendViewCallEvent (GetType().FullName);
        
		Prepare(TargetMarket);

	}

	/// <summary>
	/// 表示データの準備
	/// </summary>
	public void Prepare(Quarotor.Common.Network.WWWDef.MarketType pftype)
	{
		SHPItem item = new SHPItem ();
		// SetItemInfo builds the displayed item and, as a side effect, sets the item icon sprite.
		item = SetItemInfo ();

		if (item == null) {
            DebugEx.Log("アイテム選択エラー");
			return;
		}

		//　通貨表記のテキスト変更
		switch (pftype) {
		case Quarotor.Common.Network.WWWDef.MarketType.Yabage:
			txtCaptionPrice.text = "モバコイン";
			break;
		case Quarotor.Common.Network.WWWDef.MarketType.Nijiyome:
			txtCaptionPrice.text = "コイン";
			break;
		case Quarotor.Common.Network.WWWDef.MarketType.Mixi:
			txtCaptionPrice.text = "mixiポイント";
			imgMixiPointIcon.gameObject.SetActive(true);
			break;
		case Quarotor.Common.Network.WWWDef.MarketType.Gesoten:
			txtCaptionPrice.text = "ゲソコイン";
			break;
		case Quarotor.Common.Network.WWWDef.MarketType.GameCity:
			txtCaptionPrice.text = "GCコイン";
			break;
		case Quarotor.Common.Network.WWWDef.MarketType.Hangame:
			txtCaptionPrice.text = "ハンコイン";
			break;
		case Quarotor.Common.Network.WWWDef.MarketType.QooApp:
			txtCaptionPrice.text = "陸貨";
			break;
		case Quarotor.Common.Network.WWWDef.MarketType.Rakuten:
		default:
			txtCaptionPrice.text = "金 額";
			break;
		}
		txtItemName.text = item.name;
		txtItemInfo.text = item.info;
		txtItemNum.text = string.Empty;
		// Each detail becomes "name num個", with newlines only between entries, so details (X,1)
		// and (Y,2) give "X 1個\nY 2個".
		if (item.detail.Length > 0) {
			int dtlCnt = 0;
			foreach (SHPItemDetail dtl in item.detail) {
				//　アイテムの数だけ、表示
				txtItemNum.text += dtl.name + " " + dtl.num + "個";
				if (dtlCnt != item.detail.Length - 1) {
						txtItemNum.text += "\n";
				}
				dtlCnt++;
			}
		} else {
			DebugEx.Log ("詳細なし");
		}
		//　金額表示
		txtItemPrice.text = item.price.ToString("N0");
		if (pftype == Quarotor.Common.Network.WWWDef.MarketType.Mixi){
			txtItemPrice.text = txtItemPrice.text + "pt";
		}
		// Locks the main menu buttons while the popup is open; OnDestroy releases this lock.
		mainFunction.LockMenuBtn(true);

		// The owned-currency fetch only runs when the network definition calls for VM payment on
		// purchase.
		if(Quarotor.Common.Network.WWWDef.IsVMPaymentOnBuyItem) {
			StartCoroutine(WaitRequestCurrentVM());
		}
	}

	/// <summary>
	/// 武器娘Make情報反映
	/// </summary>
	
	public SHPItem SetItemInfo(){
		
		SHPItem item = new SHPItem ();

		InvestigationView iView = GameObject.Find("MainCamera").GetComponent<InvestigationView>();
		
		// Only step 36 fills the item. For any other step, or a buyItemId outside 1 to 5, the item
		// comes back with none of its fields set and the icon left unchanged.
		if(iView._ivstep == 36) {
			//　ショップ品Make
			switch(iView.buyItemId){
			// Id 1 reads purchase_make[0], and ids 2 to 5 read purchase_makesp[0] to [3]; the
			// detail entries are copied into a new array.
			case 1:
				item.name = iView.wgMakeLineInfoData.purchase_make[0].name;
				item.info = iView.wgMakeLineInfoData.purchase_make[0].info;
				item.price = iView.wgMakeLineInfoData.purchase_make[0].price;
				item.detail = new SHPItemDetail[iView.wgMakeLineInfoData.purchase_make[0].dtl.Length];
				iView.wgMakeLineInfoData.purchase_make[0].dtl.CopyTo(item.detail, 0);
				imgItemIcon.sprite = SHPUtil.GetDetailIconSprite(18);
				break;
			case 2:
				item.name = iView.wgMakeLineInfoData.purchase_makesp[0].name;
				item.info = iView.wgMakeLineInfoData.purchase_makesp[0].info;
				item.price = iView.wgMakeLineInfoData.purchase_makesp[0].price;
				item.detail = new SHPItemDetail[iView.wgMakeLineInfoData.purchase_makesp[0].dtl.Length];
				iView.wgMakeLineInfoData.purchase_makesp[0].dtl.CopyTo(item.detail, 0);
				imgItemIcon.sprite = SHPUtil.GetDetailIconSprite(15);
				break;
			case 3:
				item.name = iView.wgMakeLineInfoData.purchase_makesp[1].name;
				item.info = iView.wgMakeLineInfoData.purchase_makesp[1].info;
				item.price = iView.wgMakeLineInfoData.purchase_makesp[1].price;
				item.detail = new SHPItemDetail[iView.wgMakeLineInfoData.purchase_makesp[1].dtl.Length];
				iView.wgMakeLineInfoData.purchase_makesp[1].dtl.CopyTo(item.detail, 0);
				imgItemIcon.sprite = SHPUtil.GetDetailIconSprite(16);
				break;
			case 4:
				item.name = iView.wgMakeLineInfoData.purchase_makesp[2].name;
				item.info = iView.wgMakeLineInfoData.purchase_makesp[2].info;
				item.price = iView.wgMakeLineInfoData.purchase_makesp[2].price;
				item.detail = new SHPItemDetail[iView.wgMakeLineInfoData.purchase_makesp[2].dtl.Length];
				iView.wgMakeLineInfoData.purchase_makesp[2].dtl.CopyTo(item.detail, 0);
				imgItemIcon.sprite = SHPUtil.GetDetailIconSprite(19);
				break;
			case 5:
				item.name = iView.wgMakeLineInfoData.purchase_makesp[3].name;
				item.info = iView.wgMakeLineInfoData.purchase_makesp[3].info;
				item.price = iView.wgMakeLineInfoData.purchase_makesp[3].price;
				item.detail = new SHPItemDetail[iView.wgMakeLineInfoData.purchase_makesp[3].dtl.Length];
				iView.wgMakeLineInfoData.purchase_makesp[3].dtl.CopyTo(item.detail, 0);
				imgItemIcon.sprite = SHPUtil.GetDetailIconSprite(20);
				break;
			}
		}
		return item;
	}
	
	void Update() {
		
		// Releasing OK locks Cancel and releasing Cancel locks OK, so once one choice is made the
		// other can no longer be pressed.
		if (btnOK.ActionClickUp()) {
			// 戻るを不許可
			btnCancel.SetLock(true);
		} 
		
		if(btnCancel.ActionClickUp()) {
			// 購入するを不許可
			btnOK.SetLock(true);
		}
	}

	void OnDestroy() {
		// Undoes the LockMenuBtn(true) from Prepare so the main menu works again once the popup is
		// gone.
		mainFunction.LockMenuBtn(false);
	}
	public void FinishAnim() {
		//　アニメ終了時に呼び出すメソッド
	}

	protected override void GetComponentInsts() {
		return;
	}

	//↓鯖から陸貨の取得（取得するのは持ち石・残高）
	System.Collections.IEnumerator WaitRequestCurrentVM() {
		// ローディング画面スタート
		loadPanel.ShowUp(0f);
		// クリック制限
		LockClick();

		// Posts the VMInfo request with no parameters, then polls once per frame until netManager
		// leaves the Connecting state.
		netManager.PostRequest(Quarotor.Common.Network.WWWDef.APIType.VMInfo, null);

		while(netManager.WWWState == Quarotor.Common.Network.WWWDef.WWWState.Connecting) {
			yield return null;
		}

		// Only Success changes the display: the response JSON is parsed into VMOwnRes, vm_now is
		// shown, and the label's parent is made visible. Timeout and server error leave the label
		// as it was.
		switch(netManager.Result) {
		case Quarotor.Common.Network.WWWDef.Result.Success:
			Quarotor.Common.Network.VMOwnRes vmResponse = JsonUtil.Deserialize<Quarotor.Common.Network.VMOwnRes>(netManager.GetReponsJSON());

			if(LabelVMOwn) {
				LabelVMOwn.transform.parent.gameObject.SetActive(true);
				LabelVMOwn.text = vmResponse.vm_now.ToString();
			}
			
			break;

		case Quarotor.Common.Network.WWWDef.Result.TimeOut:
			break;

		case Quarotor.Common.Network.WWWDef.Result.SurverError:
			break;
		}

		// Runs after each result branch, which undoes the click lock and the loading panel set at
		// the start.
		UnlockClick();
		loadPanel.Hide(0f);
	}
}
