/*
 * Runs a unit detail popup as a per-frame state machine. Update switches on currentViewPhase: it
 * first preloads images, then draws the details, then waits in an idle phase that polls the
 * buttons, and from there moves into child popups (equipment, promotion, remodeling, discharge,
 * purgation, item, marriage, stand) and server calls. Each server action runs UpdateLoadingPhase
 * over several frames, records the phase that started it in currentViewPhaseBackup, and applies
 * the result in SendFinish. selectedUnit is the shared state: responses and child popups replace
 * it, and ReloadUnitDetail redraws every label, slot and button from it. BtnLockManager locks the
 * detail buttons while a child popup or request is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Serialization;
using Quarotor.Debugs;

using Quarotor.Common;

/// <summary>
/// Init supplies selectedUnit. The preload phase reads it on the second Update after Start, so Init
/// has to run before then.
/// </summary>
public class UnitDetailPopup : BaseView {

	/// <summary>
	/// 強化エフェクトの待機時間
	/// </summary>
	public const float TIME_PROMOTION_EFF = 5.0f;
	private Quarotor.Common.Network.WWWDef.APIType api;


	UnitOrganizationBtnLockManager btnLockManager;
	/// <summary>
	/// Fetched from this GameObject on first access and then cached; every lock and unlock in the
	/// class goes through it.
	/// </summary>
	private UnitOrganizationBtnLockManager BtnLockManager
	{
		get
		{
			if( btnLockManager == null )
			{
				btnLockManager = GetComponent<UnitOrganizationBtnLockManager>();
			}

			return btnLockManager;
		}
	}


	Transform transPopupRoot;
	/// <summary>
	/// Resolved once by scene path and then cached. Every child popup is parented here, so the
	/// named object must exist when the first popup opens; otherwise reading .transform on the null
	/// Find result throws.
	/// </summary>
	private Transform TransPopupRoot
	{
		get
		{
			if( transPopupRoot == null )
			{
				transPopupRoot = GameObject.Find( "UnitOrganizationView/PopupCanvas" ).transform;
			}
			
			return transPopupRoot;
		}
	}

	public TotalPower GetUnitTotalPower { get { return unitTotalPower; } }
	public enum LoadAct { None, Load }
	/// <summary>
	/// Drives the switch in Update. SendFinish relies on the Do* value kept in
	/// currentViewPhaseBackup to decide how to apply a response.
	/// </summary>
	public enum ViewPhase
	{
		None = -1,
		PopupIn,				//ポップアップ開始
		PreLoadImageData,		//画像データの先行ロード
		PrepareData,			//ステータスデータの取得
		UnitDetailpopup,
		ViewEquipmentPopup,		//装備選択Popup表示開始
		ViewPromotionPopup,		//強化Popup表示開始
		ViewPromotionResultPopup,//強化結果Popup表示開始
		ViewRemodelingPopup,	//改修結果Popup表示開始
		GetDischargeInfoWait,	//解任情報待機
		ViewDischargeCheckPopup, //解任確認Popup表示
		ViewDischargeResultPopup, //解任結果Popup表示
		ViewPurgationPopup, //覚醒Popup表示
		ViewPurgationDonePopup,
		DoLock,
		DoDischarge,			//解任実施
		DoEquipment,			//装備選択実施
		DoReleaseEquipment,		//装備解除実施
		DoPromotion,			//強化選択実施
		DoPurgation,			//覚醒実施
		UseItemPopup,
		DoUseItem,
		MariagePopup,
		DoMariage,
		StandPopup,
		ViewPvPRemodelingPopup,  //改修結果Popup表示開始
		SendFinish,				//wwwから帰ってきたとき
		Finish,					//ポップアップ終了
		FinishWait,
	}
	/// <summary>
	/// Steps of UpdateLoadingPhase. One step runs per call, so a request needs at least four Update
	/// calls before it reports completion.
	/// </summary>
	private enum LoadStep
	{
		GetData,
		WaitResponce,
		LoadingEnd,
		End,
	}
	/// <summary>
	/// Set by Init. It chooses which total-power block of a response is used, and MakeWeaponGirl
	/// also switches the popup to production-screen display.
	/// </summary>
	public enum OpenMode
	{
		None = 0,
		DefaultBattalion = 1, //部隊再編成
		SelectedBattalion = 2,//選択した編成データの閲覧 
		UnitList = 3,// 所属艦船（人型兵器リスト）
		MakeWeaponGirl = 4, //出撃
	}

	/// <summary>
	/// Slot views in slot order: entry i is initialised as slot number i+1, and equipment data
	/// whose idx is n goes to entry n-1.
	/// </summary>
	[SerializeField]
	List<UnitDetailEquipObj> equipList = new List<UnitDetailEquipObj>();
	
	//--------------------------------------------------


	void OnDestroy()
	{
		// Asks Unity to free assets that are no longer referenced once this popup is gone,
		// including sprites loaded by path while it was shown.
		Resources.UnloadUnusedAssets();
	}

	//---------------------------------------------
	//-- Button

	[SerializeField]
	[Header("Button")]
	UGUIMenuButton btnLock;

	[SerializeField]
	UGUIMenuButton btnRemodeling;

	[SerializeField]
	UGUIMenuButton btnPromotion;

	[SerializeField]
	UGUIMenuButton btnMarriage;

	[SerializeField]
	UGUIMenuButton btnUseItem;

	[SerializeField]
	UGUIMenuButton btnDischarge;

	[SerializeField]
	UGUIMenuButton btnPurgation;

	[SerializeField]
	UGUIMenuButton btnPopupClose;

	[SerializeField]
	UGUIMenuButton btnStand;

	[SerializeField]
	RadioButtonObj btnTabPower;

	[SerializeField]
	RadioButtonObj btnTabStatus;

	//---------------------------------------------
	//-- Character

	[SerializeField]
	[Header("Character")]
	Text lblName;

	[SerializeField]
	Text lblLevel;

	[SerializeField]
	Image imgChara;

	[SerializeField]
	Image charaKind;

	[SerializeField]
	Image imgStatus;

	//ストライカー
	[SerializeField]
	Image imgStriker;

	[SpaceAttribute(10f)]
	[SerializeField]
	Text lblLove;

	[SerializeField]
	Text lblLoveInfo;

	[SerializeField]
	[Space(5f)]
	Image imgUnitClass;

	[Space(5f)]
	[SerializeField]
	HpBarCtrl expBar;
	
	[SerializeField]
	Text lblExp;

	[Space(5f)]
	[SerializeField]
	HpBarCtrl hpBar;

	[SerializeField]
	Text lblHP;

	[Space(10f)]
	[SerializeField]
	Text prmSkillNameVal;

	[SerializeField]
	Text prmSkillEffVal;
	
	[SerializeField]
	Text prmSkillHeader;

	
	//---------------------------------------------
	//--Status

	[SerializeField]
	[Header("Status")]
	StatusAreaPanel statusPanel;


	[SerializeField]
	Text lblCostFuel;
	
	[SerializeField]
	Text lblCostAmm;

	[SerializeField]
	GameObject goStatus;

	[SerializeField]
	GameObject goPower;

	[SerializeField]
	RaderChart raderChart;

	[Space(10f)]
	[SerializeField]
	Text lblSpUnitCaution;



	/// <summary>
	/// Replaced by equip, discharge, promotion and purgation responses and by the item and marriage
	/// modals; exposed through GetUnitTotalPower.
	/// </summary>
	TotalPower unitTotalPower;
	GameObject remodelingPopupObj;
	GameObject dischargeCheckPopupObj;
	GameObject dischargeResultPopupObj;
	GameObject equipmentPopupObj;
	GameObject promotionPopupObj;
	GameObject promotionResultPopupObj;
	GameObject purgationPopupObj;
	GameObject purgationDonePopupObj;

	public GameObject promotionEffectsPrefab;
	public GameObject promotionEffectsBtnPrefab;


	/// <summary>
	/// Reading returns the stored uid and resets it to -1, so only the first read after a discharge
	/// sees the uid and any later read gets -1.
	/// </summary>
	public int DischargeUid { get { int tmp = dischargeUid; dischargeUid = -1; return tmp; } set { dischargeUid = value; } }

	LoadingView loadView;
	bool isUseLoadingView;
	public TimeTrigger stepTimer;

	enum StatusAreaState
	{
	    Status, Power
	}


	OpenMode openMode;	//画面表示モード

	private enum ResourceLoadStep
	{
		GetData,
		WaitResponce,
		End,
	}

	private enum StepPhase
	{
		None,
		Start,
		Exec,
		Error,
		Finish,
	}
	private StepPhase step;

	ViewPhase currentViewPhase = ViewPhase.None;
	public ViewPhase CurrentViewPhase { get { return currentViewPhase; } }
	/// <summary>
	/// Holds the Do* phase whose request just completed, so SendFinish knows which response
	/// handling to run.
	/// </summary>
	ViewPhase currentViewPhaseBackup = ViewPhase.None;
	/// <summary>
	/// True when Init received MakeWeaponGirl. It hides the action and lock buttons and the
	/// affection area, and shows the caution label.
	/// </summary>
	bool isFromGirlsMake = false;

	bool isClose = false;
	/// <summary>
	/// Set in the FinishWait phase after the out animation ends; Init resets it to false.
	/// </summary>
	public bool IsClose { get { return isClose; } set { isClose = value; } }
	/// <summary>
	/// Set after a promotion, after a purgation, or after a remodel that consumed material units;
	/// within this class only Init clears it.
	/// </summary>
	bool isNeedReload = false;
	public bool IsNeedReload { get { return isNeedReload; } }

	int dischargeUid = -1;	//解任したUID
	Animator animator;
	/// <summary>
	/// Replaced wholesale by server responses and by child popups; each replacement gets idx
	/// restored from the previous object.
	/// </summary>
	BattalionMember selectedUnit;//再編成時に取得したキャラの情報
	public BattalionMember SelectedUnit { get { return selectedUnit; } }
	int selectedSlotIdx;
	int selectedEquipmentUid;

	EquippedUnit equippedUnitJSONData;
	BattalionUnit dischargeJSONData;
	LatestMaterials materialJSONData;
	PromotedUnit promotedUnitJSONData;
	PurgationUnit purgationUnitJSONData;
	Rank_Prm promotionRankData;
	PurgationInfo purgationInfoData;
	/// <summary>
	/// Collects the second member of equip responses; nothing in this class clears it, so it grows
	/// across equip actions.
	/// </summary>
	List<BattalionMember> equipRobbedUnitList = new List<BattalionMember>();
	public List<BattalionMember> EquipRobbedUnitList { get { return equipRobbedUnitList; } }
	bool isFirstBattalionLeader;
	/// <summary>
	/// When true, requests are not posted and responses are not parsed; it starts false.
	/// </summary>
	private bool noConnectingMode = false;

	GameObject debugBtn;
	/// <summary>
	/// Created from a prefab on first access and parented under CashTransform at a fixed local
	/// position.
	/// </summary>
	private GameObject DebugBtn
	{
		get
		{
			if( debugBtn == null )
			{
				debugBtn = Instantiate( Resources.Load<GameObject>( "Prefabs/UnitOrganizationView/Organization/Debug/debugBtn" ) ) as GameObject;
				debugBtn.transform.SetParent( CashTransform );
				debugBtn.transform.localPosition = new Vector3( -570f, 240f, 0f );
				debugBtn.transform.localScale = Vector3.one;
			}
			
			return debugBtn;
		}
	}

	//---------------------------------------------
	//--UnitDetailResourceManager

	UnitDetailResourceManager unitDetailResources;
	/// <summary>
	/// Cached component used for asset-bundle preloading. SetUnitDetail and PrepareData read
	/// UnitDetailResourceManager.Instance instead of it.
	/// </summary>
	public UnitDetailResourceManager UnitDetailResources
	{
		get
		{
			if( unitDetailResources == null )
			{
				unitDetailResources = GetComponent<UnitDetailResourceManager>();
			}

			return unitDetailResources;
		}
	}

	/// <summary>
	/// Step of UpdateResourceLoadingPhase. It is reset to GetData on completion so the preload can
	/// run again after promotion or purgation.
	/// </summary>
	ResourceLoadStep resourceLoadStep = ResourceLoadStep.GetData;
	LoadStep loadStep = LoadStep.GetData;


	/// <summary>
	/// Starts the state machine at PopupIn and wires the tab and stand buttons; the status tab is
	/// preselected and its panel shown.
	/// </summary>
	void Start()
	{
		UAEventSender.SendViewCallEvent( this.GetType().FullName );
		currentViewPhase = ViewPhase.PopupIn;
		
		animator = GetComponent<Animator>();
		stepTimer = new TimeTrigger();
		
		if( btnTabStatus != null )
		{
			btnTabStatus.onClick = OnClickTab;

			//デフォルトをステータスにする
			btnTabStatus.isSelect = true;
			btnTabStatus.IsUsed = true;
		}

		if( btnStand != null )
		{
			btnStand.onClick = OnClickStandDisp;
		}

		if( btnTabPower != null )
		{
			btnTabPower.onClick = OnClickTab;
		}

		SwitchStatusArea( StatusAreaState.Status );
	}


	/**
	* 表示切替
	*/
	private void OnClickTab( ClickableObj sender )
	{
		// TagNo is cast directly to StatusAreaState, so the tabs must carry 0 for Status and 1 for
		// Power.
		SwitchStatusArea( (StatusAreaState)( sender as RadioButtonObj ).TagNo );
	}

	/**
	* Stand
	*/
	private void OnClickStandDisp( ClickableObj sender )
	{
		(sender as UGUIMenuButton).Prepare();
		OpenStandPopup();

		// The stand popup uses SetLockAll rather than SetLock, and ClosePopup undoes it with
		// SetLockAll(false).
		BtnLockManager.SetLockAll( true );
	}

	/**
	* UnitDetailPopup初期化
	*/
	public void Init( BattalionMember selUnit, bool isLeader, OpenMode mode )
	{
		// Can be called again to reuse the popup: it also clears the discharge uid, the close flag
		// and the reload flag.
		openMode = mode;
		if( mode == OpenMode.MakeWeaponGirl ) isFromGirlsMake = true;
		this.selectedUnit = selUnit;
		this.isFirstBattalionLeader = isLeader;
		
		DischargeUid = -1;
		IsClose = false;
		isNeedReload = false;
	}

	
	//---------------------------------------------
	//-- Button

	/**
	* ボタンの表示設定を変更
	*/
	private void changeBtnSet()
	{
		// Outside the production screen every action button is activated and then narrowed.
		// Unmodifiable unit ids, sortie or repair states and material units disable use-item,
		// marriage, remodel and promotion. A button is disabled by pairing IsEnable = false with
		// IsUsed = true.
		if( !isFromGirlsMake )
		{
			//部隊画面
			btnRemodeling.CashGameObject.SetActive( true );
			btnPromotion.CashGameObject.SetActive( true );
			btnDischarge.CashGameObject.SetActive( true );
			btnUseItem.CashGameObject.SetActive( true );
			btnMarriage.CashGameObject.SetActive( true );
			btnUseItem.onClick = OnClickUseItem;
			btnMarriage.onClick = OnClickMarriage;

			// isCid marks a cid listed in UODef.UnmodifiableUnitID; below it also blocks discharge
			// and purgation.
			bool isCid = false;
			
			for( int i = 0; i < UODef.UnmodifiableUnitID.Length; i++ )
			{
				if( selectedUnit.cid == UODef.UnmodifiableUnitID[i] )
				{
					isCid = true;
	
					btnUseItem.IsEnable = false;
					btnUseItem.IsUsed = true;
					btnMarriage.IsEnable = false;
					btnMarriage.IsUsed = true;
					btnRemodeling.IsEnable = false;
					btnRemodeling.IsUsed = true;
					btnPromotion.IsEnable = false;
					btnPromotion.IsUsed = true;
					break;
				}
			}

			//指輪所有時の結婚ボタン仕様変更対応
			if( selectedUnit.rank >= 2 )
			{
				// Rank 2 or higher swaps promotion for marriage. For example, rank 2 shows
				// marriage and hides promotion, while rank 1 does the reverse.
				btnMarriage.CashGameObject.SetActive( true );
				btnPromotion.CashGameObject.SetActive( false );
			}

			else
			{
				btnMarriage.CashGameObject.SetActive( false );
				btnPromotion.CashGameObject.SetActive( true );
			}




			switch( selectedUnit.state )
			{
			case 6:		case 7://出撃中 / 修復中
				btnUseItem.IsEnable = false;
				btnUseItem.IsUsed = true;
				btnMarriage.IsEnable = false;
				btnMarriage.IsUsed = true;
				btnRemodeling.IsEnable = false;
				btnRemodeling.IsUsed = true;
				btnPromotion.IsEnable = false;
				btnPromotion.IsUsed = true;
				break;
			default:
				// A unit usable as remodeling material, identified by its img value, gets the same
				// restrictions as a unit on sortie or under repair.
				if( UODef.IsRemodelingMaterialUnit( selectedUnit.img ) )
				{
					
					btnUseItem.IsEnable = false;
					btnUseItem.IsUsed = true;
					btnMarriage.IsEnable = false;
					btnMarriage.IsUsed = true;
					btnRemodeling.IsEnable = false;
					btnRemodeling.IsUsed = true;
					btnPromotion.IsEnable = false;
					btnPromotion.IsUsed = true;
					
				}
				break;
			}

			// An mrg value of 1 keeps the marriage button disabled.
			if( SelectedUnit.mrg == 1 )
			{
				btnMarriage.IsEnable = false;
				btnMarriage.IsUsed = true;
			}

			//隊長、出撃中、修復中はロックしているから解任できない.
			if( isCid || isFirstBattalionLeader
				|| selectedUnit.state == 7 || selectedUnit.state == 6
				|| selectedUnit.prt == 1 )
			{
				// Discharge is blocked for unmodifiable ids, the first battalion leader, states 6
				// and 7, and units with prt 1, the value the lock button toggles.
				btnDischarge.IsEnable = false;
				btnDischarge.IsUsed = true;
			}
			else if( !isCid && !isFirstBattalionLeader
				   && selectedUnit.state != 7 && selectedUnit.state != 6
				   && selectedUnit.prt != 1 )
			{
				btnDischarge.IsEnable = true;
				btnDischarge.IsUsed = false;
			}

			// Viewing a selected battalion never allows discharge, whatever the checks above
			// decided.
			if( openMode == OpenMode.SelectedBattalion )
			{
				btnDischarge.IsEnable = false;
				btnDischarge.IsUsed = true;
			}

			//覚醒
			if( selectedUnit.mg_f == 2 )
			{
				// mg_f 2 shows the purgation button, which is disabled for unmodifiable ids,
				// states 6 and 7 and mrg 1. Other mg_f values leave its active state unchanged.
				btnPurgation.gameObject.SetActive( true );
				if(isCid || SelectedUnit.state == 7 || SelectedUnit.state == 6 ||SelectedUnit.mrg == 1)
				{
					btnPurgation.IsEnable = false;
					btnPurgation.IsUsed = true;
				}
			}

			//制作画面表示の注意書き
			lblSpUnitCaution.enabled = false;
		}
		else
		{
			// From the production screen every action button is hidden and only the caution label
			// is shown.
			btnRemodeling.CashGameObject.SetActive( false );
			btnPromotion.CashGameObject.SetActive( false );
			btnDischarge.CashGameObject.SetActive( false );
			btnPurgation.CashGameObject.SetActive( false );
			btnUseItem.CashGameObject.SetActive( false );
			btnMarriage.CashGameObject.SetActive( false );

			//制作画面表示の注意書き
			lblSpUnitCaution.enabled = true;
		}
	}
	 
	private void changeEquipBtnSet()
	{
		//開発部からこない場合
		if( !isFromGirlsMake )
		{
			// Same UnmodifiableUnitID test as changeBtnSet; a match hides the equipment buttons of
			// every slot.
			bool isSmallHuman = false;
			for( int i = 0; i < UODef.UnmodifiableUnitID.Length; i++ )
			{
				if( selectedUnit.cid == UODef.UnmodifiableUnitID[i] )
				{
					isSmallHuman = true;
				}
			}
			if( isSmallHuman )
			{
				SetEquipBtnInactiveAll();
			}
		}
		else
		{
			SetEquipBtnInactiveAll();
		}
	}
	

	private void SetEquipBtnInactiveAll()
	{
		foreach( var v in equipList )
		{
			// Hides each slot's list button and, if it is shown, its release button, both found by
			// child name; a missing name makes FindChild return null and the chained call throws.
			v.transform.FindChild( "ListBtn" ).gameObject.SetActive( false );
			if( v.transform.FindChild( "btRelease" ).gameObject.activeSelf ) v.transform.FindChild( "btRelease" ).gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// Slot types parsed from equip_slot; only the first seven values are stored, and equipList
	/// entries read them by position.
	/// </summary>
	int[] slotType = new int[7];


	/// <summary>
	/// Runs one phase step per frame. Opening goes PopupIn, then PreLoadImageData (repeated until
	/// the preload finishes), then PrepareData (draws the details and plays the voice once), then
	/// UnitDetailpopup, which waits for input.
	/// </summary>
	private void Update()
	{
		switch( currentViewPhase )
		{
		case ViewPhase.None:
			break;
		case ViewPhase.PopupIn:
			currentViewPhase = ViewPhase.PreLoadImageData;
			break;
		case ViewPhase.PreLoadImageData:
			if( UpdateResourceLoadingPhase() )
			{
				currentViewPhase = ViewPhase.PrepareData;
			}
			break;
		case ViewPhase.PrepareData:
			// Hides the circle that UpdateResourceLoadingPhase showed, before drawing.
			HideLoadCircle();
			ReloadUnitDetail();

			soundManager.PlayVoice( UnitDetailResourceManager.Instance.GetUnitVoice() );
			
			currentViewPhase = ViewPhase.UnitDetailpopup;
			break;
		case ViewPhase.UnitDetailpopup:

			BtnLockManager.CheckIsBlink();

			//装備に関わるボタン
			foreach( var v in equipList )
			{
				// Release is checked first. It records the slot and equipment uid 0, which
				// DoReleaseEquipment sends through the same equip API used for equipping.
				if( v.btnRelease.ClickAction() )	//装備の解除;
				{ 
					selectedSlotIdx= v.GetComponent<UnitDetailEquipObj>().SlotIdx;
					selectedEquipmentUid = 0;
					currentViewPhase = ViewPhase.DoReleaseEquipment;
					return;
				}

				//解除ボタンがポインターしていないときは装備一覧ボタンを表示する
				bool waku = true;
				// While the pointer is over a visible release button, the select button is reset
				// with Prepare and its click is ignored, so a release press does not also open the
				// equipment list.
				if( v.btnRelease.gameObject.activeSelf && v.btnRelease.IsPointerIn() )
				{
					if( v.btnSelect.gameObject.activeSelf ) v.btnSelect.Prepare();
					waku = false;
				}
				if( waku && v.btnSelect.ClickAction() )
				{
					OpenEquipmentPopup( v );//装備の一覧を表示
					return;
				}
			}

			// Buttons are checked in a fixed order and the first click returns, so at most one
			// action starts per frame. Use-item, marriage and stand react through onClick
			// callbacks instead.
			if( btnPopupClose.ClickAction() )//閉じる
			{ 
				currentViewPhase = ViewPhase.Finish;
				return;
			}

			if( btnLock.ClickAction() )//ロック
			{
				currentViewPhase = ViewPhase.DoLock;
				
				return;
			}

			if( btnPromotion.ClickAction() )//強化
			{
				OpenPromotionPopup();
				return;
			}

			if( btnRemodeling.ClickAction() )//改修
			{
				OpenRemodelingPopup();
				return;
			}

			if( btnDischarge.ClickAction() )//解任
			{
				currentViewPhase = ViewPhase.GetDischargeInfoWait;
				return;
			}

			if( btnPurgation.ClickAction() )//覚醒
			{
				OpenPurgationPopup();
				return;
			}

			break;

		case ViewPhase.ViewEquipmentPopup:
			// Child popups are polled each frame until they report IsClose; their Select result
			// decides the next phase.
			if( equipmentPopupObj.GetComponent<EquipmentPopup>().IsClose )
			{
				CloseEquipmentPopup( equipmentPopupObj.GetComponent<EquipmentPopup>().Select );
			}
			break;
		case ViewPhase.ViewPromotionPopup:
			if( promotionPopupObj.GetComponent<PromotionPopup>().IsClose )
			{
				ClosePromotionPopup( promotionPopupObj.GetComponent<PromotionPopup>().Select );
			}
			break;
		case ViewPhase.ViewPromotionResultPopup:
			if( promotionResultPopupObj.GetComponent<PromotionResultPopup>().IsClose )
			{
				ClosePromotionResultPopup();
				return;
			}
			break;
		case ViewPhase.ViewPvPRemodelingPopup:
			if( remodelingPopupObj.GetComponent<RemodelingPopup>().IsClose )
			{
				CloseRemodelingPopup( remodelingPopupObj.GetComponent<RemodelingPopup>().Select );
				return;
			}
			break;
		case ViewPhase.GetDischargeInfoWait:
			// Discharge first fetches discharge info. The check popup opens only after that
			// request succeeds; on failure UpdateLoadingPhase itself returns the phase to
			// UnitDetailpopup.
			if( UpdateLoadingPhase( WWWDef.APIType.OrganizationCharaDischargeOne ) )
			{
				HideLoadCircle();
				OpenDischargeCheckPopup();
			}
			break;
		case ViewPhase.ViewDischargeCheckPopup:
			if( dischargeCheckPopupObj != null && dischargeCheckPopupObj.GetComponent<DischargeCheckPopup>().IsClose )
			{
				CloseDischargeCheckPopup( dischargeCheckPopupObj.GetComponent<DischargeCheckPopup>().Select );
			}
			break;
		case ViewPhase.ViewDischargeResultPopup:
			if( dischargeResultPopupObj != null && dischargeResultPopupObj.GetComponent<DischargeResultPopup>().IsClose )
			{
				CloseDischargeResultPopup( dischargeResultPopupObj.GetComponent<DischargeResultPopup>().Select );
			}
			break;
		case ViewPhase.ViewPurgationPopup:
			if( purgationPopupObj.GetComponent<PurgationPopup>().IsClose )
			{
				ClosePurgationPopup( purgationPopupObj.GetComponent<PurgationPopup>().Select );
			}
			break;
		case ViewPhase.ViewPurgationDonePopup:
			if( purgationDonePopupObj.GetComponent<PurgationDonePopup>().IsClose )
			{
				ClosePurgationDonePopup();
				return;
			}
			break;
		case ViewPhase.UseItemPopup:
			break;
		case ViewPhase.DoLock:
			// Each Do* phase calls UpdateLoadingPhase until it reports done, then records itself
			// in currentViewPhaseBackup so SendFinish can apply the matching result.
			if( UpdateLoadingPhase( WWWDef.APIType.OrganizationCharaProtect ) )
			{
				currentViewPhaseBackup = currentViewPhase;
				currentViewPhase = ViewPhase.SendFinish;//SendFinishに行った後currentViewPhaseBackupで処理分岐
			}
			break;
		case ViewPhase.DoPromotion:
			if( UpdateLoadingPhase( WWWDef.APIType.OrganizationCharaRankupDo ) )
			{
				currentViewPhaseBackup = currentViewPhase;
				currentViewPhase = ViewPhase.SendFinish;
			}
			break;
		case ViewPhase.DoDischarge:
			if( UpdateLoadingPhase( WWWDef.APIType.OrganizationCharaDischargeDo ) )
			{
				currentViewPhaseBackup = currentViewPhase;
				currentViewPhase = ViewPhase.SendFinish;
			}
			break;
		// Release and equip share OrganizationCharaEquipDo; the two requests differ only in
		// selectedEquipmentUid, which is 0 for a release.
		case ViewPhase.DoReleaseEquipment:
			if( UpdateLoadingPhase( WWWDef.APIType.OrganizationCharaEquipDo ) )
			{
				currentViewPhaseBackup = currentViewPhase;
				currentViewPhase = ViewPhase.SendFinish;
			}
			break;
		case ViewPhase.DoEquipment:
			if( UpdateLoadingPhase( WWWDef.APIType.OrganizationCharaEquipDo ) )
			{
				currentViewPhaseBackup = currentViewPhase;
				currentViewPhase = ViewPhase.SendFinish;
			}
			break;
		case ViewPhase.DoPurgation:
			if( UpdateLoadingPhase( WWWDef.APIType.OrganizationCharaPurgationDo ) )
			{
				currentViewPhaseBackup = currentViewPhase;
				currentViewPhase = ViewPhase.SendFinish;
			}
			break;
		case ViewPhase.SendFinish:
            // A failed request has already reset the phase inside UpdateLoadingPhase, so this
            // phase is reached after a completed request.
            HideLoadCircle();
			if( netManager.Result == Quarotor.Common.Network.WWWDef.Result.Success )
			{
				//各処理前に実施したボタンの押下へ戻る
				switch( currentViewPhaseBackup )
				{
				case ViewPhase.DoLock:
					// The lock toggles locally after the server call. prt 0 becomes 1, and 1 or
					// any other value becomes 0. The buttons are then refreshed because prt also
					// gates discharge.
					if( selectedUnit.prt == 0 )
					{
						selectedUnit.prt = 1;
					}
					else
					{
						selectedUnit.prt = 0;
					}

					changeBtnSet();
					changeEquipBtnSet();
					ChangeLockBtn( selectedUnit.prt );
					currentViewPhase = ViewPhase.UnitDetailpopup;
					break;
				case ViewPhase.DoDischarge:
					// Stores the discharged uid so the owner can read it once through
					// DischargeUid, then shows the result popup.
					DischargeUid = selectedUnit.uid;
					OpenDischargeResultPopup();
					break;
				case ViewPhase.DoEquipment:
				case ViewPhase.DoReleaseEquipment:
					// The response has already replaced selectedUnit in UpdateLoadingPhase, so
					// unlock and redraw from it.
					BtnLockManager.SetLock( false );
					ReloadUnitDetail();
					currentViewPhase = ViewPhase.UnitDetailpopup;
					break;
				case ViewPhase.DoPromotion:
					// Player stocks are strings: each is parsed, reduced by the rank cost and
					// written back. For example, fuel "500" with ful 120 becomes "380"; a value
					// that fails to parse counts as 0.
					int tmpInt = 0;
					if( !int.TryParse( mainFunction.PlayerFuel, out tmpInt ) ) { tmpInt = 0; }
					mainFunction.PlayerFuel = ( tmpInt - promotionRankData.ful ).ToString();
					if( !int.TryParse( mainFunction.PlayerAmmo, out tmpInt ) ) { tmpInt = 0; }
					mainFunction.PlayerAmmo = ( tmpInt - promotionRankData.amm ).ToString();
					if( !int.TryParse( mainFunction.PlayerSteel, out tmpInt ) ) { tmpInt = 0; }
					mainFunction.PlayerSteel = ( tmpInt - promotionRankData.stl ).ToString();
					OpenPromotionResultPopup();
					currentViewPhase = ViewPhase.ViewPromotionResultPopup;
					break;
				case ViewPhase.DoPurgation:
					// Uses the stock and requirement that PurgationPopup supplied before the call;
					// for example, fuel 1000 with a need of 300 leaves 700.
					Materials curMat = purgationInfoData.mat;
					Materials nedMat = purgationInfoData.need_mat;

					mainFunction.PlayerFuel = ( curMat.fuel - nedMat.fuel ).ToString();
					mainFunction.PlayerAmmo = ( curMat.amm - nedMat.amm ).ToString();
					mainFunction.PlayerSteel = ( curMat.steel - nedMat.steel ).ToString();
					OpenPurgationDonePopup();
					currentViewPhase = ViewPhase.ViewPurgationDonePopup;
					break;
				default:    
					break;
				}
			}
			else
			{   //失敗した場合はキャラクター詳細続行
				BtnLockManager.SetLock( false );
			}
			break;
		case ViewPhase.Finish:
			// Starts the out animation. The phase stays Finish until
			// AnimationEnd_UnitDetailPopupOut sets FinishWait.
			animator.Play( "UnitDetailPopupOut" );
			break;
		case ViewPhase.FinishWait:
			// Signals the owner through IsClose; the popup stays in this phase from now on.
			IsClose = true;
			break;
		default:
			break;
		}
	}
	
	
	/// <summary>
	/// Use-item and marriage open through button callbacks set in changeBtnSet rather than through
	/// polling in UnitDetailpopup.
	/// </summary>
	private void OnClickUseItem( ClickableObj sender )
	{
		(sender as UGUIMenuButton).Prepare();
		OpenItemList();
	}

	private void OnClickMarriage( ClickableObj sender )
	{
		(sender as UGUIMenuButton).Prepare();
		OpenMariagePopup();
	}


	/**
	* 装備一覧リストの設定
	*/
	private void SetEquipList()
	{
		//スロット
		string[] s = selectedUnit.equip_slot.Split( ',' );
		// equip_slot is a comma list: "1,2,0" gives slotType[0]=1, [1]=2 and [2]=0. int.Parse
		// throws on a non-number, and values past the seventh are skipped.
		int no = 0;
		foreach( var equipSlot in s )
		{
			if( no < slotType.Length )
			{
				slotType[no] = int.Parse( equipSlot );
			}
			no++;
		}
		
		//スロットの情報を持たせる
		int cnt = 0;
		// Each slot view is initialised with its 1-based slot number, its slot type and kind-1
		// before any equipment data is placed.
		foreach( var v in equipList )
		{
			v.Init( cnt + 1, slotType[cnt] , ( selectedUnit.kind - 1 ) );
			cnt++;
		}

		//人型兵器装備
		foreach( var v in selectedUnit.equip_arms )
		{
			// idx is 1-based; 0 means the item is not in a slot, so it is skipped.
			if( v.idx > 0 ) equipList[v.idx - 1].SetEquipData( v );
		}
		
		//乙型艦船詳細装備(空母の時の艦船詳細装備を表示)
		if( selectedUnit.kind - 1 == 0 && selectedUnit.equip_vhc.Count > 0 )
		{
			//データのタイプを変えないと表示しない(BattalionUnit_Equip_Arms)
			BattalionUnit_Equip_Arms work = new BattalionUnit_Equip_Arms();
			work.uid = selectedUnit.equip_vhc[0].uid;
			work.vid = selectedUnit.equip_vhc[0].vid;
			work.name = selectedUnit.equip_vhc[0].name;
			work.kind = selectedUnit.equip_vhc[0].kind;
			work.cls = selectedUnit.equip_vhc[0].cls;
			work.cost_fuel = selectedUnit.equip_vhc[0].cost_fuel;
			work.move = selectedUnit.equip_vhc[0].move;
			work.add_def = selectedUnit.equip_vhc[0].add_def;
			work.add_avo = selectedUnit.equip_vhc[0].add_avo;
			work.add_exh_amn = selectedUnit.equip_vhc[0].add_exh_amn;
			work.add_slot = selectedUnit.equip_vhc[0].add_slot;
			work.eq_flg = selectedUnit.equip_vhc[0].eq_flg;
			work.eq_uid = selectedUnit.equip_vhc[0].eq_uid;
			//装備一覧の空母詳細装備用スロット
			equipList[3].SetEquipData( work );
		}

		//陸上装備
		if( selectedUnit.kind - 1 == 1 )
		{
			// When kind-1 is 1, every equip_arm entry is copied field by field and placed at its
			// 1-based idx.
			foreach( var v in selectedUnit.equip_arm )
			{
				BattalionUnit_Equip_Arms work = new BattalionUnit_Equip_Arms();
				work.uid = v.uid;
				work.aid = v.aid;
				work.name = v.name;
				work.cost_fuel = v.cost_fuel;
				work.add_def = v.add_def;
				work.add_avo = v.add_avo;
				work.eff_kind = v.eff_kind;
				work.eff_val1 = v.eff_val1;
				work.eff_val2 = v.eff_val2;
				work.eff_val3 = v.eff_val3;
				work.vanish = v.vanish;
				work.rpa_stl = v.rpa_stl;
				work.eq_flg = v.eq_flg;
				work.eq_uid = v.eq_uid;
				work.info = v.info;
				work.idx = v.idx;
				equipList[work.idx - 1].SetEquipData( work );
			}
		}
		
		//装備品装備
		foreach( var v in selectedUnit.equip_itm )
		{
			// An item with idx above 0 also reactivates its slot view before its data is set; the
			// item id goes into aid.
			if( v.idx > 0 )
			{
				//装備一覧のslot用にデータを加工
				BattalionUnit_Equip_Arms work = new BattalionUnit_Equip_Arms();
				work.uid = v.uid;
				work.aid = v.iid;
				work.name = v.name;
				work.img = v.img;
				work.kind = v.kind;
				work.eff_val1 = v.eff_val1;
				work.eff_val2 = v.eff_val2;
				work.eff_val3 = v.eff_val3;
				work.idx = v.idx;
				work.info = v.info;
				equipList[v.idx - 1].CashGameObject.SetActive( true );
				equipList[v.idx - 1].SetEquipData( work );
			}
		}
	}

	/**
	* ユニット詳細に必要な情報をセット
	*/
	public void SetUnitDetail()
	{
        //ストライカー
        if( imgStriker != null ) imgStriker.enabled = selectedUnit.striker == 0 ? false : true;

		//画像
		imgChara.sprite = UnitDetailResourceManager.Instance.GetCharaCard( SelectedUnit );
        imgChara.enabled = true;

        // Status and class icons are loaded by path; a path that yields no sprite hides the Image.
        imgStatus.sprite = Resources.Load<Sprite>( UnitDef.GetUnitStateIconPath( SelectedUnit.state ) );
        imgStatus.enabled = imgStatus.sprite == null ? false : true;

		lblName.text = selectedUnit.nickname;
		lblLevel.text = string.Format( "Lv.{0}", selectedUnit.lv );

		//ステータス
		statusPanel.SetStatus( selectedUnit );

		//強化書きかえ「共通」
		lblCostFuel.text = selectedUnit.cost_fel.ToString();
		lblCostAmm.text = selectedUnit.cost_amn.ToString();
		
		// Remaining exp is clamped at 0; for example, exp 1200 with exp_max 1000 shows 0. At max
		// level a dash replaces the count.
		int remainExp = selectedUnit.exp_max - selectedUnit.exp;
		if( remainExp < 0 ) remainExp = 0;
		lblExp.text = "次のLvまで " + remainExp.ToString();//次のLvまで
		if( selectedUnit.lv >= UnitDef.GetMaxLv( selectedUnit ) )
		{
			lblExp.text = "次のLvまで -";
		}
		lblHP.text = selectedUnit.hp + "/" + selectedUnit.hp_max;
		
		//好感度
		if( selectedUnit.afct != null )
		{
			lblLove.text = selectedUnit.afct.now.ToString();
			lblLoveInfo.text = selectedUnit.afct.eff;
		}
		
		// Marriage icon: kind 1 uses the garrison sprite and every other kind the weapon sprite.
		// When mrg is not 1, charaKind is left as it was.
		if( SelectedUnit.mrg == 1 )//結婚
		{
			string atlas = "Images/UnitOrganizationView/UnitDetailPopup/chara_info_ui";
			string sprite = SelectedUnit.kind == 1 ? "IconMarriageGarrison" : "IconMarriageWeapon";
			
			charaKind.sprite = CommonDef.LoadMultiple( atlas, sprite );
			charaKind.enabled = true;
		}

		//兵科
		if( CommonDef.IsNullOrEmpty<Skill_Prm>( selectedUnit.skill ) == false )
		{
			// The header depends on kind-1 read as UnitKind, and any other value keeps the
			// previous header text. The name and info always come from the first skill.
			switch( (UnitDef.UnitKind)( selectedUnit.kind - 1 ) )
			{
			case UnitDef.UnitKind.Garrison:
				prmSkillHeader.text = "職種：";
				break;
			case UnitDef.UnitKind.Weapon:
				prmSkillHeader.text = "合成：";
				break;
			}
			prmSkillNameVal.text = selectedUnit.skill[0].title;
			prmSkillEffVal.text = selectedUnit.skill[0].info;
		}

		//ユニットの種類
		SetUnitClassIcon( selectedUnit.cls );

		//ゲージ
		expBar.setHp( selectedUnit.exp, selectedUnit.exp_max, true );
		hpBar.setHp( selectedUnit.hp, selectedUnit.hp_max );

		//Chart
		//ポテンシャル設定
		int[] tempParam = ConvertUtil.CsvToArrayInt( selectedUnit.ptl.ch_rate );
		// Potential rates and values arrive as CSV strings; both are converted to int arrays and
		// passed to the chart before CreateChart builds it.
		raderChart.SetParams( tempParam );
		
		tempParam = ConvertUtil.CsvToArrayInt( SelectedUnit.ptl.ch_val );
		raderChart.SetDispStatus( tempParam );
		
		raderChart.CreateChart();
		raderChart.SetDispPower( SelectedUnit.ptl.total );

		//戦力数値をタブのラベルにセット
		btnTabPower.Label.text = string.Format( "戦力[{0}]", SelectedUnit.ptl.total );

		//制作画面の場合は好感度を表示しない
		if( isFromGirlsMake )
		{
			// The production view hides the affection area, found by path, and fills the caution
			// text with the unit's level.
			transform.FindChild( "popup/CharacterInfo/LoveArea" ).gameObject.SetActive( false );
			lblSpUnitCaution.text = "※パラメータは、Lv." + selectedUnit.lv + "、昇級2回、初期装備の場合のパラメータです。\n※製造される武器娘は確率で決定します。この武器娘が必ず製造されるわけではありません。\n※初期レベルは1からとなります。";
		}

	}
	
	/**
	* ユニットの種類アイコンを表示
	*/
	private void SetUnitClassIcon( int cls )
	{
		imgUnitClass.sprite = Resources.Load<Sprite>( UnitDef.GetUnitClassIcon((UnitDef.UnitClass)cls ));
		imgUnitClass.enabled = imgUnitClass.sprite == null ? false : true;

	}
	
	/**
	* 表示するデータを切り替える
	*/
	private void SwitchStatusArea( StatusAreaState state )
	{
		switch( state )
		{
		case StatusAreaState.Status:
			goStatus.SetActive( true );
			goPower.SetActive( false );
			break;
		case StatusAreaState.Power:
			goStatus.SetActive( false );
			goPower.SetActive( true );
			break;
		default:
			break;
		}
	}

	/**
    * ロック制御
    */
	private void ChangeLockBtn( int rock )
	{
		//開発部からの場合は非表示
		if( !isFromGirlsMake )
		{
			//ロックの画像のスプライトのファイル名.
			string spriteFileName = string.Empty;
			// Only prt 0 and 1 map to a sprite; the same sprite goes to the button and to its
			// imgOverlay child.
			switch( rock )
			{
			case 0:
				spriteFileName = "Images/UnitOrganizationView/UnitDetailPopup/rock_off";
				break;
			case 1:
				spriteFileName = "Images/UnitOrganizationView/UnitDetailPopup/rock_on";
				break;
			default:
				break;
			}

			btnLock.GetComponent<Image>().sprite = Resources.Load<Sprite>( spriteFileName );
			btnLock.transform.FindChild( "imgOverlay" ).gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>( spriteFileName );
		}
		else
		{
			btnLock.gameObject.SetActive( false );
		}
	}

	private void ShowLoadCircle()
	{
		loadPanel.ShowUp( 0f );
	}

	private void HideLoadCircle()
	{
		loadPanel.Hide( 0f );
	}

	public void AnimationEnd_UnitDetailPopupOut()
	{
		// Sets FinishWait when called at the end of the out animation. In MakeWeaponGirl mode it
		// also tells the InvestigationView on the main camera to close its detail popup.
		currentViewPhase = ViewPhase.FinishWait;

		switch( openMode )
		{
		case OpenMode.MakeWeaponGirl:
			Camera.main.GetComponent<InvestigationView>().CloseCharaDetailPopup();
			break;
		default:
			break;
		}
	}

	
	#region Remodeling
	public void OpenRemodelingPopup()
	{
		BtnLockManager.SetLock( true );
		CreateRemodelingPopup();	//改修画面作成
		// Update polls this phase until the remodeling popup closes.
		currentViewPhase = ViewPhase.ViewPvPRemodelingPopup;
	}

	public void CloseRemodelingPopup( UODef.SelectedPopUpBtn sel )
	{
        // Remodeling hands back a new unit object; idx is kept from the old one and reapplied.
        int tmpIdx = selectedUnit.idx;//確保しておく

        selectedUnit = remodelingPopupObj.GetComponent<RemodelingPopup>().RemodelingUnit;//改修時に変更したステータスをコピー
        selectedUnit.idx = tmpIdx;

		//改修で素体の右画面パネルも変わったので、一覧画面も書き直しするか否か
		isNeedReload = remodelingPopupObj.GetComponent<RemodelingPopup>().MaterialUnitUid.Count > 0 ? true : false;

		// The reload flag set just above is true when at least one material uid was consumed: two
		// uids give true, none give false, overwriting any earlier true.
		Destroy( remodelingPopupObj );
		// The remodel result comes from the popup's unit, so no request is made from this class.
		ReloadUnitDetail();
		BtnLockManager.SetLock( false );
		currentViewPhase = ViewPhase.UnitDetailpopup;
	}

	public void CreateRemodelingPopup()
	{
		// Each Create method follows the same pattern: instantiate the prefab, parent it under
		// TransPopupRoot with unit scale, initialise it with the current unit and activate it.
		var data = Instantiate( Resources.Load<RemodelingPopup>( "Prefabs/UnitOrganizationView/Organization/Popup/RemodelingPopup" ) );
		remodelingPopupObj = data.gameObject;
		remodelingPopupObj.transform.SetParent( TransPopupRoot );
		remodelingPopupObj.transform.localScale = Vector3.one;
		data.Init( selectedUnit, false );
		remodelingPopupObj.SetActive( true );
	}
	#endregion


	#region Promotion
	public void OpenPromotionPopup()
	{
		//PromotionPopupを召喚する前に、UnitDetailPopupのボタンなどを押せないように固定する
		BtnLockManager.SetLock( true );
		CreatePromotionPopup();
		currentViewPhase = ViewPhase.ViewPromotionPopup;
	}

	public void ClosePromotionPopup( UODef.SelectedPopUpBtn sel )
	{
		// Any choice other than No commits. The rank data is kept for the result popup and for the
		// resource deduction in SendFinish.
		if( sel != UODef.SelectedPopUpBtn.No )
		{
			promotionRankData = promotionPopupObj.GetComponent<PromotionPopup>().PromotionRankData;
			isNeedReload = true;
			currentViewPhase = ViewPhase.DoPromotion;
		}
		else
		{
			//Unitlist画面(PrizeSelectPopup)へ戻る
			BtnLockManager.SetLock( false );

			currentViewPhase = ViewPhase.UnitDetailpopup;
		}

		// Destroyed after its data has been read, in both branches.
		Destroy( promotionPopupObj );
	}

	public void CreatePromotionPopup()
	{
		promotionPopupObj = Instantiate( Resources.Load<GameObject>( "Prefabs/UnitOrganizationView/Organization/Popup/PromotionPopup" ) ) as GameObject;
		promotionPopupObj.transform.SetParent( TransPopupRoot );
		promotionPopupObj.transform.localScale = Vector3.one;
		promotionPopupObj.transform.GetComponent<PromotionPopup>().Init( selectedUnit );//強化
		promotionPopupObj.gameObject.SetActive( true );
	}

	public void OpenPromotionResultPopup()
	{
		//PromotionPopupを召喚する前に、UnitDetailPopupのボタンなどを押せないように固定する
		BtnLockManager.SetLock( true );
		CreatePromotionResultPopup();
		currentViewPhase = ViewPhase.ViewPromotionResultPopup;
	}

	public void ClosePromotionResultPopup()
	{
		Destroy( promotionResultPopupObj );
		ReloadUnitDetail();
		//Unitlist画面(PrizeSelectPopup)へ戻る
		BtnLockManager.SetLock( false );
		// Goes back through preload and PrepareData, which reload the assets and redraw the detail
		// for the promoted unit.
		currentViewPhase = ViewPhase.PreLoadImageData;
	}

	public void CreatePromotionResultPopup()
	{
		promotionResultPopupObj = Instantiate( Resources.Load<GameObject>( "Prefabs/UnitOrganizationView/Organization/Popup/PromotionResultPopup" ) ) as GameObject;
		promotionResultPopupObj.transform.SetParent( TransPopupRoot );
		promotionResultPopupObj.transform.localScale = Vector3.one;
		promotionResultPopupObj.GetComponent<PromotionResultPopup>().Init( selectedUnit, promotionRankData );

		promotionResultPopupObj.SetActive( true );
	}
	#endregion


	#region DischargeCheck
	public void OpenDischargeCheckPopup()
	{
		//dischargeCheckPopupObjを召喚する前に、UnitDetailPopupのボタンなどを押せないように固定する
		BtnLockManager.SetLock( true );
		CreateDischargeCheckPopup();
		currentViewPhase = ViewPhase.ViewDischargeCheckPopup;
	}

	public void CloseDischargeCheckPopup( UODef.SelectedPopUpBtn sel )
	{
		// Destroyed before branching. Yes starts the discharge request; No unlocks the buttons and
		// returns to UnitDetailpopup.
		Destroy( dischargeCheckPopupObj );

		if( sel != UODef.SelectedPopUpBtn.No )
		{
			currentViewPhase = ViewPhase.DoDischarge;
		}
		else
		{
			//Unitlist画面になるように
			BtnLockManager.SetLock( false );
			currentViewPhase = ViewPhase.UnitDetailpopup;
		}
	}

	public void CreateDischargeCheckPopup()
	{
		dischargeCheckPopupObj = Instantiate( Resources.Load<GameObject>( "Prefabs/UnitOrganizationView/Organization/Popup/DischargeCheckPopup" ) ) as GameObject;
		dischargeCheckPopupObj.transform.SetParent( TransPopupRoot );
		dischargeCheckPopupObj.transform.localScale = Vector3.one;
		dischargeCheckPopupObj.transform.GetComponent<DischargeCheckPopup>().Init( selectedUnit );
		dischargeCheckPopupObj.gameObject.SetActive( true );
	}
	#endregion


	#region DischargeResult
	public void OpenDischargeResultPopup()
	{
		//dischargeCheckPopupObjを召喚する前に、UnitDetailPopupのボタンなどを押せないように固定する
		BtnLockManager.SetLock( true );
		CreateDischargeResultPopup();
		currentViewPhase = ViewPhase.ViewDischargeResultPopup;
	}

	public void CloseDischargeResultPopup( UODef.SelectedPopUpBtn sel )
	{
		BtnLockManager.SetLock( false );
		Destroy( dischargeResultPopupObj );
		// Closing the discharge result always moves on to Finish, which closes this detail popup.
		currentViewPhase = ViewPhase.Finish;
		
	}

	public void CreateDischargeResultPopup()
	{
		dischargeResultPopupObj = Instantiate( Resources.Load<GameObject>( "Prefabs/UnitOrganizationView/Organization/Popup/DischargeResultPopup" ) ) as GameObject;
		dischargeResultPopupObj.transform.SetParent( TransPopupRoot );
		dischargeResultPopupObj.transform.localScale = Vector3.one;
		dischargeResultPopupObj.GetComponent<DischargeResultPopup>().Init( selectedUnit );
		dischargeResultPopupObj.SetActive( true );
	}
	#endregion


	#region Purgeation
	public void OpenPurgationPopup()
	{
		//演出を召喚する前に、ボタンなどを押せないように固定する
		BtnLockManager.SetLock( true );
		CreatePurgationPopup();
		currentViewPhase = ViewPhase.ViewPurgationPopup;
	}

	public void ClosePurgationPopup( UODef.SelectedPopUpBtn sel )
	{
		if( sel != UODef.SelectedPopUpBtn.No )
		{
			// The purgation info, holding current and needed materials, is read from the popup
			// before it is destroyed and is used later in SendFinish.
			purgationInfoData = purgationPopupObj.GetComponent<PurgationPopup>().PurgationJSONData;
			currentViewPhase = ViewPhase.DoPurgation;
		}
		else
		{
			BtnLockManager.SetLock( false );
			currentViewPhase = ViewPhase.UnitDetailpopup;
		}

		Destroy( purgationPopupObj );
	}

	public void CreatePurgationPopup()
	{
		purgationPopupObj = Instantiate( Resources.Load<GameObject>( "Prefabs/UnitOrganizationView/Organization/Popup/PurgationPopup" ) ) as GameObject;
		purgationPopupObj.transform.SetParent( TransPopupRoot );
		purgationPopupObj.transform.localScale = Vector3.one;
		purgationPopupObj.GetComponent<PurgationPopup>().Init( selectedUnit );
		purgationPopupObj.gameObject.SetActive( true );
	}

	public void OpenPurgationDonePopup()
	{
		//演出を召喚する前に、ボタンなどを押せないように固定する
		BtnLockManager.SetLock( true );
		CreatePurgationDonePopup();
		currentViewPhase = ViewPhase.ViewPurgationDonePopup;
	}

	public void ClosePurgationDonePopup()
	{
		Destroy( purgationDonePopupObj );
		isNeedReload = true;
		// Hides the purgation button, then re-enters the preload phase so the unit is redrawn.
		btnPurgation.gameObject.SetActive( false );
		BtnLockManager.SetLock( false );
		currentViewPhase = ViewPhase.PreLoadImageData;
	}

	public void CreatePurgationDonePopup()
	{
		purgationDonePopupObj = Instantiate( Resources.Load<GameObject>( "Prefabs/UnitOrganizationView/Organization/Popup/PurgationDonePopup" ) ) as GameObject;
		purgationDonePopupObj.transform.SetParent( TransPopupRoot );
		purgationDonePopupObj.transform.localScale = Vector3.one;
		purgationDonePopupObj.GetComponent<PurgationDonePopup>().Init( selectedUnit );
		purgationDonePopupObj.SetActive( true );
	}
	#endregion


	#region Equipment
	public void OpenEquipmentPopup( UnitDetailEquipObj equip )
	{
		//dischargeCheckPopupObjを召喚する前に、UnitDetailPopupのボタンなどを押せないように固定する
		BtnLockManager.SetLock( true );
		CreateEquipmentPopup( equip );
		currentViewPhase = ViewPhase.ViewEquipmentPopup;
	}

	public void CloseEquipmentPopup( UODef.SelectedPopUpBtn sel )
	{
		switch( sel )
		{
		case UODef.SelectedPopUpBtn.Yes:
			selectedUnit = equipmentPopupObj.GetComponent<EquipmentPopup>().SelectedUnit;//データを更新(設定はキャンセルした場合も変わらないので数字更新はしない。)
			selectedSlotIdx = equipmentPopupObj.GetComponent<EquipmentPopup>().SlotIdx;
			// Yes captures the updated unit, the slot and the chosen equipment uid that
			// WWWCharaEquipDo sends; any other choice unlocks the buttons and returns.
			selectedEquipmentUid = equipmentPopupObj.GetComponent<EquipmentPopup>().SelectedEquipmentObj.EquipArmsData.uid;
			currentViewPhase = ViewPhase.DoEquipment;
			break;
		default:
			//Unitlist画面になるように
			BtnLockManager.SetLock( false );
			currentViewPhase = ViewPhase.UnitDetailpopup;
			break;
		}
		Destroy( equipmentPopupObj );
	}

	public void CreateEquipmentPopup( UnitDetailEquipObj equip )
	{
		equipmentPopupObj = Instantiate( Resources.Load<GameObject>( "Prefabs/UnitOrganizationView/Organization/Popup/EquipmentPopup" ) ) as GameObject;
		equipmentPopupObj.transform.SetParent( TransPopupRoot );
		equipmentPopupObj.transform.localScale = Vector3.one;
		// EquipmentPopup receives the slot's current equipment, its type and its index together
		// with the unit.
		equipmentPopupObj.transform.GetComponent<EquipmentPopup>().Init( 
			equip.EquipArmsData ,
			equip.SlotType,
			equip.SlotIdx,
			selectedUnit
			);
		equipmentPopupObj.gameObject.SetActive( true );
	}
	#endregion


	#region UseItem
	private void OpenItemList()
	{
		BtnLockManager.SetLock( true );
		CreateItemListModal();
		currentViewPhase = ViewPhase.UseItemPopup;
	}

	private void CreateItemListModal()
	{
		// The item modal reports back through two callbacks: CloseItemList on close and
		// ReloadDetail with updated data.
		var modal = Instantiate( Resources.Load<UseItemListModal>( "Prefabs/UnitOrganizationView/Organization/Popup/ItemListModal" ) ) as UseItemListModal;
		modal.unitOpenMode = this.openMode; 
	  	modal.Show( TransPopupRoot, CloseItemList );
		modal.SetCloseAct( ReloadDetail );
		modal.SetSelectUnit( SelectedUnit, true );
	}

	private void CloseItemList( BaseModal closeModal )
	{
		// Destroys whichever modal closed; the marriage modal uses this close path too.
		Destroy( closeModal.gameObject );

		BtnLockManager.SetLock( false );
		currentViewPhase = ViewPhase.UnitDetailpopup;
	}

	private void ReloadDetail( int act, BattalionMember mem, TotalPower tp )
	{
		// A null argument keeps the current value. Only act 1 redraws, so any other act updates
		// the data without redrawing.
		if( mem != null ) selectedUnit = mem;
		if( tp != null ) unitTotalPower = tp;


		if( act == 1 ) ReloadUnitDetail();
	}
	#endregion


	#region Stand

	private void OpenStandPopup()
	{
		// The stand phase has no handling in Update; the popup's ClosePopup callback returns the
		// phase to UnitDetailpopup.
		currentViewPhase = ViewPhase.StandPopup;
		CreateStandPopup();
	}

	private GameObject popup;
	private void CreateStandPopup()
	{

		var modal = Instantiate( Resources.Load<StandPopup>( "Prefabs/UnitOrganizationView/Organization/Popup/Stand/StandPopup" ) ) as StandPopup;
		// The popup is given the camera on the UICamera child of the main camera.
		modal.SetTransform( Camera.main.transform.FindChild( "UICamera" ).GetComponent<Camera>() );
		modal.Show( ClosePopup );
		modal.SetUnit( SelectedUnit );
		popup = modal.gameObject;
	}

	private void ClosePopup( int actTag = 0 )
	{
		Destroy( popup );

		BtnLockManager.SetLockAll( false );
		currentViewPhase = ViewPhase.UnitDetailpopup;
	}
	#endregion


	#region Mariage

	private void OpenMariagePopup()
	{
		// The marriage modal starts its own connection with StartConnect and shares the item
		// modal's close and reload callbacks.
		currentViewPhase = ViewPhase.MariagePopup;
		CreateMariggePopup();
		BtnLockManager.SetLock( true );
	}

	private void CreateMariggePopup()
	{
		var modal = Instantiate( Resources.Load<MariageModal>( "Prefabs/UnitOrganizationView/Organization/Popup/Marriage/MarriageModal" ) ) as MariageModal;
		modal.Show( TransPopupRoot, CloseItemList );
		modal.SetCloseAct( ReloadDetail );
		modal.SetSelectUnit( SelectedUnit );
		modal.StartConnect();
	}
	#endregion

	/// <summary>
	/// Redraws everything from selectedUnit in order: details, slots, lock sprite, then button
	/// availability. It is called after each change to selectedUnit.
	/// </summary>
	private void ReloadUnitDetail()
	{
		//キャラクターの詳細
		SetUnitDetail();
		//キャラクターの装備
		SetEquipList();

		//ロック
		ChangeLockBtn( selectedUnit.prt );

		//ボタンの表示
		changeBtnSet();
		//ボタンの表示(装備)
		changeEquipBtnSet();
	}

	/**
	* 画像データ先行ロードフェーズ
	*/
	private bool UpdateResourceLoadingPhase()
	{
		// One step per call: start the preload with the circle shown, poll until it finishes, then
		// reset to GetData and return true, so at least three calls are needed.
		switch( resourceLoadStep )
		{
		case ResourceLoadStep.GetData:
			ShowLoadCircle();
			
			UnitDetailResources.StartPreloadAssetBundles( SelectedUnit );
			resourceLoadStep = ResourceLoadStep.WaitResponce;
			break;
		case ResourceLoadStep.WaitResponce:
			if( UnitDetailResources.IsPreloadFinished( SelectedUnit ) )
			{
				resourceLoadStep = ResourceLoadStep.End;
			}
			break;
		case ResourceLoadStep.End:
			resourceLoadStep = ResourceLoadStep.GetData;
			return true;
		}
		return false;
	}

	//CallAPI
	private UODef.DischargeInfoOne WWWDischargeInfoOne()
	{
		// The request builders read selectedUnit when GetData posts, so it must already hold the
		// target unit. pid is fixed at 1 in every builder except the purgation one, which sets
		// only ucid.
		return new UODef.DischargeInfoOne
		{
			pid = 1,
			cid = selectedUnit.cid
		};
	}

	//CallAPI
	private UODef.CharaEquipDo WWWCharaEquipDo()
	{
		// eaid 0 means a release; otherwise it is the equipment uid chosen in EquipmentPopup.
		return new UODef.CharaEquipDo
		{
			pid = 1,
			ucid = selectedUnit.uid,
			idx = selectedSlotIdx,
			eaid = selectedEquipmentUid
		};
	}

	//CallAPI
	private UODef.CharaDischargeDo MakeWWWCharaDischargeDo()
	{
		// The info request sends cid, while this one sends the unit uid under cids.
		return new UODef.CharaDischargeDo
		{
			pid = 1,
			cids = selectedUnit.uid
		};
	}


	//CallAPI 強化
	private UODef.CharaRankupDo MakeWWWCharaRankupDo()
	{
		return new UODef.CharaRankupDo
		{
			pid = 1,
			ucid = selectedUnit.uid
		};
	}

	//CallAPI  覚醒
	private UODef.CharaPurgationDo MakeWWWCharaPurgationDo()
	{
		return new UODef.CharaPurgationDo
		{
			ucid = selectedUnit.uid
		};
	}

	//CallAPI kindにせずprot
	private UODef.CharaProtect MakeWWWCharaProtect()
	{
		return new UODef.CharaProtect
		{
			pid = 1,
			uid = selectedUnit.uid
		};
	}

	private void callback() { }
	/**
	* ロード開始
	*/
	private bool UpdateLoadingPhase( WWWDef.APIType api )
	{
		// Posts the request for api in GetData, then waits for netManager to finish. It returns
		// true only from End, one call after LoadingEnd.
		switch( loadStep )
		{
		case LoadStep.GetData:
			ShowLoadCircle();
			switch( api )
			{
			case WWWDef.APIType.OrganizationCharaDischargeOne:
				if( noConnectingMode == false ) netManager.PostRequest<UODef.DischargeInfoOne>( api, WWWDischargeInfoOne() );
				break;
			case WWWDef.APIType.OrganizationCharaEquipDo:
				if( noConnectingMode == false ) netManager.PostRequest<UODef.CharaEquipDo>( api, WWWCharaEquipDo() );
				break;
			case WWWDef.APIType.OrganizationCharaDischargeDo:
				if( noConnectingMode == false ) netManager.PostRequest<UODef.CharaDischargeDo>( api, MakeWWWCharaDischargeDo() );
				break;
			case WWWDef.APIType.OrganizationCharaRankupDo:
				if( noConnectingMode == false ) netManager.PostRequest<UODef.CharaRankupDo>( api, MakeWWWCharaRankupDo() );
				break;
			case WWWDef.APIType.OrganizationCharaPurgationDo:
				if( noConnectingMode == false ) netManager.PostRequest<UODef.CharaPurgationDo>( api, MakeWWWCharaPurgationDo() );
				break;
			case WWWDef.APIType.OrganizationCharaProtect:
				if( noConnectingMode == false ) netManager.PostRequest<UODef.CharaProtect>( api, MakeWWWCharaProtect() );
				break;
			case WWWDef.APIType.OrganizationIetmList:
				if( noConnectingMode == false ) netManager.PostRequest( api, null );
				break;
			case WWWDef.APIType.OrganizationUseItem:
				if( noConnectingMode == false ) netManager.PostRequest( api, null );
				break;
			default:
				break;
			}
			// Moves to waiting even when api matched no case and nothing was posted.
			loadStep = LoadStep.WaitResponce;
			break;

		case LoadStep.WaitResponce:
			// With noConnectingMode set, only discharge info runs its loader, and the step
			// advances without a response.
			if( noConnectingMode )
			{
				switch( api )
				{
				case WWWDef.APIType.OrganizationCharaDischargeOne:
					LoadRemodelingListData( string.Empty );
					break;
				case WWWDef.APIType.OrganizationCharaEquipDo:

					break;
				case WWWDef.APIType.OrganizationCharaDischargeDo:

					break;
				case WWWDef.APIType.OrganizationCharaRankupDo:

					break;
				case WWWDef.APIType.OrganizationCharaPurgationDo:

					break;
				case WWWDef.APIType.OrganizationCharaProtect:

					break;
				default:
					break;
				}

				loadStep = LoadStep.LoadingEnd;

			}
			else if( netManager.WWWState == WWWDef.WWWState.Finish )
			{
                // On error the circle is hidden, every button is unlocked, the phase returns to
                // UnitDetailpopup for the listed APIs, and the step resets so the next action
                // starts at GetData; false is returned.
                if( netManager.Result != WWWDef.Result.Success )
                {
                    HideLoadCircle();
                    BtnLockManager.SetLockAll( false );

                    //通信エラーポップアップ後の後始末
                    switch( api )
                    {
                    case WWWDef.APIType.OrganizationCharaDischargeOne:
                        currentViewPhase = ViewPhase.UnitDetailpopup;
                        break;
                    case WWWDef.APIType.OrganizationCharaEquipDo:
                        currentViewPhase = ViewPhase.UnitDetailpopup;
                        break;
                    case WWWDef.APIType.OrganizationCharaDischargeDo:
                        currentViewPhase = ViewPhase.UnitDetailpopup;
                        break;
                    case WWWDef.APIType.OrganizationCharaRankupDo:
                        currentViewPhase = ViewPhase.UnitDetailpopup;
                        break;
                    case WWWDef.APIType.OrganizationCharaPurgationDo:
                        currentViewPhase = ViewPhase.UnitDetailpopup;
                        break;
                    case WWWDef.APIType.OrganizationCharaProtect:
                        currentViewPhase = ViewPhase.UnitDetailpopup;
                        break;
                    default:
                        break;
                    }
                    loadStep = LoadStep.GetData;
                    return false;
                }

				//前の情報を退避
				int pos = selectedUnit.idx;

                // idx is saved just above and written back onto each replacement unit below.
                switch( api )
				{
				case WWWDef.APIType.OrganizationCharaDischargeOne:
					// Discharge info copies the refund values (fuel, ammo, steel and arms) from
					// dis_param onto selectedUnit. Arms are copied only when present, otherwise
					// the earlier list stays.
					LoadRemodelingListData( netManager.GetReponsJSON() );

					//改修を命令できる状態にする[改修可否フェーズの情報を基に、反映するものを使う]
					selectedUnit.add_fel = dischargeJSONData.dis_param.add_fel;
					selectedUnit.add_amn = dischargeJSONData.dis_param.add_amn;
					selectedUnit.add_stl = dischargeJSONData.dis_param.add_stl;

					if( dischargeJSONData.dis_param.add_arms != null )
					{
						selectedUnit.add_arms = new List<Add_Arms>( dischargeJSONData.dis_param.add_arms );
					}
					break;
				case WWWDef.APIType.OrganizationCharaEquipDo:
					LoadEquippedUnitData( netManager.GetReponsJSON() );

					//総合戦力を取ってくる
					switch( openMode )
					{
					case OpenMode.DefaultBattalion:
						// Total power comes from the unit_ptl entry whose idx equals the unit's
						// unit_no; with no match the previous value stays. Other modes leave it
						// unchanged.
						for( int i = 0; i < equippedUnitJSONData.unit_ptl.Count; i++ )
						{
							if( equippedUnitJSONData.unit_ptl[i].idx == SelectedUnit.unit_no )
							{
								unitTotalPower = equippedUnitJSONData.unit_ptl[i].ptl;
								break;
							}
						}
						break;
					case OpenMode.SelectedBattalion:
						for( int i = 0; i < equippedUnitJSONData.sl_unit_ptl.Count; i++ )
						{
							if( equippedUnitJSONData.sl_unit_ptl[i].idx == 1 )// 編集中の編成データは idx=1 が入っているデータ
							{
								unitTotalPower = equippedUnitJSONData.sl_unit_ptl[i].ptl;
								break;
							}
						}
						break;
					}

					if( equippedUnitJSONData.mem.Count > 0 )
					{
						// mem[0] is the equipped unit; an empty mem keeps the old selectedUnit.
						selectedUnit = equippedUnitJSONData.mem[0];
						selectedUnit.idx = pos;
					}

					break;
				case WWWDef.APIType.OrganizationCharaDischargeDo:
					LoadDischargeMaterialData( netManager.GetReponsJSON() );

					break;
				case WWWDef.APIType.OrganizationCharaRankupDo:
					LoadPromotedUnitData( netManager.GetReponsJSON() );
					// Promotion and purgation responses replace selectedUnit with the mem they
					// carry.
					selectedUnit = promotedUnitJSONData.mem;
					selectedUnit.idx = pos;
					break;
				case WWWDef.APIType.OrganizationCharaPurgationDo:
					LoadPurgationUnitData( netManager.GetReponsJSON() );

					selectedUnit = purgationUnitJSONData.mem;
					selectedUnit.idx = pos;
					break;
				case WWWDef.APIType.OrganizationCharaProtect:
					break;
				default:
					break;
				}

				loadStep = LoadStep.LoadingEnd;
			}
			break;

		case LoadStep.LoadingEnd:
			// LoadingEnd and End only matter when a LoadingView is in use; without one, End
			// returns true straight away.
			if( isUseLoadingView )
			{
				loadView.ToLoadEnd();
			}
			loadStep = LoadStep.End;
			break;
		case LoadStep.End:
			loadStep = LoadStep.GetData;
			if( isUseLoadingView )
			{
				if( loadView.LoadStepFinished )
				{
					Destroy( loadView.gameObject );
					return true;
				}
			}
			else
			{
				return true;
			}
			break;
		}

		return false;
	}
	
	/**
	* 改修可否リストの取得
	*/
	private void LoadRemodelingListData( string jsonStr )
	{
		//改修&改修設計所WindowをFakeする
		if( noConnectingMode )
		{
		}
		else
		{
			// Kept so the discharge-info branch can read dis_param from it.
			dischargeJSONData = JsonUtil.Deserialize<BattalionUnit>( jsonStr );
		}
	}

	private void LoadEquippedUnitData( string jsonStr )
	{
		if( noConnectingMode )
		{
		}
		else
		{
			equippedUnitJSONData = JsonUtil.Deserialize<EquippedUnit>( jsonStr );
			// Only the second member is recorded; any further members are ignored.
			if( equippedUnitJSONData.mem.Count > 1 )
				EquipRobbedUnitList.Add( equippedUnitJSONData.mem[1] );//ストライカー装備解除から帰ってきた時に、装備を剥ぐキャラクター
		}
	}

	/**
	* 廃棄結果の取得
	*/
	private void LoadDischargeMaterialData( string jsonStr )
	{
		if( noConnectingMode )
		{
		}
		else
		{
			// The discharge reply carries absolute material stocks, which replace the player
			// values, whereas promotion subtracts its costs locally.
			materialJSONData = JsonUtil.Deserialize<LatestMaterials>( jsonStr );
			switch( openMode )
			{
			case OpenMode.DefaultBattalion:
				unitTotalPower = materialJSONData.unit_ptl.ptl;
				break;
			case OpenMode.SelectedBattalion :
				unitTotalPower = materialJSONData.sl_unit_ptl.ptl;
				break;
			}
			mainFunction.PlayerFuel = materialJSONData.mat.fuel.ToString();
			mainFunction.PlayerAmmo = materialJSONData.mat.amm.ToString();
			mainFunction.PlayerSteel = materialJSONData.mat.steel.ToString();
		}
	}

	/**
	* 昇給結果の取得
	*/
	private void LoadPromotedUnitData( string jsonStr )
	{
		if( noConnectingMode )
		{
		}
		else
		{
			// Total power follows openMode; modes other than the two listed leave unitTotalPower
			// unchanged.
			promotedUnitJSONData = JsonUtil.Deserialize<PromotedUnit>( jsonStr );
			switch( openMode )
			{
			case OpenMode.DefaultBattalion:
				unitTotalPower = promotedUnitJSONData.unit_ptl.ptl;
				break;
			case OpenMode.SelectedBattalion :
				unitTotalPower = promotedUnitJSONData.sl_unit_ptl.ptl;
				break;
			}
		}
	}

	/**
	* 覚醒結果の取得
	*/
	private void LoadPurgationUnitData( string jsonStr )
	{
		if( noConnectingMode )
		{
		}
		else
		{
			// Same mode-based total power as the promotion loader; the mem it carries then becomes
			// selectedUnit.
			purgationUnitJSONData = JsonUtil.Deserialize<PurgationUnit>( jsonStr );
			switch( openMode )
			{
			case OpenMode.DefaultBattalion:
				unitTotalPower = purgationUnitJSONData.unit_ptl.ptl;
				break;
			case OpenMode.SelectedBattalion :
				unitTotalPower = purgationUnitJSONData.sl_unit_ptl.ptl;
				break;
			}
		}
	}

}
