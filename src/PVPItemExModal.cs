/*
 * Lists the items that can be bought with challenge medals and refreshes that list after each
 * exchange. Start hides the template button and runs WaitForRequestList, which fetches the list
 * and medal count, loads missing icons through WaitForLoadIcons, then rebuilds one button per
 * item. Tapping an item hands the current medal count, item and thumbnail to the confirm popup,
 * and only an ExchangeDone close triggers another fetch. Loaded icons stay cached by bundle path
 * for the modal's lifetime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;

/// <summary>PVPアイテム交換モーダル（チャレンジメダルとアイテムを交換する）</summary>
public class PVPItemExModal : PVPSlideInModalBase {
	#region シリアライズ変数
	[Header("Buttons")]
	[SerializeField] private UGUIMenuButton btnBack;

	[Header("Items")]
	[SerializeField] private PVPItemExButton btnItemBase;
	[SerializeField] private Transform transItems;
	[SerializeField] private Text lblMyCoin;
	#endregion

	#region 内部クラス
	/// <summary>交換できるアイテム</summary>
	public class PVPExchangeItem {
		/// <summary>交換ID（交換リクエストで送る）</summary>
		public int exid { get; set; }
		public int id { get; set; }
		public int type { get; set; }
		public string name { get; set; }
		public string info { get; set; }
		/// <summary>1個に必要なチャレンジメダル</summary>
		public int coin { get; set; }
		/// <summary>0 は交換不可</summary>
		public int flg { get; set; }
		public string img_cid { get; set; }
		public string voice_cid { get; set; }
	}

	/// <summary>交換一覧のレスポンス</summary>
	class ResPVPItemExchangeList {
		public Api_Res api_res { get; set; }
		/// <summary>所持チャレンジメダル</summary>
		public int coin { get; set; }
		public List<PVPExchangeItem> list { get; set; }
	}
	#endregion

	#region 変数
	private int myCoin;
	private List<PVPItemExButton> listItemBtns = new List<PVPItemExButton>();
	private Dictionary<string, Sprite> dictIcons = new Dictionary<string, Sprite>();
	#endregion

	#region プロパティ
	/// <summary>所持チャレンジメダル（最後に受け取った交換一覧の値）</summary>
	public int MyCoin {
		get { return myCoin; }
	}
	#endregion

	#region UnityMessage
	protected override void Start() {
		base.Start();
		btnBack.onClick = OnClickBack;
		// The template stays hidden; each item gets a visible copy of it.
		btnItemBase.IsVisible = false;
		StartCoroutine(WaitForRequestList());
	}
	#endregion

	#region 通信
	/// <summary>交換一覧を取得して並べる（交換後も取り直して所持メダルを更新する）</summary>
	private IEnumerator WaitForRequestList() {
		// If the request cannot be posted the coroutine ends before locking clicks, so nothing
		// needs unlocking.
		if (!netManager.PostRequest(WWWDef.APIType.PVPItemExchangeList)) {
			yield break;
		}
		LockClick();
		loadPanel.ShowUp(0.0f);
		while (netManager.WWWState != WWWDef.WWWState.Finish) {
			yield return null;
		}
		if (netManager.Result == WWWDef.Result.Success) {
			ResPVPItemExchangeList res = JsonUtil.Deserialize<ResPVPItemExchangeList>(netManager.GetReponsJSON());
			myCoin = res.coin;
			// A count of 12345 shows as ×12,345.
			lblMyCoin.text = string.Format("×{0:#,0}", myCoin);
			// A missing list is treated as empty, which still clears the old buttons.
			List<PVPExchangeItem> items = res.list ?? new List<PVPExchangeItem>();
			// Icons load first so each button gets its sprite when it is created.
			yield return WaitForLoadIcons(items);
			CreateItemList(items);
		}
		// Reached after both success and failure, so clicks are unlocked either way.
		loadPanel.Hide(0.0f);
		UnlockClick();
	}

	/// <summary>アイテムアイコンを読み込む（読み込み済みのものは除く）</summary>
	private IEnumerator WaitForLoadIcons(List<PVPExchangeItem> items) {
		List<string> bundles = new List<string>();
		foreach (PVPExchangeItem item in items) {
			string path = CommonRes.GetItemIconsBundlePath(item.type, item.id);
			// Skips paths already cached and duplicates within this list, so refetching an
			// unchanged list loads nothing.
			if (!dictIcons.ContainsKey(path) && !bundles.Contains(path)) {
				bundles.Add(path);
			}
		}
		if (bundles.Count == 0) {
			yield break;
		}
		bundleManager.LoadAssetBundles(bundles.ToArray(), true);
		ABDef.LoadState state;
		do {
			yield return null;
			state = bundleManager.UpdateLoadState();
		} while (state == ABDef.LoadState.Connecting);
		if (state == ABDef.LoadState.Success) {
			foreach (string path in bundles) {
				// Only the first sprite of each bundle is cached, and nothing is cached when the
				// load did not succeed.
				dictIcons[path] = bundleManager.LoaderList[path].GetBundleAssets<Sprite>()[0];
			}
		}
		// Loaders are released whether or not loading succeeded; sprites taken into the cache stay
		// referenced there.
		bundleManager.ReleaseLoaderList();
	}
	#endregion

	#region 一覧
	private void CreateItemList(List<PVPExchangeItem> items) {
		foreach (PVPItemExButton btn in listItemBtns) {
			Destroy(btn.gameObject);
		}
		listItemBtns.Clear();
		foreach (PVPExchangeItem item in items) {
			PVPItemExButton btn = Instantiate<PVPItemExButton>(btnItemBase);
			// Passing false keeps the template's local layout values instead of preserving world
			// position.
			btn.transform.SetParent(transItems, false);
			btn.IsVisible = true;
			Sprite icon;
			// An icon that did not load leaves the sprite null, and the button is given null.
			dictIcons.TryGetValue(CommonRes.GetItemIconsBundlePath(item.type, item.id), out icon);
			btn.SetExchangeItem(item, icon);
			btn.onClick = OnClickItem;
			listItemBtns.Add(btn);
		}
	}
	#endregion

	#region Callback Method
	private void OnClickBack(ClickableObj sender) {
		LockClick();
		ClosePopup();
	}

	/// <summary>交換確認ポップアップを開く（数量とメダルの確認はポップアップが行う）</summary>
	private void OnClickItem(ClickableObj sender) {
		PVPItemExButton btn = sender as PVPItemExButton;
		btn.Prepare();
		// Clicks stay locked until the confirm popup closes and OnCloseConfirm unlocks them.
		LockClick();
		PVPItemExConfirmPopup.ParamItemExchange param = new PVPItemExConfirmPopup.ParamItemExchange();
		// The popup checks against this count, which comes from the latest list fetch.
		param.mycoin = myCoin;
		param.item = btn.exchangeItem;
		param.sprite = btn.itemThumbnail;
		PVPItemExConfirmPopup.ShowPopup(CashTransform.parent, param, OnCloseConfirm);
	}

	private void OnCloseConfirm(int act = 0) {
		UnlockClick();
		// Only a finished exchange refetches, which also updates the medal count; other closes
		// just unlock.
		if (act == (int)PVPItemExConfirmPopup.Action.ExchangeDone) {
			StartCoroutine(WaitForRequestList());
		}
	}
	#endregion
}
