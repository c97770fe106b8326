/*
 * Drives the PvP screen as a per-frame state machine: pvpmode picks the active panel, pvpstep
 * tracks progress within it, and pvpstate is a public flag the handlers poll, such as step 13
 * starting a battle when it is 1. PostRequest sets isConnecting; Update then waits for the network
 * manager, keeps the raw JSON in connectResultData, and only after that lets the current mode's
 * handler run and deserialize it into resPVPBase or resPVPBtlConf. Popups share one popupObj slot
 * and lock the main canvas and menu while open; DoBackView and the notify methods close them and
 * return to the main step. Starting a battle turns the battle reply into the app's sortie data and
 * loads the combat scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Network.API;
using Quarotor.Common.Purchase;

public class PVPView : BaseView {
	private GameObject refMainCanvasObj;
	private GraphicRaycaster refMainCanvasGRaycast;
	private GameObject refPopupCanvasObj;
	private GraphicRaycaster refPopupCanvasGraycast;
	private PVPMainManager refMainManager;
	/// <summary>
	/// True from PostRequest until a successful reply arrives; while it is set Update runs no mode
	/// handler.
	/// </summary>
	private bool isConnecting;
	/// <summary>
	/// Raw JSON of the last successful reply; the ResJSON methods parse it, so they give the
	/// intended result only after the matching request has completed.
	/// </summary>
	private string connectResultData;
	public ResPVPBase resPVPBase;
	public ResPVPBtlConf resPVPBtlConf;

	/// <summary>
	/// 0 triggers the initial PVPHome request, 1 is the main panel, and 2 to 8 are the popup panels
	/// dispatched in Update.
	/// </summary>
	private int pvpmode;
	public int pvpstep;
	public int pvpstate;

	/// <summary>
	/// Single popup slot; the popup creators do nothing while it is set, so at most one popup from
	/// this class is open at a time.
	/// </summary>
	private GameObject popupObj;
	/// <summary>
	/// Becomes true once the scene loader's curtain has closed, after which the check is skipped.
	/// </summary>
	private bool isPrepare;

	/// <summary>
	/// The canvas objects and raycasters are found by name on first use and cached for later calls.
	/// </summary>
	public GameObject MainCanvasObj {
		get {
			if (refMainCanvasObj == null) {
				refMainCanvasObj = GameObject.Find("Canvas");
			}
			return refMainCanvasObj;
		}
	}

	public GraphicRaycaster MainCanvasGRaycast {
		get { 
			if (refMainCanvasGRaycast == null) {
				refMainCanvasGRaycast = MainCanvasObj.GetComponent<GraphicRaycaster>();
			}
			return refMainCanvasGRaycast;
		}
	}

	public GameObject PopupCanvasObj {
		get {
			if (refPopupCanvasObj == null) {
				refPopupCanvasObj = GameObject.Find("Canvas_Popup").gameObject;
			}
			return refPopupCanvasObj;
		}
	}

	public GraphicRaycaster PopupCanvasGraycast {
		get { 
			if (refPopupCanvasGraycast == null) {
				refPopupCanvasGraycast = PopupCanvasObj.GetComponent<GraphicRaycaster>();
			}
			return refPopupCanvasGraycast;
		}
	}

	public PVPMainManager MainManager {
		get { return refMainManager; }
		set { refMainManager = value; }
	}

	protected override void Awake() {
		base.Awake ();
	}

	private void Start () {
		pvpmode = 0;
		pvpstep = 0;
		pvpstate = 0;
		soundManager.PlayBGM(GenAudioRes.BGMClips.MainMenu);
		//メニュー表示
		mainFunction.DispMenuList();
		//プレイヤー情報表示
		mainFunction.DispPlayerInfo();
		mainFunction.HideMaterialInfo();
		mainFunction.LockMenuBtn(false);
	}

	private void Update () {
		//遷移準備中
		if(!isPrepare) {
			isPrepare = UpdatePrepareSceane();
		}
		if (isConnecting) {
			//通信判定処理
			if (netManager.WWWState == WWWDef.WWWState.Finish) {
				HideLoadCircle();
				if (netManager.Result == WWWDef.Result.Success) {
					//一旦json取得、後続メソッドで解析
					connectResultData = netManager.GetReponsJSON();
					isConnecting = false;
				} else if (netManager.Result == WWWDef.Result.SurverError || netManager.Result == 0){
					ConectionErrorProcess();
				}
			}
		}else if (pvpmode == 0) {
			// Runs at start and after NotifyCloseUnitsRepairResult resets pvpmode to 0: the
			// PVPHome request is posted and step 10 queued, so its reply is parsed once it
			// arrives.
			pvpmode = 1;
			pvpstep = 10;
			PostRequest(WWWDef.APIType.PVPHome);
		}else{
			switch (pvpmode) {
			case 1:
				//パネル処理
				DoPVPMain();
				break;
			case 2:
				//ランキングパネル処理
				DoPVPRanking();
				break;
			case 3:
				//ルールパネル処理
				DoPVPRule();
				break;
			case 4:
				//アイテム交換パネル処理
				DoPVPItemEx();
				break;
			case 5:
				//BCスタミナパネル処理
				DoPVPBCRecovery();
				break;
			case 6:
				//クラスリセットパネル処理
				DoClassReset();
				break;
			case 7:
				//ストーリーパネル処理
				DoStory();
				break;
			case 8:
				//部隊修理パネル処理
				DoUnitRepair();
				break;
			}
		}
	}

	//遷移準備処理
	private bool UpdatePrepareSceane() {
		//遷移中の場合はカーテンを待機
		if (sceneLoader.IsLoaderActive()) {
			// CloseLoader returns true once the curtain is closed; until then this returns false
			// and Update tries again next frame.
			if(sceneLoader.CloseLoader()){
				return true;
			}
		}
		return false;
	}

	//メイン画面表示
	private void DoPVPMain () {
		//最初
		switch (pvpstep) {
		case 10:
			ResJSONPVPBaseInfo();
			pvpstep = 12;
			break;
		case 12:
			//初期化
			if(MainManager) {
				MainManager.DestroyNGUnitPanel();
				Destroy(MainManager.gameObject);
			}
			MainManager = Instantiate(Resources.Load<PVPMainManager>("Prefabs/PVPView/PVPMainRoot"));
			MainManager.transform.SetParent(MainCanvasObj.transform);
			MainManager.transform.localScale = Vector3.one;
			pvpstep = 13;
			break;
		case 13:
			//戦闘開始ボタン押下で通信開始
			if(pvpstate == 1){
				// pvpstate is cleared here so the battle start request is sent only once per
				// button press.
				PostRequest(WWWDef.APIType.PVPBattleStart);
				pvpstep = 14;
				pvpstate = 0;
			}
			break;
		case 14:
			// Step 14 runs only after the battle start reply has arrived, so ResJSONPVPBtlConf
			// parses that reply.
			SetIsLockClickableObj(true);
			mainFunction.HideMenuList();
			//旧アプリの戦闘用として保持
			ResJSONPVPBtlConf();
			StartCoroutine(MainManager.WaitForLoadEnemyUnit());
			pvpstep = 16;
			break;
		// Nothing in this method leaves step 16; pvpstep is public and has to be set to 17 for the
		// battle to continue.
		case 16:
			//対戦相手読み込み待機
			break;
		case 17:
			//通信後の共通処理（トークンの設定と遷移）
			SetSortieStartData();
			LoadingView loadingView = Instantiate(Resources.Load<LoadingView>("Prefabs/Common/View/LoadingView"));
			loadingView.InitWithSceneName("CombatView");
			pvpstep = 18;
			break;
		case 18:
			//遷移待機
			break;
		}
	}
	
	//ランキングパネル表示
	private void DoPVPRanking () {
		switch (pvpstep) {
		case 20:
			CreatePopup(Resources.Load<GameObject>("Prefabs/PVPView/PVPRankingModal"));
			// Closing the ranking modal unlocks clickables and calls DoBackView, which for mode 2
			// removes the popup and returns to main step 13.
			popupObj.GetComponent<PVPRankingModal>().Show(PopupCanvasObj.transform ,(modal) => {
				SetIsLockClickableObj(false);
				DoBackView();
			});
			pvpstep = 23;
			break;
		case 23:
			//待機
			break;
		}
	}

	//ルールパネル表示
	private void DoPVPRule () {
		switch (pvpstep) {
		case 30:
			CreatePopup(Resources.Load<GameObject>("Prefabs/PVPView/PVPRuleRoot"));
			pvpstep = 31;
			break;
		case 31:
			//待機
			break;
		}
	}

	//コイン交換パネル表示
	private void DoPVPItemEx () {	
		switch (pvpstep) {
		case 40:
			CreatePopup(Resources.Load<GameObject>("Prefabs/PVPView/PVPItemExModal"));
			popupObj.GetComponent<PVPItemExModal>()
			.Show(PopupCanvasObj.transform ,(modal) => {
				//Mainのコイン情報更新
				MainManager.CoingNumTxt.text = 
					string.Format ("×{0:#,0}", (modal as PVPItemExModal).MyCoin);
				MainManager.ShowCoin3D(true);
				SetIsLockClickableObj(false);
				DoBackView();
			});
			// The 3D coin is hidden while the exchange modal is open and shown again in the close
			// callback.
			MainManager.ShowCoin3D(false);
			pvpstep = 43;
			break;
		case 43:
			//待機
			break;
		}
	}
	
	//BC回復パネル表示
	private void DoPVPBCRecovery () {
		switch (pvpstep) {
		case 50:
			// Step 51 then waits each frame for pvpstate 1 from the confirm popup.
			pvpstep = 51;
			CreatePopup(Resources.Load<GameObject>("Prefabs/PVPView/Popup/PopupBCBuyConf"));
			break;
		case 51:
			switch (pvpstate) {
			case 1 :
				try {
					// The popup raycaster is switched off during the payment request, and the
					// store item is built from the purchase info in the PVPHome reply.
					PopupCanvasGraycast.enabled = false;
					StoreItem storeItem = new StoreItem();
					storeItem.sku = resPVPBase.purchase.sku;
					storeItem.type = StoreProductType.Consumable;
					storeItem.num = resPVPBase.purchase.num;
					storeItem.price = resPVPBase.purchase.price;
					storeItem.name = resPVPBase.purchase.name;
					storeItem.gno = resPVPBase.purchase.gno;
					if(WWWDef.IsVMPaymentOnBuyItem) {
						Purchase.Instance.RequestVMtoItemPayment(storeItem, OnPaymentResult);
					}else {
						Purchase.Instance.RequestPayment(storeItem, OnPaymentResult);
					}
					pvpstate = 0;
					DeletePopup();
					MainCanvasGRaycast.enabled = true;
					mainFunction.LockMenuBtn(false);
				}catch(System.Exception e){
					// On an exception the message is logged and the main canvas is made clickable
					// again.
					DebugEx.Log(e.Message);
					MainCanvasGRaycast.enabled = true;
				}
				break;
			default:
				break;
			}
			break;
		case 52:
			// Reached only after a successful payment, because the failure path of OnPaymentResult
			// returns to main step 13; the PVPHome reply it requested is parsed and the main panel
			// refreshed.
			ResJSONPVPBaseInfo();
			MainManager.UpdateData();
			pvpstep = 53;
			break;
		case 53:
			//待機
			break;
		}
	}

	//クラスリセットパネル表示
	private void DoClassReset () {
		switch (pvpstep) {
		case 60:
			// Step 60 does not advance, so this runs each frame, but CreatePopup's null check
			// creates the popup only once.
			CreatePopup(Resources.Load<GameObject>("Prefabs/PVPView/Popup/PopupClassReset"));
			break;
		case 61:
			break;
		}
	}
	
	//ストーリーパネル表示
	private void DoStory () {
		switch (pvpstep) {
		case 70:
			CreatePopup(Resources.Load<GameObject>("Prefabs/PVPView/PVPStoryRoot"));
			pvpstep = 71;
			break;
		case 71:
			break;
		}
	}
	
	//ユニット修理パネル表示
	private void DoUnitRepair () {
		switch (pvpstep) {
		case 80:
			// The popup is created on the following frame, in step 81.
			pvpstep = 81;
			break;
		case 81:
			// Repair data and the unit name come from the PVPHome reply held in resPVPBase.
			CreateUnitRepairPopup(resPVPBase.repair,resPVPBase.unit.name);
			pvpstep = 82;
			break;
		case 82:
			//待機
			break;
		case 83:
			// Step 83 is set by NotifyCloseUnitsRepair together with a RepairUnitDo request, so
			// this runs only after that reply has arrived.
			CreateUnitRepairResultPopup();
			pvpstep = 84;
			break;
		case 84:
			//待機
			break;
		}
	}

	public void DoBackView () {
		switch (pvpmode) {
		case 1:
			//戻るボタンでホームへ
			sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.FADE, 0.1f);
			break;
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
			DeletePopupAndMainStart();
			break;
		}
	}

	public void DoPopupShow(int mode) {
		// Each popup mode starts at ten times its number, for example mode 4 at step 40; modes
		// outside 2 to 8 change pvpmode but leave pvpstep as it was.
		pvpmode = mode;
		switch(pvpmode) {
		case 2:
			pvpstep = 20;
			break;
		case 3:
			pvpstep = 30;
			break;
		case 4:
			pvpstep = 40;
			break;
		case 5:
			pvpstep = 50;
			break;
		case 6:
			pvpstep = 60;
			break;
		case 7:
			pvpstep = 70;
			break;
		case 8:
			pvpstep = 80;
			break;
        }
    }

	private void CreatePopup (GameObject _popupObj) {
		if (popupObj == null) {
			popupObj = Instantiate(_popupObj);
			popupObj.transform.SetParent(PopupCanvasObj.transform);
			popupObj.transform.localScale = Vector3.one;
			popupObj.transform.localPosition = Vector3.zero;
			// While a popup is open the main canvas and menu buttons ignore input; DeletePopup
			// restores both.
			MainCanvasGRaycast.enabled = false;
			mainFunction.LockMenuBtn(true);
			PopupCanvasGraycast.enabled = true;
		}
	}

	private void DeletePopup () {
		if (popupObj != null) {
			Destroy(popupObj);
			MainCanvasGRaycast.enabled = true;
			mainFunction.LockMenuBtn(false);
		}
	}

	private void CreateUnitRepairPopup (ResRepairUnitsAll unit, string battalionName = null) {
		if (popupObj == null) {
			RepairBattalionPopup popup = Instantiate(Resources.Load<RepairBattalionPopup>("Prefabs/Common/Popup/RepairBattalionConfPopup"));
			popupObj = popup.gameObject;
			popupObj.transform.SetParent(PopupCanvasObj.transform);
			popupObj.transform.localScale = Vector3.one;
			popupObj.transform.localPosition = Vector3.zero;
			popup.Init(RepairBattalionPopup.TargetScene.PVPView, unit, battalionName);
			MainCanvasGRaycast.enabled = false;
			mainFunction.LockMenuBtn(true);
			PopupCanvasGraycast.enabled = true;
		}
	}

	private void CreateUnitRepairResultPopup () {
		if (popupObj == null) {
			RepairBattalionResultPopup popup = Instantiate(Resources.Load<RepairBattalionResultPopup>("Prefabs/Common/Popup/RepairBattalionResultPopup"));
			popupObj = popup.gameObject;
			// The result popup is parented through its Init call rather than SetParent here.
			popup.Init(RepairBattalionResultPopup.TargetView.PVP, PopupCanvasObj.transform);
			popupObj.transform.localScale = Vector3.one;
			popupObj.transform.localPosition = Vector3.zero;
			MainCanvasGRaycast.enabled = false;
			mainFunction.LockMenuBtn(true);
			PopupCanvasGraycast.enabled = true;
		}
	}
	
	//ユニット修理ポップアップ通知処理
	public void NotifyCloseUnitsRepair (RepairBattalionPopup.Action act) {
		if(act == RepairBattalionPopup.Action.Ok) {
			// The step is set and the request posted before the popup is deleted, so the slot is
			// free when step 83 creates the result popup.
			pvpstep = 83;
			pvpstate = 0;
			PostRequest(WWWDef.APIType.RepairUnitDo);
		}else {
			DoBackView();
		}
		DeletePopup();
	}

	public void NotifyCloseUnitsRepairResult () {
		// Resetting to mode 0 makes Update request PVPHome again, refreshing the screen after a
		// repair.
		pvpmode = 0;
		pvpstep = 0;
		pvpstate = 0;
		DeletePopup();
	}
	
	//クリック処理の制御
	public void SetIsLockClickableObj (bool isLock) {
		// FindObjectsOfType returns only active objects, so inactive clickables keep their lock
		// state.
		ClickableObj []clickLst = FindObjectsOfType(typeof(ClickableObj)) as ClickableObj[];
		foreach(ClickableObj dat in clickLst){
			dat.SetLock(isLock);
		}
	}
	
	public void DeletePopupAndMainStart () {
		DeletePopup();
		pvpmode = 1;
		// Step 13 resumes waiting for the battle button, whose lock is released here.
		pvpstep = 13;
		MainManager.BtnUnlock();
	}

	private void OnPaymentResult (ResultPayment result) {
		// Step 52 is set before branching; on failure DoBackView moves the screen back to the main
		// step.
		pvpstep = 52;
		pvpstate = 0;

		string str = string.Format("status:{0}\nphase:{1}\ndetail:{2}\nmsg:{3}",
		                           result.status,
		                           result.phase,
		                           result.statDetail,
		                           result.msg);

		if (result.status == ResultPayment.Status.Success) {
			// A fresh PVPHome request is posted so step 52 can show the updated data, and the
			// completion popup is opened.
			PostRequest(WWWDef.APIType.PVPHome);
			CreatePopup(Resources.Load<GameObject>("Prefabs/PVPView/Popup/PopupBCBuyDone"));
		} else {
			DoBackView();
			DebugEx.Log(str);
			MainCanvasGRaycast.enabled = true;
			mainFunction.LockMenuBtn(false);
		}
	}

	private void SetSortieStartData () {
		SortieStart data = ConvertPVPDatToSortie();
		data.token = resPVPBtlConf.token;
		appData.sortieStartData = data;
		//敵の総合力は僚機を含めて算出した数値が入っているため、味方の敵情報で情報上書きする必要がある
		appData.enemyTotalPower = resPVPBtlConf.rival.unit.ptl;
	}

	private SortieStart ConvertPVPDatToSortie () {
		//SortieStart完成
		SortieStart sortie = new SortieStart ();
		//Enemy_Unit完成
		Enemy_Unit eu = new Enemy_Unit();
		// Rival data fills the enemy unit and player data fills the sally unit, together with the
		// message tips from the same battle reply.
		eu.leader = resPVPBtlConf.rival.unit.leader;
		eu.hq_life = resPVPBtlConf.rival.hq_life;
		eu.hq_def = resPVPBtlConf.rival.hq_def;
		eu.enemy = resPVPBtlConf.rival.unit.member;
		eu.selectUnitName = resPVPBtlConf.rival.unit.name;
		eu.playerName = resPVPBtlConf.rival.name;
		eu.playerLv = resPVPBtlConf.rival.lv;
		eu.playerTitle = resPVPBtlConf.rival.title;
		eu.abl = resPVPBtlConf.rival.abl;
		sortie.enemy_unit = eu;

		SallyUnit sallyUnit = new SallyUnit ();
		sallyUnit.selectUnitName = resPVPBtlConf.player.unit.name;
		sallyUnit.hq_life = resPVPBtlConf.player.hq_life;
		sallyUnit.hq_def = resPVPBtlConf.player.hq_def;
		sallyUnit.member = resPVPBtlConf.player.unit.member;
		sortie.sallyUnit = sallyUnit;

		sortie.word = resPVPBtlConf.word;
		return sortie;
	}

	public static string ConvertTimeSpanToString (int ts) {

		// For example 125 seconds gives min 2 and sec 5, returned as "02:05"; minutes of 100 or
		// more produce three digits.
		int min = ts / 60;
		int sec = ts - (min * 60);

		string minStr = min.ToString();
		string secStr = sec.ToString();

		if (min <= 9) {
			minStr = "0" + minStr;
		}

		if (sec <= 9) {
			secStr = "0" + secStr;
		}

		return minStr + ":" + secStr;
	}

	//******************************************************************************
	//通信処理
	//******************************************************************************
	
	/// <summary>
	/// 送信
	/// </summary>
	/// <param name="type"></param> API委譲マクロ
	public void PostRequest (WWWDef.APIType type) {
		// Every API type is posted the same way; the load circle is shown first and hidden by
		// Update once the reply finishes.
		ShowLoadCircle();
		
		switch (type) {
		case WWWDef.APIType.PVPHome:
			netManager.PostRequest(type);
			break;
		case WWWDef.APIType.PVPRanking:
			netManager.PostRequest(type);
			break;
		case WWWDef.APIType.PVPBattleInit:
			netManager.PostRequest(type);
			break;
		case WWWDef.APIType.PVPBattleStart:
			netManager.PostRequest(type);
			break;
		case WWWDef.APIType.RepairUnitDo:
			netManager.PostRequest(type);
			break;
		default:
			netManager.PostRequest(type);
			break;
		}
		isConnecting = true;
	}

	private void ConectionErrorProcess() {
		sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.FADE, 0.1f);
	}

	public void ResJSONPVPBaseInfo () {
		resPVPBase = new ResPVPBase();
		resPVPBase = JsonUtil.Deserialize<ResPVPBase> (connectResultData);
	}

	public void ResJSONPVPBtlConf () {
		resPVPBtlConf = new ResPVPBtlConf ();
		resPVPBtlConf = JsonUtil.Deserialize<ResPVPBtlConf> (connectResultData);
	}

	/// <summary>
	/// ロード中線表示
	/// </summary>
	public void ShowLoadCircle() {
		loadPanel.ShowUp (0.0f);
	}

	/// <summary>
	/// ロード中線非表示
	/// </summary>
	public void HideLoadCircle() {
		loadPanel.Hide (0.0f);
	}
}
