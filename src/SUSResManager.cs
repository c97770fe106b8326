/*
 * Preloads and owns the assets for the sally unit selection view. These are one banner sprite per
 * unit member, the leader's voice bundle, and an operator stand image during the combat home
 * tutorial. StartPreloadAssetBundles builds parallel lists of asset names and bundle paths and
 * starts one bundle load. IsPreloadFinished is then polled until loading succeeds, walking the
 * same members in the same order and picking each asset by a running index, so the two methods
 * must stay in step. Loaded sprites and voices are kept until OnDestroy unloads them.
 */
using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.GUI;
using Quarotor.Common.Resource;
using System.Collections.Generic;

public class SUSResManager : MonoBehaviour
{
	// 変数定義 ---------------------------------------------------
	private AssetBundlesManager bundleManager;
	private SallyUnitSelectView _SallyUnitSelectView;

	public static SUSResManager Instance = null;	// インスタンス

	private List<UnitBanner> unitBanner = new List<UnitBanner>();
	public List<UnitVoiceManager> playerUnitVoiceList = new List<UnitVoiceManager>();


	// put in UnitMemberを含むバナー画像assetbundle用list
	// バナー画像賞US&Dialog用
	private List<string> assetNamesList = new List<string>();
	// assetNameListに対応しているバナー画像assetbundleのパスlist
	private List<string> bundlePathList = new List<string>();


	// オペレーター立ち絵
	private Sprite operatorStandImage;

	public Sprite OperatorStandImage
	{
		get{ return operatorStandImage;}
	}

	// 関数＼(^o^)--------------------------------------------
	void Awake()
	{
		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		_SallyUnitSelectView = GetComponent<SallyUnitSelectView> ();
		Instance = this;
	}

	/// <summary>
	/// Releases what IsPreloadFinished stored: banner textures, leader voices through
	/// UnloadAllVoices, and the operator texture.
	/// </summary>
	void OnDestroy()
	{

		// sprite unload
		if (unitBanner.Count > 0) {
			foreach (UnitBanner banner in unitBanner) {
				if (banner.unitBannerSprites != null && banner.unitBannerSprites.Count > 0) {
					foreach (Sprite sprite in banner.unitBannerSprites) {
						if (sprite != null) {
							Resources.UnloadAsset (sprite.texture);
						}
					}
					banner.unitBannerSprites.Clear ();
				}
			}
			unitBanner.Clear ();
		}

		// audioclip unload
		if (playerUnitVoiceList.Count > 0) {
			foreach(UnitVoiceManager unitVoiceManager in playerUnitVoiceList) {
				unitVoiceManager.UnloadAllVoices ();
			}
			playerUnitVoiceList.Clear ();
		}

		// operator stand image unload
		if (operatorStandImage != null) {
			Resources.UnloadAsset (operatorStandImage.texture);
			operatorStandImage = null;
		}
	}

	// ロード開始
	public void StartPreloadAssetBundles()
	{
		// The lists are reset so a new preload starts empty; IsPreloadFinished relies on the order
		// in which entries are added below.
		assetNamesList = new List<string> ();
		bundlePathList = new List<string> ();
		unitBanner = new List<UnitBanner>();

		string assetName = string.Empty;
		string tmpVoicePath = string.Empty;
		int maxCnt = _SallyUnitSelectView.sallyUnitInfoData.unit.member.Count;
		for (int cnt = 0; cnt < maxCnt; cnt++) {
			if (_SallyUnitSelectView.sallyUnitInfoData.unit.member [cnt] != null) {

				// バナー画像
				assetName = _SallyUnitSelectView.sallyUnitInfoData.unit.member [cnt].img;
				assetName += "_Banner188x142";
				assetName += UnitDef.GetUnitStateSuffix (UnitDef.GetCurrentStateWithOnlyHP (_SallyUnitSelectView.sallyUnitInfoData.unit.member [cnt].hp, _SallyUnitSelectView.sallyUnitInfoData.unit.member [cnt].hp_max));
				// A banner's bundle path is the banner folder followed by the asset name built
				// above.
				tmpVoicePath = "/Images/Character/Banner188x142/" + assetName;
				assetNamesList.Add (assetName);
				bundlePathList.Add (tmpVoicePath);


				// Only member 0 adds a second entry, its leader voice, right after its own banner.
				if(cnt == 0) {	// リーダー情報
					// 語尾に_leader_voiceをつける
					assetName = VoiceDef.GetVoiceAssetBaseName(_SallyUnitSelectView.sallyUnitInfoData.unit.member[cnt].voice);
					assetName += VoiceDef.VoiceClass._leader_voice;
					//師団により分岐
					assetName = VoiceDef.ConvertAssetBaseName(assetName, _SallyUnitSelectView.sallyUnitInfoData.unit.member [cnt].mrg);
					tmpVoicePath = VoiceDef.GetVoiceRootPath (_SallyUnitSelectView.sallyUnitInfoData.unit.member [cnt].voice) + assetName;
					assetNamesList.Add (assetName);
					bundlePathList.Add (tmpVoicePath);
				}
			
			}
		}

		if (SingletonMonoBehaviour<AppData>.Instance.homeTutorialType == TutorialDef.HomeStartTutorial.Combat) {
			assetName = CommonRes.GetOperatorImagePath (CommonRes.OperatorPoseType.HandOnHip, CommonRes.Accessories.Cap, CommonRes.OperatorExpression.Normal);
			assetNamesList.Add (assetName);
			// For the operator image the same string serves as both name and bundle path, and it
			// is the last entry.
			bundlePathList.Add (assetName);
		}

		// assetbundle get - load - cache
		bundleManager.LoadAssetBundles (bundlePathList.ToArray (), true);

	}

