/*
 * Loads and holds the shop's art and audio from asset bundles through one shared
 * AssetBundlesManager. Each asset group follows the same two-step pattern: a StartPreload method
 * queues the bundles, then the matching IsPreload method is polled until the manager reports
 * Success. At that point it pulls the assets from the loader list into a private field that a
 * getter later returns. The static Instance, set in Awake, is how rows and views reach the loaded
 * assets. Release frees the manager's loaders, and ClearMemory drops the cached clerk, icon,
 * character and voice references along with the manager and Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Quarotor.Common.Resource;
using Quarotor.Foundation;

public class SHPResourceManager : MonoBehaviour
{
    //======================================================================================
    // 列挙型
    //--------------------------------------------------------------------------------------
    private enum BundleIndex
    {
        Voice,
        ClerkNormal,        //看板娘、表情：普通
        ClerkSmile,         //看板娘、表情：笑顔
        ClerkEmbarrassed,   //看板娘、表情：照れ
        ClerkBared,         //看板娘、表情：おっぱいを隠す

    }
    private enum SalesClerk
    {
        Normal,             //看板娘、表情：普通
        Smile,              //看板娘、表情：笑顔
        Embarassed,         //看板娘、表情：照れ
        Bared,              //看板娘、表情：おっぱいを隠す
    }

    //======================================================================================
    // 構造生成
    //--------------------------------------------------------------------------------------
    //--------------------------------------------.
    //  シングルトン生成
    //--------------------------------------------.
    public static SHPResourceManager Instance = null;

    //======================================================================================
    // クラス変数
    //--------------------------------------------------------------------------------------
    //--------------------------------------------.
    //  定数：滞在時表示の看板娘
    //--------------------------------------------.
    //アイコンバンドル内のディレクトリ名
    private const string IconCommonDir = "/images/ItemIcon/Common/";
    //キャラ立ち絵バンドル内のディレクトリ名
    private const string CharaStandDir = "/images/character/stand/";
    //キャラボイスバンドル内のディレクトリ名
    private const string CharaVoiceDir = "/voices/";
    //武器バンドル内のディレクトリ名
    private const string WeaponPlanDir = "/Images/WeaponPlan/";
    //バナー画像バンドル内のディレクトリ名
    private const string ShopBannerDir = "/Images/Event/";

    /// <summary>
    /// Bundle path and asset name pairs for the two clerk expressions. IsPreloadClerkImages looks
    /// each loader up by its bundle path and then takes the named sprite from it, so each pair must
    /// stay matched.
    /// </summary>
    private const string BundlePathDefaultImage = "/Images/Character/Stand/clerk_01";
    private const string AssetPathDefaultImage = "clerk_01";
    private const string BundlePathSmileImage = "/Images/Character/Stand/clerk_02";
    private const string AssetPathSmileImage = "clerk_02";

    //--------------------------------------------.
    //  変数：
    //--------------------------------------------.
    //アセットバンドル管理クラス
    private AssetBundlesManager bundleManager = null;


    //--------------------------------------------.
    //  滞在時表示ビジュアルデータ
    //--------------------------------------------.
    private Sprite imgClearkDefault = null;         //看板娘イメージ
    private Sprite imgSmileClerk = null;            //看板娘イメージ

    //--------------------------------------------.
    //  ボイスデータ
    //--------------------------------------------.
    private AudioClip[] voicesSalesClerk = null;

    //--------------------------------------------.
    //  アイテムアイコン
    //--------------------------------------------.
    private Dictionary<string, Sprite> imagesItemIcon = null;

    //--------------------------------------------.
    //  Unit画像
    //--------------------------------------------.
    private Sprite imageStandCharacter = null;

    //--------------------------------------------.
    //  Arms画像
    //--------------------------------------------.
    private Sprite imageArms = null;


    //--------------------------------------------.
    //  TUTO用
    //--------------------------------------------.
    private Sprite imageTuto = null;                //TUTOイメージ


    //--------------------------------------------.
    //  キャラクター固有ボイスデータ
    //--------------------------------------------.
    private AudioClip voiceStandCharacter = null;

    //--------------------------------------------.
    //  アイコンバンドル名・ファイル名
    //--------------------------------------------.
    private List<string> IconBundleNames = null;
    private List<string> IconAssetNames = null;

    //--------------------------------------------.
    //  バナー情報
    //--------------------------------------------.
	private string BundleClerkVoicePath = "/Voices/salesclerk_voices/salesclerk_usualy_voice";

    private List<string> bannerBundleNamesCache = null;
    private List<string> bannerAssetNamesCache = null;
    private List<Sprite> imgBanners = null;


    // 初期化
    private void Awake()
    {
        // Takes the shared AssetBundlesManager singleton and publishes this component as Instance.
        // If several of these components wake, the last one to run Awake is the one other classes
        // reach.
        bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
        Instance = this;
    }

    //----------------------------------------.
    // 処理済み
    //----------------------------------------.
    /// <summary>
    /// 看板娘イメージのプリロード開始
    /// </summary>
    public void StartPreloadClerkImages()
    {
        // Clears the old clerk sprites first, so the getters return null until
        // IsPreloadClerkImages sees the new load finish.
        imgClearkDefault = null;
        imgSmileClerk = null;

        List<string> bundleNames = new List<string>();
        bundleNames.Add(BundlePathDefaultImage);
        bundleNames.Add(BundlePathSmileImage);
        bundleManager.LoadAssetBundles(bundleNames.ToArray(), true);
    }

    /// <summary>
    /// 看板娘イメージのプリロード終了判定
    /// </summary>
    public bool IsPreloadClerkImages()
    {
        // UpdateLoadState takes no bundle name, so this reads the manager-wide load state. A
        // Success here covers whatever the manager has queued, not only the two clerk bundles;
        // until then the method returns false and is polled again. The other IsPreload methods
        // read the same shared state.
        ABDef.LoadState status = bundleManager.UpdateLoadState();
        if (status == ABDef.LoadState.Success)
        {
            // Both loaders are looked up by the paths queued in StartPreloadClerkImages, so this
            // must only follow that call.
            imgClearkDefault = bundleManager.LoaderList[BundlePathDefaultImage].GetAsset<Sprite>(AssetPathDefaultImage);
			imgSmileClerk = bundleManager.LoaderList[BundlePathSmileImage].GetAsset<Sprite>(AssetPathSmileImage);

            return true;
        }
        return false;
    }

	/// <summary>
	/// 看板娘ボイスのプリロード開始
	/// </summary>
	public void StartPreloadClerkVoice()
	{
		bundleManager.LoadAssetBundle(BundleClerkVoicePath, true);
	}

    /// <summary>
    /// 看板娘ボイスのプリロード終了判定
    /// </summary>
    public bool IsPreloadClerkVoice()
    {
        ABDef.LoadState status = bundleManager.UpdateLoadState();
        if (status == ABDef.LoadState.Success)
        {
			// Takes every AudioClip in the bundle rather than one named asset, so the array order
			// is whatever the bundle returns.
			voicesSalesClerk = bundleManager.LoaderList[BundleClerkVoicePath].GetBundleAssets<AudioClip>();

			return true;
        }

        return false;
    }

    /// <summary>
    /// アイコンのプリロード開始
    /// </summary>
    public void StartPreloadIcons(List<string> iconBundleNames)
    {
        // Drops the old dictionary, so GetDicIcon has nothing to read until IsPreloadIcons
        // rebuilds it.
        imagesItemIcon = null;
        IconBundleNames = iconBundleNames;
        // Both fields hold the caller's own list. The dictionary keys are therefore the same
        // strings as the bundle names, and later changes the caller makes to that list show up
        // here.
        IconAssetNames = iconBundleNames;
		for (int i = 0; i < IconBundleNames.Count; i++) {
			IconBundleNames [i] = iconBundleNames [i];
        }

        bundleManager.LoadAssetBundles(iconBundleNames.ToArray(), true);
    }

    /// <summary>
    /// アイコンのプリロード終了判定
    /// </summary>
    public bool IsPreloadIcons()
    {
        ABDef.LoadState status = bundleManager.UpdateLoadState();
        if (status == ABDef.LoadState.Success)
        {
            imagesItemIcon = new Dictionary<string, Sprite>();
            // One entry per bundle, keyed by its name; for example, three queued bundles give
            // three keys. A name listed twice only overwrites its own entry.
            imagesItemIcon = new Dictionary<string, Sprite>(IconBundleNames.Count);
            for (int i = 0; i < IconBundleNames.Count; i++){
                // Only the first Sprite found in each bundle is kept, so a bundle with no sprites
                // makes index 0 throw.
                imagesItemIcon[IconAssetNames[i]] = bundleManager.LoaderList[IconBundleNames[i]].GetBundleAssets<Sprite>()[0];
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// アイテム画像のプリロード開始 ※指定下以下に呼ばれない
    /// 画像のみAssetBundle化し、直下に置いている状態です。
    /// </summary>
    public void StartPreloadItemIconsAll(string iconName)
    {
        // The bundle path is the common icon directory plus iconName. For example, "abc" gives
        // "/images/ItemIcon/Common/abc".
        bundleManager.LoadAssetBundle(IconCommonDir + iconName, true);
    }

    // 処理済み
    //----------------------------------------.
    /// <summary>
    /// キャラ立ち絵のプリロード開始
    /// </summary>
    public void StartPreloadStandCharacter(string assetName)
    {
        if (imageStandCharacter != null)
        {
            // Unloads the texture of the previous stand picture before the next one loads, so an
            // Image still showing the old sprite loses its texture.
            Resources.UnloadAsset(imageStandCharacter.texture);
        }
        DebugEx.Log("キャラ立ち絵ロード開始： /images/character/stand/" + assetName );

		// IsPreloadStandCharacter rebuilds this same directory-plus-name key, so both calls must
		// receive the same assetName.
		bundleManager.LoadAssetBundle(CharaStandDir + assetName, true);
    }

    /// <summary>
    /// キャラ立ち絵のプリロード終了判定
    /// </summary>
    public bool IsPreloadStandCharacter(string assetName)
    {
        ABDef.LoadState status = bundleManager.UpdateLoadState();
        if (status == ABDef.LoadState.Success)
        {
            // The sprite inside the bundle is looked up by the same assetName that ends the bundle
            // path.
            imageStandCharacter = bundleManager.LoaderList[CharaStandDir + assetName].GetAsset<Sprite>(assetName);
            DebugEx.Log("キャラ立ち絵ロード完了： /images/character/stand/" + assetName);

            return true;
        }

        return false;
    }

    /// <summary>
    /// ユニットボイスのプリロード開始
    /// </summary>
    public void StartPreloadUnitVoice(string assetName)
    {
        if (voiceStandCharacter != null)
        {
            // Unloads the previous unit voice clip before the new bundle is queued.
            Resources.UnloadAsset(voiceStandCharacter);
        }
        // The bundle path is the unit's base name plus the usual-voice class suffix, converted
        // with index 0 and placed under the unit's voice root. IsPreloadUnitVoice repeats these
        // exact steps to find the loader again, so a change here must be mirrored there.
        string baseName = VoiceDef.GetVoiceAssetBaseName(assetName);
        baseName += VoiceDef.VoiceClass._usualy_voice.ToString();
        baseName = VoiceDef.ConvertAssetBaseName(baseName, 0);

        string bundlePath = VoiceDef.GetVoiceRootPath(assetName) + baseName;
        List<string> bundleNames = new List<string>();
        bundleNames.Add(bundlePath);
        bundleManager.LoadAssetBundles(bundleNames.ToArray(), true);
    }

    /// <summary>
    /// ユニットボイスのプリロード終了判定
    /// </summary>
    public bool IsPreloadUnitVoice(string assetName)
    {
        ABDef.LoadState status = bundleManager.UpdateLoadState();
        if (status == ABDef.LoadState.Success)
        {
            string text = VoiceDef.GetVoiceAssetBaseName(assetName);
            text += VoiceDef.VoiceClass._usualy_voice.ToString();
            text = VoiceDef.ConvertAssetBaseName(text, 0);
            string bundlePath = VoiceDef.GetVoiceRootPath(assetName) + text;

            // A fresh UnitVoiceManager indexes the loaded bundle's clips, and only the join clip
            // is kept. The manager object is dropped when this method returns.
            UnitVoiceManager voice = new UnitVoiceManager();
            voice.CreateVoiceDict(bundleManager.LoaderList[bundlePath].Bundle, VoiceDef.VoiceClass._usualy_voice, assetName, 0 );

            voiceStandCharacter = voice.GetVoiceClip(VoiceDef.VoiceType._join);

            return true;
        }

        return false;
    }

    /// <summary>
    /// ARMSのプリロード開始
    /// </summary>
    public void StartPreloadArms(string assetName)
    {
        if (imageArms != null)
        {
            Resources.UnloadAsset(imageArms.texture);
        }
		bundleManager.LoadAssetBundle(WeaponPlanDir + assetName, true);
    }

    /// <summary>
    /// ARMSのプリロード終了判定
    /// </summary>
    public bool IsPreloadArms(string assetName)
    {
        ABDef.LoadState status = bundleManager.UpdateLoadState();
        if (status == ABDef.LoadState.Success)
        {
            imageArms = bundleManager.LoaderList[WeaponPlanDir + assetName].GetAsset<Sprite>(assetName);
            return true;
        }

        return false;
    }

    /// <summary>
    /// TUTO用立ち絵のプリロード開始
    /// </summary>
    public void StartPreloadTuto()
    {
        // The operator image path is built from fixed pose, accessory and expression values, and
        // IsPreloadTuto rebuilds the same path to find the loader.
        bundleManager.LoadAssetBundle(CommonRes.GetOperatorImagePath(CommonRes.OperatorPoseType.HandOnHip, CommonRes.Accessories.Cap, CommonRes.OperatorExpression.Smile), true);
    }

    /// <summary>
    /// TUTO用立ち絵のプリロード終了判定
    /// </summary>
    public bool IsPreloadTuto()
    {
        ABDef.LoadState status = bundleManager.UpdateLoadState();
        if (status == ABDef.LoadState.Success)
        {
            // Inside that bundle, the sprite is taken by a fixed asset name rather than by the
            // path.
            imageTuto = bundleManager.LoaderList[CommonRes.GetOperatorImagePath(CommonRes.OperatorPoseType.HandOnHip, CommonRes.Accessories.Cap, CommonRes.OperatorExpression.Smile)].GetAsset<Sprite>("bg_00001_StandL_09");
            return true;
        }

        return false;
    }

    /// <summary>
    /// バナーのプリロード開始
    /// </summary>
    public void StartPreloadBanners(List<string> assetNames)
    {
        // Builds fresh lists on each call, and every banner name becomes a bundle path under the
        // event image directory in the caller's order.
        bannerAssetNamesCache = new List<string>();
        bannerBundleNamesCache = new List<string>();
        foreach (string asset in assetNames)
        {
            bannerAssetNamesCache.Add(asset);
            bannerBundleNamesCache.Add(ShopBannerDir + asset);
        }
        bundleManager.LoadAssetBundles(bannerBundleNamesCache.ToArray(), true);
    }

    /// <summary>
    /// バナーのプリロード終了判定
    /// </summary>
    public bool IsPreloadBanners()
    {
        ABDef.LoadState state = bundleManager.UpdateLoadState();
        if (state == ABDef.LoadState.Success)
        {
            // Sprites are added in the order of the queued banner bundles, so index i in
            // GetBannerSprite matches the i-th name passed to StartPreloadBanners. Only the first
            // sprite in each bundle is used.
            imgBanners = new List<Sprite>();
            foreach (string bundleName in bannerBundleNamesCache)
            {
                Sprite sprite = bundleManager.LoaderList[bundleName].GetBundleAssets<Sprite>()[0];
                imgBanners.Add(sprite);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// 看板娘ボイスのゲッター
    /// </summary>
    public AudioClip[] GetVoicesSalesClerk()
    {
        return voicesSalesClerk;
    }

    /// <summary>
    /// デフォルト時看板娘のゲッター
    /// </summary>
    public Sprite GetSpriteDefaultSalesClerk()
    {
        return imgClearkDefault;
    }

    /// <summary>
    /// 笑顔の看板娘のゲッター
    /// </summary>
    public Sprite GetSpriteSmileSalesClerk()
    {
        return imgSmileClerk;
    }

    public Sprite GetDicIcon(string key)
    {
        // Throws if icons are not loaded or the key was not among the names passed to
        // StartPreloadIcons. Callers build the key from CommonRes paths, so those must equal the
        // loaded bundle names.
        return imagesItemIcon[key];
    }

    /// <summary>
    /// キャラ立ち絵のゲッター
    /// </summary>
    public Sprite GetStandCharacterSprite()
    {
        return imageStandCharacter;
    }

    /// <summary>
    /// ユニットボイスのゲッター
    /// </summary>
    public AudioClip GetUnitVoice()
    {
        return voiceStandCharacter;
    }

    /// <summary>
    /// ARMS立ち絵のゲッター
    /// </summary>
    public Sprite GetArmsSprite()
    {
		return imageArms;
    }

    /// <summary>
    /// TUTO用立ち絵のゲッター
    /// </summary>
    public Sprite GetTutoStandCharaSprite()
    {
        return imageTuto;
    }
    public Sprite GetBannerSprite(int idx)
    {
        // Returns null before any banners are loaded, or when none were. With a non-empty list, an
        // idx outside its range still throws.
        if(imgBanners == null || imgBanners.Count <= 0){
            return null;
        }
		return imgBanners[idx];
    }

    /// <summary>
    /// リソースの解放
    /// </summary>
    public void Release()
    {
        // Releases the manager's loaders only. The sprites and clips cached in this class keep
        // their references until ClearMemory.
        bundleManager.ReleaseLoaderList();
    }
    /// <summary>
    /// メモリのクリア
    /// </summary>
    public void ClearMemory()
    {
        // The Unity object check skips sprites that are null or already destroyed. Only the two
        // clerk textures are unloaded here; the other fields below are just dropped for the
        // collector.
        if (imgSmileClerk)
        {
            Resources.UnloadAsset(imgSmileClerk.texture);
            imgSmileClerk = null;
        }
        if (imgClearkDefault)
        {
            Resources.UnloadAsset(imgClearkDefault.texture);
            imgClearkDefault = null;
        }
        


        imageArms = null;
        imagesItemIcon = null;
        imageStandCharacter = null;
        voicesSalesClerk = null;
        voiceStandCharacter = null;
        imageTuto = null;
        IconBundleNames = null;
        IconAssetNames = null;
        // After this, bundleManager and Instance are null, so every StartPreload and IsPreload
        // call, and every use of Instance, fails until another Awake runs.
        bundleManager = null;
        Instance = null;
        // Forces a managed garbage collection, so the dropped references are reclaimed now.
        GC.Collect();
    }
}
