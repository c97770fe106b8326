/*
 * Runs the screen for choosing a unit to sortie or dispatch, as a state machine that Update polls
 * each frame. susmode picks the phase and susstep walks DoSallyUnitSelect through its steps: fetch
 * the unit list, store the JSON, preload resources, wait for input, then start. PostRequest locks
 * clickable objects and sets isConnecting. Update holds every step until netManager finishes, then
 * stores the JSON that the next step deserializes. susstat is a public field that step 13 compares
 * against SallyUnitSel's button codes. The BackupTransition object found on the first frame
 * chooses between a hex-area sortie and an expedition dispatch, and the tutorial mode adds its own
 * panel and locks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Quarotor.Common.GUI;
using Quarotor.Foundation;
using Quarotor.Common.Network;

public class SallyUnitSelectView : BaseView {

	//ボイスとオペレータ画像
	SUSResManager susResManager;
	/// <summary>
	/// 出撃・派遣 部隊・編成選択画面
	/// Sally  = 出撃
	/// Unit   = 部隊
	/// Select = 選択画面
	/// </summary>
	//出撃部隊選択情報
	public SallyUnitInfo sallyUnitInfoData = new SallyUnitInfo ();
	//出撃情報
	public SortieStart sortieStartData = new SortieStart ();
	//ウィンドウ
	[SerializeField]
	SallyUnitSel winSallyUnitSel = null;
	/// <summary>
	/// Set by PostRequest and cleared by Update once netManager reports Finish. While it is true,
	/// no step advances.
	/// </summary>
	bool isConnecting;
	/// <summary>
	/// Raw JSON of the last successful response. The step after each request deserializes it.
	/// </summary>
	string connectResultData;
	/// <summary>
	/// 0 runs first-frame setup and 1 drives DoSallyUnitSelect. 2 and 3 are the values passed to
	/// SwitchView to leave this screen.
	/// </summary>
	int susmode;
	/// <summary>
	/// Step number inside DoSallyUnitSelect. The normal path is 10, 11, 12, 13; 13 goes to 14, 15
	/// and back to 13 when the unit changes, and to 16 or 17 when the player starts.
	/// </summary>
	int susstep;
	public int susstat;
	/// <summary>
	/// Type of the last request, used by Update to choose how to recover from a failed response.
	/// </summary>
	WWWDef.APIType requestType;

	/// <summary>
	/// Zero-based index. Every request sends selUnitID + 1, so 0 is sent as idx 1.
	/// </summary>
	public int selUnitID;

	/// <summary>
	/// While this is true, Update returns at once: it neither reads netManager nor advances any
	/// step.
	/// </summary>
	bool isOtherWindowConnect = false;
	public bool IsOtherWindowConnect {
		set {
			isOtherWindowConnect = value;
		}
	}
	GameObject backupObj;

	[SerializeField]
	AudioClip[] voiceList = new AudioClip[] {null};

	public bool isSupportRequest;

	public int scoutType;

	/// <summary>
	/// Fetches SUSResManager from this GameObject on first access and caches it.
	/// </summary>
	public SUSResManager _SUSResManager {
		get {
			if(susResManager == null) {
				susResManager = GetComponent<SUSResManager>();
			}
			return susResManager;
		}
	}

	TutorialBase tutorialPanel = null;

	/*--------------------------------------------------------
	// アセットバンドルリソースロード用
	--------------------------------------------------------*/
	enum ResourceLoadStep{
		GetData = 0,	// 読み込み開始
		WaitResponce,	// 完了待ち
		End,			// 完了
	};
	/// <summary>
	/// Steps 12 and 15 both use this. It returns to GetData after End, so each call sequence starts
	/// a fresh preload.
	/// </summary>
	ResourceLoadStep resourceLoadStep = ResourceLoadStep.GetData;

	/// 選択可能状態
	public const int UNIT_SELECT_STAT_NONE = 0;	//未選択
	
	// Use this for initialization
	void Start () {
		
		netManager = SingletonMonoBehaviour<WWWManager>.Instance;
		isConnecting = false;
		
		mainFunction = SingletonMonoBehaviour<MainFunction>.Instance;
		susmode = 0;
	}
	
	// Update is called once per frame
	void Update () {

		// ご飯券使用画面等、別画面接続中はこの処理は行わない
		if( isOtherWindowConnect ){
			return;
		}
		// 通信状態
		if (netManager.WWWState == WWWDef.WWWState.Finish) {
			
			// データが正常に受信できた
			if (netManager.Result != WWWDef.Result.Success) {
				
				netManager.InitParams ();
				isConnecting = false;
				this.SetIsLockClickableObj(false);
				HideLoadCircle();
				switch (requestType) {
				case WWWDef.APIType.CombatStart:
				case WWWDef.APIType.DispatchDo:
						susstep = 13;
						susstat = UNIT_SELECT_STAT_NONE;
					break;
				default:
					susmode = 3;
					susstat = UNIT_SELECT_STAT_NONE;
					SwitchView (susmode);
					break;
				}
				return;
			}
			
			// データの通信結果を取得する
			connectResultData = netManager.GetReponsJSON ();
			isConnecting = false;
			this.SetIsLockClickableObj(false);
			if(requestType == WWWDef.APIType.DispatchDo
			   || requestType == WWWDef.APIType.CombatStart) 
			{
				HideLoadCircle();
			}
		}
		
		if (isConnecting) {
			return;
		}
		// Runs on the first frame after Start: it sets mode 1 and step 10 and looks up the
		// BackupTransition object once for the rest of the screen. In the combat tutorial it also
		// disables the back button.
		if (susmode == 0) {
			mainFunction.DispMaterialInfo ();
			susmode = 1;
			susstep = 10;
			//火力スポ選択画面からの遷移かどうかを仮確認
			backupObj = GameObject.Find ("BackupTransition");
			if(appData.homeTutorialType == TutorialDef.HomeStartTutorial.Combat) {
				GameObject.Find ("CommonUI").transform.FindChild ("backBtn").GetComponent<SUSBackBtn> ().IsUsed = true;
				GameObject.Find ("CommonUI").transform.FindChild ("backBtn").GetComponent<SUSBackBtn> ().IsEnable = false;
				GameObject.Find ("CommonUI").transform.FindChild ("backBtn").GetComponent<SUSBackBtn> ().enabled = false;
			}
			SwitchView (susmode);
		}
		switch (susmode) {
		case 1://出撃部隊選択
			this.DoSallyUnitSelect ();
			break;
		case 2:
			break;
		}
	}
	
	/// <summary>
	/// Each call runs at most one step. A step that must wait returns without changing susstep, so
	/// the same step runs again on the next frame.
	/// </summary>
	void DoSallyUnitSelect(){
		switch (susstep) {
		case 10://出撃部隊取得
			selUnitID = 0;
			//持ち寄りイベントの内火力スポイベントの場合
			if(backupObj != null && backupObj.GetComponent<BackupTransition>().backupMode==ASDefine.ASGM_EXPEDITION){
				selUnitID = 1;
			}
			//情報取得
			if(appData.homeTutorialType == TutorialDef.HomeStartTutorial.Combat) {
				PostRequest(WWWDef.APIType.TutorialCombatPlayerUnitList);
			} else {
				PostRequest(WWWDef.APIType.CombatPlayerUnitList);
			}
			susstep = 11;
			susstat = UNIT_SELECT_STAT_NONE;
			break;
		case 11:
			// This step runs only after the unit-list response arrives, because Update returns
			// while isConnecting is set. A failed response moves susmode to 3, so this step is
			// never reached.
			susstep = 12;
			//出撃部隊取得情報を格納
			GetJSONSallyUnitInfoData();
			break;
		case 12:
			// 演出に必要なリソースのロード
			if(!UpdateResourceLoadingPhase()) {
				return;
			}

			// チュートリアル生成
			if(appData.homeTutorialType == TutorialDef.HomeStartTutorial.Combat) {
				tutorialPanel = Instantiate(Resources.Load<TutorialBase>("Prefabs/Tutorial/TutorialSallyUnitSelect"));
				tutorialPanel.transform.SetParent(SingletonMonoBehaviour<GlobalBox>.Instance.GlobalCanvasUIRoot);
				tutorialPanel.transform.localScale = Vector3.one;
				tutorialPanel.transform.localPosition = Vector3.zero;
				tutorialPanel.ShowAndInit(TutorialDef.Section.Sally, _SUSResManager.OperatorStandImage);
				tutorialPanel.transform.FindChild("FocusArrow").gameObject.SetActive(false);
			}

			susstep = 13;
			susstat = UNIT_SELECT_STAT_NONE;
			//出撃部隊表示
			if(backupObj!=null){
				if(backupObj.GetComponent<BackupTransition>().backupMode == ASDefine.ASGM_HEXAREA_SEL){
					winSallyUnitSel.PrepareSallyOptionRightSpace();
					isSupportRequest = false;
				}else{
					//火力スポイベント
					winSallyUnitSel.PrepareExpeditionOptionRightSpace();
				}
			}
			winSallyUnitSel.CreateDispUnit();
			winSallyUnitSel.SetEnableBattleStartBtn(false);
			winSallyUnitSel.PrepareDispUnit(selUnitID);
			winSallyUnitSel.CreateUnitInfo();
			//火力スポイベントの場合
			if(backupObj!=null){
				if(backupObj.GetComponent<BackupTransition>().backupMode==ASDefine.ASGM_EXPEDITION){
					winSallyUnitSel.HideMainUnitTab();
				} else {
					winSallyUnitSel.sallyOptionPanel.ChangeScout((int)SingletonMonoBehaviour<AreaSelectData>.Instance.selectScout);
				}
			}

			//チュートリアル時は偵察を強制
			if(appData.homeTutorialType == TutorialDef.HomeStartTutorial.Combat) {
				// The tutorial forces scoutType 1 and clears the stored scout choice. It also
				// disables the battle start button, which step 13 turns back on at the last
				// tutorial line.
				scoutType = 1;
				winSallyUnitSel.DisableScoutChange();
				SingletonMonoBehaviour<AreaSelectData>.Instance.selectScout = SUSResDefine.ScoutType.None;
				isSupportRequest = true;
				BattleStartBtn battleStartBtn = FindObjectOfType<BattleStartBtn>();
				battleStartBtn.IsEnable = false;
				battleStartBtn.enabled = false;
			}

			soundManager.StopVoice ();
			// 火力スポのボイスにする
			if(backupObj != null && backupObj.GetComponent<BackupTransition>().backupIsSelEvent && (voiceList.Length > SUSResDefine.SUS_EVENT_VOICE_SEL_UNIT)) {
				soundManager.PlayVoice (voiceList[SUSResDefine.SUS_EVENT_VOICE_SEL_UNIT]);
			} else {
				soundManager.PlayVoice(voiceList[SUSResDefine.SUS_OPERATOR_VOICE_SEL_UNIT]);
			}
			break;
		case 13:
			if(appData.homeTutorialType == TutorialDef.HomeStartTutorial.Combat) {
				if(!tutorialPanel.UpdateMessage()) {
					return;
				}
				if(tutorialPanel.LineCount > tutorialPanel.TextIndex) {
					if(tutorialPanel.LineCount - 1 == tutorialPanel.TextIndex) {
						// 最後の処理
						BattleStartBtn battleStartBtn = FindObjectOfType<BattleStartBtn>();
						battleStartBtn.IsEnable = true;
						battleStartBtn.enabled = true;
						tutorialPanel.ShowNext();
						tutorialPanel.transform.FindChild("FocusArrow").gameObject.SetActive(true);
					} else {
						if(tutorialPanel.ClickAction()) {
							tutorialPanel.ShowNext();
						}
					}
					return;
				}
			}

			if(susstat == UNIT_SELECT_STAT_NONE) {
				return;
			}
			switch (susstat) {
			case SallyUnitSel.SALLY_UNIT_BTN_SEL://バイク数選択の人数選択
				// Choosing a unit fetches the list again for the current selUnitID. The start
				// button stays off until steps 14 and 15 redraw the unit.
				PostRequest(WWWDef.APIType.CombatPlayerUnitList);
				winSallyUnitSel.SetEnableBattleStartBtn(false);
				susstep = 14;//情報を取得成功していればダメージ計算を行う
				susstat = UNIT_SELECT_STAT_NONE;
				break;
			case SallyUnitSel.SALLY_UNIT_BTN_START://出撃開始
				// With no BackupTransition, the start press is used up without sending any
				// request.
				if(backupObj!=null){
					//持ち寄りイベント内の部隊選択の場合
					if(backupObj.GetComponent<BackupTransition>().backupMode==ASDefine.ASGM_EXPEDITION){

						PostRequest(WWWDef.APIType.DispatchDo);
						susstep = 17;
					}else{
					//通常ステージ侵攻・遠征の場合
						PostRequest(WWWDef.APIType.CombatStart);
						susstep = 16;
					}
				}
				susstat = UNIT_SELECT_STAT_NONE;
				break;
			}
			break;
		case 14:
			// Refresh path after a unit change: store the new data and redraw, then preload in
			// step 15 before going back to step 13.
			susstep = 15;
			//出撃部隊取得情報を格納
			this.GetJSONSallyUnitInfoData();
			//出撃部隊表示
			winSallyUnitSel.PrepareDispUnit( selUnitID );
			break;
		case 15:
			// 演出に必要なリソースのロード
			if(!UpdateResourceLoadingPhase()) {
				return;
			}
			susstep = 13;
			winSallyUnitSel.CreateUnitInfo();
			break;
		case 16://出撃開始
			//出撃状態を格納
			//ダメージを格納
			GetJSONSortieStartData();
			if(appData.homeTutorialType == TutorialDef.HomeStartTutorial.Combat) {
				UAEventSender.SendTutorialEvent(UAEventSender.TutorialKey.Tuto040);
			}
			soundManager.StopVoice ();
			soundManager.PlayVoice ( SUSResManager.Instance.GetUnitVoice( true ) ) ;
			// In hex-area mode, mode 2 hands sortieStartData to appData and loads CombatView.
			susmode = 2;
			SwitchView (susmode);
			break;
		case 17://出撃開始
			// A dispatch response is not parsed. The view plays the voice and goes back to area
			// select through mode 2.
			soundManager.StopVoice ();
			soundManager.PlayVoice ( SUSResManager.Instance.GetUnitVoice( false ) ) ;
			susmode = 2;
			SwitchView (susmode);
			susstat = UNIT_SELECT_STAT_NONE;
			break;
		}
	}
	
	/// <summary>
	/// Only fuel, ammo and steel are copied to the shared display as strings.
	/// </summary>
	public void RenewMaterialDisp(Mat renewMat){
		mainFunction.PlayerFuel = renewMat.fuel.ToString ();
		mainFunction.PlayerAmmo = renewMat.amm.ToString ();
		mainFunction.PlayerSteel = renewMat.steel.ToString ();
	}
	
	public void DoBackView(){
		// Going back only works during unit selection (mode 1). In any other mode the call does
		// nothing.
		switch (susmode) {
		case 1:
			SwitchView (3);
			susstat = UNIT_SELECT_STAT_NONE;
			break;
		}
	}
	
	void DeleteObjFromExpeditionAreaSelect(){
		// Destroys the object named expeditionInfo, if there is one, each time this view loads
		// AreaSelectView.
		GameObject expeditionInfo = GameObject.Find ("expeditionInfo");
		if (expeditionInfo != null) {
			Destroy (expeditionInfo);
		}
	}

	void SwitchView(int changeView){
		// Mode 2 needs backupObj: the hex backupMode loads CombatView through LoadingView with
		// sortieStartData in appData, and the expedition backupMode goes back to area select with
		// backupStep ASGS_EXPD_DONE_EFF.
		if (changeView == 2) {
			if(backupObj!=null){
				//通常ステージ侵攻の場合
				if(backupObj.GetComponent<BackupTransition>().backupMode==ASDefine.ASGM_HEXAREA_SEL){
					this.SetIsLockClickableObj( true );
					appData.sortieStartData = sortieStartData;
					if(appData.homeTutorialType == TutorialDef.HomeStartTutorial.Combat) {
						tutorialPanel.Hide(false);
					}
					LoadingView nextView = Instantiate ( Resources.Load<LoadingView>("Prefabs/Common/View/LoadingView") );
					nextView.InitWithSceneName("CombatView");
					if(appData.homeTutorialType == TutorialDef.HomeStartTutorial.Combat) {
						Destroy(tutorialPanel.gameObject);
					}
					Destroy (backupObj);
				}
				//火力調整ポイントの場合
				if(backupObj.GetComponent<BackupTransition>().backupMode==ASDefine.ASGM_EXPEDITION){
					this.SetIsLockClickableObj( true );
					SceneManager.LoadScene("AreaSelectView");
					// SceneManager.LoadScene finishes loading in a later frame, so setting
					// backupStep after the call still takes effect before the area select scene
					// runs.
					backupObj.GetComponent<BackupTransition>().backupStep = ASDefine.ASGS_EXPD_DONE_EFF;
					this.DeleteObjFromExpeditionAreaSelect();
				}
			}
		}else if (changeView == 3) {
			// Mode 3 always returns to AreaSelectView, with clicks locked while the scene loads.
			this.SetIsLockClickableObj( true );
			SceneManager.LoadScene("AreaSelectView");
			this.DeleteObjFromExpeditionAreaSelect();
		}else if (changeView == 1) {
			winSallyUnitSel.Open();
		}else{
			winSallyUnitSel.Close();
		}
	}

	/// <summary>
	/// 演出に必要なリソースロードのUpdate
	/// アセットバンドルのダウンロードは発生しない見込み
	/// </summary>
	/// <returns>100%ならtrue</returns>
	bool UpdateResourceLoadingPhase() {
		switch(resourceLoadStep) {
		case ResourceLoadStep.GetData:
			ShowLoadCircle();
			_SUSResManager.StartPreloadAssetBundles();
			resourceLoadStep = ResourceLoadStep.WaitResponce;
			break;
		case ResourceLoadStep.WaitResponce:
			if(_SUSResManager.IsPreloadFinished()) {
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

	public void SetIsLockClickableObj( bool isLock ){
		// Locks or unlocks every ClickableObj in the loaded scenes, not only the ones in this
		// view.
		ClickableObj[] clickObjArray = GameObject.FindObjectsOfType< ClickableObj >();
		foreach (ClickableObj clickObj in clickObjArray) {
			clickObj.SetLock(isLock);
		}
	}

	public void ShowLoadCircle()
	{
		this.loadPanel.ShowUp(0.0f);
	}
	
	public void HideLoadCircle()
	{
		this.loadPanel.Hide(0.0f);
	}



	/// <summary>
	/// 通信
	/// </summary>
	/// <param name="type">Type.</param>
	public void PostRequest( WWWDef.APIType type ){
		//クリックイベントを止める
		this.SetIsLockClickableObj( true );
		ShowLoadCircle();
		switch ( type )
		{
		case WWWDef.APIType.TutorialCombatPlayerUnitList:
		case WWWDef.APIType.CombatPlayerUnitList:
			SallyUnitReq s = new SallyUnitReq ();
			// List and start requests send the map ID from AreaSelectData. The dispatch request
			// sends the expedition area ID instead.
			s.idx = selUnitID + 1;
			s.sortieid = SingletonMonoBehaviour<AreaSelectData>.Instance.selMapID;
			netManager.PostRequest<SallyUnitReq>(type, s);
			break;
		case WWWDef.APIType.CombatStart:
			SortieStartReq ss = new SortieStartReq( );
			ss.idx = selUnitID + 1;
			ss.sortieid = SingletonMonoBehaviour<AreaSelectData>.Instance.selMapID;
			netManager.PostRequest<SortieStartReq>(type, ss);
			break;
		case WWWDef.APIType.DispatchDo:
			ASDispatchDo s_data = new ASDispatchDo( );
			s_data.idx = this.selUnitID + 1;
			s_data.did = SingletonMonoBehaviour<AreaSelectData>.Instance.selExpdAreaID;
			netManager.PostRequest<ASDispatchDo>(type, s_data);
			break;
		}
		// isConnecting is set after the request is queued, so Update waits until netManager
		// reports Finish.
		isConnecting = true;
		requestType = type;
	}
	
	/// <summary>
	/// 出撃部隊選択情報
	/// </summary>
	public void GetJSONSallyUnitInfoData(){
		sallyUnitInfoData = new SallyUnitInfo ();
		sallyUnitInfoData = JsonUtil.Deserialize<SallyUnitInfo> ( connectResultData );
		// The material display is refreshed from every unit-list response, including the one after
		// a unit change.
		this.RenewMaterialDisp ( sallyUnitInfoData.mat);
	}
	
	/// <summary>
	/// 出撃開始
	/// </summary>
	public void GetJSONSortieStartData(){
		sortieStartData = new SortieStart ();
		sortieStartData = JsonUtil.Deserialize<SortieStart>( connectResultData );
		sortieStartData.sallyUnit = sallyUnitInfoData.unit;
		// 補充アイテムの反映
		bool applyCriticalBoost = false;
		// Example: with useNum 2 and val 5, each member whose cr_e is above 0 gains 10 in both
		// cr_e and cr_b. Members with cr_e 0 are left unchanged.
		if(SingletonMonoBehaviour<AreaSelectData>.Instance.selectItem.useNum > 0) {
			//クリ率を修正
			foreach(UnitMember unitMember in sortieStartData.sallyUnit.member) {
				if(unitMember.cr_e > 0) {
					applyCriticalBoost = true;
					unitMember.cr_e += (SingletonMonoBehaviour<AreaSelectData>.Instance.selectItem.useNum * SingletonMonoBehaviour<AreaSelectData>.Instance.selectItem.val);
					unitMember.cr_b += (SingletonMonoBehaviour<AreaSelectData>.Instance.selectItem.useNum * SingletonMonoBehaviour<AreaSelectData>.Instance.selectItem.val);
				}
			}
		}

		// Copies the selection context from AreaSelectData into the data that CombatView receives.
		sortieStartData.grid = SingletonMonoBehaviour<AreaSelectData>.Instance.grid;
		sortieStartData.sally_unit_id = SingletonMonoBehaviour<AreaSelectData>.Instance.selUnitID;
		sortieStartData.sortieid = SingletonMonoBehaviour<AreaSelectData>.Instance.selMapID;
		sortieStartData.selMapChipType = SingletonMonoBehaviour<AreaSelectData>.Instance.selMapChipType;

		sortieStartData.scout_type = this.scoutType;
		sortieStartData.items = sallyUnitInfoData.item;

		List<UseItemInfo> boost = new List<UseItemInfo>();
		// If no member was boosted, the boost list stays empty and the selected item is replaced
		// with a fresh UseItemInfo.
		if(applyCriticalBoost) {
			if(SingletonMonoBehaviour<AreaSelectData>.Instance.selectItem.useNum > 0) {
				boost.Add(SingletonMonoBehaviour<AreaSelectData>.Instance.selectItem);
			}
		} else {
			SingletonMonoBehaviour<AreaSelectData>.Instance.selectItem = new UseItemInfo();
		}
		sortieStartData.boost = boost;

		if(backupObj != null) {
			// With no BackupTransition, is_event keeps its default of false.
			sortieStartData.is_event = backupObj.GetComponent<BackupTransition>().backupIsSelEvent;
		}
	}
}

/// <summary>
/// Request body for the unit list. idx is the one-based unit number.
/// </summary>
public class SallyUnitReq {
	public int idx;
	public int sortieid;
}
public class SortieStartReq {
	public int idx;
	public int sortieid;
}
/// <summary>
/// Request body for a dispatch. idx is the one-based unit and did is the expedition area ID.
/// </summary>
public class ASDispatchDo{
	public int idx;
	public int did;
}
/// <summary>
/// Deserialized from the unit-list response. unit and mat are used, and item later supplies
/// SortieStart.items.
/// </summary>
public class SallyUnitInfo {
	public SortieItem item{ get; set; }
	public Mat mat{ get; set; }
	public SallyUnit unit { get; set; }
	public SallyCheck chk { get; set; }
	public SallyLimit lmt { get; set; }
	public List<UseItemInfo> boost{ get; set; }
}
public class SortieItem {
	public int scbike{ get; set; }//バイク数	
	public int scheli{ get; set; }//ヘリ数
	public int spf2{ get; set; }//烈風
}
public class SallyUnit {
	public int idx{ get; set; }//選択部隊
	public string selectUnitName{ get; set; }//選択部隊名
	public int act_num{ get; set; }//行動ゲージ回数
	public int state{ get; set; }//状態
	public int hq_life{ get; set; }//体力
	public int hq_def{ get; set; }//司令部偵察

	public List<UnitMember> member{ get; set; }
}
public class SortieStart {
	public int token{ get; set; }//BGM選択
	public int token_rbid { get; set; }
	public int token_rbdid {get; set; }
	public int raid_trg { get; set; }
	public Enemy_Unit enemy_unit{ get; set; }
	public SallyUnit sallyUnit{ get; set; }
	public Grid grid{ get; set; }
	public int sally_unit_id{ get; set; }
	public int sortieid{ get; set; }
	public int selMapChipType{ get; set; }
	public int scout_type{ get; set; }
	public bool is_event{ get; set; }
	public SortieTips word{ get; set; }
	public SortieItem items{ get; set; }
	public List<UseItemInfo> boost{ get; set; }
}
public class SortieTips {
	public string img{ get; set; }
	public string speak{ get; set; }
}
