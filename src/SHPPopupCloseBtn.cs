/*
 * When pressed, sets the ShopView on the main camera to the shop list close state. The view is
 * found on first use and cached.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class SHPPopupCloseBtn : UGUIMenuButton {

    ShopView shopView;
    private ShopView ShopView {
        get{ return shopView = shopView??Camera.main.gameObject.GetComponent<ShopView>(); }
    }

    protected override void ActionDone()
    {
        ShopView.shpstat = ShopListDisp.SHOP_LIST_BTN_CLOSE;
    }
}
