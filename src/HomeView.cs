/*
 * Drives the home screen as a per-frame state machine. Update calls UpdatePrepareScene each frame
 * until it returns true; that method fetches the home data into appData and the widgets, loads the
 * leader image, voices, banners and furniture through bundleManager, and settles pending purchases
 * or a suspended battle. After that, Update serves in order the tutorial, a running ADV event
 * panel, the popup handler chosen by hmmode, and, only with no popupObj and no isLockScreen, the
 * main input in DoHomeMainDisp. hmmode picks the handler, hmstep the step within it, and hmstat
 * the button a popup reports. Startup popups chain through their close callbacks and
 * CheckHomeStartupSteps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Purchase;
using Quarotor.Common.Resource;
using Quarotor.Foundation;

/// <summary>
/// Uses appData, netManager, sceneLoader, soundManager, bundleManager, loadPanel, mainFunction and
/// inputManager from its base classes; none of them are declared here. The public callbacks below
/// end actions that popups, panels and animations start, and each one decides whether isLockScreen
/// is lifted or the next startup popup is opened.
/// </summary>
public class HomeView : BaseView
{
	/// <summary>
	/// Neutral value of hmstat. Handlers set hmstat back to this after acting on a press, and no
	/// handler's switch matches it, so a press that has been reset is not handled again on the next
	/// frame.
	/// </summary>
	public const int HOME_VIEW_STAT_NONE = 0;

	/// <summary>
	/// Animator bool parameters for the side menu slide. SidePanelAnimFadeFinish clears whichever
	/// one is set when its animation ends, so the same transition does not start again.
	/// </summary>
	private const string AnimatorParamNameSideMenuIn	= "InFlag";
	private const string AnimatorParamNameSideMenuOut	= "OutFlag";

	/*============================================
		ポップアップステート制御
	 *  hmmode
		0  システム初期化
		1  main画面表示中
		2  報酬受け取り画面表示中
		3 サブメニューウィンドウ
		7 イベント版メイン
	   ============================================*/

	public const int HOME_POPUP_BTN_NONE				= 0;

	/// <summary>
	/// These numbers are also the values that popups write into hmstat. For example,
	/// HOME_POPUP_BTN_CLOSE closes in every popup handler here.
	/// </summary>
	public const int HOME_POPUP_BTN_GET_REWARD			= 1;

	/// <summary>
	/// Has the same value, 2, as HOME_POPUP_BTN_OPTION. hmstat is read only by the handler of the
	/// current hmmode, so a number's meaning depends on which popup is open; here 2 is matched only
	/// in the reward list step.
	/// </summary>
	public const int HOME_POPUP_BTN_GET_ALLREWARDS		= 2;
	public const int HOME_POPUP_BTN_OPTION				= 2;
	public const int HOME_POPUP_BTN_RECORD				= 3;
	public const int HOME_POPUP_DICTIONARY				= 4;
	public const int HOME_POPUP_BTN_REARRANGE_ROOM		= 5;
	public const int HOME_POPUP_BTN_CLOSE				= 6;
	public const int HOME_POPUP_BTN_HELP				= 7;
	public const int HOME_POPUP_BTN_NOTICE				= 8;
	/// <summary>
	/// 17 is also the value of HomePopupBtnSPEquipMake; in the event main popup handler a 17 in
	/// hmstat is matched as that case.
	/// </summary>
	public const int HOME_POPUP_BTN_MISSION				= 17;
	public const int HOME_POPUP_BTN_EVENT_DETAIL		= 9;
	public const int HOME_POPUP_BTN_EVENT_AREASELECT	= 10;
	public const int HOME_POPUP_BTN_EVENT_ORDERLIST		= 11;
	public const int HOME_POPUP_BTN_EVENT_CHARA_RECOVER		= 12;
	public const int HOME_POPUP_BTN_EVENT_CHARA_RECOVER_DO	= 13;
	public const int HOME_POPUP_BTN_EVENT_SERIALCODE_LIST	= 14;
	public const int HOME_POPUP_BTN_EVENT_PVP				= 15;
	public const int HOME_POPUP_BTN_LIMITED_PRODUCTION		= 16;
	public const int HomePopupBtnSPEquipMake	= 17;
	public const int HomePopupBtnRaid			= 18;
	public const int HomePopupBtnElection		= 19;

	/// <summary>
	/// When set in the Inspector, the HomeInfo request is skipped, both at start and after a battle
	/// is closed, and the home data is read from a JSON text asset under Resources instead.
	/// </summary>
	[SerializeField] private bool noConnectingMode;
	/// <summary>
	/// Seconds of idle time between random idle voices. soliloquyCount adds Time.deltaTime only
	/// while the main screen waits for input with no tutorial or news and the save has
	/// isLeftVoicePlay on, and resets after each playback; touching the character does not reset
	/// it. At the default 180 and 60 frames per second, the voice plays after about 10,800 such
	/// frames.
	/// </summary>
	[SerializeField]
	private float soliloquyTime	= 180f;

	/// <summary>
	/// Parents of the cost light images that SetPvPCost and SetRaidCost create; each light sits at
	/// an x offset of HMDefine.BCLightGapX times its index.
	/// </summary>
	[SerializeField] private Transform transBCCosts;
	[SerializeField] private Transform transRCTrans;
	/// <summary>
	/// The cool-time text is shown and the PvP icon tinted only when the home data reports PvP as
	/// not open.
	/// </summary>
	[SerializeField] private Text coolTimeMsg;
	[SerializeField] private Image pvpIcon;

	// Tutorial
	private TutorialHome homeTutorial;
	/// <summary>
	/// True whenever the server's tutorial type is not None. isTutorialEnd becomes true when the
	/// finish tutorial's last page is clicked and makes CheckHomeStartupSteps open the mission
	/// bingo.
	/// </summary>
	private bool tutorialFlag;
	private bool isTutorialEnd;

	/// <summary>
	/// Read when the mission bingo popup closes: false removes and destroys the bingo button, true
	/// keeps it.
	/// </summary>
	[HideInInspector]
	public bool isNextBingo;

	/// <summary>
	/// Stays false while UpdatePrepareScene runs; once true, Update skips preparation for the rest
	/// of the view's life.
	/// </summary>
	private bool isPrepared;
	// 提督立ち絵
	private Sprite operatorStandImage;
	// 立ち絵画像アセットのパス
	private string operatorStandImagePath = string.Empty;

	//================================
	// ボイス
	private AudioClip voiceSoliloquy;
	/// <summary>
	/// voiceTouch plays when the character is touched and voiceHomeComing when the startup popup
	/// chain ends; both come from the leader voice bundle in the LoadLeaderUnitImage step.
	/// </summary>
	private AudioClip voiceTouch;
	private AudioClip voiceHomeComing;

	// リクエストする詳細情報の種類
	private HMDefine.InfoType reqInfoType = HMDefine.InfoType.None;
	//--------------------------------

	//==============================
	// 【左下】キャラクター表示
	//------------------------------
	// 立ち絵
	private SpriteRenderer characterImage;
	// 立ち絵のタッチ反応エリア
	private ClickableObj charaTouchArea;
	/// <summary>
	/// Provides StartBound, the bounce played on the stand image when it is touched away from any
	/// menu button.
	/// </summary>
	private CharacterBoudcontroll charaBounder;
	//------------------------------

	//================================
	// 【左側】運営版/進捗情報
	//--------------------------------
	private List<InvestigationLineTimer> investInfoList = new List<InvestigationLineTimer>();
	/// <summary>
	/// Timer objects rebuilt from each home data response. UpdateInfomationTime ticks them every
	/// main-screen frame, and the tutorial end enables each info panel only when its list is
	/// non-empty.
	/// </summary>
	private List<RepairLineTimer> repairInfoList = new List<RepairLineTimer>();
	private List<DispatchTimer> dispatchInfoList = new List<DispatchTimer>();
	private List<OrderInfoRate> orderInfoList = new List<OrderInfoRate>();

	//================================
	// 【左下】主な動作
	//--------------------------------
	private float soliloquyCount = 0f;
	//--------------------------------

	//================================
	// 【右下】メニューボタン
	//--------------------------------
	// メニューボタン一覧
	private List<UGUIMenuButton> menuButtons;
	/// <summary>
	/// All buttons below are looked up by child path in Awake; a renamed child makes FindChild
	/// return null and the following GetComponent call throw, so the hierarchy names must match.
	/// </summary>
	private HomeManeuversButton btnManeuver;
	private UGUIBlinkButton btnSally;
	private UGUIMenuButton btnForm;
	private UGUIMenuButton btnRepair;
	private UGUIMenuButton btnInvestigation;
	private UGUIMenuButton btnShop;
	private UGUIMenuButton btnOrder;
	private HomeButtonWithHexAnimation btnReward;
	private UGUIMenuButton btnMissionBingo;
	private UGUIBlinkButton btnPvP;
	private UGUIBlinkButton btnRaid;
	private UGUIMenuButton btnNewsList;
	private UGUIMenuButton btnCharaStandDebug;
	private HMEventBannerPanel pnlEventBanner;
	private UGUIMenuButton btnLifeCycle;
	private UGUIMenuButton btnLobiCommunity;
	private UGUIMenuButton btnSideMenu;
	private TimeInfomationPanel infoPanelOrder;
	private TimeInfomationPanel infoPanelInvestigation;
	private TimeInfomationPanel infoPanelRepair;
	private TimeInfomationPanel infoPanelDispatch;

	//================================
	// メインアニメ等
	//--------------------------------
	private Animator viewAnimator;
	/// <summary>
	/// Side menu panel, hidden in Awake and opened by the side menu button with
	/// SubMenuPopUpCallback as its callback.
	/// </summary>
	private HomeSubMenusPanel subMenusPopup;
	/// <summary>
	/// Dims the screen while the side menu is open. Its sibling index is the anchor for the side
	/// menu, the main function panel and popups shown over the side menu.
	/// </summary>
	private Image imgOverlay;
	// 結婚エフェクト
	private GameObject goMariageEff;
	/// <summary>
	/// True when the home data's leader has mrg equal to 1; CheckMariageEff does nothing while it
	/// is false.
	/// </summary>
	private bool isMariageUnit;

	//-------------------------------

	//================================
	// ポップアップ制御用
	//--------------------------------
	[SerializeField]
	private List<UGUIMenuButton> RemoveBtn;
	/// <summary>
	/// The one popup created by CreatePopup. While it is non-null, Update stops before the reload
	/// phases and main input; Unity's overloaded == also treats a destroyed popup as null, so a
	/// popup that destroys its own GameObject lets Update continue.
	/// </summary>
	private GameObject popupObj;
	/// <summary>
	/// When true, Update returns before DoHomeMainDisp, so no menu button, character touch or idle
	/// voice is processed. Most accepted presses set it, and the callback or handler that ends the
	/// action clears it.
	/// </summary>
	private bool isLockScreen;
	private Transform uiRoot;
	// 家具設定
	private HomeFurnituresSetting furnituresSetting;
	//--------------------------------

	//================================
	// 報酬
	//--------------------------------
	private HMRewardData selRewardData;
	/// <summary>
	/// Reward count from the home data; the reward button is disabled when it is zero or less and
	/// shows the number otherwise.
	/// </summary>
	private int rewardCount;
	//--------------------------------

	//================================
	// 控えめなお知らせ
	//--------------------------------
	private DispatchResultPopup dispatchResPopup;
	private GeneralConfirmPopup combatResumePopup;
	private GeneralInfoPopup genInfoPopup;
	private LoginBonusPopup loginBonusPopup;
	private LoginBonusInfo loginBonusInfo;
	private TotalLoginBonusPopup totalLoginBonusPopup;
	private TotalLoginBonusInfo totalLoginBonusInfo;
	/// <summary>
	/// Pending login bonus data: a non-null value means its popup has not been shown yet. Each is
	/// nulled by its popup's close callback, so CheckHomeStartupSteps moves on to the next kind.
	/// </summary>
	private TotalLoginBonusInfo beginneLBInfo;
	private TotalLoginBonusInfo ExtraLBInfo;
	private StampCardLBPopup stampCardLBPopup;
	private LoginStampCardInfo stampCardLBInfo;
	private HMPopupScrollNews newsPopup;
	//--------------------------------

	private List<DispatchResult>	dispatchResultList = new List<DispatchResult>();

	/// <summary>
	/// Event list from the home data, indexed by pnlEventBanner.selectedBanner for the event main
	/// popup, the banner ADV and the event voice check.
	/// </summary>
	private List<EventInfo> eventInfoList;
	/// <summary>
	/// True while unread news is pending at startup; it also blocks character touch and the idle
	/// voice in the main screen.
	/// </summary>
	private bool newsFlag;
	private List<HMPopupScrollNews.NewsRowData> newsInfoList;

	/// <summary>
	/// While true, Update only advances eventPanel and returns; SwitchAdvToEventMain clears it when
	/// the ADV ends.
	/// </summary>
	private bool eventUpdateFlag;
	private EventBase eventPanel;

	/// <summary>
	/// Set from the adv block of the home data: when flg is 1 and a file is named, FinishPrepare
	/// plays that scenario in place of the startup popup chain.
	/// </summary>
	private bool homeAdvPlayFlag;
	private string homeAdvPlayScenario;

	public bool TutorialFlag	{ get { return tutorialFlag; } }

	/// <summary>
	/// Sub-steps of the reload phases that hmmode enters; each phase goes Start, Load, Finish over
	/// successive frames.
	/// </summary>
	private HMDefine.DisPatchReloadStep dispatchReloadStep;
	private HMDefine.RepairReloadStep repairReloadStep;

	/// <summary>
	/// The button that started blinking after a click. While it is set, DoHomeMainDisp only runs
	/// BlinkUpdate, which acts when the button's ClickAction next returns true and then clears it.
	/// </summary>
	private UGUIMenuButton blinkBtn;

	private AudioClip dispatchedLeaderVoice;
	private AudioClip repairedLeaderVoice;

	/// <summary>
	/// Scene object found in Awake; TakeCapture puts a screenshot on it before AreaSelectView is
	/// loaded.
	/// </summary>
	private SpriteRenderer captureTex;

	/// <summary>
	/// isHideAnim records whether the running UI animation hides or shows; the three finish flags
	/// are set by separate callbacks, and HMGS_MAIN_WAIT waits for all of them.
	/// </summary>
	private bool isHideAnim;
	private bool isFinishedPlayerInfoPanelAnim;
	private bool isFinishedMaterialPanelAnim;
	private bool isFinishedAllUIAnim;

	//================================
	// 損傷エフェクト
	//--------------------------------
	private CharacterStandDamageSmoke damageSmoke;

	// シーン準備の進行状況
	private PrepareSceneStep prepareStep = PrepareSceneStep.ReqestCheckReceiptData;
	// ロード待ちのアセット一覧
	private List<string> loadAssetPathList = new List<string>();

	/// <summary>
	/// hmmode selects the handler Update runs and hmstep the step inside it. hmstat is public so
	/// popups can write their button value into it; the handler reads it on the next frame.
	/// </summary>
	private int hmmode;
	private int hmstep;
	public int hmstat;

	/// <summary>
	/// Prefabs for the popups CreatePopup instantiates under uiRoot, assigned in the Inspector.
	/// </summary>
	public GameObject popupRewardListPrefab;
	public GameObject popupRewardConfPrefab;

	public GameObject popupMissionBingoPrefab;

	public GameObject popupNewsPrefab;
	public GameObject popupEventBannerPrefab;
	public GameObject popupEventMainPrefab;
	public GameObject popupEventDetailPrefab;
	public GameObject popupEventCharaRecoverConfPrefab;
	public GameObject popupEventCharaRecoverDonePrefab;
	public GameObject popupEventSerialCodeListPrefab;
	public GameObject popupLifeCyclePrefab;

	// 資材エラーポップ
	private GeneralInfoPopup purchaseRetryInfoPop;
	/// <summary>
	/// Limits ResumePurchaseToken to one attempt per view, because FinishPrepare is entered again
	/// after each purchase recovery popup.
	/// </summary>
	private bool isTriedRetryPurchase;

	#region bingomission
	private static Dictionary<string, int> bingoTableA;
	private static Dictionary<string, int> bingoTableB;
	private static Dictionary<string, int> bingoTableC;
	#endregion

	/// <summary>
	/// Steps of UpdatePrepareScene, not taken in declaration order. A usual run is WaitVMList or
	/// ReqestHomeData, WaitHomeDataResponse, LoadEventBannerImage when there are events,
	/// LoadLeaderUnitImage, LoadFunitureImages unless that preload is skipped, LoadOperatorImage
	/// during a tutorial, Prepared and FinishPrepare. WaitVMList, WaitOtherEvent and
	/// WaitCheckReceiptDataResponse only idle until a callback or coroutine sets another step;
	/// WaitCombatCloseResponse follows a retreat post.
	/// </summary>
	private enum PrepareSceneStep
	{
		ReqestHomeData,
		WaitHomeDataResponse,
		LoadLeaderUnitImage,
		LoadEventBannerImage,
		LoadEventNewsImage,
		LoadFunitureImages,
		LoadOperatorImage,
		Prepared,
		FinishPrepare,
		WaitOtherEvent,
		WaitCombatCloseResponse,
		WaitVMList,
		ReqestCheckReceiptData,
		WaitCheckReceiptDataResponse,
	}

	/// <summary>
	/// Caches children by fixed paths and wires the four time info panels to ActFromInfoPanel.
	/// menuButtons is built first and two buttons are then taken back out, so the debug and
	/// community buttons are never polled or re-enabled by the loops over the list.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		characterImage				= transform.FindChild("imgCharacter").GetComponent<SpriteRenderer>();
		charaTouchArea				= characterImage.GetComponent<ClickableObj>();
		charaBounder				= characterImage.GetComponent<CharacterBoudcontroll>();

		uiRoot						= transform.FindChild("Canvas").FindChild("basePanel");
		// Includes inactive children, so buttons that start hidden are still in the list and get
		// polled and enabled with the rest.
		menuButtons					= new List<UGUIMenuButton>(uiRoot.GetComponentsInChildren<UGUIMenuButton>(true));

		Transform trMain			= uiRoot.FindChild("MainMenus");

		btnManeuver					= (HomeManeuversButton)trMain.FindChild("btnManeuvers").GetComponent<HomeManeuversButton>();
		btnSally					= trMain.FindChild("btnSally").GetComponent<UGUIBlinkButton>();
		btnForm						= trMain.FindChild("btnForm").GetComponent<UGUIMenuButton>();
		btnRepair					= trMain.FindChild("btnRepair").GetComponent<UGUIMenuButton>();
		btnInvestigation			= trMain.FindChild("btnInvestigation").GetComponent<UGUIMenuButton>();
		btnShop						= trMain.FindChild("btnShop").GetComponent<UGUIMenuButton>();
		btnOrder					= trMain.FindChild("btnOrder").GetComponent<UGUIMenuButton>();
		btnReward					= trMain.FindChild("btnReward").GetComponent<HomeButtonWithHexAnimation>();
		btnPvP						= trMain.FindChild("btnPvP").GetComponent<UGUIBlinkButton>();
		btnRaid						= trMain.FindChild("btnRaid").GetComponent<UGUIBlinkButton>();
		btnMissionBingo				= uiRoot.FindChild("btnMissionBingo").GetComponent<UGUIMenuButton>();
		btnSideMenu					= uiRoot.FindChild("btnSideMenu").GetComponent<UGUIMenuButton>();
		pnlEventBanner				= uiRoot.FindChild("pnlEventBanner").GetComponent<HMEventBannerPanel>();
		btnLifeCycle				= uiRoot.FindChild("btnLifeCycle").GetComponent<UGUIMenuButton>();
		btnLobiCommunity			= uiRoot.FindChild("btnLobiCommunity").GetComponent<UGUIMenuButton>();
		btnNewsList					= uiRoot.FindChild("btnNewsList").GetComponent<UGUIMenuButton>();

		// Hidden until the home data reports at least one event.
		pnlEventBanner.IsVisible	= false;

		subMenusPopup				= uiRoot.FindChild("SideMenusPanel").GetComponent<HomeSubMenusPanel>();
		subMenusPopup.gameObject.SetActive(false);

		imgOverlay					= uiRoot.FindChild("imgOverlay").GetComponent<Image>();

		viewAnimator				= GetComponent<Animator>();

		furnituresSetting			= SingletonMonoBehaviour<HomeFurnituresSetting>.Instance;

		infoPanelOrder				= uiRoot.FindChild("TimeInfoPanel/OrderInfoPanel/timeInfoPanel").GetComponent<TimeInfomationPanel>();
		infoPanelOrder.CallBack		= new TimeInfomationPanel.PanelActCallBack(ActFromInfoPanel);

		infoPanelInvestigation			= uiRoot.FindChild("TimeInfoPanel").FindChild("InvestigationInfoPanel").FindChild("timeInfoPanel").GetComponent<TimeInfomationPanel>();
		infoPanelInvestigation.CallBack	= new TimeInfomationPanel.PanelActCallBack(ActFromInfoPanel);

		infoPanelRepair				= uiRoot.FindChild("TimeInfoPanel").FindChild("RepairLineInfoPanel").FindChild("timeInfoPanel").GetComponent<TimeInfomationPanel>();
		infoPanelRepair.CallBack	= new TimeInfomationPanel.PanelActCallBack(ActFromInfoPanel);

		infoPanelDispatch			= uiRoot.FindChild("TimeInfoPanel").FindChild("DispachInfoPanel").FindChild("timeInfoPanel").GetComponent<TimeInfomationPanel>();
		infoPanelDispatch.CallBack	= new TimeInfomationPanel.PanelActCallBack(ActFromInfoPanel);

		// GameObject.Find only finds active objects by name and returns null otherwise, in which
		// case GetComponent throws here.
		captureTex					= GameObject.Find("CaptureTex").GetComponent<SpriteRenderer>();

		btnCharaStandDebug			= trMain.FindChild("btnCharaStandDebug").GetComponent<UGUIMenuButton>();
		// Removed from the list before Destroy because Destroy takes effect at the end of the
		// frame, and the list would otherwise keep a dead entry.
		menuButtons.Remove(btnCharaStandDebug);
		Destroy(btnCharaStandDebug.gameObject);
		btnCharaStandDebug			= null;

		// The community button is only deactivated and its field nulled, so every later null check
		// on btnLobiCommunity skips it.
		menuButtons.Remove(btnLobiCommunity);
		btnLobiCommunity.gameObject.SetActive(false);
		btnLobiCommunity			= null;
	}

	// Use this for initialization
	private void Start()
	{
		// Keeps input locked until preparation decides which popup, if any, opens first.
		isLockScreen = true;

		hmmode = HMDefine.HMGM_INIT;
		hmstep = HMDefine.HMGS_INIT;
		hmstat = HOME_VIEW_STAT_NONE;

		isPrepared = false;
		soliloquyCount = 0f;

		isFinishedPlayerInfoPanelAnim	= false;
		isFinishedMaterialPanelAnim		= false;
		isFinishedAllUIAnim				= false;

		SingletonMonoBehaviour<AreaSelectData>.Instance.ClearAreaData();

		// Buttons listed in the Inspector's RemoveBtn stay in the scene but leave menuButtons, so
		// the click loop and the enabling loops ignore them.
		for (int i = 0 ; i < RemoveBtn.Count ; i++) {
			RemoveMenuBtn(RemoveBtn[i]);
		}

		isTriedRetryPurchase = false;

		// Without the purchase singleton, the step WaitVMList has no case in UpdatePrepareScene,
		// so preparation idles until WaitPurchaseVMList or OnInitializedUnityIAP moves it to
		// ReqestHomeData.
		if (PurchaseVirtualMoney.IsCreated() == false) {
			prepareStep = PrepareSceneStep.WaitVMList;

			PurchaseVirtualMoney.CreateInstance();
			StartCoroutine(WaitPurchaseVMList());
		}
		else {
			prepareStep = PrepareSceneStep.ReqestHomeData;
		}
	}

	void OnDestroy()
	{
		// The furniture setting is kept alive only when the next scene is RearrangeRoomView;
		// LoadLeaderUnitImage relies on this when it skips the furniture preload on the way back
		// from there.
		if (sceneLoader != null
		&& sceneLoader.NextSceneName != "RearrangeRoomView"
		&& furnituresSetting != null) {
			Destroy(furnituresSetting.gameObject);
			furnituresSetting = null;
		}

		// Unloads the textures of the sprites this view took from bundles.
		if (operatorStandImage != null) {
			Resources.UnloadAsset(operatorStandImage.texture);
		}

		if (characterImage != null) {
			Resources.UnloadAsset(characterImage.sprite.texture);
		}
	}

	// Update is called once per frame
	private void Update()
	{
		// UpdatePrepareScene returns true only on the frame preparation ends normally; until then
		// nothing else in Update runs.
		if (isPrepared == false) {
			isPrepared	= UpdatePrepareScene();
			return;
		}
		
		// The tutorial owns input while active. In the finish tutorial the last page hands control
		// back; in the other tutorial types, pages are shown until TextIndex reaches LineCount,
		// after which the rest of Update runs so the button SetTutorialPanel left enabled can be
		// pressed.
		if (tutorialFlag) {
			if (appData.homeTutorialType == TutorialDef.HomeStartTutorial.Finish) {
				if (homeTutorial.UpdateMessage()) {
					if (homeTutorial.ClickAction()) {
						// The tutorial ends when TextIndex reaches the finish text's page count.
						if (homeTutorial.TextIndex != HMDefine.TutorialFinishTextPageNum) {
							homeTutorial.ShowNext();
							homeTutorial.DecodeCommand();
						}
						else {
							homeTutorial.Hide(false);
							tutorialFlag = false;
							isTutorialEnd = true;
							appData.Save();

							UAEventSender.SendTutorialEvent(UAEventSender.TutorialKey.Tuto080);

							// Re-enables every polled button with exceptions: each info panel only
							// when its timer list is non-empty, the order panel never, maneuver
							// and PvP only at their level thresholds, and the reward button only
							// when rewardCount is positive.
							foreach (UGUIMenuButton btn in menuButtons) {
								if (btn == infoPanelRepair) {
									btn.IsEnable = repairInfoList.Count > 0;
									continue;
								}

								if (btn == infoPanelInvestigation) {
									btn.IsEnable = investInfoList.Count > 0;
									continue;
								}

								if (btn == infoPanelDispatch) {
									btn.IsEnable = dispatchInfoList.Count > 0;
									continue;
								}

								if (btn == infoPanelOrder) {
									// orderInfoList.Count は外して常にOFFとする
									btn.IsEnable = false;
									continue;
								}

								// Below CommonDef.AllowToExercisesLevel the maneuver button stays
								// disabled and its lock info is set to None.
								if (btn == btnManeuver) {
									btn.IsEnable = appData.playerPersonalData.lv >= CommonDef.AllowToExercisesLevel;
									if (btn.IsEnable == false) {
										btnManeuver.SetLockInfo(HomeManeuversButton.LockInfo.None);
									}

									continue;
								}

								if (btn == btnPvP) {
									btn.IsEnable = appData.playerPersonalData.lv >= CommonDef.PermitPVPLv;
									if (btn.IsEnable == false) {
										btnPvP.GetComponent<BaloonCtrl>().PlayAnim();
									}

									continue;
								}

								if (btn == btnReward) {
									if (rewardCount > 0) {
										btnReward.IsEnable = true;
										btnReward.SetNumber(rewardCount);
									}
									else {
										btnReward.SetNumber(0);
									}
									continue;
								}

								if (btn == btnLifeCycle) {
									btn.IsEnable = true;
									btn.gameObject.SetActive(true);
									continue;
								}

								if (btn == btnNewsList) {
									btn.IsEnable = true;
									btn.gameObject.SetActive(true);
									continue;
								}

								if (btn == btnLobiCommunity && btnLobiCommunity != null) {
									btn.IsEnable = true;
									btn.gameObject.SetActive(true);
									continue;
								}

								btn.IsEnable = true;
							}

							// A true result means a startup popup opened, so input stays locked
							// until that popup's close callback runs.
							if (CheckHomeStartupSteps()) {
								isLockScreen = true;
							}

							return;
						}
					}
				}
			}
			else {
				if (homeTutorial.UpdateMessage() == false) {
					return;
				}
				else {
					// While pages remain, the last page advances without a click, and in the
					// Mission tutorial it first enables the order button and the tutorial's focus
					// area; earlier pages advance on ClickAction. Example with LineCount 3:
					// TextIndex 0 and 1 need clicks, TextIndex 2 advances by itself, and from
					// TextIndex 3 the main-screen logic below runs.
					if (homeTutorial.LineCount > homeTutorial.TextIndex) {
						if ((homeTutorial.LineCount - 1) == homeTutorial.TextIndex) {
							if ((appData.homeTutorialType == TutorialDef.HomeStartTutorial.Mission) && btnOrder.IsEnable == false) {
								// チュートリアル用に出撃情報ボタンを触れるようにする。
								btnOrder.IsEnable = true;
								homeTutorial.SetFoucusAllowActive(true);
							}
							homeTutorial.ShowNext();
						}
						else if (homeTutorial.ClickAction()) {
							homeTutorial.ShowNext();
						}

						return;
					}
				}
			}
		}

		// While an ADV event panel runs, clicks advance its lines and the last line starts its
		// hide animation; nothing below runs in those frames.
		if (eventUpdateFlag) {
			if (eventPanel.UpdateMessage()) {
				if (eventPanel.ClickAction()) {
					if (eventPanel.IsLastLine()) {
						eventPanel.HideAnim();
					}
					else {
						eventPanel.ShowNext();
						eventPanel.DecodeAction();
					}
				}
			}

			return;
		}

		// この段階で hmmode = 0(初期化) の場合は、hmmode = 1(Main画面) へ
		if (hmmode == HMDefine.HMGM_INIT) {
			// The first frame after preparation enters the main screen.
			hmmode	= HMDefine.HMGM_MAIN;
			hmstep	= HMDefine.HMGS_MAIN_INIT;
			hmstat	= HOME_VIEW_STAT_NONE;
		}

		// ------------------------------------------------------
		if (hmmode == HMDefine.HMGM_REWARD) {
			// The popup handlers are tested one after another in the same frame, so a handler that
			// changes hmmode, for example to HMGM_MAIN, is followed in that frame by the checks
			// for the new mode.
			DoHomePopupReward();
		}

		// ------------------------------------------------------
		if (hmmode == HMDefine.HMGM_MISSIONBINGO) {
			DoHomePopupMissionBingo();
		}

		// ------------------------------------------------------
		if (hmmode == HMDefine.HMGM_SUBMENU) {
			DoHomePopupSubmenu();
		}

		// ------------------------------------------------------
		if (hmmode == HMDefine.HMGM_EVENT_MAIN) {
			DoHomePopupEventMain();
		}

		// ------------------------------------------------------
		if (hmmode == HMDefine.HMGM_LIFECYCLE) {
			DoHomePopupLifeCycle();
		}

		// ------------------------------------------------------
		if (hmmode == HMDefine.HMGM_NEWSLIST) {
			DoHomePopupNewsList();
		}

		// With a popup object alive, the reload phases and main input wait; the popup handlers
		// above still run.
		if (popupObj != null) {
			return;
		}

		// 遠征情報リロード
		if (hmmode == HMDefine.DispatchResVoiceReloadPhase) {
			// The reload phases are checked before isLockScreen, so they run even while input is
			// locked.
			UpdateDispatchReload();
			return;
		}

		// 入渠情報リロード
		if (hmmode == HMDefine.LeaderResReloadPhase) {
			UpdateRepairReload();
			return;
		}

		if (isLockScreen) {
			return;
		}

		// --------------------
		// メイン画面表示中
		// --------------------
		if (hmmode == HMDefine.HMGM_MAIN) {
			DoHomeMainDisp();
			return;
		}
	}

	/// <summary>
	/// Runs at the end of a side menu slide. After the slide in, it only clears the in flag; after
	/// the slide out, it also hides the overlay, shows the side menu button again and unlocks
	/// input.
	/// </summary>
	public void SidePanelAnimFadeFinish()
	{
		if (viewAnimator.GetBool(AnimatorParamNameSideMenuIn)) {
			viewAnimator.SetBool(AnimatorParamNameSideMenuIn, false);
		}
		else if (viewAnimator.GetBool(AnimatorParamNameSideMenuOut)) {
			imgOverlay.enabled = false;
			btnSideMenu.gameObject.SetActive(true);
			isLockScreen = false;
			viewAnimator.SetBool(AnimatorParamNameSideMenuOut, false);
		}
	}

	public void SubMenuPopUpCallback(int act)
	{
		switch ((HomeSubMenusPanel.Action)act) {
			case HomeSubMenusPanel.Action.ShowOverPopup:
				// Worked example: overlay at index 3, side menu at 5. Moving the overlay to 5
				// shifts the side menu to 4, so the overlay now draws above the side menu while a
				// popup opened from it is shown.
				int subMenuIndex = subMenusPopup.transform.GetSiblingIndex();
				if (imgOverlay.transform.GetSiblingIndex() < subMenuIndex) {
					imgOverlay.transform.SetSiblingIndex(subMenusPopup.transform.GetSiblingIndex());
				}
				break;

			case HomeSubMenusPanel.Action.Dictionary:
				LoadSceneEvent("CharaDictionaryView");
				break;

			case HomeSubMenusPanel.Action.RearrangeRoom:
				LoadSceneEvent("RearrangeRoomView");
				break;

			case HomeSubMenusPanel.Action.ResourceLoad:
				mainFunction.HideAllFunction();
				LoadSceneEvent("BundleLoadView");
				break;

			case HomeSubMenusPanel.Action.LifeCycle:
				// Opens the life cycle popup in submenu mode; the HMGS_SUBMENU_LIFECYCLE step of
				// DoHomePopupSubmenu handles its close and hands control back to the side menu.
				hmmode	= HMDefine.HMGM_SUBMENU;
				hmstep	= HMDefine.HMGS_SUBMENU_LIFECYCLE;
				hmstat	= HOME_VIEW_STAT_NONE;

				CreatePopup(popupLifeCyclePrefab);
				break;

			case HomeSubMenusPanel.Action.Close:
				viewAnimator.SetBool(AnimatorParamNameSideMenuOut, true);
				break;

			case HomeSubMenusPanel.Action.SwitchMariageEffect:
				CheckMariageEff();
				SwitchDamageSmoke();
				break;

			case HomeSubMenusPanel.Action.OverPopUpClosed:
				// Undoes ShowOverPopup. Example: side menu at 4, overlay at 5; index 3 puts the
				// overlay before the side menu, which moves to 5 and draws above it again.
				imgOverlay.transform.SetSiblingIndex(subMenusPopup.transform.GetSiblingIndex() - 1);
				CheckMariageEff();
				break;
		}
	}

	// メインの動作
	private void DoHomeMainDisp()
	{
		// 進捗情報の残り時間が変わっていれば更新する
		UpdateInfomationTime();

		// Timers are ticked before input is read, so a finished repair of the leader can switch
		// hmmode to the reload phase first. HMGS_MAIN_DISP handles touches and menu clicks,
		// HMGS_MAIN_WAIT waits for the show or hide animations, and HMGS_MAIN_HIDE is the state
		// with all home UI hidden.
		switch (hmstep) {
			// メイン画面を開始
			case HMDefine.HMGS_MAIN_INIT:
				hmstep = HMDefine.HMGS_MAIN_DISP;
				hmstat = HOME_VIEW_STAT_NONE;
				break;

			// メイン画面で操作待ち状態
			case HMDefine.HMGS_MAIN_DISP:
				// No input is read until the leader stand image sprite has been assigned.
				if (characterImage.sprite == null) {
					break;
				}

				if (!tutorialFlag && !newsFlag) {
					// 立ち絵タッチ時の動作
					if (charaTouchArea.ActionClickDown()) {
						bool hit = false;

						// Converts the touch to world space and looks for any collider with a
						// UGUIMenuButton at that point; a touch that also lands on a button
						// belongs to the button, so the bounce and touch voice are skipped.
						Vector2 pos = Camera.main.ScreenToWorldPoint(inputManager.GetTouchPos(0));
						Collider2D[] cols = Physics2D.OverlapPointAll(pos);
						foreach(Collider2D col in cols) {
							if (col.GetComponent<UGUIMenuButton>() != null) {
								hit = true;
							}
						}

						if (!hit) {
							charaBounder.StartBound();
							soundManager.PlayVoice(voiceTouch);
						}
					}

					// 待機中のランダムセリフ
					if (appData.savedata.isLeftVoicePlay) {
						soliloquyCount += Time.deltaTime;
						if (soliloquyCount > soliloquyTime) {
							soundManager.PlayVoice(voiceSoliloquy);
							soliloquyCount = 0f;
						}
					}
				}

				if (blinkBtn != null) {
					BlinkUpdate();
					return;
				}

				// Polls every button in list order; the first one that reports isBlink after its
				// ClickAction becomes blinkBtn, and the rest are not polled until a later frame.
				foreach (UGUIMenuButton btn in menuButtons) {
					btn.ClickAction();
					if (btn.isBlink) {
						blinkBtn = btn;
						return;
					}
				}

				// Touching the player info panel hides all home UI; the step then waits in
				// HMGS_MAIN_WAIT for the three animation callbacks.
				if (!tutorialFlag && mainFunction.PlayerInfoPanel.ClickAction()) {
					soundManager.PlaySE(GenAudioRes.SEClips.DecideNormal);
					hmstep	= HMDefine.HMGS_MAIN_WAIT;
					StartUIShowHideAnimation(true);
				}
				break;

			// UI表示切替アニメーションの完了待ち
			case HMDefine.HMGS_MAIN_WAIT:
				bool waitAllUIAnim = isFinishedPlayerInfoPanelAnim;
				waitAllUIAnim &= isFinishedMaterialPanelAnim;
				waitAllUIAnim &= isFinishedAllUIAnim;

				// Example: after a hide animation isHideAnim is true, so the step goes to
				// HMGS_MAIN_HIDE; after a show animation it returns to HMGS_MAIN_DISP.
				if (waitAllUIAnim) {
					// もし最初の非表示アニメの場合だけ移行チェック有り
					hmstep = (isHideAnim == true) ? HMDefine.HMGS_MAIN_HIDE : HMDefine.HMGS_MAIN_DISP;
				}
				break;

			// 立ち絵タッチの動作
			case HMDefine.HMGS_MAIN_HIDE:
				// With the UI hidden, a touch released on the character only bounces it and plays
				// the touch voice; any other touch release starts the show animation.
				if (charaTouchArea.ActionClickUp()) {
					charaBounder.StartBound();
					soundManager.PlayVoice(voiceTouch);
				}
				else if (inputManager.GetSingleTouchUp()) {
					hmstep	= HMDefine.HMGS_MAIN_WAIT;
					StartUIShowHideAnimation(false);
				}
				break;
		}
	}
	
	// ホームメニュー系初期時のボタン押した時の動作
	private void BlinkUpdate()
	{
		// Acts on the frame blinkBtn.ClickAction returns true, testing the button against each
		// known one in turn. Scene changes go through LoadSceneEvent, and popups are opened by
		// setting hmmode and hmstep for Update to handle. Apart from the early returns, the press
		// ends by locking input and clearing blinkBtn.
		if (blinkBtn == null) {
			return;
		}

		if (blinkBtn.ClickAction()) {
			if (blinkBtn == btnSally) {
				// 抜錨可不可のエラー判定チェック
				CommonDef.SallyError chkString = CheckSallyError();

				// A sally error shows a popup and returns with blinkBtn still set;
				// GenInfoPopCloased later clears it and unlocks input.
				if (chkString != CommonDef.SallyError.None) {
					ShowUpSallyError(chkString);
					isLockScreen = true;
					return;
				}

				// The sally continues in FinishedMaterialPanelHideAnim, which captures the screen
				// and loads AreaSelectView once the material panel has finished hiding.
				mainFunction.MaterialInfoPanel.AnimationFinished = FinishedMaterialPanelHideAnim;
				mainFunction.HideMaterialInfo();
				isLockScreen = true;
			}

			// 機動部隊
			if (blinkBtn == btnManeuver) {
				LoadSceneEvent("ManeuverView");
			}

			if (blinkBtn == btnForm) {
				LoadSceneEvent("UnitOrganizationView");
			}

			// 入渠ドック
			if (blinkBtn == btnRepair) {
				if (appData.homeTutorialType == TutorialDef.HomeStartTutorial.Repair) {
					UAEventSender.SendTutorialEvent(UAEventSender.TutorialKey.Tuto063);
				}
				LoadSceneEvent("RepairLineView");
			}

			// 建造ドック
			if (blinkBtn == btnInvestigation) {
				sceneLoader.ivStartFunction = IVDefine.InvestigationStartFunction.none;
				LoadSceneEvent("InvestigationView");
			}

			// ショップ
			if (blinkBtn == btnShop) {
				LoadSceneEvent("ShopView");
			}

			if (blinkBtn == btnOrder) {
				LoadSceneEvent("OrderListView");
			}

			if (blinkBtn == btnReward) {
				hmmode	= HMDefine.HMGM_REWARD;
				hmstep	= HMDefine.HMGS_REWARD_INIT;
			}

			if (blinkBtn == btnPvP) {
				LoadSceneEvent("PVPView");
			}

			if (blinkBtn == btnRaid) {
				LoadSceneEvent("RaidView");
			}

			// Asked for every pressed button. When the banner panel claims the press but it is not
			// a banner action, the press is dropped without locking input.
			if (pnlEventBanner.UpdateButtonEvent(blinkBtn)) {
				if (pnlEventBanner.IsBannerAction(blinkBtn) == false) {
					blinkBtn = null;
					return;
				}

				// バナー選択時の動作
				// 前のボイスはストップ
				soundManager.StopVoice();
				// switchBanner() への呼び出しストップ
				pnlEventBanner.StopSwitchBannerTimer();

				// A banner whose event has an adv value other than 0 plays that ADV first, and
				// SwitchAdvToEventMain with PushBannerEvent then opens the event main popup;
				// otherwise the event main opens directly.
				if (eventInfoList[pnlEventBanner.selectedBanner].adv != 0) {
					eventUpdateFlag	= true;

					eventPanel		= Instantiate(Resources.Load<EventBase>("Prefabs/Event/EventADVBase"));
					eventPanel.transform.SetParent(SingletonMonoBehaviour<GlobalBox>.Instance.transform.FindChild("globalBoxCanvas"));
					eventPanel.transform.SetAsFirstSibling();
					eventPanel.transform.localScale		= Vector3.one;
					eventPanel.transform.localPosition	= Vector3.zero;
					eventPanel.Init(EventBase.Action.PushBannerEvent, eventInfoList[pnlEventBanner.selectedBanner].url);
				}
				else {		// ノーマル表示
					hmmode	= HMDefine.HMGM_EVENT_MAIN;
					hmstep	= HMDefine.HMGS_EVENT_INIT;
				}
			}

			if (blinkBtn == btnLifeCycle) {
				// 前のボイスはストップ
				soundManager.StopVoice();

				// The same level limit of 15 decides in preparation whether the life cycle button
				// is active.
				if (tutorialFlag == false && appData.playerPersonalData.lv <= 15) {
					hmmode = HMDefine.HMGM_LIFECYCLE;
					hmstep = HMDefine.HMGS_LIFECYCLE_INIT;
				}
			}

			if (blinkBtn == btnNewsList) {
				// 前のボイスはストップ
				soundManager.StopVoice();

				if (tutorialFlag == false) {
					hmmode = HMDefine.HMGM_NEWSLIST;
					hmstep = HMDefine.HMGS_NEWSLIST_INIT;
				}
			}

			if (blinkBtn == btnLobiCommunity && btnLobiCommunity != null && tutorialFlag == false) {
				// 前のボイスはストップ
				soundManager.StopVoice();

				LobiCommunityBridge.OpenCommunity();
				blinkBtn = null;
				return;
			}

			if (blinkBtn == btnSideMenu) {
				viewAnimator.SetBool(AnimatorParamNameSideMenuIn, true);
				imgOverlay.enabled = true;

				subMenusPopup.Show(SubMenuPopUpCallback);
			}

			// Each info panel press sets an animator flag that slides the panel in and stores the
			// panel kind in reqInfoType, which FinishShowUpInfoPanelShift and FinishHideInfoPanel
			// read; the event banner stays disabled until the panel hides.
			if (blinkBtn == infoPanelOrder) {
				viewAnimator.SetBool("ShowUpOrder", true);
				reqInfoType = HMDefine.InfoType.Order;
				pnlEventBanner.IsEnable = false;
			}

			if (blinkBtn == infoPanelInvestigation) {
				viewAnimator.SetBool("ShowUpInvestigation", true);
				reqInfoType = HMDefine.InfoType.Investigation;
				pnlEventBanner.IsEnable = false;
			}

			if (blinkBtn == infoPanelRepair) {
				viewAnimator.SetBool("ShowUpRepairLine", true);
				reqInfoType = HMDefine.InfoType.RepairLine;
				pnlEventBanner.IsEnable = false;
			}

			if (blinkBtn == infoPanelDispatch) {
				viewAnimator.SetBool("ShowUpDispatch", true);
				reqInfoType = HMDefine.InfoType.Dispatch;
				pnlEventBanner.IsEnable = false;
			}

			// btnMissionBingo may already be destroyed, and Unity's == then reports it as null.
			if (btnMissionBingo != null && blinkBtn == btnMissionBingo) {
				hmmode	= HMDefine.HMGM_MISSIONBINGO;
				hmstep	= HMDefine.HMGS_MISSiONBINGO_INIT;
			}

			isLockScreen = true;
			blinkBtn = null;
		}
	}

	// 「報酬受け取り画面」の動作
	private void DoHomePopupReward()
	{
		// Reward flow: INIT opens the list, LIST_DISP answers a single or all-rewards claim by
		// replacing the list with the confirmation popup, and closing the confirmation reopens the
		// list. The main screen is reached only by closing the list.
		switch (hmstep) {
			// 報酬リストを開始
			case HMDefine.HMGS_REWARD_INIT:
				hmstep	= HMDefine.HMGS_REWARD_LIST_DISP;
				hmstat	= HOME_VIEW_STAT_NONE;

				CreatePopup(popupRewardListPrefab);
				break;

			// 報酬リスト系の処理（報酬単体 or 全報酬受け取り）
			case HMDefine.HMGS_REWARD_LIST_DISP:
				switch (hmstat) {
					// 報酬単体受け取り
					case HOME_POPUP_BTN_GET_REWARD:
						// The selection and count are read before DeletePopup destroys the list
						// popup they come from, then handed to the confirmation popup.
						selRewardData = popupObj.GetComponent<HMPopupReward>().GetSelectedData;
						int rewardCnt = popupObj.GetComponent<HMPopupReward>().GetRewardsCount();

						DeletePopup();

						hmstep	= HMDefine.HMGS_REWARD_CONF;
						hmstat	= HOME_VIEW_STAT_NONE;

						CreatePopup(popupRewardConfPrefab);

						HMPopupRewardDone RDone1 = popupObj.GetComponent<HMPopupRewardDone>();
						RDone1.RewardsCount		= rewardCnt;
						RDone1.DoGetSelectedReward(selRewardData);
						break;

					// 全報酬受け取り
					case HOME_POPUP_BTN_GET_ALLREWARDS:
						int rewardCnt2 = popupObj.GetComponent<HMPopupReward>().GetRewardsCount();

						DeletePopup();

						hmstep	= HMDefine.HMGS_REWARD_CONF;
						hmstat	= HOME_VIEW_STAT_NONE;

						CreatePopup(popupRewardConfPrefab);

						HMPopupRewardDone RDone2 = popupObj.GetComponent<HMPopupRewardDone>();
						RDone2.RewardsCount		= rewardCnt2;
						RDone2.DoGetAllRewards();
						break;

					// リスト単体画面を閉じる
					case HOME_POPUP_BTN_CLOSE:
						hmmode	= HMDefine.HMGM_MAIN;
						hmstep	= HMDefine.HMGS_MAIN_DISP;
						hmstat	= HOME_VIEW_STAT_NONE;
						isLockScreen = false;
						break;
				}
				break;

			// 報酬確認画面
			case HMDefine.HMGS_REWARD_CONF:
				if (hmstat == HOME_POPUP_BTN_CLOSE) {
					DeletePopup();

					hmstep	= HMDefine.HMGS_REWARD_LIST_DISP;
					hmstat	= HOME_VIEW_STAT_NONE;

					CreatePopup(popupRewardListPrefab);
				}
				break;
		}
	}

	private void DoHomePopupMissionBingo()
	{
		switch (hmstep) {
			// ミッションビンゴ開始
			case HMDefine.HMGS_MISSiONBINGO_INIT:
				hmstep	= HMDefine.HMGS_MISSIONBINGO_DISP;
				hmstat	= HOME_VIEW_STAT_NONE;

				soundManager.StopVoice();

				// ビンゴウィンドウを開いた際のコライダーOFF
				characterImage.GetComponent<Collider2D>().enabled	= false;
				// Turns off the colliders of the stand image and of each menu button that has one,
				// so touches behind the bingo popup do nothing; the close step turns them all back
				// on.
				for(int i = 0; i < menuButtons.Count; i++) {
					if (menuButtons[i].GetComponent<Collider2D>() != null) {
						menuButtons[i].GetComponent<Collider2D>().enabled	= false;
					}
				}

				CreatePopup(popupMissionBingoPrefab);

				var bingo = popupObj.GetComponent<MissionBingoPopup>();
				bingo.UserLV = appData.playerPersonalData.lv;

				sceneLoader.ivStartFunction = IVDefine.InvestigationStartFunction.none;
				break;

			// ビンゴ画面を閉じる
			case HMDefine.HMGS_MISSIONBINGO_DISP:
				if (hmstat == HOME_POPUP_BTN_CLOSE) {
					DeletePopup();

					// With no next card, the button is removed from the polled list and destroyed.
					if (isNextBingo == false) {
						RemoveMenuBtn(btnMissionBingo);
						Destroy(btnMissionBingo.gameObject);
					}

					characterImage.GetComponent<Collider2D>().enabled	= true;
					for(int i = 0; i < menuButtons.Count; i++) {
						if (menuButtons[i].GetComponent<Collider2D>() != null) {
							menuButtons[i].GetComponent<Collider2D>().enabled	= true;
						}
					}

					hmmode	= HMDefine.HMGM_MAIN;
					hmstep	= HMDefine.HMGS_MAIN_DISP;
					hmstat	= HOME_VIEW_STAT_NONE;
					isLockScreen = false;
				}
				break;
		}
	}

	private void DoHomePopupSubmenu()
	{
		// Submenu mode: INIT only moves to DISP, DISP reacts to the dictionary, room and close
		// values, and HMGS_SUBMENU_LIFECYCLE plays the life cycle popup's out animation on close
		// rather than destroying it.
		switch (hmstep) {
			case HMDefine.HMGS_SUBMENU_INIT:
				hmstep		= HMDefine.HMGS_SUBMENU_DISP;
				hmstat		= HOME_VIEW_STAT_NONE;
				break;
			case HMDefine.HMGS_SUBMENU_DISP:
				switch (hmstat) {
					// キャラ図鑑へ
					case HOME_POPUP_DICTIONARY:
						isLockScreen = true;
						LoadSceneEvent("CharaDictionaryView");
						break;

					// 部屋編集へ
					case HOME_POPUP_BTN_REARRANGE_ROOM:
						isLockScreen = true;
						LoadSceneEvent("RearrangeRoomView");
						break;

					// メインメニューへ
					case HOME_POPUP_BTN_CLOSE:
						DeletePopup();
						hmmode	= HMDefine.HMGM_MAIN;
						hmstep	= HMDefine.HMGS_MAIN_DISP;
						hmstat	= HOME_VIEW_STAT_NONE;
						isLockScreen = false;
						break;
				}
				break;
			case HMDefine.HMGS_SUBMENU_LIFECYCLE:
				if (hmstat == HOME_POPUP_BTN_CLOSE) {
					popupObj.GetComponent<Animator>().Play("BattalionDissolvePopupOut");

					hmmode	= HMDefine.HMGM_MAIN;
					hmstep	= HMDefine.HMGS_MAIN_DISP;
					hmstat	= HOME_VIEW_STAT_NONE;
					// Home input stays locked while the side menu's own lock is lifted, so control
					// returns to the side menu; SidePanelAnimFadeFinish unlocks the home screen
					// when the side menu slides out.
					isLockScreen = true;
					subMenusPopup.IsLockScreen = false;
				}
				break;
		}
	}
	
	// 結婚エフェクトの表示確認
	private void CheckMariageEff()
	{
		// Creates the marriage effect once when the save setting is on and destroys it when the
		// setting is off, so calling it again after the side menu toggles the setting brings the
		// effect in line.
		if (isMariageUnit == false) {
			return;
		}

		if (appData.savedata.isMariageHomeEff) {
			if (goMariageEff == null) {
				goMariageEff = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/UnitOrganizationView/Organization/Eff/CharacterMarriageEffect"));
			}
		}
		else {
			if (goMariageEff != null) {
				Destroy(goMariageEff);
				goMariageEff = null;
			}
		}
	}

	/// <summary>
	/// Posts the virtual money product request and polls each frame while it is connecting. On
	/// success the purchase singleton is set up and preparation moves on only in
	/// OnInitializedUnityIAP; on any other result it moves to ReqestHomeData at once.
	/// </summary>
	IEnumerator WaitPurchaseVMList()
	{
		netManager.PostRequest(Quarotor.Common.Network.WWWDef.APIType.VMPurchaseCoinsInfo);

		while (netManager.WWWState == Quarotor.Common.Network.WWWDef.WWWState.Connecting) {
			yield return null;
		}

		switch (netManager.Result) {
			case Quarotor.Common.Network.WWWDef.Result.Success:
				VMList vmList = JsonUtil.Deserialize<VMList>(netManager.GetReponsJSON());
				Quarotor.Foundation.SingletonMonoBehaviour<PurchaseVirtualMoney>.Instance.SetUp(vmList, OnInitializedUnityIAP);
				break;
		
			case Quarotor.Common.Network.WWWDef.Result.TimeOut:
			default:
				prepareStep = PrepareSceneStep.ReqestHomeData;
				break;
		}
	}

	private void OnInitializedUnityIAP(bool isInitialized)
	{
		// Runs whether or not initialization succeeded; preparation continues either way.
		prepareStep = PrepareSceneStep.ReqestHomeData;
	}

	private void OnCheckReceiptResult(ResultPayment result)
	{
		// Ends a receipt check started in preparation or in the purchase recovery flow;
		// ShowRetryPaymentResultPopup then returns to FinishPrepare directly or after its popup
		// closes.
		HideLoadCircle();
		
		ShowRetryPaymentResultPopup();
	}

	// イベント版のメイン
	private void DoHomePopupEventMain()
	{
		// Event main flow. INIT replays the main BGM, creates the event main popup and initializes
		// it with the selected banner's event. DISP replaces the popup (detail, recovery, serial
		// codes), leaves the scene, or closes. Each sub-popup's close returns to INIT, which
		// builds the main popup again.
		switch (hmstep) {
			// イベントのメイン開始
			case HMDefine.HMGS_EVENT_INIT:
				soundManager.StopVoice();
				soundManager.PlayBGM(GenAudioRes.BGMClips.MainMenu);
				hmstep	= HMDefine.HMGS_EVENT_DISP;
				hmstat	= HOME_VIEW_STAT_NONE;

				CreatePopup(popupEventMainPrefab);
				var mainScene = popupObj.GetComponent<HMPopupEventMain>();

				characterImage.GetComponent<Collider2D>().enabled	= false;

				// With no events the popup is created but not initialized.
				if (eventInfoList != null && eventInfoList.Count != 0) {
					mainScene.Init(eventInfoList[pnlEventBanner.selectedBanner]);
				}
				break;

			// イベントのメイン系処理
			case HMDefine.HMGS_EVENT_DISP:
				switch (hmstat) {
					case HOME_POPUP_BTN_EVENT_DETAIL:
						DeletePopup();

						hmstep	= HMDefine.HMGS_EVENT_DETAIL_DISP;
						hmstat	= HOME_VIEW_STAT_NONE;

						CreatePopup(popupEventDetailPrefab);
						break;

					// 通常海域
					case HOME_POPUP_BTN_EVENT_AREASELECT:
						// Scene-loading cases reset hmstat first, so the next frame does not start
						// the same load again while the asynchronous load runs.
						hmstat = HOME_VIEW_STAT_NONE;
						// The screen is captured before the scene change, so captureTex holds the
						// current home screen.
						TakeCapture();
						LoadSceneEvent("AreaSelectView");
						break;

					// オーダー報酬判定
					case HOME_POPUP_BTN_EVENT_ORDERLIST:
						hmstat = HOME_VIEW_STAT_NONE;
						sceneLoader.OrderListViewStartTab = 5;
						LoadSceneEvent("OrderListView");
						break;

					case HOME_POPUP_BTN_EVENT_CHARA_RECOVER:
						DeletePopup();

						hmstep = HMDefine.HMGS_EVENT_CHARA_RECOVER_CONF;
						hmstat = HOME_VIEW_STAT_NONE;

						soundManager.StopVoice();

						CreatePopup(popupEventCharaRecoverConfPrefab);
						break;

					case HOME_POPUP_BTN_EVENT_SERIALCODE_LIST:
						DeletePopup();
						hmstep = HMDefine.HMGS_EVENT_SERIALCODE_LIST;
						hmstat = HOME_VIEW_STAT_NONE;

						CreatePopup(popupEventSerialCodeListPrefab);
						break;

					case HOME_POPUP_BTN_EVENT_PVP:
						hmstat = HOME_VIEW_STAT_NONE;
						LoadSceneEvent("PVPView");
						break;

					case HOME_POPUP_BTN_LIMITED_PRODUCTION:
						hmstat = HOME_VIEW_STAT_NONE;
						sceneLoader.ivStartFunction = IVDefine.InvestigationStartFunction.SpecialGirlMake;
						LoadSceneEvent("InvestigationView");
						break;

					case HomePopupBtnSPEquipMake:
						hmstat = HOME_VIEW_STAT_NONE;
						sceneLoader.ivStartFunction = IVDefine.InvestigationStartFunction.SPEquipMake;
						LoadSceneEvent("InvestigationView");
						break;

					case HomePopupBtnRaid:
						hmstat = HOME_VIEW_STAT_NONE;
						LoadSceneEvent("RaidView");
						break;

					case HomePopupBtnElection:
						hmstat = HOME_VIEW_STAT_NONE;
						LoadSceneEvent("ElectionView");
						break;

					// メインメニューへ
					case HOME_POPUP_BTN_CLOSE:
						// Closing takes two frames: this step stops the voice, restarts the BGM
						// and clears event resources, and HMGS_EVENT_CLOSE then deletes the popup
						// and returns to the main screen.
						hmstep = HMDefine.HMGS_EVENT_CLOSE;
						hmstat = HOME_VIEW_STAT_NONE;

						soundManager.StopVoice();
						soundManager.PlayBGM(GenAudioRes.BGMClips.MainMenu);

						EventResourceManager.Instance.ClearMemory();
						break;
				}
				break;

			// イベントボタン詳細へ
			case HMDefine.HMGS_EVENT_DETAIL_DISP:
				if (hmstat == HOME_POPUP_BTN_CLOSE) {
					hmstep	= HMDefine.HMGS_EVENT_INIT;
					hmstat	= HOME_VIEW_STAT_NONE;
				}
				break;

			// キャラ回復ポップ
			case HMDefine.HMGS_EVENT_CHARA_RECOVER_CONF:
				if (hmstat == HOME_POPUP_BTN_EVENT_CHARA_RECOVER_DO) {
					DeletePopup();

					hmstep = HMDefine.HMGS_EVENT_CHARA_RECOVER_DONE;
					hmstat = HOME_VIEW_STAT_NONE;

					CreatePopup(popupEventCharaRecoverDonePrefab);
				}

				if (hmstat == HOME_POPUP_BTN_CLOSE) {
					hmstep	= HMDefine.HMGS_EVENT_INIT;
					hmstat	= HOME_VIEW_STAT_NONE;
				}
				break;

			// キャラ回復完了ポップ
			case HMDefine.HMGS_EVENT_CHARA_RECOVER_DONE:
				if (hmstat == HOME_POPUP_BTN_CLOSE) {
					hmstep	= HMDefine.HMGS_EVENT_INIT;
					hmstat	= HOME_VIEW_STAT_NONE;
				}
				break;

			// メインメニューへ
			case HMDefine.HMGS_EVENT_CLOSE:
				DeletePopup();
				hmmode	= HMDefine.HMGM_MAIN;
				hmstep	= HMDefine.HMGS_MAIN_DISP;
				hmstat	= HOME_VIEW_STAT_NONE;
				isLockScreen = false;
				characterImage.GetComponent<Collider2D>().enabled	= true;
				break;
		}
	}

	public void DoHomePopupLifeCycle()
	{
		switch (hmstep) {
			// ライフサイクル
			case HMDefine.HMGS_LIFECYCLE_INIT:
				// Deletes any popup still held before opening the life cycle popup.
				DeletePopup();
				hmstep	= HMDefine.HMGS_LIFECYCLE_DISP;
				hmstat	= HOME_VIEW_STAT_NONE;

				CreatePopup(popupLifeCyclePrefab);
				break;

			// ライフサイクル画面の処理
			case HMDefine.HMGS_LIFECYCLE_DISP:
				if (hmstat == HOME_POPUP_BTN_CLOSE) {
					hmstep = HMDefine.HMGS_LIFECYCLE_CLOSE;
					hmstat = HOME_VIEW_STAT_NONE;
				}
				break;

			// メインメニューへ
			case HMDefine.HMGS_LIFECYCLE_CLOSE:
				// The popup plays its out animation rather than being destroyed here; the collider
				// and input are restored at once.
				popupObj.GetComponent<Animator>().Play("BattalionDissolvePopupOut");

				hmmode	= HMDefine.HMGM_MAIN;
				hmstep	= HMDefine.HMGS_MAIN_DISP;
				hmstat	= HOME_VIEW_STAT_NONE;
				isLockScreen = false;
				characterImage.GetComponent<Collider2D>().enabled	= true;
				break;
		}
	}

	public void DoHomePopupNewsList()
	{
		// The news popup is not held in popupObj. ClosedHomeNewsPopup moves the step to
		// HMGS_NEWSLIST_CLOSE, and DISP only waits for that.
		switch (hmstep) {
			// 新着リポート
			case HMDefine.HMGS_NEWSLIST_INIT:
				DeletePopup();
				hmstep	= HMDefine.HMGS_NEWSLIST_DISP;
				hmstat	= HOME_VIEW_STAT_NONE;

				ShowNewsPopup(true);
				break;

			// おしらせ表示中
			case HMDefine.HMGS_NEWSLIST_DISP:
				break;

			// メインメニューへ
			case HMDefine.HMGS_NEWSLIST_CLOSE:
				hmmode		= HMDefine.HMGM_MAIN;
				hmstep		= HMDefine.HMGS_MAIN_DISP;
				hmstat		= HOME_VIEW_STAT_NONE;
				isLockScreen = false;
				characterImage.GetComponent<Collider2D>().enabled	= true;
				break;
		}
	}

	private void CreatePopup(GameObject _popupObj)
	{
		// Stores the new instance in popupObj, replacing whatever reference was held. SetParent
		// keeps the world transform by default, so scale and local position are reset afterwards
		// to place the popup at uiRoot's origin at its own size.
		popupObj = (GameObject)Instantiate(_popupObj);
		popupObj.transform.SetParent(uiRoot);
		popupObj.transform.localScale = Vector3.one;
		popupObj.transform.localPosition = Vector3.zero;
	}

	private void DeletePopup()
	{
		// Does nothing when no popup is held; otherwise destroys it and nulls the reference so
		// Update's popupObj check passes at once.
		if (popupObj != null) {
			Destroy(popupObj);
			popupObj = null;
		}
	}

	// スクリーンキャプチャをとって、背景に与える
	private void TakeCapture()
	{
		// The capture is taken even when captureTex is missing. The sprite covers the whole
		// texture with a centred pivot, and DontDestroyOnLoad keeps the capture object through the
		// scene change.
		Texture2D screenTex = sceneLoader.CaptureScreen();

		if (captureTex == null) {
			return;
		}

		captureTex.sprite = Sprite.Create(screenTex, new Rect(0, 0, screenTex.width, screenTex.height), new Vector2(0.5f, 0.5f));
		DontDestroyOnLoad(captureTex.gameObject);
	}

	private void LoadSceneEvent(string nextSceneName)
	{
		// Stops the voice, starts the asynchronous load without waiting, and moves mainFunction
		// back under the global box so it is no longer a child of this view.
		soundManager.StopVoice();
		sceneLoader.LoadNextScene(nextSceneName, SceneLoader.SwitchType.AsyncNoWait);
		MainFunctionReturnToGlobal();
	}

	public void LoadSceneEventStart(string sceneName)
	{
		LoadSceneEvent(sceneName);
	}

	private void MainFunctionToSetMyChild()
	{
		mainFunction.transform.SetParent(uiRoot);
		mainFunction.transform.localScale = Vector3.one;
		mainFunction.transform.localPosition = Vector3.zero;
		// Taking the overlay's sibling index puts mainFunction directly before the overlay, which
		// shifts up by one, so the overlay and side menu still draw above it.
		mainFunction.transform.SetSiblingIndex(imgOverlay.transform.GetSiblingIndex());
	}
	
	private void MainFunctionReturnToGlobal()
	{
		mainFunction.transform.SetParent(SingletonMonoBehaviour<GlobalBox>.Instance.MainFunctionCanvas);
		mainFunction.transform.localScale = Vector3.one;
		mainFunction.transform.localPosition = Vector3.zero;
	}

	private void LockMenusWithoutOne(UGUIMenuButton btn)
	{
		// Disables every polled button except btn; passing null disables all of them.
		foreach (UGUIMenuButton currentbtn in menuButtons) {
			if (btn != currentbtn) {
				currentbtn.IsEnable = false;
			}
		}
	}

	private void LoadTutorialOperatorImage()
	{
		// Picks the operator pose by tutorial type, smiling only for the finish tutorial, and
		// starts loading it; the LoadOperatorImage step polls that load.
		operatorStandImagePath = string.Empty;
		switch (appData.homeTutorialType) {
			case TutorialDef.HomeStartTutorial.Combat:
			case TutorialDef.HomeStartTutorial.Mission:
			case TutorialDef.HomeStartTutorial.Repair:
				operatorStandImagePath = CommonRes.GetOperatorImagePath(CommonRes.OperatorPoseType.HandOnHip, CommonRes.Accessories.Cap, CommonRes.OperatorExpression.Normal);
				break;
			case TutorialDef.HomeStartTutorial.Finish:
				operatorStandImagePath = CommonRes.GetOperatorImagePath(CommonRes.OperatorPoseType.HandOnHip, CommonRes.Accessories.Cap, CommonRes.OperatorExpression.Smile);
				break;
		}

		bundleManager.LoadAssetBundle(operatorStandImagePath, true);
	}

	// もしチュートリアルがあったらセットする
	private void SetTutorialPanel()
	{
		// Creates the tutorial box under uiRoot inactive and starts the section for the current
		// tutorial type. Combat leaves only the sally button usable, Repair only the repair
		// button, Mission none until Update enables the order button on the last page, and Finish
		// disables every polled button until the tutorial ends.
		homeTutorial	= Instantiate(Resources.Load<TutorialHome>("Prefabs/Tutorial/HomeTutorialBox"));
		homeTutorial.transform.SetParent(uiRoot);
		homeTutorial.transform.localScale		= Vector3.one;
		homeTutorial.transform.localPosition	= Vector3.zero;
		homeTutorial.gameObject.SetActive(false);

		switch (appData.homeTutorialType) {
			case TutorialDef.HomeStartTutorial.Combat:
				LockMenusWithoutOne(btnSally);
				homeTutorial.ShowAndInit(TutorialDef.Section.HomeToSally, operatorStandImage);
				break;
			case TutorialDef.HomeStartTutorial.Mission:
				LockMenusWithoutOne(null);
				homeTutorial.ShowAndInit(TutorialDef.Section.OrderList, operatorStandImage);
				break;
			case TutorialDef.HomeStartTutorial.Repair:
				LockMenusWithoutOne(btnRepair);
				homeTutorial.ShowAndInit(TutorialDef.Section.Repair, operatorStandImage);
				break;
			case TutorialDef.HomeStartTutorial.Finish:
				homeTutorial.ShowAndInit(TutorialDef.Section.Finish, operatorStandImage);

				foreach (UGUIMenuButton btn in menuButtons) {
					btn.IsEnable = false;
				}
				break;
		}
	}

	/// <summary>
	/// Advances preparation one step per call and returns true only on the frame the screen opens
	/// normally. Steps that wait for the network, bundles, popups or callbacks return false and are
	/// tried again next frame.
	/// </summary>
	private bool UpdatePrepareScene()
	{
		switch (prepareStep) {
			case PrepareSceneStep.ReqestCheckReceiptData:
				// リトライがあれば浮いているレシート分だけ確認にいく
				if (SingletonMonoBehaviour<PurchaseVirtualMoney>.Instance.CheckReceipt(OnCheckReceiptResult)) {
					loadPanel.Hide(0f);
					loadPanel.ShowUp(0.2f);
					
					prepareStep = PrepareSceneStep.WaitCheckReceiptDataResponse;
				}
				else {
					prepareStep = PrepareSceneStep.ReqestHomeData;
				}
				break;

			case PrepareSceneStep.WaitCheckReceiptDataResponse:
				break;

			case PrepareSceneStep.ReqestHomeData:
				// The stand image stays hidden until FinishPrepare, so the placeholder sprite is
				// not seen while data loads.
				characterImage.enabled = false;
				if (noConnectingMode == false) {
					netManager.PostRequest(Quarotor.Common.Network.WWWDef.APIType.HomeInfo);
				}

				// The load panel is shown only when the scene loader's own loading screen is not
				// up.
				if (sceneLoader.IsLoaderActive() == false) {
					loadPanel.ShowUp(0.2f);
				}

				prepareStep = PrepareSceneStep.WaitHomeDataResponse;
				break;

			case PrepareSceneStep.WaitHomeDataResponse:
				string str = string.Empty;
				// Without a connection the bundled dummy JSON is used; with one, the step waits
				// until the request finishes.
				if (noConnectingMode) {
					str = Resources.Load<TextAsset>("Data/JSON/HomeDummyData").text;
				}
				else if (netManager.WWWState == Quarotor.Common.Network.WWWDef.WWWState.Finish) {
					if (netManager.Result == Quarotor.Common.Network.WWWDef.Result.Success) {
						str = netManager.GetReponsJSON();
					}
					else {
						// A failed request leaves the home screen: an api_res.code of 3 leads to
						// MaintenanceView and any other failure to TitleView. prepareStep is left
						// as it is while the scene is replaced.
						sceneLoader.ForceCloseLoader();

						if (netManager.GeneralResponseParam.api_res.code == 3) {
							sceneLoader.LoadNextScene("MaintenanceView", SceneLoader.SwitchType.AsyncNoWait);
							return false;
						}

						sceneLoader.LoadNextScene("TitleView", SceneLoader.SwitchType.AsyncNoWait);
						return false;
					}
				}
				else {
					return false;
				}
			
				// The same JSON text is deserialized twice, as HomeDat and as PlayerPersonalDat,
				// and fields are taken from both.
				HomeDat hmResponsedat		= JsonUtil.Deserialize<HomeDat>(str);

				SetRepairLineInfo(hmResponsedat.repair);
				SetInvestigationInfo(hmResponsedat.make);
				SetOrderLineSet(hmResponsedat.odr.info);	// 出撃情報

				if (hmResponsedat.leader != null) {
					if (hmResponsedat.leader.mrg == 1) {
						isMariageUnit = true;
					}

					PreloadDamageSmoke((UnitDef.UnitState)hmResponsedat.leader.state);
				}

				// 遠征帰投情報
				if (dispatchResultList.Count <= 0) {
					// Dispatch results are taken only when none are pending, so entries still
					// queued from an earlier parse are not replaced.
					dispatchResultList = hmResponsedat.dispatch_res;
				}
				SetDispathInfo(hmResponsedat.dispatch);

				ExtraLBInfo = null;
				// Each login bonus is kept only when its block exists, login is 1 and it has
				// items; otherwise its field stays null and no popup opens for it.
				if (hmResponsedat.cml_extra != null && hmResponsedat.cml_extra.login == 1 && hmResponsedat.cml_extra.items.Count > 0) {
					ExtraLBInfo = hmResponsedat.cml_extra;
				}

				// 初心者ログインボーナス情報
				beginneLBInfo = null;
				if (hmResponsedat.cml_rk != null && hmResponsedat.cml_rk.login == 1 && hmResponsedat.cml_rk.items.Count > 0) {
					beginneLBInfo = hmResponsedat.cml_rk;
				}

				// ログインボーナス情報
				loginBonusInfo = null;
				if (hmResponsedat.lgin.login == 1 && hmResponsedat.lgin.items.Count > 0) {
					loginBonusInfo = hmResponsedat.lgin;
				}

				// 累計ログインボーナス情報
				totalLoginBonusInfo = null;
				if (hmResponsedat.cml != null && hmResponsedat.cml.login == 1 && hmResponsedat.cml.items.Count > 0) {
					totalLoginBonusInfo = hmResponsedat.cml;
				}

				// スタンプカードログインボーナス情報
				stampCardLBInfo = null;
				if (hmResponsedat.stamp != null && hmResponsedat.stamp.login == 1) {
					stampCardLBInfo = hmResponsedat.stamp;
				}

				// ミッションビンゴ
				if (hmResponsedat.bng.flg != 0) {
					// A bingo flag of 0 destroys and unlists the button; with the flag set, a
					// number of 0 leaves the balloon untouched.
					if (hmResponsedat.bng.num != 0) {
						SetMisBingoNumber(hmResponsedat.bng.num);
					}
				}
				else {
					if (btnMissionBingo != null) {
						Destroy(btnMissionBingo.gameObject);
						RemoveMenuBtn(btnMissionBingo);
					}
				}

				// PvPコスト
				SetPvPCost(hmResponsedat.pvp.life);

				// An is_open of 0 shows the cool-time window text and dims the PvP icon.
				if (hmResponsedat.pvp.info.is_open == 0) {
					coolTimeMsg.enabled = true;
					coolTimeMsg.text = "クールタイム中\n" + hmResponsedat.pvp.cool.start + "～" + hmResponsedat.pvp.cool.end;
					pvpIcon.color = HMDefine.PVPIconHideColor;
				}

				// Raidコスト
				SetRaidCost(hmResponsedat.raid.life, hmResponsedat.alarm.encount);
				// Raidアラーム情報ふたつ(下部メニューと右上メニュー)
				mainFunction.SetRaidAlarm(hmResponsedat.alarm);
				// The raid alarm is applied twice: mainFunction updates its own menu, and
				// SetRaidAlarm updates the sally and raid buttons here.
				SetRaidAlarm(hmResponsedat.alarm);

				if (hmResponsedat.raid.rescue > 0) {
					Transform imgNotice = btnRaid.transform.FindChild("imgNotice");
					imgNotice.GetComponent<Image>().enabled = true;
				}

				#region            
				if (hmResponsedat.adv != null) {
                	homeAdvPlayFlag = false;
                	if(hmResponsedat.adv.flg == 1 && hmResponsedat.adv.file != null) {
                    	homeAdvPlayFlag = true;
                    	homeAdvPlayScenario = hmResponsedat.adv.file;
                	}
            	}
				#endregion

				PlayerPersonalDat hmResPlayerData		= JsonUtil.Deserialize<PlayerPersonalDat>(str);

				// チュートリアルタイプ
				appData.homeTutorialType = (TutorialDef.HomeStartTutorial)hmResponsedat.tuto;

				// ユニット、装備数データ
				appData.playerPersonalData.ownedUnitCount	= hmResponsedat.chara_num;
				appData.playerPersonalData.ownedUnitLimit	= hmResponsedat.chara_max;
				appData.playerPersonalData.ownedEquipCount	= hmResponsedat.arms_num;
				appData.playerPersonalData.ownedEquipLimit	= hmResponsedat.arms_max;

				// Any tutorial type other than Combat counts as having finished the combat
				// tutorial.
				if (appData.homeTutorialType != TutorialDef.HomeStartTutorial.Combat) {
					appData.savedata.isCombatTutorialFinished = true;
				}

				tutorialFlag = (appData.homeTutorialType == TutorialDef.HomeStartTutorial.None) ? false : true;
				// チュートリアル途中の場合は、中断データはなくす
				if (tutorialFlag) {
					// During a tutorial any suspended battle is discarded.
					appData.savedata.isCombatSuspendFlag = false;
					appData.combatGameData.Clear();
				}

				// Outside tutorials the ability data is stored and shown.
				if (!tutorialFlag) {
					// チュートリアル時は登録されず、注目状態の場合のみ生成時に置換するため
					appData.playerPersonalData.abl = hmResponsedat.abl;
					mainFunction.CreateAblShowFocus();
					mainFunction.UpdatePlayerAbl();
				}

				// PvPとか戦闘続行のチェック
				switch (appData.combatGameData.combatType) {
					// Decides whether suspended battle data survives. A normal battle is kept only
					// when the server token tkn is positive and equals the stored token; maneuver
					// and PvP data are always cleared; raid data is kept while the suspend flag is
					// set; other modes are cleared. Example: a normal battle stored with token 42
					// is kept for tkn 42 and cleared for 43 or 0.
					case CombatDef.CombatMode.normal:
					case CombatDef.CombatMode.maneuver:
					case CombatDef.CombatMode.pvp:
						if (hmResponsedat.tkn > 0) {
							if (appData.combatGameData.token != hmResponsedat.tkn) {
								appData.savedata.isCombatSuspendFlag = false;
								appData.combatGameData.Clear();
							}

							switch (appData.combatGameData.combatType) {
								case CombatDef.CombatMode.maneuver:
								case CombatDef.CombatMode.pvp:
									appData.savedata.isCombatSuspendFlag = false;
									appData.combatGameData.Clear();
									break;
							}
						}
						else {
							appData.savedata.isCombatSuspendFlag = false;
							appData.combatGameData.Clear();
						}
						break;

					case CombatDef.CombatMode.raid:
						if (!appData.savedata.isCombatSuspendFlag) {
							appData.combatGameData.Clear();
						}
						break;

					default:
						appData.savedata.isCombatSuspendFlag = false;
						appData.combatGameData.Clear();
						break;
				}

				// お知らせ
				if (tutorialFlag == false && appData.isReadNews == false) {
					// Startup news shows only outside tutorials and when news has not been read
					// yet; the list itself is always stored for the news button.
					newsFlag = ((hmResponsedat.news != null) && (hmResponsedat.news.Count > 0)) ? true : false;
				}

				newsInfoList = hmResponsedat.news;

				// イベント情報をセット
				eventInfoList = hmResponsedat.evnt;

				// 機動部隊
				if (hmResPlayerData.lv < CommonDef.AllowToExercisesLevel) {
					// The level gates use the level from this response, before appData's level is
					// updated further down.
					btnManeuver.IsEnable = false;

					if (tutorialFlag == false) {
						btnManeuver.SetLockInfo(HomeManeuversButton.LockInfo.None);
					}
				}

				// PvP
				if (hmResPlayerData.lv < CommonDef.PermitPVPLv) {
					DebugEx.Log("無許可");
					btnPvP.IsEnable = false;

					if (tutorialFlag == false) {
						btnPvP.GetComponent<BaloonCtrl>().PlayAnim();
					}
				}

				// メインメニューロック関連
				mainFunction.LockTargetMenuBtn(MainFunction.MenuId.MenuPVP, (hmResPlayerData.lv >= CommonDef.PermitPVPLv));

				// 報酬数
				rewardCount = hmResponsedat.rct;
				// Zero or fewer rewards disables the button; otherwise the count and balloon
				// animation are shown.
				if (rewardCount <= 0) {
					btnReward.IsEnable = false;
				}
				else {
					btnReward.SetNumber(rewardCount);
					btnReward.transform.FindChild("baloon").GetComponent<Animator>().Play(HMDefine.HashIDBaloonAnim);
				}

				// 名前か画像のないリーダーはいないものとする
				if (hmResPlayerData.leader != null) {
					// A leader with an empty name or image is dropped, so the default stand image
					// and voice are used and CheckSallyError reports the missing leader.
					if (string.IsNullOrEmpty(hmResPlayerData.leader.name) || string.IsNullOrEmpty(hmResPlayerData.leader.img)) {
						hmResPlayerData.leader = null;
					}
				}

				appData.playerPersonalData.leader = hmResPlayerData.leader;

				appData.playerPersonalData.lv = hmResPlayerData.lv;
				appData.playerPersonalData.title = hmResPlayerData.title;
				appData.playerPersonalData.mat = hmResPlayerData.mat;
				appData.playerPersonalData.name = hmResPlayerData.name;

				appData.playerPersonalData.furnitures = hmResPlayerData.furnitures;

				// PlayerFuel etc.
				mainFunction.PlayerAmmo		= appData.playerPersonalData.mat.amm.ToString();
				mainFunction.PlayerFuel		= appData.playerPersonalData.mat.fuel.ToString();
				mainFunction.PlayerSteel	= appData.playerPersonalData.mat.steel.ToString();
				mainFunction.PlayerName		= appData.playerPersonalData.name;
				mainFunction.PlayerLv		= appData.playerPersonalData.lv.ToString();
				mainFunction.PlayerGrade	= appData.playerPersonalData.title;

				// ロード待ちになるアセットリストアップ

				string characterVoice = string.Empty;
				// Without a leader a fixed default voice name is used and mrgNum stays 0.
				int mrgNum = 0;

				if (appData.playerPersonalData.leader == null) {
					characterVoice = "bg_00001";
					mrgNum = 0;
				}
				else {
					characterVoice = appData.playerPersonalData.leader.voice;
					mrgNum = appData.playerPersonalData.leader.mrg;
				}

				// ロード待ちのアセットリスト
				loadAssetPathList.Clear();

				// リーダー立ち絵
				loadAssetPathList.Add(GetLeaderUnitStandImagePath());

				// リーダーボイス
				string assetName = characterVoice + VoiceDef.VoiceClass._leader_voice;
				// The voice bundle name is the voice name plus the leader voice class, converted
				// with the marriage number. Load order matters: index 0 is the stand image, 1 the
				// leader voice bundle, and 2, only with dispatch results, the first result's voice
				// bundle; LoadLeaderUnitImage reads them by these indices.
				assetName = VoiceDef.ConvertAssetBaseName(assetName, mrgNum);
				string assetNamePath = VoiceDef.GetVoiceRootPath(characterVoice) + assetName;
				loadAssetPathList.Add(assetNamePath);

				// 更新時のリーダー動作用のボイスロード
				if (dispatchResultList.Count > 0) {
					assetName = dispatchResultList[0].leader + VoiceDef.VoiceClass._leader_voice;
					assetName = VoiceDef.ConvertAssetBaseName(assetName, dispatchResultList[0].mrg);
					assetNamePath = VoiceDef.GetVoiceRootPath(dispatchResultList[0].leader) + assetName;
					loadAssetPathList.Add(assetNamePath);
				}

				// Outside tutorials and in the finish tutorial, event banners are preloaded first
				// and the bundle load starts only after they report loaded; in the other cases the
				// bundles load at once.
				if (tutorialFlag == false || appData.homeTutorialType == TutorialDef.HomeStartTutorial.Finish) {
					if (eventInfoList != null && eventInfoList.Count > 0) {
						pnlEventBanner.IsVisible = true;
						pnlEventBanner.StartPreloadBanner(eventInfoList);
						prepareStep = PrepareSceneStep.LoadEventBannerImage;
					}
					else {
						pnlEventBanner.IsVisible = false;

						bundleManager.LoadAssetBundles(loadAssetPathList.ToArray(), true);
						prepareStep = PrepareSceneStep.LoadLeaderUnitImage;
					}
				}
				else {
					pnlEventBanner.IsVisible = false;

					bundleManager.LoadAssetBundles(loadAssetPathList.ToArray(), true);
					prepareStep = PrepareSceneStep.LoadLeaderUnitImage;
				}

				// オーダー数の表示
				if (hmResponsedat.odr.num > 0) {
					// A positive order count shows the balloon with the number.
					btnOrder.transform.FindChild("baloon").GetComponent<Image>().enabled = true;
					btnOrder.transform.FindChild("baloon/dispNumText").GetComponent<Text>().enabled = true;
					btnOrder.transform.FindChild("baloon/dispNumText").GetComponent<Text>().text = hmResponsedat.odr.num.ToString();
					btnOrder.transform.FindChild("baloon").GetComponent<Animator>().Play(HMDefine.HashIDBaloonAnim);
				}

				// 上部メッセージ
				uiRoot.FindChild("OrderInfo/TopMessageWindow/Messages").GetComponent<MoveText>().SetStringAndStartMove(hmResponsedat.ebb);
				// The top message is hidden during a tutorial; after the finish tutorial,
				// CheckHomeStartupSteps or WaitForPFTutorialFinish starts it.
				if (tutorialFlag) {
					uiRoot.FindChild("OrderInfo/TopMessageWindow/Messages").GetComponent<MoveText>().HideText();
				}

				// The life cycle button is shown only up to level 15 and cannot be pressed during
				// a tutorial.
				btnLifeCycle.gameObject.SetActive(appData.playerPersonalData.lv <= 15);
				btnLifeCycle.IsEnable = !tutorialFlag;

				if (btnLobiCommunity != null) {
					if (btnLifeCycle.gameObject.activeSelf == false) {
						btnLobiCommunity.transform.position = btnLifeCycle.transform.position;
					}
					btnLobiCommunity.IsEnable = !tutorialFlag;
				}
				break;

			case PrepareSceneStep.LoadEventBannerImage:
				if (pnlEventBanner.IsBannerLoaded) {
					bundleManager.LoadAssetBundles(loadAssetPathList.ToArray(), true);
					prepareStep = PrepareSceneStep.LoadLeaderUnitImage;
				}
				break;

			case PrepareSceneStep.LoadLeaderUnitImage:
				// Reads assets in the order they were listed. The touch and idle voices come from
				// the event variants when IsUseEventVoice says so. The greeting is the start voice
				// once after starting, the normal home voice for an unmarried leader, and
				// otherwise, for a married leader or no leader, a random pick by
				// MathUtil.GetProbabilityBool between the marriage and the normal home voice.
				if (bundleManager.UpdateLoadState() == ABDef.LoadState.Success) {
					int loadIndex = 0;

					// 立ち絵
					characterImage.sprite = bundleManager.LoaderList[loadAssetPathList[loadIndex]].GetBundleAssets<Sprite>()[0];
					loadIndex++;

					// ボイス
					characterVoice = string.Empty;
					mrgNum = 0;

					if (appData.playerPersonalData.leader == null) {
						characterVoice = "bg_00001";
						mrgNum = 0;
					}
					else {
						characterVoice = appData.playerPersonalData.leader.voice;
						mrgNum = appData.playerPersonalData.leader.mrg;
					}

					var voiceLoader = bundleManager.LoaderList[loadAssetPathList[loadIndex]];
					string voiceAssetName = VoiceDef.GetVoiceAssetBaseName(characterVoice);

					if (IsUseEventVoice(voiceAssetName)) {
						voiceSoliloquy	= voiceLoader.GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(voiceAssetName, VoiceDef.VoiceType._home_waiting_ev, mrgNum));
						voiceTouch		= voiceLoader.GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(voiceAssetName, VoiceDef.VoiceType._home_touch_ev, mrgNum));
					}
					else {
						voiceSoliloquy	= voiceLoader.GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(voiceAssetName, VoiceDef.VoiceType._home_waiting, mrgNum));
						voiceTouch		= voiceLoader.GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(voiceAssetName, VoiceDef.VoiceType._home_touch, mrgNum));
					}

					if (appData.isAfterStarting) {
						voiceHomeComing = voiceLoader.GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(voiceAssetName, VoiceDef.VoiceType._start, mrgNum));
						appData.isAfterStarting = false;
					}
					else if (appData.playerPersonalData.leader != null && appData.playerPersonalData.leader.mrg == 0) {
						voiceHomeComing = voiceLoader.GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(voiceAssetName, VoiceDef.VoiceType._home_come, mrgNum));
					}
					else {
						voiceHomeComing = MathUtil.GetProbabilityBool(70f, 10000)
										? voiceLoader.GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(voiceAssetName, VoiceDef.VoiceType._home_marriage, mrgNum))
										: voiceLoader.GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(voiceAssetName, VoiceDef.VoiceType._home_come, mrgNum));
					}
					loadIndex++;

					if (dispatchResultList.Count > 0) {
						// A dispatch result res of 2 picks the success voice and any other value
						// the failure voice.
						VoiceDef.VoiceType leaderVoiceType = (dispatchResultList[0].res == 2) ? VoiceDef.VoiceType._Dispatch_success : VoiceDef.VoiceType._Dispatch_fail;
						dispatchedLeaderVoice = bundleManager.LoaderList[loadAssetPathList[loadIndex]].GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(dispatchResultList[0].leader, leaderVoiceType, dispatchResultList[0].mrg));
					}
					
					// The loader list is released once every needed asset has been taken from it.
					bundleManager.ReleaseLoaderList();

					if (sceneLoader.IsLoaderActive()) {
						// Arriving behind the scene loader from OpeningView or RearrangeRoomView
						// skips the furniture preload; OnDestroy keeps the furniture setting alive
						// for the RearrangeRoomView round trip.
						if (sceneLoader.PrevSceneName == "OpeningView" || sceneLoader.PrevSceneName == "RearrangeRoomView") {
							if (tutorialFlag) {
								LoadTutorialOperatorImage();
								prepareStep = PrepareSceneStep.LoadOperatorImage;
								break;
							}

							prepareStep = PrepareSceneStep.Prepared;
							break;
						}
					}

					prepareStep = PrepareSceneStep.LoadFunitureImages;
					furnituresSetting.StartPreload(appData.playerPersonalData.furnitures);
				}
				break;

			case PrepareSceneStep.LoadFunitureImages:
				// After the furniture is placed, a tutorial still needs the operator image before
				// the screen can open.
				if (furnituresSetting.IsAutoSetOnPreloadFinished()) {
					if (tutorialFlag) {
						LoadTutorialOperatorImage();
						prepareStep = PrepareSceneStep.LoadOperatorImage;
						break;
					}

					prepareStep = PrepareSceneStep.Prepared;
				}
				break;

			case PrepareSceneStep.LoadOperatorImage:
				if (bundleManager.UpdateLoadState() == ABDef.LoadState.Success) {
					operatorStandImage = bundleManager.LoaderList[operatorStandImagePath].GetBundleAssets<Sprite>()[0];
					bundleManager.ReleaseLoaderList();

					prepareStep = PrepareSceneStep.Prepared;
				}
				break;

			case PrepareSceneStep.Prepared:
				// With the scene loader up, the step waits until CloseLoader reports true and then
				// clears the overlay alpha; without it the step moves on directly.
				if (sceneLoader.IsLoaderActive()) {
			
					if (sceneLoader.CloseLoader()) {
						imgOverlay.SetAlpha(0f);
						prepareStep = PrepareSceneStep.FinishPrepare;
					}
				}
				else {
					prepareStep = PrepareSceneStep.FinishPrepare;
					break;
				}
				break;

			case PrepareSceneStep.FinishPrepare:
				// FinishPrepare can run more than once because the purchase recovery callbacks
				// return here. A purchase retry comes first and only once, then a suspended battle
				// asks to resume, and only when neither applies does the screen open.
				MainFunctionToSetMyChild();
				if (sceneLoader.IsLoaderActive() == false) {
					loadPanel.Hide(0.2f);
				}

				if (SingletonMonoBehaviour<PurchaseVirtualMoney>.Instance.HasRetryProduct() && !isTriedRetryPurchase) {
					isTriedRetryPurchase = true;
				
					ShowLoadCircle();
					prepareStep = PrepareSceneStep.WaitOtherEvent;
					SingletonMonoBehaviour<PurchaseVirtualMoney>.Instance.ResumePurchaseToken(OnResumedRetryPaymentToken);
				}
				else {
					if (appData.savedata.isCombatSuspendFlag) {
						appData.LoadCombatGamedata();
			
						// The resume popup parks preparation in WaitOtherEvent;
						// ClosedConfirmResumeCombat then loads the battle or posts a retreat that
						// moves to WaitCombatCloseResponse.
						combatResumePopup = Instantiate(Resources.Load<GeneralConfirmPopup>("Prefabs/Common/Popup/GeneralConfirmPopup"));
						combatResumePopup.transform.SetParent(uiRoot);
						combatResumePopup.transform.localScale = Vector3.one;
						combatResumePopup.transform.localPosition = Vector3.zero;
						combatResumePopup.Show("中断データ", HMDefine.CombatResumeMessage, ClosedConfirmResumeCombat);
						isLockScreen = true;
						prepareStep = PrepareSceneStep.WaitOtherEvent;
					}
					else {
						viewAnimator.SetBool("isPrepared", true);
						characterImage.enabled = true;

						if (tutorialFlag) {
							SetTutorialPanel();
						}

						// Outside tutorials a pending home ADV takes the place of the startup
						// popup chain; tutorials start the chain later from Update.
						if (!tutorialFlag) {
							if (homeAdvPlayFlag)
							{
								eventUpdateFlag = true;
								eventPanel = Instantiate(Resources.Load<EventBase>("Prefabs/Event/EventADVBase"));
								eventPanel.transform.SetParent(SingletonMonoBehaviour<GlobalBox>.Instance.transform.FindChild("globalBoxCanvas"));
								eventPanel.transform.SetAsFirstSibling();
								eventPanel.transform.localScale = Vector3.one;
								eventPanel.transform.localPosition = Vector3.zero;
								eventPanel.Init(EventBase.Action.HomePlayEvent, homeAdvPlayScenario);
							}
							else {
								CheckHomeStartupSteps();
							}
						}

						soundManager.PlayBGM(GenAudioRes.BGMClips.MainMenu);

						// Input is unlocked only when no startup popup was opened above.
						if (dispatchResPopup == null && loginBonusPopup == null && totalLoginBonusPopup == null && stampCardLBPopup == null && newsPopup == null) {
							isLockScreen = false;
						}

						CheckMariageEff();
						StartDamageSmoke();

						// Returning true sets isPrepared, so this is the last call.
						netManager.InitParams();

						return true;
					}
				}
				break;

			case PrepareSceneStep.WaitOtherEvent:
				break;

			case PrepareSceneStep.WaitCombatCloseResponse:
				// When the retreat post finishes, a success logs the close and clears and saves
				// the suspended battle. Either way the home data is requested again and
				// preparation restarts from WaitHomeDataResponse.
				if (netManager.WWWState == Quarotor.Common.Network.WWWDef.WWWState.Finish) {
					combatResumePopup.Hide();

					if (netManager.Result == Quarotor.Common.Network.WWWDef.Result.Success) {
						// 戦闘事後分析用
						UAEventSender.SendCombatEvent(appData.combatGameData.combatType, UAEventSender.CombatEvent.Finish, appData.combatGameData.turnCount);

            // Raid reports -1 as the sortie, maneuver and PvP report the random map id, and other
            // modes the sortie id.
            int sortie = -1;
            switch(appData.combatGameData.combatType){
              case CombatDef.CombatMode.raid:
                break;
              case CombatDef.CombatMode.maneuver:
              case CombatDef.CombatMode.pvp:
							  sortie = appData.combatGameData.randomMapID;
              break;
              default:
							  sortie = appData.combatGameData.sortieid;
							break;
            }
						GoogleAnalyticsEventSender.SendCombatCloseEvent(appData.combatGameData.combatType, CombatDef.Result.Lose, CombatDef.CombatCloseReason.Evacuation, sortie, appData.combatGameData.turnCount);

						appData.combatGameData.Clear();
						appData.SaveCombatGamedata();
						appData.savedata.isCombatSuspendFlag = false;
						appData.Save();
					}

					if (noConnectingMode == false) {
						netManager.PostRequest(Quarotor.Common.Network.WWWDef.APIType.HomeInfo);
					}

					loadPanel.ShowUp(0.2f);
					prepareStep = PrepareSceneStep.WaitHomeDataResponse;
				}
				break;
		}

		return false;
	}

	//=============================    

	/// <summary>
	/// uiのコストを更新する設定をします
	/// pvpCost数値：CostInfo.now CostInfo.max
	/// </summary>
	/// <param name="pvpCost">Pvp cost.</param>
	private void SetPvPCost(CostInfo pvpCost)
	{
		// Creates one light per point of the maximum, spaced by BCLightGapX, colours the first now
		// lights yellow and the rest black. Example: now 2 and max 3 gives lights at offsets 0, 1
		// and 2 gaps, the first two lit.
		for (int i = 0; i < pvpCost.max; i++) {
			Image img = Instantiate(Resources.Load<Image>("Prefabs/HomeView/CostLight"));
			img.transform.SetParent(transBCCosts);
			img.transform.localScale = Vector3.one;
			img.transform.localPosition = new Vector3(HMDefine.BCLightGapX * i, 0, 0);
			if (i < pvpCost.now) {
				img.color = HMDefine.EventTxtColor[(int)HMDefine.EventPanel.yellow];
			}
			else {
				img.color = Color.black;
			}
		}
	}

	/// <summary>
	/// uiのコストを更新する設定をします
	/// raidCost数値：CostInfo.now CostInfo.max
	/// </summary>
	/// <param name="raidCost">Raid cost.</param>
	private void SetRaidCost(CostInfo raidCost, int encount = 0)
	{
		// Works like SetPvPCost, except that the filled lights turn red instead of yellow when
		// encount is not 0.
		for (int i = 0; i < raidCost.max; i++) {
			Image img = Instantiate(Resources.Load<Image>("Prefabs/HomeView/CostLight"));
			img.transform.SetParent(transRCTrans);
			img.transform.localScale = Vector3.one;
			img.transform.localPosition = new Vector3(HMDefine.BCLightGapX * i, 0, 0);
			if (i < raidCost.now) {
				if (encount == 0) {
					img.color = HMDefine.EventTxtColor[(int)HMDefine.EventPanel.yellow];
				}
				else {
					img.color = HMDefine.EventTxtColor[(int)HMDefine.EventPanel.red];
				}
			}
			else {
				img.color = Color.black;
			}
		}
	}

	private void SetRaidAlarm(RaidAlarm alm)
	{
		Image RCEncount = btnRaid.transform.FindChild("imgIcon").GetComponent<Image>();
		Image RCSallyImg = btnSally.transform.FindChild("imgIcon").GetComponent<Image>();
		MoveText msgMove = btnSally.transform.FindChild("Messages").GetComponent<MoveText>();
	
		// With no encounter the sally button shows the alarm level, tested from the highest
		// threshold down so the first match wins; with an encounter the raid button is highlighted
		// and the sally icon gets the None colour.
		if (alm.encount == 0) {
			RCEncount.color = HMDefine.RaidAlarmColor[(int)HMDefine.AlarmColor.None];

			if (alm.per >= HMDefine.AlarmBigProbability) {
				msgMove.SetStringAndStartMove("警報値【危】マグマ軍の遊撃要塞を観測しました。", HMDefine.RaidAlarmColor[(int)HMDefine.AlarmColor.Danger]);
				RCSallyImg.color = HMDefine.RaidAlarmColor[(int)HMDefine.AlarmColor.Danger];
				btnSally.transform.FindChild("imgBlink").GetComponent<Image>().color = HMDefine.RaidAlarmDarkColor[(int)HMDefine.AlarmColor.Danger];
			}
			else if (alm.per >= HMDefine.AlarmHighProbability) {
				msgMove.SetStringAndStartMove("警報値【高】マグマ軍の遊撃要塞を観測しました。", HMDefine.RaidAlarmColor[(int)HMDefine.AlarmColor.High]);
				RCSallyImg.color = HMDefine.RaidAlarmColor[(int)HMDefine.AlarmColor.High];
				btnSally.transform.FindChild("imgBlink").GetComponent<Image>().color = HMDefine.RaidAlarmDarkColor[(int)HMDefine.AlarmColor.High];
			}
			else if (alm.per >= HMDefine.AlarmMiddleProbability) {
				msgMove.SetStringAndStartMove("警報値【中】マグマ軍の遊撃要塞を観測しました。", HMDefine.RaidAlarmColor[(int)HMDefine.AlarmColor.Middle]);
				RCSallyImg.color = HMDefine.RaidAlarmColor[(int)HMDefine.AlarmColor.Middle];
				btnSally.transform.FindChild("imgBlink").GetComponent<Image>().color = HMDefine.RaidAlarmDarkColor[(int)HMDefine.AlarmColor.Middle];
			}
			else {
				msgMove.SetStringAndStartMove("警報値【低】マグマ軍の遊撃要塞を観測しました。", HMDefine.RaidAlarmColor[(int)HMDefine.AlarmColor.Small]);
				RCSallyImg.color = HMDefine.RaidAlarmColor[(int)HMDefine.AlarmColor.Small];
				btnSally.transform.FindChild("imgBlink").GetComponent<Image>().color = HMDefine.RaidAlarmDarkColor[(int)HMDefine.AlarmColor.Small];
			}
		}
		else {
			msgMove.SetStringAndStartMove("マグマ軍の遊撃要塞出現中", HMDefine.RaidAlarmColor[(int)HMDefine.AlarmColor.Danger]);
			RCSallyImg.color = HMDefine.RaidAlarmColor[(int)HMDefine.AlarmColor.None];
			RCEncount.color = HMDefine.RaidAlarmColor[(int)HMDefine.AlarmColor.Danger];
			btnRaid.transform.FindChild("imgBlink").GetComponent<Image>().color = HMDefine.RaidAlarmDarkColor[(int)HMDefine.AlarmColor.Danger];
		}
	}

	private bool CheckHomeStartupSteps()
	{
		// Shows at most one popup per call, in a fixed order: login bonus, total, beginner, extra,
		// stamp card, dispatch results, news. Each close callback clears its own data first, so
		// the next call moves down the list. Returns true when a popup opened.
		if (loginBonusInfo != null) {
			ShowLoginBonusPopup();
			return true;
		}

		if (totalLoginBonusInfo != null) {
			ShowTotalLoginBonusPopup();
			return true;
		}

		// 初心者ログインボーナス
		if (beginneLBInfo != null) {
			ShowBeginnerLoginBonusPopupp();
			return true;
		}

		// 累計特別ログインボーナス
		if (ExtraLBInfo != null) {
			ShowBigUpdateLBPopup();
			return true;
		}

		// スタンプカードログインボーナス
		if (stampCardLBInfo != null) {
			ShowStampCardLBPopup();
			return true;
		}

		if (dispatchResultList.Count > 0) {
			ShowDispatchResultPopup();
			return true;
		}

		if (newsFlag == true) {
			ShowNewsPopup(false);
			return true;
		}

		// Reached only when nothing is pending, so the greeting voice plays after the last startup
		// popup closes.
		soundManager.PlayVoice(voiceHomeComing);

		// Right after the finish tutorial, the bingo popup is opened. On Nijiyome and GameCity
		// the step is held at one that has no case until the PFTutorialFinish request completes.
		// The request's result is not checked before going on.
		if (isTutorialEnd) {
			hmmode = HMDefine.HMGM_MISSIONBINGO;

			// ソーシャルゲーム用のチュートリアルFinは通さない
			if (Quarotor.Common.Network.WWWDef.GetPlatformCode() == (int)WWWDef.Platform.Nijiyome || Quarotor.Common.Network.WWWDef.GetPlatformCode() == (int)WWWDef.Platform.GameCity) {
				hmstep = HMDefine.HMGS_MISSIONBINGO_PF_TUTOFIN;
				isLockScreen = true;
				StartCoroutine(WaitForPFTutorialFinish());
			}
			else {
				hmstep = HMDefine.HMGS_MISSiONBINGO_INIT;
				uiRoot.FindChild("OrderInfo/TopMessageWindow/Messages").GetComponent<MoveText>().StartMove();
			}
		}

		return false;
	}

	private IEnumerator WaitForPFTutorialFinish()
	{
		// Posts the platform tutorial finish and polls until the request reaches Finish, then
		// unlocks input and lets the bingo popup open.
		netManager.PostRequest(Quarotor.Common.Network.WWWDef.APIType.PFTutorialFinish);
		while (netManager.WWWState != Quarotor.Common.Network.WWWDef.WWWState.Finish) {
			yield return null;
		}

		isLockScreen	= false;
		hmstep			= HMDefine.HMGS_MISSiONBINGO_INIT;
		uiRoot.FindChild("OrderInfo/TopMessageWindow/Messages").GetComponent<MoveText>().StartMove();
	}

	private string GetLeaderUnitStandImagePath()
	{
		// Without a leader a fixed default stand image path is used; otherwise the path depends on
		// the leader's state and image.
		if (appData.playerPersonalData.leader == null)
		{
			return "/Images/Character/Stand/bg_00001_StandL_01";
		}

		return UnitDef.GetStandImagePath((UnitDef.UnitState)appData.playerPersonalData.leader.state, appData.playerPersonalData.leader.img);
	}

	public bool IsUseEventVoice(string leaderName)
	{
		// Only one banner key and one character name, both fixed in code, select the event voices;
		// with no events the normal voices are used.
		if (eventInfoList != null && eventInfoList.Count > 0) {
			switch (eventInfoList[pnlEventBanner.selectedBanner].url) {
				case "gifu_op":
					return IsGifuEventCharaVoice(leaderName);
				default:
					break;
			}
		}

		return false;
	}

	private bool IsGifuEventCharaVoice(string leaderName)
	{
		switch (leaderName) {
			case "bg_20029":
				return true;
			default:
				break;
		}

		return false;
	}

	// 進捗情報用の関数郡

	private void SetOrderLineSet(List<HMOrderInfo> infos)
	{
		// An empty or missing list only disables the panel and returns, leaving the previous
		// entries in place; otherwise the panel and list are rebuilt from scratch.
		if (infos == null || infos.Count <= 0) {
			infoPanelOrder.IsEnable = false;
			return;
		}

		infoPanelOrder.ClearAllInfo();
		orderInfoList.Clear();

		foreach (HMOrderInfo info in infos) {
			OrderInfoRate childInfo = new OrderInfoRate(info);
			orderInfoList.Add(childInfo);

			infoPanelOrder.SetChildPanel(childInfo);
		}
	}

	private void SetRepairLineInfo(List<RepairLineInfo> infos)
	{
		if (infos == null || infos.Count <= 0) {
			infoPanelRepair.IsEnable = false;
			return;
		}

		infoPanelRepair.ClearAllInfo();
		repairInfoList.Clear();

		foreach (RepairLineInfo info in infos) {
			RepairLineTimer childInfo = new RepairLineTimer(info);
			repairInfoList.Add(childInfo);

			infoPanelRepair.SetChildPanel(childInfo);
		}
	}
	
	private void SetInvestigationInfo(List<InvestigationLineInfo> infos)
	{
		if (infos == null || infos.Count <= 0) {
			infoPanelInvestigation.IsEnable = false;
			return;
		}

		infoPanelInvestigation.ClearAllInfo();
		investInfoList.Clear();

		bool isBadgeOn = false;

		foreach (InvestigationLineInfo info in infos) {
			InvestigationLineTimer childInfo = new InvestigationLineTimer(info);
			investInfoList.Add(childInfo);

			// The badge is on when any line has already finished, that is, its remaining time is
			// zero or less.
			if (childInfo.CurrentRemainTime <= 0) {
				isBadgeOn = true;
			}

			infoPanelInvestigation.SetChildPanel(childInfo);
		}

		infoPanelInvestigation.ImageBadge.enabled = isBadgeOn;
	}

	private void SetDispathInfo(List<DispatchInfo> infos)
	{
		if (infos == null || infos.Count <= 0) {
			infoPanelDispatch.IsEnable = false;
			return;
		}

		infoPanelDispatch.ClearAllInfo();
		dispatchInfoList.Clear();

		foreach (DispatchInfo info in infos) {
			DispatchTimer childInfo = new DispatchTimer(info);
			dispatchInfoList.Add(childInfo);

			infoPanelDispatch.SetChildPanel(childInfo);
		}
	}

	// 情報UIのシフトアニメーション完了時に呼ばれる
	// 情報UI側に動かしているのは Home 側だがタイミングを制御したいので

	public void FinishShowUpInfoPanelShift()
	{
		// Shows the panel chosen in BlinkUpdate once its slide-in ends, then unlocks input.
		switch (reqInfoType) {
			case HMDefine.InfoType.Investigation:
				infoPanelInvestigation.ShowInfo();
				break;
			case HMDefine.InfoType.RepairLine:
				infoPanelRepair.ShowInfo();
				break;
			case HMDefine.InfoType.Dispatch:
				infoPanelDispatch.ShowInfo();
				break;
			case HMDefine.InfoType.Order:
				infoPanelOrder.ShowInfo();
				break;
		}

		isLockScreen = false;
	}

	// 情報パネルを HomeView 画面内に隠す動作が終ったとき
	public void FinishHideInfoPanel()
	{
		// Clears the animator flag of the panel that was shown and re-enables the banner only when
		// it is visible.
		switch (reqInfoType) {
			case HMDefine.InfoType.Investigation:
				viewAnimator.SetBool("ShowUpInvestigation", false);
				break;
			case HMDefine.InfoType.RepairLine:
				viewAnimator.SetBool("ShowUpRepairLine", false);
				break;
			case HMDefine.InfoType.Dispatch:
				viewAnimator.SetBool("ShowUpDispatch", false);
				break;
			case HMDefine.InfoType.Order:
				viewAnimator.SetBool("ShowUpOrder", false);
				break;
		}

		if (pnlEventBanner.IsVisible) {
			pnlEventBanner.IsEnable = true;
		}
	}

	public void ActFromInfoPanel(HMDefine.InfoType type)
	{
		// Only investigation and order lines lead to another scene; other types do nothing.
		switch (type) {
			case HMDefine.InfoType.Investigation:
				sceneLoader.ivStartFunction = IVDefine.InvestigationStartFunction.WeaponGirlMake;
				LoadSceneEvent("InvestigationView");
				break;
			case HMDefine.InfoType.Order:
				LoadSceneEvent("OrderListView");
				break;
		}
	}

	// 遠征帰投結果に関して
	public void ClosedDispatchResultPopup(int act)
	{
		// Drops the result just shown. If more remain, the reload phase loads the next result's
		// leader voice and shows its popup when done. Example with three results: the first close
		// leaves two and reloads, the second leaves one and reloads, the third empties the list
		// and the startup chain continues.
		dispatchResultList.RemoveAt(0);
		Destroy(dispatchResPopup.gameObject);
		dispatchResPopup = null;

		if (dispatchResultList.Count > 0) {
			hmmode = HMDefine.DispatchResVoiceReloadPhase;
			dispatchReloadStep = HMDefine.DisPatchReloadStep.Start;
			loadPanel.ShowUp(0f);
			return;
		}

		if (CheckHomeStartupSteps()) {
			return;
		}

		isLockScreen = false;
	}

	// 累計特別ログインボーナスポップを閉じたら
	public void ClosedExtraLBPopup(int act)
	{
		// The extra, beginner and total login bonus popups are all held in totalLoginBonusPopup;
		// each close handler destroys it and clears only its own info.
		Destroy(totalLoginBonusPopup.gameObject);
		totalLoginBonusPopup = null;

		ExtraLBInfo = null;

		if (CheckHomeStartupSteps()) {
			return;
		}

		isLockScreen = false;
	}

	// ログインボーナスポップを閉じたら
	public void ClosedLoginBonusPopup(int act)
	{
		Destroy(loginBonusPopup.gameObject);
		loginBonusPopup = null;
		loginBonusInfo = null;

		if (CheckHomeStartupSteps()) {
			return;
		}

		isLockScreen = false;
	}

	// 累計ログインボーナスポップを閉じたら
	public void ClosedTotalLoginBonusPopup(int act)
	{
		Destroy(totalLoginBonusPopup.gameObject);
		totalLoginBonusPopup = null;
		totalLoginBonusInfo = null;

		if (CheckHomeStartupSteps()) {
			return;
		}

		isLockScreen = false;
	}

	// 初心者ログインボーナスポップを閉じたら
	public void ClosedBeginnerLoginBonusPopup(int act)
	{
		Destroy(totalLoginBonusPopup.gameObject);
		totalLoginBonusPopup = null;
		beginneLBInfo = null;

		if (CheckHomeStartupSteps()) {
			return;
		}

		isLockScreen = false;
	}

	// スタンプカードログインボーナスポップを閉じたら
	public void ClosedStampCardLBPopup(int act)
	{
		Destroy(stampCardLBPopup.gameObject);
		stampCardLBPopup = null;
		stampCardLBInfo = null;

		if (CheckHomeStartupSteps()) {
			return;
		}

		isLockScreen = false;
	}

	// おしらせポップを閉じたら
	public void ClosedNewsPopup(int act)
	{
		DebugEx.Log("HMPopupScrollNews::ClosedNewsPopup()" + act);

		Destroy(newsPopup.gameObject);
		newsPopup = null;

		// A link closes the popup, marks news as read and leaves for another scene; a plain close
		// marks it read, unlocks and continues the startup chain.
		if (act != 0) {
			switch ((HMPopupScrollNews.NewsLink)act) {
			case HMPopupScrollNews.NewsLink.LimitedProduction:
				appData.isReadNews = true;
				newsFlag = false;
				sceneLoader.ivStartFunction = IVDefine.InvestigationStartFunction.SpecialGirlMake;
				LoadSceneEvent("InvestigationView");
				return;

			case HMPopupScrollNews.NewsLink.ToShop:
				appData.isReadNews = true;
				newsFlag = false;
				LoadSceneEvent("ShopView");
				return;
			}
		}

		appData.isReadNews = true;
		newsFlag = false;
		isLockScreen = false;

		if (CheckHomeStartupSteps()) {
			return;
		}
	}

	// おしらせポップを閉じたら
	public void ClosedHomeNewsPopup(int act)
	{
		DebugEx.Log("HMPopupScrollNews::ClosedNewsPopup()" + act);

		// Opened from the news button. Links leave for another scene; a plain close destroys the
		// popup and lets DoHomePopupNewsList return to the main screen on the next frame.
		if (act != 0) {
			switch ((HMPopupScrollNews.NewsLink)act) {
				case HMPopupScrollNews.NewsLink.LimitedProduction:
					appData.isReadNews = true;
					newsFlag = false;
					sceneLoader.ivStartFunction = IVDefine.InvestigationStartFunction.SpecialGirlMake;
					LoadSceneEvent("InvestigationView");
					return;

				case HMPopupScrollNews.NewsLink.ToShop:
					appData.isReadNews = true;
					newsFlag = false;
					LoadSceneEvent("ShopView");
					return;
			}
		}

		Destroy(newsPopup.gameObject);
		newsPopup = null;

		isLockScreen = false;
		hmstep = HMDefine.HMGS_NEWSLIST_CLOSE;
	}

	// 出撃可否のエラーチェック
	private CommonDef.SallyError CheckSallyError()
	{
		// キャラ数オーバー?
		if (appData.playerPersonalData.ownedUnitCount > appData.playerPersonalData.ownedUnitLimit) {
			// Checks run in order and the first failure wins; a count equal to its limit still
			// passes. Example: 100 units with a limit of 100 passes, 101 returns UnitOver.
			return CommonDef.SallyError.UnitOver;
		}

		if (appData.playerPersonalData.ownedEquipCount > appData.playerPersonalData.ownedEquipLimit) {
			return CommonDef.SallyError.EquipOver;
		}

		if (appData.playerPersonalData.leader == null) {
			return CommonDef.SallyError.LeaderAbsence;
		}

		return CommonDef.SallyError.None;
	}

	// 抜錨不可時のポップ出現
	private void ShowUpSallyError(CommonDef.SallyError errorType)
	{
		// Builds the message from localised strings, filling in counts and limits for the
		// over-limit errors, and shows it on the global canvas; GenInfoPopCloased ends it.
		if (errorType == CommonDef.SallyError.None) {
			return;
		}

		string title = AppData.GetStr(CommonRes.GenInfoText.SallyErrorTytle);
		string message = string.Empty;

		switch (errorType) {
			case CommonDef.SallyError.UnitOver:
				message = string.Format(AppData.GetStr(CommonRes.GenInfoText.UnitOverErrorMessage), appData.playerPersonalData.ownedUnitCount, appData.playerPersonalData.ownedUnitLimit);
				break;
			case CommonDef.SallyError.EquipOver:
				message = string.Format(AppData.GetStr(CommonRes.GenInfoText.EquipOverErrorMessgae), appData.playerPersonalData.ownedEquipCount, appData.playerPersonalData.ownedEquipLimit);
				break;
			case CommonDef.SallyError.LeaderAbsence:
				message = AppData.GetStr(CommonRes.GenInfoText.LeaderAbsenceMessage);
				break;
		}

		genInfoPopup = Instantiate(Resources.Load<GeneralInfoPopup>("Prefabs/Common/Popup/GeneralInfoPopup"));
		genInfoPopup.transform.SetParent(SingletonMonoBehaviour<GlobalBox>.Instance.GlobalCanvas);
		genInfoPopup.transform.localPosition = Vector3.zero;
		genInfoPopup.transform.localScale = Vector3.one;

		genInfoPopup.SetTitleAndMessage(title, message);
		genInfoPopup.Show(GenInfoPopCloased);
	}

	private void ShowDispatchResultPopup()
	{
		dispatchResPopup = Instantiate(Resources.Load<DispatchResultPopup>("Prefabs/HomeView/Popup/DispatchResultPopup"));
		dispatchResPopup.transform.SetParent(uiRoot);
		dispatchResPopup.transform.localPosition = Vector3.zero;
		dispatchResPopup.transform.localScale = Vector3.one;

		// Shows only the first queued result and plays the voice loaded for it during preparation
		// or the reload phase.
		dispatchResPopup.Show(dispatchResultList[0], ClosedDispatchResultPopup);

		soundManager.PlayVoice(dispatchedLeaderVoice);
	}

	private void ShowLoginBonusPopup()
	{
		loginBonusPopup = Instantiate(Resources.Load<LoginBonusPopup>("Prefabs/HomeView/Popup/LoginBonusPopup"));
		loginBonusPopup.transform.SetParent(uiRoot);
		loginBonusPopup.transform.localPosition = Vector3.zero;
		loginBonusPopup.transform.localScale = Vector3.one;

		loginBonusPopup.Show(loginBonusInfo, ClosedLoginBonusPopup);
	}

	private void ShowTotalLoginBonusPopup()
	{
		totalLoginBonusPopup = Instantiate(Resources.Load<TotalLoginBonusPopup>("Prefabs/HomeView/Popup/ShortLoginBonusPopup"));
		totalLoginBonusPopup.transform.SetParent(uiRoot);
		totalLoginBonusPopup.transform.localPosition = Vector3.zero;
		totalLoginBonusPopup.transform.localScale = Vector3.one;

		totalLoginBonusPopup.Show(totalLoginBonusInfo, ClosedTotalLoginBonusPopup);
	}

	private void ShowBeginnerLoginBonusPopupp()
	{
		totalLoginBonusPopup = Instantiate(Resources.Load<TotalLoginBonusPopup>("Prefabs/HomeView/Popup/ShortLoginBonusPopup"));
		totalLoginBonusPopup.transform.SetParent(uiRoot);
		totalLoginBonusPopup.transform.localPosition = Vector3.zero;
		totalLoginBonusPopup.transform.localScale = Vector3.one;

		// The beginner bonus reuses the total bonus popup prefab and changes its look with
		// SetBegginerLB after Show.
		totalLoginBonusPopup.Show(beginneLBInfo, ClosedBeginnerLoginBonusPopup);
		totalLoginBonusPopup.SetBegginerLB();
	}

	private void ShowBigUpdateLBPopup()
	{
		totalLoginBonusPopup = Instantiate(Resources.Load<TotalLoginBonusPopup>("Prefabs/HomeView/Popup/ShortLoginBonusPopup"));
		totalLoginBonusPopup.transform.SetParent(uiRoot);
		totalLoginBonusPopup.transform.localPosition = Vector3.zero;
		totalLoginBonusPopup.transform.localScale = Vector3.one;

		totalLoginBonusPopup.Show(ExtraLBInfo, ClosedExtraLBPopup);
		totalLoginBonusPopup.SetExtraLB();
	}

	private void ShowStampCardLBPopup()
	{
		stampCardLBPopup = Instantiate(Resources.Load<StampCardLBPopup>("Prefabs/HomeView/Popup/StampCardLBPopup"));
		stampCardLBPopup.transform.SetParent(uiRoot);
		stampCardLBPopup.transform.localPosition = Vector3.zero;
		stampCardLBPopup.transform.localScale = Vector3.one;

		stampCardLBPopup.Show(stampCardLBInfo, ClosedStampCardLBPopup);
	}

	private void ShowNewsPopup(bool isHomeBtn = false)
	{
		DebugEx.Log("HMPopupScrollNews::ShowNewsPopup()");

		isLockScreen = true;
		newsPopup = Instantiate(Resources.Load<HMPopupScrollNews>("Prefabs/HomeView/Popup/EventPopup/PopupScrollNews"));
		// SetParent with false keeps the prefab's local transform. isHomeBtn picks the close
		// callback: ClosedHomeNewsPopup for the news button, ClosedNewsPopup for the startup
		// chain.
		newsPopup.transform.SetParent(uiRoot, false);
		newsPopup.transform.localPosition = Vector3.zero;
		newsPopup.transform.localScale = Vector3.one;

		if (isHomeBtn) {
			newsPopup.Show(newsInfoList, ClosedHomeNewsPopup);
		}
		else {
			newsPopup.Show(newsInfoList, ClosedNewsPopup);
		}
	}
	#region ADVイベント
	public void SwitchAdvToEventMain(EventBase.Action act)
	{
		// Called when an ADV ends; act tells how to continue. A banner ADV opens the event main, a
		// home ADV or one started from the event main only restores the BGM, and the latter also
		// unlocks the event main's detail buttons.
		eventUpdateFlag = false;

		switch (act) {
			case EventBase.Action.CheckCollaboSerialEvent:
				break;

			case EventBase.Action.PushBannerEvent:
				hmmode	= HMDefine.HMGM_EVENT_MAIN;
				hmstep	= HMDefine.HMGS_EVENT_INIT;
				break;

			case EventBase.Action.HomePlayEvent:
				soundManager.PlayBGM(GenAudioRes.BGMClips.MainMenu);
				break;

			case EventBase.Action.EventMain:
				soundManager.PlayBGM(GenAudioRes.BGMClips.MainMenu);

				var mainScene = popupObj.GetComponent<HMPopupEventMain>();
				mainScene.LockDetailButtons(false);
				break;
		}
	}
	#endregion

	// 汎用ポップを閉じたら
	private void GenInfoPopCloased(int act)
	{
		// Closing the sally error popup unlocks input and clears blinkBtn, ending the press that
		// BlinkUpdate left open.
		Destroy(genInfoPopup.gameObject);
		genInfoPopup = null;

		isLockScreen = false;

		blinkBtn = null;
	}

	#region UIアニメーション・進捗情報更新
	private void StartUIShowHideAnimation(bool hideFlag)
	{
		// Resets the three finish flags and hooks the two panel callbacks before starting, so
		// flags left from an earlier animation cannot end the wait early.
		isHideAnim = hideFlag;

		isFinishedPlayerInfoPanelAnim	= false;
		isFinishedMaterialPanelAnim		= false;
		isFinishedAllUIAnim				= false;

		mainFunction.MaterialInfoPanel.AnimationFinished	= FinishedMaterialPanelAnim;
		mainFunction.PlayerInfoPanel.AnimationFinished		= FinishedPlayerPlanelAnim;

		if (hideFlag) {
			mainFunction.HideTopInfo();
			viewAnimator.SetBool("HideAllUIFlag", true);
		}
		else {
			mainFunction.DispTopInfo();
			viewAnimator.SetBool("ShowAllUIFlag", true);
		}
	}

	private void FinishedMaterialPanelHideAnim()
	{
		// Also reachable through LoadSceneAreaSelect; the capture is taken before the scene load
		// starts.
		TakeCapture();
		LoadSceneEvent("AreaSelectView");
	}

	public void LoadSceneAreaSelect()
	{
		FinishedMaterialPanelHideAnim();
	}

	private void FinishedMaterialPanelAnim()
	{
		isFinishedMaterialPanelAnim = true;
	}

	private void FinishedPlayerPlanelAnim()
	{
		isFinishedPlayerInfoPanelAnim = true;
	}


	private void FinishedMainUIAnim()
	{
		// Marks the home UI animation done and clears whichever animator flag started it.
		isFinishedAllUIAnim = true;

		if (isHideAnim) {
			viewAnimator.SetBool("HideAllUIFlag", false);
		}
		else {
			viewAnimator.SetBool("ShowAllUIFlag", false);
		}
	}

	// 経過時間を更新し、時間が変わった物があれば状態も更新します
	public void UpdateInfomationTime()
	{
		// 遠征関連
		foreach (DispatchTimer dispatchTask in dispatchInfoList) {
			// Dispatch timers only refresh their display. A finished repair of the current leader
			// starts the repair reload phase. The first investigation line to finish plays a sound
			// and shows the badge; the badge check keeps it from repeating for later lines.
			if (dispatchTask.UpdateTimer()) {
				// 表示だけは変えるが特になにもしない
			}
		}

		// 修復関連
		foreach(RepairLineTimer repaieLineTask in repairInfoList) {
			if (repaieLineTask.UpdateTimer()) {
				// A finished repair of the current leader switches hmmode to reload the
				// leader's image and voice. The early return skips the investigation checks for
				// this frame.
				if (appData.playerPersonalData.leader != null && repaieLineTask.UniqueID == appData.playerPersonalData.leader.uid) {
					hmmode = HMDefine.LeaderResReloadPhase;
					repairReloadStep = HMDefine.RepairReloadStep.Start;
					return;
				}
			}
		}

		// 建造ドック関連
		foreach(InvestigationLineTimer invLineTask in investInfoList) {
			if (invLineTask.UpdateTimer()) {
				if (infoPanelInvestigation.ImageBadge.enabled == false) {
					soundManager.PlaySE(GenAudioRes.SEClips.Invest);
					infoPanelInvestigation.ImageBadge.enabled = true;
					infoPanelInvestigation.IsEnable = true;
				}
			}
		}
	}

	private void UpdateDispatchReload()
	{
		string assetName		= string.Empty;
		string assetNamePath	= string.Empty;

		switch (dispatchReloadStep) {
			// Three steps over successive frames: load the voice bundle of the first queued
			// dispatch result, take its success or failure clip once loading succeeds, then return
			// to the main mode and show the result popup.
			case HMDefine.DisPatchReloadStep.Start:
				// ロード待ちのアセットリスト
				loadAssetPathList.Clear();

				// 更新時のリーダー動作用のボイスロード
				assetName = dispatchResultList[0].leader + VoiceDef.VoiceClass._leader_voice;
				assetName = VoiceDef.ConvertAssetBaseName(assetName, dispatchResultList[0].mrg);
				assetNamePath = VoiceDef.GetVoiceRootPath(dispatchResultList[0].leader) + assetName;
				loadAssetPathList.Add(assetNamePath);

				bundleManager.LoadAssetBundles(loadAssetPathList.ToArray(), true);
				dispatchReloadStep = HMDefine.DisPatchReloadStep.Load;
				break;

			case HMDefine.DisPatchReloadStep.Load:
				ABDef.LoadState loadState = bundleManager.UpdateLoadState();
				if (loadState == ABDef.LoadState.Success) {
					VoiceDef.VoiceType leaderVoiceType = (dispatchResultList[0].res == 2) ? VoiceDef.VoiceType._Dispatch_success : VoiceDef.VoiceType._Dispatch_fail;

					dispatchedLeaderVoice = bundleManager.LoaderList[loadAssetPathList[0]].GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(dispatchResultList[0].leader, leaderVoiceType, dispatchResultList[0].mrg));

					bundleManager.ReleaseLoaderList();
					dispatchReloadStep = HMDefine.DisPatchReloadStep.Finish;
				}
				break;

			case HMDefine.DisPatchReloadStep.Finish:
				hmmode = HMDefine.HMGM_MAIN;
				loadPanel.Hide(0f);

				ShowDispatchResultPopup();
				break;
		}
	}

	private void UpdateRepairReload()
	{
		string assetName		= string.Empty;
		string assetNamePath	= string.Empty;

		switch (repairReloadStep) {
			case HMDefine.RepairReloadStep.Start:
				loadPanel.ShowUp(0f);

				// ロード待ちのアセットリスト
				loadAssetPathList.Clear();
			
				// The leader's state is set to 0 before the stand image path is built, so the
				// image is loaded for that state in place of the one from the home data.
				appData.playerPersonalData.leader.state = 0;

				// リーダー立ち絵
				loadAssetPathList.Add(GetLeaderUnitStandImagePath());

				// リーダーボイス
				assetName = appData.playerPersonalData.leader.voice + VoiceDef.VoiceClass._usualy_voice;
				assetName = VoiceDef.ConvertAssetBaseName(assetName, appData.playerPersonalData.leader.mrg);
				assetNamePath = VoiceDef.GetVoiceRootPath(appData.playerPersonalData.leader.voice) + assetName;
				loadAssetPathList.Add(assetNamePath);

				bundleManager.LoadAssetBundles(loadAssetPathList.ToArray(), true);
				repairReloadStep = HMDefine.RepairReloadStep.Load;
				break;

			// The voice here comes from the usual voice class bundle, not the leader voice class
			// used in preparation.
			case HMDefine.RepairReloadStep.Load:
				ABDef.LoadState loadState = bundleManager.UpdateLoadState();
				if (loadState == ABDef.LoadState.Success) {
					int loadIndex = 0;

					// 立ち絵
					characterImage.sprite = bundleManager.LoaderList[loadAssetPathList[loadIndex]].GetBundleAssets<Sprite>()[0];
					loadIndex++;

					repairedLeaderVoice = bundleManager.LoaderList[loadAssetPathList[loadIndex]].GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(appData.playerPersonalData.leader.voice, VoiceDef.VoiceType._repair_fast, appData.playerPersonalData.leader.mrg));

					bundleManager.ReleaseLoaderList();
					repairReloadStep = HMDefine.RepairReloadStep.Finish;
				}
				break;

			case HMDefine.RepairReloadStep.Finish:
				hmmode = HMDefine.HMGM_MAIN;
				loadPanel.Hide(0f);
			
				// Plays the repair voice and removes the damage smoke once the new image is in
				// place.
				soundManager.PlayVoice(repairedLeaderVoice);

				RemoveDamageSmoke();
				
				break;
		}
	}


	// 報酬数を設定する
	public void ResetRewardBtnState(int _rewardCount)
	{
		// A count of zero or less only clears the number and leaves the enabled state as it is.
		if (_rewardCount > 0) {
			btnReward.IsEnable = true;
			btnReward.SetNumber(_rewardCount);
		}
		else {
			btnReward.SetNumber(0);
		}
	}

	// 報酬数を増やす
	public void AddRewardBtnState(int num)
	{
		// Adds to the shown number; a positive amount also enables the button.
		if (num > 0) {
			btnReward.IsEnable = true;
		}
		btnReward.AddNumber(num);
	}
	#endregion

	#region 中断データの処理
	public void ClosedConfirmResumeCombat(int act)
	{
		// An act of 1 resumes: mainFunction returns to the global box and a loading view opens the
		// battle scene, with its own setup for raids. Any other act retreats through the post
		// method for the battle mode, which moves preparation to WaitCombatCloseResponse.
		if (act == 1) {
			// 戦闘再開処理を行うために、戦闘シーンを読み込む
			MainFunctionReturnToGlobal();
			isLockScreen = true;
		
			LoadingView loadingView = null;
		
			switch (appData.combatGameData.combatType) {
				case CombatDef.CombatMode.raid:
					loadingView = Instantiate(Resources.Load<LoadingView>("Prefabs/Common/View/LoadingView"));
					loadingView.InitForRaid("CombatView");
					break;

				case CombatDef.CombatMode.normal:
				case CombatDef.CombatMode.maneuver:
				case CombatDef.CombatMode.pvp:
					loadingView = Instantiate(Resources.Load<LoadingView>("Prefabs/Common/View/LoadingView"));
					loadingView.InitWithSceneName("CombatView");
					break;
			}
		}
		else {
			// 撤退
			switch (appData.combatGameData.combatType) {
				case CombatDef.CombatMode.maneuver:
					PostEvacuateFromManeuver();
					break;

				case CombatDef.CombatMode.pvp:
					PostEvacuateFromPVP();
					break;

				case CombatDef.CombatMode.raid:
					PostEvacuateFromRaid();
					break;

				default:
					PostEvacuateFromCombat();
					break;
			}
		}
	}
	#endregion

	#region ビンゴ・オーダー
	public void SetMisBingoNumber(int num)
	{
		// Zero or less hides the balloon and clears its text.
		if (num <= 0) {
			// ビンゴ終わり、簡易処理
			btnMissionBingo.transform.FindChild("Baloon").GetComponent<Image>().enabled = false;
			btnMissionBingo.transform.FindChild("Baloon/Text").GetComponent<Text>().text = string.Empty;
			return;
		}

		btnMissionBingo.transform.FindChild("Baloon").GetComponent<Image>().enabled = true;
		btnMissionBingo.transform.FindChild("Baloon/Text").GetComponent<Text>().text = num.ToString();
	}

	public void SetOrderOpenTab(int tabNum)
	{
		sceneLoader.OrderListViewStartTab = tabNum;
	}
	#endregion


	#region 強制帰投用
	/// <summary>
	/// Builds a retreat result for a normal battle. Experience gains are zeroed, each unit reports
	/// its HP, state and damage, and used holds the id of a damage control item whose effectValue1
	/// is 0 or less, the last such item when there are several.
	/// </summary>
	private void PostEvacuateFromCombat()
	{
		PostCombatResult param  = new PostCombatResult();
		param.tkn = appData.combatGameData.token;
		param.res = (int)CombatDef.PostResultType.Winner;
		param.res = (int)CombatDef.PostResultType.Retreat;	// 撤退

		param.dtl = 0;
		param.sortieid = appData.combatGameData.sortieid;

		param.cap = new List<CapturedUnit>();

		foreach (CombatUnitData player in appData.combatGameData.playerUnitList) {
			player.addExp = 0;
		}

		param.unit = new List<CombatResultUnit>();
		foreach (CombatUnitData player in appData.combatGameData.playerUnitList) {
			CombatResultUnit combatResultUnit = new CombatResultUnit();
			combatResultUnit.idx = player.idx;
			combatResultUnit.uid = player.uniqueID;
			combatResultUnit.hp = player.currentHp;
			combatResultUnit.state = (int)player.state;
			combatResultUnit.dmg = player.totalDamage;
			combatResultUnit.act = 0;
			combatResultUnit.used = 0;

			if (player.items != null) {
				foreach (CombatItemData itemData in player.items) {
					if (itemData.kindType == CombatItemData.Kind.DamageControll && itemData.effectValue1 <= 0) {
						combatResultUnit.used = itemData.uniqueID;
					}
				}
			}

			param.unit.Add(combatResultUnit);
		}

		param.item = new CombatItem();
		param.item.scout = 0;

		// The scout type is sent only when reconnaissance was used and failed.
		if (appData.combatGameData.isUsedReconnaissance && appData.combatGameData.isSuccessReconnaissance == false) {
			param.item.scout = appData.combatGameData.scout_type;
		}
		
		bool isStatInvalidFlag = false;
		// Sets the flag when any enemy of class Armar or Aviation other than the enemy leader
		// exists; only then, and only if the first boost item was used, is the boost reported.
		foreach (CombatUnitData unitData in appData.combatGameData.enemyUnitList) {
			if (unitData.unitClass == UnitDef.UnitClass.Armar || unitData.unitClass == UnitDef.UnitClass.Aviation) {
				if (unitData.idx == appData.combatGameData.enemyLeader) {
					continue;
				}
				else {
					isStatInvalidFlag = true;
					break;
				}
			}
		}

		if (appData.combatGameData.boostItem != null && appData.combatGameData.boostItem.Count > 0 && appData.combatGameData.boostItem[0].useNum > 0 && isStatInvalidFlag) {
			List<BoostItem> boostItemList = new List<BoostItem>();

			BoostItem boostItem = new BoostItem();
			boostItem.type = appData.combatGameData.boostItem[0].type;
			boostItem.id = appData.combatGameData.boostItem[0].iid;
			boostItem.num = appData.combatGameData.boostItem[0].useNum;
			boostItemList.Add(boostItem);

			param.boost = boostItemList;
		}
		
		param.item.support = (appData.combatGameData.isUsedSupportBombing) ? 1 : 0;

		netManager.PostRequest(WWWDef.APIType.CombatResult, param);

		prepareStep = PrepareSceneStep.WaitCombatCloseResponse;
	}

	// 機動部隊
	private void PostEvacuateFromManeuver()
	{
		// Maneuver retreat leaves headquarters units out, and a crushed unit is reported, and kept
		// locally, as badly damaged with 1 HP.
		PostManeuverResult param = new PostManeuverResult();
		param.tkn = appData.combatGameData.token;

		param.res = (int)CombatDef.PostResultType.Retreat;	// 撤退
		param.dtl = 0;
		param.opid = appData.combatGameData.sortieid;

		foreach (CombatUnitData player in appData.combatGameData.playerUnitList) {
			player.addExp = 0;
		}

		param.unit = new List<CombatResultUnit>();

		foreach (CombatUnitData player in appData.combatGameData.playerUnitList) {
			if (player.unitType == UnitDef.UnitType.Headquarters) {
				continue;
			}

			CombatResultUnit combatResultUnit = new CombatResultUnit();
			combatResultUnit.idx = player.idx;
			combatResultUnit.uid = player.uniqueID;
			
			if (player.state == UnitDef.UnitState.Crushed) {
				player.currentHp = 1;
				player.state = UnitDef.UnitState.BadlyDamaged;
			}
			
			combatResultUnit.hp = player.currentHp;
			combatResultUnit.state = (int)player.state;
			combatResultUnit.act = 0;
			combatResultUnit.used = 0;

			if (player.items != null) {
				foreach (CombatItemData itemData in player.items) {
					if (itemData.kindType == CombatItemData.Kind.DamageControll && itemData.effectValue1 <= 0) {
						combatResultUnit.used = itemData.uniqueID;
					}
				}
			}

			param.unit.Add(combatResultUnit);
		}

		netManager.PostRequest(WWWDef.APIType.ManeuverResult, param);

		prepareStep = PrepareSceneStep.WaitCombatCloseResponse;
	}

	// PVP
	private void PostEvacuateFromPVP()
	{
		// PvP retreat adds the player's headquarters HP, its maximum and the turn count to the
		// usual result.
		PostPVPResult param = new PostPVPResult();
		param.tkn = appData.combatGameData.token;

		param.res = (int)CombatDef.PostResultType.Retreat;	// 撤退
		param.dtl = 0;
		param.sortieid = appData.combatGameData.sortieid;

		param.cap = new List<CapturedUnit>();

		foreach (CombatUnitData player in appData.combatGameData.playerUnitList) {
			player.addExp = 0;
		}

		param.unit = new List<CombatResultUnit>();

		foreach (CombatUnitData player in appData.combatGameData.playerUnitList) {
			CombatResultUnit combatResultUnit = new CombatResultUnit();
			combatResultUnit.idx = player.idx;
			combatResultUnit.uid = player.uniqueID;
			combatResultUnit.hp = player.currentHp;
			combatResultUnit.state = (int)player.state;
			combatResultUnit.dmg = player.totalDamage;
			combatResultUnit.act = 0;
			combatResultUnit.used = 0;

			if (player.items != null) {
				foreach (CombatItemData itemData in player.items) {
					if (itemData.kindType == CombatItemData.Kind.DamageControll && itemData.effectValue1 <= 0) {
						combatResultUnit.used = itemData.uniqueID;
					}
				}
			}

			param.unit.Add(combatResultUnit);
		}

		param.hq_hp = appData.combatGameData.playerHQData.currentHp;
		param.hq_maxhp = appData.combatGameData.playerHQData.maxHp;
		param.turn = appData.combatGameData.turnCount;

		netManager.PostRequest(WWWDef.APIType.PVPResult, param);

		prepareStep = PrepareSceneStep.WaitCombatCloseResponse;
	}

	private void PostEvacuateFromRaid()
	{
		// Raid retreat names the battle by its two raid tokens. Each unit's state is recomputed
		// from its HP and the recomputed value is sent; add reports the total damage dealt to the
		// enemy headquarters.
		PostRaidResult param = new PostRaidResult();
		param.rbid = appData.combatGameData.token_rbid;
		param.rbdid = appData.combatGameData.token_rbdid;
		param.res = (int)CombatDef.PostResultType.Retreat;	// 撤退
		param.dtl = 0;

		param.cap = new List<CapturedUnit>();

		foreach (CombatUnitData player in appData.combatGameData.playerUnitList) {
			player.addExp = 0;
		}

		param.unit = new List<CombatRaidResultUnit>();

		foreach (CombatUnitData player in appData.combatGameData.playerUnitList) {
			CombatRaidResultUnit combatResultUnit = new CombatRaidResultUnit();
			combatResultUnit.idx = player.idx;
			combatResultUnit.uid = player.uniqueID;
			combatResultUnit.hp = player.currentHp;
			combatResultUnit.hp_max = player.maxHp;
			combatResultUnit.state = (int)player.state;

			player.state = UnitDef.GetSafeCurrentStateWithOnlyHP(player.currentHp, player.maxHp);
			combatResultUnit.state = (int)player.state;

			combatResultUnit.dmg = player.totalDamage;
			combatResultUnit.act = 0;
			combatResultUnit.used = 0;

			param.unit.Add(combatResultUnit);
		}

		param.add = appData.combatGameData.enemyHQData.totalDamage;

		netManager.PostRequest(WWWDef.APIType.RaidResult, param);

		prepareStep = PrepareSceneStep.WaitCombatCloseResponse;
	}
	#endregion
	#region 汎用
	private void RemoveMenuBtn(UGUIMenuButton selBtn)
	{
		// Removes the first matching entry only; a button not in the list is ignored.
		for(int i = 0; i < menuButtons.Count; i++) {
			if (menuButtons[i] == selBtn) {
				menuButtons.RemoveAt(i);
				break;
			}
		}
	}

	public void ShowLoadCircle()
	{
		loadPanel.ShowUp(0f);
	}

	public void HideLoadCircle()
	{
		loadPanel.Hide(0f);
	}

	public void PlayAdvBgm(string scenario)
	{
		DebugEx.Log(scenario);

		// Two scenario names use the battle BGM; every other scenario uses the joyful ADV BGM.
		switch (scenario) {
		//以下戦闘BGM
		case "mg_guards_appear":
		case "6shidan_release":
			soundManager.PlayBGM(GenAudioRes.BGMClips.Battle);
			break;
		default:
			soundManager.PlayBGM(GenAudioRes.BGMClips.ADVJoyful);
			break;
		}
	}

	public void ChangeBgm(string filePath)
	{
		soundManager.PlayBGM(Resources.Load<AudioClip>(filePath));
	}

	public void PlayADV(string name)
	{
		// The name "UNDEFINED" is ignored. Otherwise the banner timer and voice stop and an ADV
		// panel starts with the EventMain action, so SwitchAdvToEventMain later unlocks the event
		// main's detail buttons.
		if (name == "UNDEFINED") {
			return;
		}

		pnlEventBanner.StopSwitchBannerTimer();
		soundManager.StopVoice();

		eventUpdateFlag = true;

		eventPanel = Instantiate(Resources.Load<EventBase>("Prefabs/Event/EventADVBase"));
		eventPanel.transform.SetParent(SingletonMonoBehaviour<GlobalBox>.Instance.transform.FindChild("globalBoxCanvas"));
		eventPanel.transform.SetAsFirstSibling();
		eventPanel.transform.localScale = Vector3.one;
		eventPanel.transform.localPosition = Vector3.zero;

		eventPanel.Init(EventBase.Action.EventMain, name);

		isLockScreen = true;
		blinkBtn = null;
	}

	public void MoveToRewardState()
	{
		// Switches to the reward flow and starts the side menu's slide out.
		hmmode	= HMDefine.HMGM_REWARD;
		hmstep	= HMDefine.HMGS_REWARD_INIT;
		viewAnimator.SetBool(AnimatorParamNameSideMenuOut, true);
	}
	#endregion

	#region 損傷エフェクト
	private void PreloadDamageSmoke(UnitDef.UnitState state)
	{
		// 先にオブジェクトを削除
		if (damageSmoke != null) {
			Destroy(damageSmoke.gameObject);
		}
		damageSmoke = null;

		if (state == UnitDef.UnitState.HalfDamaged) {
			damageSmoke = Instantiate(Resources.Load<CharacterStandDamageSmoke>("Prefabs/Common/Effect/Unit/Mobile/StandHalfDamageSmoke"));
		}
		else if (state == UnitDef.UnitState.BadlyDamaged) {
			damageSmoke = Instantiate(Resources.Load<CharacterStandDamageSmoke>("Prefabs/Common/Effect/Unit/Mobile/StandBadlyDamageSmoke"));
		}

		if (damageSmoke != null) {
			damageSmoke.SetSortWithBaseRenderer(characterImage);
			damageSmoke.transform.SetParent(characterImage.transform);

			// カメラの左下固定
			float worldPosY = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, 0f)).y;
			float worldPosX = characterImage.transform.position.x;
			damageSmoke.transform.position = new Vector3(worldPosX, worldPosY, 0f);

			damageSmoke.gameObject.SetActive(false);
		}
	}

	private void StartDamageSmoke()
	{
		// The smoke is shown only when the save's isMariageHomeEff setting is on, the same setting
		// SwitchDamageSmoke follows.
		if (appData.savedata.isMariageHomeEff == false) {
			return;
		}

		if (damageSmoke != null) {
			damageSmoke.gameObject.SetActive(true);
		}
	}

	private void RemoveDamageSmoke()
	{
		if (damageSmoke != null) {
			Destroy(damageSmoke.gameObject);
			damageSmoke = null;
		}
	}

	private void SwitchDamageSmoke()
	{
		if (damageSmoke != null) {
			damageSmoke.gameObject.SetActive(appData.savedata.isMariageHomeEff);
		}
	}

	#endregion
	
	#region 陸貨リカバリーフロー

	private void OnResumedRetryPaymentToken(bool isSuccess)
	{
		HideLoadCircle();

		// After the tokens resume, ungranted products get a notice popup first; otherwise a
		// started receipt check waits for OnCheckReceiptResult, and with nothing to check or a
		// failed resume preparation returns to FinishPrepare, which does not retry again.
		if (isSuccess) {
			// 未Grantがある場合は、リトライの案内を出す
			if (SingletonMonoBehaviour<PurchaseVirtualMoney>.Instance.HasUnGrantedProduct()) {
				ShowRetryPaymentInfoPopup();
			}
			else if (SingletonMonoBehaviour<PurchaseVirtualMoney>.Instance.CheckReceipt(OnCheckReceiptResult)) {
				ShowLoadCircle();
			}
			else {
				prepareStep = PrepareSceneStep.FinishPrepare;
			}
		}
		else {
			prepareStep = PrepareSceneStep.FinishPrepare;
		}
	}

	private void ShowRetryPaymentInfoPopup()
	{
		purchaseRetryInfoPop = Instantiate(Resources.Load<GeneralInfoPopup>("Prefabs/Common/Popup/GeneralInfoPopup"));
		purchaseRetryInfoPop.LabelTitle.text = "確認";
		purchaseRetryInfoPop.LabelMessage.text = "購入が完了していない陸貨があります。\nリトライします。";
		purchaseRetryInfoPop.ButtonDecide.Text = "OK";

		purchaseRetryInfoPop.transform.SetParent(uiRoot);
		purchaseRetryInfoPop.transform.localPosition = Vector3.zero;
		purchaseRetryInfoPop.transform.localScale = Vector3.one;

		purchaseRetryInfoPop.Show(OnClosePurchaseRetryStartInfo);
	}

	private void OnClosePurchaseRetryStartInfo(int act)
	{
		// Closing the notice starts the receipt check, whose result callback shows the outcome.
		Destroy(purchaseRetryInfoPop.gameObject);
		purchaseRetryInfoPop = null;
		ShowLoadCircle();

		SingletonMonoBehaviour<PurchaseVirtualMoney>.Instance.CheckReceipt(OnCheckReceiptResult);
	}

	private void ShowRetryPaymentResultPopup()
	{
		// An empty result list returns to FinishPrepare directly. A result is an error when its
		// state is neither Success nor None; the popup appears only when some result needs notice,
		// and its title becomes the error text if any result failed. Example: one notified success
		// and one failure show the error popup.
		if (SingletonMonoBehaviour<PurchaseVirtualMoney>.Instance.RetryResultList.Count == 0) {
			prepareStep = PrepareSceneStep.FinishPrepare;
			return;
		}

		bool isErrorContainer = false;
		bool isNoticeContainer = false;
		string successItemName = string.Empty;
		foreach (RetryResult result in SingletonMonoBehaviour<PurchaseVirtualMoney>.Instance.RetryResultList) {
			bool isError = result.state != PurchaseVMDef.RetryState.Success && result.state != PurchaseVMDef.RetryState.None;
			bool isNotice = result.needNotice;
			if (!isError && isNotice) {
				successItemName += result.itemName + "\n";
			}

			isErrorContainer |= isError;
			isNoticeContainer |= isNotice;
		}

		// 通知する内容がないならスキップ
		if (isNoticeContainer == false) {
			prepareStep = PrepareSceneStep.FinishPrepare;
			return;
		}
	
		string tytleMesage = string.Empty;
		string mainMesage = string.Empty;

		if (isErrorContainer == false) {
			tytleMesage = "完了";
			mainMesage = string.Format("{0}\nが追加されました。", SingletonMonoBehaviour<PurchaseVirtualMoney>.Instance.LastItemName);
		}
		else {
			tytleMesage = "エラー";
			mainMesage = "陸貨購入のリトライに失敗しました。\n恐れ入りますが、時間をおいてから\n再度お試しください。";
		}

		purchaseRetryInfoPop = Instantiate(Resources.Load<GeneralInfoPopup>("Prefabs/Common/Popup/GeneralInfoPopup"));
		purchaseRetryInfoPop.transform.SetParent(uiRoot);
		purchaseRetryInfoPop.transform.localPosition = Vector3.zero;
		purchaseRetryInfoPop.transform.localScale = Vector3.one;
		purchaseRetryInfoPop.LabelTitle.text = tytleMesage;
		purchaseRetryInfoPop.LabelMessage.text = mainMesage;
		purchaseRetryInfoPop.Show(OnCloseRestoreResultPopup);
	}

	private void OnCloseRestoreResultPopup(int act)
	{
		Destroy(purchaseRetryInfoPop.gameObject);
		purchaseRetryInfoPop = null;
		
		// Resumes FinishPrepare, which now skips the retry because isTriedRetryPurchase is set.
		prepareStep = PrepareSceneStep.FinishPrepare;
	}

	#endregion
}
