/*
 * Fills a popup's character banners from a server request. SetPlayerData starts a coroutine that
 * posts the FriendDetail request, blocks clicks and shows the load panel, then polls the network
 * manager until it finishes. On success the JSON becomes charaList, a thumbnail sprite is loaded
 * from asset bundles for each image key not yet cached in dictBundles, and each banner slot gets
 * its sprite and level. dictBundles keeps its entries across requests, and OnDestroy unloads every
 * cached texture.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Foundation;
using Quarotor.Common.Network;
using Quarotor.Common.Network.API;
using Quarotor.Common.Resource;

public class PVPUnitAndChartPopup : UnitAndRaderPopup {
	//配置キャラ情報用リスト
	private List<RaderUnit> charaList = new List<RaderUnit>();
	//キャラリソース管理/Key=RaderUnit.img
	private Dictionary<string, CharaTumbnail> dictBundles = new Dictionary<string, CharaTumbnail>();

	//******************************************************************************
	//Unityメソッド関連
	//******************************************************************************

	/// <summary>
	/// Ondestroy this instance.
	/// </summary>
	private void OnDestroy(){
		// Each cached texture is unloaded explicitly and the reference cleared, so bundle textures
		// are not held after the popup is destroyed.
		if (dictBundles.Count > 0) {
			foreach(CharaTumbnail bundle in dictBundles.Values) {
				if(bundle.sprite != null) {
					Resources.UnloadAsset(bundle.sprite.texture);
					bundle.sprite = null;
				}
			}
			dictBundles.Clear();
		}
	}

	//******************************************************************************
	//データセット
	//******************************************************************************

	/// <summary>
	/// Sets the player data.
	/// </summary>
	public void SetPlayerData(){
		StartCoroutine(WaitForLoadConnect());
	}

	/// <summary>
	/// 配置キャラクターをセットする
	/// キャラクターのサムネイル、レベル情報をセットする
	/// </summary>
	private void SetCharaData(){
		//キャラクターバナーの作成
		CreateBanner ();

		//キャラクター情報をセットする
		for(int i = 0; i < charaList.Count; i++){
			// idx is a one-based placement order, so idx 1 fills listBannerPnl[0]; the dictionary
			// lookup relies on WaitForLoadThumbnail having added an entry for every img, and the
			// sprite is null if that bundle load did not succeed.
			listBannerPnl[charaList[i].idx - 1].SetBanner(dictBundles[charaList[i].img].sprite);
			listBannerPnl[charaList[i].idx - 1].SetCharaLv(charaList[i].lv);
		}
	}

	/// <summary>
	/// Sets the chart data.
	/// </summary>
	private void SetChartData(){
	}

	//******************************************************************************
	//通信処理
	//******************************************************************************
	/// <summary>
	/// Waits for load connection.
	/// </summary>
	/// <returns>The for load connect.</returns>
	private IEnumerator WaitForLoadConnect() {
		bool isSuccess = netManager.PostRequest(WWWDef.APIType.FriendDetail);
		// When the request cannot be posted the coroutine ends before clicks are locked, so there
		// is nothing to undo.
		if (!isSuccess) yield break;
		
		LockClick();
		
		loadPanel.ShowUp(0.0f);
		// Polls once per frame until the network manager reports Finish.
		while (netManager.WWWState != WWWDef.WWWState.Finish) {
			yield return null;
		}
		
		switch (netManager.Result) {
		case WWWDef.Result.Success:
			// Waiting on the nested coroutine keeps the load panel up and clicks locked until
			// thumbnails are loaded and banners are set.
			yield return ConnectSuccess();
			break;
		case WWWDef.Result.TimeOut:
		case WWWDef.Result.GenericError:
		case WWWDef.Result.Maintenance:
		case WWWDef.Result.SurverError:
		default:
			// ConnectError hides the panel and unlocks clicks itself, so the coroutine leaves here
			// instead of reaching the shared cleanup below.
			ConnectError();
			yield break;
		}
		
		loadPanel.Hide(0.0f);
		UnlockClick();
		
	}
	
	/// <summary>
	/// Reads the response.
	/// </summary>
	/// <param name="jsonStr">Json.</param>
	private void ReadResponse(string jsonStr) {
		ResUnitRader data = JsonUtil.Deserialize<ResUnitRader>(jsonStr);
		charaList = data.unit;
	}
	
	/// <summary>
	/// Connects the success.
	/// </summary>
	/// <returns>The success.</returns>
	private IEnumerator ConnectSuccess() {
		ReadResponse(netManager.GetReponsJSON());
		//配置キャラクターのサムネイル情報を読み込む
		yield return WaitForLoadThumbnail(charaList);
		SetCharaData();
		yield break;
	}
	
	/// <summary>
	/// 接続エラー時の処理
	/// </summary>
	private void ConnectError(){
		loadPanel.Hide(0.0f);
		UnlockClick();
	}

	//******************************************************************************
	//サムネイル処理
	//******************************************************************************

	private IEnumerator WaitForLoadThumbnail(List<RaderUnit> unitList) {
		// Collects asset paths only for image keys not yet cached, so a repeated load requests
		// just the new thumbnails.
		List<string> bundles = new List<string>();
		
		foreach(RaderUnit unit in unitList) {
			//ロードパスを取得する
			if(!dictBundles.ContainsKey(unit.img)) {
				CharaTumbnail bundle = new CharaTumbnail();
				bundle.key = string.Copy(unit.img);
				//**serverとkey（クライアント側のデータ）を同じにしてあればサーバーから取得したデータでOK
				bundle.assetPath = UnitDef.Get158BannerIconPath(UnitDef.UnitState.None, unit.img);
				dictBundles[bundle.key] = bundle;
				bundles.Add(bundle.assetPath);
			}
		}
		
		ABDef.LoadState state = ABDef.LoadState.Connecting;
		
		bundleManager.LoadAssetBundles(bundles.ToArray(), true);
		// The loop yields before the first state check, giving the loader at least one frame
		// before it is polled.
		do {
			yield return null;
			state = bundleManager.UpdateLoadState();
		} while(state == ABDef.LoadState.Connecting);
		
		if (state == ABDef.LoadState.Success) {
			// Only entries still without a sprite are filled, which are the ones added in this
			// call; the first Sprite in each loaded bundle is taken.
			foreach(CharaTumbnail bundle in dictBundles.Values) {
				if(bundle.sprite == null) {
					bundle.sprite = bundleManager.LoaderList[bundle.assetPath].GetBundleAssets<Sprite>()[0];
				}
			}
		}
		// The loader list is released whether or not loading succeeded; on failure the new entries
		// stay cached with a null sprite, so later calls do not request those keys again.
		bundleManager.ReleaseLoaderList();
	}

	//******************************************************************************
	//json用定義
	//******************************************************************************

	private class ResUnitRader {
		/// <summary>
		/// ゲージカンスト値
		/// (レーダーチャート最大値)
		/// </summary>
		public int atk {get; set; }

		/// <summary>
		/// 配置キャラクター情報
		/// </summary>
		public List<RaderUnit> unit {get; set; }
	}
	
	private class RaderUnit {
		/// <summary>
		/// 配置順
		/// </summary>
		public int idx {get; set;}

		/// <summary>
		/// キャラクターのテクスチャキー
		/// </summary>
		public string img {get; set;}

		/// <summary>
		/// 配置キャラクターの現在のレベル
		/// </summary>
		public int lv {get; set;}

		/// <summary>
		/// 配置キャラクター名
		/// </summary>
		public int name {get; set;}

		/// <summary>
		/// 配置キャラクターのスキル
		/// </summary>
		public string skillName {get; set;}

		/// <summary>
		/// 配置キャラクターのスキル
		/// </summary>
		public string skillInfo {get; set;}

		/// <summary>
		/// キャラのkind
		/// </summary>
		public int kind {get; set;}
	}

	//******************************************************************************
	private class CharaTumbnail {
		/// <summary>
		/// key is the server's image key, assetPath the bundle path built from it, and sprite stays
		/// null until its bundle loads successfully.
		/// </summary>
		public string key;
		public string assetPath;
		public Sprite sprite;
	}
}
