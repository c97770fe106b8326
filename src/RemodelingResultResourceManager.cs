/*
 * Loads the card sprite and voice bank of the unit held by the RemodelingResultPopup on the same
 * GameObject. StartPreloadAssetBundles queues two bundle paths, card first and voice second, and
 * IsPreloadFinished, polled each frame, reads them back by that position once the load succeeds.
 * GetCardSprite and GetUnitVoice then hand out the first loaded entries, or null before any load.
 */
using Quarotor.Common.Resource;
using Quarotor.Foundation;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
///  RemodelingResult:表示リソースマネージャー.
/// </summary>
public class RemodelingResultResourceManager : MonoBehaviour
{
    #region データ取得

    public static RemodelingResultResourceManager Instance = null;

    #endregion

    #region メンバー変数

    private AssetBundlesManager bundleManager;	// AssetBundleの管理クラス
    private RemodelingResultPopup RemodelingResultPopupView;

    private List<Sprite> cardSprite = new List<Sprite>();
    private List<UnitVoiceManager> playerUnitVoiceList = new List<UnitVoiceManager>();

    private List<string> assetNamesList = new List<string>();
    private List<string> bundlePathList = new List<string>();

    #endregion

    #region Unityメソッド

    private void Awake()
    {
        bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
        // SelectedUnit is read from this popup when loading starts, so the popup's Init must have
        // run by then.
        RemodelingResultPopupView = GetComponent<RemodelingResultPopup>();
        Instance = this;
    }

    #endregion

    #region 開始呼び出し、データの準備を待つ

    /// <summary>
    /// ロード開始
    /// </summary>
    public void StartPreloadAssetBundles()
    {
        string path = string.Empty;
        path = RemodelingResultPopupView.SelectedUnit.img;
        // The card asset name is the unit image name, then _Card, then the rank suffix; the bundle
        // path puts the fixed card folder in front.
        path = path + "_Card" + UnitDef.GetUnitRankSuffix((UnitDef.UnitRank)RemodelingResultPopupView.SelectedUnit.rank);
        string assetBundleMainPath = "/Images/Character/Card/Normal/" + path;
        assetNamesList.Add(path);
        bundlePathList.Add(assetBundleMainPath);

        // 音のロード
        path = VoiceDef.GetVoiceAssetBaseName(RemodelingResultPopupView.SelectedUnit.voice);
        // The voice name takes the base name from the unit's voice, appends the usual-voice class
        // name and is converted with the unit's mrg; the voice root path is put in front for the
        // bundle path.
        path = path + VoiceDef.VoiceClass._usualy_voice.ToString();
        path = VoiceDef.ConvertAssetBaseName(path, RemodelingResultPopupView.SelectedUnit.mrg);
        string assetBundleMainPath2 = VoiceDef.GetVoiceRootPath(RemodelingResultPopupView.SelectedUnit.voice) + path;
        assetNamesList.Add(path);
        bundlePathList.Add(assetBundleMainPath2);

        bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
    }

    /// <summary>
    /// ロード終了チェック
    /// </summary>
    public bool IsPreloadFinished()
    {
        ABDef.LoadState checkState = bundleManager.UpdateLoadState();
        if (checkState == ABDef.LoadState.Success)
        {
            // 取得
            int i = 0;
            //◆レア度カード背景
            Sprite card = null;
            // Index 0 is the card bundle and index 1 the voice bundle, matching the order
            // StartPreloadAssetBundles added them.
            card = bundleManager.LoaderList[bundlePathList[i]].GetBundleAssets<Sprite>()[0];
            cardSprite.Add(card);
            i++;
            //◆演出用ボイスの取得(1オブジェクトにつき1ファイル)
            UnitVoiceManager playerVoice = new UnitVoiceManager();
            // The class name appended while loading is stripped again, giving the base name passed
            // to CreateVoiceDict.
            string newPath = assetNamesList[i].Replace(VoiceDef.VoiceClass._usualy_voice.ToString(), string.Empty);
            playerVoice.CreateVoiceDict(bundleManager.LoaderList[bundlePathList[i]].Bundle, VoiceDef.VoiceClass._usualy_voice, newPath, RemodelingResultPopupView.SelectedUnit.mrg);
            playerUnitVoiceList.Add(playerVoice);
            i++;

            bundleManager.ReleaseLoaderList();

            return true;
        }
        return false;
    }

    #endregion

    /// <summary>
    /// カード取得
    /// </summary>
    /// <returns>イメージの画像データ</returns>
    public Sprite GetCardSprite()
    {
        Sprite tmp = null;
        if (cardSprite.Count > 0)
        {
            tmp = cardSprite[0];
        }
        return tmp;
    }

    /// <summary>
    /// 演出用ボイスの取得
    /// </summary>
    /// <returns>演出用ボイスの取得</returns>
    public AudioClip GetUnitVoice()
    {
        if (playerUnitVoiceList.Count > 0)
        {
            return playerUnitVoiceList[0].GetVoiceClip(VoiceDef.VoiceType._remodeling);
        }
        return null;
    }

}
