/*
 * Shows a purchase confirmation popup for the item selected in the shop list panel. Start wires
 * the button handlers, reads the selected item, shows whichever detail buttons its contents need
 * and shifts the layout to make room for them, then fills in the name, description, merged
 * contents list, price and icon. Finally it locks the main menu buttons, and OnDestroy unlocks
 * them. OK and Cancel lock clicks, play the out animation and record the choice, which FinishAnim
 * turns into ShopView.shpstat 10 or 11. The detail buttons open child popups whose Close methods
 * destroy them and unlock clicks again.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.Network;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.GUI;

// IRSPインベントリ購入ポップアップ
public class SHPVMConfirmPopup : BasePopup {
    private enum PopupAction
    {
		Cancel,
		OK
	}
	private int buyCount = 0;
	[SerializeField][Header("Price")]
	private Text txtCaptionPrice;
	[SerializeField]
	private Image imgMixiPointIcon;
	[SerializeField]
	private Text txtItemPrice;

	[SerializeField][Header("Item")]
	private Text txtItemName;
	[SerializeField]
	private Text txtItemInfo;
	[SerializeField]
	private Text txtItemNum;
	[SerializeField]
	private Image imgItemIcon;
	[SerializeField]
	private ScrollRect scrItem;
	[SerializeField]
	private RectTransform captionNum;

	[SerializeField][Header("Button")]
	private UGUIMenuButton btnOK;
	[SerializeField]
	private UGUIMenuButton btnCancel;
	[SerializeField]
	private UGUIMenuButton btnUnitDetail;
	[SerializeField]
	private UGUIMenuButton btnEquipDetail;
	/// <summary>
	/// Defaults to Cancel, the first enum member, so FinishAnim writes 11 unless OK was pressed.
	/// </summary>
	private PopupAction action;

	private ShopView refShopView;
	private ShopView shopView{
		get {
			if (refShopView == null) {
				refShopView = Camera.main.GetComponent<ShopView> ();
			}
			return refShopView;
		}
	}
	ShopListDisp panel;
	ShopListDisp Panel
    {
		get {
			if (panel == null)
            {
				// Found by hierarchy path, so the object Canvas/ShopViewPanel must exist with a
				// ShopListDisp; otherwise GetComponent is called on null.
				panel = UnityEngine.GameObject.Find("Canvas/ShopViewPanel").GetComponent<ShopListDisp>();
			}
			return panel;
		}
	}
    
	void Start() {
		UAEventSender.SendViewCallEvent(GetType().FullName);

        // Handlers are wired before the selected-item check, so the buttons respond even when
        // Start returns early.
        GetComponentInsts();

		// 左画面
		SHPItem item = Panel.GetSelectedItem();
		// On this early return the menu buttons are not locked and no content is filled in.
		if(item == null) {
			DebugEx.Log("アイテム選択エラー");
			return;
		}
		SetButtonState(item);
		
        // Fixed to GooglePlay, which has no case here, so the caption falls to the default "金 額"
        // and the mixi icon is not activated.
        var marketType = WWWDef.MarketType.GooglePlay;
        switch (marketType)
        {
			case WWWDef.MarketType.Yabage:
				txtCaptionPrice.text = "モバコイン";
				break;
			case WWWDef.MarketType.Nijiyome:
				txtCaptionPrice.text = "コイン";
				break;
            case WWWDef.MarketType.Mixi:
                txtCaptionPrice.text = "mixiポイント";
                imgMixiPointIcon.gameObject.SetActive(true);
                break;
            case WWWDef.MarketType.Gesoten:
                txtCaptionPrice.text = "ゲソコイン";
                break;
            case WWWDef.MarketType.GameCity:
                txtCaptionPrice.text = "GCコイン";
                break;
            case WWWDef.MarketType.Hangame:
                txtCaptionPrice.text = "ハンコイン";
                break;
            case WWWDef.MarketType.QooApp:
				txtCaptionPrice.text = "陸貨";
				break;
			default:
				txtCaptionPrice.text = "金 額";
				break;
		}

		// 商品内容
		txtItemName.text = item.name;
		txtItemInfo.text = item.info;
		Vector2 v2 = txtItemInfo.rectTransform.sizeDelta;
		// Resizing to the text's preferred height lets the scroll view hold the whole description.
		v2.y = txtItemInfo.preferredHeight;// 本文に合わせて高さ変更
		txtItemInfo.rectTransform.sizeDelta = v2;
		
		// Runs after the description is resized; it sets verticalNormalizedPosition to 1, which is
		// the top of a ScrollRect.
		StartCoroutine(WaitStrReflection());
		
		txtItemNum.text = GetStringItemInfo(item);
		
		// 値段
		txtItemPrice.text = item.price.ToString("N0");
        // With marketType fixed to GooglePlay, no "pt" is appended and the price keeps its N0
        // form, e.g. 1200 shows as "1,200".
        if (marketType == WWWDef.MarketType.Mixi)
        {
            txtItemPrice.text += "pt";
        }
        imgItemIcon.sprite = SHPResourceManager.Instance.GetDicIcon(CommonRes.GetShopIconBundlePath(item));

		// メニューボタンをロック
		mainFunction.LockMenuBtn(true);
		
	}

    // 購入ダイアログを消したとき、メニューボタンのロックを解除する
    void OnDestroy()
    {
        // 購入中に落ちた場合、購入可能画面でエラーでアプリが落ちたりするのを防止
        if (mainFunction != null)
        {
            mainFunction.LockMenuBtn(false);
        }
    }
	private void SetButtonsLock(bool isLock)
	{
		btnOK.IsEnable = !isLock;
		btnCancel.IsEnable = !isLock;		
	}
	
	// 中アイテムの情報を取得する
	private string GetStringItemInfo(SHPItem item) {
		// Details with the same name are summed, e.g. 弾薬 100, 燃料 50 and 弾薬 200 give "弾薬 300個" and
		// "燃料 50個"; an empty detail array gives an empty string.
		string itemInfo = string.Empty;
		// 同じアイテムを合計数で表示するためディクショナリに格納
		Dictionary<string, int> dicItems = new Dictionary<string, int>();
		foreach(SHPItemDetail detail in item.detail) {
			// itemの構成物が重複する場合 Add()だとExceptionになるので、分岐する
			if(dicItems.ContainsKey(detail.name)) { 
				dicItems[detail.name] +=  detail.num;
			} else {
				dicItems.Add(detail.name, detail.num);
			}
		}
		
		// 表示用文字列に追加
		int count = 0;
		foreach(KeyValuePair<string, int> kvp in dicItems) {
			itemInfo += kvp.Key + " " + kvp.Value + "個";
			// A newline follows every entry except the last, so the text has no trailing blank
			// line; line order follows the dictionary's enumeration.
			itemInfo += (count < dicItems.Keys.Count - 1) ? "\n" : string.Empty;
			count++;
		}
		return itemInfo;
	}
	
	// ポップアップの終了演出が終わったら
	public void FinishAnim() {
        // OK maps to 10, and Cancel or any other value maps to 11.
        if(action == PopupAction.OK){
			shopView.shpstat = 10;
		}else if(action == PopupAction.Cancel){
			shopView.shpstat = 11;
		}else{
			shopView.shpstat = 11;
			DebugEx.Log("Error Popup Action");
		}
	}
    #region Component Init
    protected override void GetComponentInsts()
	{
		base.GetComponentInsts();
        // Each handler is attached only when its serialized button is assigned, and the assignment
        // replaces any earlier onClick value.
        if (btnCancel != null)
            btnCancel.onClick = OnClickCancel;
        if (btnOK != null)
            btnOK.onClick = OnClickOK;
        if (btnUnitDetail != null)
            btnUnitDetail.onClick = OnClickUnitDetail;
        if (btnEquipDetail != null)
            btnEquipDetail.onClick = OnClickEquipDetail;
		FindLockClick();
	}
	private void OnClickOK(ClickableObj sender)
	{      
		// Clicks stay locked while the out animation plays; the choice recorded here is read later
		// by FinishAnim.
		LockClick();
		viewAnimator.Play("SHPConfirmPopup@Out");
        action = PopupAction.OK;                
	}

	private void OnClickCancel(ClickableObj sender)
	{       
		LockClick();
		viewAnimator.Play("SHPConfirmPopup@Out");
        action = PopupAction.Cancel;         
	}

	private void OnClickUnitDetail(ClickableObj sender)
	{
		LockClick();
		CreatePopupUnitDetail();
	}
	private void OnClickEquipDetail(ClickableObj sender)
	{
		LockClick();
		CreatePopupEquipDetail();
	}
    #endregion
    #region Component Setup
	// 陸上自衛官を含んでいるか判定する
	private bool IsContainCharacter(SHPItem item) {
		foreach(SHPItemDetail detail in item.detail) {
            if (detail.kind == SHPUtil.DetailKindChara
                    && !UODef.IsRemodelingMaterialUnit(detail.img_cid)
					){
			    return true;
			}
		}
		return false;
	}
	// 装備アイテムを含んでいるか判定する
	private bool IsContainEquipment(SHPItem item) {
		foreach(SHPItemDetail detail in item.detail) {
			if(detail.kind == SHPUtil.DetailKindArms || detail.kind == SHPUtil.DetailKindOmamori
               || detail.kind == SHPUtil.DetailKindVehicle || detail.kind == SHPUtil.DetailKindSoukou) {
				return true;
			}
		}
		return false;
	}

    // 購入品の種別によりボタンの使用可否が変わる関係上、処理を行うタイミングはすべての確認情報が取れた後にする
	private void SetButtonState(SHPItem item) {
		// Returns early only for a non-null item with an empty detail array; Start has already
		// returned when the item is null.
		if(item != null && item.detail != null && item.detail.Length <= 0) {
			return;
		}
		bool isContain = false;
		if(IsContainCharacter(item)) {
			btnUnitDetail.gameObject.SetActive(true);
			isContain = true;
		}
		if(IsContainEquipment(item)) {
			btnEquipDetail.gameObject.SetActive(true);
			isContain = true;
		}

		if(isContain) {
			// 0.5スケールサイズ分のポップアップ横サイズの変更
			float popupSizeChangeAmount = 120;
			RectTransform priceCaptionTransform = txtCaptionPrice.transform.parent.parent.GetComponent<RectTransform>();
			Vector2 pos = priceCaptionTransform.anchoredPosition;
			pos.x -= popupSizeChangeAmount;
			priceCaptionTransform.anchoredPosition = pos;
			// 商品料金表示欄の移動
			RectTransform itemPriceTransform = scrItem.GetComponent<RectTransform>();
			Vector2 pos2 = itemPriceTransform.anchoredPosition;
			pos2.x -= popupSizeChangeAmount;
			itemPriceTransform.anchoredPosition = pos2;
			// 商品ごとの所持数テキストの移動
			Vector2 pos3 = captionNum.anchoredPosition;
			pos3.x -= popupSizeChangeAmount;
			captionNum.anchoredPosition = pos3;
			// 詳細ボタンの縦描画位置は、画面の下半分に収まりきらないので、収める調整。ボタンはそれぞれ高さ40で、sizeDeltaの高さが42のため。マージン2含む
			if(btnUnitDetail.gameObject.activeSelf && !btnEquipDetail.gameObject.activeSelf) {
				RectTransform btnUnitDetailTransform = btnUnitDetail.GetComponent<RectTransform>();
				Vector2 pos4 = btnUnitDetailTransform.anchoredPosition;
				pos4.y -= 40.0f;
				btnUnitDetailTransform.anchoredPosition = pos4;
			}
			if(btnEquipDetail.gameObject.activeSelf && !btnUnitDetail.gameObject.activeSelf) {
				RectTransform btnEquipDetailTransform = btnEquipDetail.GetComponent<RectTransform>();
				Vector2 pos5 = btnEquipDetailTransform.anchoredPosition;
				pos5.y += 40.0f;
				btnEquipDetailTransform.anchoredPosition = pos5;
			}
		}
	}
    #endregion

	// 商品の内容確認ボタン押下　陸上自衛官、復旧資材
	private GameObject CreatePopupUnitDetail() {
		// Parented to this popup's parent with worldPositionStays false, so the prefab keeps its
		// local layout values.
		CharacterInfoPopup popup = Instantiate(Resources.Load<CharacterInfoPopup>("Prefabs/Common/Popup/CharacterInfoPopup"));
		popup.transform.SetParent(transform.parent, false);
		popup.name = "CharacterInfoPopup";
		popup.Init (Panel.GetSelectedItem ());
		return popup.gameObject;
	}
	// 閉じられる前に呼び出しを行う　陸上自衛官に画像を取りに行くときに使用する
	public void ClosePopupUnitDetail() {   
        // Destroys the first CharacterInfoPopup found under the parent, then clears IsUsed on both
        // detail buttons so they can be pressed again.
        CharacterInfoPopup popup = transform.parent.GetComponentInChildren<CharacterInfoPopup>();
        GameObject.Destroy(popup.gameObject);
        UnlockClick();
        btnEquipDetail.IsUsed = false;
        btnUnitDetail.IsUsed = false;
	}
	// 商品の内容確認ボタン押下　装備品
	private GameObject CreatePopupEquipDetail() {
		GameObject popup = Instantiate(Resources.Load<GameObject>("Prefabs/Common/Popup/EquipmentInfoPopup"));
		popup.transform.SetParent(transform.parent, false);

        BattalionUnit_Equip_Arms dummyArms = new BattalionUnit_Equip_Arms();
        dummyArms.CreateDummy();

        popup.GetComponent<EquipmentInfoPopup>().Init(Panel.GetSelectedItem());
		return popup;
	}
	public void ClosePopupEquipDetail() {
		// Mirrors ClosePopupUnitDetail for the equipment popup.
		EquipmentInfoPopup popup = transform.parent.GetComponentInChildren<EquipmentInfoPopup>();
		GameObject.Destroy(popup.gameObject);
        UnlockClick();
        btnEquipDetail.IsUsed = false;
        btnUnitDetail.IsUsed = false;
	}

	// マスクが落ちるまで待機
	// ScrollRect自体はAwake時に処理を呼ぶとフレームが少しずれるのか認識しないので、
	// 処理をコルーチンに任せる
	private IEnumerator WaitStrReflection() {
		yield return new WaitForSeconds(0.3f);
		scrItem.verticalNormalizedPosition = 1;
	}
}
