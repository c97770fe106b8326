/*
 * Drives a sortie-area selection screen as a state machine that runs once per frame. asmode picks
 * the sub-screen (jurisdiction, prefecture, hex map or expedition), asstep picks the step within
 * it, and a value of 1 in the public asstat marks a pending selection. PostRequest sets
 * isConnecting, and Update waits for the network manager to report Finish before storing the
 * response text in lblResult, which the next step parses with a GetJSON method. Leaving for unit
 * selection copies the choices into AreaSelectData and a BackupTransition object that survives
 * scene loads, and DoBackupLoad uses them on return to restore the hex or expedition screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Foundation;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

/// <summary>
/// 出撃地域選択メインクラス [TS17MC-A-0027]
/// </summary>
public class AreaSelectView : BaseView
{
	// 定数宣言
	public const float TIME_SEL_PRF_EFF = 1.0f;			// 都道府県選択演出時間
	
	/// <summary>
	/// Zero means no pending selection. Each select step acts only when asstat differs from it, and
	/// resets it to this value after acting.
	/// </summary>
	public const int AREA_SELECT_STAT_NONE = 0;				// ステータス処理なし
	
	public const int AS_POPUP_BTN_OK = 10;

	/// <summary>
	/// Indexed by ASResDefine SE constants; the array length comes from AS_SE_NUM.
	/// </summary>
	[SerializeField]
	private AudioClip[] seList = new AudioClip[ASResDefine.AS_SE_NUM];

	/// <summary>
	/// SwitchView opens only the window that matches the new mode and closes the other three.
	/// </summary>
	[SerializeField]
	JurisdictionAreaSel winJurisdictionAreaSel;		// 管轄地域選択表示クラス

	[SerializeField]
	PrefecturesAreaSel winPrefecturesAreaSel;		// 都道府県選択表示クラス

	[SerializeField]
	HexAreaSel winHexAreaSel;		// ヘックス地域選択表示クラス

	[SerializeField]
	ExpeditionAreaSel winExpeditionAreaSel;		// 遠征地域選択

	/// <summary>
	/// True from PostRequest until Update sees the manager finish. While it is true, Update skips
	/// all tutorial and mode handling.
	/// </summary>
	private bool isConnecting;
	/// <summary>
	/// Raw JSON of the latest successful response. Each response overwrites it, so the step that
	/// parses one response must run before the next request is sent.
	/// </summary>
	private string lblResult;

	/// <summary>
	/// Replaced by GetJSONAreaData. The area index lookups in DoJurisdictionAreaSelect and
	/// DoBackView search this array.
	/// </summary>
	public Jurisdiction jrsData = new Jurisdiction();				// 管轄地域データ保持
	public HexMapGrid hexData = new HexMapGrid();			// ヘックスマップデータ保持
	public Dispatch dispatchData = new Dispatch();						// 遠征履歴データ
	public EventHexMap eventHexMapData = new EventHexMap();			// イベントヘックスマップデータ保持

	public GameObject popupBGPrefab;		// ポップアップBGプレハブ

	/// <summary>
	/// Holds ASGM_INIT until the first Update, and this value is what SwitchView saves as the
	/// backup mode.
	/// </summary>
	private int asmode;				// 出撃地域選択　画面遷移モード 1..管轄地域 2..都道府県 3..ヘックスマップ 4..遠征
	/// <summary>
	/// Each mode's handler moves this forward by at most one step per Update. Network steps are
	/// also held back by the isConnecting wait.
	/// </summary>
	private int asstep;				// 地域会選択　処理遷移
	public int asstat;					// 地域会選択　状態遷移

	// 出撃前調査
	public GameObject backupTransitionPrefab;	// BackupTransitionプレハブ
	/// <summary>
	/// While true, Update sends every frame to DoBackupLoad instead of the mode handlers.
	/// </summary>
	bool isBackupFirst;
	/// <summary>
	/// DoBackupLoad increments this from ASGM_BK_INIT, so its switch expects the INIT, REQUEST and
	/// GET_JSON case constants to be consecutive.
	/// </summary>
	int bkstep;

	public int selJrsAreaID;					// 選択中の管轄地域ID
	public int selPrefectureID;			// 選択中の都道府県ID
	/// <summary>
	/// A value of -1 means no map is chosen yet. Hex setup then falls back to
	/// appData.sortieStartData for the initial zoom.
	/// </summary>
	private int selMapID			= -1;	// 選択中のマップID

	/// <summary>
	/// Passed negated to the jurisdiction CreateScrollView. DoBackView sets it to true only when
	/// backing out of the expedition screen.
	/// </summary>
	private bool isSelectExpeditionTab;				// 遠征タブ選択フラグ
	private bool isSelectEventArea;					// イベント選択時、イベントマップへの遷移と知らせるフラグ(trueでイベントマップ)

	public GameObject popupExpeditionDonePrefab;		// 遠征完了ポップアッププレハブ
	/// <summary>
	/// A value of -1 means no expedition node is preselected when the expedition list is rebuilt.
	/// </summary>
	private int selExpdAreaID = -1;		// 選択中の遠征ID

	/// <summary>
	/// Created in Start and used only for the prefecture zoom delay.
	/// </summary>
	public TimeTrigger stepTimer;			// ステップ間待ち時間

	[SerializeField]	AudioClip[] voiceList = new AudioClip[ASResDefine.AS_OPERATOR_VOICE_NUM];	// ボイスリスト

	/// <summary>
	/// While this is non-null, Update pauses all mode handling.
	/// </summary>
	private GameObject popupObj;				// ポップアップオブジェクト
	private GameObject popupBGObj;				// ポップアップBGオブジェクト

	/// <summary>
	/// Tutorial panel for the jurisdiction screen. Update drives it while isTutorial is true.
	/// </summary>
	private TutorialBase tutorialPanel;			// ローカル作成チュートリアルパネル
	private bool isTutorial;					// チュートリアル中かどうか
	TutorialResManager tutoResManager;
	/// <summary>
	/// Tutorial panel for the boss gauge. It is driven by the ASGS_HEX_TUTORIAL step.
	/// </summary>
	private TutorialBase bossTutorialPanel;		// ボスゲージ時のパネル

	/// <summary>
	/// Current phase of UpdateResourceLoadingPhase_Tutorial. Callers set it to GetData before
	/// entering a tutorial load step.
	/// </summary>
	private ResourceLoadStep resourceLoadStep;

	//====================================================================================================
	/*
	 *  プロパティ
	*/
	public int ASstep
	{
		get { return asstep; }
	}

	public bool IsSelectEventArea
	{
		get { return isSelectEventArea; }
	}

	public TutorialResManager _TutoResManager
	{
		get
		{
			// Looks up the component on first use and caches it. Later reads return the cached
			// reference.
			if(tutoResManager == null){
				tutoResManager = this.GetComponent<TutorialResManager>();
			}
			return tutoResManager;
		}
	}

	//====================================================================================================
	/*
	 *  初期化処理
	*/
	void Start()
	{
		// BGMのクロスフェード演出（セリフボイスと合わせて気持ちフライングで再生する。）
		soundManager.PlayBGM(GenAudioRes.BGMClips.Sally);

		// 通信のためのマネージャー取得
		netManager = SingletonMonoBehaviour<WWWManager>.Instance;
		// No request is pending until the first PostRequest, so the first Update can run the
		// initial setup.
		isConnecting = false;

		// 読み込み待ち
		StartCoroutine(WaitPrepareSceane());

		mainFunction = SingletonMonoBehaviour<MainFunction>.Instance;

		// 出撃地域選択モード割り当て
		asmode				= ASDefine.ASGM_INIT;
		// ASGM_INIT makes the first Update run the one-time setup branch, which either starts the
		// jurisdiction screen or begins the backup restore.
		asstep				= ASDefine.ASGS_INIT;
		asstat				= AREA_SELECT_STAT_NONE;

		stepTimer = new TimeTrigger();

		// バックアップトランジション取得
		GameObject bkTransition = GameObject.Find("BackupTransition");
		// A BackupTransition kept from an earlier visit by DontDestroyOnLoad is reused. A new one
		// is created only when none exists, and it starts in BK_MODE_NONE.
		if(bkTransition == null){
			bkTransition = Instantiate(backupTransitionPrefab);
			bkTransition.name = "BackupTransition";
			bkTransition.transform.GetComponent<BackupTransition>().backupMode = BackupTransition.BK_MODE_NONE;
			DontDestroyOnLoad(bkTransition);
		}

		// 出撃艦選択画面から戻ってきたときの状態変更
		if(SingletonMonoBehaviour<AreaSelectData>.Instance.isSelectArea || SingletonMonoBehaviour<AreaSelectData>.Instance.isSelectExpd){
			// 全画面操作UNLOCK
			SingletonMonoBehaviour<MainFunction>.Instance.LockMenuBtn(false);
			
			// 背景アニメON→OFF
			GameObject comUI = GameObject.Find("CommonUI");
			// This runs only when returning from unit selection. It stops the background animators
			// so the screen does not replay its entry animation.
			if(comUI != null){
				comUI.GetComponent<Animator>().enabled = false;
			}
			GameObject monUI = GameObject.Find("Monitor");
			if(monUI != null){
				monUI.GetComponent<Animator>().enabled = false;
				//枠フェードOFF
				Transform traHolder = monUI.transform.GetChild(0);
				for(int i = 0 ; i < traHolder.transform.childCount ; i ++){
					Transform traFade = traHolder.transform.GetChild(i);
					// Only children named frameFade have their animation and sprite turned off.
					// Other children of the first Monitor child are left as they are.
					if(traFade.name.Equals("frameFade")){
						traFade.GetComponent<Animation>().enabled = false;
						traFade.GetComponent<SpriteRenderer>().enabled = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Each frame this handles the network result first, then the tutorial, then the first-frame
	/// setup, then the backup restore, then popups, and finally the handler for the current asmode.
	/// Each stage returns early, so only one of them acts in a frame.
	/// </summary>
	void Update()
	{
		// ローディング終了判断処理
		if(netManager.WWWState == WWWDef.WWWState.Finish) {
			// On a failed request the manager is reset, input is unlocked, and the screen leaves
			// for home or goes back one screen.
			if(netManager.Result != WWWDef.Result.Success) {
				// 通信エラー
				netManager.InitParams();
				isConnecting = false;
				
				// 物理操作UNLOCK
				SetIsLockClickableObj( false );
				// ローディング非表示
				HideLoadCircle();
				
				// バックアップデータがあるかどうか
				GameObject bkTransition = GameObject.Find("BackupTransition");
					// During the first combat tutorial, a failed request always returns home, and
					// any backup object is destroyed first.
					if(appData.homeTutorialType == TutorialDef.HomeStartTutorial.Combat){
					// 初回バトルチュートリアルの場合はホームに遷移する
					if(bkTransition != null){
						GameObject.Destroy(bkTransition);
					}
					asmode = ASDefine.ASGM_CHANGE_SCENE_HOME;
					SwitchView(asmode);
				}else{
					// バックアップデータがある場合はホームに戻る
					if(bkTransition != null){
						GameObject.Destroy(bkTransition);
						asmode = ASDefine.ASGM_CHANGE_SCENE_HOME;
						SwitchView(asmode);
					}else{
						// バックアップデータがないのでBACKキーしたときの遷移先に合わせる
						DoBackView();
					}
				}
				// Returning here keeps the mode handlers from parsing a failed response on this
				// frame.
				return;
			}else{
				// 通信正常
				// 取得JSON
				lblResult = netManager.GetReponsJSON();
				isConnecting = false;
				
				// 物理操作UNLOCK
				SetIsLockClickableObj( false );
				// ローディング非表示
				HideLoadCircle();
			}
		}
		
		// 通信中の場合処理を行わない
		if(isConnecting) {
			return;
		}
		
		if(isTutorial) {
			tutorialPanel.UpdateMessage();
			if(tutorialPanel.ClickAction()) {
				// Here the tutorial ends, the map is unlocked at once, and the buttons are
				// unlocked by TutorialAfterBtnUnlock about 0.5 s later.
				if(tutorialPanel.TextIndex == 4){		// 吹き出し5番目でチュートリアル終了(参照isTutorial)
					tutorialPanel.Hide(true);
					isTutorial = false;
					winJurisdictionAreaSel.JapanMapCtrl.SetLockArea(false);
					// Invoke finds the method by its name string, so renaming
					// TutorialAfterBtnUnlock would stop the unlock without a compile error.
					Invoke("TutorialAfterBtnUnlock", 0.5f);
				}else{
					tutorialPanel.ShowNext();
				}
			}
			return;
		}
		
		// 初回時は出撃地域選択遷移
		if(asmode == ASDefine.ASGM_INIT) {
			// MaterialInfo非表示
			SingletonMonoBehaviour<MainFunction>.Instance.HideMaterialInfo();
			
			// 出撃地域選択操作追加
			asmode	= ASDefine.ASGM_JURISDICTION_SEL;
			// The default start is the jurisdiction screen with its load step, unless a backup
			// mode below takes over.
			asstep	= ASDefine.ASGS_JRS_LOAD;
			isSelectExpeditionTab = false;

			// 出撃前調査
			GameObject bkTransition = GameObject.Find("BackupTransition");

			// 出撃画面戻りかどうか
			if(SingletonMonoBehaviour<AreaSelectData>.Instance.isSelectArea){
				// AreaSelectData flags from the unit-selection round trip choose the backup mode.
				// If both flags are set, the expedition check runs second and wins.
				BackupTransition bkTrans = bkTransition.GetComponent<BackupTransition>();
				bkTrans.backupMode = ASDefine.ASGM_HEXAREA_SEL;
			}
			if(SingletonMonoBehaviour<AreaSelectData>.Instance.isSelectExpd){
				BackupTransition bkTrans = bkTransition.GetComponent<BackupTransition>();
				bkTrans.backupMode = ASDefine.ASGM_EXPEDITION;
			}

			// バックアップデータがあるかどうか
			if(bkTransition != null){
				// The hex and expedition modes mean the screen was left toward unit selection. In
				// that case the normal overview start is skipped and the backup load sequence
				// rebuilds the state frame by frame.
				switch(bkTransition.GetComponent<BackupTransition>().backupMode){
				// With no backup mode, setup continues with the normal jurisdiction start below.
				case BackupTransition.BK_MODE_NONE:
					break;
				case ASDefine.ASGM_HEXAREA_SEL:
				case ASDefine.ASGM_EXPEDITION:
					// バックアップモードの場合は初回バックアップ読み込みから開始
					isBackupFirst = true;
					// The restore begins on the next frame, through the isBackupFirst branch of
					// Update.
					bkstep = ASDefine.ASGM_BK_INIT;
					return;
				}
			}

			// バトルチュートリアル先は出撃先選択に戻れないようにしておく
			if(appData.homeTutorialType == TutorialDef.HomeStartTutorial.Combat){
				// In the combat tutorial the back button is marked used, disabled and switched
				// off, so the player cannot leave area selection.
				ASBackBtn uiBtnBack = GameObject.Find("CommonUI").transform.FindChild("backBtn").GetComponent<ASBackBtn>();
				uiBtnBack.IsUsed = true;
				uiBtnBack.IsEnable = false;
				uiBtnBack.enabled = false;
			}
			// 画面切り替え
			SwitchView(asmode);
			return;
		}
		
		// 出撃前調査
		if(isBackupFirst){
			// Restoring takes several frames, one bkstep per call, plus a network wait between
			// REQUEST and GET_JSON.
			DoBackupLoad();
			return;
		}
		
		// ポップアップが出ている場合の処理
		if(popupObj != null){
			// A nonzero asstat closes the popup. Handling stays paused until popupObj is destroyed
			// after its 0.5 s delay, when Unity's null check reports it gone.
			if(asstat != AREA_SELECT_STAT_NONE){
				DeletePopup();
			}
			return;
		}
		
		// 管轄地域選択操作
		if(asmode == ASDefine.ASGM_JURISDICTION_SEL){
			DoJurisdictionAreaSelect();
			return;
		}
		
		// 都道府県選択操作
		if(asmode == ASDefine.ASGM_PREFECTURES_SEL){
			DoPrefecturesAreaSelect();
			return;
		}
		
		// ヘックスマップ選択操作
		if(asmode == ASDefine.ASGM_HEXAREA_SEL){
			DoHexAreaSelect();
			return;
		}
		
		// 遠征地域選択操作
		if(asmode == ASDefine.ASGM_EXPEDITION){
			DoExpedictionAreaSelect();
			return;
		}
	}

	//=======================================================================================//
	// シーン入場演出待ち処理
	//=======================================================================================//
	private IEnumerator WaitPrepareSceane()
	{
		// Polls every 0.1 s until the scene loader's entry animation has closed.
		while(!UpdatePrepareSceane()){
			yield return new WaitForSeconds(0.1f);
		}
	}

	private bool UpdatePrepareSceane()
	{
		// シーン入場演出
		if(sceneLoader.IsLoaderActive() && sceneLoader.CloseLoader()){
			// Returns true only when the loader is active and CloseLoader reports completion.
			// Otherwise the coroutine keeps polling.
			return true;
		}

		return false;
	}

	/// <summary>
	/// Restores the hex or expedition screen after unit selection in four calls: read the saved
	/// mode, send the allow-list request and restore the IDs, parse the response, then switch the
	/// view. With no BackupTransition object it does nothing, and Update keeps calling it every
	/// frame.
	/// </summary>
	private void DoBackupLoad(){
		// バックアップ取得
		GameObject bkTransition = GameObject.Find("BackupTransition");
		if(bkTransition == null){
			return;
		}
		switch(bkstep){
		case ASDefine.ASGM_BK_INIT:	// バックアップモード
			// Copies the saved mode, either ASGM_HEXAREA_SEL or ASGM_EXPEDITION, into asmode for
			// the remaining steps.
			asmode = bkTransition.GetComponent<BackupTransition>().backupMode;
			bkstep++;
			break;
		case ASDefine.ASGM_BK_REQUEST:	// サービス提供状態確認と保存データ読み込み
			if(asmode == ASDefine.ASGM_HEXAREA_SEL){
				// Resuming after returning from unit selection still re-fetches the allow list, so
				// the saved IDs can be checked against current server data in step ASGM_BK_GET_JSON
				// before the map is rebuilt.
				PostRequest(WWWDef.APIType.SortieAllowList);
				// After the restore, the hex handler starts from its load step. That step requests
				// the grid for the restored prefecture.
				asstep = ASDefine.ASGS_HEX_LOAD;
				// Selections are read back from AreaSelectData, which CreateSelectAreaData filled
				// before leaving.
				selJrsAreaID = SingletonMonoBehaviour<AreaSelectData>.Instance.selJrsAreaID;
				selPrefectureID = SingletonMonoBehaviour<AreaSelectData>.Instance.selPrefectureID;
				selMapID = SingletonMonoBehaviour<AreaSelectData>.Instance.selMapID;
				isSelectEventArea = SingletonMonoBehaviour<AreaSelectData>.Instance.isEventMap;
			}
			if(asmode == ASDefine.ASGM_EXPEDITION){
				PostRequest(WWWDef.APIType.SortieAllowList);
				// backupStep is the asstep value that SwitchView saved when leaving for unit
				// selection.
				int backupStep = bkTransition.GetComponent<BackupTransition>().backupStep;
				// Only a saved ASGS_EXPD_DONE_EFF step replays the expedition-done popup. Any other
				// saved step goes straight to reloading the dispatch list.
				if(backupStep == ASDefine.ASGS_EXPD_DONE_EFF){
					asstep = ASDefine.ASGS_EXPD_DONE_EFF;
				}else{
					asstep = ASDefine.ASGS_EXPD_LOAD;
				}
				selJrsAreaID = SingletonMonoBehaviour<AreaSelectData>.Instance.selJrsAreaID;
				// The restored expedition ID is reselected once the dispatch list is rebuilt in
				// ASGS_EXPD_INIT.
				selExpdAreaID = SingletonMonoBehaviour<AreaSelectData>.Instance.selExpdAreaID;
			}
			bkstep++;
			break;
		case ASDefine.ASGM_BK_GET_JSON:	// 保存データ保持と画面切り替え指定
			if(asmode == ASDefine.ASGM_HEXAREA_SEL){
				// 上部で取得した保存データが新しいデータで使えるか確認する
				GetJSONAreaData();
				if(SingletonMonoBehaviour<AreaSelectData>.Instance.isEventMap){
					// イベント作戦の場合は管轄地域が有効かどうかを見る
					bool isEffectJrsArea = false;
					// Checks whether the saved jurisdiction ID is still present in the fresh area
					// list.
					for(int i=0; i<jrsData.area.Length; ++i){
						if( jrsData.area[i].id == SingletonMonoBehaviour<AreaSelectData>.Instance.selJrsAreaID ){
							isEffectJrsArea = true;
							break;
						}
					}
					
					// 管轄地域が存在しない場合は管轄地域選択からやり直す
					if( !isEffectJrsArea ){
						// The saved choice is discarded and this screen restarts at the
						// jurisdiction load. Clearing isBackupFirst stops any further restore
						// calls.
						SingletonMonoBehaviour<AreaSelectData>.Instance.ClearAreaData();
						isBackupFirst = false;
						bkstep = ASDefine.ASGM_BK_INIT;
						asmode = ASDefine.ASGM_JURISDICTION_SEL;
						asstep = ASDefine.ASGS_JRS_LOAD;
						SwitchView( asmode );
					}
				}
			}
			if(asmode == ASDefine.ASGM_EXPEDITION){
				// The expedition path parses the allow list so that jrsData is current before the
				// expedition screen opens.
				GetJSONAreaData();
			}
			// This is set to ASGM_BK_SET_INFO even after the fallback above has cleared isBackupFirst.
			// Because Update stops calling this method at that point, that step never runs after a
			// fallback.
			bkstep = ASDefine.ASGM_BK_SET_INFO;
			break;
		case ASDefine.ASGM_BK_SET_INFO: // 画面切り替え
			// The backup mode is reset to BK_MODE_NONE before switching, so a later entry into this
			// screen starts normally unless the unit selection screen sets the flags again.
			bkTransition.GetComponent<BackupTransition>().backupMode = BackupTransition.BK_MODE_NONE;
			isBackupFirst = false;
			// 画面切り替え指定に合わせた画面切り替え
			SwitchView(asmode);
			break;
		}
	}

	// 管轄地域選択画面の動作
	private void DoJurisdictionAreaSelect(){
		// 操作初回時には通信から
		if(asstep == ASDefine.ASGS_JRS_LOAD){
			// The allow-list response is parsed in ASGS_JRS_INIT on the first frame after it
			// arrives.
			PostRequest(WWWDef.APIType.SortieAllowList);
			asstep = ASDefine.ASGS_JRS_INIT;

			// タブを固定する
			GameObject tabObj = GameObject.Find("tabArea");
			if(tabObj != null){
				// Setting the Animator speed to 0 freezes the tab animation in its current pose.
				tabObj.transform.GetComponent<Animator>().speed = 0;
			}
		}
		else if(asstep == ASDefine.ASGS_JRS_INIT){
			asstep = ASDefine.ASGS_JRS_SEL;
			asstat = AREA_SELECT_STAT_NONE;
			
			// Parses the allow list and then builds the map and list from it. The list is built
			// with true unless the player came back from the expedition screen.
			GetJSONAreaData();
			winJurisdictionAreaSel.CreateMapOverall();
			winJurisdictionAreaSel.CreateScrollView( true != isSelectExpeditionTab );

			// When tuto is 1, the map is shown but all input is locked until the tutorial
			// resources load in step ASGS_JRS_TUTORIAL_INIT and the tutorial panel finishes.
			if(jrsData.tuto == 1){
				// チュートリアルの場合は、選択を出来なくしておく
				SetCanvasLock(true);
				SetTutorialBtnLock(true);
				winJurisdictionAreaSel.JapanMapCtrl.SetLockArea(true);
				asstep = ASDefine.ASGS_JRS_TUTORIAL_INIT;
				return;
			}

			soundManager.StopVoice();
			soundManager.PlayVoice(voiceList[ASResDefine.AS_OPERATOR_VOICE_SEL_JRS]);
			
			// 全画面操作UNLOCK
			SingletonMonoBehaviour<MainFunction>.Instance.LockMenuBtn(false);
		}
		// チュートリアル追加
		else if(asstep == ASDefine.ASGS_JRS_TUTORIAL_INIT){
			// ロード演出
			if(!UpdateResourceLoadingPhase_Tutorial()) return;

			// isTutorial makes Update drive the tutorial panel every frame until its fifth balloon
			// is clicked.
			SetTutorialPanel();
			isTutorial = true;
			asstep = ASDefine.ASGS_JRS_SEL;
		}
		// 管轄地域選択操作
		else if(asstep == ASDefine.ASGS_JRS_SEL){
			if(asstat != AREA_SELECT_STAT_NONE){
				switch(asstat){
				case 1:		// 遷移先選択処理
					if(winJurisdictionAreaSel.IsSally){
						// 出撃の場合
						isSelectEventArea = false;

						// 出撃地域
						int selAreaNum = -1;
						// Finds the array index of the selected jurisdiction ID in jrsData.area.
						for(int cntJrsArea=0; cntJrsArea<jrsData.area.Length; ++cntJrsArea) {
							if(selJrsAreaID == jrsData.area[cntJrsArea].id) {
								selAreaNum = cntJrsArea;
								break;
							}
						}
						// For example, an area with 3 prefectures opens prefecture selection with
						// the zoom effect. An area with 1 prefecture takes pref[0].id and goes
						// straight to the hex map.
						if(jrsData.area[selAreaNum].pref.Length > 1){
							// 選択管轄地域に都道府県が複数ある場合のみ都道府県選択を表示
							asmode = ASDefine.ASGM_PREFECTURES_SEL;
							asstep = ASDefine.ASGS_PRF_INIT;
							asstat = AREA_SELECT_STAT_NONE;
							SwitchView(asmode);

							// 都道府県拡大演出
							winPrefecturesAreaSel.CreateMapMagnificationEff( selJrsAreaID );
						}else{
							// 都道府県が複数ない場合都道府県選択をとばす
							selPrefectureID = jrsData.area[selAreaNum].pref[0].id;
							asmode = ASDefine.ASGM_HEXAREA_SEL;
							asstep = ASDefine.ASGS_HEX_LOAD;
							asstat = AREA_SELECT_STAT_NONE;

							// イベント作戦かどうか探る
							if(jrsData.area[selAreaNum].is_ev == 1){
								isSelectEventArea = true;
							}else{
								isSelectEventArea = false;
							}

							SwitchView(asmode);
						}
					}else{
						// 遠征の場合
						asmode = ASDefine.ASGM_EXPEDITION;
						asstep = ASDefine.ASGS_EXPD_LOAD;
						asstat = AREA_SELECT_STAT_NONE;
						// Clearing the expedition ID means no node is preselected on a fresh
						// entry.
						selExpdAreaID = -1;
						
						// 画面切り替え
						SwitchView(asmode);
					}
					break;
				}
			}
		}
	}
	
	// 都道府県選択画面の動作
	private void DoPrefecturesAreaSelect(){
		// Builds the group for the chosen jurisdiction and starts the 1.0 s zoom timer. The list
		// appears only after the timer ends.
		if(asstep == ASDefine.ASGS_PRF_INIT){
			asstep = ASDefine.ASGS_PRF_EFF_ZOOM;
			asstat = AREA_SELECT_STAT_NONE;
			winPrefecturesAreaSel.CreateJrsAreaGroup( selJrsAreaID );

			stepTimer.Set( TIME_SEL_PRF_EFF );
			
			// SE再生
			soundManager.StopVoice();
			soundManager.PlaySE(seList[ASResDefine.AS_SE_MAP_ZOOMUP]);
		}
		else if(asstep == ASDefine.ASGS_PRF_EFF_ZOOM){
			if(stepTimer.IsEnd()){
				asstep = ASDefine.ASGS_PRF_SEL;
				winPrefecturesAreaSel.CreateScrollView();		// スクロールビュー生成
				
				soundManager.PlayVoice(voiceList[ASResDefine.AS_OPERATOR_VOICE_SEL_PRF]);
			}
		}
		else if(asstep == ASDefine.ASGS_PRF_SEL){
			if(asstat != AREA_SELECT_STAT_NONE){
				switch(asstat){
				case 1:		// 遷移先選択処理
					// selPrefectureID is not changed here. The hex load step sends its current
					// value as prefid.
					asmode = ASDefine.ASGM_HEXAREA_SEL;
					asstep = ASDefine.ASGS_HEX_LOAD;
					asstat = AREA_SELECT_STAT_NONE;
					SwitchView(asmode);
					break;
				}
			}
		}
	}
	
	// ヘックス地域選択画面の動作
	private void DoHexAreaSelect()
	{
		if(asstep == ASDefine.ASGS_HEX_LOAD){
			// An event map needs two responses in order, EventSortieMap and then
			// SortieAreaGlidList. ASGS_HEX_EVENT_LOAD parses the first before sending the second,
			// because both share lblResult.
			if( IsSelectEventArea ){
				// EventSortieMapで使うHexMapデータを取得する
				PostRequest(WWWDef.APIType.EventSortieMap);
				// An event map needs two responses in order, EventSortieMap and then
				// SortieAreaGlidList. Step ASGS_HEX_EVENT_LOAD parses the first before sending the
				// second, because both share lblResult.
				asstep = ASDefine.ASGS_HEX_EVENT_LOAD;	// 取得完了を待たないとcanvas>hexareaウィンドウ内のグリッドが無いのでスルー
			}else{
				// 出撃作戦のマップ選択ではAPI SortieAreaGlidListを使う
				PostRequest(WWWDef.APIType.SortieAreaGlidList);
				asstep = ASDefine.ASGS_HEX_INIT;	// HexMap表示処理ステップ
			}
		}
		else if( asstep == ASDefine.ASGS_HEX_EVENT_LOAD ){
			// The event map parsed here stays in eventHexMapData, and the grid request follows at
			// once.
			GetJSONEventHexMapData();
			PostRequest(WWWDef.APIType.SortieAreaGlidList);
			asstep = ASDefine.ASGS_HEX_INIT;	// HexMap表示処理ステップ
		}
		else if(asstep == ASDefine.ASGS_HEX_INIT){
			// Parses the grid response, which the isConnecting wait guarantees has arrived.
			GetJSONHexMapData();	// HexMap表示処理ステップ
			asstep = ASDefine.ASGS_HEX_SEL;
			asstat = AREA_SELECT_STAT_NONE;
			
			// 初回はデフォルトで選択中のマップにズームさせる
			if(selMapID != -1){
				winHexAreaSel.SelectedMapChipID = selMapID;
			}else if( appData.sortieStartData != null ){
				winHexAreaSel.SelectedMapChipID = appData.sortieStartData.sortieid;
			}
			winHexAreaSel.CreateHexMap(selPrefectureID);
			
			soundManager.StopVoice();
			// The event voice plays only if its index fits inside voiceList. Otherwise the
			// operator voice is used.
			if( IsSelectEventArea && ASResDefine.AS_EVENT_VOICE_SEL_HEX < voiceList.Length ){
				soundManager.PlayVoice(voiceList[ASResDefine.AS_EVENT_VOICE_SEL_HEX]);
			}else{
				soundManager.PlayVoice(voiceList[ASResDefine.AS_OPERATOR_VOICE_SEL_HEX]);
			}
		}
		else if(asstep == ASDefine.ASGS_HEX_SEL){
			if(asstat != AREA_SELECT_STAT_NONE){
				switch(asstat){
				case 1:		// 遷移先選択処理
					// The chosen map ID is kept so CreateSelectAreaData can save it and find its
					// grid entry.
					selMapID = winHexAreaSel.SelectedMapChipID;

					// The boss tutorial runs only when hexData.tuto is 1 and
					// CheckDispBossGauge(true) returns true. Otherwise the screen moves straight
					// to unit selection.
					if(1==hexData.tuto && winHexAreaSel.CheckDispBossGauge(true)){
						// ローディング追加
						resourceLoadStep = ResourceLoadStep.GetData;
						asstep = ASDefine.ASGS_HEX_TUTORIAL_INIT;
					}else{
						SwitchView( ASDefine.ASGM_CHANGE_SCENE_SALLY_UNIT_SEL );
						asstat = AREA_SELECT_STAT_NONE;
					}
					break;
				}
			}
		}else if(asstep == ASDefine.ASGS_HEX_TUTORIAL_INIT){
			// ロード演出
			if(!UpdateResourceLoadingPhase_Tutorial()) return;

			// asstep++ depends on ASGS_HEX_TUTORIAL directly following ASGS_HEX_TUTORIAL_INIT.
			SetBossTutorialPanel();
			asstep++;
		}else if(asstep == ASDefine.ASGS_HEX_TUTORIAL){
			bossTutorialPanel.UpdateMessage();

			if(bossTutorialPanel.ClickAction()){
				if(bossTutorialPanel.IsLastLine()){
					bossTutorialPanel.Hide(true);
					SwitchView( ASDefine.ASGM_CHANGE_SCENE_SALLY_UNIT_SEL );
					asstat = AREA_SELECT_STAT_NONE;
				}else{
					bossTutorialPanel.ShowNext();
					// The focus arrow is shown on the third line (index 2) and hidden again on the
					// fourth (index 3).
					if(bossTutorialPanel.TextIndex == 2){
						bossTutorialPanel.transform.FindChild("FocusArrow").gameObject.SetActive(true);
					}
					if(bossTutorialPanel.TextIndex == 3){
						bossTutorialPanel.transform.FindChild("FocusArrow").gameObject.SetActive(false);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Runs the expedition sub-screen in order: an optional done popup, the dispatch-list request,
	/// then parsing and building the list, then waiting for a selection.
	/// </summary>
	private void DoExpedictionAreaSelect(){
		if(asstep == ASDefine.ASGS_EXPD_DONE_EFF){
			selExpdAreaID = -1;
			CreatePopupExpedictionDone();
			asstep = ASDefine.ASGS_EXPD_LOAD;
			asstat = AREA_SELECT_STAT_NONE;
		}else if(asstep == ASDefine.ASGS_EXPD_LOAD){
			// Requests the dispatch list for the jurisdiction in selJrsAreaID.
			PostRequest(WWWDef.APIType.DispatchList);
			asstep = ASDefine.ASGS_EXPD_INIT;
		}else if(asstep == ASDefine.ASGS_EXPD_INIT){
			// 物理操作LOCK解除
			this.SetCanvasLock ( false );

			asstep = ASDefine.ASGS_EXPD_SEL;
			asstat = AREA_SELECT_STAT_NONE;

			GetJSONDispatchData();
			// The old list is deleted before a new one is built, so re-entering the expedition
			// screen does not stack lists.
			winExpeditionAreaSel.DeleteScrollView();
			winExpeditionAreaSel.CreateScrollView();
			winExpeditionAreaSel.CreateExpeditionInfoObj(selJrsAreaID);
			if(selExpdAreaID != -1){
				winExpeditionAreaSel.SelectExpeditionNode(selExpdAreaID);
			}
		}else if(asstep == ASDefine.ASGS_EXPD_SEL){
			if(asstat != AREA_SELECT_STAT_NONE){
				switch(asstat){
				case 1:		// 出撃個別開始
					// The selected ID is read before SwitchView, because CreateExpeditionAreaData
					// uses it to pick the dispatch entry.
					selExpdAreaID = winExpeditionAreaSel.SelectedExpeditionID;
					SwitchView(ASDefine.ASGM_CHANGE_SCENE_SALLY_UNIT_SEL);
					winExpeditionAreaSel.RenewExpeditionInfoMoveScene();
					asstat = AREA_SELECT_STAT_NONE;
					break;
				}
			}
		}
	}
	
	//============================================================//
	// ポップアップ制御処理
	//============================================================//
	private void CreatePopupExpedictionDone(){
		// If Canvas_Popup is missing, no popup is created, but the canvas is still locked and the
		// back button is disabled.
		GameObject cvsPop = GameObject.Find("Canvas_Popup");
		if(cvsPop != null){
			// 出現するポップアップがどれかでポップアップ背景のサイズを調整する
			SetPopupBG(true);
			
			popupObj = Instantiate(popupExpeditionDonePrefab);
			popupObj.transform.SetParent(cvsPop.transform);
			
			UAEventSender.SendViewCallEvent( "ASPopupExpeditionDone" );
			
			popupObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			// Only z is reset to 0; the x and y position is kept.
			popupObj.transform.localPosition = new Vector3(popupObj.transform.localPosition.x, popupObj.transform.localPosition.y, 0f);
		}
		SetCanvasLock(true);

		ASBackBtn uiBtnBack = GameObject.Find("CommonUI").transform.FindChild("backBtn").GetComponent<ASBackBtn>();
		uiBtnBack.IsUsed = true;
		uiBtnBack.enabled = false;
	}
	
	/// <summary>
	/// Plays the out animations and destroys the popup and its background 0.5 s later. It then
	/// restores canvas input and the back button.
	/// </summary>
	private void DeletePopup(){
		SetPopupBG(false);
		
		if(popupObj != null){
			popupObj.transform.GetComponent<Animator>().Play("ASPopup@Out");
			Destroy(popupObj,0.5f);
		}
		SetCanvasLock(false);
		ASBackBtn uiBtnBack = GameObject.Find("CommonUI").transform.FindChild("backBtn").GetComponent<ASBackBtn>();
		uiBtnBack.IsUsed = false;
		uiBtnBack.enabled = true;
	}
	
	/// <summary>
	/// Creates the background under Canvas_Popup, or fades it out and destroys it after 0.5 s. If
	/// Canvas_Popup is missing, it does nothing.
	/// </summary>
	private void SetPopupBG(bool isDisp){
		GameObject cvsPop = GameObject.Find("Canvas_Popup");
		if(cvsPop != null){
			if(isDisp){
				popupBGObj = Instantiate(popupBGPrefab);
				popupBGObj.transform.SetParent(cvsPop.transform);
			}else{
				if(popupBGObj != null){
					popupBGObj.transform.GetComponent<Animator>().Play("ASPopupBG@FadeOut");
					Destroy(popupBGObj,0.5f);
				}
			}
		}
	}
	
	/// <summary>
	/// Turning off the main Canvas GraphicRaycaster blocks UI clicks. The menu buttons are locked
	/// with the same flag.
	/// </summary>
	private void SetCanvasLock(bool isLock){
		GameObject cvsMain = GameObject.Find("Canvas");
		if(cvsMain != null){
			cvsMain.GetComponent<GraphicRaycaster>().enabled = !isLock;
		}
		
		// MenuBtnLocK
		SingletonMonoBehaviour<MainFunction>.Instance.LockMenuBtn(isLock);
	}
	
	/// <summary>
	/// Locks or unlocks the back button, the expedition tab and the jurisdiction buttons together
	/// for the tutorial.
	/// </summary>
	private void SetTutorialBtnLock(bool isLock){
		// 戻るボタンLOCK
		ASBackBtn uiBtnBack = GameObject.Find("CommonUI").transform.FindChild("backBtn").GetComponent<ASBackBtn>();
		uiBtnBack.IsUsed = isLock;
		uiBtnBack.enabled = !isLock;

		// 管轄地域はAreaSelectViewに依存しているので、チュートリアルはView内で判断
		// タブLOCK
		GameObject.Find("expeditionTabBtn").GetComponent<ASExpeditionTabBtn>().IsUsed = isLock;
		GameObject.Find("expeditionTabBtn").GetComponent<ASExpeditionTabBtn>().enabled = !isLock;
		winJurisdictionAreaSel.SetUsedJrsAreaBtn(isLock);
	}
	
	private void TutorialAfterBtnUnlock(){
		SetCanvasLock(false);
		SetTutorialBtnLock(false);
	}

	//============================================================//
	// リソースロード動作制御
	//============================================================//
	bool UpdateResourceLoadingPhase_Tutorial()
	{
		// Needs at least three calls and returns true on the last. For example, call 1 starts the
		// preload and returns false; later calls return false until the preload finishes; the call
		// after that resets to GetData and returns true.
		switch(resourceLoadStep){
			case ResourceLoadStep.GetData:
				ShowLoadCircle();
				_TutoResManager.StartPreloadAssetBundles();
				resourceLoadStep = ResourceLoadStep.WaitResponce;
				break;
			case ResourceLoadStep.WaitResponce:
				if(_TutoResManager.IsPreloadFinished()){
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
	/// シーン入退場時などのロック場合にクリックOFFにする
	/// </summary>
	/// <param name="isLock">ロックするかどうか</param>
	private void SetIsLockClickableObj(bool isLock)
	{
		// ロック対象のオブジェクトを取得
		ClickableObj[] clickObj = FindObjectsOfType<ClickableObj>();
		// Every ClickableObj in the scene gets the same lock value.
		foreach(ClickableObj obj in clickObj){
			obj.SetLock(isLock);
		}
	}

	public void ClickUpBackBtn()
	{
		// Sets the confirm flag on the window for the current mode. In expedition mode it does
		// nothing.
		switch(asmode){
			case ASDefine.ASGM_JURISDICTION_SEL:
				winJurisdictionAreaSel.isPushConfBtn = true;
				break;
			case ASDefine.ASGM_PREFECTURES_SEL:
				winPrefecturesAreaSel.isPushConfBtn = true;
				break;
			case ASDefine.ASGM_HEXAREA_SEL:
				winHexAreaSel.isPushConfBtn = true;
				break;
		}
	}

	//============================================================//
	// 戻るボタン処理
	//============================================================//
	public void DoBackView() {
		
		// 管轄地域選択の場合
		if(asmode == ASDefine.ASGM_JURISDICTION_SEL) {
			// From jurisdiction selection, Back leaves for home. SwitchView also destroys the
			// backup object.
			asmode = ASDefine.ASGM_CHANGE_SCENE_HOME;
			// 画面切り替え演出
			SetIsLockClickableObj(false);
			SwitchView(asmode);
			
		}
		// 都道府県選択or遠征地域選択の場合は地域選択に戻る
		else if(asmode == ASDefine.ASGM_PREFECTURES_SEL || asmode == ASDefine.ASGM_EXPEDITION){
			// Leaving the expedition screen sets the tab flag, so the jurisdiction list is rebuilt
			// with false.
			isSelectExpeditionTab = false;
			if(asmode == ASDefine.ASGM_EXPEDITION){
				isSelectExpeditionTab = true;
			}
			asmode = ASDefine.ASGM_JURISDICTION_SEL;
			asstep = ASDefine.ASGS_JRS_LOAD;
			asstat = AREA_SELECT_STAT_NONE;
			
			// 画面切り替え演出
			SwitchView(asmode);
		}
		// ヘックスマップ選択の場合
		else if(asmode == ASDefine.ASGM_HEXAREA_SEL) {
			// This searches jrsData.area for the selected jurisdiction, as the forward path does.
			int selAreaNum = -1;
			for(int cntJrsArea=0; cntJrsArea<jrsData.area.Length; ++cntJrsArea) {
				if(selJrsAreaID == jrsData.area[cntJrsArea].id) {
					selAreaNum = cntJrsArea;
					break;
				}
			}
			
			// For example, a jurisdiction with 3 prefectures returns to prefecture selection and
			// replays its zoom. A jurisdiction with 1 prefecture returns to jurisdiction
			// selection.
			if(jrsData.area[selAreaNum].pref.Length > 1){
				// 都道府県が複数ある場合は都道府県選択
				asmode = ASDefine.ASGM_PREFECTURES_SEL;
				asstep = ASDefine.ASGS_PRF_INIT;
				asstat = AREA_SELECT_STAT_NONE;
			}else{
				// 都道府県が複数ない場合は管轄地域選択に戻る
				isSelectExpeditionTab = false;
				asmode = ASDefine.ASGM_JURISDICTION_SEL;
				asstep = ASDefine.ASGS_JRS_LOAD;
				asstat = AREA_SELECT_STAT_NONE;
				// 画面切り替え演出
				SwitchView(asmode);
				return;
			}
			// 画面切り替え演出
			SetIsLockClickableObj(false);
			SwitchView(asmode);
		}
	}
	
	//============================================================//
	// 画面切り替え処理系
	//============================================================//
	// キャプチャテクスチャ削除
	private void DeleteCapturreTexture(){
		// Destroys the CaptureTex object before any scene change, if it exists.
		GameObject objCaptureTex = GameObject.Find("CaptureTex");
		
		if(objCaptureTex != null){
			Destroy(objCaptureTex);
		}
	}
	
	
	
	// 画面切り替え指示
	private void SwitchView(int changeView) {
		// Scene-change modes load another scene. Any other value opens the window for that mode
		// and closes the rest.
		if(changeView == ASDefine.ASGM_CHANGE_SCENE_HOME){
			// キャプチャ削除
			DeleteCapturreTexture();

			// 直接ホームに遷移
			sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.HomeToResult, 0.1f);
			
			// Destroying the backup object on the way home means the next visit starts fresh.
			GameObject bkTransition = GameObject.Find("BackupTransition");
			if(bkTransition != null){
				GameObject.Destroy(bkTransition);
			}

		}
		// 出撃艦選択に遷移。バックアップ
		else if(changeView == ASDefine.ASGM_CHANGE_SCENE_SALLY_UNIT_SEL){
			// Saves the mode, step and event flag so DoBackupLoad can rebuild this screen on
			// return.
			DeleteCapturreTexture();
			GameObject bkTransition = GameObject.Find("BackupTransition");
			if(bkTransition != null){
				bkTransition.GetComponent<BackupTransition>().backupMode = asmode;
				bkTransition.GetComponent<BackupTransition>().backupStep = asstep;
				bkTransition.GetComponent<BackupTransition>().backupIsSelEvent = isSelectEventArea;
			}

			// 出撃選択モードで保持クラス初期化
			switch(asmode){
				case ASDefine.ASGM_HEXAREA_SEL:
					CreateSelectAreaData();
					break;
				case ASDefine.ASGM_EXPEDITION:
					CreateExpeditionAreaData();
					break;
			}
			
			// 画面遷移演出
			sceneLoader.ReleaseCapture();
			// The scene loads immediately after the capture is released.
			UnityEngine.SceneManagement.SceneManager.LoadScene("SallyUnitSelectView");
		}
		else{
			// 画面名切り替え
			SwitchViewNameDisp(changeView);

			// 管轄地域Objの表示非表示
			if( changeView == ASDefine.ASGM_JURISDICTION_SEL ){
				// The live icon is shown on the jurisdiction screen and hidden on the expedition
				// screen. Other modes leave it as it is.
				SetLiveIconVisible(true);
				winJurisdictionAreaSel.Open();
			}else{ 
				winJurisdictionAreaSel.Close();
			}

			// 都道府県Objの表示非表示
			if( changeView == ASDefine.ASGM_PREFECTURES_SEL ){
				winPrefecturesAreaSel.Open();
				UAEventSender.SendViewCallEvent( "ASPrefecturesSelect" );
			}else{
				winPrefecturesAreaSel.Close();
			}
			
			// ヘックスマップObjの表示非表示
			if( changeView == ASDefine.ASGM_HEXAREA_SEL ){
				winHexAreaSel.Open();
				UAEventSender.SendViewCallEvent( "ASHexAreaSelect" );
			}else{
				winHexAreaSel.Close();
			}

			// 遠征地域Objの表示非表示
			if(changeView == ASDefine.ASGM_EXPEDITION){
				SetLiveIconVisible(false);
				winExpeditionAreaSel.Open();
				UAEventSender.SendViewCallEvent( "ASExpedition" );
			}else{
				winExpeditionAreaSel.Close();
			}
		}
	}

	private void SwitchViewNameDisp(int changeView)
	{
		GameObject objViewName = GameObject.Find("sceneName");

		if(objViewName != null){
			// The expedition mode gets one title; every other mode gets the default title.
			switch(changeView){
				case ASDefine.ASGM_EXPEDITION:
					objViewName.GetComponent<TextMesh>().text = "派遣地域選択";
					break;
				default:
					objViewName.GetComponent<TextMesh>().text = "進行地域選択";
					break;
			}
		}
	}

	// 選択した情報の保持クラス情報作成
	private void CreateSelectAreaData(){
		// Marks area mode in AreaSelectData and copies the grid entry whose id matches selMapID.
		// With no match, the earlier grid value is kept.
		SingletonMonoBehaviour<AreaSelectData>.Instance.selJrsAreaID = selJrsAreaID;
		SingletonMonoBehaviour<AreaSelectData>.Instance.selPrefectureID = selPrefectureID;
		SingletonMonoBehaviour<AreaSelectData>.Instance.selMapID = selMapID;
		SingletonMonoBehaviour<AreaSelectData>.Instance.selMapChipType = winHexAreaSel.SelectedMapChipType;
		SingletonMonoBehaviour<AreaSelectData>.Instance.isSelectArea = true;
		SingletonMonoBehaviour<AreaSelectData>.Instance.isEventMap = isSelectEventArea;
		SingletonMonoBehaviour<AreaSelectData>.Instance.isSelectExpd = false;
		for(int i=0; i<hexData.grid.Length; ++i){
			if(selMapID == hexData.grid[i].id){
				SingletonMonoBehaviour<AreaSelectData>.Instance.grid = hexData.grid[i];
				break;
			}
		}
	}

	// 選択した情報の保持クラス情報作成
	private void CreateExpeditionAreaData(){
		// Marks expedition mode and copies the dispatch entry whose did matches selExpdAreaID.
		// With no match, the earlier entry is kept.
		SingletonMonoBehaviour<AreaSelectData>.Instance.selJrsAreaID = selJrsAreaID;
		SingletonMonoBehaviour<AreaSelectData>.Instance.selExpdAreaID = selExpdAreaID;
		SingletonMonoBehaviour<AreaSelectData>.Instance.isSelectExpd = true;
		SingletonMonoBehaviour<AreaSelectData>.Instance.isSelectArea = false;
		for(int i=0; i<dispatchData.list_dispatch.Length; ++i){
			if(selExpdAreaID == dispatchData.list_dispatch[i].did){
				SingletonMonoBehaviour<AreaSelectData>.Instance.dispatch = dispatchData.list_dispatch[i];
				break;
			}
		}
	}

	private void SetLiveIconVisible(bool isVisible)
	{
		// Does nothing if no liveIcon object exists.
		GameObject iconObj = GameObject.Find("liveIcon");
		if(iconObj != null){
			iconObj.GetComponent<SpriteRenderer>().enabled = isVisible;
		}
	}

	private void SetTutorialPanel()
	{
		// Instantiates the panel from Resources and places it under the global canvas root at unit
		// scale and the origin.
		tutorialPanel = Instantiate(Resources.Load<TutorialBase>("Prefabs/Tutorial/ExpeditionTutorial"));
		tutorialPanel.transform.SetParent( SingletonMonoBehaviour<GlobalBox>.Instance.GlobalCanvasUIRoot );
		tutorialPanel.transform.localScale    = Vector3.one;
		tutorialPanel.transform.localPosition = Vector3.zero;
		tutorialPanel.ShowAndInit(TutorialDef.Section.Expedition, _TutoResManager.GetOperatorSprite());
	}

	/// <summary>
	/// Enters the boss tutorial load step only when hexData.tuto is 0, and returns whether it did.
	/// </summary>
	public bool CheckStartBossTutorial()
	{
		if( 0==hexData.tuto ){
			resourceLoadStep = ResourceLoadStep.GetData;
			asstep = ASDefine.ASGS_HEX_TUTORIAL_INIT;
			return true;
		}

		return false;
	}

	private void SetBossTutorialPanel()
	{
		// Built the same way as the jurisdiction tutorial panel, but with the Boss section.
		bossTutorialPanel = Instantiate(Resources.Load<TutorialBase>("Prefabs/Tutorial/BossTutorial"));
		bossTutorialPanel.transform.SetParent( SingletonMonoBehaviour<GlobalBox>.Instance.GlobalCanvasUIRoot );
		bossTutorialPanel.transform.localScale    = Vector3.one;
		bossTutorialPanel.transform.localPosition = Vector3.zero;
		// チュートリアル開始
		bossTutorialPanel.ShowAndInit(TutorialDef.Section.Boss, _TutoResManager.GetOperatorSprite());
	}

	//============================================================//
	// ローディングアニメーション
	//============================================================//
	// サークル表示
	public void ShowLoadCircle()
	{
		// Shows and hides the loading panel with zero delay.
		loadPanel.ShowUp(0f);
	}
	
	// サークル非表示
	public void HideLoadCircle()
	{
		loadPanel.Hide(0f);
	}

	//============================================================//
	// 非同期化処理系
	//============================================================//
	public void PostRequest(WWWDef.APIType type) {
		// 物理操作LOCK
		SetIsLockClickableObj(true);
		
		// ローディング開始
		ShowLoadCircle();
		
		// リクエスト送信
		switch(type) {
			// Both hex APIs send the same request type, carrying selPrefectureID as prefid.
			// DispatchList sends selJrsAreaID as aid, and every other API is posted without a
			// body.
			case WWWDef.APIType.EventSortieMap:
				ASSortieAreaGlidList async = new ASSortieAreaGlidList();
				async.prefid = selPrefectureID;
				netManager.PostRequest<ASSortieAreaGlidList>(type, async);
				break;
			case WWWDef.APIType.SortieAreaGlidList:
				ASSortieAreaGlidList asyncarea = new ASSortieAreaGlidList();
				asyncarea.prefid = selPrefectureID;
				netManager.PostRequest<ASSortieAreaGlidList>(type, asyncarea);
				break;
			case WWWDef.APIType.DispatchList:
				ASDispatchList asyncDispatch= new ASDispatchList();
				asyncDispatch.aid = selJrsAreaID;
				netManager.PostRequest<ASDispatchList>(type, asyncDispatch);
				break;
			default:
				netManager.PostRequest(type, null);
				break;
		}
		// 通信中フラグON
		isConnecting = true;
	}

	//============================================================//
	// JSON解析処理
	//============================================================//
	public void GetJSONAreaData() {
		// Parses the allow list, then puts each area's prefectures in ascending idx order with
		// pairwise swaps. For example, idx 3,1,2 becomes 1,3,2 and then 1,2,3.
		jrsData = new Jurisdiction();
		jrsData = JsonUtil.Deserialize<Jurisdiction>(lblResult);

		// バブルソートで都道府県をソートして当たり前の並びにする
		int i, j;
		Pref temp = new Pref();
		for(i=0; i<jrsData.area.Length; ++i)
		{
			for(j=0; j<jrsData.area[i].pref.Length-1; ++j)
			{
				for(int k=j+1; k<jrsData.area[i].pref.Length; ++k)
				{
					if(jrsData.area[i].pref[j].idx > jrsData.area[i].pref[k].idx)
					{
						temp = jrsData.area[i].pref[j];
						jrsData.area[i].pref[j] = jrsData.area[i].pref[k];
						jrsData.area[i].pref[k] = temp;
					}
				}
			}
		}
	}
	
	public void GetJSONHexMapData() {
		// Replaces the grid data with the parsed lblResult.
		hexData = new HexMapGrid();
		hexData = JsonUtil.Deserialize<HexMapGrid>(lblResult);
	}
	
	public void GetJSONDispatchData() {
		// Parses the dispatch list and puts it in ascending idx order. For example, idx 2,0,1
		// becomes 0,2,1 and then 0,1,2.
		dispatchData = new Dispatch();
		dispatchData = JsonUtil.Deserialize<Dispatch>(lblResult);
		
		// バブルソートで履歴展開順にソート
		int num, i;
		List_Dispatch temp = new List_Dispatch();
		for(num=0; num<dispatchData.list_dispatch.Length-1; ++num) {
			for(i=num+1; i<dispatchData.list_dispatch.Length; ++i) {
				if(dispatchData.list_dispatch[num].idx > dispatchData.list_dispatch[i].idx) {
					temp = dispatchData.list_dispatch[num];
					dispatchData.list_dispatch[num] = dispatchData.list_dispatch[i];
					dispatchData.list_dispatch[i] = temp;
				}
			}
		}
	}
	
	/// <summary>
	/// Fills eventHexMapData from the EventSortieMap response before lblResult is overwritten.
	/// </summary>
	public void GetJSONEventHexMapData() {
		eventHexMapData = new EventHexMap();
		eventHexMapData = JsonUtil.Deserialize<EventHexMap>(lblResult);
	}

	/// <summary>
	/// Phases of the tutorial resource load, in order. End resets the phase to GetData so the next
	/// load starts over.
	/// </summary>
	private enum ResourceLoadStep
	{
		GetData,
		WaitResponce,
		End,
	}
}
