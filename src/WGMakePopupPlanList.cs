/*
 * Runs the paged list of makeable characters in a popup, 15 per page with a pager of nine buttons.
 * PreparePlanData takes the list data, moves pickup characters to the front, wires the All and
 * Pickup radio buttons and draws page 0. CreateListView fills the slots from the selected list,
 * then RenewPager lays out the pager. Page and pager buttons call back through ActionPageBtn and
 * SwitchDispPage, which clamp the page, and the radio buttons through OnClickListGroup. Sprites
 * come from WGMakeListResManager.Instance, so its preload must finish first.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common;
using Quarotor.Common.GUI;

public class WGMakePopupPlanList : MonoBehaviour {
	private enum ListType{
		All = 0,
		Piclup
	};
	//　CBボタン遷移先
	public const int IV_WG_MAKE_POPUP_BTN_PAGE_PREV	= 0;
	public const int IV_WG_MAKE_POPUP_BTN_PAGE_NEXT	= 1;
		
	//　インスペクタメンバ
	[SerializeField]
	RadioButtonObj btnAllPercent;
	[SerializeField]
	RadioButtonObj btnPickupPercentage;

	[SerializeField]
	private Text lblGachaNote;
    private const string GachaNoteNormal = "※製造された武器娘は重複する可能性があります";
    private const string GachaNotePickup = "※黄色の枠がピックアップ武器娘です";
	
	[SerializeField] Color colorPickupPanel = Color.yellow;

    //　内部メンバ
	private int			planNum=0;					//　企画数
	private int			nowPage=0; 					//　今ページ
	private ListType listType;
	private WGMakeCharaList charaList = new WGMakeCharaList();



	public void PreparePlanData( WGMakeCharaList wgMakeCharaListData){
		
		planNum		= 0;				//　スポット数の初期化	
		
		charaList = wgMakeCharaListData;
		// planNum stays 0 when chara is null.
		if( wgMakeCharaListData.chara != null) planNum =charaList.chara.Length;
		
		nowPage = 0;						//　ページ番号初期化
		
		listType = ListType.All;
		btnAllPercent.isSelect = true;
		btnAllPercent.onClick     = OnClickListGroup;
		btnPickupPercentage.IsOn = false;
		btnPickupPercentage.onClick     = OnClickListGroup;
		
		// Without pickups the Pickup button is hidden and only the normal note is shown.
		if(CommonDef.IsNullOrEmpty(wgMakeCharaListData.pickup)) {
			btnPickupPercentage.gameObject.SetActive(false);

			lblGachaNote.text = GachaNoteNormal;
		} else {
			lblGachaNote.text = GachaNoteNormal + "\n" + GachaNotePickup;

			// ピックアップが存在する場合は先に並び変える
			int pickupCount = wgMakeCharaListData.pickup.Length;
			int pickupAddIndex = 0;
			int normalAddIndex = pickupCount;
			WGMakeChara[] sortedCharaList = new WGMakeChara[planNum];
			
			for(int iPlan=0; iPlan<planNum; iPlan++) {
				if(IsPickupChara(wgMakeCharaListData.chara[iPlan].img)) {
					sortedCharaList[pickupAddIndex] = wgMakeCharaListData.chara[iPlan];
					pickupAddIndex ++;
				} else {
					sortedCharaList[normalAddIndex] = wgMakeCharaListData.chara[iPlan];
					normalAddIndex ++;
				}
			}
			
			// Written back into the passed data, which charaList also refers to, so later views
			// see the sorted order.
			wgMakeCharaListData.chara = sortedCharaList;
		}
		
		SetButtonLockState();

		CreateListView(nowPage);		//　リストビュー作成
	}

	/// <summary>
	/// ガチャリスト作成
	/// </summary>
	public void CreateListView (int page)
	{
		WGMakeChara[] tempChara = GetRefCharaList();
		if(!CommonDef.IsNullOrEmpty(tempChara)) {
			// planNum follows the selected list, so the paging limits change with the list type.
			planNum = tempChara.Length;
		} else {
			planNum = 0;
		}
		int listNo = 1;
		//　生成
		for(int i=page * 15; i < page * 15 + 15; ++i) {
			//　表示非表示切り替え
			if( i < planNum){
				Transform tran = transform.Find("popupPanel/listDispArea/chara" + listNo);
				tran.gameObject.SetActive(true);
				//　スポット画像更新
				tran.FindChild("SDimg").GetComponent<Image>().sprite = WGMakeListResManager.Instance.GetSDCharaSprite(tempChara [i].img);
				tran.FindChild("name").GetComponent<Text>().text = tempChara [i].name;
				tran.FindChild("probabilityNum").GetComponent<Text>().text = "製造確率：" + tempChara [i].rate.ToString() +"％";
				if(IsPickupChara(tempChara[i].img)) {
					tran.GetComponent<Image>().color = colorPickupPanel;
				} else {
					tran.GetComponent<Image>().color = Color.white;
				}
			} else {
				transform.Find("popupPanel/listDispArea/chara" + listNo).gameObject.SetActive(false);
			}
			listNo++;
		}
		
		RenewPager (page);
	}
	//　ページ表示切り替え
	public void SwitchDispPage(int selPage){
		nowPage = selPage;
		
		if( nowPage < 0 ) nowPage = 0;
		// Gives the last 0-based page: 30 entries give 30/15 = 2, cut to 1 because 30 divides
		// evenly; 31 entries give 2, and 0 entries give 0.
		int maxPage = planNum / 15;
		if(planNum % 15 == 0 && maxPage > 0) --maxPage;
		if( nowPage > maxPage) nowPage = maxPage;
		CreateListView (nowPage);
	}
	
	
	//　ページャ更新
	public void RenewPager(int selPage){
		int i = 1;
		//　表示ページ初期化
		int maxPage = planNum / 15;
		if(planNum % 15 == 0 && maxPage > 0) --maxPage;
		//　選択ページ番号から表示内容を決定する
		//　pager数は9、現在の選択番号により表示を切り替える
		//　前半
		if( (selPage <= 4 && selPage < maxPage - 3) || maxPage < 8){
			for(int j = 0; j < 9; j++) {
				if(j > maxPage){
					transform.Find("popupPanel/pagerArea/pager" + i.ToString()).gameObject.SetActive(false);
				} else {
					transform.Find("popupPanel/pagerArea/pager" + i.ToString()).gameObject.SetActive(true);
					transform.Find("popupPanel/pagerArea/pager" + i.ToString()).GetComponent<WGMakePopupPagerBtn> ().SetInfo(j);
				}
				i++;
			}
		}
		//　後半
		else if(selPage >= maxPage - 3){
			for(int j = maxPage - 8; j < (maxPage - 8 + 9); j++) {
				transform.Find("popupPanel/pagerArea/pager" + i.ToString()).GetComponent<WGMakePopupPagerBtn> ().SetInfo(j);
				i++;
			}
		}
		//　中盤(選択ページ-4 〜 選択ページ+4 )
		else{
			// Middle layout centres the selection, so selPage 6 with maxPage 12 shows 2 to 10.
			for(int j = selPage - 4; j < (selPage - 4 + 9); j++) {
				transform.Find("popupPanel/pagerArea/pager" + i.ToString()).GetComponent<WGMakePopupPagerBtn> ().SetInfo(j);
				i++;
			}
		}
		
		//　ボタン内テキスト＆選択状態色更新
		int	tempInt	= 0;
		i = 1;
		// The button for the selected page is disabled and painted black; the rest stay clickable
		// and grey.
		for(int j = 0; j < 9; j++) {
			//　　前後ボタン以外の場合
			tempInt = transform.Find("popupPanel/pagerArea/pager" + i.ToString()).GetComponent<WGMakePopupPagerBtn>().PageNum;	//　ページ番号（数値）取得
			transform.Find("popupPanel/pagerArea/pager" + i.ToString()).GetComponent<WGMakePopupPagerBtn> ().enabled = selPage==tempInt ? false : true;
			transform.Find("popupPanel/pagerArea/pager" + i.ToString()).GetComponent<WGMakePopupPagerBtn> ().SetEnableColor(selPage==tempInt ? false : true);
			i++;
		}
		//　ページャー前進後退ボタンの表示

		if(selPage <= 0) {
			// Previous is usable only after page 0, and next only before maxPage.
			transform.Find("popupPanel/wgMakePopupPrevPageBtn").GetComponent<WGMakePopupPrevPageBtn>().IsEnable = false;
			transform.Find("popupPanel/wgMakePopupPrevPageBtn").GetComponent<WGMakePopupPrevPageBtn>().enabled = false;
		} else {
			transform.Find("popupPanel/wgMakePopupPrevPageBtn").GetComponent<WGMakePopupPrevPageBtn>().IsEnable = true;
			transform.Find("popupPanel/wgMakePopupPrevPageBtn").GetComponent<WGMakePopupPrevPageBtn>().enabled = true;
		}
		if(selPage >= maxPage) {
			transform.Find("popupPanel/wgMakePopupNextPageBtn").GetComponent<WGMakePopupNextPageBtn>().IsEnable = false;
			transform.Find("popupPanel/wgMakePopupNextPageBtn").GetComponent<WGMakePopupNextPageBtn>().enabled = false;
		} else {
			transform.Find("popupPanel/wgMakePopupNextPageBtn").GetComponent<WGMakePopupNextPageBtn>().IsEnable = true;
			transform.Find("popupPanel/wgMakePopupNextPageBtn").GetComponent<WGMakePopupNextPageBtn>().enabled = true;
		}
	}
	/// <summary>
	/// ページ切り替えボタンアクション
	/// </summary>
	/// <param name="selBtn">IV_WG_MAKE_POPUP_BTN_PAGE_PREV or IV_WG_MAKE_POPUP_BTN_PAGE_NEXT</param>
	public void ActionPageBtn( int selBtn)
	{
		// Moves one page either way, and SwitchDispPage clamps the result to 0..maxPage; any other
		// selBtn value does nothing.
		if(selBtn == IV_WG_MAKE_POPUP_BTN_PAGE_PREV){
			SwitchDispPage(nowPage - 1);
		}
		else if(selBtn == IV_WG_MAKE_POPUP_BTN_PAGE_NEXT){
			SwitchDispPage(nowPage + 1);
		}
	}

	private void OnClickListGroup(ClickableObj sender) {

		RadioButtonObj ro = sender as RadioButtonObj;
		if(ro == null) return;
		
		// The radio button's TagNo is cast straight to ListType, so it must be 0 for All or 1 for
		// Pickup.
		listType = (ListType)ro.TagNo;
		
		SetButtonLockState();
		
		// Switching lists always goes back to the first page.
		nowPage = 0;
		CreateListView(nowPage);
	}
	

	private void SetButtonLockState() {
		// The active list's button is locked so it cannot be chosen again.
		btnAllPercent.SetLock( listType == ListType.All );
		btnPickupPercentage.SetLock( listType == ListType.Piclup );
	}
	
	private WGMakeChara[] GetRefCharaList() {
		switch(listType) {
		case ListType.All :
			// All returns chara, which PreparePlanData sorted with pickups first when there are
			// any; Pickup returns only the pickup entries.
			return charaList.chara;
		case ListType.Piclup :
			return charaList.pickup;
		}
		return null;
	}

	private bool IsPickupChara(string img) {
		// Matches by img with a linear scan; no list or no pickups gives false.
		if(charaList == null || CommonDef.IsNullOrEmpty(charaList.pickup)) return false;
		
		foreach(WGMakeChara pWGMakeChara in charaList.pickup) {
			if(pWGMakeChara.img == img) return true;
		}
		
		return false;
	}
}