	// ロード中
	public bool IsPreloadFinished()
	{
		// Polled repeatedly; each call advances loading, and only a call that sees Success builds
		// the banners and voices and returns true.
		Quarotor.Common.Resource.ABDef.LoadState loadState = bundleManager.UpdateLoadState ();

		// The voice list is replaced on every poll, so it stays filled only after the successful
		// call.
		playerUnitVoiceList = new List<UnitVoiceManager> ();
		if (loadState == Quarotor.Common.Resource.ABDef.LoadState.Success) {
			int cnt = _SallyUnitSelectView.sallyUnitInfoData.unit.member.Count;
			int dicCnt = 0;
			Sprite tmpSprite = null;

			// put in UnitMemberを含むバナー画像とvoice(初期化)
			// バナー画像UL&Dialog用
			for (int i = 0; i < cnt; i++) {

				// A banner object is made for every slot, but it is only filled and stored when
				// the member exists.
				UnitBanner banner = new UnitBanner ();

				if (_SallyUnitSelectView.sallyUnitInfoData.unit.member [i] != null) {

					banner.uid = _SallyUnitSelectView.sallyUnitInfoData.unit.member [i].uid;
					List<Sprite> listBanner = new List<Sprite> ();

					// バナー画像UL&Dialog用
					tmpSprite = bundleManager.LoaderList [bundlePathList [dicCnt]].GetBundleAssets<Sprite> () [0];
					listBanner.Add (tmpSprite);
					dicCnt++;

					banner.unitBannerSprites = listBanner;
					// listにadd
					unitBanner.Add (banner);

					// ユニットボイス(初期化)
					// put in UnitMemberを含むvoice
					if (i == 0) {
						UnitVoiceManager tmpManager = new UnitVoiceManager ();

						// assetNameList[dicCnt] からPUT_IN_VOICE_FILE_NAME（リーダーボイスassetbundle名末尾文字）を取り除いたもの
						string tmpPath = assetNamesList [dicCnt].Replace (VoiceDef.VoiceClass._leader_voice.ToString (), string.Empty);
						tmpManager.CreateVoiceDict (bundleManager.LoaderList [bundlePathList [dicCnt]].Bundle, VoiceDef.VoiceClass._leader_voice, tmpPath, _SallyUnitSelectView.sallyUnitInfoData.unit.member [i].mrg);
						playerUnitVoiceList.Add (tmpManager);
						dicCnt++;
					}
				}
			}

			if (SingletonMonoBehaviour<AppData>.Instance.homeTutorialType == TutorialDef.HomeStartTutorial.Combat) {
				operatorStandImage = bundleManager.LoaderList [bundlePathList [dicCnt]].GetBundleAssets<Sprite> () [0];
				dicCnt++;
			}

			// 結果を見てLoaderを解放
			// 多分いつでも解放して平気だと思うけどこういう位置に置いておく。
			bundleManager.ReleaseLoaderList ();

			// ロード終了
			return true;
		}

		return false;

	}

	public Sprite GetBannerSprite(UnitMember unitMember)
	{
		// Returns the first banner with a matching uid, or null when that member was not loaded.
		List<UnitBanner> bannerlist = unitBanner.FindAll (b => b.uid == unitMember.uid);
		Sprite tmpSprite = null;
		if (bannerlist.Count > 0) {
			tmpSprite = bannerlist [0].unitBannerSprites [0];
		}
		return tmpSprite;
	}

	public AudioClip GetUnitVoice(bool isSally)
	{
		AudioClip tmpClip = null;

		// A sortie picks one of two leader sortie lines at random, otherwise the dispatch line is
		// used; null when no leader voice was loaded.
		if(isSally) {
			if (playerUnitVoiceList.Count > 0) {
				if(MathUtil.GetRandomBool())
				{
					return playerUnitVoiceList [0].GetVoiceClip (VoiceDef.VoiceType._sortie1);
				}
				else
				{
					return playerUnitVoiceList [0].GetVoiceClip (VoiceDef.VoiceType._sortie2);
				}
			}
		} else {
			if (playerUnitVoiceList.Count > 0) {
				return playerUnitVoiceList [0].GetVoiceClip (VoiceDef.VoiceType._dispatch);
			}
		}

		return tmpClip;
	}

	// バナー画像を保持する内部クラス
	private class UnitBanner
	{
		public int uid;

		// バナー画像
		public List<Sprite> unitBannerSprites = new List<Sprite>();
	}
}
