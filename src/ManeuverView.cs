/*
 * Runs the maneuver screen as a per-frame state machine. mnvmode picks the screen (opponent list,
 * unit display or a scene change), mnvstep picks the stage within it, and mnvstat carries button
 * results that OpponentNode and OpponentSelect write in. Each network step calls PostRequest,
 * which sets isConnecting so Update pauses the machine until WWWManager reports Finish; the next
 * step then parses the stored JSON. Asset loading goes through three loading-phase methods that
 * share one step field, so only one of them can be in progress at a time. A failed request sends
 * the player home or back to the list.
 */
using UnityEngine;

using Quarotor.Foundation;
using Quarotor.Common.Network;

/// <summary>
/// 演習View
/// </summary>
public class ManeuverView : BaseView
{
	/// <summary>
	/// Neutral mnvstat value; the state machines reset mnvstat to it after acting on a button
	/// result.
	/// </summary>
	public const int MANEUVER_VIEW_STAT_NONE = 0;
	
	
	//接続中フラグ
	private bool isConnecting;
	/// <summary>
	/// Raw JSON of the last successful response. Each GetJSON method parses this, so it must run
	/// after the matching request finished and before the next response overwrites it.
	/// </summary>
	private string connectResultData;
	/// <summary>
	/// Type of the request last sent. Update uses it to choose where to go on failure and whether
	/// to hide the spinner on success.
	/// </summary>
	private WWWDef.APIType requestType;



	/// <summary>
	/// Stages of the shared preload cycle: start the preload, poll until it is done, then report
	/// completion once.
	/// </summary>
	private enum ResourceLoadStep
	{
		GetData,
		WaitResponce,
		End,
	}
	
	[SerializeField] private OpponentSelect winOpponentSelect;
	[SerializeField] private OpponentUnitDisp winOpponentUnitDisp;
	
	/// <summary>
	/// 演習モードステップ
	/// </summary>	
	private int mnvmode;
	/// <summary>
	/// Stage within the current mnvmode; its MNVDefine values only have meaning together with the
	/// mode.
	/// </summary>
	private int mnvstep;
	/// <summary>
	/// Button result written from outside (OpponentNode, OpponentSelect.ActionSelBtn) and read in
	/// the waiting or confirm step, then cleared to MANEUVER_VIEW_STAT_NONE.
	/// </summary>
	public int mnvstat;
	
	/// <summary>
	/// Position in the sorted opponentListData.opponents list, not a pid; PostRequest and
	/// GetJSONManeuverStartData use it to look up the pid.
	/// </summary>
	public int selOpponentID;
	/// <summary>
	/// Zero-based unit slot; requests send it plus one.
	/// </summary>
	public int selUnitID;
	
	/// <summary>
	/// Set by OpponentNode on a click and read by GetJSONManeuverStartData for the enemy's name,
	/// level, title and total power; DoBackView replaces it with an empty OpponentInfo.
	/// </summary>
	private OpponentInfo selectPlayerData;	
	public OpponentInfo SelectPlayerData {
		get { return selectPlayerData; } 
		set { selectPlayerData = value; } 
	}
	
	private MNVResManager mnvResManager;
	public MNVResManager _MNVResManager {
		get {
			if (mnvResManager == null) {
				mnvResManager = GetComponent<MNVResManager>();
			}
			return mnvResManager;
		}
	}
	
	private MNVUnitResManager mnvUnitResManager;
	public MNVUnitResManager _MNVUnitResManager {
		get {
			if (mnvUnitResManager == null) {
				mnvUnitResManager = GetComponent<MNVUnitResManager>();
			}
			return mnvUnitResManager;
		}
	}
	
	private TutorialResManager tutoResManager;
	public TutorialResManager _TutoResManager {
		get {
			if (tutoResManager == null) {
				tutoResManager = GetComponent<TutorialResManager>();
			}
			return tutoResManager;
		}
	}
	
