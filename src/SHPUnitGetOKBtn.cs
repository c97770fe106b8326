/*
 * When pressed, sets IsUnitGetBtnOK on the main camera's ShopView, which is looked up in Start.
 * The flag is skipped if no ShopView was found.
 */
using UnityEngine;

using Quarotor.Common.GUI;

public class SHPUnitGetOKBtn : UGUIMenuButton {

    ShopView main;

    // Use this for initialization
    protected override void Start () {
        base.Start();
        main = Camera.main.gameObject.GetComponent<ShopView>();
    }

    protected override void ActionDone()
    {
        if( main != null )
        {
            main.IsUnitGetBtnOK = true;
        }
        Prepare();
        OnPointerEnter();
    }
}
