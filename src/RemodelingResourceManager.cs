/*
 * Loads and caches banner sprites for a list of battalion members, keyed by an icon path built
 * from each member's image and an HP-derived state. A caller first calls StartPreloadAssetBundles,
 * then polls IsPreloadFinished each frame until it returns true, and only then do GetBannerSprite
 * calls find sprites. The static Instance points at the component that awoke last, and the
 * dictionary lives across preload rounds, so paths already cached are not requested again.
 */
using System.Collections.Generic;
using UnityEngine;
using Quarotor.Common.Resource;
using Quarotor.Foundation;

/// <summary>
///  List:基礎パラメータ表示のリソースマネージャー.
/// </summary>
public class RemodelingResourceManager : CustomBehaviour
{
    #region データ取得

    public static RemodelingResourceManager Instance = null;

    #endregion

    /// <summary>
    /// バナー画像情報クラス
    /// </summary>
    private class CharaTumbnail
    {
        public string key;         // バナー画像のキー
        public Sprite sprite;        // バナー画像データ
    }

    #region メンバー変数

    private AssetBundlesManager bundleManager;	// AssetBundleの管理クラス
    private List<string> bundlePathList = new List<string>();   // バナー画像のリスト
    private List<string> entryUnitList = new List<string>();   // 存在するユニットのバナーリスト
    /// <summary>
    /// An entry is added with a null sprite when its load is requested, and gets its sprite once
    /// the load succeeds.
    /// </summary>
    private Dictionary<string, CharaTumbnail> dictBundles = new Dictionary<string, CharaTumbnail>();   // DictionaryBundle
    #endregion

    #region Unityメソッド

    private void Awake()
    {
        bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
        Instance = this;
    }

    private void OnDestroy()
    {
        entryUnitList.Clear();
        ReleaseBundles();
        dictBundles.Clear();
    }
    #endregion

    /// <summary>
    /// バンドル解放
    /// </summary>
    private void ReleaseBundles()
    {
        // Unloads the texture of each cached sprite whose path is not in the current member list
        // and drops that entry; entries whose sprite is still null are kept. Keys are gathered
        // first because the dictionary can't be changed while its values are enumerated.
        if (dictBundles.Count > 0) {
            // 今回リストに含まれていないものも解放しておく
            List<string> removeKeyList = new List<string>();
            foreach (CharaTumbnail tumbnail in dictBundles.Values) {
                if (entryUnitList.Contains(tumbnail.key)) continue;

                if (tumbnail.sprite != null) {
                    Resources.UnloadAsset(tumbnail.sprite.texture);
                    tumbnail.sprite = null;
                    removeKeyList.Add(tumbnail.key);
                }
            }

            for (int i = 0; i < removeKeyList.Count; ++i) {
                dictBundles.Remove(removeKeyList[i]);
            }
        }
    }

    #region 開始呼び出し、データの準備を待つ

    /// <summary>
    /// ロード開始
    /// </summary>
    public void StartPreloadAssetBundles(List<BattalionMember> loadMem)
    {
        bundlePathList = new List<string>();
        entryUnitList = new List<string>();
        string path = string.Empty;
        for (int i = 0; i < loadMem.Count; ++i) {
            UnitDef.UnitState state = UnitDef.GetCurrentStateWithOnlyHP(loadMem[i].hp, loadMem[i].hp_max);

            // Members sharing image and state map to one path, so entryUnitList holds each path
            // once and bundlePathList gets only paths not cached yet.
            path = UnitDef.Get158BannerIconPath(state, loadMem[i].img);
            // 存在ユニットに追加
            if (entryUnitList.Contains(path) == false) {
                entryUnitList.Add(path);
            }

            // 既にロード済みだったらスルー
            if (dictBundles.ContainsKey(path)) continue;

            CharaTumbnail loadImg = new CharaTumbnail();
            loadImg.key = string.Copy( path );
            dictBundles[loadImg.key] = loadImg;
            bundlePathList.Add(loadImg.key);
        }
        bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
    }

    /// <summary>
    /// ロード終了チェック
    /// </summary>
    public bool IsPreloadFinished()
    {
        ABDef.LoadState checkState = bundleManager.UpdateLoadState();
        if (checkState == ABDef.LoadState.Success) {
            // 解放対象をReleaseBundle
            ReleaseBundles();

            // 次のシーンで使うData取得
            for (int i = 0; i < bundlePathList.Count; ++i) {
                // Fills each entry requested in this round with the first sprite of its bundle;
                // this must happen before ReleaseLoaderList drops the loaders.
                dictBundles[bundlePathList[i]].sprite = bundleManager.LoaderList[bundlePathList[i]].GetBundleAssets<Sprite>()[0];
            }
            bundleManager.ReleaseLoaderList();

            return true;
        }
        return false;
    }

    #endregion

    /// <summary>
    /// バナー画像取得
    /// </summary>
    /// <returns>イメージの画像データ</returns>
    public Sprite GetBannerSprite(BattalionMember mem)
    {
        UnitDef.UnitState state = UnitDef.GetCurrentStateWithOnlyHP(mem.hp, mem.hp_max);
        // Null for a path never requested; a path requested but not yet loaded gives its entry's
        // null sprite.
        if (!dictBundles.ContainsKey(UnitDef.Get158BannerIconPath(state, mem.img))) return null;
        return dictBundles[UnitDef.Get158BannerIconPath(state, mem.img)].sprite;
    }

    /// <summary>
    /// バナー画像取得
    /// マテリアル用
    /// </summary>
    /// <returns>イメージの画像データ</returns>
    public Sprite GetBannerSprite(MaterialPanel unit)
    {
        return GetBannerSprite(unit.Data);
    }
    public Sprite GetBannerSprite(UnitInfomationMaterialObj unit)
    {
        return GetBannerSprite(unit.Data);
    }
}