	private TutorialBase tutorialPanel;
	
	//チュートリアル時フラグ
	private bool isTutorial;
	
	/// <summary>
	/// Each GetJSON call replaces these objects wholesale; the initial instances only keep the
	/// fields non-null before the first response.
	/// </summary>
	public OpponentList opponentListData = new OpponentList();
	public SallyUnitInfo mnvUnitInfoData = new SallyUnitInfo();
	public SortieStart maneuverStartData = new SortieStart();
	
	private ResourceLoadStep resourceLoadStep;
	
	/// <summary>
	/// Mode and step start at the INIT values, so the first Update enters the opponent list and
	/// requests it.
	/// </summary>
	void Start()
	{
		netManager = SingletonMonoBehaviour<WWWManager>.Instance;
		isConnecting = false;
		mainFunction = SingletonMonoBehaviour<MainFunction>.Instance;
		
		mnvmode = MNVDefine.MNVGM_INIT;
		mnvstep = MNVDefine.MNVGS_INIT;
		mnvstat = MANEUVER_VIEW_STAT_NONE;
	}
	
	void Update()
	{
		// Checked before the isConnecting guard. On success the state machine below resumes in the
		// same frame.
		if (netManager.WWWState == WWWDef.WWWState.Finish) {
			if (netManager.Result != WWWDef.Result.Success) {
				// On failure the manager is reset and the screen unlocked before falling back. A
				// failed ManeuverList leaves nothing to show, so the player goes home. Any other
				// failure goes to MNVGS_OPP_SEL_INIT, which rebuilds the list from the data
				// already held without requesting it again.
				netManager.InitParams();
				isConnecting = false;
				SetIsLockClickableObj(false);
				HideLoadCircle();
				switch (requestType) {
					case WWWDef.APIType.ManeuverList:
						mnvmode = MNVDefine.MNVGM_CHANGE_SCENE_HOME;
						SwitchView(mnvmode);
						break;
					default:
						mnvmode = MNVDefine.MNVGM_OPPONENT_SEL;
						mnvstep = MNVDefine.MNVGS_OPP_SEL_INIT;
						mnvstat = MANEUVER_VIEW_STAT_NONE;
						SwitchView(mnvmode);
						break;
				}
				return;
			}
			
			connectResultData = netManager.GetReponsJSON();
			isConnecting = false;
			SetIsLockClickableObj(false);
			// Other successful responses leave the spinner up; the steps that follow go into a
			// resource loading phase that shows and hides it itself.
			if (requestType == WWWDef.APIType.ManeuverStart) {
				HideLoadCircle();
			}		
		}
		
		if (isConnecting) {
			return;
		}
		
		// While the tutorial is up the state machine is paused and each frame only advances the
		// panel. A click made while TextIndex is 5 closes it; any other click shows the next
		// message.
		if (isTutorial) {
			tutorialPanel.UpdateMessage();
			if (tutorialPanel.ClickAction()) {
				if (tutorialPanel.TextIndex == 5) {
					//チュートリアルを終了
					tutorialPanel.Hide(true);
					// Clicks stay blocked for 0.5 seconds after the panel hides, until
					// TutorialAfterBtnUnlock re-enables the canvases.
					isTutorial = false;
					//BtnLock解錠
					Invoke("TutorialAfterBtnUnlock", 0.5f);
				} else {
					tutorialPanel.ShowNext();
				}
			}
			return;
		}
		
		
		// First frame after Start: enter the opponent list and begin with its request.
		if (mnvmode == MNVDefine.MNVGM_INIT) {
			mnvmode = MNVDefine.MNVGM_OPPONENT_SEL;
			mnvstep = MNVDefine.MNVGS_OPP_SEL_LOAD;
			SwitchView(mnvmode);
		}
		
		//対戦相手選択
		if (mnvmode == MNVDefine.MNVGM_OPPONENT_SEL) {
			DoOpponentSelect();
			return;
		}
		
		//ユニット選択
		if (mnvmode == MNVDefine.MNVGM_OPPONENT_UNIT_DISP) {
			DoOpponentUnitDisp();
			return;
		}
	}
	
