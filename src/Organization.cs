/*
 * Runs the unit-organization screen as a state machine that Update advances once per frame by
 * switching on currentViewPhase. A screen load goes from a server request (UpdateLoadingPhase) to
 * an asset preload (UpdateResourceLoadingPhase), then builds the panels and settles in the
 * Organization phase, where clicks open popups and move to their own phases. Two grids of six
 * UnitInformationObj blocks, one for the normal battalions and one for the PvP battalion, hold the
 * members, and isPvPBattalionMode picks which grid the shared helpers read and write. Popups
 * report back through the public Close and Destroy methods, which unlock the buttons and pick the
 * next phase. Each server response replaces unitJSONData or pvpUnitJSONData and unitTotalPower,
 * which feed the radar chart, the cost labels and the dissolve button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Quarotor.Common.GUI;
using Quarotor.Foundation;
using LitJson;
using System.Linq;


public class Organization : BaseView {

	/// <summary>
	/// パネル単位のロード制御
	/// </summary>
	private enum LoadStep{
		/// <summary>
		/// UpdateLoadingPhase takes one of these steps per call: GetData posts the request,
		/// WaitResponce polls until it finishes, then LoadingEnd and End each use one more call. It
		/// returns true only on the End call, and that call also resets the step to GetData for the
		/// next load.
		/// </summary>
		GetData,			// データ取得
		WaitResponce,
		/// <summary>
		/// Adds one idle call after the response is parsed, so the caller learns the load is done
		/// two calls after parsing.
		/// </summary>
		LoadingEnd,
		End			// 処理の終わり

	};
	/// <summary>
	/// リソース単位のロード制御
	/// </summary>
	private enum ResourceLoadStep{
		/// <summary>
		/// UpdateResourceLoadingPhase goes from GetData to WaitResponce. When the preload reports
		/// finished it resets to GetData and returns true in the same call.
		/// </summary>
		GetData,			// データ取得
		WaitResponce,
		End			// 処理の終わり
	};


	/// <summary>
	/// Update has a case for most of these values. PvPNameInputPopup, PvPPopupSkillList and
	/// DoSkillTree have none, so while the view is in them Update does nothing until a popup
	/// callback sets PrepareOrganization.
	/// </summary>
	public enum ViewPhase{
		None = -1,
		OrganizationIn,		// 部隊編成画面移動
		LoadData,		   	// データロード 
		PreLoadImageData,   // 必要リソースの事前ロード
		PrepareData,		//  LoadData後のデータ展開準備
		PrepareOrganization,//  View準備
		OrganizationTutorial,//  チュートリアル
		Organization,		// 通常時 (Clickイベント受取中)
		BattalionDissolvePopup,	// 陣取解散ポップアップ
		DoPvPDissolve,		//  解散実行
		DoDissolve,			//  解散実行
		ReplacementPopup,	// 入れ替えポップアップ
		DoReplacement,		//  入れ替え実行
		DoFinishDispatch,	//  終了ディスパッチ実行 (実機処理確認時などに使用)
		UnitDetailPopup,	// 戦陣詳細ポップアップ
		PvPLoadData,		// データロード 
		PvPOrganization,
		PvPNameInputPopup,
		PvPPopupSkillList,
		DoSkillTree,		// スキルツリー実行
		PvPUnitDetailPopup,	// PvPユニット詳細
		SendFinish,			// 送受信終了(結果による判定)
		Finish,				//  Unit一覧へ移動
		FinishAnimation,	// アニメーション待ち
		FinishWait,			// 次のViewに制御切り替え
	}


	// 関連オブジェクト管理用
	private UnitOrganizationBtnLockManager btnLockManager;			// 部隊編成用ボタンロックマネージャー
	/// <summary>
	/// Looks the component up on the first read and caches it. If the GameObject has no such
	/// component, the lookup is repeated on every read.
	/// </summary>
	private UnitOrganizationBtnLockManager BtnLockManager { 
		get {
			if (btnLockManager == null) {
				btnLockManager = GetComponent<UnitOrganizationBtnLockManager>();
			}
			return btnLockManager;
		}
	}

	// 描画/生成オブジェクト管理変数


	private Transform transCanvasRoot;								// Canvasのゲームオブジェクト
	private Transform TransCanvasRoot {
		get {
			if (transCanvasRoot == null) {
				transCanvasRoot = GameObject.Find("UnitOrganizationView/Canvas").transform;
			}
			return transCanvasRoot;
		}
	}
	private Transform transModalCanvas;								// ModalCanvasのTransform
	/// <summary>
	/// Parent for every popup, the tutorial panel and the on-mission effect. Init can inject it;
	/// otherwise the first read finds it by hierarchy path. Awake already reads it, so a value set
	/// later through Init only affects objects created after that.
	/// </summary>
	public Transform TransModalCanvas { 
		get {
			if (transModalCanvas == null) {
				transModalCanvas = GameObject.Find("UnitOrganizationView/ModalCanvas").transform;
			}
			return transModalCanvas;
		}
		set {
			transModalCanvas = value;
		}
	}
	private GameObject battalionDissolvePopupObj;					// 陣取解散ポップアップ
	private GameObject replacementPopupObj;							// 入れ替えポップアップ
	private UnitDetailPopup unitDetailPopupObj;						// 戦陣詳細ポップアップ

	private GameObject pvpReplacementPopupObj;						// 入れ替えポップアップ
	private UnitDetailPopup pvpUnitDetailPopupObj;					// 戦陣詳細ポップアップ
	private GameObject pvpBattalionNameInputPopupObj;				// 戦陣名入力ポップアップ
	private GameObject pvpCautionPopupObj;							// レンタル人数超過時警告ポップアップ
	private GameObject playerAbilityPopupObj;						// プレイヤースキルツリー

	/// <summary>
	/// Set by LoadBattalionData or LoadPvPBattalionData when the response's tuto is positive.
	/// Cleared by Start and again when the last tutorial line is clicked.
	/// </summary>
	private bool isTutorial = false;								// チュートリアルダイアログ表示フラグ
	/// <summary>
	/// Selects which grid, pvpBattalionUnits or battalionUnits, the shared helpers act on.
	/// ChangePvPBattalion sets it; ChangeBattalion and the unit-list button clear it.
	/// </summary>
	private bool isPvPBattalionMode = false;						// PvP戦陣表示フラグ
	public bool IsTutorial { 
		get {
			return isTutorial;
		}
	}
	public bool IsPvPBattalionMode { 
		get {
			return isPvPBattalionMode;
		}
	}
	/// <summary>
	/// アニメーターコンポーネント
	/// </summary>
	private Animator animator;
	/// <summary>
	/// ネットワーク接続不可モード
	/// </summary>
	private bool noConnectingMode = false;

	[SerializeField]
	private RaderChart raderChart;									// レーダーチャートオブジェクトのクラス

	[SerializeField]
	[Header("Unit")]
	private Transform UnitsParenet;				// 戦陣ブロックの親
	[SerializeField]
	private Text lblCostFuel;					// 消費燃料
	[SerializeField]
	private Image imgCsotFuel;					// 消費燃料背景
	[SerializeField]
	private Text lblCostAmm;					// 消費弾薬
	[SerializeField]
	private Image imgCostAmm;					// 消費弾薬背景
	[SerializeField]
	private Text LabelCost;						// 消費燃料,消費弾薬ラベル
	[SerializeField]
	[Header("PVP")]
	private Transform PVPParent;				// PvP戦陣ブロックの親
	[SerializeField]
	private Text txtPvPBattalionName;			// PvP戦陣名
	[SerializeField]
	private UGUIMenuButton btnPvPNameEdit;		// PvP戦陣名編集ボタン
	[SerializeField]
	private GameObject goSelectedUnitNameEdit;	// 選択戦陣名ラべル

	/// <summary>
	/// 現在の画面表示フェーズ
	/// </summary>
	private ViewPhase currentViewPhase;			
	/// <summary>
	/// Holds the Do phase that issued the finished request, so SendFinish can choose the follow-up
	/// after a success.
	/// </summary>
	private ViewPhase currentViewPhaseBackup;	
	
	/// <summary>
	/// 部隊編成APIレスポンスクラス
	/// </summary>
	private UnitOrganizationJSONData unitJSONData = null;			// 部隊編成JSONデーター
	/// <summary>
	/// PvP陣取編成APIレスポンスクラス
	/// </summary>
	private PvPUnitOrganizationJSONData pvpUnitJSONData = null;		// パーティランク編成JSONデーター

	/// <summary>
	/// Replaced by the info, replacement, disband and detail-popup results. ReloadRaderChart
	/// dereferences it, so it must be non-null before any chart refresh.
	/// </summary>
	private TotalPower unitTotalPower = null;						// 全体の総合戦力（ステータス）
	public TotalPower UnitTotalPower { 
		get {
			return unitTotalPower;
		}
	}
	/// <summary>
	/// Filled only by LoadUnitListData when an OrganizationCharaList request succeeds.
	/// </summary>
	private UnitOrganizationJSONData unitListJSONData = null;		// 隊員一覧JSONデーター


	/// <summary>
	/// 戦陣タグ用セレクター
	/// </summary>
	[SerializeField]
	private List<RadioButtonObj> listBtnTabUnit = new List<RadioButtonObj>();

	/// <summary>
	/// ユニットブロック用生成オブジェクトリスト
	/// </summary>
	private List<UnitInformationObj> battalionUnits = new List<UnitInformationObj>();


	/// <summary>
	/// PvPユニットブロック用生成オブジェクトリスト
	/// </summary>
	private List<UnitInformationObj> pvpBattalionUnits = new List<UnitInformationObj>();

	/// <summary>
	/// ユニットブロックの配置間隔
	/// </summary>
	[SerializeField]
	private Vector2 gapPos = Vector2.zero;
	/// <summary>
	/// ユニットブロックの配置基準位置
	/// </summary>
	[SerializeField]
	private Vector2 basePos = Vector2.zero;


	public UnitOrganizationJSONData UnitJSONData { 
		get {
			return unitJSONData;
		}
	}
	public PvPUnitOrganizationJSONData PvPUnitJSONData { 
		get {
			return pvpUnitJSONData;
		}
	}
	public UnitOrganizationJSONData UnitListJSONData { 
		get {
			return unitListJSONData;
		}
	}
	public List<UnitInformationObj> BattalionUnits { 
		get {
			return battalionUnits;
		}
	}
	public List<UnitInformationObj> PvPBattalionUnits { 
		get {
			return pvpBattalionUnits;
		}
	}
	/// <summary>
	/// 選択戦陣
	/// </summary>
	private int selectedUnitIdx = 0;	
	/// <summary>
	/// 戦陣状態フラグ
	/// </summary>
	private int battalionState = 0;
	/// <summary>
	/// オンミッションエフェクトプレハブ
	/// </summary>
	[SerializeField]
	private GameObject onMisstionEffectsPrefab;						
	/// <summary>
	/// オンミッションエフェクト
	/// </summary>
	private GameObject onMisstionEffectsObj;
	/// <summary>
	/// チュートリアルパネル
	/// </summary>
	private TutorialBase tutorialPanel;
	[SerializeField]
	[Header("Button")]
	private UGUIMenuButton btnUnitList;			// 隊員一覧ボタン


	[SerializeField]
	private UGUIMenuButton btnDissolve;			// 陣とり解散ボタン
	[SerializeField]
	private UGUIMenuButton btnPvPSkillTree;		// スキルツリー表示ボタン

	public OrganizationResourceManager OrganizationResources { 
		get {
			if (organizationResources == null) {
				organizationResources = GetComponent<OrganizationResourceManager>();
			}
			return organizationResources;
		}
	}
	private OrganizationResourceManager organizationResources;		// リソースロード管理変数
	/// <summary>
	/// パネル単位ロード進行処理用変数
	/// </summary>
	private LoadStep loadStep;
	/// <summary>
	/// リソース単位ロード進行処理用変数
	/// </summary>
	private ResourceLoadStep resourceLoadStep;
	/// <summary>
	/// Holds 0 to 3 for the normal tabs and 4 for the PvP tab. Requests send it plus one, so tab 0
	/// goes out as 1.
	/// </summary>
	private int selectBattalionNo;									// 選択戦陣番号(0～3)
	private UODef.SelectedPopUpBtn selBtn;							// ポップアップ等ではさみ込む場合のボタン番号受け取り用変数
	/// <summary>
	/// Starts at 1, so the first normal info response with a larger act_num reveals tabs 1 to
	/// act_num - 1. For example, act_num 3 activates tabs 1 and 2.
	/// </summary>
	private int battalionNum = 1;									// 使用可能戦陣の数(話進行で拡張される)
	/// <summary>
	/// Member chosen in the replacement popup. MakeWWWUnitMemberDoParam and ReplacementUnit both
	/// read its uid.
	/// </summary>
	private BattalionMember replacementUnit;						// 入れ替え対象ユニット
	/// <summary>
	/// Zero-based slot index, equal to BattalionNo - 1 of the clicked block.
	/// </summary>
	private int replacementBattalionNo;								// 入れ替え先戦陣番号
	private BattalionMember pvpReplacementUnit;						// 入れ替え対象ユニット
	private int pvpReplacementBattalionNo;								// 入れ替え先戦陣番号

	/// <summary>
	/// Searches the scene by name on every read instead of caching the result.
	/// </summary>
	private TextMesh SceneName {
		get {
			return GameObject.Find("sceneName").GetComponent<TextMesh>();
		}
	}

	/// <summary>
	/// Builds both grids here, before any data arrives, so later code can index slots 0 to 5 of
	/// either list without checking.
	/// </summary>
	protected override void Awake(){

		base.Awake();

		currentViewPhase = ViewPhase.OrganizationIn;
		selectBattalionNo = 0;
		animator = GetComponent<Animator> ();

		// Runs before unitJSONData exists and before the grids are built, so only ReloadTotalCost
		// takes effect and both cost labels show 0.
		MakeBattalionPanel();
		CreateUnitBlock();
        CreatePvPUnitBlock();

		// オンミッションエフェクトの生成
		onMisstionEffectsObj = Instantiate(onMisstionEffectsPrefab);
		onMisstionEffectsObj.transform.SetParent(TransModalCanvas);
		onMisstionEffectsObj.transform.localScale = Vector3.one;
		onMisstionEffectsObj.transform.localPosition = new Vector3(0.0f, -80.0f, 0.0f);
		// Kept as the last sibling so it draws above the other children of the modal canvas.
		// MakeBattalionPanel applies this again each time it shows the effect.
		onMisstionEffectsObj.transform.SetAsLastSibling();
		onMisstionEffectsObj.SetActive(false);


	}

	/// <summary>
	/// The effect is parented to the modal canvas rather than to this object, so it is destroyed
	/// explicitly here.
	/// </summary>
	private void OnDestroy()
	{
		Destroy(onMisstionEffectsObj);
		// Lets Unity release assets loaded through Resources.Load, such as prefabs and bundled
		// JSON, once nothing references them.
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Runs after Awake. It routes every tab's onClick to OnClickUnitTab and marks tab 0 as
	/// selected and used. listBtnTabUnit needs at least five entries, because Update and
	/// LoadBattalionData also index entry 4.
	/// </summary>
	void Start () {
		SceneName.text = "部隊編成";
		isTutorial = false;
		for(int i = 0 ; i < listBtnTabUnit.Count ; i++){
			listBtnTabUnit[i].onClick = OnClickUnitTab;
		}
		listBtnTabUnit[0].isSelect = true;
		listBtnTabUnit[0].IsUsed = true;
		
	}	


	// Update is called once per frame
	void Update () {
		switch (currentViewPhase) {
		case ViewPhase.None:
			// do nothing
			break;
		case ViewPhase.OrganizationIn:
			currentViewPhase = ViewPhase.LoadData;
			break;
		case ViewPhase.LoadData:


            // Must be called on every frame until it returns true. ChangeBattalion and
            // ChangePvPBattalion reset loadStep to GetData whenever they restart a load.
            if (UpdateLoadingPhase(Quarotor.Common.Network.WWWDef.APIType.OrganizationUnitInfo)) {                
                currentViewPhase = ViewPhase.PreLoadImageData;
                // ユニット一覧からのシーン遷移処理
                if (sceneLoader.uoStartFunction == UODef.UOFunction.selectedUnit) {
                    sceneLoader.uoStartFunction = UODef.UOFunction.Normal;
                    listBtnTabUnit[0].isSelect = false;
                    listBtnTabUnit[4].IsUsed = true;
                    listBtnTabUnit[4].isSelect = true;
                    ChangePvPBattalion();
                    currentViewPhase = ViewPhase.PvPLoadData;
                } else {
                    SwitchPvPPanelLayout(false);
                }
            }
		break;

		case ViewPhase.PvPLoadData:
			// The PvP info load uses the same step machine, but it parses into pvpUnitJSONData and
			// fills the PvP grid.
			if(UpdateLoadingPhase(Quarotor.Common.Network.WWWDef.APIType.PvPOrganizationUnitInfo)){
				currentViewPhase = ViewPhase.PreLoadImageData;
			}
				break;
		
		case ViewPhase.PreLoadImageData:
			// Preloads the assets for the UnitData of the active grid, as it stands after the
			// load.
			if(UpdateResourceLoadingPhase()){
				currentViewPhase = ViewPhase.PrepareData;
			}
			break;
		case ViewPhase.PrepareData:
			{
				// Hides the loading panel shown by the load steps and unlocks the buttons that
				// LoadBattalionData locked.
				loadPanel.Hide(0.1f);
				BtnLockManager.SetLockAll(false);
				if (IsPvPBattalionMode) {
					MakePvPBattalionPanel();
				} else {
					MakeBattalionPanel();
				}
				// Builds all six panels of the active grid with the current battalionState, then
				// recomputes whether dissolving is allowed.
				InitUnitBrock();
				ReloadDissovleBtn();
                currentViewPhase = ViewPhase.PrepareOrganization;
                
                // The tutorial panel is created after the unlock above and locks every button
                // again until its last line is clicked. organizationResources is read as a field
                // here; PreLoadImageData, which always comes before this phase, has already filled
                // it through the OrganizationResources getter.
                if (isTutorial) {
                    // チュートリアルオブジェクトの生成/初期化
                    tutorialPanel = Instantiate(Resources.Load<TutorialBase>("Prefabs/Tutorial/TutorialUnitOrganization"));
                    tutorialPanel.transform.SetParent(TransModalCanvas);
                    tutorialPanel.transform.SetAsLastSibling();
                    tutorialPanel.transform.localScale = Vector3.one;
                    tutorialPanel.transform.localPosition = Vector3.zero;
                    Sprite sprite = organizationResources.GetTutorialStandSprite();

                    tutorialPanel.ShowAndInit(TutorialDef.Section.UnitOrganization, sprite);
                    // チュートリアル表示中はボタンロック
                    BtnLockManager.SetLockAll(true);
				}
			}
	        break;
		case ViewPhase.PrepareOrganization:
			// Clears the button selection on the normal grid only.
			foreach(var unit in BattalionUnits){
				unit.ClearBtnSelect();
			}
			if(isTutorial){
				currentViewPhase = ViewPhase.OrganizationTutorial;
			}else {
				// Menu buttons are unlocked here only when no tutorial runs. Otherwise
				// OrganizationTutorial unlocks them after the last line.
				SingletonMonoBehaviour<MainFunction>.Instance.LockMenuBtn(false);
				currentViewPhase = ViewPhase.Organization;
			}
			break;
		case ViewPhase.OrganizationTutorial:
            if (isTutorial) {
                // Advances only when the current message has finished and the panel was clicked.
                // The last line turns isTutorial off and hides the panel. The following frames
                // wait in the else branch until the panel is inactive, then destroy it and enter
                // Organization.
                if (tutorialPanel.UpdateMessage() && tutorialPanel.ClickAction()) {
                    if (tutorialPanel.IsLastLine()) {
                        isTutorial = false;
                        // チュートリアル終了でメニューボタンをロック解除
                        SingletonMonoBehaviour<MainFunction>.Instance.LockMenuBtn(false);
                        BtnLockManager.SetLockAll(false);
                        tutorialPanel.Hide(false);
                    }
                    else {
                        tutorialPanel.ShowNext();
                    }
                }
            }
            else {
                if (!tutorialPanel.gameObject.activeSelf) {
                    Destroy(tutorialPanel.gameObject);
                    currentViewPhase = ViewPhase.Organization;
                }
            }
            break;
		case ViewPhase.Organization:
			// 以下の通常ビューでの処理
			BtnLockManager.CheckIsBlink();
			// 隊員一覧へ遷移
			if(btnUnitList.ClickAction()){
                mainFunction.DispMaterialInfo();
                isPvPBattalionMode = false;
				// Leaving for the unit list also removes any PvP caution popup, which sits outside
				// this view's canvas.
				DestroyCautionMessagePopup();
				PushUnitListBtn();
				return;
			}
			if(btnDissolve.ClickAction()){

				if(isPvPBattalionMode){
					OpenPvPBattalionDissolvePopup();
				}else {
					OpenBattalionDissolvePopup();
				}
				return; // 多重タップ防止
			}
			if(btnPvPNameEdit.ClickAction()){
				CreatePvPBattalionNameInputPopup();
			}
			else if(btnPvPSkillTree.ClickAction()){
				CreatePlayerAbilityPopup();
			}
			else {
				// BattalionNo is 1-based, so the popup receives the zero-based slot BattalionNo -
				// 1. selectedUnitIdx keeps the 1-based number, which CloseUnitDetailPopup and
				// ClosePvPUnitDetailPopup subtract one from again.
				foreach(var obj in BattalionUnits){
					// 任務入れ替え
					if(obj.BtnChange.ClickAction()){
						obj.ClearBtnSelect();
						OpenReplacementPopup(obj.BattalionNo - 1);
						selectedUnitIdx = obj.BattalionNo;				// 選択対象を保持する
						return;
					}
					// 戦陣詳細へ遷移
					if( obj.BtnDetail.ClickAction() ){
						obj.ClearBtnSelect();
						if(isPvPBattalionMode){
							OpenPvPUnitDetailPopup(obj.BattalionNo - 1);
							DebugEx.Log("大隊番号:" + (obj.BattalionNo - 1).ToString());
						}else {
							OpenUnitDetailPopup(obj.BattalionNo - 1);
							DebugEx.Log("PvP大隊番号:" + (obj.BattalionNo - 1).ToString());
						}
						selectedUnitIdx = obj.BattalionNo;				// 選択対象を保持する
						return;
					}
				}


				// Clicks on the PvP grid follow the normal grid's handling, but a change click
				// opens the PvP replacement popup.
				foreach(var obj in PvPBattalionUnits){
					// 任務入れ替え
					if(obj.BtnChange.ClickAction()){
						obj.ClearBtnSelect();
						OpenPvPReplacementPopup(obj.BattalionNo - 1);
						selectedUnitIdx = obj.BattalionNo;				// 選択対象を保持する
						return;
					}
					// 戦陣詳細へ遷移
					if( obj.BtnDetail.ClickAction() ){
						obj.ClearBtnSelect();
						if(isPvPBattalionMode){
							OpenPvPUnitDetailPopup(obj.BattalionNo - 1);
						}else {
							OpenUnitDetailPopup(obj.BattalionNo - 1);
						}
						selectedUnitIdx = obj.BattalionNo;				// 選択対象を保持する
						return;
					}
				}
			}

			break;

		case ViewPhase.BattalionDissolvePopup:
			// The popup stays on screen until it reports IsClose. Its Select value then decides
			// between cancelling and dissolving.
			if ( battalionDissolvePopupObj.GetComponent<BattalionDissolvePopup>().IsClose) {
				CloseBattalionDissolvePopup(battalionDissolvePopupObj.GetComponent<BattalionDissolvePopup>().Select);
				break;
			}
			break;

		// 解散決定選択後
		case ViewPhase.DoDissolve:
			if(UpdateLoadingPhase(Quarotor.Common.Network.WWWDef.APIType.OrganizationUnitDisband)){
				// Records which request finished so that SendFinish can pick the follow-up.
				// UpdateLoadingPhase returns true only after a successful response.
				currentViewPhaseBackup = currentViewPhase;
				currentViewPhase = ViewPhase.SendFinish;
			}
			break;
		
		// 解散決定選択後
		case ViewPhase.DoPvPDissolve:
			if(UpdateLoadingPhase(Quarotor.Common.Network.WWWDef.APIType.PvPOrganizationUnitDisband)){
				currentViewPhaseBackup = currentViewPhase;
				currentViewPhase = ViewPhase.SendFinish;
			}
			
			break;

		// 入れ替え実行時次へ遷移するまで
		// Popup側で制御
		case ViewPhase.ReplacementPopup:
			// Nothing happens per frame. The popup calls CloseReplacementPopup or
			// ClosePvPReplacementPopup, which set the next phase.
			break;

		//  戦陣詳細ポップアップ
		case ViewPhase.UnitDetailPopup :
			// 開放時処理
			if ( unitDetailPopupObj.IsClose) {
				// DischargeUid carries the discharged member's uid, or a negative value when no
				// member was discharged.
				CloseUnitDetailPopup(unitDetailPopupObj.DischargeUid);
				break;
			}
			break;
		//  戦陣詳細ポップアップ
		case ViewPhase.PvPUnitDetailPopup :
			// 開放時処理
			if ( pvpUnitDetailPopupObj.IsClose) {
				ClosePvPUnitDetailPopup(pvpUnitDetailPopupObj.DischargeUid);
				break;
			}
			break;
		//  陣取解散時への入れ替え実行
		case ViewPhase.DoReplacement:
			{ 
				// The API is chosen by isPvPBattalionMode. MakeWWWUnitMemberDoParam builds the
				// request body from the pending replacement fields of the matching grid.
				if (isPvPBattalionMode) {

					if (UpdateLoadingPhase(Quarotor.Common.Network.WWWDef.APIType.PvPOrganizationUnitMemberDo)) {
						currentViewPhaseBackup = currentViewPhase;
						currentViewPhase = ViewPhase.SendFinish;
					}
				} else {
					
					if (UpdateLoadingPhase(Quarotor.Common.Network.WWWDef.APIType.OrganizationUnitMemberDo)) {
						currentViewPhaseBackup = currentViewPhase;
						currentViewPhase = ViewPhase.SendFinish;
					}
				}
				break;
			}
		// 送受信終了後
		case ViewPhase.SendFinish:
				{
				// Closes the loading panel that GetData opened before the result is applied.
				loadPanel.Hide(0.1f);
				// resultは通信エラーじゃなくても、logical_errのケースというのがあるようなので
				if (netManager.Result == Quarotor.Common.Network.WWWDef.Result.Success) {
					// 解散処理
					switch (currentViewPhaseBackup) {
					case ViewPhase.DoDissolve:
						// A successful dissolve clears the grid locally instead of reloading it
						// from the server. The chart uses the total power parsed from the disband
						// response.
						BattalionDissolve();
						currentViewPhase = ViewPhase.PrepareOrganization;
						break;
					case ViewPhase.DoPvPDissolve:
						BattalionDissolve();
						currentViewPhase = ViewPhase.PrepareOrganization;
						break;
						
					// 入れ替え処理
					case ViewPhase.DoReplacement:
						// A successful replacement rewrites the panels locally, then reruns the
						// asset preload for the new member set, after which PrepareData rebuilds
						// the view.
						ReplacementUnit();
						currentViewPhase = ViewPhase.PreLoadImageData;
						break;

					// 終了ディスパッチ処理
					case ViewPhase.DoFinishDispatch:
						ChangeBattalion(selectBattalionNo);
						break;
					
					default:
						currentViewPhase = ViewPhase.PrepareOrganization;
						break;
					}
				}
				else {
					// 異常時はボタンロック解除
					BtnLockManager.SetLockAll(false);
				}
				break;
			}

		//  Unit一覧へ遷移
		case ViewPhase.Finish:
			// Plays the exit animation. The view waits in FinishAnimation until
			// AnimationEnd_OrganizationOut sets FinishWait.
			currentViewPhase =  ViewPhase.FinishAnimation;
			animator.Play("OrganizationOut");
			break;
		case ViewPhase.FinishAnimation:	// アニメーション待ち
			break;
		// UnitView.FinishGoOrganization()へ遷移
		case ViewPhase.FinishWait:
			// ビュー切り替え
			GameObject unitOrganizationView = GameObject.Find("UnitOrganizationView").gameObject;
			unitOrganizationView.GetComponent<UnitOrganizationView>().SwitchView(UnitOrganizationView.ViewPhase.UnitList);
			currentViewPhase = ViewPhase.None;
			break;


		}

	}


	/// <summary>
	/// Restarts the cycle from OrganizationIn and sets the canvas for popups created afterwards.
	/// </summary>
	public void Init(Transform modalCanvas){
		currentViewPhase = ViewPhase.OrganizationIn;
		TransModalCanvas = modalCanvas;
	}

	/// <summary>
	/// 戦陣編成ブロック作成
	/// </summary>
	private void MakeBattalionPanel() {
		// Refreshes the chart and the mission effect only after normal data has loaded. The cost
		// labels are refreshed on every call.
		DebugEx.Log("MakeBattalionPanel() Called");
		if(unitJSONData != null){
			ReloadRaderChart();
			// The effect is shown only in normal mode while the loaded unit's state equals 2. Any
			// other state, or PvP mode, hides it.
			if (!isPvPBattalionMode && unitJSONData.unit.state == 2) {
				onMisstionEffectsObj.SetActive(true);
				onMisstionEffectsObj.transform.SetAsLastSibling();
			} else {
				onMisstionEffectsObj.SetActive(false);
			}
		}
		ReloadTotalCost();
	}
	/// <summary>
	/// レーダーチャートのパネル情報の再読み込み
	/// </summary>
	private void ReloadRaderChart(){
		// Reads three strings from unitTotalPower: ch_rate goes through ConvertUtil.CsvToArrayInt
		// into the chart values, ch_val into the visible status, and total into the power label.
		// The chart is then rebuilt and given the rank.
		var rateParams = UnitTotalPower.ch_rate;
		var visibleStatus = UnitTotalPower.ch_val;
		var totalStatus = UnitTotalPower.total;
		// rate値で初期化
		var resultArray = ConvertUtil.CsvToArrayInt(rateParams);
		raderChart.SetParams(resultArray);
		// 可視部分をcsvから取得
		resultArray = ConvertUtil.CsvToArrayInt(visibleStatus);
		raderChart.SetDispStatus(resultArray);
		raderChart.CreateChart();
		raderChart.SetDispPower("総合戦力:" + totalStatus);
		raderChart.SetRank(UnitTotalPower.rank);
	}
	/// <summary>
	/// 戦力情報の再読み込み
	/// </summary>
	private void ReloadTotalCost() {
		// 表示の初期化
		lblCostFuel.text = string.Empty;
		// Sums cost_fel and cost_amn over the normal grid only and skips empty slots. For example,
		// members costing 10/5 and 20/7 show fuel 30 and ammo 12. In PvP mode SwitchPvPPanelLayout
		// hides these labels.
		lblCostAmm.text = string.Empty;
		int costFuel = 0;
		int costAmm = 0;
		foreach(var unit in BattalionUnits){
			if(unit.UnitData != null){
				costFuel += unit.UnitData.cost_fel;
				costAmm += unit.UnitData.cost_amn;
			}
		}
		lblCostFuel.text = costFuel.ToString();
		lblCostAmm.text = costAmm.ToString();
	}


	/// <summary>
	/// 戦陣ユニットブロック生成
	/// </summary>
	private void CreateUnitBlock(){
		// Lays out six blocks in two rows of three, numbered 1 to 6 row by row.
		DebugEx.Log("CreateUnitBlock() Called");

		int count = 1;
		for(int i = 0 ; i < 2 ;i++){
			for(int j = 0 ;j < 3 ;j++){
				var unitInformationObj = Instantiate(Resources.Load<UnitInformationObj>("Prefabs/UnitOrganizationView/Organization/UnitInformation"));
				unitInformationObj.transform.SetParent(UnitsParenet);
				unitInformationObj.name = "UnitInformation" + count;
				// The position is basePos plus the column j times gapPos.x and the row i times
				// gapPos.y. With basePos (0,0) and gapPos (200,-150), block 5 (i=1, j=1) lands at
				// (200,-150).
				Vector3 pos = new Vector2(basePos.x + gapPos.x * j,basePos.y + gapPos.y * i);
				unitInformationObj.CashTransform.localPosition = pos;
				unitInformationObj.CashTransform.localScale = Vector3.one;
				// BattalionNo runs from 1 to 6 and is later compared with slot index + 1 and with
				// each member's idx.
				unitInformationObj.SetBattalionNo( count );
				unitInformationObj.ClearPanel();
				// Normal blocks start active, while the PvP blocks made by CreatePvPUnitBlock
				// start inactive until the PvP tab shows them.
				unitInformationObj.gameObject.SetActive( true ) ;
				BattalionUnits.Add(unitInformationObj);
				count++;
			}
		}
	}
	
	/// <summary>
	/// PvPユニットブロック生成
	/// </summary>
	private void MakePvPBattalionPanel(){
		// Recreates the PvP grid only when it is empty. When PvP data is loaded, it writes the
		// name into the PvPBattalionName label and redraws the chart.
		DebugEx.Log("MakePvPBattalionPanel() Called");
		if (pvpBattalionUnits.Count < 1) {
			CreatePvPUnitBlock();
		}
		if(pvpUnitJSONData != null){
			// Finds the label by path under this object on each call. This label is separate from
			// txtPvPBattalionName.
			Text lblBattalionName = transform.Find("PvPBattalionName/lblValue").GetComponent<Text>();
			lblBattalionName.text = pvpUnitJSONData.unit.name;
			ReloadRaderChart();
		}
		if(pvpUnitJSONData != null){
			if (pvpUnitJSONData.unit.state == 2) {
				onMisstionEffectsObj.SetActive(false);
			} else {
				onMisstionEffectsObj.SetActive(false);
			}
		}

	}
	/// <summary>
	/// ユニットブロック生成
	/// </summary>
	private void CreatePvPUnitBlock(){
		// ユニットブロックの作成
		int count = 1;
		// Uses the same two-by-three layout as CreateUnitBlock, placed under PVPParent and named
		// with a PVP prefix. The blocks stay inactive until ChangePvPBattalion activates them.
		for(int i = 0 ; i < 2 ;i++){
			for(int j = 0 ;j < 3 ;j++){
				var unitInformationObj = Instantiate(Resources.Load<UnitInformationObj>("Prefabs/UnitOrganizationView/Organization/UnitInformation"));
				unitInformationObj.transform.SetParent(PVPParent);
				unitInformationObj.name = "PVPUnitInformation" + count;
				Vector3 pos = new Vector2(basePos.x + gapPos.x * j,basePos.y + gapPos.y * i);
				unitInformationObj.CashTransform.localPosition = pos;
				unitInformationObj.CashTransform.localScale = Vector3.one;
				unitInformationObj.SetBattalionNo( count );
				unitInformationObj.ClearPanel();
				unitInformationObj.gameObject.SetActive( false ) ;
				pvpBattalionUnits.Add(unitInformationObj);
				count++;
			}
		}
	}
	/// <summary>
	/// 戦陣の切り替え
	/// </summary>
	public void ChangeBattalion( int no ){
		// Switches to normal tab no. It shows the normal grid, hides the PvP grid, clears the
		// normal panels, hides the mission effect, restores the normal layout and restarts the
		// normal info load.
		isPvPBattalionMode = false;
		for( int i=0;i < BattalionUnits.Count; i++ ){
			BattalionUnits[i].CashGameObject.SetActive( true );
		}
		for( int i=0;i < PvPBattalionUnits.Count; i++ ){
			pvpBattalionUnits[i].CashGameObject.SetActive( false );
		}
		selectBattalionNo = no;
		MakeBattalionPanel();
		if (isPvPBattalionMode) {
			ClearPvPUnits();
		} else {
			ClearUnits();
		}
		onMisstionEffectsObj.SetActive(false);
		SwitchPvPPanelLayout(false);
		// Resetting loadStep matters because a tab change can arrive while an earlier load is
		// still between steps.
		currentViewPhase = ViewPhase.LoadData;
		loadStep = LoadStep.GetData;
	}
	
	/// <summary>
	/// PvP戦陣への切り替え
	/// </summary>
	public void ChangePvPBattalion() {
		DebugEx.Log("ChangePvPBattalion() Called");
		// selectBattalionNo 4 makes the PvP info request send idx 5.
		isPvPBattalionMode = true;
		selectBattalionNo = 4;
		// Runs before the load starts, so the name label shows the PvP data from the last load, if
		// any.
		MakePvPBattalionPanel();
		for (int i=0; i < BattalionUnits.Count; i++) {
			BattalionUnits[i].CashGameObject.SetActive(false);
		}
		for (int i = 0; i < PvPBattalionUnits.Count; i++ ) {
			pvpBattalionUnits[i].CashGameObject.SetActive(true);
		}
		ClearPvPUnits();

		onMisstionEffectsObj.SetActive(false);
		SwitchPvPPanelLayout(true);
		currentViewPhase = ViewPhase.PvPLoadData;
		loadStep = LoadStep.GetData;
	}

	/// <summary>
	/// PvP戦陣名入力ポップアップ生成
	/// </summary>
	public void CreatePvPBattalionNameInputPopup() {

		// Locks the buttons and parks Update in PvPNameInputPopup, which has no case there, until
		// the popup calls DestroyPvPTeamNameInputPopup.
		BtnLockManager.SetLockAll( true );		// ポップアップ表示時ロック
		currentViewPhase = ViewPhase.PvPNameInputPopup;
		
		PvPNameInputPopup pvpNameInputPopup = Instantiate(Resources.Load<PvPNameInputPopup>("Prefabs/UnitOrganizationView/Organization/PvP/PvPNameInputPopup"));
		pvpNameInputPopup.transform.SetParent(TransModalCanvas);
		pvpNameInputPopup.transform.localPosition = Vector3.zero;
		pvpNameInputPopup.transform.localScale = Vector3.one;
		pvpNameInputPopup.gameObject.name = "PvPNameInputPopup";
		pvpNameInputPopup.ParentPopup = this;

		if (pvpUnitJSONData != null) {
			// Pre-fills the field with the current name when PvP data is loaded; otherwise the
			// field keeps the prefab's text.
			pvpNameInputPopup.NameField.text =  pvpUnitJSONData.unit.name;

		}

		pvpBattalionNameInputPopupObj = pvpNameInputPopup.gameObject;


	}

	/// <summary>
	/// PvP戦陣名入力ポップアップ終了
	/// </summary>
	public void DestroyPvPTeamNameInputPopup(PvPNameInputPopup.Action closeAction, string battalionName){

		// On OK with a non-null name, only the in-memory name and the visible label change. This
		// method sends no request.
		if (battalionName != null && closeAction == PvPNameInputPopup.Action.OK) {
			pvpUnitJSONData.unit.name = battalionName;
			txtPvPBattalionName.text = battalionName;
		}
		BtnLockManager.SetLockAll( false );		// ポップアップ終了時解除
		Destroy(pvpBattalionNameInputPopupObj);

		// Goes through PrepareOrganization so that the menu buttons are unlocked again and the
		// phase returns to Organization.
		currentViewPhase = ViewPhase.PrepareOrganization;
	}

	public void CreatePlayerAbilityPopup() {
		BtnLockManager.SetLockAll( true );		// ポップアップ表示時ロック
		// Parks Update in PvPPopupSkillList, which has no case there, until
		// DestroyPlayerAbilityPopup is called.
		currentViewPhase = ViewPhase.PvPPopupSkillList;
		
		PlayerAbilityPopup playerAbilityPopup = Instantiate(Resources.Load<PlayerAbilityPopup>("Prefabs/UnitOrganizationView/Organization/PvP/PlayerAbilityPopup"));
		playerAbilityPopup.transform.SetParent(TransModalCanvas);
		playerAbilityPopup.transform.localPosition = Vector3.zero;
		playerAbilityPopup.transform.localScale = Vector3.one;
		playerAbilityPopup.gameObject.name = "PlayerAbilityPopup";
		
		playerAbilityPopupObj = playerAbilityPopup.gameObject;
	}

	public void DestroyPlayerAbilityPopup()	{
		BtnLockManager.SetLockAll( false );		// ポップアップ終了時解除
		Destroy(playerAbilityPopupObj);
		
		currentViewPhase = ViewPhase.PrepareOrganization;
	}
	
	/// <summary>
	/// 解散ボタンの状態更新
	/// </summary>
	public void ReloadDissovleBtn() {
		// Enables dissolve when the active grid has any member, except on tab 0 with one member or
		// fewer, and never while unitJSONData's state is 2. For example, tab 0 with one member
		// gives cnt 1 and disables the button, while tab 1 with one member enables it.
		bool isEnable = false;
		int cnt = 0;
		if (!IsPvPBattalionMode) {
			foreach(var unit in BattalionUnits){
				if(unit.UnitData != null){
					 cnt++;
				}	
			}
		} else {
			foreach(var pvpUnit in PvPBattalionUnits){
				if(pvpUnit.UnitData != null){
					cnt++;
				}	
			}
		}
		if( cnt > 0 ){
			isEnable = true;
			//１戦陣目の１キャラ判定対応
			if(selectBattalionNo == 0 && cnt <= 1){
				isEnable = false;
			}
        }

        if (unitJSONData != null && unitJSONData.unit.state == 2) {
            isEnable = false;
        }

		ChangebtnDissolve(isEnable);
		// PvP戦陣用解散処理
		if(isPvPBattalionMode ){
			foreach(var pvpUnit in PvPBattalionUnits){
				if(pvpUnit.UnitData != null){
					ChangebtnDissolve(true);
					return;
				}
			}
			ChangebtnDissolve(false);
		}
	}
	/// <summary>
	/// 陣とり解散ボタンの生存状態を切り替える
	/// </summary>
	private void ChangebtnDissolve( bool isEnable ){
		// IsUsed is always set to the inverse of IsEnable.
		btnDissolve.IsEnable =  isEnable;
		btnDissolve.IsUsed = !isEnable ;
	}
	/// <summary>
	/// 陣とり解散ポップアップの生成
	/// どの戦陣の解散かを解散ポップアップに引き渡す
	/// </summary>
	public void OpenBattalionDissolvePopup(){
		// Both open functions create the same prefab. CloseBattalionDissolvePopup later chooses
		// the normal or the PvP disband from isPvPBattalionMode.
		BtnLockManager.SetLockAll( true );
		CreateBattalionDissovlePopup();
		currentViewPhase = ViewPhase.BattalionDissolvePopup;
	}
	/// <summary>
	/// PvP陣とり解散ポップアップの生成
	/// どの戦陣の解散かを解散ポップアップに引き渡す
	/// </summary>
	public void OpenPvPBattalionDissolvePopup(){
		BtnLockManager.SetLockAll( true );
		CreatePvPBattalionDissovlePopup();
		currentViewPhase = ViewPhase.BattalionDissolvePopup;
	}
	/// <summary>
	/// 陣とり解散ポップアップの終了
	/// </summary>
	/// <param name="sel">Sel.<UODef.SelectedPopUpBtn>
	public void CloseBattalionDissolvePopup(UODef.SelectedPopUpBtn sel){
		// Called from Update once the popup reports IsClose. On Yes the buttons stay locked
		// through the request; BattalionDissolve unlocks them on success, and UpdateLoadingPhase
		// unlocks them on failure.
		selBtn = sel;
		Destroy(battalionDissolvePopupObj);
		// NOボタンでキャンセルの場合
		if ( selBtn == UODef.SelectedPopUpBtn.No) {
			BtnLockManager.SetLockAll( false );	// ロック解除のみで終了
			currentViewPhase = ViewPhase.PrepareOrganization;
		}
		else {
			// YESボタンで解散実行の場合
			BtnLockManager.SetLockAll( true );
			currentViewPhase = isPvPBattalionMode ? ViewPhase.DoPvPDissolve : ViewPhase.DoDissolve;
		}
	}
	/// <summary>
	/// 陣とり解散ポップアップの生成
	/// </summary>
	private void CreateBattalionDissovlePopup(){
		battalionDissolvePopupObj = Instantiate(Resources.Load<GameObject>("Prefabs/UnitOrganizationView/Organization/Popup/BattalionDissolvePopup"));
		battalionDissolvePopupObj.transform.SetParent(TransModalCanvas);
		battalionDissolvePopupObj.transform.localScale = Vector3.one;
		battalionDissolvePopupObj.gameObject.SetActive(true);
	}
	/// <summary>
	/// 陣とり解散ポップアップの生成
	/// </summary>
	private void CreatePvPBattalionDissovlePopup(){
		battalionDissolvePopupObj = Instantiate(Resources.Load<GameObject>("Prefabs/UnitOrganizationView/Organization/Popup/BattalionDissolvePopup"));
		battalionDissolvePopupObj.transform.SetParent(TransModalCanvas);
		battalionDissolvePopupObj.transform.localScale = Vector3.one;
		battalionDissolvePopupObj.gameObject.SetActive(true);
	}
	/// <summary>
	/// 陣取の解散処理
	/// </summary>
	private void BattalionDissolve(){
		// Clears every slot except slot 0 on tab 0, so the first battalion keeps the member in its
		// first slot. Every other tab, PvP included, loses all six.
		bool isClearAll = false;
		if (selectBattalionNo != 0 ) {
			isClearAll = true;
		}
		ClearUnits(isClearAll);
		InitUnitBrock();
		ReloadDissovleBtn ();
		DestroyCautionMessagePopup();
		ReloadTotalCost();
		// The chart shows the total power that ReadCharaChange or ReadPVPDispersion just stored
		// from the disband response.
		ReloadRaderChart();
		BtnLockManager.SetLockAll( false );
	}
	

	/// <summary>
	/// 入れ替えポップアップ生成
	/// </summary>
	/// <param name="battalionNo">Battalion no.</param>
	public void OpenReplacementPopup(int battalionNo){
		// Stores the zero-based slot before building the popup, because MakeWWWUnitMemberDoParam
		// and ReplacementUnit read it after the popup closes.
		replacementBattalionNo = battalionNo;
		BtnLockManager.SetLockAll( true );		// ポップアップ表示時ロック
		CreateReplacementPopup(battalionNo);
		currentViewPhase = ViewPhase.ReplacementPopup;

	}
	/// <summary>
	/// 入れ替えポップアップ終了
	/// </summary>
	/// <param name="sel">Sel.<UODef.SelectedPopUpBtn>
	public void CloseReplacementPopup(UODef.SelectedPopUpBtn sel){
		// Any choice other than No starts the replacement request with the buttons still locked.
		// No unlocks them and returns to PrepareOrganization.
		selBtn = sel;
		Destroy(replacementPopupObj);
		Destroy(pvpReplacementPopupObj);
		// ポップアップ側でポップアップを解除するまでは待機
		// NOボタンでキャンセルの場合
		if ( selBtn != UODef.SelectedPopUpBtn.No) {		
			currentViewPhase = ViewPhase.DoReplacement;
		}
		else {
			BtnLockManager.SetLockAll( false );	// ロック解除のみで終了
			currentViewPhase = ViewPhase.PrepareOrganization;
		}
	}
	/// <summary>
	/// 戦陣入れ替えポップアップ生成
	/// </summary>
	/// <param name="battalionNo">Battalion no.</param>
	public void CreateReplacementPopup(int battalionNo){
		replacementPopupObj = Instantiate(Resources.Load<GameObject>("Prefabs/UnitOrganizationView/Organization/Popup/ReplacementPopup"));
		replacementPopupObj.transform.SetParent(TransModalCanvas);
		replacementPopupObj.transform.localScale = Vector3.one;

		replacementPopupObj.GetComponent<ReplacementPopup>().ParentObj = this.gameObject;
		// The flag is set only for the member at idx 1 on tab 0. The last init argument is false
		// here, where the PvP version passes true.
		bool isEnableTutorialDown = false;
		if(battalionUnits[battalionNo].UnitData != null && selectBattalionNo == 0){
			if(battalionUnits[battalionNo].UnitData.idx == 1) {
				isEnableTutorialDown = true;
			}
		}
		replacementPopupObj.transform.GetComponent<ReplacementPopup>().init(battalionUnits[battalionNo].UnitData, selectBattalionNo, isEnableTutorialDown, false);
		replacementPopupObj.gameObject.SetActive(true);
	}
	/// <summary>
	/// 入れ替え対象のUnitを設定
	/// </summary>
	/// <param name="data">Data.</param>
	public void SetReplacementUnit( BattalionMember data ){
		// replacementUnit must be set here before DoReplacement runs, because both the request and
		// ReplacementUnit read its uid.
		replacementUnit = data;
	}
	/// <summary>
	/// 入れ替え実施
	/// </summary>
	public void ReplacementUnit(){
		// Places the incoming member into the target slot in four steps on the active grid. If the
		// member is already elsewhere, the two slots swap, and picking the member already in the
		// target removes it. The idx values are then renumbered, and the cost, chart and dissolve
		// button are refreshed.
		if (isPvPBattalionMode) {
			BattalionMember backup = new BattalionMember();
			// If the target slot is empty, the incoming member is first removed from any other
			// slot, so it moves instead of being duplicated.
			if (PvPBattalionUnits[pvpReplacementBattalionNo].UnitData == null) {
				foreach (var pvpUnit in PvPBattalionUnits) {
					if (pvpUnit.UnitData != null) {
						if (pvpUnit.UnitData.uid == pvpReplacementUnit.uid) {
							pvpUnit.ClearPanel();
						}
					}
				}
			}
			// If the target already holds the incoming member, the slot is cleared. Otherwise the
			// old occupant is kept in backup and the incoming member is put in its place.
			foreach (var pvpUnit in PvPBattalionUnits) {
					if (pvpUnit.BattalionNo - 1 == pvpReplacementBattalionNo) {
						if (pvpUnit.UnitData != null && pvpUnit.UnitData.uid == pvpReplacementUnit.uid) {
							pvpUnit.ClearPanel();
						} else {
							backup = pvpUnit.UnitData;
							pvpUnit.ClearPanel();
							pvpUnit.SetUnitData(pvpReplacementUnit, IsPvPBattalionMode);
						}
						pvpUnit.MakePanel(battalionState);
					}
			}
			// Any other slot still holding the incoming member receives backup, which completes a
			// swap. For example, if slot 1 holds A, slot 2 holds B and B is placed in slot 1, the
			// result is B in slot 1 and A in slot 2.
			foreach (var pvpUnit in PvPBattalionUnits) {
					if (pvpUnit.BattalionNo - 1 != pvpReplacementBattalionNo) {
						if (pvpUnit.UnitData != null) {
							if (pvpUnit.UnitData.uid == pvpReplacementUnit.uid) {
								pvpUnit.SetUnitData(backup, IsPvPBattalionMode);
								pvpUnit.MakePanel(battalionState);
							}
						}
					}
			}
			// Renumbers idx to the slot positions 1 to 6, so a member moved into the third slot
			// gets idx 3. Empty slots still advance the counter.
			int count = 1;
			foreach (var pvpUnit in PvPBattalionUnits) {
				if (pvpUnit.UnitData != null) {
					pvpUnit.UnitData.idx = count;
				}
				count++;
			}
			ReloadTotalCost();
			ReloadRaderChart();
			ReloadDissovleBtn();
		} else {
			// The normal branch repeats the same four steps on battalionUnits, using
			// replacementUnit and replacementBattalionNo.
			BattalionMember backup = new BattalionMember();
			if (BattalionUnits[replacementBattalionNo].UnitData == null) {
				foreach (var unit in BattalionUnits) {
					if (unit.UnitData != null) {
						if (unit.UnitData.uid == replacementUnit.uid) {
							unit.ClearPanel();
						}
					}
				}
			}
			foreach (var unit in BattalionUnits) {
					if (unit.BattalionNo - 1 == replacementBattalionNo) {
						if (unit.UnitData != null && unit.UnitData.uid == replacementUnit.uid) {
							unit.ClearPanel();
						} else {
							backup = unit.UnitData;
							unit.ClearPanel();
							unit.SetUnitData(replacementUnit, IsPvPBattalionMode);
						}
						unit.MakePanel(battalionState);
					}
			}
			foreach (var unit in BattalionUnits) {
					if (unit.BattalionNo - 1 !=	 replacementBattalionNo) {
						if (unit.UnitData != null) {
							if (unit.UnitData.uid == replacementUnit.uid) {
								unit.SetUnitData(backup, IsPvPBattalionMode);
								unit.MakePanel(battalionState);
							}
						}
					}
			}
			int count = 1;
			foreach (var unit in BattalionUnits) {
				if (unit.UnitData != null) {
					unit.UnitData.idx = count;
				}
				count++;
			}
			ReloadTotalCost();
			ReloadRaderChart();
			ReloadDissovleBtn();
		}
	}
	

	/// <summary>
	/// PvP戦陣入れ替えポップアップ生成
	/// </summary>
	/// <param name="battalionNo">Battalion no.</param>
	public void OpenPvPReplacementPopup(int battalionNo){
		// Stores the zero-based PvP slot, which MakeWWWUnitMemberDoParam and ReplacementUnit read
		// after the popup closes.
		pvpReplacementBattalionNo = battalionNo;
		BtnLockManager.SetLockAll( true );		// ポップアップ表示時ロック
		CreatePvPReplacementPopup(battalionNo);
		currentViewPhase = ViewPhase.ReplacementPopup;
		
	}
	/// <summary>
	/// PvP戦陣入れ替えポップアップ終了
	/// </summary>
	/// <param name="sel">Sel.<UODef.SelectedPopUpBtn>
	public void ClosePvPReplacementPopup(UODef.SelectedPopUpBtn sel){
		// Follows the same choice flow as CloseReplacementPopup. Any choice other than No starts
		// the PvP replacement request through DoReplacement.
		selBtn = sel;
		Destroy(replacementPopupObj);
		// ポップアップ側でポップアップを解除するまでは待機
		// NOボタンでキャンセルの場合
		if ( selBtn != UODef.SelectedPopUpBtn.No) {		
			currentViewPhase = ViewPhase.DoReplacement;
		}
		else {
			BtnLockManager.SetLockAll( false );	// ロック解除のみで終了
			currentViewPhase = ViewPhase.PrepareOrganization;
		}
	}
	/// <summary>
	/// 戦陣入れ替えポップアップ生成
	/// </summary>
	/// <param name="battalionNo">Battalion no.</param>
	public void CreatePvPReplacementPopup(int battalionNo){
		pvpReplacementPopupObj = Instantiate(Resources.Load<GameObject>("Prefabs/UnitOrganizationView/Organization/Popup/ReplacementPopup"));
		pvpReplacementPopupObj.transform.SetParent(TransModalCanvas);
		pvpReplacementPopupObj.transform.localScale = Vector3.one;

		pvpReplacementPopupObj.GetComponent<ReplacementPopup>().ParentObj = this.gameObject;
		bool isEnableTutorialDown = false;
		// When the PvP grid was opened through ChangePvPBattalion, selectBattalionNo is 4, so in
		// that path this flag stays false.
		if(pvpBattalionUnits[battalionNo].UnitData != null && selectBattalionNo == 0){
			if(pvpBattalionUnits[battalionNo].UnitData.idx == 1) {
				isEnableTutorialDown = true;
			}
		}
		pvpReplacementPopupObj.transform.GetComponent<ReplacementPopup>().init(pvpBattalionUnits[battalionNo].UnitData, selectBattalionNo, isEnableTutorialDown, true);
		pvpReplacementPopupObj.gameObject.SetActive(true);
	}
	/// <summary>
	/// 入れ替え対象のUnitを設定
	/// </summary>
	/// <param name="data">Data.</param>
	public void SetPvPReplacementUnit( BattalionMember data ){
		// pvpReplacementUnit must be set here before DoReplacement runs in PvP mode.
		pvpReplacementUnit = data;
	}
	/// <summary>
	/// 入れ替え実施
	/// </summary>
	public void PvPReplacementUnit(){
			// Repeats the PvP branch of ReplacementUnit on the PvP grid whatever
			// isPvPBattalionMode is set to.
			BattalionMember backup = new BattalionMember();
			if (PvPBattalionUnits[pvpReplacementBattalionNo].UnitData == null) {
				foreach (var pvpUnit in PvPBattalionUnits) {
					if (pvpUnit.UnitData != null) {
						if (pvpUnit.UnitData.uid == pvpReplacementUnit.uid) {
							pvpUnit.ClearPanel();
						}
					}
				}
			}
			foreach (var pvpUnit in PvPBattalionUnits) {
					if (pvpUnit.BattalionNo - 1 == pvpReplacementBattalionNo) {
						if (pvpUnit.UnitData != null && pvpUnit.UnitData.uid == pvpReplacementUnit.uid) {
							pvpUnit.ClearPanel();
						} else {
							backup = pvpUnit.UnitData;
							pvpUnit.ClearPanel();
							pvpUnit.SetUnitData(pvpReplacementUnit, IsPvPBattalionMode);
						}
						pvpUnit.MakePanel(battalionState);
					}
			}
			foreach (var pvpUnit in PvPBattalionUnits) {
					if (pvpUnit.BattalionNo - 1 != pvpReplacementBattalionNo) {
						if (pvpUnit.UnitData != null) {
							if (pvpUnit.UnitData.uid == pvpReplacementUnit.uid) {
								pvpUnit.SetUnitData(backup, IsPvPBattalionMode);
								pvpUnit.MakePanel(battalionState);
							}
						}
					}
			}
			int count = 1;
			foreach (var pvpUnit in PvPBattalionUnits) {
				if (pvpUnit.UnitData != null) {
					pvpUnit.UnitData.idx = count;
				}
				count++;
			}
		ReloadTotalCost();
		ReloadRaderChart();
		ReloadDissovleBtn();
	}


	/// <summary>
	/// 戦陣詳細ポップアップ生成
	/// </summary>
	public void OpenUnitDetailPopup(int battalionNo){
		// Locks the buttons and waits in UnitDetailPopup until the popup reports IsClose.
		BtnLockManager.SetLockAll( true );		// ユニット詳細ビューオープン時はロック
		CreateUnitDetailPopup(battalionNo);
		currentViewPhase = ViewPhase.UnitDetailPopup;
	}
	/// <summary>
	/// 戦陣詳細ポップアップ終了
	/// </summary>
	/// <param name="uid">解体したユニットのUID (解体なしの場合は負の値)</param>
	public void CloseUnitDetailPopup(int uid){
		// Applies the popup's results in order: first the members changed by equipment, then any
		// new total power with a chart redraw. Last comes one of three outcomes: a full reload,
		// removal of a discharged member, or a refresh of the slot in selectedUnitIdx.
		BtnLockManager.SetLockAll( false );		// ユニット詳細ビュー終了
		ReloadRobbedUnit(unitDetailPopupObj.EquipRobbedUnitList);
		if (unitDetailPopupObj.GetUnitTotalPower != null) {
			unitTotalPower = unitDetailPopupObj.GetUnitTotalPower;
			ReloadRaderChart();
		}

		// When the popup needs fresh server data, both detail popups are destroyed and the normal
		// info load restarts. loadStep is already GetData, because the last completed load reset
		// it.
		if (unitDetailPopupObj.IsNeedReload == true) {	// ネットワークアクセスが必要になった場合のリロード

			if (unitDetailPopupObj != null) {					
				Destroy(unitDetailPopupObj.CashGameObject);
			}
			if (pvpUnitDetailPopupObj != null) {
				Destroy(pvpUnitDetailPopupObj.CashGameObject);
			}
			currentViewPhase = ViewPhase.LoadData;
			return;
		}

		// 解体するユニットに変更があった場合
		if( uid >= 0){
			Destroy(unitDetailPopupObj.CashGameObject);
			currentViewPhase = ViewPhase.PrepareOrganization;
			// Runs after the phase is set, so the grid and totals are fixed up before the next
			// frame's PrepareOrganization.
			DeleteDischargeUnit(uid);
		}
		// ユニット本体ボタンの場合
		else {		
			// 選択しているユニットの詳細画面を開いている場合
			battalionUnits[selectedUnitIdx - 1].ClearPanel();
			battalionUnits[selectedUnitIdx - 1].UnitData = unitDetailPopupObj.SelectedUnit;
			battalionUnits[selectedUnitIdx - 1].MakePanel(battalionState);
			currentViewPhase = ViewPhase.PrepareOrganization;
			ReloadTotalCost(); 
			Destroy(unitDetailPopupObj.CashGameObject);
		}
	}
	/// <summary>
	/// PvP戦陣詳細ポップアップ生成
	/// </summary>
	public void OpenPvPUnitDetailPopup(int battalionNo){
		BtnLockManager.SetLockAll( true );		// ユニット詳細ビューオープン時はロック
		CreatePvPUnitDetailPopup(battalionNo);
		currentViewPhase = ViewPhase.PvPUnitDetailPopup;
	}
	/// <summary>
	/// PvP戦陣詳細ポップアップ終了
	/// </summary>
	/// <param name="uid">解体したユニットのUID (解体なしの場合は負の値)</param>
	public void ClosePvPUnitDetailPopup(int uid){
		// Follows the same flow as CloseUnitDetailPopup on the PvP popup, but a reload returns to
		// PvPLoadData. A new total power is stored here without a redraw; ReloadRobbedUnit,
		// DeleteDischargeUnit or the slot-refresh branch redraws the chart.
		BtnLockManager.SetLockAll( false );		// ユニット詳細ビュー終了
		ReloadRobbedUnit(pvpUnitDetailPopupObj.EquipRobbedUnitList);
		if (pvpUnitDetailPopupObj.GetUnitTotalPower != null) {
			unitTotalPower = pvpUnitDetailPopupObj.GetUnitTotalPower;
		}

		if (pvpUnitDetailPopupObj.IsNeedReload == true) {	// ネットワークアクセスが必要になった場合のリロード
			Destroy(pvpUnitDetailPopupObj.CashGameObject);
			currentViewPhase = ViewPhase.PvPLoadData;
			return;
		}

		// 解体するユニットに変更があった場合
		if( uid >= 0){
			Destroy(pvpUnitDetailPopupObj.CashGameObject);
			currentViewPhase = ViewPhase.PrepareOrganization;
			DeleteDischargeUnit(uid);
		}
		// ユニット本体ボタンの場合
		else {		
			// 選択しているユニットの詳細画面を開いている場合
			pvpBattalionUnits[selectedUnitIdx - 1].ClearPanel();
			pvpBattalionUnits[selectedUnitIdx - 1].UnitData = pvpUnitDetailPopupObj.SelectedUnit;
			pvpBattalionUnits[selectedUnitIdx - 1].MakePanel(battalionState);
			currentViewPhase = ViewPhase.PrepareOrganization;
			ReloadTotalCost(); 
			ReloadRaderChart();
			Destroy(pvpUnitDetailPopupObj.CashGameObject);
		}
	}
	/// <summary>
	/// 戦陣詳細ポップアップ生成
	/// </summary>
	public void CreateUnitDetailPopup(int battalionNo){
		unitDetailPopupObj = Instantiate(Resources.Load<UnitDetailPopup>("Prefabs/UnitOrganizationView/Organization/Popup/UnitDetailPopup"));
		unitDetailPopupObj.CashTransform.SetParent(TransModalCanvas);
		unitDetailPopupObj.CashTransform.localScale = Vector3.one;
		// On tab 0 this reads the slot's UnitData.idx, so the slot there must hold a member.
		bool isTutoEnable = false;
		if(selectBattalionNo == 0){
			if(battalionUnits[battalionNo].UnitData.idx == 1) {
				isTutoEnable = true;
			}
		}
		unitDetailPopupObj.Init(battalionUnits[battalionNo].UnitData, isTutoEnable, UnitDetailPopup.OpenMode.DefaultBattalion);
		unitDetailPopupObj.CashGameObject.SetActive(true);
	}
	/// <summary>
	/// PvP戦陣詳細ポップアップ生成
	/// </summary>
	public void CreatePvPUnitDetailPopup(int battalionNo){
		pvpUnitDetailPopupObj = Instantiate(Resources.Load<UnitDetailPopup>("Prefabs/UnitOrganizationView/Organization/Popup/UnitDetailPopup"));
		pvpUnitDetailPopupObj.CashTransform.SetParent(TransModalCanvas);
		pvpUnitDetailPopupObj.CashTransform.localScale = Vector3.one;
		// Opens in SelectedBattalion mode with the tutorial flag always false.
		pvpUnitDetailPopupObj.Init(pvpBattalionUnits[battalionNo].UnitData, false, UnitDetailPopup.OpenMode.SelectedBattalion);
		pvpUnitDetailPopupObj.CashGameObject.SetActive(true);
	}
	
	/// <summary>
	/// 戦陣詳細ポップアップで解体したユニットを編成画面から削除する
	/// </summary>
	public void DeleteDischargeUnit(int uid){
		// Clears every slot of the active grid whose member uid matches, redraws those slots
		// empty, then refreshes the cost, chart and dissolve button.
		if (isPvPBattalionMode) {
			foreach (var pvpUnit in PvPBattalionUnits) {
				if (pvpUnit.UnitData != null) {
					if (pvpUnit.UnitData.uid == uid) {
						pvpUnit.ClearPanel();
						pvpUnit.MakePanel(battalionState);
					}
				}
			}
		} else {
			foreach (var unit in BattalionUnits) {
				if (unit.UnitData != null) {
					if (unit.UnitData.uid == uid) {
						unit.ClearPanel();
						unit.MakePanel(battalionState);
					}
				}
			}
		}
		ReloadTotalCost(); 
		ReloadRaderChart();
		ReloadDissovleBtn();
	}
	/// <summary>
	/// 装備から外れたユニットを各戦陣に反映する
	/// </summary>
	public void ReloadRobbedUnit(List<BattalionMember> equipRobbedUnitList){
		// A null list returns before any refresh, while an empty list still refreshes the cost,
		// chart and dissolve button.
		if(equipRobbedUnitList == null){
			return;
		}
		// Each slot of the active grid whose uid matches an entry takes that entry as its UnitData
		// and is redrawn.
		foreach (var robbedUnit in equipRobbedUnitList) {
			if (isPvPBattalionMode) {
					foreach (var pvpUnit in PvPBattalionUnits) {
						if (pvpUnit.UnitData != null) {
							if (pvpUnit.UnitData.uid == robbedUnit.uid) {
								pvpUnit.UnitData = robbedUnit;
								pvpUnit.MakePanel(battalionState);
							}
						}
					}
			} else {
					foreach (var unit in BattalionUnits) {
						if (unit.UnitData != null) {
								if (unit.UnitData.uid == robbedUnit.uid) {
									unit.UnitData = robbedUnit;
									unit.MakePanel(battalionState);
								}
						}
					}
			}
		}
		ReloadTotalCost();
		ReloadRaderChart();
		ReloadDissovleBtn();
	}

	/// <summary>
	/// ユニットブロック初期化
	/// </summary>
	private void ClearUnits(){
		// The no-argument form clears all six slots.
		ClearUnits( true );	// 全初期化verの呼び出し
	}

	private void ClearUnits(bool clearAll){
		// Loops over six fixed slots of the grid chosen by isPvPBattalionMode, and clearAll false
		// skips slot 0. Each grid holds either 0 or 6 blocks, so the Count check only covers a
		// grid that has not been built.
		for(int i = 0 ; i < 6 ; i++ ){
			if( clearAll == false && i == 0 ) continue;
			if (isPvPBattalionMode ) {
				if (pvpBattalionUnits.Count > 0) {
					pvpBattalionUnits[i].ClearPanel();
				}
			}else {
				if (battalionUnits.Count > 0) {
					battalionUnits[i].ClearPanel();
				}
			}
		}
	}

	private void ClearPvPUnits(){
		ClearPvPUnits( true );	// 全初期化verの呼び出し
	}
	private void ClearPvPUnits(bool clearAll){
		// Always works on the PvP grid, whatever the mode, and requires it to be built.
		for(int i = 0 ; i < 6 ; i++ ){
			if( clearAll == false && i == 0 ) continue;
			pvpBattalionUnits[i].ClearPanel();
		}
	}

	/// <summary>
	/// UnitBlockシーケンス初期化
	/// </summary>
	private void InitUnitBrock(){
		// 通常時
		for(int i = 0 ; i < 6 ; i++ ){
			// Every panel is drawn with the shared battalionState from the last loaded info
			// response.
			if (isPvPBattalionMode ) {
				pvpBattalionUnits[i].MakePanel(battalionState);
			}else {
				BattalionUnits[i].MakePanel(battalionState);
			}
		}
	}
	/// <summary>
	/// 隊員一覧ボタン押下処理
	/// </summary>
	public void PushUnitListBtn(){
		BtnLockManager.SetLockAll(true);
		// Finish starts the exit animation on the next Update.
		currentViewPhase  = ViewPhase.Finish;
	}
	/// <summary>
	/// タブボタン処理
	/// </summary>
	/// <param name="sender"></param>
	private void OnClickUnitTab(ClickableObj sender){
		// TagNo 4 is the PvP tab, and any other tag goes straight to ChangeBattalion as
		// selectBattalionNo. The buttons stay locked until PrepareData runs after the load, or
		// until a failed load unlocks them.
		BtnLockManager.SetLockAll(true);
		DestroyCautionMessagePopup();
		if (((RadioButtonObj)sender).TagNo == 4) {
			ChangePvPBattalion();
		} else {
			ChangeBattalion (((RadioButtonObj)sender).TagNo);
		}
	}
	/// <summary>
	/// モーション終了時
	/// </summary>
	public void AnimationEnd_OrganizationOut(){
		// Releases Update from FinishAnimation into FinishWait, which switches to the unit list.
		currentViewPhase = ViewPhase.FinishWait;
	}



	/// <summary>
	/// リソースロード処理
	/// </summary>
	/// <returns>The loading phase.</returns>
	private bool UpdateResourceLoadingPhase() {
		switch(resourceLoadStep) {
		case ResourceLoadStep.GetData:
			// ロードアイコン表示
			loadPanel.ShowUp(0.1f);
			// Collects the UnitData of all six slots of the active grid, nulls for empty slots
			// included, and hands the list to OrganizationResources.
			List<BattalionMember> list = new List<BattalionMember>();
			if (isPvPBattalionMode) {
				for (int i = 0; i < PvPBattalionUnits.Count; i++) {
					list.Add(PvPBattalionUnits[i].UnitData);
				}
			}else {
				for (int i=0;i < BattalionUnits.Count;i++) {
					list.Add(BattalionUnits[i].UnitData);
				}
			}
			OrganizationResources.StartPreloadAssetBundles(list);
			resourceLoadStep = ResourceLoadStep.WaitResponce;
			break;
		case ResourceLoadStep.WaitResponce:
			// Returns true on the call that sees the preload finished, and resets the step so the
			// next preload starts from GetData.
			if(OrganizationResources.IsPreloadFinished()){
				resourceLoadStep = ResourceLoadStep.GetData;
				return true;
			}
			break;
		case ResourceLoadStep.End:
			resourceLoadStep = ResourceLoadStep.GetData;
			return true;
		}
		return false;
	}


	private UODef.UnitSettingInfo WWWGetUnitSettingInfo() {
		UODef.UnitSettingInfo param = new UODef.UnitSettingInfo();
		param.pid = 1;
		// idx is the 1-based battalion number, so tab 2 sends idx 3.
		param.idx = selectBattalionNo + 1;
		return param;
	}




	private UODef.UnitSettingInfo WWWGetPvPUnitSettingInfo() {
		UODef.UnitSettingInfo param = new UODef.UnitSettingInfo();
		param.pid = 1;
		// Builds the same body as the normal request. In PvP mode selectBattalionNo is 4, so idx
		// is 5.
		param.idx = selectBattalionNo + 1;
		return param;
	}

	private UODef.UnitMemberDo MakeWWWUnitMemberDoParam() {
			
		// bcid is the uid now in the target slot, or 0 if the slot is empty. ecid is the incoming
		// uid, or 0 when the target already holds it. For example, on tab 0 with slot index 2
		// holding uid 55 and incoming uid 80, the body is uidx 1, midx 3, bcid 55, ecid 80. If
		// slot 2 held 80 instead, it would be bcid 80, ecid 0, which matches ReplacementUnit
		// clearing that slot.
		if (isPvPBattalionMode) {
			int currentUid = 0;
			int incomingUid = pvpReplacementUnit.uid;
			foreach (var pvpUnit in PvPBattalionUnits) {
				if (pvpUnit.BattalionNo - 1 == pvpReplacementBattalionNo) {
					if (pvpUnit.UnitData != null) {
						currentUid = pvpUnit.UnitData.uid;          
						if (pvpUnit.UnitData.uid == pvpReplacementUnit.uid) {
							incomingUid = 0;      
						}                     
					}
				}
			}

			UODef.UnitMemberDo param = new UODef.UnitMemberDo();
			param.pid = 1;
			param.uidx = selectBattalionNo + 1;
			param.midx = pvpReplacementBattalionNo + 1;
			param.bcid = currentUid;
			param.ecid = incomingUid;
			return param;
		} else {
			int currentUid = 0;
			int incomingUid = replacementUnit.uid;
			foreach (var unit in BattalionUnits) {
				if (unit.BattalionNo - 1 == replacementBattalionNo) {
					if (unit.UnitData != null) {
						currentUid = unit.UnitData.uid;          
						if (unit.UnitData.uid == replacementUnit.uid) {
							incomingUid = 0;      
						}                     
					}
				}
			}
			UODef.UnitMemberDo param = new UODef.UnitMemberDo();
			param.pid = 1;
			param.uidx = selectBattalionNo + 1;
			param.midx = replacementBattalionNo + 1;
			param.bcid = currentUid;		
			param.ecid = incomingUid;
			return param;
		}
	}

	private UODef.UnitDisband MakeWWWUnitDisband() {
		UODef.UnitDisband param = new UODef.UnitDisband();
		param.pid = 1;
		// uidx is the 1-based battalion number of the tab being dissolved.
		param.uidx = selectBattalionNo + 1;
		return param;
	}



	private UODef.UnitDisband MakeWWWPvPUnitDisband() {
		UODef.UnitDisband param = new UODef.UnitDisband();
		return param;
	}

	private UODef.CharaList MakeWWWCharaList() {
		UODef.CharaList param = new UODef.CharaList();
		param.pid = 1;
		param.idx = 0;
		return param;
	}

	private UODef.DebugPlayerDeipatchReturn MakeWWWDebugPlayerDeipatchReturn() {
		UODef.DebugPlayerDeipatchReturn param = new UODef.DebugPlayerDeipatchReturn();
		param.uno = selectBattalionNo + 1;
		return param;
	}
	private void callback(){
	}
	
	/// <summary>
	/// パネルロード処理
	/// </summary>
	/// <returns>The loading phase.</returns>
	/// <param name="api">通信タイプ</param>
	private bool UpdateLoadingPhase(Quarotor.Common.Network.WWWDef.APIType api) {
		// Takes one step per call. GetData shows the loading panel and posts the request for api.
		// WaitResponce polls netManager until the request finishes, then handles a failure or
		// parses the response for api. A success returns true two calls after the parse, through
		// LoadingEnd and End.
		switch (loadStep) {
		case LoadStep.GetData:
			// ロードアイコン表示
			loadPanel.ShowUp(0.1f);

			// 通信開始
			if (noConnectingMode == false) {
				switch (api) {

					case Quarotor.Common.Network.WWWDef.APIType.PvPChangeBattalionName:
						// 戦陣名変更
						break;
					case Quarotor.Common.Network.WWWDef.APIType.PvPOrganizationUnitMemberChangeList:
						// ヘルプポイント消費

						break;
					
					case Quarotor.Common.Network.WWWDef.APIType.OrganizationUnitInfo:
						// 隊員編成情報取得
						netManager.PostRequest<UODef.UnitSettingInfo>(api,WWWGetUnitSettingInfo());
						break;
					case Quarotor.Common.Network.WWWDef.APIType.PvPOrganizationUnitInfo:
						// 隊員編成情報取得
						netManager.PostRequest<UODef.UnitSettingInfo>(api, WWWGetPvPUnitSettingInfo());
						break;
					case Quarotor.Common.Network.WWWDef.APIType.PvPOrganizationUnitMemberDo:
						netManager.PostRequest<UODef.UnitMemberDo>(api,MakeWWWUnitMemberDoParam());
						break;
					case Quarotor.Common.Network.WWWDef.APIType.OrganizationUnitMemberDo:
						netManager.PostRequest<UODef.UnitMemberDo>(api,MakeWWWUnitMemberDoParam());
						break;
					case Quarotor.Common.Network.WWWDef.APIType.OrganizationUnitDisband:
						netManager.PostRequest<UODef.UnitDisband>(api,MakeWWWUnitDisband());
						break;
					case Quarotor.Common.Network.WWWDef.APIType.PvPOrganizationUnitDisband:
						netManager.PostRequest<UODef.UnitDisband>(api,MakeWWWPvPUnitDisband());
						break;
					case Quarotor.Common.Network.WWWDef.APIType.OrganizationCharaList:
						netManager.PostRequest<UODef.CharaList>(api,MakeWWWCharaList());
						break;

				}
			}

			// Advances even when noConnectingMode skipped the post, because WaitResponce then
			// reads bundled data instead.
			loadStep = LoadStep.WaitResponce;
			break;

			
		case LoadStep.WaitResponce:
			// 通信成功
			if (noConnectingMode == true) {
				switch (api) {

				case Quarotor.Common.Network.WWWDef.APIType.OrganizationUnitInfo:
					LoadBattalionData(string.Empty);
					MakeBattalionPanel();
					break;
				case Quarotor.Common.Network.WWWDef.APIType.PvPOrganizationUnitInfo:
					LoadPvPBattalionData(string.Empty);
					MakePvPBattalionPanel();
					break;
				case Quarotor.Common.Network.WWWDef.APIType.PvPOrganizationUnitMemberDo:
					
					break;
				case Quarotor.Common.Network.WWWDef.APIType.OrganizationUnitMemberDo:
					
					break;
				case Quarotor.Common.Network.WWWDef.APIType.OrganizationUnitDisband:
					
					break;
				case Quarotor.Common.Network.WWWDef.APIType.PvPOrganizationUnitDisband:

					break;
				case Quarotor.Common.Network.WWWDef.APIType.OrganizationCharaList:
					
					break;
					case Quarotor.Common.Network.WWWDef.APIType.PvPChangeBattalionName:
						// 戦陣名変更
						break;
					case Quarotor.Common.Network.WWWDef.APIType.PvPOrganizationUnitMemberChangeList:
						// ヘルプポイント消費
					
						break;
				}
				loadStep = LoadStep.LoadingEnd;
			}
			else if (netManager.WWWState == Quarotor.Common.Network.WWWDef.WWWState.Finish) {
				// On failure the loading panel closes, the buttons unlock and the view returns to
				// Organization without rebuilding any panels. For the two info APIs the dissolve
				// button is also disabled.
				if (netManager.Result != Quarotor.Common.Network.WWWDef.Result.Success) {
					loadPanel.Hide(0.1f);
					BtnLockManager.SetLockAll(false);
					switch (api) {
						case Quarotor.Common.Network.WWWDef.APIType.OrganizationUnitInfo:
							currentViewPhase = ViewPhase.Organization;
							ChangebtnDissolve(false);
							break;
						case Quarotor.Common.Network.WWWDef.APIType.PvPOrganizationUnitInfo:
							currentViewPhase = ViewPhase.Organization;
							ChangebtnDissolve(false);
							break;
						case Quarotor.Common.Network.WWWDef.APIType.PvPOrganizationUnitMemberDo:
							currentViewPhase = ViewPhase.Organization;
							//pvp先で情報なかったケース
							break;
						case Quarotor.Common.Network.WWWDef.APIType.OrganizationUnitMemberDo:
							currentViewPhase = ViewPhase.Organization;
							break;
						case Quarotor.Common.Network.WWWDef.APIType.OrganizationUnitDisband:
							currentViewPhase = ViewPhase.Organization;
							break;
						case Quarotor.Common.Network.WWWDef.APIType.PvPOrganizationUnitDisband:
							currentViewPhase = ViewPhase.Organization;
							break;
						case Quarotor.Common.Network.WWWDef.APIType.OrganizationCharaList:
							currentViewPhase = ViewPhase.Organization;
							break;
					}

					// Resetting the step lets the next attempt start from GetData, and returning
					// false keeps the caller from moving to SendFinish or PreLoadImageData.
					loadStep = LoadStep.GetData;
					return false;
				}
				switch (api) {
					case Quarotor.Common.Network.WWWDef.APIType.OrganizationUnitInfo:
						// A normal info success replaces unitJSONData and then places every member
						// into its slot.
						LoadBattalionData(netManager.GetReponsJSON());
						CreateBattalionUnits();
						break;
					case Quarotor.Common.Network.WWWDef.APIType.PvPOrganizationUnitInfo:
						LoadPvPBattalionData(netManager.GetReponsJSON());
						CreatePvPBattalionUnits();
						if (pvpUnitJSONData != null) {
							// Removes trailing spaces from the PvP name before it is stored and
							// shown.
							pvpUnitJSONData.unit.name = pvpUnitJSONData.unit.name.TrimEnd(new char[] { ' ' });
							txtPvPBattalionName.text = pvpUnitJSONData.unit.name;
						}
						break;
					case Quarotor.Common.Network.WWWDef.APIType.PvPOrganizationUnitMemberDo:
						// A PvP replacement response updates the total power and shows or removes
						// the caution popup.
						LoadPvPUpdateLimits(netManager.GetReponsJSON());
						break;
					case Quarotor.Common.Network.WWWDef.APIType.OrganizationUnitMemberDo:
						ReadCharaChange(netManager.GetReponsJSON());
						break;
					case Quarotor.Common.Network.WWWDef.APIType.OrganizationUnitDisband:
						ReadCharaChange(netManager.GetReponsJSON());
						break;
					case Quarotor.Common.Network.WWWDef.APIType.PvPOrganizationUnitDisband:
						ReadPVPDispersion(netManager.GetReponsJSON());
						// After a PvP disband, the caution check reads the check block of
						// pvpUnitJSONData from the last info load, not the disband response.
						CheckPvPOrganizationLimits();
						break;
					case Quarotor.Common.Network.WWWDef.APIType.OrganizationCharaList:
						LoadUnitListData(netManager.GetReponsJSON());
						break;
					case Quarotor.Common.Network.WWWDef.APIType.PvPChangeBattalionName:
						// 戦陣名変更
						break;
					case Quarotor.Common.Network.WWWDef.APIType.PvPOrganizationUnitMemberChangeList:
						// ヘルプポイント消費
						break;
				}
				loadStep = LoadStep.LoadingEnd;
			}
			break;
		case LoadStep.LoadingEnd:
			loadStep = LoadStep.End;
			break;
		case LoadStep.End:
			loadStep = LoadStep.GetData;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// JSONから戦陣編成用変数を初期化
	/// </summary>
	/// <param name="jsonStr">Json string.</param>
	private void LoadBattalionData(string jsonStr) {
		// Parses the info response, stores the total power and state, reveals tabs, locks all
		// buttons until PrepareData, and turns the tutorial on when tuto is positive.
		unitJSONData = new UnitOrganizationJSONData();
		if (noConnectingMode) {
			// The offline data maps each tab to a bundled file, and tab 3 loads the same file as
			// tab 0.
			switch (selectBattalionNo) {
				case 0:
					jsonStr = Resources.Load<TextAsset>("Data/JSON/unit_setting_info_1").text;
					break;
				case 1:
					jsonStr = Resources.Load<TextAsset>("Data/JSON/unit_setting_info_2").text;
					break;
				case 2:
					jsonStr = Resources.Load<TextAsset>("Data/JSON/unit_setting_info_3").text;
					break;
				case 3:
					jsonStr = Resources.Load<TextAsset>("Data/JSON/unit_setting_info_1").text;
					break;
			}
		}
		unitJSONData = JsonUtil.Deserialize<UnitOrganizationJSONData>(jsonStr);
		unitTotalPower = unitJSONData.unit.ptl;
		// Tabs are only activated here, never deactivated, so a later smaller act_num leaves the
		// earlier tabs visible.
		if (battalionNum != unitJSONData.unit.act_num) {
			battalionNum = unitJSONData.unit.act_num;
			for (int i = 1; i < battalionNum; i++) {
				listBtnTabUnit[i].CashGameObject.SetActive(true);
			}
		}
		// The PvP tab at index 4 is shown after every normal info load.
		listBtnTabUnit[4].CashGameObject.SetActive(true);
		battalionState = unitJSONData.unit.state;
		BtnLockManager.SetLockAll( true );
		if(unitJSONData.tuto > 0){
			isTutorial = true;
		}
	}
	
	/// <summary>
	/// JSONからPvP戦陣編成用変数を初期化
	/// </summary>
	/// <param name="jsonStr">Json string.</param>
	private void LoadPvPBattalionData( string jsonStr ){
		pvpUnitJSONData = new PvPUnitOrganizationJSONData();
		if (noConnectingMode) {
			jsonStr = Resources.Load<TextAsset>("Data/JSON/unit_setting_info_1").text;
		}
		pvpUnitJSONData = JsonUtil.Deserialize<PvPUnitOrganizationJSONData>(jsonStr);
		unitTotalPower = pvpUnitJSONData.unit.ptl;
		// Also overwrites battalionNum with the PvP act_num, so the next normal load compares its
		// act_num against this value.
		battalionNum = pvpUnitJSONData.unit.act_num;
		battalionState = pvpUnitJSONData.unit.state;
		if(pvpUnitJSONData.tuto > 0){
			isTutorial = true;
		}
		// In PvP mode this shows or removes the caution popup from the check block in this
		// response.
		CheckPvPOrganizationLimits();
	}

	private void LoadPvPUpdateLimits(string jsonStr) {
		DebugEx.Log("LoadPvPUpdateLimits Called()");
		// An ng_num above 0 shows msg in the caution popup; 0 or less removes any popup already
		// shown.
		PvPUnitCheckUpdate chkData = JsonUtil.Deserialize<PvPUnitCheckUpdate>(jsonStr);
		unitTotalPower = chkData.sl_unit_ptl.ptl;
		if (chkData.check.ng_num > 0) {
			CreateCautionMessagePopup(chkData.check.msg);	
		}else {
			DestroyCautionMessagePopup();
		}
	}

	private void ReadCharaChange(string jsonStr) {
		ResCharaChange responseData = JsonUtil.Deserialize<ResCharaChange>(jsonStr);
		// Only the total power is taken from this response. The grid is rebuilt locally by
		// ReplacementUnit or BattalionDissolve.
		unitTotalPower = responseData.unit_ptl.ptl;

	}

	private void ReadPVPDispersion(string jsonStr) {
		ResPVPDispersion responseData = JsonUtil.Deserialize<ResPVPDispersion>(jsonStr);
		// Only the total power is taken from the PvP disband response.
		unitTotalPower = responseData.sl_unit_ptl.ptl;
	}



	/// <summary>
	/// 戦陣用ユニットブロックにレスポンスデータのUnitInfoを代入して作成
	/// </summary>
	private void CreateBattalionUnits() {
		// Empties all slots first, then places each member at slot idx - 1. A member idx outside 1
		// to 6 makes the list indexer throw, and two members with the same idx leave the later one
		// in the slot.
		List<BattalionMember> unitInfos = unitJSONData.unit.member;
		for (int i = 0; i < BattalionUnits.Count; i++) {
			BattalionUnits[i].SetUnitData (null, IsPvPBattalionMode);
		}
		foreach (var unitInfo in unitInfos) {
			BattalionUnits[unitInfo.idx - 1].SetUnitData(unitInfo, IsPvPBattalionMode);
		}
	}
	/// <summary>
	/// PvP戦陣用ユニットブロックにレスポンスデータのUnitInfoを代入して作成
	/// </summary>
	private void CreatePvPBattalionUnits() {
		// Unlike the normal version, this does not reset every slot first; only the slots named by
		// a member's idx are set.
		List<BattalionMember> unitInfos = pvpUnitJSONData.unit.member;
		foreach (var unitInfo in unitInfos) {
			pvpBattalionUnits[unitInfo.idx - 1].SetUnitData(unitInfo, IsPvPBattalionMode);
		}
	}
	
	/// <summary>
	/// ユニット一覧データを読み込む処理
	/// </summary>
	/// <param name="jsonStr">Json string.</param>
	private void LoadUnitListData(string jsonStr) {
		if (noConnectingMode) {
			// ダミーデータの場合の処理（現在は固定調整済ダミーデータ）
		}
		else {
			// In offline mode unitListJSONData keeps its previous value.
			unitListJSONData = JsonUtil.Deserialize<UnitOrganizationJSONData>(jsonStr);
		}

	}
	/// <summary>
	/// 選択するタブに応じてパネルのレイアウトを表示非表示に切り替える
	/// </summary>
	private void SwitchPvPPanelLayout(bool isPvPTab) {
		// The PvP tab shows the name editor and hides the cost labels, their backgrounds and the
		// material info. The normal tab does the reverse.
		goSelectedUnitNameEdit.SetActive(isPvPTab);
		lblCostAmm.enabled = !isPvPTab;
		lblCostFuel.enabled  = !isPvPTab;
		imgCostAmm.enabled = !isPvPTab;
		imgCsotFuel.enabled = !isPvPTab;
		LabelCost.enabled = !isPvPTab;
		if (isPvPTab) {
			mainFunction.HideMaterialInfo();
		} else {
			mainFunction.DispMaterialInfo();
		}
	}
	/// <summary>
	/// キャラレンタル人数超過の場合の警告メッセージを表示
	/// </summary>
	public void CreateCautionMessagePopup(string responseMsg) {
		// Removes any earlier caution first, so this field holds at most one. The popup is
		// parented to the object found by the name Canvas rather than to this view's modal canvas,
		// and placed at a fixed local position.
		DestroyCautionMessagePopup();
		//戦陣レイアウト外側へ
		pvpCautionPopupObj = Instantiate(Resources.Load<GameObject>("Prefabs/RepairLineView/HoldUnitNumOver"));
		GameObject canvasRootObj = GameObject.Find("Canvas");
		pvpCautionPopupObj.transform.SetParent(canvasRootObj.transform);
		pvpCautionPopupObj.transform.localScale = Vector3.one;
		pvpCautionPopupObj.transform.localPosition = new Vector2(370.0f, 308.0f);		//編成画面に移動した場合は一時的に表示指せていたがクリップされる
		Text lblCautionText = pvpCautionPopupObj.transform.Find("str").GetComponent<Text>();
		lblCautionText.text = responseMsg;
	}
	/// <summary>
	/// 警告メッセージを終了
	/// </summary>
	private void DestroyCautionMessagePopup() {
		Destroy(pvpCautionPopupObj);
	}
	/// <summary>
	/// 編成画面生成時にステータスが異なる場合の警告メッセージを表示
	/// </summary>
	private void CheckPvPOrganizationLimits() {
		//チェック用レスポンスから取得するケースと、メインの編成レスポンスから取得するケース
		//チェック時は、表示されてる際には表示させてなく、なくなった時は消したい
		if (isPvPBattalionMode) {
			// Acts only in PvP mode and reads the check block of the last PvP info response. An
			// ng_num above 0 shows its msg; otherwise any existing popup is destroyed.
			if (pvpUnitJSONData.unit.check.ng_num > 0) {
				CreateCautionMessagePopup(pvpUnitJSONData.unit.check.msg);
			}else {
				Destroy(pvpCautionPopupObj);
			}
		}
	}
}
