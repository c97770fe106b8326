/*
 * Numbered page button of the plan list popup: SetInfo binds it to a zero-based page, and a
 * finished click makes ARMakePopupPlanList switch to that page before unlocking clickable objects.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class ARMakePopupPagerBtn : UGUIMenuButton {
	
	private int pageNum;
	
	private ARMakePopupPlanList arMakePopupPlanList;
	
	private ARMakePopupPlanList _ARMakePopupPlanList
	{
		get { return arMakePopupPlanList ?? (arMakePopupPlanList = GameObject.Find("PopupARMakeList").GetComponent<ARMakePopupPlanList>()); }
	}
	
	public int PageNum
	{
		get { return pageNum; }
	}	
	
	public void SetInfo (int _pageNum)
	{
		pageNum = _pageNum;
		// The label shows the page one-based, so page index 0 reads 1.
		transform.Find("Text").GetComponent<Text>().text = (pageNum + 1).ToString();
	}
	
	protected override void OnClickUp()
	{
		SetIsLockClickableObj(true);
		base.OnClickUp();
	}
	
	protected override void ActionDone()
	{
		if (_ARMakePopupPlanList != null) {
			_ARMakePopupPlanList.SwitchDispPage(pageNum);
		}
		SetIsLockClickableObj(false);
		base.Prepare();
		base.OnPointerEnter();
	}
	
	/// <summary>
	/// RenewPager passes false for the current page, which turns its label black, and passes true
	/// for every other page, which turns them gray.
	/// </summary>
	public void SetEnableColor (bool _isEnable)
	{
		if (_isEnable) {
			transform.Find ("Text").GetComponent<Text> ().color = new Color (0.5f, 0.5f, 0.5f, 1.0f);
		} else {
			transform.Find ("Text").GetComponent<Text> ().color = new Color (0.0f, 0.0f, 0.0f, 1.0f);			
		}
	}
	
}
