/*
 * Fills one row of the shop list from an item for sale, an owned item or a purchase result, and
 * reports clicks back to the shop panel. Each fill method sets the icon from
 * SHPResourceManager.Instance, the texts and the enabled state, and stores an id in
 * selectedItemID. ActionDone hands that id to ShopListDisp.ActionSelBtn, and Clear empties the row
 * and hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

public class SHPRowButton : UGUIMenuButton {

    ShopListDisp panel;   // ボタンパネル
    private ShopListDisp Panel {
        // Found by scene path on first use and then cached. It throws if that object or component
        // is missing.
        get { return panel = panel ?? GameObject.Find( "Canvas/ShopViewPanel" ).GetComponent<ShopListDisp>(); }
    }

    [SerializeField]  List<Sprite> iconSample;   // アイコンサンプル

    public Image  imgItem;
    public Text   txtItemName;
    public Text   txtItemKindName;
    public Text   txtItemInfo;
    public Text   txtItemPrice;
    public Text   txtItemLimit;
    public Text   txtItemNowMax;
    public GameObject goBtn;

    [SerializeField]
    public Image imgMixiPointIcon;

    public enum ButtonState
    {
        Enable,     // 押せる状態
        Unable,     // 押せない状態
    }

    private enum Purchasable{
        Unable,
        Enable
    }

    public ButtonState state;

    public int selectedItemID;

    public void SetValue( SHPItem item )
    {
		if( item == null ) {
			Clear();
			return;
		}

		DebugEx.Log( item.no.ToString() );
        // The icon key comes from CommonRes.GetShopIconBundlePath, so that bundle must have been
        // passed to StartPreloadIcons, or GetDicIcon throws.
        imgItem.sprite = SHPResourceManager.Instance.GetDicIcon(CommonRes.GetShopIconBundlePath(item));
		txtItemName.text = item.name;
		txtItemKindName.text = SHPUtil.GetNewKindName( item.dtl_kind );
		txtItemInfo.text = item.info;
		// N0 adds group separators and no decimals. For example, 12000 becomes "12,000" under a
		// culture that uses commas.
		txtItemPrice.text = item.price.ToString("N0");
		// marketType is fixed to GooglePlay, so only the virtual-money suffix branch runs.
		WWWDef.MarketType marketType = WWWDef.MarketType.GooglePlay;
		switch( marketType ) {
		case WWWDef.MarketType.None:                                       break;
		case WWWDef.MarketType.Yabage:   txtItemPrice.text += SHPUtil.TxtUnitYm; break;
		case WWWDef.MarketType.Rakuten:  txtItemPrice.text += SHPUtil.TxtUnitRktn; break;
		case WWWDef.MarketType.Nijiyome: txtItemPrice.text += SHPUtil.TxtUnitNiji; break;
		case WWWDef.MarketType.Mixi:     imgMixiPointIcon.gameObject.SetActive( true ); txtItemPrice.text = "  " + item.price.ToString("N0"); txtItemPrice.text += "pt"; break;
		case WWWDef.MarketType.Gesoten:  txtItemPrice.text += SHPUtil.TxtUnitGstn; break;
		case WWWDef.MarketType.GameCity:  txtItemPrice.text += SHPUtil.TxtUnitGcity; break;
		case WWWDef.MarketType.Hangame:  txtItemPrice.text += SHPUtil.TxtUnitHang; break;
		case WWWDef.MarketType.AppStore: 
		case WWWDef.MarketType.QooApp: 
		case WWWDef.MarketType.GooglePlay: 
			txtItemPrice.text += SHPUtil.TxtUnitVirtualMoney; 
			break;
		}
		selectedItemID = item.idx;
		goBtn.SetActive(false);
		IsEnable = true;
		gameObject.SetActive(true);
		// flg 0 marks the item as not purchasable, and the row is disabled and greyed. Any other
		// value enables it.
		if( item.flg == 0 ) {
			IsEnable               = false;
			imgItem.color          = Color.gray;
			txtItemKindName.color  = Color.gray;
            goBtn.SetActive( false );
			this.state = ButtonState.Unable;
		} else {
			IsEnable               = true;
			imgItem.color          = Color.white;
			txtItemKindName.color  = Color.white;
            goBtn.SetActive( false );
			this.state = ButtonState.Enable;
		}
		Image bg = this.GetComponent<Image>();
		bg.sprite = Resources.Load<Sprite>( SHPUtil.ProductPanelImagePath );
		Image overlay = transform.Find( "imgOverlay" ).GetComponent<Image>();
		overlay.sprite = Resources.Load<Sprite>( SHPUtil.ProductPanelImagePath );
		// A max of 0 or less means no purchase limit. Otherwise the count shows as now/max: now 3
		// with max 3 gives "3/3" in red because the limit is reached, while 2/3 stays dark grey.
		if( item.max <= 0 ) {
			txtItemLimit.text = SHPUtil.TxtPurchaseNoLimit;
			txtItemNowMax.text = null;
		} else {
			txtItemLimit.text = SHPUtil.GetPurchaseUnitNum( item.no );
			txtItemNowMax.text = item.now + "/" + item.max;
			if( item.now >= item.max ) {
				txtItemNowMax.color = Color.red;
			} else {
				txtItemNowMax.color = new Color32( 50, 50, 50, 255 );
			}
		}
    }

    public void SetValue( SHPOwnItem own )
    {
		if (own == null) {
			Clear();
			return;
		}
        DebugEx.Log(CommonRes.GetItemIconsBundlePath(own.kind, own.id));
        // Owned items use a key built from kind and id, which also must match a loaded icon bundle
        // name.
        imgItem.sprite = SHPResourceManager.Instance.GetDicIcon( CommonRes.GetItemIconsBundlePath(own.kind, own.id) );
        DebugEx.Log(own.kind + ", "+ own.id + " : " + CommonRes.GetItemIconsBundlePath(own.kind, own.id));
		txtItemName.text = own.name;
		txtItemKindName.text = SHPUtil.GetNewKindName( own.kind );
		txtItemInfo.text = own.content;

		txtItemPrice.text = "個数: " + own.own_num.ToString();


		selectedItemID = own.idx;
		goBtn.SetActive(false);
		imgMixiPointIcon.gameObject.SetActive( false );
		// Owned-item rows are display only, so the button is disabled and its colour reset.
		IsEnable = false;
        ButtonImage.color = defaultColor;
		gameObject.SetActive(true);    		
        imgItem.color          = Color.white;
		txtItemKindName.color  = Color.white;
		Image bg = this.GetComponent<Image>();
		bg.sprite = Resources.Load<Sprite>( SHPUtil.ItemPanelImagePath );
		Image overlay = transform.Find( "imgOverlay" ).GetComponent<Image>();
		overlay.sprite = Resources.Load<Sprite>( SHPUtil.ItemPanelImagePath );
		txtItemLimit.text = string.Empty;
		txtItemNowMax.text = string.Empty;
    }

	public void SetItemDoneValue( SHPItem item )
    {
		// item.detail must hold at least one entry. The row shows the first detail's count and
		// takes that detail's idx as the selected id.
		SHPItemDetail sample = item.detail[0];
		if (sample == null) {
			Clear();
			return;
		}
        imgItem.sprite = SHPResourceManager.Instance.GetDicIcon(CommonRes.GetShopIconBundlePath(item));
	
		txtItemName.text = item.name;
		txtItemKindName.text = SHPUtil.GetNewKindName( item.dtl_kind );
		txtItemInfo.text = item.info;
		txtItemPrice.text = "個数: " + item.detail[0].num;
		selectedItemID = sample.idx;
		isEnable = false;
		// The overlay keeps its colour but gets alpha 0, which hides it on the result row.
		this.overlayColor = OverlaySprite.color;
		this.overlayColor.a = 0;
		OverlaySprite.color = overlayColor;
		gameObject.SetActive(true);
    }

    public void Clear()
    {
        imgItem.sprite           = null;
		txtItemName.text         = null;
		txtItemKindName.text     = null;
		txtItemInfo.text         = null;
		txtItemPrice.text        = null;
		txtItemLimit.text        = null;
		txtItemNowMax.text       = null;
		// -1 marks a row with no item.
		selectedItemID           = -1; 
		imgMixiPointIcon.gameObject.SetActive( false );
		IsEnable                 = false; 
		gameObject.SetActive( false );
    }

    protected override void OnClickUp() {
        // Locks clickable objects before the base click handling runs.
        SetIsLockClickableObj( true );
        base.OnClickUp();
    }

    protected override void ActionDone()
    {
        // The id passed here is an item idx, an owned-item idx or a detail idx, depending on which
        // fill method ran last, or -1 after Clear.
        Panel.ActionSelBtn( ShopListDisp.SHOP_LIST_BTN_SEL_ITEM, selectedItemID );
        Prepare();
        OnPointerEnter();
    }
}
