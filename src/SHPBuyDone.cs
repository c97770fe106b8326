/*
 * Purchase-done popup. On Start it reads the selected item from the ShopView's list panel, writes
 * it into the first row button and locks the screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class SHPBuyDone : BasePopup
{
    [SerializeField]
    private List<SHPRowButton> rowList;	// 生成された行ボタン

    ShopListDisp panel;
    ShopListDisp Panel
    {
        get
        {
            // Looked up on the main camera's ShopView the first time, then reused.
            return this.panel = (this.panel == null) ? Camera.main.GetComponent<ShopView>().WinShopListDisp : this.panel;
        }
    }

    // Use this for initialization
    void Start()
    {
        SHPItem item = Panel.GetSelectedItem();
        // rowList must have at least one entry.
        rowList[0].SetItemDoneValue(item);
        this.IsLockScreen = true;
    }

    /// <summary>
    /// The override is empty, so the base component lookup does not run for this popup.
    /// </summary>
    protected override void GetComponentInsts()
    {
    }
}
