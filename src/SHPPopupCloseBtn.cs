using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class SHPPopupCloseBtn : UGUIMenuButton {

    ShopView shopView;
    private ShopView ShopView {
        // The ShopView is looked up on the main camera and cached, so the camera tagged MainCamera
        // must carry it.
        get{ return shopView = shopView??Camera.main.gameObject.GetComponent<ShopView>(); }
    }

    protected override void ActionDone()
    {
        // Closing a popup returns to the list refresh phase instead of the buy phases.
        ShopView.shpstat = SHPDefine.SHPGS_SHP_LIST_DISP;
    }
}
