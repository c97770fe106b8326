using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// Menu button whose SetFocus swaps its Image between the normal and focus sprites. Panel finds the
/// shop list panel by scene path on first use and then caches it.
/// </summary>
public class SHPMenuButton : UGUIMenuButton {

    ShopListDisp panel;   // ボタンパネル
    public ShopListDisp Panel {
        get{ return panel = panel??GameObject.Find("Canvas/ShopViewPanel").GetComponent<ShopListDisp>(); }
    }
    [SerializeField] Sprite sprNormal;
    [SerializeField] Sprite sprForcus;
    /// <summary>
    /// フォーカスの設定
    /// </summary>
    public void SetFocus( bool flag )
    {
        GetComponent< Image >().sprite = ( flag ) ? sprForcus : sprNormal;
    }

    protected override void ActionDone()
    {
        Prepare();
        OnPointerEnter();
    }
}
