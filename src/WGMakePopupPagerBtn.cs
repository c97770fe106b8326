/*
 * Numbered pager button in the plan list popup. SetInfo stores a 0-based page and shows it
 * 1-based, and a click switches the list to that page.
 */
using UnityEngine;
using UnityEngine.UI;

public class WGMakePopupPagerBtn : Quarotor.Common.GUI.UGUIMenuButton {

	private WGMakePopupPlanList wgMakePopupPlanList;
	private WGMakePopupPlanList _WGMakePopupPlanList   { get { return wgMakePopupPlanList  	?? (wgMakePopupPlanList     	= GameObject.Find  ("PopupWGMakeList").GetComponent<WGMakePopupPlanList> ()); } }
	
	private	int	pageNum=0;		//　表示ページ番号　配置スクリプトからセットされる



	public int	PageNum
	{
		get { return pageNum;}
	}

	public void SetInfo(int _pageNum){
		pageNum = _pageNum;
		// The label is one higher than the stored page, so page 0 shows 1.
		transform.FindChild ("Text").GetComponent<Text>().text = (pageNum + 1).ToString();

	}

	protected override void OnClickUp () {		
		SetIsLockClickableObj(true);
		base.OnClickUp();
	}
	
	protected override void ActionDone () {
		if(_WGMakePopupPlanList != null) {
			_WGMakePopupPlanList.SwitchDispPage(pageNum);
		}
		SetIsLockClickableObj(false);
		base.Prepare ();
		base.OnPointerEnter();
	}

	/// <summary>
	/// true paints the label grey and false paints it black; RenewPager passes false for the
	/// selected page.
	/// </summary>
	public void SetEnableColor(bool _isEnable){
		if(_isEnable){
			transform.FindChild ("Text").GetComponent<Text>().color = new Color(0.5f,0.5f,0.5f,1);
		}
		else{
			transform.FindChild ("Text").GetComponent<Text>().color = new Color(0,0,0,1);
		}
	}
}
