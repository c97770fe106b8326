/*
 * Preloads and holds the banner sprites of every opponent's unit members for the maneuver screen.
 * StartPreloadAssetBundles gathers the members of all opponents in the ManeuverView's list, keeps
 * one per chid, and asks the shared AssetBundlesManager to load one banner bundle each.
 * IsPreloadFinished must then be polled until the load succeeds, when it pulls the first Sprite of
 * each bundle into the banner list. GetBannerSprite looks banners up by chid, and OnDestroy
 * unloads their textures. The static Instance points at the last component to run Awake.
 */
using UnityEngine;
using System.Collections.Generic;

using Quarotor.Common.Resource;
using Quarotor.Common.Network;
using Quarotor.Foundation;

public class MNVResManager : MonoBehaviour {
    //切りなおしリソース
    AssetBundlesManager bundleManager = null;

    ManeuverView _ManeuverView = null;

    /// <summary>UnitのID、紐づく画像群</summary>
    private List<UnitBanner> unitBanner = new List<UnitBanner>();
    private List<OpponentUnitMember> memberList = new List<OpponentUnitMember>();

    private List<string> assetNamesList = new List<string>();
    private List<string> bundlePathList = new List<string>();

    private class UnitBanner
    {
        /// <summary>UnitのID</summary>
        public int chid;
        /// <summary>画像群</summary>
        public Sprite unitBannerSprite;
    }

    public static MNVResManager Instance = null;
    // Use this for initialization
    void Awake()
    {
        bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
        _ManeuverView = this.GetComponent<ManeuverView>();
        Instance = this;
    }

    void OnDestroy()
    {
        //画像除去
        if(unitBanner != null && unitBanner.Count > 0)
        {
            foreach(var uBanner in unitBanner)
            {
                Resources.UnloadAsset(uBanner.unitBannerSprite.texture);
                uBanner.unitBannerSprite = null;
            }
            unitBanner.Clear();
        }
    }

    //画像プレロード用処理　アセットバンドルなどでさばく
    public void StartPreloadAssetBundles()
    {
        //アセットバンドル情報初期化
        assetNamesList = new List<string>();
        bundlePathList = new List<string>();

        unitBanner = new List<UnitBanner>();

        string assetNames = string.Empty;
        string bundlePath = string.Empty;


        // memberList is not cleared here, so members from an earlier call stay and count toward
        // the chid check.
        foreach (OpponentInfo oInfo in _ManeuverView.opponentListData.opponents)
        {
            foreach (var uMem in oInfo.member)
            {
                var tmpMem = uMem;
                var tmpList = memberList.FindAll(
                    (b) => 
                    {
                        return (b.chid == tmpMem.chid);
                    }
                    );
                if (tmpList.Count <= 0)
                {
                    memberList.Add(tmpMem);
                }
            }
        }

        //アセットロード対象リストを作る
        int memListMax = memberList.Count;
        for (int i = 0; i < memListMax; ++i)
        {
            if (memberList[i] != null)
            {
                //画像
                assetNames = memberList[i].img;
                // Example: img X becomes X_Banner158x78 followed by the suffix for UnitState.None,
                // loaded from /Images/Character/Banner158x78/ plus that name; each member adds one
                // path, pairing bundlePathList index i with memberList index i.
                assetNames = assetNames + "_Banner158x78" + UnitDef.GetUnitStateSuffix(UnitDef.UnitState.None);;
                bundlePath = "/Images/Character/Banner158x78/" + assetNames;
                assetNamesList.Add(assetNames);
                bundlePathList.Add(bundlePath);
            }
        }

        // 全リソースがローカルにあるならDLリスト作成＆ダウンロード開始処理
        bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
    }

    // プレロード完了判定させる
    public bool IsPreloadFinished()
    {
        // 指定したアセットバンドルが読み込み完了しているか調べる
        ABDef.LoadState abLoadState = bundleManager.UpdateLoadState();

        // Returns false on any state but Success, so callers poll; only on Success are the banners
        // built and the loader list released.
        if (abLoadState == ABDef.LoadState.Success)
        {
            int MaxIndex = memberList.Count;
            int bNameIndex = 0;
            Sprite uBanner = null;

            //unit画像のロード
            for (int i = 0; i < MaxIndex; ++i)
            {
                UnitBanner splitSprite = new UnitBanner();
                splitSprite.chid = memberList[i].chid;
                var uSpriteList = new List<Sprite>();

                // The first Sprite in the member's bundle becomes its banner.
                uBanner = bundleManager.LoaderList[bundlePathList[bNameIndex]].GetBundleAssets<Sprite>()[0];
                uSpriteList.Add(uBanner);

                bNameIndex++;

                splitSprite.unitBannerSprite = uBanner;

                unitBanner.Add(splitSprite);
            }
            bundleManager.ReleaseLoaderList();
            return true;
        }
        return false;
    }

    //スプライト取得関数
    public Sprite GetBannerSprite(OpponentUnitMember unitMember)
    {
        // Returns the banner of the first entry with a matching chid, or null when none is loaded.
        var existSPList = unitBanner.FindAll(
                 (b) => { return (b.chid == unitMember.chid); }
             );
        Sprite bannerSprite = null;
        if (existSPList.Count > 0)
        {
            bannerSprite = existSPList[0].unitBannerSprite;
        }
        return bannerSprite;
    }


}
