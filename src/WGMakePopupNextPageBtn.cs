/*
 * Pager button that asks the plan list popup, found by the name PopupWGMakeList, to move one page
 * forward.
 */
using UnityEngine;

/// <summary>
/// Next-page button. It calls ActionPageBtn with IV_WG_MAKE_POPUP_BTN_PAGE_NEXT.
/// </summary>
public class WGMakePopupNextPageBtn : Quarotor.Common.GUI.UGUIMenuButton {

	private WGMakePopupPlanList wgMakePopupPlanList;
	private WGMakePopupPlanList _WGMakePopupPlanList   { get { return wgMakePopupPlanList  	?? (wgMakePopupPlanList     	= GameObject.Find  ("PopupWGMakeList").GetComponent<WGMakePopupPlanList> ()); } }
	
	protected override void OnClickUp () {		
		// Clicks stay locked during the click and are unlocked in ActionDone before the page
		// change is requested.
		SetIsLockClickableObj(true);
		base.OnClickUp();
	}

	protected override void ActionDone () {
		base.Prepare ();
		base.OnPointerEnter();
		SetIsLockClickableObj(false);
		//　武器娘Makeメイン処理への通知
		if(_WGMakePopupPlanList != null) {
			_WGMakePopupPlanList.ActionPageBtn (WGMakePopupPlanList.IV_WG_MAKE_POPUP_BTN_PAGE_NEXT);
		}
	}

}
