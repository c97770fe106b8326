/*
 * Shows the exchangeable items from the server as pages of six buttons, along with the player's
 * point total. Start builds the button grid, then runs a coroutine that posts the request, waits
 * for it to finish, reads the lineup and points, and loads icon bundles. Only keys not already
 * cached are loaded, and then the pager and the current page are set up. Choosing an item opens a
 * confirmation popup; a close action of 1 runs the same request coroutine again. Icons are cached
 * by item key across reloads, and their textures are unloaded when the window is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Foundation;
using Quarotor.Common.GUI;
using Quarotor.Common.Error;
using Quarotor.Common.HTTP;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;

public class PointCardWindow : PVPSlideInModalBase {
	private const int	RowsItemList	= 2;
	private const int	ColsItemList	= 3;
	/// <summary>
	/// Six items per page; this maps a 1-based page number to a range of lineup indexes.
	/// </summary>
	private const int	CountItemsInPage= RowsItemList * ColsItemList;

	[HeaderAttribute ("Buttons")]
	[SerializeField] private UGUIMenuButton	btnBack		= null;
	[SerializeField] private IVItemExButton	btnItemBase = null;
	[HeaderAttribute ("Items")]
	[SerializeField] private Vector2		vecButtonGaps = Vector2.zero;
	[SerializeField] private Text			lblPage 	= null;
	[SerializeField] private UGUIPager		pagerItems 	= null;

	[SerializeField] [HeaderAttribute ("Point")]
	private Text lblMyPoint 	= null;
	[SerializeField] private Text lblPointName	= null;

	public int MyPointNum { get { return myPointNum; } }
	private int myPointNum = 0;

	public WGmakePanel wgMakePanel { set { refWGMakePanel = value; } }
	private WGmakePanel refWGMakePanel;

	private List<IVExchangeItem> lineupItemEx = null;
	private List<IVItemExButton> listItemBtn = null;
	/// <summary>
	/// Keyed by IVExchangeItem.GetKey(). Entries survive reloads, so a later request only loads
	/// bundles for keys it has not seen before.
	/// </summary>
	private Dictionary<string, IVItemIconBundle> dictItemIcons = new Dictionary<string, IVItemIconBundle> ();

	private class IVItemIconBundle {
		public string key;
		public string assetPath;
		public Sprite sprite;
	}

	#region MonoBehaviour
	protected override void Start() {
		InitComponents ();

		base.Start ();

		StartCoroutine (WaitForRequestItemExList ());
	}

	/// <summary>
	/// Unloads the texture behind each cached sprite, then empties the cache so nothing keeps a
	/// reference to it.
	/// </summary>
	void OnDestroy() {
		if (dictItemIcons.Count > 0) {
			foreach (IVItemIconBundle individualBundle in dictItemIcons.Values) {
				if (individualBundle.sprite != null) {
					Resources.UnloadAsset (individualBundle.sprite.texture);
					individualBundle.sprite = null;
				}
			}
			dictItemIcons.Clear ();
		}
	}
	#endregion

	private void InitComponents() {
		// ボタン類の初期化
		if (btnBack != null) {
			btnBack.onClick = OnClickBack;
		}
		if (pagerItems != null) {
			pagerItems.MaxPage		= 0;
			pagerItems.onChangePage = OnChangePage;
		}
		if (btnItemBase != null) {
			listItemBtn = new List<IVItemExButton> ();
			btnItemBase.IsVisible	= false;
			Vector3	vec = Vector3.zero;
			// The outer loop runs over columns and the inner loop over rows, so listItemBtn holds
			// (r0,c0), (r1,c0), (r0,c1) and so on. Items on a page therefore fill down first, then
			// across. For c=2, r=1 the offset is (2*gap.x, -gap.y).
			for (int c = 0; c < ColsItemList; ++c) {
				for (int r = 0; r < RowsItemList; ++r) {
					vec.x = vecButtonGaps.x * c;
					vec.y = - vecButtonGaps.y * r;
					IVItemExButton btn		= GameObject.Instantiate (btnItemBase);
					btn.name				= string.Format("btnItem{0}_{1}", r, c); 
					btn.transform.SetParent	(btnItemBase.transform.parent); 
					btn.transform.localScale	= Vector3.one;
					btn.transform.localPosition = btnItemBase.transform.localPosition + vec;
					btn.onClick 			= OnClickItem;
					btn.IsVisible			= false;
					listItemBtn.Add (btn);
				}
			}
			FindLockClick ();
		}
		pagerItems.CurrentPage 	= 1;
		lblPage.text			= string.Empty;
		if (lblPointName != null) {
			lblPointName.text			= "限定製造Pt";
		}
		lblMyPoint.text			= string.Empty;
	}

	/// <summary>
	/// Page 2 covers indexes 6 to 11. If the start index is out of range (page 0, a page past the
	/// end, or an empty lineup), it returns false and leaves the buttons unchanged. With 8 items,
	/// page 2 shows indexes 6 and 7 and hides slots 2 to 5. Every shown item's key must already be
	/// in dictItemIcons.
	/// </summary>
	private bool SetItemInPage( int page ) {
		int itemIdxStart	= (page - 1) * CountItemsInPage;
		int itemIdxEnd		= itemIdxStart + CountItemsInPage - 1;
		if (itemIdxStart < 0 || itemIdxStart >= lineupItemEx.Count) {
			return false;
		}
		int c = 0;
		for (int i = itemIdxStart; i <= itemIdxEnd; ++i) {
			if (i >= lineupItemEx.Count) {
				listItemBtn [c++].IsVisible = false;
			} else {
				IVExchangeItem item = lineupItemEx [i];
				listItemBtn [c].SetExchangeItem (item, dictItemIcons [item.GetKey()].sprite);
				listItemBtn [c++].IsVisible = true;
			}
		}
		// ページのラベルをセット
		lblPage.text = string.Format ("{0}/{1}", pagerItems.CurrentPage, pagerItems.MaxPage);
		return true;
	}

	private void OnClickBack( ClickableObj sender ) {
		LockClick ();
		ClosePopup ();
	}

	private void OnChangePage(UGUIPager sender, int pageNew, int pageOld) {
		SetItemInPage (pageNew);
	}

	/// <summary>
	/// Passes the clicked button's item, the current point total and its thumbnail to the popup.
	/// Clicks stay locked until OnCloseExchangePopup runs.
	/// </summary>
	private void OnClickItem( ClickableObj sender ) {
		IVItemExButton objExchangeItem = sender as IVItemExButton;
		if (objExchangeItem != null) {
			objExchangeItem.Prepare ();

			LockClick ();

			IVExchangeConfPopup.ParamItemExchange param	= new IVExchangeConfPopup.ParamItemExchange ();
			param.item		= objExchangeItem.exchangeItem;
			param.mypt		= myPointNum;
			param.sprite	= objExchangeItem.itemThumbnail;
			IVExchangeConfPopup.ShowPopup (transform.parent, param, OnCloseExchangePopup);
		}
	}

	/// <summary>
	/// Any action other than 1 only unlocks clicks; 1 runs the list request again.
	/// </summary>
	private void OnCloseExchangePopup( int action ) {
		UnlockClick ();
		// 交換が成功した場合は、リロード
		if (action == 1) {
			StartCoroutine (WaitForRequestItemExList ());
		}
	}

	#region Connection With IV Server
	/// <summary>
	/// If PostRequest returns false, clicks are not locked and the loading panel is not shown.
	/// Otherwise the coroutine polls WWWState every frame until Finish. If icon loading fails, the
	/// loading panel is hidden and the window closes without unlocking clicks. A timeout or server
	/// error falls through to hide the panel and unlock clicks. OnCloseErrorPopup is the callback
	/// passed to the request.
	/// </summary>
	private IEnumerator WaitForRequestItemExList() {
		bool isSuccess = netManager.PostRequest (WWWDef.APIType.InvExchangeItem, OnCloseErrorPopup);
		if (!isSuccess) {
			yield break;
		}

		LockClick ();
		loadPanel.ShowUp (0.0f);
		while (netManager.WWWState != WWWDef.WWWState.Finish) {
			yield return null;
		}
		switch (netManager.Result) {
			case WWWDef.Result.Success:
				ReadResponse( netManager.GetReponsJSON() );
				bool isLoadSuccess	= false;
				yield return WaitForLoadItemIcons(action => { isLoadSuccess = action; });
				if (!isLoadSuccess) {
					loadPanel.Hide (0.0f);
					ClosePopup ();
					yield break;
				}
				SetExchangeInfo ();
				break;
			case WWWDef.Result.TimeOut:
				// エラー以外の何かでポップアップされる可能性があるので、ここでポップクローズを呼ばず待つ
				break;
			case WWWDef.Result.SurverError:
				// エラー以外の何かでポップアップされる可能性があるので、ここでポップクローズを呼ばず待つ
				break;
		}
		loadPanel.Hide (0.0f);
		UnlockClick ();
	}

	private void OnCloseErrorPopup() {
		loadPanel.Hide (0.0f);
		ClosePopup ();
	}

	/// <summary>
	/// Replaces the lineup and the point total. refWGMakePanel must be set through wgMakePanel
	/// before the first response arrives, because it is dereferenced here.
	/// </summary>
	private void ReadResponse( string jsonStr ) {
		ResIVExchange	res	= JsonUtil.Deserialize<ResIVExchange>( jsonStr );
		lineupItemEx		= res.lineup;
		myPointNum			= res.pt;
		refWGMakePanel.PointNum = res.pt;
	}

	/// <summary>
	/// The callback is first set to false, so every early exit reports failure. Only keys missing
	/// from the cache are queued. After polling leaves Connecting, a Success result fills each
	/// cached entry that still has no sprite with the first Sprite in its bundle. Loaders are
	/// released whatever the outcome.
	/// </summary>
	private IEnumerator WaitForLoadItemIcons(Action<bool> Result) {
		Result.Invoke (false);

		if (lineupItemEx == null || lineupItemEx.Count <= 0) {
			yield break;
		}

		List<string>	bundles = new List<string> ();
		foreach (IVExchangeItem item in lineupItemEx) {
			string key = item.GetKey ();
			if (!dictItemIcons.ContainsKey (key)) {
				IVItemIconBundle bundle = new IVItemIconBundle ();
				bundle.key = key;
				bundle.assetPath = CommonRes.GetItemIconsBundlePath (item.type, item.id, item.num);
				dictItemIcons[ key ] = bundle;
				bundles.Add (bundle.assetPath);
			}
		}

		// アイコン画像のバンドルロード開始
		ABDef.LoadState	loadState	= ABDef.LoadState.Connecting;
		bundleManager.LoadAssetBundles (bundles.ToArray (), true);
		do {
			yield return null;
			loadState = bundleManager.UpdateLoadState ();
		} while (loadState == ABDef.LoadState.Connecting);

		if (loadState == ABDef.LoadState.Success) {
			foreach (IVItemIconBundle bundle in dictItemIcons.Values) {
				if (bundle.sprite == null) {
					bundle.sprite = bundleManager.LoaderList [bundle.assetPath].GetBundleAssets <Sprite> () [0];
				}
			}
			Result.Invoke (true);
		}
		bundleManager.ReleaseLoaderList ();
	}

	private void SetExchangeInfo() {
		lblMyPoint.text = string.Format( "{0:#,0}Pt", myPointNum );
		if (lineupItemEx != null) {
			// Ceiling division: 13 items give (13+5)/6 = 3 pages, and 0 items give 0.
			pagerItems.MaxPage	= (lineupItemEx.Count + (CountItemsInPage - 1)) / CountItemsInPage;
			// Clamps the page when a reload leaves fewer pages than before.
			if (pagerItems.CurrentPage > pagerItems.MaxPage) {
				pagerItems.CurrentPage	= pagerItems.MaxPage;
			}
			SetItemInPage ( pagerItems.CurrentPage );
			FindLockClick ();
		}
	}
	#endregion

	// 交換アイテム
	public class IVExchangeItem {
		public int idx			{ get; set; }
		public int exid			{ get; set; }
		public string name		{ get; set; }
		public string info		{ get; set; }
		public int pt			{ get; set; }
		public int max			{ get; set; }
		public int now			{ get; set; }
		public int flg			{ get; set; }
		public int id 			{ get; set; }
		public int num 			{ get; set; }
		public int type			{ get; set; }
		public string end		{ get; set; }
		public string img_cid	{ get; set; }
		public string voice_cid	{ get; set; }
		public string name_cid	{ get; set; }

		/// <summary>
		/// When num is 1, the key is "type_id"; otherwise num is appended. For example, type 3, id
		/// 10, num 5 gives "3_10_5".
		/// </summary>
		public string GetKey() {
			return num == 1 ? string.Format("{0}_{1}", type, id) : string.Format("{0}_{1}_{2}", type, id, num);
		}
	}

	//=========================================================================
	// 通信中に使ってるレスポンス用の型
	//=========================================================================
	class ResIVExchange {
		/// <summary>
		/// Filled from the response JSON by ReadResponse; pt becomes myPointNum.
		/// </summary>
		public List<IVExchangeItem> lineup	{ get; set; }
		public int pt						{ get; set; }
	}
}
