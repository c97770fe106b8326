/*
 * Shows the PvP ranking modal, which switches between the current ranking, the previous ranking
 * and the player's class info. Start wires the buttons and requests the current ranking. Each
 * ranking response fills a cached list, that list's banner thumbnails are loaded into dictBundles,
 * and rows are cloned from a hidden template row. A later switch fetches only while that list is
 * still null; otherwise it redraws from the cache. Pressing a row's unit button fetches that
 * player's unit, loads the member banners and opens a popup, with input locked until the popup
 * closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Friend;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;
using Quarotor.Common.Resource;

/// <summary>PVPランキングモーダル</summary>
public class PVPRankingModal : PVPSlideInModalBase {
	#region シリアライズ変数
	/// <summary>
	/// The radio buttons pick the view; btnRankingNow starts selected because Start first requests
	/// the current ranking.
	/// </summary>
	[Header("Buttons")]
	[SerializeField] private UGUIMenuButton btnBack;
	[SerializeField] private RadioButtonObj btnRankingNow;
	[SerializeField] private RadioButtonObj btnRankingPrev;
	[SerializeField] private RadioButtonObj btnClassInfo;
	
	[Header("Hierarchy Images")]
	[SerializeField] private UnityEngine.UI.Image imgPointingLine;
	[SerializeField] private UnityEngine.UI.Image imgClassArrow;
	/// <summary>
	/// Target positions for the class arrow, indexed by class; WaitForShowCategory reads indices up
	/// to 6, so at least seven entries are needed.
	/// </summary>
	[SerializeField] private Vector3[] posClassArrow;
	
	[Header("User Class Info")]
	[SerializeField] private PVPClassInfoPanel pnlClassInfo;

	[Header("Ranking")]
	[SerializeField] private UGUIPanel pnlRanking;
	[SerializeField] private UnityEngine.UI.ScrollRect scrRanking;
	/// <summary>
	/// Hidden template row; each ranking entry becomes a clone placed under the same parent.
	/// </summary>
	[SerializeField] private PVPRankingRow pnlRankingRowBase;
	[SerializeField] private UnityEngine.UI.Image imgArrowUp;
	[SerializeField] private UnityEngine.UI.Image imgArrowDown;
	[SerializeField] private UnityEngine.UI.Text lblRankingHint;

	#endregion

	#region 内部クラス
	/// <summary>リクエストパラメーターランキング</summary>
	class RequestParamPVPRanking {
		/// <summary>
		/// Value sent as prev for the previous ranking; NewRanking leaves prev at 0, which
		/// ReadResponse treats as the current ranking.
		/// </summary>
		public const int TypePrevRanking = 1;
		public int prev { get; set; }
		public static RequestParamPVPRanking NewRanking() { return new RequestParamPVPRanking(); }
		public static RequestParamPVPRanking PrevRanking() { return new RequestParamPVPRanking() { prev = TypePrevRanking}; }
	}
	/// <summary>リクエストパラメーター　選択中ユーザー</summary>
	class RequestParamSelectedUnit {
		/// <summary>
		/// Identify the pressed player for the detail request and are copied from that ranking
		/// entry's pid and pf.
		/// </summary>
		public int other_pid { get; set; }
		public int other_pf { get; set; }
	}
	// レスポンスクラスの定義
	class ResPVPRanking {
		public Api_Res api_res { get; set; }
		public PVPClassInfo info { get; set; }
		public List<PVPRanking> ranking { get; set; }
	}
	public class PVPClassInfo {
		public PVPDef.PVPClass cls { get; set; }
		public PVPDef.PVPClass cls_prev { get; set; }

		public int point { get; set; }
		public int rank { get; set; }
		public int total { get; set; }
		public int win { get; set; }

		/// <summary>
		/// Losses are derived as total minus wins.
		/// </summary>
		public int Lose() { return total - win; }
		/// <summary>
		/// Integer percent, truncated toward zero: 7 wins of 9 gives 700 / 9 = 77, and no wins
		/// gives 0.
		/// </summary>
		public int WinRate() { return win <= 0 ? 0 : (win * 100 / total); }
	}
	public class PVPRanking {
		public string img { get; set; }
		public int is_self { get; set; }
		public int lv { get; set; }
		public string name { get; set; }
		public int point { get; set; }
		public int rank { get; set; }
		public string title { get; set; }
		public string unit_name { get; set; }
		// 固有情報（画面遷移しない）
		public int pid { get; set; }
		public int pf { get; set; }
	}

	// キャラクターサムネイルクラス
	class PVPCharaTumbnail {
		/// <summary>
		/// key is the ranking entry's img; sprite stays null until a load that requested assetPath
		/// succeeds.
		/// </summary>
		public string key;
		public string assetPath;
		public Sprite sprite;
	}

	/// <summary>表示カテゴリ</summary>
	enum ViewCategory : int {
		/// <summary>
		/// PrevClassInfo shows the class info panel and never triggers a request.
		/// </summary>
		Ranking = 0,		// ランキング
		PrevRanking,		// 前期ランキング
		PrevClassInfo,	// クラス情報
	}
	#endregion

	#region プライベートメンバ変数
	/// <summary>
	/// Null means not fetched yet; ShowCategory requests the matching ranking only in that case.
	/// </summary>
	private PVPClassInfo pvpClassInfo = null;
	private List<PVPRanking> listPvpRanking = null;
	private List<PVPRanking> listPvpRankingPrev = null;
	/// <summary>
	/// Rows currently on screen; ClearRanking destroys them before each redraw.
	/// </summary>
	private List<PVPRankingRow> listRankingRows = null;
	/// <summary>
	/// Thumbnail cache keyed by image name and kept across view switches, so each banner is
	/// requested once; OnDestroy unloads its textures.
	/// </summary>
	private Dictionary<string, PVPCharaTumbnail> dictBundles = new Dictionary<string, PVPCharaTumbnail>();
	private FriendView.ResUserDetail ResSelectUnit = new FriendView.ResUserDetail();
	/// <summary>
	/// Banner sprites for the open popup, in member idx order; emptied before each new popup and on
	/// destroy.
	/// </summary>
	private List<Sprite> dispCharaSprites = new List<Sprite>();
	/// <summary>
	/// Buttons enabled or disabled together by LockDispBtns; refreshed after every redraw of the
	/// rows.
	/// </summary>
	private UnityEngine.UI.Button[] listDispBtns = null;
	/// <summary>
	/// The open unit popup, destroyed by CloseDispPopup.
	/// </summary>
	private GameObject popupObj = null;
	/// <summary>
	/// True when there are more rows than fit, which lets the scroll arrows show.
	/// </summary>
	private bool isNeedScroll = true;
	#endregion

	#region UnityMessage
	// イベント・スタート
	protected override void Start () {
		base.Start();

		// Runs before the request, so the template row and both panels stay hidden until the first
		// response is drawn.
		InitComponents();

		// ランキング本体からランキング要求
		StartCoroutine(WaitForRequestRanking(ViewCategory.Ranking));
	}

	/// <summary>物が消えようとするときにコールバックされる</summary>
	private void OnDestroy()
	{
		// Unloads every cached banner texture and the popup sprites; no Sprite from these lists
		// may be used after the modal is gone.
		if(dictBundles.Count > 0) {
			foreach(var bundle in dictBundles.Values) {
				if(bundle.sprite != null) {
					Resources.UnloadAsset(bundle.sprite.texture);
					bundle.sprite = null;
				}
			}
			dictBundles.Clear();
		}
		ReleaseDispList();
	}
	#endregion

	#region Private Method

	/// <summary>コンポーネントを初期化</summary>
	private void InitComponents()
	{
		if (btnBack != null)
		{
			btnBack.onClick = OnClickBack;
		}
		if(btnRankingNow != null) {
			btnRankingNow.onClick = OnClickRankingNow;
			btnRankingNow.IsUsed = true;
			btnRankingNow.isSelect = true;
		}
		if (btnRankingPrev != null) {
			btnRankingPrev.onClick = OnClickRankingPrev;
		}
		if (btnClassInfo != null) {
			btnClassInfo.onClick = OnClickClassInfo;
		}
		// ランキング行のベースを非表示にしておく
		if (pnlRankingRowBase != null) {
			pnlRankingRowBase.IsVisible = false;
		}
		// Clearing the caches makes the first switch to either ranking fetch it from the server.
		pvpClassInfo = null;
		listPvpRanking = null;
		listPvpRankingPrev = null;
		// 色々ボタンを非表示に
		imgClassArrow.gameObject.SetActive(false);
		imgPointingLine.gameObject.SetActive(false);
		pnlRanking.IsVisible = false;
		pnlClassInfo.IsVisible = false;
	}
	
	/// <summary>ランキングユニットのボタンをすべて取得</summary>
	private void FindsRankingUnitBtn() {
		listDispBtns = null;
		// Passing true includes inactive objects, so every Button under this modal is gathered,
		// not only the rows just built.
		listDispBtns = GetComponentsInChildren<UnityEngine.UI.Button>(true);
	}
	
	/// <summary>ボタンを操作可能・不可にする</summary>
	/// <param name="isLock">ロックフラグ</param>
	private void LockDispBtns(bool isLock) {
		// Sets each Button component's enabled flag; it does nothing until FindsRankingUnitBtn has
		// run.
		if(listDispBtns == null) { return; }
		if(listDispBtns.Length < 1) { return; }
		for(int index = 0; index < listDispBtns.Length; ++index) {
			if (listDispBtns[index] != null) {
				listDispBtns[index].enabled = !isLock;
			}
		}
	}

	/// <summary>表示リスト破棄</summary>
	private void ReleaseDispList()
	{
		// Unloads the previous popup's textures and empties the list, so the next WaitForDispChara
		// fills it from index 0 to match the new member order.
		if(dispCharaSprites != null) {
			foreach(var sp in dispCharaSprites) {
				if(sp != null) {
					Resources.UnloadAsset(sp.texture);
				}
			}
			dispCharaSprites.Clear();
		}
	}

	/// <summary>リクエストの完了を待つ</summary>
	/// <param name="category">カテゴリ</param>
	/// <returns>IEnumerator</returns>
	private IEnumerator WaitForRequestRanking(ViewCategory category)
	{
		// Sends the ranking request, waits for it, stores the result and draws the category; only
		// Ranking and PrevRanking are passed here.
		RequestParamPVPRanking param = RequestParamPVPRanking.NewRanking();
		// 前期ランキング取得
		if(category == ViewCategory.PrevRanking) {
			param = RequestParamPVPRanking.PrevRanking();
		}

		// 送信成功フラグ
		bool isSuccess = netManager.PostRequest<RequestParamPVPRanking>(
			WWWDef.APIType.PVPRanking,
			param,
			OnCloseErrorPopup
			);
		// リクエスト失敗
		if(isSuccess == false) {
			// Nothing has been locked yet, so ending here leaves input as it was;
			// OnCloseErrorPopup is the error callback handed to PostRequest.
			yield break;
		}
		// ロードスクリーン表示
		LockClick();
		// Input is locked before the overlay appears, and both are released together at the end.
		loadPanel.ShowUp();

		// 受信完了まで待つ
		while(netManager.WWWState != WWWDef.WWWState.Finish) {
			// Polls once per frame until the network state reaches Finish.
			yield return null;
		}
		switch(netManager.Result) {
			case WWWDef.Result.Success:
				// ReadResponse must run before the draw so that the list for this category is no
				// longer null.
				ReadResponse(netManager.GetReponsJSON(), param);

				bool isLoadSuccess = false;
				yield return WaitForShowCategory(category, (bool action) => { isLoadSuccess = action; });
				// A thumbnail load failure hides the overlay and closes the modal instead of
				// unlocking input here.
				if(isLoadSuccess == false) {
					loadPanel.Hide();
					ClosePopup();
					yield break;
				}
				break;
			// On a timeout or any other result nothing is stored or drawn; the overlay is hidden
			// and input unlocked below, leaving the previous view in place.
			case WWWDef.Result.TimeOut:
				break;
			default:
				break;
		}

		// ロードスクリーン非表示
		loadPanel.Hide();
		// 操作可能にする
		UnlockClick();
	}

	/// <summary>
	/// Error callback for the ranking request: hides the overlay and closes the modal.
	/// </summary>
	private void OnCloseErrorPopup()
	{
		loadPanel.Hide();
		ClosePopup();
	}
	
	/// <summary>JSONデータの読み込み</summary>
	/// <param name="jsonStr">JSON文字列</param>
	/// <param name="param">リクエストパラメータ</param>
	private void ReadResponse(string jsonStr, RequestParamPVPRanking param)
	{
		ResPVPRanking response = JsonUtil.Deserialize<ResPVPRanking>(jsonStr);
		// クラス情報は常に現在のクラス情報にする
		pvpClassInfo = response.info;
		
		// 現期ランキング
		if(param.prev == 0) {
			// prev 0 stores into the current list and any other value into the previous list, so
			// the two caches fill independently.
			listPvpRanking = response.ranking;
		}
		// 前期ランキング
		else {
			listPvpRankingPrev = response.ranking;
		}
	}

	/// <summary>カテゴリごとの処理を呼び出す</summary>
	/// <param name="category">カテゴリ</param>
	private IEnumerator WaitForShowCategory(ViewCategory category, System.Action<bool> Result) {
		// 成功フラグ
		bool isSuccess = false;
		// Reports the load result through Result before touching the view, so callers can close at
		// once; on failure it stops without redrawing or moving the arrow.
		switch(category) {
			case ViewCategory.Ranking:
				// サムネイルロード
				yield return WaitForLoadCharaThumbnail(listPvpRanking, (bool action) => { isSuccess = action; });
				Result.Invoke(isSuccess);
				if(isSuccess == false) { yield break; }

				// 表示反映
				SetRankingRecord(listPvpRanking);
				imgPointingLine.gameObject.SetActive(true);
				// The hint label is shown only for the current ranking.
				lblRankingHint.gameObject.SetActive(true);
				pnlRanking.IsVisible = true;
				pnlClassInfo.IsVisible = false;
				break;
			case ViewCategory.PrevRanking:
				// サムネイルロード
				yield return WaitForLoadCharaThumbnail(listPvpRankingPrev, (bool action) => { isSuccess = action; });
				Result.Invoke(isSuccess);
				if(isSuccess == false) { yield break; }

				// 表示反映
				SetRankingRecord(listPvpRankingPrev);
				imgPointingLine.gameObject.SetActive(true);
				lblRankingHint.gameObject.SetActive(false);
				pnlRanking.IsVisible = true;
				pnlClassInfo.IsVisible = false;
				break;
			case ViewCategory.PrevClassInfo:
				// Class info needs no download, so it reports success at once and draws from
				// pvpClassInfo, taken from whichever ranking response arrived last.
				Result.Invoke(true);
				// 表示反映
				pnlClassInfo.SetClassInfo(pvpClassInfo);
				imgPointingLine.gameObject.SetActive(false);
				pnlClassInfo.IsVisible = true;
				pnlRanking.IsVisible = false;
				break;
		}
		// クラス矢印表示
		int indexClass = pvpClassInfo.cls == PVPDef.PVPClass.Champion ? 6 : (int)pvpClassInfo.cls - 1;
		// Started as its own coroutine, so callers do not wait for the one-second slide.
		StartCoroutine(WaitForClassArrow(posClassArrow[indexClass], 1.0f));
	}

	/// <summary>サムネイルロードまで待つ</summary>
	private IEnumerator WaitForLoadCharaThumbnail(List<PVPRanking> ranking, System.Action<bool> Result)
	{
		// サムネイルロードがあることを前提に
		Result(false);
		
		// キャラクターの文字列 ロードするキャラクターのリスト
		List<string> bundles = new List<string>();
		// ランキング表示をランキングの数分表示
		foreach(var pvprank in ranking) {
			// 未ロード情報
			if(!dictBundles.ContainsKey(pvprank.img)) {
				// An image seen for the first time gets its cache entry before the load, so a name
				// repeated within the same list is requested only once.
				var bundle = new PVPCharaTumbnail();
				bundle.key = string.Copy(pvprank.img);
				bundle.assetPath = "/Images/Character/Banner158x78/" + pvprank.img 
					+ "_Banner158x78" + UnitDef.GetUnitStateSuffix(UnitDef.UnitState.None);
				dictBundles[bundle.key] = bundle;
				bundles.Add(bundle.assetPath);
			}
		}

		// 読み込み状態
		ABDef.LoadState state = ABDef.LoadState.Connecting;
		
		// リソースリストからリソースをダウンロード
		bundleManager.LoadAssetBundles(bundles.ToArray(), true);
		// Polls once per frame while the state is Connecting; any other state ends the wait.
		do {
			yield return null;
			//ダウンロード終了まで待つ
			state = bundleManager.UpdateLoadState();
		} while (state == ABDef.LoadState.Connecting);
		
		// ダウンロード完了
		if (state == ABDef.LoadState.Success)
		{
			// Only entries of this load still without a sprite are filled, so earlier sprites and
			// entries left from an earlier failed load are left untouched.
			foreach(var bundle in dictBundles.Values) {
				if(bundle.sprite == null && bundles.Contains(bundle.assetPath)) {
					// The first Sprite in the loaded bundle is used as the banner.
					bundle.sprite = bundleManager.LoaderList[bundle.assetPath].GetBundleAssets<Sprite>()[0];
				}
			}
			// Only a successful load reports true; otherwise the false reported at the start
			// stands.
			Result(true);
		}
		// 読み込みリスト破棄
		bundleManager.ReleaseLoaderList();
	}

	/// <summary>ランキングのレコードをクリア</summary>
	private void ClearRanking()
	{
		if(listRankingRows != null) {
			foreach(var row in listRankingRows) {
				if(row != null) {
					Destroy(row.gameObject);
				}
			}
		}
		// A fresh list replaces the old one whether or not rows existed.
		listRankingRows = new List<PVPRankingRow>();
	}

	/// <summary>ランキング表示を差し替え</summary>
	/// <param name="ranking">ランキング情報</param>
	private void SetRankingRecord(List<PVPRanking> ranking)
	{
		// Without the template row nothing is drawn, and the old rows stay.
		if(pnlRankingRowBase == null) { return; }
	
		// 表示初期化
		ClearRanking();

		Vector2 sizeDelta;
		// 表示開始位置
		Vector3 pos = pnlRankingRowBase.CashTransform.localPosition;
		float ypos = 0.0f;
		foreach(var body in ranking) {
			var pvpRow = Instantiate<PVPRankingRow>(pnlRankingRowBase);
			pvpRow.CashTransform.SetParent(pnlRankingRowBase.CashTransform.parent);
			pvpRow.CashTransform.localScale = Vector3.one;
			pvpRow.CashTransform.localPosition = pos;
			
			// Binds this row's button to this entry, so each button opens the player it was built
			// for.
			System.Action<PVPRanking> AddBtnCall = (PVPRanking rank) => {
				pvpRow.BtnUnitDisp.onClick.AddListener(() => { OnClickDispUnit(rank); } );
			};
			AddBtnCall(body);
			// 値の更新
			pos.y -= pvpRow.CashRectTransform.sizeDelta.y;
			ypos += pvpRow.CashRectTransform.sizeDelta.y;
			// 情報反映
			pvpRow.SetRankInfo(body, dictBundles[body.img].sprite);
			pvpRow.IsVisible = true;
			listRankingRows.Add(pvpRow);
		}
		FindsRankingUnitBtn();
		// Content height is set to the summed row heights, then scrolled to the top, where the
		// normalized position is 1.
		sizeDelta = scrRanking.content.sizeDelta;
		sizeDelta.y = ypos;
		scrRanking.content.sizeDelta = sizeDelta;
		scrRanking.verticalNormalizedPosition = 1.0f;

		// More than five rows allows the arrows; with five or fewer, both arrows are hidden.
		isNeedScroll = listRankingRows.Count > 5 ? true : false;
		SetScrollUpArrow();
		SetScrollDownArrow();
	}
	
	/// <summary>カテゴリを表示</summary>
	/// <param name="category">カテゴリ</param>
	private void ShowCategory(ViewCategory category)
	{
		// A ranking whose list is still null is fetched and then drawn by WaitForRequestRanking; a
		// cached list, and class info always, is redrawn through WaitForCategoryChange.
		switch(category) {
			case ViewCategory.Ranking:
				if(listPvpRanking == null) {
					StartCoroutine(WaitForRequestRanking(ViewCategory.Ranking));
					return;
				}
				break;
			case ViewCategory.PrevRanking:
				if (listPvpRankingPrev == null)
				{
					StartCoroutine(WaitForRequestRanking(ViewCategory.PrevRanking));
					return;
				}
				break;
		}
		StartCoroutine(WaitForCategoryChange(category));
	}

	/// <summary>カテゴリ変更の待機</summary>
	/// <param name="category">カテゴリ</param>
	private IEnumerator WaitForCategoryChange(ViewCategory category)
	{
		// Redraws from cached data with input locked; on failure it closes the modal instead of
		// unlocking.
		LockClick();

		bool isSuccess = false;
		// For a cached list the thumbnail step finds every image already in dictBundles and adds
		// no new banner path.
		yield return WaitForShowCategory(category, (bool action) => { isSuccess = action; });
		if(isSuccess == false) {
			ClosePopup();
			yield break;
		}
		UnlockClick();
	}

	/// <summary>クラス矢印オブジェクトの移動待機</summary>
	private IEnumerator WaitForClassArrow(Vector3 moveTo, float wait)
	{
		imgClassArrow.gameObject.SetActive(true);
		Vector3 pos = imgClassArrow.transform.localPosition;
		float waitMax = wait;
		// Counts wait down each frame and lerps from moveTo toward the start by wait / waitMax:
		// with wait 1.0, after 0.25 s the factor is 0.75, so the arrow has covered a quarter of
		// the way.
		while(wait > 0.0f) {
			wait -= Time.deltaTime;
			imgClassArrow.transform.localPosition 
				= Vector3.Lerp(moveTo, pos, Mathf.Clamp(wait / waitMax, 0.0f, 1.0f));
			yield return null;
		}
		// Snaps to the exact target, because the last frame can stop a little short of it.
		imgClassArrow.transform.localPosition = moveTo;
	}

	/// <summary>キャラクターが押されたときの処理</summary>
	/// <param name="pvprank">ランキングボディ</param>
	private IEnumerator WaitForRankingUnit(PVPRanking pvprank)
	{
		// Asks for the detail of the pressed player, identified by that entry's pid and pf.
		RequestParamSelectedUnit param = new RequestParamSelectedUnit();
		// 相手のユーザーID
		param.other_pid = pvprank.pid;
		param.other_pf = pvprank.pf;

		// 送信成功フラグ
		bool isSuccess = netManager.PostRequest<RequestParamSelectedUnit>(
			WWWDef.APIType.FriendDetail,
			param
			);
		// リクエスト失敗
		if(isSuccess == false) {
			// ボタン操作のロックを解除
			LockDispBtns(false);
			// 操作可能にする
			UnlockClick();
			yield break;
		}

		// 受信完了まで待つ
		while(netManager.WWWState != WWWDef.WWWState.Finish) {
			yield return null;
		}
		switch(netManager.Result) {
			case WWWDef.Result.Success:
				// 相手のユニット情報読み込み
				ResSelectUnit = JsonUtil.Deserialize<FriendView.ResUserDetail>(netManager.GetReponsJSON());
				// プレイヤーユニットチャラロード
				yield return StartCoroutine(WaitForDispChara(ResSelectUnit.unit.member));
				// ポップアップ作成
				CreateUnitDispPopup(pvprank);
				yield break;
			case WWWDef.Result.TimeOut:
				break;
			default:
				break;
		}
		// ロードスクリーン非表示
		loadPanel.Hide();
		// ポップアップ入れたときにバグったので追記
		ClosePopup();
		// ボタン操作のロックを解除
		LockDispBtns(false);
		// 操作可能にする
		UnlockClick();
	}

	/// <summary>キャラクターロード表示</summary>
	/// <param name="members">ユニットの構成</param>
	private IEnumerator WaitForDispChara(List<UnitMember> members)
	{
		// キャラクターの文字列
		List<string> bundles = new List<string>();
		if(members.Count < 0) { yield break; }
		// バンドル名
		string bundlePath = string.Empty;
		// idx順に並び変え
		members.Sort((UnitMember a, UnitMember b) => { return a.idx - b.idx; });

		// After the in-place sort by idx (a.idx - b.idx puts idx 0 before idx 2), bundles[i]
		// belongs to members[i]; the sort also reorders ResSelectUnit.unit.member, the same list
		// CreateUnitDispPopup passes on.
		for(int index = 0; index < members.Count; index++) {
			// ロードするキャラクターの情報をリストに追加
			bundlePath = UnitDef.Get158BannerIconPath(UnitDef.UnitState.None, members[index].img);
			bundles.Add(bundlePath);
		}

		// 読み込み状態
		ABDef.LoadState state = ABDef.LoadState.Connecting;

		// リソースリストからリソースをダウンロード
		bundleManager.LoadAssetBundles(bundles.ToArray(), true);
		do {
			yield return null;
			//ダウンロード終了まで待つ
			state = bundleManager.UpdateLoadState();
		} while(state == ABDef.LoadState.Connecting);

		// ダウンロード完了
		if(state == ABDef.LoadState.Success) {
			// キャラクターデータのロード
			for(int index = 0; index < members.Count; index++) {
				// The first sprite of each bundle is appended in member order; after a failed load
				// no sprite is added, and the popup still opens.
				Sprite sp = bundleManager.LoaderList[bundles[index]].GetBundleAssets<Sprite>()[0];
				dispCharaSprites.Add(sp);
			}
		}

		// 読み込みリスト破棄
		bundleManager.ReleaseLoaderList();
	}
	#endregion

	#region Callback Method
	/// <summary>戻る処理</summary>
	private void OnClickBack(ClickableObj sender) {
		// Locks input and the row buttons, then fades the modal out; nothing here unlocks them.
		LockClick();
		LockDispBtns(true);
		ClosePopup();
	}

	/// <summary>ランキングのユニット情報表示の処理</summary>
	/// <param name="rank">ランキング情報</param>
	public void OnClickDispUnit(PVPRanking rank) {
		// リストの破棄
		ReleaseDispList();

		// Old popup sprites are released first, then input and row buttons are locked until
		// CloseDispPopup or a failure path releases them.
		soundManager.PlaySE(GenAudioRes.SEClips.DecideNormal);
		// 操作可能ボタンを停止
		LockClick();
		LockDispBtns(true);
		StartCoroutine(WaitForRankingUnit(rank));
	}

	/// <summary>ユニット表示のポップアップ作成</summary>
	/// <param name="pvpRank">pvpランキング情報</param>
	private void CreateUnitDispPopup(PVPRanking pvpRank) {
		// The popup is parented to this modal's parent, so it sits beside the modal rather than
		// inside it.
		UnitCheckPopup unitPopup = Instantiate<UnitCheckPopup>(
			Resources.Load<UnitCheckPopup>("Prefabs/FriendView/Popup/UnitCheckPopup"));
		unitPopup.SetTransform(CashTransform.parent);

		// 相手プレイヤー情報登録
		unitPopup.PlayerUnitRow.SetPlayerLV(pvpRank.lv);
		unitPopup.PlayerUnitRow.SetPlayerName(pvpRank.name);
		unitPopup.PlayerUnitRow.SetPlayerTitle(pvpRank.title);
		unitPopup.PlayerUnitRow.SetUnitName(pvpRank.unit_name);

		// Members and dispCharaSprites are passed as parallel lists in the same idx order.
		unitPopup.SetUnitData(ResSelectUnit.unit.member, dispCharaSprites);
		unitPopup.CreateRaderChart(ResSelectUnit.unit.ptl);
		unitPopup.Show(CloseDispPopup);
		// Stored so that CloseDispPopup can destroy this popup.
		popupObj = unitPopup.CashGameObject;
		unitPopup.ShowPopup();
		loadPanel.Hide();
	}

	/// <summary> ポップアップを閉じる際に呼び出される処理 </summary>
	/// <param name="act"> クローズアクション </param>
	private void CloseDispPopup(int act = 0) {
		// ポップアップのオブジェクトを破棄
		Destroy(popupObj);
		// 操作可能にする
		UnlockClick();
		// act is not read; closing always destroys the popup and releases both locks.
		LockDispBtns(false);
	}
	
	/// <summary>スクロール上矢印表示</summary>
	private void SetScrollUpArrow()
	{
		// 矢印の表示状態の変更が必要な場合
		bool isDispUp = isNeedScroll 
			&& scrRanking.verticalNormalizedPosition > 0.0f ? true : false;
		// Shows imgArrowDown while scrolling is needed and the list is not at the bottom
		// (normalized position above 0); SetActive is called only when the state changes.
		if(imgArrowDown.gameObject.activeSelf != isDispUp) {
			imgArrowDown.gameObject.SetActive(isDispUp);
		}
	}

	/// <summary>スクロール下矢印表示</summary>
	private void SetScrollDownArrow()
	{
		// 矢印の表示状態の変更が必要な場合
		bool isDispDown = isNeedScroll 
			&& scrRanking.verticalNormalizedPosition < 1.0f ? true : false;
		// Shows imgArrowUp while scrolling is needed and the list is not at the top (normalized
		// position below 1).
		if(imgArrowUp.gameObject.activeSelf != isDispDown) {
			imgArrowUp.gameObject.SetActive(isDispDown);
		}
	}

	/// <summary>リストをスクロールした時の処理</summary>
	public void OnScrollList()
	{
		// Refreshes both arrows from the current scroll position.
		SetScrollUpArrow();
		SetScrollDownArrow();
	}

	/// <summary>現在のランキングボタンが押されたときの処理</summary>
	private void OnClickRankingNow(ClickableObj sender) {
		ShowCategory(ViewCategory.Ranking);
	}

	/// <summary>前回ランキングボタンが押されたときの処理</summary>
	private void OnClickRankingPrev(ClickableObj sender)
	{
		ShowCategory(ViewCategory.PrevRanking);
	}

	/// <summary>クラス情報ボタンが押されたときの処理</summary>
	private void OnClickClassInfo(ClickableObj sender)
	{
		// Class info is drawn from data already held and never fetches.
		ShowCategory(ViewCategory.PrevClassInfo);
	}
	#endregion
}
