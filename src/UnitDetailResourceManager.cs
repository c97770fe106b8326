/*
 * Preloads, through the shared asset bundle manager, the two bundles a unit detail screen needs
 * for one selected unit: its card picture and its usual voice set. The caller starts the load with
 * StartPreloadAssetBundles, then polls IsPreloadFinished until it returns true. On success that
 * method pulls the sprite and builds a voice manager from the loaded bundles, then frees the
 * loaders. GetCharaCard and GetUnitVoice serve those cached assets afterwards. ReleaseData unloads
 * them again before each reload and when the component is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Quarotor.Common.Resource;
using LitJson;

public class UnitDetailResourceManager : MonoBehaviour {

    public static UnitDetailResourceManager Instance = null;

    List<UnitVoiceManager> playerUnitVoiceList = new List<UnitVoiceManager>();
    /// <summary>
    /// Random.Range with int bounds excludes the maximum, so 2 gives a roll of 0 or 1, one per
    /// detail voice variant.
    /// </summary>
    private const int UnitDetailVoiceDiffCount = 2;

    // アセットバンドル管理用
    private AssetBundlesManager bundleManager;
    /// <summary>
    /// Holds paths in load order; IsPreloadFinished reads entries by position, so index 0 must stay
    /// the card and index 1 the voice bundle.
    /// </summary>
    private List<string> bundlePathList = new List<string>();

    private Sprite charaCardSprite = null;

    // Use this for initialization
    void Awake(){
        bundleManager = AssetBundlesManager.Instance;
        // Whichever instance runs Awake last becomes the static Instance.
        Instance = this;
    }
	
    void OnDestroy() {
        ReleaseData();
    }

	/// <summary>
	/// アセットバンドルのプリロード開始処理
	/// </summary>
	/// <param name="selectUnit">選択中の隊員</param>
    public void StartPreloadAssetBundles(BattalionMember selectUnit){
        string AssetBaseName = string.Empty;
        string AssetFullName = string.Empty;
        //アーカイブリソースの個別ロード
        //取得するアーカイブリソースファイルのリストを保持する
        //アセットバンドルマネージャを開放しないタイミングでロードされるため個別ロードが必要
        bundlePathList.Clear();

        //キャラクター立ち絵
        int selectUnitRank = selectUnit.rank;
        // The integer rank is cast to UnitDef.UnitRank to choose the card path.
        AssetBaseName = UnitDef.GetNormalCardPath((UnitDef.UnitRank)selectUnitRank, selectUnit.img);
        bundlePathList.Add(AssetBaseName);

        //よく聞く台詞
        AssetBaseName = VoiceDef.GetVoiceAssetBaseName(selectUnit.voice);
        AssetBaseName += VoiceDef.VoiceClass._usualy_voice;
        AssetBaseName = VoiceDef.ConvertAssetBaseName(AssetBaseName, selectUnit.mrg);
        // The voice bundle path is the voice root path with the converted base name appended.
        AssetFullName = VoiceDef.GetVoiceRootPath(selectUnit.voice) + AssetBaseName;
        bundlePathList.Add(AssetFullName);

        bundleManager.LoadAssetBundles(bundlePathList.ToArray(), isUseCache: true);
    }
    
    /// <summary>
    /// 画面に必要なAssetBundlesが揃ったかの判定
    /// </summary>
    /// <param name="selectUnit">選択中の隊員</param>
    /// <returns>true:揃った false:まだ</returns>
    public bool IsPreloadFinished(BattalionMember selectUnit) {
        ABDef.LoadState loadState = bundleManager.UpdateLoadState();
        if (loadState == ABDef.LoadState.Success) {
            int bundleIndex = 0;
            // Unloads the previous unit's texture and voices before new ones are assigned, so
            // repeated loads do not stack up assets.
            ReleaseData();
            //アーカイブリソースの個別ロード
            //キャラクター立ち絵
            charaCardSprite = bundleManager.LoaderList[bundlePathList[bundleIndex]].GetBundleAssets<Sprite> ()[0];
            bundleIndex++;

            //よく聞く台詞
            UnitVoiceManager usualyVoiceMng = new UnitVoiceManager();
            usualyVoiceMng.CreateVoiceDict(bundleManager.LoaderList[bundlePathList[bundleIndex]].Bundle, VoiceDef.VoiceClass._usualy_voice, selectUnit.voice, selectUnit.mrg);
            playerUnitVoiceList.Add(usualyVoiceMng);
            bundleIndex++;
            
            // Loaders are released only after both assets have been extracted, because the
            // LoaderList lookups above need them.
            bundleManager.ReleaseLoaderList();
            return true;
        } else {
            return false;
        }
    }

    public Sprite GetCharaCard(BattalionMember unit)
    {
        return charaCardSprite;
    }

    public AudioClip GetUnitVoice()
    {
        if (playerUnitVoiceList.Count > 0)
        {
            // Only the first voice manager is used, and each call picks detail1 or detail2 with
            // even odds.
            return (UnityEngine.Random.Range(0, UnitDetailVoiceDiffCount) == 0) ? playerUnitVoiceList[0].GetVoiceClip(VoiceDef.VoiceType._detail1) : playerUnitVoiceList[0].GetVoiceClip(VoiceDef.VoiceType._detail2); 
        }
        return null;
    }

    private void ReleaseData()
    {
        //キャラクター立ち絵
        if (charaCardSprite != null){
            // Unloads the sprite's texture; the sprite reference itself is left in place.
            Resources.UnloadAsset(charaCardSprite.texture);
        }

        //よく聞く台詞
        if (playerUnitVoiceList != null){
            foreach (UnitVoiceManager data in playerUnitVoiceList){
                if (data != null){
                    data.UnloadAllVoices();
                }
            }
            playerUnitVoiceList.Clear();
        }
    }
}
