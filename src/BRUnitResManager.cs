using System.Collections.Generic;
using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.Resource;
using Quarotor.Common.Network.CombatResult;

/// <summary>
/// Loads the pictures and voices of the battle result screen for the current mode (normal or
/// maneuver, PVP, raid) and the tutorial operator picture, and unloads them on destroy. Sits on
/// the BattleResultView object.
/// </summary>
public class BRUnitResManager : MonoBehaviour
{
	#region 内部クラス
	/// <summary>
	/// A voice bundle of one character and the voices read from it once loaded.
	/// </summary>
	private class VoiceBundle
	{
		public string path;
		public string resID;
		public VoiceDef.VoiceClass voiceClass;
		public int mrg;
		public UnitVoiceManager voice = new UnitVoiceManager();
	}
	#endregion

	#region フィールド
	public static BRUnitResManager Instance = null;

	private AssetBundlesManager bundleManager;
	private BattleResultView _BattleResultView;

	// Bundles of the load in progress.
	private List<string> bundlePathList = new List<string>();
	private List<string> spritePathList = new List<string>();
	private List<VoiceBundle> voiceRequestList = new List<VoiceBundle>();

	// Loaded pictures by bundle path, and the loaded voices.
	private Dictionary<string, Sprite> dictSprites = new Dictionary<string, Sprite>();
	private Dictionary<int, string> dictIconPaths = new Dictionary<int, string>();
	private List<VoiceBundle> voiceBundleList = new List<VoiceBundle>();
	private VoiceBundle mvpVoice;
	private VoiceBundle leaderVoice;
	private VoiceBundle dropVoice;
	private List<VoiceBundle> captureVoiceList = new List<VoiceBundle>();
	#endregion

	#region MonoBehaviour
	void Awake()
	{
		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		_BattleResultView = GetComponent<BattleResultView>();
		Instance = this;
	}

	void OnDestroy()
	{
		foreach (Sprite sprite in dictSprites.Values)
		{
			if (sprite != null)
			{
				Resources.UnloadAsset(sprite.texture);
			}
		}
		dictSprites.Clear();
		foreach (VoiceBundle voiceBundle in voiceBundleList)
		{
			voiceBundle.voice.UnloadAllVoices();
		}
		voiceBundleList.Clear();
	}
	#endregion

	#region ロード
	/// <summary>
	/// Normal and maneuver battles: MVP and leader voices, the dropped character, the captured
	/// characters and the raid boss that appeared.
	/// </summary>
	public void StartPreloadAssetBundles()
	{
		ResCombatResult result = _BattleResultView.resultData;
		ClearRequests();
		RequestMemberVoices(result.member);
		if (result.drop_id > 0)
		{
			RequestSprite(UnitDef.GetStandImagePath(UnitDef.UnitState.None, result.drop_img));
			dropVoice = RequestVoice(result.drop_voice, VoiceDef.VoiceClass._usualy_voice, 0);
		}
		RequestCaptures(result.cap_id);
		if (result.raidTrg > 0 && result.raid != null)
		{
			RequestSprite(UnitDef.GetStandImagePath(UnitDef.UnitState.None, result.raid.img));
		}
		StartLoad();
	}

	public bool IsPreloadFinished()
	{
		return IsLoadFinished();
	}

	/// <summary>
	/// PVP: MVP and leader voices of the player's side.
	/// </summary>
	public void StartPreLoadPVPAssetBundles()
	{
		ClearRequests();
		RequestMemberVoices(_BattleResultView.pvpResultData.member);
		StartLoad();
	}

	public bool IsPreLoadPVPFinished()
	{
		return IsLoadFinished();
	}