	/// <summary>
	/// Opponent list steps, one per frame. It requests the list, then parses and sorts it, and
	/// loads tutorial assets if the response's tuto is 1. It then loads the list assets and builds
	/// the nodes, and waits for a decide result in mnvstat before moving to the unit display. The
	/// parse step only runs once Update has cleared isConnecting.
	/// </summary>
	private void DoOpponentSelect()
	{
		switch (mnvstep) {
			case MNVDefine.MNVGS_OPP_SEL_LOAD:
				PostRequest(WWWDef.APIType.ManeuverList);
				mnvstep = MNVDefine.MNVGS_OPP_SEL_RES_LOAD;
				mnvstat = MANEUVER_VIEW_STAT_NONE;
				break;
			case MNVDefine.MNVGS_OPP_SEL_RES_LOAD:
				// The step is advanced before parsing so the tutorial branch below can overwrite
				// it.
				mnvstep = MNVDefine.MNVGS_OPP_SEL_INIT;
				GetJSONManeuverListData();
				if (opponentListData.tuto == 1) {
					mnvstep = MNVDefine.MNVGS_OPP_SEL_TUTORIAL_INIT;
					return;
				}
				break;
			case MNVDefine.MNVGS_OPP_SEL_TUTORIAL_INIT:
				if (!UpdateResourceLoadingPhase_Tutorial()) {
					return;
				}
				mnvstep = MNVDefine.MNVGS_OPP_SEL_INIT;
				break;
			case MNVDefine.MNVGS_OPP_SEL_INIT:
				if (!UpdateResourceLoadingPhase()) {
					return;
				}
				mnvstep = MNVDefine.MNVGS_OPP_SEL;
				mnvstat = MANEUVER_VIEW_STAT_NONE;
				winOpponentSelect.CreateOpponentList();
				// With tuto set, the tutorial panel is shown and both canvases are locked, so only
				// the panel takes clicks until it finishes.
				if (opponentListData.tuto == 1) {
					SetTutorialPanel();
					isTutorial = true;
					SetCanvasLock(true);
					return;
				}
				break;
			case MNVDefine.MNVGS_OPP_SEL:
				// Only OPP_SEL_BTN_DECIDE moves on; any other value leaves the step waiting.
				switch (mnvstat) {
					case OpponentSelect.OPP_SEL_BTN_DECIDE:
						mnvmode = MNVDefine.MNVGM_OPPONENT_UNIT_DISP;
						mnvstep = MNVDefine.MNVGS_OPP_UNIT_LOAD;
						mnvstat = MANEUVER_VIEW_STAT_NONE;
						SwitchView(mnvmode);
						break;
				}
				break;
		}
	}
	
