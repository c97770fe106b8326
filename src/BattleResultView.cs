/*
 * Runs the battle result screen as a state machine driven by Update. On the first frame it takes
 * the current mode's result from appData, sorts members by idx, picks the MVP and sets one flag
 * per stage the result will show. brmode selects the phase handler and brstep the step inside it.
 * Steps advance on timers, on brstat becoming NEXT through the next button or a timeout, or when a
 * bundle-loading coroutine writes brstep. Each stage then jumps to the next nonempty stage in a
 * fixed order, and the flow ends in SwitchView loading another scene.
 */
using Quarotor.Common.GUI;
using Quarotor.Common.Resource;
using Quarotor.Common.Network.CombatResult;
using Quarotor.Common.UserData;
using Quarotor.Common.Audio;
using Quarotor.Foundation;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleResultView : BaseView
{
	/// <summary>
	/// brstat is reset to NONE whenever a next button is created or deleted. It becomes NEXT on a
	/// click or when WaitForNext times out, and the step handlers poll it every frame.
	/// </summary>
	public const int BATTLE_RESULT_STAT_NONE = 0;
	public const int BATTLE_RESULT_STAT_NEXT = 1;
	public const int SPOIL_NONE = -1;
	/// <summary>
	/// Passed to stepTimer on the spoils, completion and open-area screens, which then advance on
	/// their own even if the next button is never clicked.
	/// </summary>
	public const float TIME_NEXT_STEP = 25f;
	/// <summary>
	/// The new-unit screen uses this longer auto-advance wait in place of TIME_NEXT_STEP.
	/// </summary>
	private const float CharaVoiceNextStep = 50f;
	public const float TIME_MVP_APPEAR = 1f;
	public const float TIME_GET_EXP_NEXT_BTN = 1f;
	public const float TIME_GET_SPOIL_CHARA_EFF = 3.75f;
	/// <summary>
	/// Chosen instead of TIME_GET_SPOIL_CHARA_EFF when winGetSpoilsDisp.IsPurgation() returns true
	/// for the capture on screen.
	/// </summary>
	public const float TIME_GET_SPOIL_CHARA_PURGATION_EFF = 5f;
	public const float TIME_GET_SPOIL_FIN_EFF = 1.25f;
	public const float TIME_GET_NEW_CHARA_JINGLE_WAIT = 3f;
	public const float TIME_GET_NEW_CHARA_VOICE_WAIT = 1f;
	public const float TIME_GET_NEW_CHARA_EFF = 1f;
	public const float TIME_COMPLETE_EFF = 3f;
	/// <summary>
	/// Used in place of TIME_COMPLETE_EFF when liberate.state is 3, the case that continues into
	/// the counter effect.
	/// </summary>
	public const float TIME_COUNTER_READY_EFF = 3.5f;
	/// <summary>
	/// Also used as the delay in seconds before the reward window's next button appears.
	/// </summary>
	public const float TIME_COUNTER_EFF = 1.5f;
	public const float TIME_OPEN_AREA_EFF = 2.5f;
	public const float TIME_COMPLETE_FIN_EFF = 0.75f;
	public const float TIME_COUNTER_FIN_EFF = 0.75f;
	public const float TIME_OPEN_AREA_FIN_EFF = 0.75f;

	/// <summary>
	/// A three-state cycle shared by both loading phases. GetData starts loading and shows the
	/// spinner, and WaitResponce polls for the end. End hides the spinner, returns true and resets
	/// to GetData.
	/// </summary>
	private enum ResourceLoadStep
	{
		GetData,
		WaitResponce,
		End
	}

	/// <summary>
	/// One cached item icon, keyed by RewardItem.GetKey(). The sprite is filled in after the bundle
	/// loads, and OnDestroy unloads its texture.
	/// </summary>
	private class ItemIconBundle
	{
		public string key;
		public string assetPath;
		public Sprite sprite;
	}
	private class FaceDiff
	{
		public Sprite sprite;
		public string assetPath;
	}
	/// <summary>
	/// Face sprites for one imgID, keyed by (int)UnitDef.UnitState. WaitForLoadChara fills them and
	/// GetFace reads them.
	/// </summary>
	private class CharaFaceImg
	{
		public string key;
		public Dictionary<int, FaceDiff> dictFacies = new Dictionary<int, FaceDiff>();
	}

	[SerializeField]
	private BRGetExpDisp winGetExpDisp;
	[SerializeField]
	private BRGetSpoilsDisp winGetSpoilsDisp;
	[SerializeField]
	private BRGetCharaDisp winGetCharaDisp;
	[SerializeField]
	private BRCompliteDisp winCompliteDisp;
	[SerializeField]
	private BROpenAreaDisp winOpenAreaDisp;
	[SerializeField]
	private BRGetPointDisp winGetPointDisp;
	[SerializeField]
	private Transform transCanvas;

	/// <summary>
	/// The record the shared stage branching reads. For PvP it is a fresh object with only
	/// combatMode set. For raid it is built by GetConvertRaidToResultData.
	/// </summary>
	public ResCombatResult resultData = new ResCombatResult();
	public ResPVPResult pvpResultData = new ResPVPResult();
	public ResRaidResult raidResultData = new ResRaidResult();

	private BRGetRewardItem rewardWindow;
	private BRRaidReward raidRewardDisp;
	private BRRaidApper raidBossApper;
	private BRRaidBossVanish raidBossVanish;
	private BREventPointGet pointGetPopup;

	/// <summary>
	/// brmode holds a BattleResultDef.ViewPhase cast to int, and brstep a BattleResultType cast to
	/// int. A brmode of 0 tells Update the screen has not been set up yet.
	/// </summary>
	private int brmode;
	private int brstep;
	public int brstat;
	/// <summary>
	/// stepTimer paces waits and auto-advance, and effectWaitTimer measures animation lengths. Both
	/// are created in Start.
	/// </summary>
	public TimeTrigger stepTimer;
	public TimeTrigger effectWaitTimer;
	public bool isWin;
	/// <summary>
	/// An index into the member list after it has been sorted by idx. SetMVPCharaIndex sets it.
	/// </summary>
	public int mvpCharaIdx;
	public CombatDef.CombatMode combatMode;
	[SerializeField]
	private List<AudioClip> seList = new List<AudioClip>();
	[SerializeField]
	private AudioClip[] voiceList = new AudioClip[BRResDefine.BR_OPERATOR_VOICE_NUM];
	private UGUIMenuButton btnNext;
	private UGUIMenuButton btnDisp;
	public GameObject commonUIObj;

	[HideInInspector]
	public bool tutorialFlag;
	[HideInInspector]
	public TutorialBase tutorialPanel;
	[HideInInspector]
	public BRDefine.BRTutorialStep brTutorialStep;

	private UnitVoiceManager leaderVoice = new UnitVoiceManager();
	private Sprite spriteClassUpItem;
	private Sprite leaderImage;
	/// <summary>
	/// Set in Start from the PvP or normal result's gridChipType. Raid mode leaves it untouched.
	/// </summary>
	public int receiveSelMapChipData;

	private Dictionary<string, ItemIconBundle> dictItemIcons = new Dictionary<string, ItemIconBundle>();
	private Dictionary<string, CharaFaceImg> dictFaceBundles = new Dictionary<string, CharaFaceImg>();
	/// <summary>
	/// These stay null until WaitForLoadItemAndLeader loads them for PvP.
	/// </summary>
	public Sprite SpriteClassUpItem { get { if (spriteClassUpItem != null) { return spriteClassUpItem; } else { return null; } } }
	public Sprite LeaderImage { get { if (leaderImage != null) { return leaderImage; } else { return null; } } }
	public UnitVoiceManager LeaderVoice { get { if (leaderVoice != null) { return leaderVoice; } else { return null; } } }

	private BRUnitResManager brUnitResManager = null;
	/// <summary>
	/// Looks up the BRUnitResManager on this GameObject on first access and caches it for later
	/// calls.
	/// </summary>
	public BRUnitResManager _BRUnitResManager
	{
		get
		{
			if (brUnitResManager == null)
				brUnitResManager = GetComponent<BRUnitResManager>();
			return brUnitResManager;
		}
	}

	/// <summary>
	/// InitDoSteps sets these to the stages still to show, and each stage clears its own flag
	/// before it creates its next button. When all of them are false, CheckDoStep reports the last
	/// stage, which changes the next button's label.
	/// </summary>
	private bool isExpGet = false;
	private bool isItemGet = false;
	private bool isCapture = false;
	private bool isEvPtGet = false;
	private bool isUnitGet = false;
	private bool isMissionComp = false;
	private bool isAreaRelease = false;
	private bool isRaidBossAppear = false;
	private bool isPVPPointGet = false;
	private bool isRaidRewardGet = false;

	/// <summary>
	/// Holds the WaitForNext timeout started for the reward window, so that a click can stop it.
	/// </summary>
	private Coroutine waitCorutine;
	/// <summary>
	/// The main preload and the tutorial load keep separate cycles, so running one does not disturb
	/// the other's state.
	/// </summary>
	private ResourceLoadStep resourceLoadStep = ResourceLoadStep.GetData;
	private ResourceLoadStep tutoLoadStep = ResourceLoadStep.GetData;

	/// <summary>
	/// Plays the result BGM and sets brmode to 0, so the first Update loads the result. It also
	/// copies the combat mode from appData and unlocks every active ClickableObj.
	/// </summary>
	private void Start()
	{
		soundManager.PlayBGM(GenAudioRes.BGMClips.GetItem);

		mainFunction = SingletonMonoBehaviour<MainFunction>.Instance;
		brmode = 0;
		stepTimer = new TimeTrigger();
		effectWaitTimer = new TimeTrigger();

		combatMode = appData.combatMode;
		switch (combatMode)
		{
			case CombatDef.CombatMode.pvp:
				receiveSelMapChipData = appData.pvpResultData.gridChipType;
				break;
			case CombatDef.CombatMode.raid:
				break;
			default:
				receiveSelMapChipData = appData.combatResultData.gridChipType;
				break;
		}

		ClickableObj[] allBtns = FindObjectsOfType<ClickableObj>();
		foreach (ClickableObj btn in allBtns)
		{
			btn.SetLock(false);
		}
	}

	/// <summary>
	/// Unloads the textures of sprites taken from bundles, the leader's voices, and every cached
	/// item icon, then empties the icon cache.
	/// </summary>
	private void OnDestroy()
	{
		if (spriteClassUpItem != null)
		{
			Resources.UnloadAsset(spriteClassUpItem.texture);
		}

		if (leaderImage != null)
		{
			Resources.UnloadAsset(leaderImage.texture);
		}

		if (leaderVoice != null)
		{
			leaderVoice.UnloadAllVoices();
		}

		if (dictItemIcons.Count > 0)
		{
			foreach (var itemBundle in dictItemIcons.Values)
			{
				if (itemBundle.sprite != null)
				{
					Resources.UnloadAsset(itemBundle.sprite.texture);
					itemBundle.sprite = null;
				}
			}
			dictItemIcons.Clear();
		}
	}

	/// <summary>
	/// Raid shows exp and then the raid reward, and PvP shows only the point stage. Other modes
	/// always show exp, and on a win they add a stage for each nonempty part of the result. For
	/// example, a win with two rwd entries, no cap_id and drop_id 0 sets only isExpGet and
	/// isItemGet. pt is the only part checked for null.
	/// </summary>
	private void InitDoSteps()
	{
		switch (combatMode)
		{
			case CombatDef.CombatMode.raid:
				isExpGet = true;
				isRaidRewardGet = true;
				break;
			case CombatDef.CombatMode.pvp:
				isPVPPointGet = true;
				break;
			default:
				isExpGet = true;
				if (resultData.isWin == true)
				{
					isItemGet = (resultData.rwd.Count > 0) ? true : false;
					isCapture = (resultData.cap_id.Count > 0) ? true : false;
					if (resultData.pt != null)
					{
						isEvPtGet = (resultData.pt.flg > 0);
					}
					isUnitGet = (resultData.drop_id > 0) ? true : false;
					isMissionComp = (resultData.liberate.state != 0) ? true : false;
					isAreaRelease = (resultData.liberate.pref_id > 0) ? true : false;
					isRaidBossAppear = (resultData.raidTrg > 0) ? true : false;
				}
				break;
		}
	}

	/// <summary>
	/// Returns true only when all ten flags are false, meaning the stage now on screen is the last
	/// one.
	/// </summary>
	private bool CheckDoStep()
	{
		if (isExpGet == true)
		{
			return false;
		}

		if (isItemGet == true)
		{
			return false;
		}

		if (isCapture == true)
		{
			return false;
		}

		if (isEvPtGet == true)
		{
			return false;
		}

		if (isUnitGet == true)
		{
			return false;
		}

		if (isMissionComp == true)
		{
			return false;
		}

		if (isAreaRelease == true)
		{
			return false;
		}

		if (isRaidBossAppear == true)
		{
			return false;
		}

		if (isPVPPointGet == true)
		{
			return false;
		}

		if (isRaidRewardGet == true)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// The first frame loads the data, sets the stage flags and picks the first phase. PvP starts
	/// WaitForShowPVPItem, which later moves brstep from PointGet to PointWait.
	/// </summary>
	private void Update()
	{
		if(brmode == 0)
		{
			GetBattleResultData();
			InitDoSteps();

			switch (combatMode)
			{
				case CombatDef.CombatMode.pvp:
					brmode = (int)BattleResultDef.ViewPhase.PointGet;
					brstep = (int)BattleResultDef.BattleResultType.PointGet;
					StartCoroutine(WaitForShowPVPItem());
					break;
				case CombatDef.CombatMode.raid:
				default:
					brmode = (int)BattleResultDef.ViewPhase.Exp;
					brstep = (int)BattleResultDef.BattleResultType.Exp;
					break;
			}
			SwitchView(brmode);
			return;
		}

		// While the getUnit tutorial runs, the panel takes the whole frame and no phase handler
		// runs. The finish step clears tutorialFlag and also skips one frame.
		if (tutorialFlag == true)
		{
			switch (brTutorialStep)
			{
				case BRDefine.BRTutorialStep.getUnit:
					if (tutorialPanel.UpdateMessage() == true)
					{
						if (tutorialPanel.ClickAction() == true)
						{
							// A click on text index 2 closes the panel. It also sets stepTimer to
							// 1, which the unit screen's UnitShowLogoWait step waits on once
							// handlers run again.
							if (tutorialPanel.TextIndex == 2)
							{
								tutorialPanel.Hide(false);
								stepTimer.Set(1f);
								brTutorialStep = BRDefine.BRTutorialStep.none;
							}
							else
							{
								tutorialPanel.ShowNext();
							}
						}
					}
					return;
				case BRDefine.BRTutorialStep.finish:
					tutorialFlag = false;
					return;
				default:
					break;
			}
		}

		// Phases that only load a scene, such as Home, Pvp, Raid and SallyType, have no handler
		// and fall to default while the scene loads.
		switch (brmode)
		{
			case (int)BattleResultDef.ViewPhase.Exp:
				DoGetExpDisp();
				break;
			case (int)BattleResultDef.ViewPhase.Item:
				DoGetItem();
				break;
			case (int)BattleResultDef.ViewPhase.PointGet:
				DoGetPoint();
				break;
			case (int)BattleResultDef.ViewPhase.Spoils:
				DoGetSpoilsDisp();
				break;
			case (int)BattleResultDef.ViewPhase.Pt:
				DoGetEventPoint();
				break;
			case (int)BattleResultDef.ViewPhase.Unit:
				DoGetCharaDisp();
				break;
			case (int)BattleResultDef.ViewPhase.Comp:
				DoCompDisp();
				break;
			case (int)BattleResultDef.ViewPhase.OpenArea:
				DoOpenAreaDisp();
				break;
			case (int)BattleResultDef.ViewPhase.RaidBossApper:
				DoRaidAppearDisp();
				break;
			case (int)BattleResultDef.ViewPhase.RaidReward:
				DoRaidRewardDisp();
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Runs Exp, then Tuto only in the combat home tutorial, then WinMVP, ExpGauge, MvpString, TapX
	/// and ExpTapX. Maneuver mode can also branch into EnemyDispStart and EnemyDispEnd through the
	/// enemy button.
	/// </summary>
	private void DoGetExpDisp()
	{
		switch (brstep)
		{
			case (int)BattleResultDef.BattleResultType.Exp:
				// This step repeats until the preload finishes. It takes at least three frames,
				// one each for GetData, WaitResponce and End.
				if(UpdateResourceLoadingPhase() == false)
				{
					return;
				}
				// tutorialFlag set here later changes the unit screen, which shows the tutorial
				// panel instead of a voice, and the completion screen, which marks the tutorial
				// finished.
				if (appData.homeTutorialType == TutorialDef.HomeStartTutorial.Combat)
				{
					tutorialFlag = true;
					brstep = (int)BattleResultDef.BattleResultType.Tuto;
				}
				else
				{
					brstep = (int)BattleResultDef.BattleResultType.WinMVP;
					break;
				}
				break;
			case (int)BattleResultDef.BattleResultType.Tuto:
				if (TutoResourceLoadingPhase() == false)
				{
					return;
				}
				brstep = (int)BattleResultDef.BattleResultType.WinMVP;
				break;
			// Builds the exp window and waits TIME_MVP_APPEAR before the MVP is shown.
			case (int)BattleResultDef.BattleResultType.WinMVP:
				brstep = (int)BattleResultDef.BattleResultType.ExpGauge;
				winGetExpDisp.Init();
				winGetExpDisp.ShapeCharaUnitInfo();
				winGetExpDisp.CreateWinExpWindow();
				winGetExpDisp.CreateCharaStatObj(mainFunction.PlayerName);
				effectWaitTimer.Set(TIME_MVP_APPEAR);
				break;
			case (int)BattleResultDef.BattleResultType.ExpGauge:
				if (effectWaitTimer.IsEnd())
				{
					brstep = (int)BattleResultDef.BattleResultType.MvpString;
					winGetExpDisp.CreateMVPChara(isWin);

					// Maneuver always plays its own voice. The other modes play the MVP's voice on
					// a win and the leader's losing voice on a loss.
					switch (combatMode)
					{
						case CombatDef.CombatMode.maneuver:
							soundManager.PlayVoice(BRUnitResManager.Instance.GetManeuverCharaVoice());
							break;
						default:
						case CombatDef.CombatMode.normal:
						case CombatDef.CombatMode.pvp:
						case CombatDef.CombatMode.raid:
							if (isWin == true)
							{
								// 戦闘勝利
								soundManager.PlayVoice(BRUnitResManager.Instance.GetMVPCharaVoice());
							}
							else
							{
								// 戦闘敗北
								soundManager.PlayVoice(BRUnitResManager.Instance.GetLoseLeaderVoice());
							}
							break;
					}

					effectWaitTimer.Set(TIME_MVP_APPEAR);
				}
				break;
			case (int)BattleResultDef.BattleResultType.MvpString:
				if (effectWaitTimer.IsEnd())
				{
					brstep = (int)BattleResultDef.BattleResultType.TapX;
				}
				break;
			case (int)BattleResultDef.BattleResultType.TapX:
				// isExpGet is cleared before CreateNextBtn, so the button shows the final label
				// when no other stage follows. Maneuver also gets the enemy display button.
				if (winGetExpDisp.isEffFinish)
				{
					brstep = (int)BattleResultDef.BattleResultType.ExpTapX;
					isExpGet = false;
					CreateNextBtn();
					switch (combatMode)
					{
						case CombatDef.CombatMode.maneuver:
							CreateDispEnemyBtn();
							break;
						default:
							break;
					}
				}
				break;
			case (int)BattleResultDef.BattleResultType.ExpTapX:
				if (brstat == BATTLE_RESULT_STAT_NEXT)
				{
					soundManager.StopVoice();
					switch (combatMode)
					{
						// A lost raid skips every other stage and returns home.
						case CombatDef.CombatMode.raid:
							if (isWin == false)
							{
								brmode = (int)BattleResultDef.ViewPhase.Home;
								SwitchView(brmode);
								return;
							}
							break;
						default:
							break;
					}

					// Picks the first nonempty stage in the order rwd, cap_id, isEvPtGet, drop_id,
					// liberate.state and raidTrg. If none applies, raid goes to the raid reward
					// and every other mode goes home. For example, rwd empty and one cap_id leads
					// to Spoils. Each later stage repeats this chain from its own position onward.
					if (resultData.rwd.Count > 0)
					{
						brmode = (int)BattleResultDef.ViewPhase.Item;
						brstep = (int)BattleResultDef.BattleResultType.Item;
						SwitchView(brmode);
					}
					else if (resultData.cap_id.Count > 0)
					{
						brmode = (int)BattleResultDef.ViewPhase.Spoils;
						brstep = (int)BattleResultDef.BattleResultType.Sproils;
						SwitchView(brmode);
					}
					else if (isEvPtGet)
					{
						brmode = (int)BattleResultDef.ViewPhase.Pt;
						brstep = (int)BattleResultDef.BattleResultType.Pt;
						SwitchView(brmode);
					}
					else if (resultData.drop_id > 0)
					{
						brmode = (int)BattleResultDef.ViewPhase.Unit;
						brstep = (int)BattleResultDef.BattleResultType.Unit;
						SwitchView(brmode);
					}
					else if (resultData.liberate.state != 0)
					{
						brmode = (int)BattleResultDef.ViewPhase.Comp;
						brstep = (int)BattleResultDef.BattleResultType.Comp;
						SwitchView(brmode);
					}
					else if(resultData.raidTrg != 0)
					{
						brmode = (int)BattleResultDef.ViewPhase.RaidBossApper;
						brstep = (int)BattleResultDef.BattleResultType.RaidBossApper;
						SwitchView(brmode);
					}
					else
					{
						switch (combatMode)
						{
							case CombatDef.CombatMode.raid:
								brmode = (int)BattleResultDef.ViewPhase.RaidReward;
								brstep = (int)BattleResultDef.BattleResultType.RaidReward;
								SwitchView(brmode);
								return;
							default:
								break;
						}

						brmode = (int)BattleResultDef.ViewPhase.Home;
						SwitchView(brmode);
					}
				}
				break;
			// Reached through OnClickDispEnemy. The coroutine loads the enemy faces, shows the
			// unit window and builds a new next button. The step moves to EnemyDispEnd at once, so
			// this runs only once.
			case (int)BattleResultDef.BattleResultType.EnemyDispStart:
				StartCoroutine(WaitForLoadEnemyUnit(appData.combatResultData.enemyMember));
				brstep = (int)BattleResultDef.BattleResultType.EnemyDispEnd;
				SwitchView(brstep);
				break;
			case (int)BattleResultDef.BattleResultType.EnemyDispEnd:
				// Before going home, clears the combat mode, the suspend flag and the combat data,
				// and sets sortieid to -1.
				if (brstat == BATTLE_RESULT_STAT_NEXT)
				{
					soundManager.StopVoice();

					appData.combatMode = CombatDef.CombatMode.normal;
					appData.savedata.isCombatSuspendFlag = false;
					appData.combatGameData.Clear();
					appData.sortieStartData.sortieid = -1;

					brmode = (int)BattleResultDef.ViewPhase.Home;
					SwitchView(brmode);
					return;
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Runs Item, then WaitRewardLoad until WaitForGetReward sets CreateReward, then CreateReward
	/// and ClickRewardNextBtn.
	/// </summary>
	private void DoGetItem()
	{
		switch (brstep)
		{
			case (int)BattleResultDef.BattleResultType.Item:
				DeleteNextBtn();
				brstep = (int)BattleResultDef.BattleResultType.WaitRewardLoad;
				StartCoroutine(WaitForGetReward());
				break;
			case (int)BattleResultDef.BattleResultType.WaitRewardLoad:
				break;
			// The next button appears after TIME_COUNTER_EFF seconds, and WaitForNext sets NEXT
			// after 15 seconds without a click. CreateNextBtn resets brstat, so the timeout has to
			// be longer than the button delay or its NEXT would be wiped.
			case (int)BattleResultDef.BattleResultType.CreateReward:
				rewardWindow = Instantiate(Resources.Load<BRGetRewardItem>("Prefabs/BattleResult/GetReward"));
				rewardWindow.SetTransform(transCanvas);
				rewardWindow.SetRewards(resultData.rwd);
				brstep = (int)BattleResultDef.BattleResultType.ClickRewardNextBtn;
				StartCoroutine(WaitForCreateNextBtn(TIME_COUNTER_EFF));
				waitCorutine = StartCoroutine(WaitForNext(15f));
				isItemGet = false;
				break;
			case (int)BattleResultDef.BattleResultType.ClickRewardNextBtn:
				if (brstat == BATTLE_RESULT_STAT_NEXT)
				{
					// Stops the timeout so that it cannot set NEXT again during a later stage.
					StopCoroutine(waitCorutine);
					waitCorutine = null;
					Destroy(rewardWindow.gameObject);
					if (resultData.cap_id.Count > 0)
					{
						brmode = (int)BattleResultDef.ViewPhase.Spoils;
						brstep = (int)BattleResultDef.BattleResultType.Sproils;
						SwitchView(brmode);
					}
					else if (isEvPtGet)
					{
						brmode = (int)BattleResultDef.ViewPhase.Pt;
						brstep = (int)BattleResultDef.BattleResultType.Pt;
						SwitchView(brmode);
					}
					else if (resultData.drop_id > 0)
					{
						brmode = (int)BattleResultDef.ViewPhase.Unit;
						brstep = (int)BattleResultDef.BattleResultType.Unit;
						SwitchView(brmode);
					}
					else if (resultData.liberate.state != 0)
					{
						brmode = (int)BattleResultDef.ViewPhase.Comp;
						brstep = (int)BattleResultDef.BattleResultType.Comp;
						SwitchView(brmode);
					}
					else if(resultData.raidTrg != 0)
					{
						brmode = (int)BattleResultDef.ViewPhase.RaidBossApper;
						brstep = (int)BattleResultDef.BattleResultType.RaidBossApper;
						SwitchView(brmode);
					}
					else
					{
						switch (combatMode)
						{
							case CombatDef.CombatMode.raid:
								brmode = (int)BattleResultDef.ViewPhase.RaidReward;
								brstep = (int)BattleResultDef.BattleResultType.RaidReward;
								SwitchView(brmode);
								return;
							default:
								break;
						}

						brmode = (int)BattleResultDef.ViewPhase.Home;
						SwitchView(brmode);
					}
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// PvP steps run from PointGet to PointWinMVP. PointGet only removes any leftover button and
	/// waits for WaitForShowPVPItem to write PointWait.
	/// </summary>
	private void DoGetPoint()
	{
		switch (brstep)
		{
			case (int)BattleResultDef.BattleResultType.PointGet:
				DeleteNextBtn();
				break;
			case (int)BattleResultDef.BattleResultType.PointWait:
				brstep = (int)BattleResultDef.BattleResultType.PointGive;
				winGetPointDisp.Init();
				effectWaitTimer.Set(0.5f);
				break;
			case (int)BattleResultDef.BattleResultType.PointGive:
				if (effectWaitTimer.IsEnd())
				{
					brstep = (int)BattleResultDef.BattleResultType.PointChara;
					winGetPointDisp.CreateMVPChara();
					effectWaitTimer.Set(TIME_MVP_APPEAR);
				}
				break;
			case (int)BattleResultDef.BattleResultType.PointChara:
				if (effectWaitTimer.IsEnd())
				{
					brstep = (int)BattleResultDef.BattleResultType.PointGaugeStart;
				}
				break;
			case (int)BattleResultDef.BattleResultType.PointGaugeStart:
				winGetPointDisp.StartPointGet();
				brstep = (int)BattleResultDef.BattleResultType.PointGaugeWait;
				break;
			case (int)BattleResultDef.BattleResultType.PointGaugeWait:
				if (brstat == BATTLE_RESULT_STAT_NEXT)
				{
					brstep = (int)BattleResultDef.BattleResultType.PointClassUpStart;
				}
				break;
			// A class-up (is_up greater than 0) adds a performance of length TIME_MVP_APPEAR.
			// Otherwise the step goes straight to PointClassUpEnd.
			case (int)BattleResultDef.BattleResultType.PointClassUpStart:
				if (pvpResultData.result.is_up > 0)
				{
					brstep = (int)BattleResultDef.BattleResultType.PointClassUpWait;
					winGetPointDisp.StartClassPerform();
					effectWaitTimer.Set(TIME_MVP_APPEAR);
				}
				else
				{
					brstep = (int)BattleResultDef.BattleResultType.PointClassUpEnd;
				}
				break;
			case (int)BattleResultDef.BattleResultType.PointClassUpWait:
				if (effectWaitTimer.IsEnd())
				{
					brstep = (int)BattleResultDef.BattleResultType.PointClassUpEnd;
				}
				break;
			// Plays the victory or defeat clip from the leader voices loaded by
			// WaitForLoadItemAndLeader. isPVPPointGet is cleared before CreateNextBtn, so the
			// button gets the final label.
			case (int)BattleResultDef.BattleResultType.PointClassUpEnd:
				brstep = (int)BattleResultDef.BattleResultType.PointWinMVP;
				if (isWin == true)
				{
					soundManager.PlayVoice(leaderVoice.GetVoiceClip(VoiceDef.VoiceType._victory));
				}
				else
				{
					soundManager.PlayVoice(leaderVoice.GetVoiceClip(VoiceDef.VoiceType._defeat));
				}
				isPVPPointGet = false;
				CreateNextBtn();
				CreateDispEnemyBtn();
				break;
			case (int)BattleResultDef.BattleResultType.PointWinMVP:
				// Clears the same combat state as the other exits, then returns to the PvP scene
				// instead of home.
				if (brstat == BATTLE_RESULT_STAT_NEXT)
				{
					soundManager.StopVoice();
					appData.combatMode = CombatDef.CombatMode.normal;
					appData.savedata.isCombatSuspendFlag = false;
					appData.combatGameData.Clear();
					appData.sortieStartData.sortieid = -1;
					brmode = (int)BattleResultDef.ViewPhase.Pvp;
					SwitchView(brmode);
					return;
				}
				break;
			// The coroutine removes the point display and rebuilds the next button, which resets
			// brstat. Only then can PointWinMVP react to a fresh click.
			case (int)BattleResultDef.BattleResultType.PVPEnmDispStart:
				StartCoroutine(WaitForLoadEnemyUnit(appData.pvpResultData.enemyMember));
				brstep = (int)BattleResultDef.BattleResultType.PointWinMVP;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Shows each capture in turn. Steps run Sproils, then SpoilsChertEffWait, SpoilsNextWait and
	/// SpoilsEnd, and loop back to SpoilsChertEffWait while winGetSpoilsDisp has another capture.
	/// </summary>
	private void DoGetSpoilsDisp()
	{
		switch (brstep)
		{
			case (int)BattleResultDef.BattleResultType.Sproils:
				DeleteNextBtn();
				winGetSpoilsDisp.Init();
				brstep = (int)BattleResultDef.BattleResultType.SpoilsChertEffWait;
				winGetSpoilsDisp.CreateSpoilsChara();
				if (winGetSpoilsDisp.IsPurgation() == true)
				{
					stepTimer.Set(TIME_GET_SPOIL_CHARA_PURGATION_EFF);
				}
				else
				{
					stepTimer.Set(TIME_GET_SPOIL_CHARA_EFF);
				}
				break;
			case (int)BattleResultDef.BattleResultType.SpoilsChertEffWait:
				if (stepTimer.IsEnd())
				{
					brstep = (int)BattleResultDef.BattleResultType.SpoilsNextWait;
					stepTimer.Set(TIME_NEXT_STEP);
					if (winGetSpoilsDisp.isPlayVoice == true)
					{
						soundManager.PlayVoice(BRUnitResManager.Instance.GetCaptureCharaVoice(winGetSpoilsDisp.voiceCnt));
					}
					// isCapture takes IsExistNext() before CreateNextBtn, so only the last
					// capture's button gets the final label. For example, with two captures the
					// first button shows the plain label and the second the final one.
					isCapture = winGetSpoilsDisp.IsExistNext();
					winGetSpoilsDisp.RemoveDamageSmoke();
					CreateNextBtn();
				}
				break;
			case (int)BattleResultDef.BattleResultType.SpoilsNextWait:
				// A click or the TIME_NEXT_STEP timeout both play the exit animation, and the next
				// decision waits TIME_GET_SPOIL_FIN_EFF.
				if ((brstat == BATTLE_RESULT_STAT_NEXT) || (stepTimer.IsEnd()))
				{
					brstep = (int)BattleResultDef.BattleResultType.SpoilsEnd;
					soundManager.StopVoice();
					winGetSpoilsDisp.PlayEffOutAnime();
					effectWaitTimer.Set(TIME_GET_SPOIL_FIN_EFF);
				}
				break;
			case (int)BattleResultDef.BattleResultType.SpoilsEnd:
				if (effectWaitTimer.IsEnd())
				{
					// The next capture replaces the current one on the same window, with the
					// effect length chosen again by IsPurgation.
					if (winGetSpoilsDisp.IsExistNext() == true)
					{
						brstep = (int)BattleResultDef.BattleResultType.SpoilsChertEffWait;
						DeleteNextBtn();
						winGetSpoilsDisp.DeleteSpoilsChara();
						winGetSpoilsDisp.CreateSpoilsChara();
						if (winGetSpoilsDisp.IsPurgation() == true)
						{
							stepTimer.Set(TIME_GET_SPOIL_CHARA_PURGATION_EFF);
						}
						else
						{
							stepTimer.Set(TIME_GET_SPOIL_CHARA_EFF);
						}
					}
					else if (isEvPtGet)
					{
						brmode = (int)BattleResultDef.ViewPhase.Pt;
						brstep = (int)BattleResultDef.BattleResultType.Pt;
						SwitchView(brmode);
					}
					else if (resultData.drop_id > 0)
					{
						brmode = (int)BattleResultDef.ViewPhase.Unit;
						brstep = (int)BattleResultDef.BattleResultType.Unit;
						SwitchView(brmode);
					}
					else if (resultData.liberate.state != 0)
					{
						brmode = (int)BattleResultDef.ViewPhase.Comp;
						brstep = (int)BattleResultDef.BattleResultType.Comp;
						SwitchView(brmode);
					}
					else if(resultData.raidTrg != 0)
					{
						brmode = (int)BattleResultDef.ViewPhase.RaidBossApper;
						brstep = (int)BattleResultDef.BattleResultType.RaidBossApper;
						SwitchView(brmode);
					}
					else
					{
						switch (combatMode)
						{
							case CombatDef.CombatMode.raid:
								brmode = (int)BattleResultDef.ViewPhase.RaidReward;
								brstep = (int)BattleResultDef.BattleResultType.RaidReward;
								SwitchView(brmode);
								return;
							default:
								break;
						}

						brmode = (int)BattleResultDef.ViewPhase.Home;
						SwitchView(brmode);
					}
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Shows one popup. Its character image is taken from a random enemy member, since Random.Range
	/// with ints excludes the upper bound. For example, three enemies give an index from 0 to 2.
	/// </summary>
	private void DoGetEventPoint()
	{
		switch (brstep)
		{
			case (int)BattleResultDef.BattleResultType.Pt:
				DeleteNextBtn();
				int charaRandData = UnityEngine.Random.Range(0, resultData.enemyMember.Count);
				resultData.pt.charaCid = resultData.enemyMember[charaRandData].imgID;
				pointGetPopup = BREventPointGet.CreatePopup(transCanvas, resultData.pt);
				// The popup calls CreateNextBtn itself through this callback, so this class does
				// not create the button here.
				pointGetPopup.CallbackCreateNextBtn(this.CreateNextBtn);
				isEvPtGet = false;
				brstep = (int)BattleResultDef.BattleResultType.PtClickNext;
				break;
			case (int)BattleResultDef.BattleResultType.PtClickNext:
				if (brstat == BATTLE_RESULT_STAT_NEXT)
				{
					// Hides the popup and then destroys it, before continuing with drop_id,
					// liberate.state, raidTrg, or the end.
					pointGetPopup.CashGameObject.SetActive(false);
					Destroy(pointGetPopup.CashGameObject);
					if (resultData.drop_id > 0)
					{
						brmode = (int)BattleResultDef.ViewPhase.Unit;
						brstep = (int)BattleResultDef.BattleResultType.Unit;
						SwitchView(brmode);
					}
					else if (resultData.liberate.state != 0)
					{
						brmode = (int)BattleResultDef.ViewPhase.Comp;
						brstep = (int)BattleResultDef.BattleResultType.Comp;
						SwitchView(brmode);
					}
					else if(resultData.raidTrg != 0)
					{
						brmode = (int)BattleResultDef.ViewPhase.RaidBossApper;
						brstep = (int)BattleResultDef.BattleResultType.RaidBossApper;
						SwitchView(brmode);
					}
					else
					{
						switch (combatMode)
						{
							case CombatDef.CombatMode.raid:
								brmode = (int)BattleResultDef.ViewPhase.RaidReward;
								brstep = (int)BattleResultDef.BattleResultType.RaidReward;
								SwitchView(brmode);
								return;
							default:
								break;
						}

						brmode = (int)BattleResultDef.ViewPhase.Home;
						SwitchView(brmode);
					}
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Runs Unit, then UnitCharaWait for 1, UnitShowLogo with the jingle for 3, UnitShowLogoWait
	/// and UnitNextWait. Invoke hides the top bar after the same 1-unit delay that the first wait
	/// uses.
	/// </summary>
	private void DoGetCharaDisp()
	{
		switch (brstep)
		{
			case (int)BattleResultDef.BattleResultType.Unit:
				DeleteNextBtn();
				brstep = (int)BattleResultDef.BattleResultType.UnitCharaWait;
				winGetCharaDisp.CreateObtainChara();
				stepTimer.Set(TIME_GET_NEW_CHARA_VOICE_WAIT);
				Invoke("InvisibleBarTop", TIME_GET_NEW_CHARA_VOICE_WAIT);
				break;
			case (int)BattleResultDef.BattleResultType.UnitCharaWait:
				if (stepTimer.IsEnd())
				{
					brstep = (int)BattleResultDef.BattleResultType.UnitShowLogo;
					stepTimer.Set(TIME_GET_NEW_CHARA_JINGLE_WAIT);
					SingletonMonoBehaviour<SoundManager>.Instance.PlayJingle(GenAudioRes.JingleClip.GetBaseGirl);
				}
				break;
			case (int)BattleResultDef.BattleResultType.UnitShowLogo:
				if (stepTimer.IsEnd())
				{
					brstep = (int)BattleResultDef.BattleResultType.UnitShowLogoWait;
					// In the tutorial, stepTimer is not reset here. Update returns early while
					// brTutorialStep is getUnit, and when the panel closes it sets stepTimer to 1,
					// so UnitShowLogoWait continues one unit later.
					if (tutorialFlag == false)
					{
						stepTimer.Set(TIME_GET_NEW_CHARA_VOICE_WAIT);
						soundManager.PlayVoice(BRUnitResManager.Instance.GetCharaVoice());
					}
					else
					{
						SetTutorialPanel();
						tutorialPanel.ShowAndInit(TutorialDef.Section.BattleResult, _BRUnitResManager.GetTutorialSprite());
						brTutorialStep = BRDefine.BRTutorialStep.getUnit;
					}
				}
				break;
			case (int)BattleResultDef.BattleResultType.UnitShowLogoWait:
				if (stepTimer.IsEnd())
				{
					brstep = (int)BattleResultDef.BattleResultType.UnitNextWait;
					isUnitGet = false;
					CreateNextBtn();
					stepTimer.Set(CharaVoiceNextStep);
				}
				break;
			// Auto-advances after CharaVoiceNextStep if no click comes. The obtained character is
			// removed before the next stage starts.
			case (int)BattleResultDef.BattleResultType.UnitNextWait:
				if ((brstat == BATTLE_RESULT_STAT_NEXT) || (stepTimer.IsEnd()))
				{
					soundManager.StopVoice();
					winGetCharaDisp.DeleteObtainChara();
					if (resultData.liberate.state != 0)
					{
						brmode = (int)BattleResultDef.ViewPhase.Comp;
						brstep = (int)BattleResultDef.BattleResultType.Comp;
						SwitchView(brmode);
					}
					else if(resultData.raidTrg != 0)
					{
						brmode = (int)BattleResultDef.ViewPhase.RaidBossApper;
						brstep = (int)BattleResultDef.BattleResultType.RaidBossApper;
						SwitchView(brmode);
					}
					else
					{
						switch (combatMode)
						{
							case CombatDef.CombatMode.raid:
								brmode = (int)BattleResultDef.ViewPhase.RaidReward;
								brstep = (int)BattleResultDef.BattleResultType.RaidReward;
								SwitchView(brmode);
								return;
							default:
								break;
						}

						brmode = (int)BattleResultDef.ViewPhase.Home;
						SwitchView(brmode);
					}
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// liberate.state 3 runs Comp, then CompCseff, CounterCseff, C_CompNextWait and
	/// C_CompNextEffWait. Any other nonzero state runs Comp, then CompCseff, CompNextWait and
	/// CompNextEffWait, and can continue into OpenArea.
	/// </summary>
	private void DoCompDisp()
	{
		switch (brstep)
		{
			case (int)BattleResultDef.BattleResultType.Comp:
				DeleteNextBtn();
				brstep = (int)BattleResultDef.BattleResultType.CompCseff;
				winCompliteDisp.CreateOpenMapChipEffect();
				winCompliteDisp.DispClearAreaName();
				if (resultData.liberate.state == 3)
				{
					effectWaitTimer.Set(TIME_COUNTER_READY_EFF);
				}
				else
				{
					effectWaitTimer.Set(TIME_COMPLETE_EFF);
				}
				SetBarTopVisible(true);
				break;
			case (int)BattleResultDef.BattleResultType.CompCseff:
				if (effectWaitTimer.IsEnd())
				{
					if (resultData.liberate.state == 3)
					{
						brstep = (int)BattleResultDef.BattleResultType.CounterCseff;
						winCompliteDisp.PlayCounterEffInAnime();
						effectWaitTimer.Set(TIME_COUNTER_EFF);
						// An analytics view event is sent only when the counter path starts.
						UAEventSender.SendViewCallEvent("BRCounter");
					}
					else
					{
						brstep = (int)BattleResultDef.BattleResultType.CompNextWait;
						stepTimer.Set(TIME_NEXT_STEP);
						isMissionComp = false;
						CreateNextBtn();
					}
				}
				break;
			case (int)BattleResultDef.BattleResultType.CompNextWait:
				if ((brstat == BATTLE_RESULT_STAT_NEXT) || (stepTimer.IsEnd()))
				{
					brstep = (int)BattleResultDef.BattleResultType.CompNextEffWait;
					winCompliteDisp.PlayEffOutAnime();
					// In the tutorial this marks finish. The next Update then clears tutorialFlag
					// and skips that frame.
					if (tutorialFlag == true)
					{
						brTutorialStep = BRDefine.BRTutorialStep.finish;
					}
					effectWaitTimer.Set(TIME_COMPLETE_FIN_EFF);
				}
				break;
			case (int)BattleResultDef.BattleResultType.CompNextEffWait:
				if (effectWaitTimer.IsEnd())
				{
					// A pref_id of 0 means no area opens, so the flow goes on to the raid boss,
					// the raid reward or home. Any other value opens the area window with its
					// effect.
					if (resultData.liberate.pref_id == 0)
					{
						if(resultData.raidTrg != 0)
						{
							brmode = (int)BattleResultDef.ViewPhase.RaidBossApper;
							brstep = (int)BattleResultDef.BattleResultType.RaidBossApper;
							SwitchView(brmode);
						}
						else
						{
							switch (combatMode)
							{
								case CombatDef.CombatMode.raid:
									brmode = (int)BattleResultDef.ViewPhase.RaidReward;
									brstep = (int)BattleResultDef.BattleResultType.RaidReward;
									SwitchView(brmode);
									return;
								default:
									break;
							}

							brmode = (int)BattleResultDef.ViewPhase.Home;
							SwitchView(brmode);
						}
					}
					else
					{
						brmode = (int)BattleResultDef.ViewPhase.OpenArea;
						brstep = (int)BattleResultDef.BattleResultType.OpenAreaStart;
						winOpenAreaDisp.CreateOpenAreaEffect();
						SwitchView(brmode);
					}
				}
				break;
			case (int)BattleResultDef.BattleResultType.CounterCseff:
				if (effectWaitTimer.IsEnd())
				{
					brstep = (int)BattleResultDef.BattleResultType.C_CompNextWait;
					stepTimer.Set(TIME_NEXT_STEP);
					isMissionComp = false;
					CreateNextBtn();
					soundManager.StopVoice();
					// Stops any voice still playing and plays the voiceList entry at
					// BRResDefine.BR_OPERATOR_VOICE_DEFENSE_WAR.
					soundManager.PlayVoice(voiceList[BRResDefine.BR_OPERATOR_VOICE_DEFENSE_WAR]);
				}
				break;
			case (int)BattleResultDef.BattleResultType.C_CompNextWait:
				if ((brstat == BATTLE_RESULT_STAT_NEXT) || (stepTimer.IsEnd()))
				{
					brstep = (int)BattleResultDef.BattleResultType.C_CompNextEffWait;
					winCompliteDisp.PlayCounterEffOutAnime();
					effectWaitTimer.Set(TIME_COUNTER_FIN_EFF);
				}
				break;
			case (int)BattleResultDef.BattleResultType.C_CompNextEffWait:
				if (effectWaitTimer.IsEnd())
				{
					if (resultData.raidTrg == 0)
					{
						switch (combatMode)
						{
							case CombatDef.CombatMode.raid:
								brmode = (int)BattleResultDef.ViewPhase.RaidReward;
								brstep = (int)BattleResultDef.BattleResultType.RaidReward;
								SwitchView(brmode);
								return;
							default:
								break;
						}

						brmode = (int)BattleResultDef.ViewPhase.Home;
						SwitchView(brmode);
					}
					else
					{
						brmode = (int)BattleResultDef.ViewPhase.RaidBossApper;
						brstep = (int)BattleResultDef.BattleResultType.RaidBossApper;
					}
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Runs OpenAreaStart, then OpenAreaEffWait, OpenAreaNextWait and OpenAreaNextEffWait, with the
	/// same click-or-timeout rule as the other stages.
	/// </summary>
	private void DoOpenAreaDisp()
	{
		switch (brstep)
		{
			case (int)BattleResultDef.BattleResultType.OpenAreaStart:
				DeleteNextBtn();
				brstep = (int)BattleResultDef.BattleResultType.OpenAreaEffWait;
				winOpenAreaDisp.DispOpenAreaName();
				effectWaitTimer.Set(TIME_OPEN_AREA_EFF);
				break;
			case (int)BattleResultDef.BattleResultType.OpenAreaEffWait:
				if (effectWaitTimer.IsEnd())
				{
					brstep = (int)BattleResultDef.BattleResultType.OpenAreaNextWait;
					stepTimer.Set(TIME_NEXT_STEP);
					isAreaRelease = false;
					CreateNextBtn();
					soundManager.StopVoice();
				}
				break;
			case (int)BattleResultDef.BattleResultType.OpenAreaNextWait:
				if ((brstat == BATTLE_RESULT_STAT_NEXT) || (stepTimer.IsEnd()))
				{
					brstep = (int)BattleResultDef.BattleResultType.OpenAreaNextEffWait;
					winOpenAreaDisp.PlayEffOutAnime();
					effectWaitTimer.Set(TIME_OPEN_AREA_FIN_EFF);
				}
				break;
			case (int)BattleResultDef.BattleResultType.OpenAreaNextEffWait:
				if (effectWaitTimer.IsEnd())
				{
					soundManager.StopVoice();
					// A raidTrg of 0 ends with the raid reward in raid mode or home otherwise. Any
					// other value goes to the raid boss stage.
					if (resultData.raidTrg == 0)
					{
						switch (combatMode)
						{
							case CombatDef.CombatMode.raid:
								brmode = (int)BattleResultDef.ViewPhase.RaidReward;
								brstep = (int)BattleResultDef.BattleResultType.RaidReward;
								SwitchView(brmode);
								return;
							default:
								break;
						}

						brmode = (int)BattleResultDef.ViewPhase.Home;
						SwitchView(brmode);
					}
					else
					{
						brmode = (int)BattleResultDef.ViewPhase.RaidBossApper;
						brstep = (int)BattleResultDef.BattleResultType.RaidBossApper;
						SwitchView(brmode);
					}
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// A raid.state of 1 builds the boss appearance window, and any other value builds the vanish
	/// window with the boss sprite. Data is passed one frame later, in RaidBossAppard. The phase
	/// then idles in RaidBossClick until SelectNextAct chooses where to go.
	/// </summary>
	private void DoRaidAppearDisp()
	{
		switch (brstep)
		{
			case (int)BattleResultDef.BattleResultType.RaidBossApper:
				DeleteNextBtn();
				SetBarTopVisible(true);
				if (resultData.raid.state == 1)
				{
					raidBossApper = Instantiate(Resources.Load<BRRaidApper>("Prefabs/BattleResult/Raid/RaidBossAppea"));
					raidBossApper.SetTransform(transCanvas);
				}
				else
				{
					raidBossVanish = Instantiate(Resources.Load<BRRaidBossVanish>("Prefabs/BattleResult/Raid/RaidBossVanish"));
					raidBossVanish.SetTransform(transCanvas);
					raidBossVanish.SetData(_BRUnitResManager.GetApperBossSprite());

				}
				brstep = (int)BattleResultDef.BattleResultType.RaidBossAppard;
				break;
			case (int)BattleResultDef.BattleResultType.RaidBossAppard:

				if (resultData.raid.state == 1)
				{
					raidBossApper.SetData(resultData.raid.name, _BRUnitResManager.GetApperBossSprite());
				}
				else
				{
					raidBossVanish.PlayPerformance();
				}
				brstep = (int)BattleResultDef.BattleResultType.RaidBossClick;
				isRaidBossAppear = false;
				break;
			case (int)BattleResultDef.BattleResultType.RaidBossClick:
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Maps the chosen action to a scene. Any action not listed goes home.
	/// </summary>
	public void SelectNextAct(BRDefine.SelectesAction act)
	{
		switch (act)
		{
			case BRDefine.SelectesAction.RaidBattle:
				brmode = (int)BattleResultDef.ViewPhase.Raid;
				SwitchView(brmode);
				return;
			case BRDefine.SelectesAction.Home:
				brmode = (int)BattleResultDef.ViewPhase.Home;
				SwitchView(brmode);
				return;
			case BRDefine.SelectesAction.Sally:
				brmode = (int)BattleResultDef.ViewPhase.SallyType;
				SwitchView(brmode);
				return;
			default:
				brmode = (int)BattleResultDef.ViewPhase.Home;
				SwitchView(brmode);
				return;
		}
	}

	/// <summary>
	/// Builds the raid reward window once from raidResultData, then idles in RaidRewardClick until
	/// OnClickCloseRaidRwd runs.
	/// </summary>
	private void DoRaidRewardDisp()
	{
		switch (brstep)
		{
			case (int)BattleResultDef.BattleResultType.RaidReward:
				DeleteNextBtn();
				SetBarTopVisible(true);
				brstep = (int)BattleResultDef.BattleResultType.RaidRewardClick;
				raidRewardDisp = Instantiate(Resources.Load<BRRaidReward>("Prefabs/BattleResult/Raid/RaidReward"));
				raidRewardDisp.SetTransform(transCanvas);
				raidRewardDisp.SetData(raidResultData.raid, raidResultData.isWin);
				isRaidRewardGet = false;
				break;
			case (int)BattleResultDef.BattleResultType.RaidRewardClick:
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Unlike the other exits, this checks sortieStartData for null, clears the combat data's
	/// sortieid too, and returns to the raid scene.
	/// </summary>
	public void OnClickCloseRaidRwd()
	{
		soundManager.StopVoice();
		appData.combatMode = CombatDef.CombatMode.normal;
		appData.savedata.isCombatSuspendFlag = false;
		appData.combatGameData.Clear();
		if (appData.sortieStartData != null)
		{
			appData.sortieStartData.sortieid = -1;
		}
		appData.combatGameData.sortieid = -1;
		brmode = (int)BattleResultDef.ViewPhase.Raid;
		SwitchView(brmode);
	}

	/// <summary>
	/// Takes the last member whose mvp is greater than 0, and index 0 if none is. For example, mvp
	/// values [0, 1, 1] give index 2. PvP always uses 0. It runs after the sort, so the index
	/// matches the sorted list.
	/// </summary>
	private void SetMVPCharaIndex()
	{
		mvpCharaIdx = 0;
		switch (combatMode)
		{
			case CombatDef.CombatMode.pvp:
				mvpCharaIdx = 0;
				break;
			case CombatDef.CombatMode.raid:
				for (int i = 0; i < raidResultData.member.Count; i++)
				{
					if (raidResultData.member[i].mvp > 0)
					{
						mvpCharaIdx = i;
					}
				}
				break;
			default:
				for (int i = 0; i < resultData.member.Count; i++)
				{
					if (resultData.member[i].mvp > 0)
					{
						mvpCharaIdx = i;
					}
				}
				break;
		}
	}

	/// <summary>
	/// Loads the result tutorial prefab under the global UI root and resets its local scale and
	/// position.
	/// </summary>
	private void SetTutorialPanel()
	{
		tutorialPanel = Instantiate(Resources.Load<TutorialBase>("Prefabs/Tutorial/ResultTutorial"));
		tutorialPanel.transform.SetParent(GlobalBox.Instance.GlobalCanvasUIRoot);
		tutorialPanel.transform.localScale = Vector3.one;
		tutorialPanel.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Replaces any current button and places it at (510, -280). On the last stage, maneuver, PvP
	/// and raid get one final label and other modes another. Those other modes also get a re-sortie
	/// button, except in the tutorial, when is_adv is nonzero, or in OpenArea. Spoils and Unit
	/// raise the buttons to y = -20. Resetting brstat stops a click from the previous step from
	/// advancing the new one.
	/// </summary>
	public void CreateNextBtn()
	{
		DeleteNextBtn();

		btnNext = Instantiate(Resources.Load<UGUIMenuButton>("Prefabs/Common/GUI/Button"));
		btnNext.onClick = new UGUIMenuButton.OnClickEvent(OnClickNextBtn);
		btnNext.CashTransform.SetParent(transCanvas);
		btnNext.CashTransform.localScale = Vector3.one;
		btnNext.CashTransform.localPosition = new Vector3(510f, -280f, 0f);
		btnNext.Label.text = "次へ";

		if (CheckDoStep())
		{
			switch (combatMode)
			{
				case CombatDef.CombatMode.maneuver:
				case CombatDef.CombatMode.pvp:
				case CombatDef.CombatMode.raid:
					btnNext.Label.text = "帰還";
					break;
				default:
					btnNext.Label.text = "帰投";
					if (tutorialFlag == true)
					{
						break;
					}

					if (resultData.is_adv != 0)
					{
						break;
					}

					if (brmode == (int)BattleResultDef.ViewPhase.OpenArea)
					{
						break;
					}

					UGUIMenuButton enemyDispBtn = Instantiate(Resources.Load<UGUIMenuButton>("Prefabs/Common/GUI/Button"));
					enemyDispBtn.onClick = new UGUIMenuButton.OnClickEvent(OnClickSallyBtn);
					enemyDispBtn.CashTransform.SetParent(transCanvas);
					enemyDispBtn.CashTransform.localScale = Vector3.one;
					enemyDispBtn.CashTransform.localPosition = new Vector3(260f, -280f, 0f);
					enemyDispBtn.ButtonImage.sprite = Resources.Load<Sprite>("Images/ManeuverView/Btn/ensyu_enemy_select_btn");
					enemyDispBtn.OverlaySprite.sprite = enemyDispBtn.ButtonImage.sprite;
					enemyDispBtn.Label.text = "再出撃";

					if ((brmode == (int)BattleResultDef.ViewPhase.Spoils) || (brmode == (int)BattleResultDef.ViewPhase.Unit))
					{
						enemyDispBtn.CashTransform.localPosition = new Vector3(260f, -20f, 0f);
					}
					break;
			}
		}

		if ((brmode == (int)BattleResultDef.ViewPhase.Spoils) || (brmode == (int)BattleResultDef.ViewPhase.Unit))
		{
			btnNext.CashTransform.localPosition = new Vector3(510f, -20f, 0f);
		}

		brstat = BATTLE_RESULT_STAT_NONE;
	}

	/// <summary>
	/// This button is not removed by DeleteNextBtn. Its own click handler destroys it.
	/// </summary>
	private void CreateDispEnemyBtn()
	{
		btnDisp = Instantiate(Resources.Load<UGUIMenuButton>("Prefabs/Common/GUI/Button"));
		btnDisp.onClick = new UGUIMenuButton.OnClickEvent(OnClickDispEnemy);
		btnDisp.CashTransform.SetParent(transCanvas);
		btnDisp.CashTransform.localScale = Vector3.one;
		btnDisp.CashTransform.localPosition = new Vector3(305f, -280f, 0f);
		btnDisp.Label.text = "相手戦力";
	}

	/// <summary>
	/// Destroys the button so that the enemy window can be requested only once.
	/// </summary>
	private void OnClickDispEnemy(ClickableObj sender)
	{
		brstep = (int)BattleResultDef.BattleResultType.EnemyDispStart;
		Destroy(btnDisp.gameObject);
	}

	/// <summary>
	/// The step handler reads brstat on its next Update, so the click does not advance the flow
	/// until then.
	/// </summary>
	private void OnClickNextBtn(ClickableObj sender)
	{
		(sender as UGUIMenuButton).Prepare();

		brstat = BATTLE_RESULT_STAT_NEXT;
	}

	/// <summary>
	/// Captures the screen before loading the area select scene.
	/// </summary>
	private void OnClickSallyBtn(ClickableObj sender)
	{
		sceneLoader.CaptureScreen();
		SwitchView((int)BattleResultDef.ViewPhase.SallyType);
	}

	/// <summary>
	/// brstat is reset only when a button existed. With no button, a NEXT set by WaitForNext stays
	/// in place.
	/// </summary>
	public void DeleteNextBtn()
	{
		if (btnNext != null)
		{
			Destroy(btnNext.gameObject);

			btnNext = null;

			brstat = BATTLE_RESULT_STAT_NONE;
		}
	}

	private IEnumerator WaitForCreateNextBtn(float time)
	{
		yield return new WaitForSeconds(time);

		CreateNextBtn();
	}

	/// <summary>
	/// Sets NEXT after the given seconds even if no click comes. It is started for the reward
	/// window.
	/// </summary>
	private IEnumerator WaitForNext(float time)
	{
		yield return new WaitForSeconds(time);

		brstat = BATTLE_RESULT_STAT_NEXT;
	}

	/// <summary>
	/// Takes no parameters so that Invoke can call it by name.
	/// </summary>
	public void InvisibleBarTop()
	{
		SetBarTopVisible(false);
	}

	public void SetBarTopVisible(bool isVisible)
	{
		if (commonUIObj != null)
		{
			commonUIObj.SetActive(isVisible);
		}
	}

	/// <summary>
	/// Scene phases load their scene with 0.1 as the switch argument. All of them except SallyType
	/// clear the area selection data. Any other value opens the one matching window and closes the
	/// other four, so phases without a window, such as Item or Pt, close all five.
	/// </summary>
	private void SwitchView(int changeView)
	{
		switch (changeView)
		{
			case (int)BattleResultDef.ViewPhase.Home:
				sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.Default, 0.1f);
				SingletonMonoBehaviour<AreaSelectData>.Instance.ClearAreaData();
				break;
			case (int)BattleResultDef.ViewPhase.Pvp:
				sceneLoader.LoadNextScene("PVPView", SceneLoader.SwitchType.Default, 0.1f);
				mainFunction.BtnChange(MainFunction.MenuId.MenuPVP);
				mainFunction.DispMenuList();
				SingletonMonoBehaviour<AreaSelectData>.Instance.ClearAreaData();
				break;
			case (int)BattleResultDef.ViewPhase.Raid:
				mainFunction.BtnChange(MainFunction.MenuId.MenuRaid);
				sceneLoader.LoadNextScene("RaidView", SceneLoader.SwitchType.Default, 0.1f);
				mainFunction.DispMenuList();
				SingletonMonoBehaviour<AreaSelectData>.Instance.ClearAreaData();
				break;
			case (int)BattleResultDef.ViewPhase.SallyType:
				mainFunction.BtnChange(MainFunction.MenuId.MenuAreaSelect);
				sceneLoader.LoadNextScene("AreaSelectView", SceneLoader.SwitchType.Default, 0.1f);
				mainFunction.DispMenuList();
				mainFunction.DispPlayerInfo();
				break;
			default:
				// Spoils, Unit and OpenArea also send an analytics view event each time they open.
				if (changeView == (int)BattleResultDef.ViewPhase.Exp)
				{
					winGetExpDisp.Open();
				}
				else
				{
					winGetExpDisp.Close();
				}
				if (changeView == (int)BattleResultDef.ViewPhase.Spoils)
				{
					winGetSpoilsDisp.Open();
					UAEventSender.SendViewCallEvent("BRGetSpoils");
				}
				else
				{
					winGetSpoilsDisp.Close();
				}
				if (changeView == (int)BattleResultDef.ViewPhase.Unit)
				{
					winGetCharaDisp.Open();
					UAEventSender.SendViewCallEvent("BRGetChara");
				}
				else
				{
					winGetCharaDisp.Close();
				}
				if (changeView == (int)BattleResultDef.ViewPhase.Comp)
				{
					winCompliteDisp.Open();
				}
				else
				{
					winCompliteDisp.Close();
				}
				if (changeView == (int)BattleResultDef.ViewPhase.OpenArea)
				{
					winOpenAreaDisp.Open();
					UAEventSender.SendViewCallEvent("BROpenArea");
				}
				else
				{
					winOpenAreaDisp.Close();
				}
				break;
		}
	}

	public void PlaySE(int type)
	{
		soundManager.PlaySE(seList[type]);
	}

	/// <summary>
	/// Returns true once, on the frame after the mode's preload reports finished. It then resets to
	/// GetData so that a later call would start a new preload.
	/// </summary>
	private bool UpdateResourceLoadingPhase()
	{
		switch (resourceLoadStep)
		{
			case ResourceLoadStep.GetData:
				switch (combatMode)
				{
					case CombatDef.CombatMode.pvp:
						_BRUnitResManager.StartPreLoadPVPAssetBundles();
						break;
					case CombatDef.CombatMode.raid:
						_BRUnitResManager.StartPreLoadRaidAssetBundles();
						break;
					default:
						_BRUnitResManager.StartPreloadAssetBundles();
						break;
				}
				ShowLoadCircle();
				resourceLoadStep = ResourceLoadStep.WaitResponce;
				break;
			case ResourceLoadStep.WaitResponce:
				switch (combatMode)
				{
					case CombatDef.CombatMode.pvp:
						if (_BRUnitResManager.IsPreLoadPVPFinished())
						{
							resourceLoadStep = ResourceLoadStep.End;
						}
						break;
					case CombatDef.CombatMode.raid:
						if (_BRUnitResManager.IsPreLoadRaidFinished())
						{
							resourceLoadStep = ResourceLoadStep.End;
						}
						break;
					default:
						if (_BRUnitResManager.IsPreloadFinished())
						{
							resourceLoadStep = ResourceLoadStep.End;
						}
						break;
				}
				break;
			case ResourceLoadStep.End:
				resourceLoadStep = ResourceLoadStep.GetData;
				HideLoadCircle();
				return true;
		}
		return false;
	}

	/// <summary>
	/// The same cycle as UpdateResourceLoadingPhase, but it loads only the tutorial bundle and
	/// starts the spinner before the load.
	/// </summary>
	private bool TutoResourceLoadingPhase()
	{
		switch (tutoLoadStep)
		{
			case ResourceLoadStep.GetData:
				ShowLoadCircle();
				_BRUnitResManager.LoadBundleTutorial();
				tutoLoadStep = ResourceLoadStep.WaitResponce;
				break;
			case ResourceLoadStep.WaitResponce:
				if (_BRUnitResManager.IsTutorialLoadFinished())
				{
					tutoLoadStep = ResourceLoadStep.End;
				}
				break;
			case ResourceLoadStep.End:
				tutoLoadStep = ResourceLoadStep.GetData;
				HideLoadCircle();
				return true;
		}
		return false;
	}

	public void ShowLoadCircle()
	{
		loadPanel.ShowUp(0f);
	}

	public void HideLoadCircle()
	{
		loadPanel.Hide(0f);
	}

	/// <summary>
	/// Takes the result for the current mode from appData and sorts its member list in place by idx
	/// with an exchange sort. For example, idx values [2, 0, 1] become [0, 1, 2]. It then sets the
	/// MVP index, which depends on that order.
	/// </summary>
	public void GetBattleResultData()
	{
		switch (combatMode)
		{
			case CombatDef.CombatMode.pvp:
				// The new object is replaced on the next line by appData's result, so what the
				// flow reads is appData's own data.
				pvpResultData = new ResPVPResult();
				pvpResultData = appData.pvpResultData;
				resultData = new ResCombatResult();

				// PvP結果を通常の戦闘結果の構造体に詰める。
				resultData.combatMode = CombatDef.CombatMode.pvp;
				isWin = pvpResultData.isWin;

				for (int i = 0; i < pvpResultData.member.Count - 1; i++)
				{
					for (int j = i + 1; j < pvpResultData.member.Count; j++)
					{
						if (pvpResultData.member[i].idx > pvpResultData.member[j].idx)
						{
							Member memTemp = pvpResultData.member[i];
							pvpResultData.member[i] = pvpResultData.member[j];
							pvpResultData.member[j] = memTemp;
						}
					}
				}

				break;
			case CombatDef.CombatMode.raid:
				raidResultData = new ResRaidResult();
				raidResultData = appData.raidResultData;
				isWin = raidResultData.isWin;

				for (int i = 0; i < raidResultData.member.Count - 1; i++)
				{
					for (int j = i + 1; j < raidResultData.member.Count; j++)
					{
						if (raidResultData.member[i].idx > raidResultData.member[j].idx)
						{
							Member memTemp = raidResultData.member[i];
							raidResultData.member[i] = raidResultData.member[j];
							raidResultData.member[j] = memTemp;
						}
					}
				}
				resultData = GetConvertRaidToResultData(raidResultData);
				break;
			default:
				resultData = new ResCombatResult();
				resultData = appData.combatResultData;
				isWin = resultData.isWin;
				for (int i = 0; i < resultData.member.Count - 1; i++)
				{
					for (int j = i + 1; j < resultData.member.Count; j++)
					{
						if (resultData.member[i].idx > resultData.member[j].idx)
						{
							Member memTemp = resultData.member[i];
							resultData.member[i] = resultData.member[j];
							resultData.member[j] = memTemp;
						}
					}
				}
				break;
		}
		SetMVPCharaIndex();
	}

	/// <summary>
	/// Carries over the fields that raid shares with a normal result, including cap_id. The reward
	/// list is left empty, drop_id 0, liberate.state 0 and raid.state 0, so the shared branching
	/// skips items, unit drops and completion.
	/// </summary>
	private ResCombatResult GetConvertRaidToResultData(ResRaidResult res)
	{
		var resultData = new ResCombatResult();

		resultData.cap_id = res.cap_id;
		resultData.closeReason = res.closeReason;
		resultData.combatMode = res.combatMode;
		resultData.member = res.member;
		resultData.player = res.player;
		resultData.win_exp = res.win_exp;
		resultData.isWin = res.isWin;

		resultData.rwd = new List<RewardItem>();

		resultData.drop_id = 0;

		var lib = new Liberate();
		lib.state = 0;
		resultData.liberate = lib;

		var raid = new ReidBossApper();
		raid.state = 0;
		resultData.raid = raid;
		return resultData;
	}

	/// <summary>
	/// The key must already be cached by WaitForRewardItem. A missing key throws
	/// KeyNotFoundException.
	/// </summary>
	public Sprite GetIconSprite(RewardItem targetItemInfo)
	{
		return dictItemIcons[targetItemInfo.GetKey()].sprite;
	}

	/// <summary>
	/// Removes the next button and, in PvP, the point display. It then waits for the enemy faces,
	/// builds the unit window and creates a new next button, which resets brstat.
	/// </summary>
	private IEnumerator WaitForLoadEnemyUnit(List<Member> mem)
	{
		DeleteNextBtn();
		ShowLoadCircle();
		if (combatMode == CombatDef.CombatMode.pvp)
		{
			winGetPointDisp.DestoroyPointDisp();
		}
		yield return WaitForLoadChara(mem);
		CreateUnitDispWindow();
		HideLoadCircle();
		CreateNextBtn();
	}

	/// <summary>
	/// Reads appData.combatMode rather than the field. Every face comes from GetFace, so
	/// WaitForLoadChara must have filled the cache for each enemy imgID. Only PvP sets the unit
	/// name.
	/// </summary>
	private void CreateUnitDispWindow()
	{
		UnitDispWindow unitDispWindow = Instantiate(Resources.Load<UnitDispWindow>("Prefabs/BattleResult/UnitDispWindow"));
		unitDispWindow.SetTransform(transCanvas);
		List<Sprite> faceSprites = new List<Sprite>();
		switch (appData.combatMode)
		{
			case CombatDef.CombatMode.pvp:
				for (int i = 0; i < appData.pvpResultData.enemyMember.Count; i++)
				{
					faceSprites.Add(GetFace(appData.pvpResultData.enemyMember[i].imgID, UnitDef.UnitState.None));
				}
				unitDispWindow.UnitRow.SetPlayerName(appData.pvpResultData.EnemyPlayerName);
				unitDispWindow.UnitRow.SetPlayerLV(appData.pvpResultData.EnemYPlayerLv);
				unitDispWindow.UnitRow.SetPlayerTitle(appData.pvpResultData.EnemyPlaeyerTitle);
				unitDispWindow.UnitRow.SetUnitName(appData.pvpResultData.EnemyPlayerUnitName);
				unitDispWindow.SetPVPData(appData.pvpResultData.enemyMember, faceSprites);
				break;
			default:
				for (int i = 0; i < appData.combatResultData.enemyMember.Count; i++)
				{
					faceSprites.Add(GetFace(appData.combatResultData.enemyMember[i].imgID, UnitDef.UnitState.None));
				}
				unitDispWindow.UnitRow.SetPlayerName(appData.combatResultData.EnemyPlayerName);
				unitDispWindow.UnitRow.SetPlayerLV(appData.combatResultData.EnemYPlayerLv);
				unitDispWindow.UnitRow.SetPlayerTitle(appData.combatResultData.EnemyPlaeyerTitle);
				unitDispWindow.SetData(appData.combatResultData.enemyMember, faceSprites);
				break;
		}
		unitDispWindow.CreateRaderChart(appData.enemyTotalPower);
	}

	/// <summary>
	/// Queues only faces not yet cached in the None state. isDiff marks a character already in the
	/// cache that lacks this state, so the new state is added to its existing entry. A repeated
	/// imgID is skipped the second time, because the first pass already added it.
	/// </summary>
	private IEnumerator WaitForLoadChara(List<Member> charaList)
	{
		List<string> bundles = new List<string>();
		List<string> imgNameList = new List<string>();
		List<int> stateList = new List<int>();
		UnitDef.UnitState memState = UnitDef.UnitState.None;
		int index = 0;
		bool isDiff = false;
		// リソースデータ作成
		foreach (Member mem in charaList)
		{
			isDiff = false;
			memState = UnitDef.UnitState.None;
			if (dictFaceBundles.ContainsKey(mem.imgID))
			{
				if(dictFaceBundles[mem.imgID].dictFacies.ContainsKey((int)memState))
				{
					// 既にリソースデータが作成済みの場合ロードしない
					continue;
				}
				isDiff = true;
			}
			imgNameList.Add(mem.imgID);
			stateList.Add((int)memState);
			CharaFaceImg charaDict = new CharaFaceImg();
			charaDict.key = string.Copy(mem.imgID);
			FaceDiff bundle = new FaceDiff();
			// For example, imgID "x" gives "/Images/Character/Banner158x78/x_Banner158x78"
			// followed by the state suffix.
			bundle.assetPath = "/Images/Character/Banner158x78/" + mem.imgID + "_Banner158x78" + UnitDef.GetUnitStateSuffix(memState);
			if (isDiff == true)
			{
				dictFaceBundles[mem.imgID].dictFacies[(int)memState] = bundle;
			}
			else
			{
				charaDict.dictFacies[(int)memState] = bundle;
				dictFaceBundles[charaDict.key] = charaDict;
			}
			bundles.Add(bundle.assetPath);
		}

		{
			ABDef.LoadState loadState = ABDef.LoadState.Connecting;
			// Polls the bundle manager once per frame until it leaves Connecting.
			bundleManager.LoadAssetBundles(bundles.ToArray(), true);
			while (loadState == ABDef.LoadState.Connecting)
			{
				yield return null;
				loadState = bundleManager.UpdateLoadState();
			}

			if (loadState == ABDef.LoadState.Success)
			{
				// imgNameList, stateList and bundles were appended together, so one index pairs
				// each bundle with its cache entry. Each entry takes the first sprite of its
				// bundle. On failure the entries keep a null sprite.
				index = 0;
				while (index < imgNameList.Count)
				{
					dictFaceBundles[imgNameList[index]].dictFacies[stateList[index]].sprite = bundleManager.LoaderList[bundles[index]].GetBundleAssets<Sprite>()[0];
					++index;
				}
			}
			bundleManager.ReleaseLoaderList();
		}
	}

	/// <summary>
	/// Both keys must exist. Otherwise the dictionary lookup throws KeyNotFoundException.
	/// </summary>
	public Sprite GetFace(string imgID, UnitDef.UnitState stateIndex)
	{
		return dictFaceBundles[imgID].dictFacies[(int)stateIndex].sprite;
	}

	/// <summary>
	/// Moves DoGetItem on to CreateReward after the load, whether or not it succeeded.
	/// </summary>
	private IEnumerator WaitForGetReward()
	{
		ShowLoadCircle();
		yield return WaitForRewardItem();
		brstep = (int)BattleResultDef.BattleResultType.CreateReward;
		HideLoadCircle();
	}

	/// <summary>
	/// A null reward list ends at once. Repeated items share a key, so each icon is queued once.
	/// After a successful load, any cached entry still without a sprite takes the first sprite of
	/// its bundle.
	/// </summary>
	private IEnumerator WaitForRewardItem()
	{
		if (resultData.rwd == null)
		{
			yield break;
		}
		List<string> bundles = new List<string>();
		// リソースデータ作成
		foreach (RewardItem item in resultData.rwd)
		{
			string key = item.GetKey();
			if (dictItemIcons.ContainsKey(key) == false)
			{
				ItemIconBundle bundle = new ItemIconBundle();
				bundle.key = key;
				bundle.assetPath = CommonRes.GetItemIconsBundlePath(item.type, item.id);
				dictItemIcons[key] = bundle;
				bundles.Add(bundle.assetPath);
			}
		}

		{
			ABDef.LoadState loadState = ABDef.LoadState.Connecting;
			bundleManager.LoadAssetBundles(bundles.ToArray(), true);
			while (loadState == ABDef.LoadState.Connecting)
			{
				yield return null;
				loadState = bundleManager.UpdateLoadState();
			}

			if (loadState == ABDef.LoadState.Success)
			{
				foreach (var bundle in dictItemIcons.Values)
				{
					if (bundle.sprite == null)
					{
						bundle.sprite = bundleManager.LoaderList[bundle.assetPath].GetBundleAssets<Sprite>()[0];
					}
				}
			}
			bundleManager.ReleaseLoaderList();
		}
	}

	/// <summary>
	/// Moves the PvP flow from PointGet to PointWait once the leader's assets are loaded or the
	/// load has failed.
	/// </summary>
	private IEnumerator WaitForShowPVPItem()
	{
		ShowLoadCircle();
		yield return WaitForLoadItemAndLeader();
		brstep = (int)BattleResultDef.BattleResultType.PointWait;
		HideLoadCircle();
	}

	/// <summary>
	/// Bundles are listed in a fixed order: the MVP's stand image, then the voice bundle, then the
	/// class-up item icon if there is one. The index below walks the same order.
	/// </summary>
	private IEnumerator WaitForLoadItemAndLeader()
	{
		List<string> bundles = new List<string>();
		string assetName = UnitDef.GetStandImagePath(pvpResultData.member[mvpCharaIdx].state, pvpResultData.member[mvpCharaIdx].imgID);
		bundles.Add(assetName);

		assetName = VoiceDef.GetVoiceAssetBaseName(pvpResultData.member[mvpCharaIdx].voiceID);
		// A win loads the usual voices and a loss the leader voices. These are the clips
		// PointClassUpEnd plays.
		if (pvpResultData.isWin)
		{
			assetName += VoiceDef.VoiceClass._usualy_voice;
		}
		else
		{
			assetName += VoiceDef.VoiceClass._leader_voice;
		}
		assetName = VoiceDef.ConvertAssetBaseName(assetName, pvpResultData.member[mvpCharaIdx].mrg);
		string voiceName = assetName;
		assetName = VoiceDef.GetVoiceRootPath(pvpResultData.member[mvpCharaIdx].voiceID) + assetName;

		bundles.Add(assetName);

		// クラスアップ時クラスアップアイテムもローディングリストに追加
		if (pvpResultData.result.is_up == 1 && pvpResultData.rwd.Count > 0)
		{
			assetName = CommonRes.GetItemIconsBundlePath(pvpResultData.rwd[0].type, pvpResultData.rwd[0].id);
			bundles.Add(assetName);
		}

		// This wait loop ends once the load leaves Connecting; a failed load skips the assets
		// so the PvP flow can move on from PointGet.
		bundleManager.LoadAssetBundles(bundles.ToArray(), true);
		ABDef.LoadState loadState = ABDef.LoadState.Connecting;
		do
		{
			yield return null;
			loadState = bundleManager.UpdateLoadState();
		}
		while (loadState == ABDef.LoadState.Connecting);

		if (loadState != ABDef.LoadState.Success)
		{
			bundleManager.ReleaseLoaderList();
			yield break;
		}

		int index = 0;

		leaderImage = bundleManager.LoaderList[bundles[index]].GetBundleAssets<Sprite>()[0];
		++index;

		string resID;
		if (pvpResultData.isWin)
		{
			// resID is the voice name with the class suffix removed, which CreateVoiceDict
			// receives along with the class.
			resID = voiceName.Replace(VoiceDef.VoiceClass._usualy_voice.ToString(), string.Empty);
			leaderVoice.CreateVoiceDict(bundleManager.LoaderList[bundles[index]].Bundle, VoiceDef.VoiceClass._usualy_voice, resID, pvpResultData.member[mvpCharaIdx].mrg);
		}
		else
		{
			resID = voiceName.Replace(VoiceDef.VoiceClass._leader_voice.ToString(), string.Empty);
			leaderVoice.CreateVoiceDict(bundleManager.LoaderList[bundles[index]].Bundle, VoiceDef.VoiceClass._leader_voice, resID, pvpResultData.member[mvpCharaIdx].mrg);
		}
		++index;

		if (pvpResultData.result.is_up == 1)
		{
			// A class-up with an empty reward list adds no third bundle. This check keeps the
			// index inside the list.
			if (index < bundles.Count)
			{
				spriteClassUpItem = bundleManager.LoaderList[bundles[index]].GetBundleAssets<Sprite>()[0];
			}
			bundleManager.ReleaseLoaderList();
		}
	}
}
