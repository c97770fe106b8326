/*
 * Keeps one banner sprite per distinct icon path for a list of members, and loads only paths it
 * does not already hold. StartPreloadAssetBundles records the paths in use and requests the new
 * bundles. IsPreloadFinished is then polled until the load succeeds; at that point it unloads
 * sprites no longer in use and fills the new entries. GetBannerSprite reads the cache afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Common.Resource;

public class UnitListResourceManager : MonoBehaviour {
	private class CharaTumbnail
	{
		public string		key;
		public Sprite		sprite;
	}

	AssetBundlesManager			bundleManager;
	List<string>				bundlePathList = new List<string>();
	List<string>				entryUnitList = new List<string>();
	Dictionary<string, CharaTumbnail> dictBundles = new Dictionary<string, CharaTumbnail>();
	public static UnitListResourceManager Instance = null;
	void Awake() {
		bundleManager	= AssetBundlesManager.Instance;
		Instance = this;
	}

	void OnDestroy() {
		// Emptied first so the release that follows treats no path as in use and unloads every
		// loaded sprite.
		entryUnitList.Clear();
		ReleaseBundles();
		dictBundles.Clear();
	}

	void ReleaseBundles() {
		// 前回ロードしていたスプライト消去
		if (dictBundles.Count > 0) {
			List<string> keys = new List<string>();
			foreach (CharaTumbnail spr in dictBundles.Values) {
				// Paths still in use are kept. Entries whose sprite is still null are kept too,
				// because only entries with a loaded sprite are queued for removal.
				if (entryUnitList.Contains(spr.key)) continue;
				if (spr.sprite != null) {
					Resources.UnloadAsset (spr.sprite.texture);
					spr.sprite = null;
					keys.Add (spr.key);
				}
			}
			for (int i=0; i<keys.Count; i++) dictBundles.Remove (keys[i]);
		}
	}

	public void StartPreloadAssetBundles(List<BattalionMember> loadMem) {
		// パスの設定
		bundlePathList = new List<string>();
		entryUnitList = new List<string>();
		string path = string.Empty;
		for	(int i = 0;i < loadMem.Count; i++){
			UnitDef.UnitState state = UnitDef.GetCurrentStateWithOnlyHP(loadMem[i].hp, loadMem[i].hp_max);
			path = UnitDef.Get188BannerIconPath(state, loadMem[i].img);

			// 使用状態を更新しておく
			if (!entryUnitList.Contains(path)) {
				entryUnitList.Add(path);
			}

			// Members sharing an HP state and img produce one path, so that path is queued for
			// loading only once.
			if (dictBundles.ContainsKey(path)) continue;

			CharaTumbnail addStructure = new CharaTumbnail();
			addStructure.key = string.Copy(path);
			dictBundles[addStructure.key] = addStructure;
			bundlePathList.Add (addStructure.key);
		}

		// バッチダウンロード開始(keyの状態のままにしておく、UpdateLoadStateの横流しになる)
		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
	}

	public bool IsPreloadFinished() {
		// バンドルのロード状態の確認・継続
		ABDef.LoadState state = bundleManager.UpdateLoadState();

		// バッチダウンロードが終了したら画像を張り付けていく
		if(state == ABDef.LoadState.Success) {
			ReleaseBundles();

			for (int i=0; i<bundlePathList.Count; i++) {
				// Each new entry takes the first Sprite in its bundle; the entry was created in
				// StartPreloadAssetBundles, so that call must come first.
				dictBundles[bundlePathList[i]].sprite = 
						bundleManager.LoaderList[bundlePathList[i]].GetBundleAssets<Sprite>()[0];
			}
			// 読み込み終了したらLoaderリストから消してしまう
			bundleManager.ReleaseLoaderList();
			return true;
		}

		return false;
	}

	public Sprite GetBannerSprite(BattalionMember mem) {
		UnitDef.UnitState state = UnitDef.GetCurrentStateWithOnlyHP(mem.hp, mem.hp_max);
		// Returns null when the path was never preloaded; the entry's sprite is also null until
		// IsPreloadFinished has succeeded.
		if (!dictBundles.ContainsKey (UnitDef.Get188BannerIconPath(state, mem.img))) return null;
		return dictBundles[UnitDef.Get188BannerIconPath(state, mem.img)].sprite;
	}
}