	/// <summary>
	/// Unit display steps. It first requests and shows slot 0. In the confirm step it reacts to
	/// mnvstat in one of two ways. One re-requests the unit list for the current selUnitID and
	/// refreshes only the unit info. The other posts ManeuverStart; once that response arrives it
	/// builds the combat data and changes scene.
	/// </summary>
	private void DoOpponentUnitDisp()
	{
		switch (mnvstep) {
			case MNVDefine.MNVGS_OPP_UNIT_LOAD:
				// Each entry into this mode starts from the first slot, which is sent as idx 1.
				selUnitID = 0;
				PostRequest(WWWDef.APIType.ManeuverPlayerUnitList);
				mnvstep = MNVDefine.MNVGS_OPP_UNIT_RES_LOAD;
				mnvstat = MANEUVER_VIEW_STAT_NONE;
				break;
			case MNVDefine.MNVGS_OPP_UNIT_RES_LOAD:
				mnvstep = MNVDefine.MNVGS_OPP_UNIT_DISP_INIT;
				GetJSONManeuverUnitInfoData();
				break;
				
			case MNVDefine.MNVGS_OPP_UNIT_DISP_INIT:
				if (!UpdateResourceLoadingPhase_UnitMember()) {
					return;
				}
				mnvstep = MNVDefine.MNVGS_OPP_UNIT_CONF;
				mnvstat = MANEUVER_VIEW_STAT_NONE;
				winOpponentUnitDisp.CreateDispUnit();
				winOpponentUnitDisp.DisableManeuverStartBtn();
				winOpponentUnitDisp.PrepareDispUnit(selUnitID);
				winOpponentUnitDisp.CreateUnitInfo();
				winOpponentUnitDisp.CreateOpponentUnitInfo();
				break;
				
			case MNVDefine.MNVGS_OPP_UNIT_CONF:
				switch (mnvstat) {
					case OpponentUnitDisp.OPP_UNIT_BTN_SEL:
						PostRequest(WWWDef.APIType.ManeuverPlayerUnitList);
						winOpponentUnitDisp.DisableManeuverStartBtn();
						mnvstep = MNVDefine.MNVGS_OPP_UNIT_SEL_RES_LOAD;
					break;
						
					// 2 is the value ManeuverStartBtn passes to OpponentUnitDisp.ActionSelBtn.
					case 2:
						PostRequest(WWWDef.APIType.ManeuverStart);
						mnvstep = MNVDefine.MNVGS_OPP_UNIT_BTL_START;
						break;
				}
				
				// Cleared on every frame of this step, so a result is acted on at most once and
				// any unmatched value is dropped.
				mnvstat = MANEUVER_VIEW_STAT_NONE;
				break;
				
			case MNVDefine.MNVGS_OPP_UNIT_SEL_RES_LOAD:
				mnvstep = MNVDefine.MNVGS_OPP_UNIT_SEL;
				GetJSONManeuverUnitInfoData();
				// PrepareDispUnit runs before the unit assets load, while CreateUnitInfo waits
				// until the load in the next step ends.
				winOpponentUnitDisp.PrepareDispUnit(selUnitID);
				break;	

			case MNVDefine.MNVGS_OPP_UNIT_SEL:
				if (!UpdateResourceLoadingPhase_UnitMember()) {
					return;
				}
				mnvstep = MNVDefine.MNVGS_OPP_UNIT_CONF;
				winOpponentUnitDisp.CreateUnitInfo();
				break;	
				
			// Runs only once the ManeuverStart response has arrived, since Update returns early
			// while isConnecting is set.
			case MNVDefine.MNVGS_OPP_UNIT_BTL_START:
				GetJSONManeuverStartData();
				soundManager.PlayVoice(MNVUnitResManager.Instance.GetUnitVoice());
				mnvmode = MNVDefine.MNVGM_CHANGE_SCENE_COMBAT;
				SwitchView(mnvmode);
				break;
		}
	}
	
	/// <summary>
	/// Sets the monitor prompt for the list or unit screen. Other modes, or a missing
	/// Canvas_Monitor, leave the text unchanged.
	/// </summary>
	private void SwitchMonitorDescStr()
	{
		GameObject myCan = GameObject.Find("Canvas_Monitor");
		if (myCan != null){
			switch (mnvmode) {
				case MNVDefine.MNVGM_OPPONENT_SEL: myCan.transform.FindChild("monitor").FindChild("desc_str").GetComponent<UnityEngine.UI.Text>().text = "演習相手を選択してください";break;
				case MNVDefine.MNVGM_OPPONENT_UNIT_DISP: myCan.transform.FindChild("monitor").FindChild("desc_str").GetComponent<UnityEngine.UI.Text>().text = "演習に参加する部隊を選択してください"; break;
			}
		}

	}
	
