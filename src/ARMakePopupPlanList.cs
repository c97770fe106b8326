/*
 * Drives the production plan popup, paging through ARMakeArmList entries six at a time. Each slot
 * gets a sprite and a probability text, and a row of nine numbered pager buttons plus previous and
 * next buttons is kept in step with the current page. PreparePlanData stores the list and shows
 * page 0. Page buttons reach SwitchDispPage, which clamps the page before CreateListView redraws
 * the slots and calls RenewPager. Sprites for non-zero kinds come from ARMakeListResManager, so
 * its preload must be finished first. A detail button hides the popup and opens an equipment info
 * popup, and OnClosePopupEquipDetail reverses that.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class ARMakePopupPlanList : MonoBehaviour {
	
	public const int IV_AR_MAKE_POPUP_BTN_PAGE_PREV = 0;
	public const int IV_AR_MAKE_POPUP_BTN_PAGE_NEXT = 1;	

	private ArmsMake armsMake;

	private ARMakeArmList armList = new ARMakeArmList();

	/// <summary>
	/// Number of entries in the stored list; it stays 0 when the arms array is null.
	/// </summary>
	private int planNum = 0;

	/// <summary>
	/// Zero-based page on show; slot indexes and the detail lookup are computed from it.
	/// </summary>
	private int nowPage = 0;
	
	/// <summary>
	/// Only in special production is the detail button shown.
	/// </summary>
	private bool IsSpecialMake {
		// Looks ArmsMakeDisp up under root on every access rather than using the cached _ArmsMake
		// property.
		get {
			ArmsMake _ArmsMake = GameObject.Find ("root/ArmsMakeDisp").GetComponent<ArmsMake> ();
			return _ArmsMake.arMakeMode == IVResDefine.AR_MAKE_MODE_SPECIAL;
		}
	} 

	private ArmsMake _ArmsMake
	{
		get { return armsMake ?? (armsMake = GameObject.Find("ArmsMakeDisp").GetComponent<ArmsMake>()); }
	}
	
	public void PreparePlanData (ARMakeArmList arMakeArmListData)
	{
		planNum = 0;
		
		armList = arMakeArmListData;
		
		if (arMakeArmListData.arms != null) {
			planNum = armList.arms.Length;
		}

		nowPage = 0;
		CreateListView (nowPage);
	}

	public void CreateListView (int page)
	{
		// 苦肉の策、6つ分くらいのメニュー
		int num = 1;
		// Page p covers list indexes p*6 to p*6+5 in slots plan1 to plan6, so page 2 covers 12 to
		// 17; indexes at or past planNum blank their slot.
		for (int tmp = page * 6; tmp < page * 6 + 6; tmp++) {
			
			if (tmp < planNum) {

				//-- 武器画像をセットする
				transform.FindChild ("popupPanel/listDispArea/plan" + num.ToString ()).GetComponent<Image> ().enabled = true;
				
				// Kind zero marks a failure entry, which gets the failed template image and a
				// failure rate instead of a weapon sprite.
				if (armList.arms[tmp].kind != 0) {

					transform.FindChild ("popupPanel/listDispArea/plan" + num.ToString ()).GetComponent<Image> ().sprite = ARMakeListResManager.Instance.GetWeaponPlanSprite (armList.arms[tmp].id);

					
					// 予想確率の表示
					if (armList.arms[tmp].rate > 0) {
						transform.FindChild("popupPanel/listDispArea/plan" + num.ToString() + "/probabilityNum").GetComponent<Text>().text = "製造確率：" + armList.arms[tmp].rate.ToString() + "％";
					} else {
						transform.FindChild("popupPanel/listDispArea/plan" + num.ToString() + "/probabilityNum").GetComponent<Text>().text = "投入資材量では製造不可";
					}

					// The detail button appears only in special production mode, and every slot
					// shares OnClickEquipDetail as its click handler.
					transform.FindChild("popupPanel/listDispArea/plan" + num.ToString() + "/ButtonDetail").gameObject.SetActive(IsSpecialMake);
					transform.FindChild("popupPanel/listDispArea/plan" + num.ToString() + "/ButtonDetail").GetComponent<UGUIMenuButton>().onClick = OnClickEquipDetail;

					
				} else {

					// A failure slot never shows the detail button.
					transform.FindChild("popupPanel/listDispArea/plan" + num.ToString() + "/ButtonDetail").gameObject.SetActive(false);
					transform.FindChild ("popupPanel/listDispArea/plan" + num.ToString ()).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Images/InvestigationView/ArmsMake/arms_template_failed_png");
					transform.FindChild("popupPanel/listDispArea/plan" + num.ToString() + "/probabilityNum").GetComponent<Text>().text = "失敗確率：" + armList.arms[tmp].rate.ToString() + "％";
				}
				
			} else {

				// リストの非表示
				transform.FindChild ("popupPanel/listDispArea/plan" + num.ToString ()).GetComponent<Image> ().enabled = false;
				transform.FindChild ("popupPanel/listDispArea/plan" + num.ToString () + "/probabilityNum").GetComponent<Text> ().text = string.Empty;
				transform.FindChild ("popupPanel/listDispArea/plan" + num.ToString () + "/ButtonDetail").gameObject.SetActive (false);
			}
			
			num++;

		}

		// The pager is redrawn after every slot redraw, so each page change made through here also
		// updates the buttons.
		RenewPager (page);
	}
	
	public void SwitchDispPage (int selPage)
	{
		// 画面遷移の操作
		nowPage = selPage;
		
		if (nowPage < 0) {
			nowPage = 0;
		}
		
		// maxPage is the last zero-based page: 12 entries give 12/6 = 2, reduced to 1 because 12
		// divides evenly; 13 entries give 2, and 0 entries give 0.
		int maxPage = planNum / 6;
		
		if (planNum % 6 == 0 && maxPage > 0) {
			maxPage--;
		}
		
		if (nowPage > maxPage) {
			nowPage = maxPage;
		}
		
		CreateListView (nowPage);

	}
	
	public void RenewPager (int selPage)
	{
		int num = 1;
		
		// Same last-page computation as in SwitchDispPage.
		int disp_pager_count = planNum / 6;
		
		if (planNum % 6 == 0 && disp_pager_count > 0) {
			disp_pager_count--;
		}

		// Picks the nine pages the buttons show. When the last page index is under 8, pages from 0
		// are shown and the extra buttons are hidden; the first nine are shown while the selection
		// is near the start; pages last-8 to last are shown near the end; otherwise the window is
		// centered on selPage. With a last index of 20, selPage 10 shows pages 6 to 14 and selPage
		// 18 shows 12 to 20.
		if (selPage <= 4 && selPage < disp_pager_count - 3 || disp_pager_count < 8) {
			for (int tmp = 0; tmp < 9; tmp++) {
				if (tmp > disp_pager_count) {
					transform.FindChild("popupPanel").FindChild("pagerArea").FindChild("pager" + num.ToString()).gameObject.SetActive(false);
				} else {
					transform.FindChild("popupPanel").FindChild("pagerArea").FindChild("pager" + num.ToString()).gameObject.SetActive(true);
					transform.FindChild ("popupPanel").FindChild ("pagerArea").FindChild ("pager" + num.ToString ()).GetComponent<ARMakePopupPagerBtn> ().SetInfo (tmp);					
				}
				num++;
			}
		} else if (selPage >= disp_pager_count - 3) {
			for (int tmp = disp_pager_count - 8; tmp < disp_pager_count - 8 + 9; tmp++) {
				transform.FindChild("popupPanel").FindChild("pagerArea").FindChild("pager" + num.ToString()).GetComponent<ARMakePopupPagerBtn>().SetInfo(tmp);
				num++;
			}
		} else {
			for (int tmp = selPage - 4; tmp < selPage - 4 + 9; tmp++) {
				transform.FindChild("popupPanel").FindChild("pagerArea").FindChild("pager" + num.ToString()).GetComponent<ARMakePopupPagerBtn>().SetInfo(tmp);
				num++;
			}
		}
		
		int pagerNum = 0;
		num = 1;

		// The button for the selected page is disabled and drawn black, while all others stay
		// clickable in gray.
		for (int tmp = 0; tmp < 9; tmp++) {
			pagerNum = transform.FindChild("popupPanel").FindChild("pagerArea").FindChild("pager" + num.ToString()).GetComponent<ARMakePopupPagerBtn>().PageNum;
			transform.FindChild("popupPanel").FindChild("pagerArea").FindChild("pager" + num.ToString()).GetComponent<ARMakePopupPagerBtn>().enabled = (selPage == pagerNum) ? false : true;

			transform.FindChild ("popupPanel").FindChild ("pagerArea").FindChild ("pager" + num.ToString ()).GetComponent<ARMakePopupPagerBtn> ().SetEnableColor ((selPage == pagerNum) ? false : true);

			num++;
		}
		
		// 最初のページの時
		if (selPage <= 0) {
			transform.FindChild("popupPanel").FindChild("arMakePopupPrevPageBtn").GetComponent<ARMakePopupPrevPageBtn>().IsEnable = false;
			transform.FindChild("popupPanel").FindChild("arMakePopupPrevPageBtn").GetComponent<ARMakePopupPrevPageBtn>().enabled = false;			
		} else {
			transform.FindChild("popupPanel").FindChild("arMakePopupPrevPageBtn").GetComponent<ARMakePopupPrevPageBtn>().IsEnable = true;
			transform.FindChild("popupPanel").FindChild("arMakePopupPrevPageBtn").GetComponent<ARMakePopupPrevPageBtn>().enabled = true;									
		}

		// 最後のページの時
		if (selPage >= disp_pager_count) {
			transform.FindChild("popupPanel").FindChild("arMakePopupNextPageBtn").GetComponent<ARMakePopupNextPageBtn>().IsEnable = false;
			transform.FindChild("popupPanel").FindChild("arMakePopupNextPageBtn").GetComponent<ARMakePopupNextPageBtn>().enabled = false;			
		} else {
			transform.FindChild("popupPanel").FindChild("arMakePopupNextPageBtn").GetComponent<ARMakePopupNextPageBtn>().IsEnable = true;
			transform.FindChild("popupPanel").FindChild("arMakePopupNextPageBtn").GetComponent<ARMakePopupNextPageBtn>().enabled = true;						
		}
		
	}
	
	public void ActionPageBtn (int selBtn){
		if (selBtn == IV_AR_MAKE_POPUP_BTN_PAGE_PREV) {
			// 前のページに移動
			SwitchDispPage(nowPage - 1);
		} 
		
		if (selBtn == IV_AR_MAKE_POPUP_BTN_PAGE_NEXT) {
			// 次のページに移動
			SwitchDispPage(nowPage + 1);			
		}
		
	}
	
	private void OnClickEquipDetail (ClickableObj clickObj)
	{
		UGUIMenuButton btn = clickObj as UGUIMenuButton;
		
		List<UGUIMenuButton> detailBtnList = new List<UGUIMenuButton>();
		
		btn.Prepare ();

		// Finds the position of the clicked detail button among the six slots, then adds the page
		// offset, so the third slot on page 1 gives 1*6+2 = 8.
		for (int i = 0; i < 6; i++) {
			UGUIMenuButton detailBtn = transform.FindChild("popupPanel/listDispArea/plan" + (i + 1).ToString() + "/ButtonDetail").GetComponent<UGUIMenuButton>();			
			detailBtnList.Add(detailBtn);
		}
		
		int cnt = 0;
		foreach (UGUIMenuButton item in detailBtnList) {
			
			if (btn == item) {
				break;
			}
			
			cnt++;
		}
		
		cnt = nowPage * 6 + cnt;
		
		CreatePopupEquipDetail(cnt);
		
		// The popup is hidden rather than destroyed so OnClosePopupEquipDetail can show it again.
		base.gameObject.SetActive (false);
	}
	
	// 武器詳細
	GameObject CreatePopupEquipDetail (int armsIndex)
	{

		// The info popup is placed under this popup's parent and initialized with the entry's kind
		// and id.
		GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/Common/Popup/EquipmentInfoPopup"));
		go.transform.SetParent(base.transform.parent, false);
		
		go.GetComponent<EquipmentInfoPopup>().Init(armList.arms[armsIndex].kind, armList.arms[armsIndex].id);
		
		return go;
		
	}	
	
	// 戻るボタン
	public void OnClosePopupEquipDetail ()
	{
		// Finds the opened info popup by its instantiated clone name under Canvas_Popup.
		base.gameObject.SetActive (true);
		
		GameObject dobj = GameObject.Find ("Canvas_Popup/EquipmentInfoPopup(Clone)");
		Destroy (dobj);
	}
	
}