	/// <summary>
	/// Raid: MVP and leader voices, captured characters, the boss SD picture and the reward icons.
	/// </summary>
	public void StartPreLoadRaidAssetBundles()
	{
		ResRaidResult raidResult = _BattleResultView.raidResultData;
		ClearRequests();
		RequestMemberVoices(raidResult.member);
		RequestCaptures(raidResult.cap_id);
		if (raidResult.raid != null && raidResult.raid.boss_info != null)
		{
			RequestSprite(UnitDef.GetSDImagePath(raidResult.raid.boss_info.img));
		}
		if (raidResult.raid != null && raidResult.raid.rwd != null && raidResult.raid.rwd.rwd != null)
		{
			foreach (RewardItem item in raidResult.raid.rwd.rwd)
			{
				dictIconPaths[item.id] = CommonRes.GetItemIconsBundlePath(item.type, item.id);
				RequestSprite(dictIconPaths[item.id]);
			}
		}
		StartLoad();
	}

	public bool IsPreLoadRaidFinished()
	{
		return IsLoadFinished();
	}

	/// <summary>
	/// Tutorial: the operator picture. Run after the mode's load has finished.
	/// </summary>
	public void LoadBundleTutorial()
	{
		ClearRequests();
		RequestSprite(TutorialBundlePath);
		StartLoad();
	}

	public bool IsTutorialLoadFinished()
	{
		return IsLoadFinished();
	}
	#endregion

	#region 画像取得
	public Sprite GetObtainCharaSprite()
	{
		return GetSprite(UnitDef.GetStandImagePath(UnitDef.UnitState.None, _BattleResultView.resultData.drop_img));
	}

	/// <summary>
	/// Picture of the index-th capture, before (isBefore) or after it changed.
	/// </summary>
	public Sprite GetSpoilsCharaSprite(int index, bool isBefore)
	{
		Cap_id cap = _BattleResultView.resultData.cap_id[index];
		return GetSprite(UnitDef.GetStandImagePath(UnitDef.UnitState.None, isBefore ? cap.before_img : cap.after_img));
	}

	/// <summary>
	/// The raid boss that appeared or vanished after a normal battle.
	/// </summary>
	public Sprite GetApperBossSprite()
	{
		return GetSprite(UnitDef.GetStandImagePath(UnitDef.UnitState.None, _BattleResultView.resultData.raid.img));
	}

	public Sprite GetBossSDSprite()
	{
		return GetSprite(UnitDef.GetSDImagePath(_BattleResultView.raidResultData.raid.boss_info.img));
	}

	/// <summary>
	/// Icon of a raid reward by its item id.
	/// </summary>
	public Sprite GetIconSprite(int id)
	{
		string path;
		return dictIconPaths.TryGetValue(id, out path) ? GetSprite(path) : null;
	}

	public Sprite GetTutorialSprite()
	{
		return GetSprite(TutorialBundlePath);
	}
	#endregion

	#region ボイス取得
	public AudioClip GetMVPCharaVoice()
	{
		return GetClip(mvpVoice, VoiceDef.VoiceType._victory);
	}

	public AudioClip GetManeuverCharaVoice()
	{
		return GetClip(mvpVoice, VoiceDef.VoiceType._exercises);
	}

	public AudioClip GetLoseLeaderVoice()
	{
		return GetClip(leaderVoice, VoiceDef.VoiceType._defeat);
	}

	/// <summary>
	/// Join voice of the dropped character.
	/// </summary>
	public AudioClip GetCharaVoice()
	{
		return GetClip(dropVoice, VoiceDef.VoiceType._join);
	}

	/// <summary>
	/// Join voice of the index-th capture whose new character has its own voice (after_voice "wg_").
	/// </summary>
	public AudioClip GetCaptureCharaVoice(int index)
	{
		return (index >= 0 && index < captureVoiceList.Count) ? GetClip(captureVoiceList[index], VoiceDef.VoiceType._join) : null;
	}
	#endregion

	#region 内部処理
	private static string TutorialBundlePath
	{
		get { return CommonRes.GetOperatorImagePath(CommonRes.OperatorPoseType.HandOnHip, CommonRes.Accessories.Cap, CommonRes.OperatorExpression.Smile); }
	}

	private void ClearRequests()
	{
		bundlePathList.Clear();
		spritePathList.Clear();
		voiceRequestList.Clear();
	}