	/// <summary>
	/// Shows the materials from a unit list response, converting each value to a string for
	/// MainFunction.
	/// </summary>
	public void RenewMaterialDisp(Mat renewMat)
	{
		mainFunction.PlayerFuel = renewMat.fuel.ToString();
		mainFunction.PlayerAmmo = renewMat.amm.ToString();
		mainFunction.PlayerSteel = renewMat.steel.ToString();
	}
	
	/// <summary>
	/// From the list, the player goes home. From the unit display, the list is requested again from
	/// scratch and the chosen opponent is cleared.
	/// </summary>
	public void DoBackView()
	{
		switch (mnvmode) {
			case MNVDefine.MNVGM_OPPONENT_SEL:
				mnvmode = MNVDefine.MNVGM_CHANGE_SCENE_HOME;
				SwitchView(mnvmode);
				break;
			case MNVDefine.MNVGM_OPPONENT_UNIT_DISP:
				mnvmode = MNVDefine.MNVGM_OPPONENT_SEL;
				mnvstep = MNVDefine.MNVGS_OPP_SEL_LOAD;
				mnvstat = MANEUVER_VIEW_STAT_NONE;
				SelectPlayerData = new OpponentInfo();
				SwitchView(mnvmode);
				break;
		}
	}
	
	/// <summary>
	/// Scene-change modes return early. Otherwise only the window matching changeView is opened and
	/// the other is closed, so any other value closes both. Closing OpponentSelect destroys its
	/// list, which the MNVGS_OPP_SEL_INIT step rebuilds.
	/// </summary>
	private void SwitchView(int changeView)
	{
		if (changeView == MNVDefine.MNVGM_CHANGE_SCENE_HOME) {
			sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.FadeToBlack, 0.1f);
			return;
		}
		if (changeView == MNVDefine.MNVGM_CHANGE_SCENE_COMBAT) {
			SetIsLockClickableObj(true);
			// The start data is handed over through appData before the loading view begins the
			// change to CombatView.
			appData.sortieStartData = maneuverStartData;
			LoadingView loadView = GameObject.Instantiate(UnityEngine.Resources.Load<LoadingView>("Prefabs/Common/View/LoadingView"));
			loadView.InitWithSceneName("CombatView");
			return;
		}
		if (changeView == MNVDefine.MNVGM_OPPONENT_SEL) {
			winOpponentSelect.Open();
			SwitchMonitorDescStr();
		} else {
			winOpponentSelect.Close();
		}
		if (changeView == MNVDefine.MNVGM_OPPONENT_UNIT_DISP) {
			winOpponentUnitDisp.Open();
			SwitchMonitorDescStr();
			UAEventSender.SendViewCallEvent("MNVUnitSelect");
		} else {
			winOpponentUnitDisp.Close();
		}
	}
	
	private void SetTutorialPanel()
	{
		// Instantiates the tutorial prefab under the global canvas root and resets its scale and
		// position. It starts the tutorial with the operator sprite from TutorialResManager.
		tutorialPanel = TutorialBase.Instantiate(UnityEngine.Resources.Load<TutorialBase>("Prefabs/Tutorial/ManeuverTutorial"));
		tutorialPanel.transform.SetParent(SingletonMonoBehaviour<GlobalBox>.Instance.GlobalCanvasUIRoot);
		tutorialPanel.transform.localScale = Vector3.one;
		tutorialPanel.transform.localPosition = Vector3.zero;
		tutorialPanel.ShowAndInit(TutorialDef.Section.Maneuver, _TutoResManager.GetOperatorSprite());
	}
	
	/// <summary>
	/// Toggles click input on the Canvas and Canvas_UI raycasters and on the main menu buttons
	/// together; a missing canvas is skipped.
	/// </summary>
	private void SetCanvasLock(bool isLock)
	{
		GameObject myCanvas = GameObject.Find("Canvas");
		if (myCanvas != null) {
			myCanvas.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = !isLock;
		}
		
		GameObject myCanvas_UI = GameObject.Find("Canvas_UI");
		if (myCanvas_UI != null) {
			myCanvas_UI.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = !isLock;
		}
		
		mainFunction.LockMenuBtn(isLock);
	}
	
	private void TutorialAfterBtnUnlock()
	{
		SetCanvasLock(false);
	}
	
	/// <summary>
	/// 各リソースのロード過程を管理
	/// </summary>
	/// <returns><c>true</c> ロードが全て終わっている場合</returns>
	private bool UpdateResourceLoadingPhase()
	{
		// Needs at least three calls. The first shows the spinner and starts the preload, and
		// later calls poll until it is finished. The call after that hides the spinner, resets the
		// step to GetData and returns true, so the next use starts a fresh preload.
		switch (resourceLoadStep) {
			case ResourceLoadStep.GetData:
				ShowLoadCircle();
				_MNVResManager.StartPreloadAssetBundles();
				resourceLoadStep = ResourceLoadStep.WaitResponce;
				break;
			case ResourceLoadStep.WaitResponce:
				if (_MNVResManager.IsPreloadFinished()) {
					resourceLoadStep = ResourceLoadStep.End;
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
	/// Same cycle for unit assets, sharing resourceLoadStep with the other two methods.
	/// </summary>
	private bool UpdateResourceLoadingPhase_UnitMember()
	{
		switch (resourceLoadStep) {
			case ResourceLoadStep.GetData:
				ShowLoadCircle();
				_MNVUnitResManager.StartPreloadAssetBundles();
				resourceLoadStep = ResourceLoadStep.WaitResponce;
				break;
			case ResourceLoadStep.WaitResponce:
				if (_MNVUnitResManager.IsPreloadFinished()) {
					resourceLoadStep = ResourceLoadStep.End;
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
	/// Same cycle for tutorial assets, which DoOpponentSelect runs before the list assets.
	/// </summary>
	private bool UpdateResourceLoadingPhase_Tutorial()
	{
		switch (resourceLoadStep) {
			case ResourceLoadStep.GetData:
				ShowLoadCircle();
				_TutoResManager.StartPreloadAssetBundles();
				resourceLoadStep = ResourceLoadStep.WaitResponce;
				break;
			case ResourceLoadStep.WaitResponce:
				if (_TutoResManager.IsPreloadFinished()) {
					resourceLoadStep = ResourceLoadStep.End;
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
	/// ClickableObjを一括設定する
	/// </summary>
	/// <param name="isLock">If set to <c>true</c> is lock.</param>
	private void SetIsLockClickableObj(bool isLock)
	{
		// Locks or unlocks every ClickableObj that FindObjectsOfType returns; inactive objects are
		// not returned and keep their state.
		Quarotor.Common.GUI.ClickableObj[] allIsClickable = FindObjectsOfType(typeof(Quarotor.Common.GUI.ClickableObj)) as Quarotor.Common.GUI.ClickableObj[];

		foreach (Quarotor.Common.GUI.ClickableObj menu in allIsClickable) {
			menu.SetLock(isLock);
		}
	}
	
	/// <summary>
	/// Loading画面表示
	/// </summary>
	public void ShowLoadCircle()
	{
		loadPanel.ShowUp(0.0f);
	}
	
	/// <summary>
	/// Loading画面非表示
	/// </summary>
	public void HideLoadCircle()
	{	
		loadPanel.Hide(0.0f);
	}

	/// <summary>
	/// WWW接続を行う共通メソッド（データの受け渡しが必要な時には分岐）
	/// </summary>
	public void PostRequest(WWWDef.APIType type)
	{	
		// Input is locked and the spinner shown before sending; Update unlocks input when the
		// request finishes.
		SetIsLockClickableObj(true);
		ShowLoadCircle();
		switch (type)
		{
			//出撃ユニット情報
			case WWWDef.APIType.ManeuverPlayerUnitList:
				SallyUnitReq sallyParam = new SallyUnitReq();
				// Request slots are one-based: selUnitID 0 is sent as idx 1.
				sallyParam.idx = selUnitID + 1;
				netManager.PostRequest<SallyUnitReq>(type, sallyParam);
				break;
			//演習スタート（画面遷移までのリクエスト）
			case WWWDef.APIType.ManeuverStart:
				ManeuverStartReq param = new ManeuverStartReq();
				param.idx = selUnitID + 1;//選択している出撃ユニット
				// selOpponentID indexes the sorted list, so the list must not be replaced between
				// the selection and this call.
				param.oid = opponentListData.opponents[selOpponentID].pid;//相手のプレイヤーID
				netManager.PostRequest<ManeuverStartReq>(type, param);
				break;
			default:
				netManager.PostRequest(type);
				break;
		}
		
		// Set after sending so Update holds the state machines until WWWManager reports Finish.
		isConnecting = true;
		requestType = type;
	}
	
	
	/// <summary>
	/// 対戦相手リストデータの取得
	/// </summary>
	public void GetJSONManeuverListData()
	{
		
		//jsonデータの読み込み
		opponentListData = new OpponentList();
		// The response must contain opponents, since the sort below reads its Count.
		opponentListData = JsonUtil.Deserialize<OpponentList>(connectResultData);
		
		//ソートする
		for(int i=0; i<opponentListData.opponents.Count-1; i++){
			// Sorts by idx ascending by pairwise exchange; for idx values 3,1,2 the first pass
			// gives 1,3,2 and the second gives 1,2,3. Node indices and selOpponentID refer to
			// positions in this sorted order.
			for(int j=i+1; j<opponentListData.opponents.Count; j++){
				if(opponentListData.opponents[i].idx > opponentListData.opponents[j].idx){
					OpponentInfo mem = opponentListData.opponents[i];
					opponentListData.opponents[i] = opponentListData.opponents[j];
					opponentListData.opponents[j] = mem;
				}			
			}			
		}		
	}
	
	/// <summary>
	/// ユニットデータの取得
	/// </summary>
	public void GetJSONManeuverUnitInfoData()
	{
		//jsonデータの読み込み
		mnvUnitInfoData = new SallyUnitInfo();
		mnvUnitInfoData = JsonUtil.Deserialize<SallyUnitInfo>(connectResultData);
		// Every unit list response also refreshes the material display.
		RenewMaterialDisp(mnvUnitInfoData.mat);
	}
	
	/// <summary>
	/// Builds the combat hand-off from the parsed start response. It attaches the unit from the
	/// last unit list response and the one-based slot. It copies the opponent's name, level, title
	/// and total power from SelectPlayerData, which a node click must have set.
	/// </summary>
	public void GetJSONManeuverStartData()
	{
		maneuverStartData = new SortieStart();
		maneuverStartData = JsonUtil.Deserialize<SortieStart>(connectResultData);
		maneuverStartData.sallyUnit = mnvUnitInfoData.unit;
		maneuverStartData.sally_unit_id = selUnitID + 1;
		
		maneuverStartData.enemy_unit.playerName = SelectPlayerData.pl_name;
		maneuverStartData.enemy_unit.playerLv = SelectPlayerData.lv;
		maneuverStartData.enemy_unit.playerTitle = SelectPlayerData.title;
		
		appData.enemyTotalPower = SelectPlayerData.ptl;
		// sortieid takes the opponent's pid, looked up by the selected list position.
		maneuverStartData.sortieid = opponentListData.opponents[selOpponentID].pid;
	}
}

/// <summary>
/// Body of the ManeuverStart request built in PostRequest.
/// </summary>
public class ManeuverStartReq
{
	public int idx;//出撃ユニット番号
	public int oid;//相手のPID
}
