/*
 * A menu button that locks clickable objects when released, before the base handling runs. When
 * its action is done, it sets the ShopView on the main camera back to SHOP_VIEW_STAT_NONE, looking
 * that view up once and caching it.
 */
using UnityEngine;

using Quarotor.Common.GUI;

public class SHPArmsOKBtn : UGUIMenuButton {

    private ShopView main;
    private ShopView Main {
        get
        {
            return main ?? (main = Camera.main.gameObject.GetComponent<ShopView>()); 
        }
    }

    protected override void OnClickUp()
    {
        SetIsLockClickableObj(true);

        base.OnClickUp();
    }

    protected override void ActionDone()
    {
        Main.shpstat = ShopView.SHOP_VIEW_STAT_NONE;
    }
}
