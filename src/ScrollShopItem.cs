/*
 * Handles drags on the shop item scroll view. When a drag begins it marks every menu, data-row and
 * banner button passed to Init as used, and 0.1 s after the drag ends it clears them again unless
 * ShopView reports an open popup. Init has to run before any drag, since both handlers go through
 * the stored arrays and buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Quarotor.Common.GUI;

public class ScrollShopItem : MonoBehaviour, IBeginDragHandler, IEndDragHandler {

	private UGUIMenuButton[] refBtnMenues;
	private UGUIMenuButton[] refBtnDataRows;
	private UGUIMenuButton refBtnBanner;
	private UGUIMenuButton refBtnBannerNext;
	private UGUIMenuButton refBtnBannerPrev;

	private ShopView shopView;
	private ShopView ShopView{
		get{
			if(shopView == null){
				shopView = Camera.main.gameObject.GetComponent<ShopView>();
			}
			return shopView;
		}
	}

	public void Init(UGUIMenuButton[] _btnMenues
	                 , UGUIMenuButton[] _btnDataRows
	                 , UGUIMenuButton _btnBanner
	                 , UGUIMenuButton _btnBannerNext
	                 , UGUIMenuButton _btnBannerPrev
	                 ){
		refBtnMenues = _btnMenues;
		refBtnDataRows = _btnDataRows;
		refBtnBanner = _btnBanner;
		refBtnBannerNext = _btnBannerNext;
		refBtnBannerPrev = _btnBannerPrev;
	}

	public void OnBeginDrag(PointerEventData data){
		DebugEx.Log("scroll on drag");
		foreach(UGUIMenuButton btn in refBtnMenues){
			btn.IsUsed = true;
		}
		foreach(UGUIMenuButton btn in refBtnDataRows){
			btn.IsUsed = true;
		}
		refBtnBanner.IsUsed = true;
		refBtnBannerNext.IsUsed = true;
		refBtnBannerPrev.IsUsed = true;
	}

	public void OnEndDrag(PointerEventData data){
		DebugEx.Log("scroll on release");
		StartCoroutine(AsyncUnlock());
	}

	private IEnumerator AsyncUnlock(){
		yield return new WaitForSeconds(0.1f);
		// The popup check runs after the delay, so a popup opened within those 0.1 s leaves the
		// buttons marked as used.
		if(!ShopView.IsPopup){
			foreach(UGUIMenuButton btn in refBtnMenues){
				btn.IsUsed = false;
			}
			foreach(UGUIMenuButton btn in refBtnDataRows){
				btn.IsUsed = false;
			}
			refBtnBanner.IsUsed = false;
			refBtnBannerNext.IsUsed = false;
			refBtnBannerPrev.IsUsed = false;
		}
	}
}
