/*
 * Loads character-dictionary assets through the shared asset bundle manager in three request/poll
 * pairs: thumbnails for a character list; a card, SD sprite and introduction voice for one unit;
 * and one stand image per limit-break level. Each Load method builds a list of bundle paths and
 * starts the load. The matching Is...Finished method is then polled until the manager reports
 * success. On success it reads the first asset from each loader in the order the paths were added,
 * stores it and releases the loaders. The path list is shared state, so each poll must follow its
 * own Load with no other Load in between.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Common.GUI;
using Quarotor.Common.Resource;

public class CDResourceManager : MonoBehaviour {

    /// <summary>
    /// Set by the most recent Awake; other components reach this manager through it.
    /// </summary>
    public static CDResourceManager Instance = null;

    private AssetBundlesManager bundleManager;
    private CharaDictionaryView charaView;

    /// <summary>
    /// Cursor into bundlePathList used while reading results, reset to 0 at the start of each
    /// successful poll.
    /// </summary>
    private int index;

    private List<UnitThumbnailImage> unitThumbnailImage = new List<UnitThumbnailImage>();

    private UnitDetailImage unitDetailImage = new UnitDetailImage();

    private UnitStandImage unitStandImage = new UnitStandImage();

    /// <summary>
    /// Filled by each Load method and read by its poll; bundlePathList entries also serve as keys
    /// into the bundle manager's LoaderList.
    /// </summary>
    private List<string> assetNamesList = new List<string>();
    private List<string> bundlePathList = new List<string>();

    void Awake() {
        bundleManager = Quarotor.Foundation.SingletonMonoBehaviour<AssetBundlesManager>.Instance;
        charaView = GetComponent<CharaDictionaryView>();
        Instance = this;
    }

    /// <summary>
    /// サムネイルアセットバンドルのロード計算
    /// </summary>
    /// <param name="charaList">Chara list.</param>
    public void LoadBundlesThumbnail( List<Chara> charaList ) {

        string assetName = string.Empty;
        string loadPath = string.Empty;

        // Fresh lists per request, so paths from an earlier request never shift the indices the
        // poll relies on.
        assetNamesList = new List<string>();
        bundlePathList = new List<string>();


        // Unloads the textures of the previous thumbnails before that list is dropped, so repeated
        // requests don't keep old textures in memory.
        ReleaseThumbnail( unitThumbnailImage );
        unitThumbnailImage = new List<UnitThumbnailImage>();

        for ( int id = 0; id < charaList.Count; id++ ) {

            // Characters with a negative state get no thumbnail; the poll skips exactly the same
            // entries so that path indices line up.
            if ( charaList[id].state < 0 ) {
                continue;
            }

            assetName = charaList[id].img;
            // For img "c01" the name becomes "c01_CardT" plus the rank suffix for rank_comp, and
            // the path is that name under the thumbnail folder.
            assetName = assetName + "_CardT" + UnitDef.GetUnitRankSuffix( ( UnitDef.UnitRank )charaList[id].rank_comp );
            loadPath = "/Images/Character/Card/Thumbnail/" + assetName;

            assetNamesList.Add( assetName );
            bundlePathList.Add( loadPath );
        }

        bundleManager.LoadAssetBundles( bundlePathList.ToArray(), true );
    }

    /// <summary>
    /// サムネイルアセットバンドルのロード終了判定
    /// </summary>
    public bool IsThumbnailLoadFinished( List<Chara> charaList ) {

        // Must receive the same list that was passed to LoadBundlesThumbnail, or sprites would
        // pair with the wrong ids; returns false until the manager reports Success.
        ABDef.LoadState loadState = bundleManager.UpdateLoadState();
        if ( loadState == ABDef.LoadState.Success ) {

            Sprite sprite = null;
            index = 0;

            for ( int id = 0; id < charaList.Count; id++ ) {

                if ( charaList[id].state < 0 ) {
                    continue;
                }

                UnitThumbnailImage uti = new UnitThumbnailImage();

                uti.id = charaList[id].id;

                // index advances only for kept characters, so for states [0, -1, 2] paths 0 and 1
                // go to the first and third characters; only the first Sprite in each bundle is
                // used.
                sprite = bundleManager.LoaderList[bundlePathList[index]].GetBundleAssets<Sprite>()[0];
                index++;

                uti.unitThumbnailSprites = sprite;

                unitThumbnailImage.Add( uti );
            }

            // AssetBundleの解放処理
            bundleManager.ReleaseLoaderList();

            return true;
        }

        return false;
    }

    /// <summary>
    /// キャラ詳細情報アセットバンドルのロード計算
    /// </summary>
    /// <param name="unitDetail">Unit detail.</param>
    public void LoadBundlesDetail( Detail unitDetail ) {

        string assetName = string.Empty;
        string loadPath = string.Empty;

        assetNamesList = new List<string>();
        bundlePathList = new List<string>();

        // バンドル名は アセット名 + サフィックス
        assetName = unitDetail.img;
        // Card path is added first, then SD, then voice; IsDetailLoadFinished reads the loaders in
        // this fixed order.
        assetName = assetName + "_Card" + UnitDef.GetUnitRankSuffix( ( UnitDef.UnitRank )unitDetail.rank_comp );
        loadPath = "/Images/Character/Card/Normal/" + assetName;

        assetNamesList.Add( assetName );
        bundlePathList.Add( loadPath );

        // バンドル名は アセット名 + サフィックス
        assetName = unitDetail.img;
        assetName += "_sd";
        loadPath = "/Images/Character/SD/" + assetName;

        assetNamesList.Add( assetName );
        bundlePathList.Add( loadPath );

        assetName = VoiceDef.GetVoiceAssetBaseName( unitDetail.voice );
        assetName += VoiceDef.VoiceType._introduction;
        // Voice name is the voice id's base name plus the introduction type, converted with
        // argument 0; its root folder also comes from the voice id.
        assetName = VoiceDef.ConvertAssetBaseName( assetName, 0 );
        loadPath = VoiceDef.GetVoiceRootPath( unitDetail.voice ) + assetName;

        assetNamesList.Add( assetName );
        bundlePathList.Add( loadPath );

        bundleManager.LoadAssetBundles( bundlePathList.ToArray(), true );
    }

    /// <summary>
    /// キャラ詳細情報アセットバンドルのロード終了判定
    /// </summary>
    public bool IsDetailLoadFinished( Detail unitDetail ) {

        ABDef.LoadState loadState = bundleManager.UpdateLoadState();
        if ( loadState == ABDef.LoadState.Success ) {

            Sprite sprite = null;
            index = 0;

            // Old card, SD and voice are unloaded only once the new load has succeeded, so they
            // stay usable while waiting.
            ReleaseDetail( unitDetailImage );

            // 通常カード画像
            sprite = bundleManager.LoaderList[bundlePathList[index]].GetBundleAssets<Sprite>()[0];
            index++;
            unitDetailImage.unitNormalCardSprites = sprite;

            // SDキャラ画像
            unitDetailImage.sdCharaSprite = bundleManager.LoaderList[bundlePathList[index]].GetBundleAssets<Sprite>()[0];
            index++;

            // 紹介ボイス
            unitDetailImage.unitVoice = bundleManager.LoaderList[bundlePathList[index]].GetBundleAssets<AudioClip>()[0];
            index++;

            // AssetBundleの解放処理
            bundleManager.ReleaseLoaderList();

            return true;
        }

        return false;
    }

    /// <summary>
    /// 立ち絵アセットバンドルのロード計算
    /// </summary>
    /// <param name="unitDetail">Unit detail.</param>
    public void LoadBundleStand( Detail unitDetail ) {

        string assetName = string.Empty;
        string loadPath = string.Empty;

        assetNamesList = new List<string>();
        bundlePathList = new List<string>();

        // 限界突破レベル分ロードする
        for ( int limit = 0; limit <= unitDetail.state; limit++ ) {

            // バンドル名は アセット名 + サフィックス + 限界突破レベルサフィックス
            assetName = unitDetail.img;
            // One path per level from 0 up to state inclusive: state 2 yields three paths for
            // levels 0, 1 and 2, and a negative state yields none.
            assetName = assetName + "_StandM" + UnitDef.GetUnitStateSuffix( ( UnitDef.UnitState )limit );
            loadPath = "/Images/Character/StandLibrary/" + assetName;

            assetNamesList.Add( assetName );
            bundlePathList.Add( loadPath );
        }

        bundleManager.LoadAssetBundles( bundlePathList.ToArray(), true );
    }

    /// <summary>
    /// 立ち絵アセットバンドルのロード終了判定
    /// </summary>
    public bool IsStandLoadFinished( Detail unitDetail ) {

        ABDef.LoadState loadState = bundleManager.UpdateLoadState();
        if ( loadState == ABDef.LoadState.Success ) {

            Sprite sprite = null;
            index = 0;

            // Unloads the previous stand textures and replaces the holder before the new list is
            // stored.
            ReleaseStand();

            // 限界突破レベル分ロードする
            List<Sprite> standSprites = new List<Sprite>();

            // Must receive a Detail with the same state as in LoadBundleStand, so that the loop
            // count matches the number of paths.
            for ( int limit = 0; limit <= unitDetail.state; limit++ ) {

                sprite = bundleManager.LoaderList[bundlePathList[index]].GetBundleAssets<Sprite>()[0];
                standSprites.Add( sprite );
                index++;
            }

            // This list is handed out by reference through GetStandSprites.
            unitStandImage.unitStandSprites = standSprites;

            // AssetBundleの解放処理
            bundleManager.ReleaseLoaderList();

            return true;
        }

        return false;
    }

    /// <summary>
    /// サムネイル画像のSprite取得
    /// </summary>
    public Sprite GetThumbnailSprite( int unitID ) {
        // Expects the id to have been loaded by the last thumbnail request; with no match,
        // indexing the empty result throws, and with duplicates the first match wins.
        List<UnitThumbnailImage> uti = unitThumbnailImage.FindAll( b => b.id == unitID );
        return uti[0].unitThumbnailSprites;
    }

    /// <summary>
    /// 通常カード画像のSprite取得
    /// </summary>
    public Sprite GetNormalSprite() {
        return unitDetailImage.unitNormalCardSprites;
    }

    /// <summary>
    /// SDキャラ画像のSprite取得
    /// </summary>
    public Sprite GetSDSprite() {
        return unitDetailImage.sdCharaSprite;
    }

    /// <summary>
    /// 紹介ボイスの取得
    /// </summary>
    public AudioClip GetUnitVoice() {
        return unitDetailImage.unitVoice;
    }

    /// <summary>
    /// 立ち絵画像のSprite取得
    /// </summary>
    public List<Sprite> GetStandSprites() {
        return unitStandImage.unitStandSprites;
    }

    /// <summary>
    /// ロードしたリソースの解放
    /// </summary>
    private void ReleaseThumbnail( List<UnitThumbnailImage> utiList ) {
        foreach ( var uti in utiList ) {
            if ( uti.unitThumbnailSprites != null ) {
                Resources.UnloadAsset( uti.unitThumbnailSprites.texture );
            }
        }
    }

    // 外部呼び出しのパターンを処理するためのラッパー
    public void ReleaseDetail() {
        // Public form that unloads whatever detail assets are currently held.
        ReleaseDetail( unitDetailImage );
    }
    private void ReleaseDetail( UnitDetailImage udi ) {
        if ( udi.sdCharaSprite != null ) {
            // Each sprite's texture is unloaded; fields still null from a fresh holder are
            // skipped.
            Resources.UnloadAsset( udi.sdCharaSprite.texture );
        }
        if ( udi.unitNormalCardSprites != null ) {
            Resources.UnloadAsset( udi.unitNormalCardSprites.texture );
        }
        if ( udi.unitVoice != null ) {
            Resources.UnloadAsset( udi.unitVoice );
        }
    }

    public void ReleaseStand() {
        ReleaseStand( unitStandImage );

        // 一応 List ごと解放
        unitStandImage = new UnitStandImage();
    }

    private void ReleaseStand( UnitStandImage usi ) {

        // The holder's list starts empty, so the first release unloads nothing.
        if ( usi.unitStandSprites.Count > 0 ) {

            for ( int i = 0; i < usi.unitStandSprites.Count; i++ ) {
                Resources.UnloadAsset( usi.unitStandSprites[i].texture );
            }
        }
    }

    /// <summary>
    /// Pairs a character id with its thumbnail so GetThumbnailSprite can look it up.
    /// </summary>
    private class UnitThumbnailImage {
        public int id;
        public Sprite unitThumbnailSprites;
    }

    private class UnitDetailImage {
        public Sprite unitNormalCardSprites;            // 通常カード画像
        public Sprite sdCharaSprite;                    // SDキャラ画像
        public AudioClip unitVoice;                     // 紹介ボイス
    }

    private class UnitStandImage {
        /// <summary>
        /// Index in this list equals the limit-break level.
        /// </summary>
        public List<Sprite> unitStandSprites = new List<Sprite>();  // 限界突破レベル毎の立ち絵画像を格納
    }

}
