/*
 * Next-page button of the plan list popup: a click locks clickable objects, and when the click
 * action finishes the button resets its own state, unlocks them and asks ARMakePopupPlanList to
 * show the following page.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class ARMakePopupNextPageBtn : UGUIMenuButton {
	
	private ARMakePopupPlanList arMakePopupPlanList;
	
	private ARMakePopupPlanList _ARMakePopupPlanList
	{
		get { return arMakePopupPlanList ?? (arMakePopupPlanList = GameObject.Find("PopupARMakeList").GetComponent<ARMakePopupPlanList>()); }
	}
	
	protected override void OnClickUp()
	{
		SetIsLockClickableObj(true);
		base.OnClickUp();	
	}
	
	protected override void ActionDone()
	{
		base.Prepare();
		base.OnPointerEnter();
		SetIsLockClickableObj(false);
		
		if (_ARMakePopupPlanList != null) {
			_ARMakePopupPlanList.ActionPageBtn(ARMakePopupPlanList.IV_AR_MAKE_POPUP_BTN_PAGE_NEXT);
		}
		
	}
	
}
