/*
 * On Start, fills the first row of rowList with the item selected in the shop list and locks the
 * screen; the list panel is looked up lazily from the ShopView on the main camera.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Quarotor.Common.GUI; // Quarotor.Common.GUI.SpriteMenuButton

public class SHPVMBuyDone : BasePopup {
	// 画面の右半分
	[SerializeField]
	List<SHPRowButton> rowList;
	ShopListDisp panel;
	ShopListDisp Panel
    {
		get {
			if (panel == null)
            {
				panel = Camera.main.GetComponent<ShopView>().WinShopListDisp;
			}
			return panel;
		}
	}

	void Start() {
		SHPItem item = Panel.GetSelectedItem();
		// 左画面表示処理
		rowList[0].SetItemDoneValue(item);

		// 画面のロック
		IsLockScreen = true;
	}

	protected override void GetComponentInsts()
	{
		
	}

}