	/// <summary>
	/// The MVP (BattleResultView.mvpCharaIdx) and the leader (first member) speak the result.
	/// </summary>
	private void RequestMemberVoices(List<Member> members)
	{
		if (members == null || members.Count <= 0)
		{
			return;
		}
		Member mvp = members[Mathf.Clamp(_BattleResultView.mvpCharaIdx, 0, members.Count - 1)];
		mvpVoice = RequestVoice(mvp.voiceID, VoiceDef.VoiceClass._leader_voice, mvp.mrg);
		leaderVoice = (mvp == members[0]) ? mvpVoice : RequestVoice(members[0].voiceID, VoiceDef.VoiceClass._leader_voice, members[0].mrg);
	}

	private void RequestCaptures(List<Cap_id> caps)
	{
		captureVoiceList.Clear();
		if (caps == null)
		{
			return;
		}
		foreach (Cap_id cap in caps)
		{
			RequestSprite(UnitDef.GetStandImagePath(UnitDef.UnitState.None, cap.before_img));
			RequestSprite(UnitDef.GetStandImagePath(UnitDef.UnitState.None, cap.after_img));
			// BRGetSpoilsDisp counts a voice only for these captures.
			if (cap.after_voice.StartsWith("wg_"))
			{
				captureVoiceList.Add(RequestVoice(cap.after_voice, VoiceDef.VoiceClass._usualy_voice, 0));
			}
		}
	}

	private void AddBundlePath(string path)
	{
		if (!bundlePathList.Contains(path))
		{
			bundlePathList.Add(path);
		}
	}

	private void RequestSprite(string path)
	{
		AddBundlePath(path);
		if (!spritePathList.Contains(path))
		{
			spritePathList.Add(path);
		}
	}

	private VoiceBundle RequestVoice(string voiceID, VoiceDef.VoiceClass voiceClass, int mrg)
	{
		VoiceBundle voiceBundle = new VoiceBundle();
		string assetName = VoiceDef.ConvertAssetBaseName(VoiceDef.GetVoiceAssetBaseName(voiceID) + voiceClass, mrg);
		voiceBundle.path = VoiceDef.GetVoiceRootPath(voiceID) + assetName;
		// The voice dictionary takes the asset name without the class suffix.
		voiceBundle.resID = assetName.Replace(voiceClass.ToString(), string.Empty);
		voiceBundle.voiceClass = voiceClass;
		voiceBundle.mrg = mrg;
		AddBundlePath(voiceBundle.path);
		voiceRequestList.Add(voiceBundle);
		return voiceBundle;
	}

	private void StartLoad()
	{
		if (bundlePathList.Count > 0)
		{
			bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
		}
	}

	/// <summary>
	/// Poll each frame after a Start call; on success the requested pictures and voices are read
	/// out and the loaders released. A load with nothing requested is finished at once.
	/// </summary>
	private bool IsLoadFinished()
	{
		if (bundlePathList.Count <= 0)
		{
			return true;
		}
		if (bundleManager.UpdateLoadState() != ABDef.LoadState.Success)
		{
			return false;
		}
		foreach (string path in spritePathList)
		{
			dictSprites[path] = bundleManager.LoaderList[path].GetBundleAssets<Sprite>()[0];
		}
		foreach (VoiceBundle voiceBundle in voiceRequestList)
		{
			voiceBundle.voice.CreateVoiceDict(bundleManager.LoaderList[voiceBundle.path].Bundle, voiceBundle.voiceClass, voiceBundle.resID, voiceBundle.mrg);
			voiceBundleList.Add(voiceBundle);
		}
		bundleManager.ReleaseLoaderList();
		ClearRequests();
		return true;
	}

	private Sprite GetSprite(string path)
	{
		Sprite sprite;
		return dictSprites.TryGetValue(path, out sprite) ? sprite : null;
	}

	private static AudioClip GetClip(VoiceBundle voiceBundle, VoiceDef.VoiceType voiceType)
	{
		return (voiceBundle == null) ? null : voiceBundle.voice.GetVoiceClip(voiceType);
	}
	#endregion
}
