/*
 * Preloads the player's selected unit for the maneuver screen: a banner sprite per member and a
 * leader voice set for the first member, all read from the ManeuverView's mnvUnitInfoData.
 * StartPreloadAssetBundles builds the bundle path list and starts the shared AssetBundlesManager
 * load; IsPreloadFinished is polled until the load succeeds and then turns the loaded bundles into
 * banners and a UnitVoiceManager. GetBannerSprite and GetUnitVoice serve the results, and
 * OnDestroy unloads the banner textures. The static Instance points at the last component to run
 * Awake.
 */
using UnityEngine;
using System.Collections.Generic;

using Quarotor.Common.Resource;
using Quarotor.Common.Network;
using Quarotor.Foundation;

public class MNVUnitResManager : MonoBehaviour {
    //切りなおしリソース
    AssetBundlesManager bundleManager = null;

    ManeuverView _ManeuverView = null;

    /// <summary>UnitのID、紐づく画像群</summary>
    private List<UnitBanner> unitBanner = new List<UnitBanner>();

    /// <summary>タイトル用VOICEデータ</summary>
    public List<UnitVoiceManager> playerUnitVoiceList = new List<UnitVoiceManager>();

    private List<string> assetNamesList = new List<string>();
    private List<string> bundlePathList = new List<string>();

    private class UnitBanner
    {
        /// <summary>UnitのID</summary>
        public int uid;
        /// <summary>画像群</summary>
        public List<Sprite> unitBannerSprites = new List<Sprite>();
    }

    public static MNVUnitResManager Instance = null;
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
        if (unitBanner != null && unitBanner.Count > 0)
        {
            foreach (var uBanner in unitBanner)
            {
                if (uBanner.unitBannerSprites != null)
                {
                    foreach (var uSprite in uBanner.unitBannerSprites)
                    {
                        Resources.UnloadAsset(uSprite.texture);
                    }
                    uBanner.unitBannerSprites.Clear();
                }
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

        string assetNames   = string.Empty;
        string bundlePath   = string.Empty;

        int MaxIndex = _ManeuverView.mnvUnitInfoData.unit.member.Count;

        // Null members are skipped here and in IsPreloadFinished alike, which keeps both loops
        // reading the path list in the same order.
        for (int i = 0; i < MaxIndex; ++i)
        {
            if (_ManeuverView.mnvUnitInfoData.unit.member[i] != null)
            {

                //画像
                assetNames = _ManeuverView.mnvUnitInfoData.unit.member[i].img;
                // The banner suffix comes from the state derived from hp against hp_max, so the
                // chosen banner bundle depends on the member's current HP.
                assetNames = assetNames + "_Banner158x78" + UnitDef.GetUnitStateSuffix(UnitDef.GetCurrentStateWithOnlyHP(_ManeuverView.mnvUnitInfoData.unit.member[i].hp, _ManeuverView.mnvUnitInfoData.unit.member[i].hp_max));

                bundlePath = "/Images/Character/Banner158x78/" + assetNames;
                assetNamesList.Add(assetNames);
                bundlePathList.Add(bundlePath);

                // Only the first member also gets a voice bundle, placed right after its banner.
                // Example with three members: the paths are banner 0, voice 0, banner 1, banner 2.
                if (i == 0)
                {
                    assetNames = VoiceDef.GetVoiceAssetBaseName(_ManeuverView.mnvUnitInfoData.unit.member[i].voice);
                    // Adding the enum to the string appends its name, _leader_voice.
                    assetNames += VoiceDef.VoiceClass._leader_voice;
                    assetNames = VoiceDef.ConvertAssetBaseName(assetNames, _ManeuverView.mnvUnitInfoData.unit.member[i].mrg);
                    bundlePath = VoiceDef.GetVoiceRootPath(_ManeuverView.mnvUnitInfoData.unit.member[i].voice) + assetNames;
                    assetNamesList.Add(assetNames);
                    bundlePathList.Add(bundlePath);
                }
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

        playerUnitVoiceList = new List<UnitVoiceManager>();

        if (abLoadState == ABDef.LoadState.Success)
        {
            int MaxIndex = _ManeuverView.mnvUnitInfoData.unit.member.Count;
            int bNameIndex = 0;
            Sprite uBanner = null;

            //unit画像のロード
            for (int i = 0; i < MaxIndex; ++i)
            {
                UnitBanner splitSprite = new UnitBanner();
                if (_ManeuverView.mnvUnitInfoData.unit.member[i] != null)
                {

                    splitSprite.uid = _ManeuverView.mnvUnitInfoData.unit.member[i].uid;
                    var uSpriteList = new List<Sprite>();

                    // bNameIndex advances once per banner and once more for the leader voice,
                    // matching the order StartPreloadAssetBundles used; in the three-member
                    // example the banners come from indexes 0, 2 and 3.
                    uBanner = bundleManager.LoaderList[bundlePathList[bNameIndex]].GetBundleAssets<Sprite>()[0];
                    uSpriteList.Add(uBanner);

                    bNameIndex++;

                    splitSprite.unitBannerSprites = uSpriteList;

                    unitBanner.Add(splitSprite);

                    //フレンドリーダーor自メンバーリーダーのボイス
                    if (i == 0)
                    {
                        UnitVoiceManager newUnitVoice = new UnitVoiceManager();

                        //アセット名冒頭のvoice_leaderを先に消したものを渡さんと取得できぬ

                        var newAssetName = assetNamesList[bNameIndex].Replace(VoiceDef.VoiceClass._leader_voice.ToString(), string.Empty);

                        newUnitVoice.CreateVoiceDict(
                            bundleManager.LoaderList[bundlePathList[bNameIndex]].Bundle, 
                            VoiceDef.VoiceClass._leader_voice, 
                            newAssetName,
                            _ManeuverView.mnvUnitInfoData.unit.member[i].mrg
                            );

                        playerUnitVoiceList.Add(newUnitVoice);
                        bNameIndex++;  
                    }
                }
            }
            bundleManager.ReleaseLoaderList();
            return true;
        }
        return false;
    }

    //スプライト取得関数
    public Sprite GetBannerSprite(UnitMember unitMember)
    {
        var existSPList = unitBanner.FindAll(
                 (b) => { return (b.uid == unitMember.uid); }
             );
        Sprite bannerSprite = null;
        if (existSPList.Count > 0)
        {
            //0番目が画像
            bannerSprite = existSPList[0].unitBannerSprites[0];
        }
        return bannerSprite;
    }
    
    //UnitのVoice取得関数 ※ランダムに2種類から選び、AudioClipを返す
    public AudioClip GetUnitVoice()
    {
        AudioClip audioclip = null; 
        if (playerUnitVoiceList.Count > 0)
        {
            // Picks sortie1 or sortie2 at random from the first voice manager; the method returns
            // null when no voice was loaded.
            if (MathUtil.GetRandomBool())
            {
                return playerUnitVoiceList[0].GetVoiceClip(VoiceDef.VoiceType._sortie1);
            }
            else
            {
                return playerUnitVoiceList[0].GetVoiceClip(VoiceDef.VoiceType._sortie2);
            }
        }
        return audioclip;
    }
}
