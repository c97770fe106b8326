    /*
     * Builds asset-bundle and asset names for event banners, news images and character SD images,
     * asks the shared AssetBundlesManager to load them, and lets callers poll until loading
     * succeeds before they fetch the Sprite. Every StartPreload method overwrites the same
     * assetName and bundleName fields, so IsPreload and GetAssetSprite only see the most recent
     * request. The expected order is a StartPreload call, then IsPreload polled until it returns
     * true, then GetAssetSprite, then Release. A static Instance is registered by the first Awake
     * and cleared again by ClearMemory.
     */
    using UnityEngine;
using System;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;
using Quarotor.Foundation;

public class EventResourceManager : MonoBehaviour
{
    #region Base
    /// <summary>
    /// Only the first instance to run Awake registers itself. Later instances never replace it
    /// unless ClearMemory has set it back to null.
    /// </summary>
    public static EventResourceManager Instance = null;

    /// <summary>
    /// バナー素材ベースディレクトリーパス
    /// </summary>
    const string BaseEventDir = "/Images/Event/";

    /// <summary>
    /// AssetBundlesManegerインスタンス
    /// </summary>
    AssetBundlesManager bundleManager;
    /// <summary>
    /// セットした画像リソース
    /// </summary>
    Sprite sprCache;
    /// <summary>
    /// アセット名
    /// </summary>
    string assetName;
    /// <summary>
    /// バンドル名
    /// </summary>
    string bundleName;

    /// <summary>
    /// プラットフォーム別サブフォルダー名
    /// </summary>
    static string PlatformPath
    {
        // The subfolder is always taken for the GooglePlay market, whatever platform the game is
        // actually running on.
        get { return WWWDef.ToMarketDir(WWWDef.MarketType.GooglePlay); }
    }
    /// <summary>
    /// 各プラットフォーム専用素材命名規約後名取得
    /// </summary>
    static readonly string[] PFPostfix =
        new string[]{string.Empty, "_rktn"  , "_ym" , 
						  "_ios" , "_njym"  , "_mixi" , 
						  "_gstn", "_gc"   , "_hang", 
						  "_qap" , "_google"};

    /// <summary>
    /// 各プラットフォーム専用素材命名規約後名取得
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    static string GetPFPostfix(WWWDef.MarketType type)
    {
        // An enum value of 11 or more falls outside the 11 entries and throws
        // IndexOutOfRangeException.
        return PFPostfix[(int)type];
    }
    void Awake()
    {
        if (Instance == null) Instance = this;
    }

    public void StartPreloadBannerBtn(int eventID)
    {
        bundleManager = AssetBundlesManager.Instance;

        //アセット名を作成
        assetName = string.Format("banner_s{0}{1}", eventID, GetPFPostfix(WWWDef.MarketType.GooglePlay));
        //バンドル名の作成
        bundleName = BaseEventDir + PlatformPath + "banner/" + assetName;
        // The bundle name and the asset name end in the same string. IsPreload later relies on
        // both fields to locate the loaded sprite.
        bundleManager.LoadAssetBundle(bundleName, true);
    }
    public void StartPreloadEventMainBanner(int eventID)
    {
        bundleManager = AssetBundlesManager.Instance;

        //アセット名を作成
        assetName = string.Format("banner_m{0}{1}", eventID, GetPFPostfix(WWWDef.MarketType.GooglePlay));

        //バンドル名の作成
        bundleName = BaseEventDir + PlatformPath + "banner/" + assetName;

        bundleManager.LoadAssetBundle(bundleName, true);
    }
    /// <summary>
    /// News画像素材の読み込み開始
    /// </summary>
    /// <param name="name"></param>
    public void StartPreloadNews(string name)
    {
        bundleManager = AssetBundlesManager.Instance;

        //アセット名を作成
        assetName = name + GetPFPostfix(WWWDef.MarketType.GooglePlay);

        //バンドル名の作成
        bundleName = BaseEventDir + PlatformPath + "News/" + assetName;

        bundleManager.LoadAssetBundle(bundleName, true);
    }

    /// <summary>
    /// 仲間キャラSD画像素材の読み込み開始
    /// </summary>
    /// <param name="uid">キャラユニークID</param>
    public void StartPreloadRecoverCharaSD(string uid)
    {
        bundleManager = AssetBundlesManager.Instance;

        //アセット名を作成
        assetName = uid+"_sd";
        //バンドル名の作成
        bundleName = "/Images/Character/SD/" + assetName;
        bundleManager.LoadAssetBundle(bundleName, true);
    }
    /// <summary>
    /// 素材読込が完了してるかを返す
    /// </summary>
    /// <returns></returns>
    public bool IsPreload()
    {
        // This needs a StartPreload call first, because bundleManager is only assigned there.
        // Before that, and after ClearMemory, it is null and this line throws.
        ABDef.LoadState state = bundleManager.UpdateLoadState();
        if (state == ABDef.LoadState.Success)
        {
            // The loader is looked up by the stored bundle name and the sprite by the stored asset
            // name. The result replaces any earlier cached sprite.
            this.sprCache = bundleManager.LoaderList[bundleName].GetAsset<Sprite>(assetName);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 画像素材を取得する
    /// </summary>
    /// <returns></returns>
    public Sprite GetAssetSprite()
    {
        // Returns null until IsPreload has returned true at least once. After that it returns the
        // sprite from the latest successful poll.
        return sprCache;
    }

    /// <summary>
    /// アセットの解放
    /// </summary>
    public void Release()
    {
        // The cached sprite reference is kept here; only ClearMemory drops it.
        this.bundleManager.ReleaseLoaderList();
    }
    #endregion Base
    /// <summary>
    /// 版権上の理由でリソースの保持を防ぐ為の処理
    /// </summary>
    public void ClearMemory()
    {
        // Dropping the manager reference means IsPreload and Release fail until another
        // StartPreload call runs. Clearing Instance lets the next Awake register a new manager.
        sprCache = null;
        bundleManager = null;
        Instance = null;
        GC.Collect();

    }
}
