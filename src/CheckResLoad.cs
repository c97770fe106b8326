/*
 * Lets a user type an image file name, loads every art variant for that unit from asset bundles,
 * and shows them all on one screen for checking. Load starts a coroutine that shows the load panel
 * and releases the previous sprites. It then builds a fixed-order list of 27 bundle paths, waits
 * until the bundle manager stops connecting, and pulls one sprite per path back out in the same
 * order. Next and Preview step the damage state (four values) and the card rank (three values)
 * together and redraw. The bundle loader list is released after every load attempt, while the
 * sprites kept in the lists are unloaded only by RelaaseSprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.UI;
using Quarotor.Common;
using Quarotor.Common.Resource;
using Quarotor.Common.GUI;

public class CheckResLoad : BaseWindow
{
	/// <summary>
	/// Number of damage states. It sizes each of the five per-state image lists and must agree with
	/// the four entries of stateName and the wrap at 4 in OnClickNext and OnClickPreview.
	/// </summary>
	private const int BannerStateDiffCount = 4;
	/// <summary>
	/// Number of card ranks. It sizes the card and thumbnail lists and matches the wrap at 3 used
	/// when stepping cardGradeCount.
	/// </summary>
	private const int CardRankDiffCount = 3;

	// バナー・立ち絵や画像
	[SerializeField]
	private Image imgStand;
	[SerializeField]
	private Image imgStandLibraly;
	[SerializeField]
	private Image imgBanner158;
	[SerializeField]
	private Image imgBanner188;
	[SerializeField]
	private Image imgCard;
	[SerializeField]
	private Image imgCardThumbnail;
	[SerializeField]
	private Image imgCombatBanner;
	[SerializeField]
	private Image imgSD;

	// 入力欄テキスト
	[SerializeField, Header("Input & state")]
	private InputField inputText;

	// 通常・小破・中・大破文字
	[SerializeField]
	private Text lblState;

	// 読込ボタン
	[SerializeField, Header("Button")]
	private UGUIMenuButton btnLoad;
	// 状態ボタン
	[SerializeField]
	private UGUIMenuButton btnNext;
	// 状態ボタン
	[SerializeField]
	private UGUIMenuButton btnPreview;

	/// <summary>
	/// The SD image has a single variant, so it is held as one sprite rather than a list and is
	/// shown unchanged for every state.
	/// </summary>
	private Sprite sdSprite;

	// ステータスカウント
	private int stateCount;
	// カードグレードカウント
	private int cardGradeCount;
	// ロード中かどうか
	private bool isLoad;

	// 立ち絵のスプライトリスト
	private List<Sprite> listStandSprite = new List<Sprite>();
	// 立ち絵_ライブラリのスプライトリスト
	private List<Sprite> listStandLibrarySprite = new List<Sprite>();
	// バナー画像_158の<スプライト>
	private List<Sprite> listBanner158Sprite = new List<Sprite>();
	// バナー画像_188の<スプライト>
	private List<Sprite> listBanner188Sprite = new List<Sprite>();
	// バナー画像_戦闘の<スプライト>
	private List<Sprite> listCombatSprite = new List<Sprite>();
	// カードの<スプライト>
	private List<Sprite> listCard = new List<Sprite>();
	// カードのサムネイルの<スプライト>
	private List<Sprite> listThumbnailCard = new List<Sprite>();

	// 文字表示
	private string[] stateName = { "通常", "小破", "中破", "大破" };

	protected override void Start()
	{
		base.Start();

		// Preview and Next do nothing until a load has produced sprites, because both check isLoad
		// before touching the lists.
		btnLoad.onClick = OnClickLoad;
		btnPreview.onClick = OnClickPreview;
		btnNext.onClick = OnClickNext;
	}

	/// <summary>
	/// 解放
	/// </summary>
	private void OnDestroy()
	{
		// Unloads the textures of every loaded sprite when the window is destroyed, so they do not
		// outlive the screen.
		RelaaseSprite();
	}

	/// <summary>
	/// 解放
	/// </summary>
	private void RelaaseSprite()
	{
		// Every list gets the same treatment: unload the texture behind each non-null sprite, then
		// clear the list so the next load refills it from index 0.
		foreach (Sprite s in listBanner158Sprite)
		{
			if (s != null)
				Resources.UnloadAsset(s.texture);
		}
		listBanner158Sprite.Clear();

		foreach (Sprite s in listStandSprite)
		{
			if (s != null)
				Resources.UnloadAsset(s.texture);
		}
		listStandSprite.Clear();

		foreach (Sprite s in listStandLibrarySprite)
		{
			if (s != null)
				Resources.UnloadAsset(s.texture);
		}
		listStandLibrarySprite.Clear();

		foreach (Sprite s in listBanner188Sprite)
		{
			if (s != null)
				Resources.UnloadAsset(s.texture);
		}
		listBanner188Sprite.Clear();

		foreach (Sprite s in listCombatSprite)
		{
			if (s != null)
				Resources.UnloadAsset(s.texture);
		}
		listCombatSprite.Clear();

		foreach (Sprite s in listCard)
		{
			if (s != null)
				Resources.UnloadAsset(s.texture);
		}
		listCard.Clear();

		foreach (Sprite s in listThumbnailCard)
		{
			if (s != null)
				Resources.UnloadAsset(s.texture);
		}
		listThumbnailCard.Clear();

		// sdSprite is set to null after unloading so a later release or redraw does not touch the
		// unloaded texture again.
		if (sdSprite != null)
		{
			Resources.UnloadAsset(sdSprite.texture);
			sdSprite = null;
		}
	}

	/// <summary>
	/// 読込クリック
	/// </summary>
	/// <param name="sender"></param>
	private void OnClickLoad(ClickableObj sender)
	{
		((UGUIMenuButton)sender).Prepare();

		// The load runs as a coroutine so the bundle requests can be polled once per frame without
		// blocking the UI.
		StartCoroutine(WaitForLoad());
	}

	/// <summary>
	/// プレビュー(戻る)クリック
	/// </summary>
	/// <param name="sender"></param>
	private void OnClickPreview(ClickableObj sender)
	{
		((UGUIMenuButton)sender).Prepare();

		// ロード完了してない場合返す
		if (!isLoad)
			return;

		// Steps both counters back with wrap-around, so from state 0 and rank 0 the next values
		// are 3 and 2.
		stateCount--;
		if (stateCount < 0)
			stateCount = 3;

		cardGradeCount--;
		if (cardGradeCount < 0)
			cardGradeCount = 2;

		UpdateShowRes();
	}

	/// <summary>
	/// ネクスト(次へ)クリック
	/// </summary>
	/// <param name="sender"></param>
	private void OnClickNext(ClickableObj sender)
	{
		((UGUIMenuButton)sender).Prepare();

		// ロード完了してない場合返す
		if (!isLoad)
			return;

		// Both counters advance on every press, so state and rank change together. Starting from
		// (0,0), presses give (1,1), (2,2), (3,0), (0,1), and the pair only repeats after 12
		// presses, the least common multiple of 4 and 3.
		stateCount++;
		if (stateCount >= 4)
			stateCount = 0;

		cardGradeCount++;
		if (cardGradeCount >= 3)
			cardGradeCount = 0;

		UpdateShowRes();
	}

	/// <summary>
	/// 画像更新
	/// </summary>
	private void UpdateShowRes()
	{
		// Expects the lists to be filled; only reached after a load that produced sprites.
		imgStand.sprite = listStandSprite[stateCount];
		// stateCount stays within 0 to 3, which matches the four sprites each state list gets on a
		// successful load.
		imgStandLibraly.sprite = listStandLibrarySprite[stateCount];
		imgBanner158.sprite = listBanner158Sprite[stateCount];
		imgBanner188.sprite = listBanner188Sprite[stateCount];
		imgCombatBanner.sprite = listCombatSprite[stateCount];
		// Card images are indexed by cardGradeCount instead, which stays within 0 to 2 for the
		// three rank variants.
		imgCard.sprite = listCard[cardGradeCount];
		imgCardThumbnail.sprite = listThumbnailCard[cardGradeCount];
		imgSD.sprite = sdSprite;

		// 状態表示
		lblState.text = stateName[stateCount];
	}

	/// <summary>
	/// ロード中
	/// </summary>
	/// <returns></returns>
	private IEnumerator WaitForLoad()
	{
		// 画像準備
		loadPanel.ShowUp(0.0f);
		// Unity runs the nested coroutine to completion before this line continues, so the load
		// panel is hidden only after all sprites are taken.
		yield return WaitForResouceLoad();
		loadPanel.Hide(0.0f);

		// ロード完了
		isLoad = listStandSprite.Count > 0;
		// A failed load leaves the lists empty because WaitForResouceLoad released them first.
		// isLoad then turns false, and Next and Preview ignore clicks until a later load succeeds.
		if (!isLoad)
			yield break;

		// A new unit always starts at the first state and first rank, whatever position the
		// previous unit was left at.
		cardGradeCount = 0;
		stateCount = 0;

		// 画像更新
		UpdateShowRes();
	}

	/// <summary>
	/// リソースロード待ち
	/// </summary>
	/// <returns></returns>
	private IEnumerator WaitForResouceLoad()
	{
		// Releasing first empties every list. The reads below depend on this, since each
		// successful load appends exactly four or three sprites starting at position 0.
		RelaaseSprite();
		// ロードするアセットを格納するリストを用意
		List<string> bundles = new List<string>();
		// index is one cursor into bundles shared by all the extraction loops. It works only
		// because those loops read in exactly the order the paths were added.
		int index = 0;

		// ロードするアセットを格納
		string assetName = string.Empty;

		// Paths are added in a fixed order: stand (4), stand library (4), 158 banner (4), 188
		// banner (4), combat banner (4), card (3), thumbnail (3) and SD (1), 27 in all. Each state
		// or rank enum value is made from the loop counter, so the values run from 0 upward.
		for (int i = 0; i < BannerStateDiffCount; i++)
		{
			assetName = UnitDef.GetStandImagePath((UnitDef.UnitState)i, inputText.text);
			bundles.Add(assetName);
		}

		for (int i = 0; i < BannerStateDiffCount; i++)
		{
			assetName = UnitDef.GetStandLibraryImagePath((UnitDef.UnitState)i, inputText.text);
			bundles.Add(assetName);
		}

		for (int i = 0; i < BannerStateDiffCount; i++)
		{
			assetName = UnitDef.Get158BannerIconPath((UnitDef.UnitState)i, inputText.text);
			bundles.Add(assetName);
		}

		for (int i = 0; i < BannerStateDiffCount; i++)
		{
			assetName = UnitDef.Get188BannerIconPath((UnitDef.UnitState)i, inputText.text);
			bundles.Add(assetName);
		}
		for (int i = 0; i < BannerStateDiffCount; i++)
		{
			assetName = UnitDef.GetBannerIconImagePath((UnitDef.UnitState)i, inputText.text);
			bundles.Add(assetName);
		}

		for (int i = 0; i < CardRankDiffCount; i++)
		{
			assetName = UnitDef.GetNormalCardPath((UnitDef.UnitRank)i, inputText.text);
			bundles.Add(assetName);
		}
		for (int i = 0; i < CardRankDiffCount; i++)
		{
			assetName = UnitDef.GetThumbnailCardPath((UnitDef.UnitRank)i, inputText.text);
			bundles.Add(assetName);
		}

		assetName = UnitDef.GetSDImagePath(inputText.text);
		bundles.Add(assetName);

		// A missing asset only logs a warning; the load is still requested for the whole list.
		for (int i = 0; i < bundles.Count; i++)
		{
			// AssetBundleが存在するか判定
			if (!bundleManager.IsAssetExist(bundles[i]))
				DebugEx.LogWarning(bundles[i] + "画像が存在しません。確認してください");
		}

		// アセットバンドルを読み込む
		ABDef.LoadState state = ABDef.LoadState.Connecting;
		bundleManager.LoadAssetBundles(bundles.ToArray(), true);
		//　アセットバンドルの読み込みが終了するまで待つ
		do
		{
			// Yielding before the first poll gives the requests at least one frame, and the loop
			// keeps waiting for as long as the state reports Connecting.
			yield return null;
			state = bundleManager.UpdateLoadState();
		}
		while (state == ABDef.LoadState.Connecting);

		//　アセットバンドルの読み込みが終わったらスプライトを取得
		if (state == ABDef.LoadState.Success)
		{
			// アセットバンドルから必要なスプライトを取得
			Sprite sp = null;
			// Sprites are taken only on Success. Any other end state leaves every list empty,
			// which WaitForLoad reads as a failed load.
			for (int i = 0; i < BannerStateDiffCount; i++)
			{
				// Each bundle is expected to hold the wanted sprite as the first Sprite asset it
				// returns.
				sp = bundleManager.LoaderList[bundles[index]].GetBundleAssets<Sprite>()[0];
				listStandSprite.Add(sp);
				index++;
			}

			for (int i = 0; i < BannerStateDiffCount; i++)
			{
				sp = bundleManager.LoaderList[bundles[index]].GetBundleAssets<Sprite>()[0];
				listStandLibrarySprite.Add(sp);
				index++;
			}

			for (int i = 0; i < BannerStateDiffCount; i++)
			{
				sp = bundleManager.LoaderList[bundles[index]].GetBundleAssets<Sprite>()[0];
				listBanner158Sprite.Add(sp);
				index++;
			}

			for (int i = 0; i < BannerStateDiffCount; i++)
			{
				sp = bundleManager.LoaderList[bundles[index]].GetBundleAssets<Sprite>()[0];
				listBanner188Sprite.Add(sp);
				index++;
			}

			for (int i = 0; i < BannerStateDiffCount; i++)
			{
				// スプライト名は"画像ファイル名_Combat状態"
				string spName = inputText.text + "_Combat" + UnitDef.GetUnitStateSuffix((UnitDef.UnitState)i);
				// Combat banners are fetched by name instead: for input "abc" and state i, the
				// name is "abc_Combat" followed by the suffix for that state.
				sp = bundleManager.LoaderList[bundles[index]].GetAsset<Sprite>(spName);
				listCombatSprite.Add(sp);
				index++;
			}

			for (int i = 0; i < CardRankDiffCount; i++)
			{
				sp = bundleManager.LoaderList[bundles[index]].GetBundleAssets<Sprite>()[0];
				listCard.Add(sp);
				index++;
			}

			for (int i = 0; i < CardRankDiffCount; i++)
			{
				sp = bundleManager.LoaderList[bundles[index]].GetBundleAssets<Sprite>()[0];
				listThumbnailCard.Add(sp);
				index++;
			}

			// The SD sprite is the last path, so index ends at 27, one past the final entry.
			sdSprite = bundleManager.LoaderList[bundles[index]].GetBundleAssets<Sprite>()[0];
			index++;
		}
		// アセットを使い終わったらリソースの解放
		bundleManager.ReleaseLoaderList();
	}
}
