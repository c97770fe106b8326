/*
 * Runs a popup where the player picks a unit to take a battalion slot, or releases the unit
 * already there, through a phase state machine that Update advances once per frame. Start builds
 * five list panels, the candidate panel and the pager buttons. LoadData then posts a
 * member-change-list request, deserializes the reply, sorts the result and preloads asset bundles
 * for the visible page before ChangePage fills the panels. Button polling runs until Yes, No or
 * Release sets Finish. The chosen member then goes to the Organization component on parentObj, and
 * an optional voice and an out animation play before CloseReplacementPopup is called. init must
 * run before Start, because MakeFixingUnitPanel reads isPvPReplacement to choose which panel type
 * to build.
 */
using System.Collections.Generic;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;
using Cute2Scene;
using System.Collections;

public class ReplacementPopup : BaseView
{

	/// <summary>
	/// Local positions for the five list panels: row i goes to panel i in MakeUnitsListPanel. Each
	/// row sits 106.2 units below the previous one.
	/// </summary>
	public static readonly float[,] CHARA_UNIT_PANEL_POS = new float[,]{
		 { -249, 117.1f},
		 { -249,  10.9f},
		 { -249, -95.3f},
		 { -249,-201.5f},
		 { -249,-307.7f},
	};
	
	/// <summary>
	/// The pager guide button at slot i is placed at x = PagerStartX + PagerStartXGap * i, so slot
	/// 2 lands at -129 + 112 = -17. The tail button's fixed x of 151 equals -129 + 5 * 56.
	/// </summary>
	private const float PagerStartX = -129;
	private const float PagerStartY = 3.2f;
	private const float PagerStartXGap = 56;

	/// <summary>
	/// Set in UpdateLoadingPhase to the PvP or regular change-list API before the request is
	/// posted.
	/// </summary>
	private Quarotor.Common.Network.WWWDef.APIType api;
	private UnitOrganizationBtnLockManager btnLockManager;

	[SerializeField]
	private SortBtn btnSort;

	[SerializeField]
	private UGUIMenuButton btnPrev;

	[SerializeField]
	private UGUIMenuButton btnNext;

	[SerializeField]
	private UGUIMenuButton btnRelease;

	[SerializeField]
	private UGUIMenuButton btnPopupNo;

	[SerializeField]
	private BtnReplacementPopupYes btnPopupYes;

	/// <summary>
	/// Update walks PopupIn, LoadData, PrepareData and ReplacementPopup, with ViewUnitSortPopup as
	/// a side loop. Closing goes through Finish, then PreLoadVoiceData when a voice plays, then
	/// FinishAnimation and FinishWait, and ends at None.
	/// </summary>
	public enum ViewPhase
	{
		None = -1
		, PopupIn
		, LoadData
		, PreLoadImageData
		, PrepareData
		, PreLoadVoiceData
		, ReplacementPopup
		, ViewUnitSortPopup
		, Finish
		, FinishAnimation
		, FinishWait
	}

	private ViewPhase currentViewPhase;

	/// <summary>
	/// The button that ended the popup. Finish uses it to decide on the voice, and FinishWait
	/// passes it to CloseReplacementPopup.
	/// </summary>
	private UODef.SelectedPopUpBtn select;
	private Animator animator;
	private UnitOrganizationJSONData unitJSONData;
	private PvPUnitOrganizationJSONData pvpUnitJSONData;
	private List<UnitInformationLongObj> units = new List<UnitInformationLongObj>();
	/// <summary>
	/// The "fix" panels show the member currently in the slot, and the "fixing" panels show the
	/// chosen candidate. Only the PvP pair or the regular pair is created, depending on
	/// isPvPReplacement.
	/// </summary>
	private UnitInformationLongObj fixUnit;
	private UnitInformationLongObj fixingUnit;
	private PvPUnitInformationLongObj pvpFixUnit;
	private PvPUnitInformationLongObj pvpFixingUnit;
	/// <summary>
	/// Filled from the deserialized reply, then replaced by a sorted copy in DoSort. The count is
	/// cached once at load, and sorting does not change it.
	/// </summary>
	private List<BattalionMember> unitDataList;
	private int unitDataListCount;
	private BattalionMember battalionUnit;
	private int battalionNo;
	/// <summary>
	/// Uid of the highlighted candidate. It is kept by uid rather than panel index so the highlight
	/// follows the unit across page changes and re-sorts.
	/// </summary>
	private int selectedUnitUid;
	/// <summary>
	/// When true, Finish sends back the current member's data instead of the candidate's, and no
	/// voice is played.
	/// </summary>
	private bool isRelease = false;
	private int maxPage;
	private int pageIndex;
	private List<PagerGuideBtn> pagerGuideBtn = new List<PagerGuideBtn>();
	private PagerGuideBtn pagerGuideHeadBtn;
	private PagerGuideBtn pagerGuideTailBtn;
	private UnitSortPopup unitSortPopup;
	private bool isDoSort = false;
	/// <summary>
	/// Ensures the fix panel for the current member is built only after the first preload
	/// completes, and only once.
	/// </summary>
	private bool isFirst = true;

	private int sortType;
	private SortUtil.OrderMenuList orderType = SortUtil.OrderMenuList.Descending;
	private GameObject parentObj;
	private ReplacementResourceManager replacementResources;
	private bool isPvPReplacement = false;
	private ResourceLoadStep resourceLoadStep;
	private UnitMemberChangeList unitMemberChangeList;

	/// <summary>
	/// Looked up lazily with GetComponent on first access and cached after that.
	/// ReplacementResources below works the same way.
	/// </summary>
	private UnitOrganizationBtnLockManager BtnLockManager
	{
		get 
		{
			if(btnLockManager == null)
			{
				btnLockManager = GetComponent<UnitOrganizationBtnLockManager>();
			}
			
			return btnLockManager;
		}
	}

	public UnitOrganizationJSONData UnitJSONData
	{
		get{ return unitJSONData; }
	}
	
	public PvPUnitOrganizationJSONData PvPUnitJSONData
	{
		get{ return pvpUnitJSONData; }
	}
	
	public List<UnitInformationLongObj> Units
	{
		get{ return units; }
	}
	
	public UnitInformationLongObj FixingUnit
	{
		get{ return fixingUnit; }
	}
	
	public PvPUnitInformationLongObj PvPFixingUnit
	{
		get{ return pvpFixingUnit; }
	}
	
	public BattalionMember BattalionUnit
	{
		get { return battalionUnit; }
	}
	
	public List<PagerGuideBtn> PagerGuideBtn
	{
		get { return pagerGuideBtn; }
	}

	public GameObject ParentObj
	{
		get { return parentObj; }
		set { parentObj = value; }
	}
	
	public ReplacementResourceManager ReplacementResources
	{
		get
		{
			if(replacementResources == null)
			{
				replacementResources = GetComponent<ReplacementResourceManager>();
			}
			return replacementResources;
		}
	}
	
	public bool IsPvPReplacement
	{
		get { return isPvPReplacement; }
	}

	protected override void Awake()
	{
		base.Awake();

		pageIndex = 0;
	}

	/// <summary>
	/// Frees assets that are no longer referenced once the popup's instantiated panels are gone.
	/// </summary>
	void OnDestroy()
	{
		Resources.UnloadUnusedAssets();
	}

	void Start()
	{
		UAEventSender.SendViewCallEvent(this.GetType().FullName);

		currentViewPhase = ReplacementPopup.ViewPhase.PopupIn;
		animator = GetComponent<Animator>();

		MakeUnitsListPanel();
		MakeFixingUnitPanel();

		// The sort label stays blank until DoSort writes the current sort name after the data
		// arrives.
		transform.FindChild("unitListArea/sortStr").GetComponent<Text>().text = string.Empty;
		MakePagerGuide();
	}

	/// <summary>
	/// Stores the target member and battalion number. When the slot holds the first battalion's
	/// leader, the release button is disabled using the same IsEnable/IsUsed pairing as
	/// SetPopupYesEnable. The sort settings restored here are the ones CloseUnitSortPopup saves.
	/// </summary>
	public void init(BattalionMember unit, int bNo, bool isFirstBattalionLeader, bool isPvPReplacement_ = false)
	{
		isPvPReplacement = isPvPReplacement_;

		battalionUnit = unit;
		battalionNo = bNo;

		if(isFirstBattalionLeader)
		{
			btnRelease.IsEnable = false;
			btnRelease.IsUsed = true;
		}
		// 前回の並び替えを反映するために初期化を移動
		sortType = (int)appData.savedata.replacementSort.sortMenu;
		orderType = appData.savedata.replacementSort.orderMenu;
		
		isRelease = false;
	}

	void Update()
	{
		switch (currentViewPhase)
		{

		case ViewPhase.None:
			break;

		case ViewPhase.PopupIn:
			currentViewPhase = ViewPhase.LoadData;
			break;

		// DoSort starts a coroutine that yields at least once. Coroutines resume after Update, so
		// PrepareData's SetPagerGuide sets maxPage before ChangePage uses it for the prev/next
		// buttons.
		case ViewPhase.LoadData:
			if (UpdateLoadingPhase())
			{
				currentViewPhase = ViewPhase.PrepareData;
				DoSort(); 
			}
			break;

		case ViewPhase.PrepareData:
			loadPanel.Hide(0.1f);
			SetPagerGuide(unitDataListCount, 5, UODef.MaxOfPagerGuide);
			currentViewPhase = ViewPhase.ReplacementPopup;
			
			break;

		case ViewPhase.ReplacementPopup:

			BtnLockManager.CheckIsBlink();

			// Checks run in a fixed order, and the first click found returns, so at most one
			// action is handled per frame.
			if (btnSort.ClickAction())
			{
				OpenUnitSortPopup();
				return;
			}
			if(Units != null)
			{
				foreach(UnitInformationLongObj data in Units)
				{
					if (data.btnListSelect.ClickAction())
					{
						SelectedUnit(data.unitIndex, data.Data.uid);
						return;
					}
				}
			}

			if (pagerGuideHeadBtn.ClickAction())
			{
				PushPagerGuideBtn(pagerGuideHeadBtn.PageNo);
				return;
			}
			if (pagerGuideTailBtn.ClickAction())
			{
				PushPagerGuideBtn(pagerGuideTailBtn.PageNo);
				return;
			}
			if (btnPrev.ClickAction())
			{
				PushPagerBtn(UODef.PagerBtn.Prev);
				return;
			}
			if (btnNext.ClickAction())
			{
				PushPagerBtn(UODef.PagerBtn.Next);
				return;
			}
			if (btnRelease.ClickAction())
			{
				PushRelase(UODef.SelectedPopUpBtn.Yes);
				return;
			}
			if (btnPopupYes.ClickAction())
			{
				PushPopupYesNo(UODef.SelectedPopUpBtn.Yes);
				return;
			}
			if (btnPopupNo.ClickAction())
			{
				PushPopupYesNo(UODef.SelectedPopUpBtn.No);
				return;
			}

			foreach (PagerGuideBtn data in PagerGuideBtn)
			{
				if (data.ClickAction())
				{
					PushPagerGuideBtn(data.PageNo);
					return;
				}
			}
			break;

		// Changes from the sort popup are copied only once it reports IsClose. isDoSort records
		// whether anything differs, so an unchanged choice does not re-sort.
		case ViewPhase.ViewUnitSortPopup:
			if(unitSortPopup != null)
			{
				if(unitSortPopup.IsClose)
				{
					if(sortType != unitSortPopup.SortType)
					{
						isDoSort = true;
						sortType = unitSortPopup.SortType;
					}
					if(orderType != unitSortPopup.OrderSort)
					{
						isDoSort = true;
						orderType = unitSortPopup.OrderSort;
					}
					CloseUnitSortPopup(unitSortPopup.Select);
				}
			}
			break;

		// A release returns the current member's data, and any other choice returns the
		// candidate's data. Either way, the result goes to Organization before the closing
		// animation starts.
		case ViewPhase.Finish:
			BattalionMember replaceBattalionMemberData = null;

			if(isRelease == false)
			{
				if(isPvPReplacement)
				{
					replaceBattalionMemberData = pvpFixingUnit.Data;
				}
				else
				{
					replaceBattalionMemberData = fixingUnit.Data;
				}
			}
			else
			{
				if(isPvPReplacement)
				{
					replaceBattalionMemberData = pvpFixUnit.Data;
				}
				else
				{
					replaceBattalionMemberData = fixUnit.Data;
				}
			}

			if(isPvPReplacement)
			{
				parentObj.GetComponent<Organization>().SetPvPReplacementUnit(replaceBattalionMemberData);
			}
			else
			{
				parentObj.GetComponent<Organization>().SetReplacementUnit(replaceBattalionMemberData);
			}
			// A voice is loaded and played only for a confirmed replacement. Release and No go
			// straight to the out animation.
			if(select == UODef.SelectedPopUpBtn.Yes && isRelease == false)
			{
				currentViewPhase = ViewPhase.PreLoadVoiceData;
			}
			else
			{
				currentViewPhase = ViewPhase.FinishAnimation;
				animator.Play("ReplacementPopupOut");
			}
			break;

		case ViewPhase.PreLoadVoiceData:
			if (UpdateVoiceResourceLoadingPhase())
			{
				AudioClip voiceStr = ReplacementResourceManager.Instance.GetUnitVoice();

				soundManager.PlayVoice(voiceStr);

				currentViewPhase = ViewPhase.FinishAnimation;
				animator.Play("ReplacementPopupOut");
			}
			break;

		// Waits here until the animation event calls AnimationEnd_ReplacementPopup.
		case ViewPhase.FinishAnimation:
			break;

		// Notifies the parent once, then parks in None so the call is not repeated.
		case ViewPhase.FinishWait:
			parentObj.GetComponent<Organization>().CloseReplacementPopup(select);
			currentViewPhase = ViewPhase.None;
			break;
		}
	}

	/// <summary>
	/// Builds five reusable panels, hidden until ChangePage fills them. Every page reuses these
	/// same objects.
	/// </summary>
	private void MakeUnitsListPanel()
	{
		for(int i = 0; i < 5; i++)
		{
			UnitInformationLongObj unit = Instantiate(Resources.Load<UnitInformationLongObj>("Prefabs/UnitOrganizationView/Organization/unitInformationLong"));
			Transform parentTrans = transform.FindChild("unitListArea");
			unit.transform.SetParent(parentTrans);
			unit.transform.localScale = Vector3.one;
			unit.transform.localPosition = new Vector3(CHARA_UNIT_PANEL_POS[i, 0], CHARA_UNIT_PANEL_POS[i, 1], 0);
			unit.Init(UODef.UnitInfoLongType.infoList);
			unit.gameObject.SetActive(false);
			
			Units.Add(unit);
		}
	}
	
	// ユニット一覧の画面を作成
	private void ChangePage(int pageNo)
	{
		int unitIconMax = 5;
		// On the last page fewer than five units may remain. For example, with 12 units on page 2,
		// remain is 2, so only units 10 and 11 are shown.
		int remain = unitDataListCount - (pageNo * 5);
		if(remain < 5)
		{
			unitIconMax = unitDataListCount - (5 * pageNo);
		}

		int startUnit = (5 * pageNo);

		for(int i = 0; i < 5; i++)
		{
			Units[i].ClearPanel();
			Units[i].gameObject.SetActive(false);
		}

		// Each panel is given the unit's absolute list index. SelectedUnit later passes that index
		// to ReloadFixingUnitPanel.
		for(int i = 0; i < unitIconMax; i++)
		{
			Units[i].SetUnitData(unitDataList[startUnit+i], (startUnit+i));
			Units[i].MakePanel(0, ReplacementResourceManager.Instance.GetBannerSprite(Units[i].Data));
			Units[i].OpenInfo();
			Units[i].gameObject.SetActive(true);
		}
		
		setSelectedUnitFrame();
		
		ReloadPrevNextBtn();
		ReloadPagerGuideBtn();
	}
	
	// 前ページまたは次ページへ
	public void PushPagerBtn(UODef.PagerBtn btn)
	{
		// Only moves the index. The new page is drawn after WaitForLoadChara has preloaded its
		// banners.
		if(btn == UODef.PagerBtn.Next)
		{
			pageIndex++;
		}
		if(btn == UODef.PagerBtn.Prev)
		{
			pageIndex--;
		}
		
		StartCoroutine(WaitForLoadChara());
	}
	
	// 前ページボタン、次ページボタンをリロード
	private void ReloadPrevNextBtn()
	{
		ReloadPrevNextBtn(maxPage, pageIndex);
	}
	
	// 前ページボタン、次ページボタンをリロード
	private void ReloadPrevNextBtn(int maxPage, int pageIndex)
	{
		// Prev is hidden on page 0 and Next on page maxPage-1, so with a single page both are
		// hidden.
		btnPrev.gameObject.SetActive(!(pageIndex == 0));	
		btnNext.gameObject.SetActive(!(pageIndex == maxPage-1));
	}

	// 置換可能なユニット情報欄を作成
	private void MakeFixUnitPanel(BattalionMember member)
	{
		// Both branches place the panel at the same spot under unitFixArea.
		if(isPvPReplacement)
		{
			pvpFixUnit = GameObject.Instantiate(Resources.Load<PvPUnitInformationLongObj>("Prefabs/UnitOrganizationView/Organization/PvP/PvPUnitInformationLong"));
			Transform parentTrans = gameObject.transform.FindChild("unitFixArea");
			pvpFixUnit.transform.SetParent(parentTrans);
			pvpFixUnit.transform.localScale = Vector3.one;
			pvpFixUnit.transform.localPosition = new Vector3(323.7f, 164.4f, 0);
		}
		else
		{
			fixUnit = GameObject.Instantiate(Resources.Load<UnitInformationLongObj>("Prefabs/UnitOrganizationView/Organization/unitInformationLong"));
			Transform parentTrans = gameObject.transform.FindChild("unitFixArea");
			fixUnit.transform.SetParent(parentTrans);
			fixUnit.transform.localScale = Vector3.one;
			fixUnit.transform.localPosition = new Vector3(323.7f, 164.4f, 0);
		}
		
		if(member != null)
		{
			if(isPvPReplacement)
			{
				pvpFixUnit.Init(UODef.UnitInfoLongType.infoFix);
				pvpFixUnit.SetUnitData(member);
				pvpFixUnit.MakePanel(0, ReplacementResourceManager.Instance.GetBannerSprite(pvpFixUnit.Data), true);
				pvpFixUnit.OpenInfo();
				pvpFixUnit.gameObject.SetActive(true);
			}
			else
			{
				fixUnit.Init(UODef.UnitInfoLongType.infoFix);
				fixUnit.SetUnitData(member);
				fixUnit.MakePanel(0, ReplacementResourceManager.Instance.GetBannerSprite(fixUnit.Data));
				fixUnit.OpenInfo();
				fixUnit.gameObject.SetActive(true);
			}

			transform.FindChild("unitFixArea/ReleaseBtn").gameObject.SetActive(true);
		}
		else
		{
			// With no current member, the not-assigned panel is shown and the Yes button's label
			// switches to the add wording.
			GameObject panel = transform.FindChild("unitFixArea/unitFixPanel").gameObject;
			panel.SetActive(false);
			
			panel = transform.FindChild("unitFixArea/unitFixPanel_NotAssigned").gameObject;
			panel.SetActive(true);
			
			GameObject txt = transform.FindChild("unitFixingArea/popupYesBtn/Text").gameObject;
			txt.GetComponent<Text>().text = "追加";
		}
	}

	// 置換先ユニット一覧でユニットを選択    
	public void SelectedUnit(int unitDataIndex, int uid)
	{
		// Highlights the unit and loads it into the candidate panel, which also enables Yes.
		selectedUnitUid = uid;
		setSelectedUnitFrame();
		ReloadFixingUnitPanel(unitDataIndex);
	}
	
	private void setSelectedUnitFrame()
	{
		// Panels without data are skipped and keep whatever frame state they had.
		for(int i = 0; i < 5; i++)
		{
			if(Units[i].Data != null)
			{
				if(Units[i].Data.uid == selectedUnitUid)
				{
					Units[i].transform.FindChild("unitParameter/listSelectFrame").gameObject.SetActive(true);
				}
				else
				{
					Units[i].transform.FindChild("unitParameter/listSelectFrame").gameObject.SetActive(false);
				}
			}
		}
	}

	// 置換選択欄を作成
	public void MakeFixingUnitPanel()
	{
		// The candidate panel starts hidden, and Yes stays disabled until a unit is picked.
		if(isPvPReplacement)
		{
			pvpFixingUnit = Instantiate(Resources.Load<PvPUnitInformationLongObj>("Prefabs/UnitOrganizationView/Organization/PvP/PvPUnitInformationLong"));
			GameObject parentObject = gameObject.transform.FindChild("unitFixingArea").gameObject;
			pvpFixingUnit.transform.SetParent(parentObject.transform);
			pvpFixingUnit.transform.localScale = Vector3.one;
			pvpFixingUnit.transform.localPosition = new Vector3(323.7f, -183.4f, 0);
			pvpFixingUnit.gameObject.SetActive(false);
		}
		else
		{
			fixingUnit = Instantiate(Resources.Load<UnitInformationLongObj>("Prefabs/UnitOrganizationView/Organization/unitInformationLong"));
			GameObject parentObject = gameObject.transform.FindChild("unitFixingArea").gameObject;
			fixingUnit.transform.SetParent(parentObject.transform);
			fixingUnit.transform.localScale = Vector3.one;
			fixingUnit.transform.localPosition = new Vector3(323.7f, -183.4f, 0);
			fixingUnit.gameObject.SetActive(false);
		}
		
		SetPopupYesEnable(false);
	}

	// 置換選択欄をリロード
	public void ReloadFixingUnitPanel(int index)
	{
		// The index comes from the list panel and addresses the full sorted list, not the current
		// page.
		if(isPvPReplacement)
		{
			pvpFixingUnit.Init(UODef.UnitInfoLongType.infoFixing);
			pvpFixingUnit.SetUnitData(unitDataList[index]);

			// For PvP, the member's selected value decides the flag passed to MakePanel.
			bool isView = pvpFixingUnit.Data.selected > 0;
			pvpFixingUnit.MakePanel(0, ReplacementResourceManager.Instance.GetBannerSprite(pvpFixingUnit.Data), isView);
			pvpFixingUnit.OpenInfo();
			pvpFixingUnit.gameObject.SetActive(true);
		}
		else
		{
			fixingUnit.Init(UODef.UnitInfoLongType.infoFixing);
			fixingUnit.SetUnitData(unitDataList[index]);
			fixingUnit.MakePanel(0, ReplacementResourceManager.Instance.GetBannerSprite(fixingUnit.Data));
			fixingUnit.OpenInfo();
			fixingUnit.gameObject.SetActive(true);
		}
		SetPopupYesEnable(true);
	}
	
	/// <summary>
	/// IsEnable and IsUsed are always set to opposite values.
	/// </summary>
	public void SetPopupYesEnable(bool isEnable)
	{
		btnPopupYes.IsEnable = isEnable;
		btnPopupYes.IsUsed = !isEnable;
	}

	// ポップアップのYES,NOボタンが押された場合
	public void PushPopupYesNo(UODef.SelectedPopUpBtn sel)
	{
		// Only records the choice. Update's Finish phase does the work on the next frame.
		select = sel;
		currentViewPhase = ViewPhase.Finish;
	}

	/// <summary>
	/// Uses the same path as PushPopupYesNo, but also marks the result as a release.
	/// </summary>
	public void PushRelase(UODef.SelectedPopUpBtn sel)
	{
		select = sel;
		currentViewPhase = ViewPhase.Finish;
		isRelease = true;
	}

	// ポップアップのアニメーションが終了したら
	public void AnimationEnd_ReplacementPopup()
	{
		// Called at the end of the out animation to let Update reach FinishWait.
		currentViewPhase = ViewPhase.FinishWait;
	}

	// ページャガイドを作成
	public void MakePagerGuide()
	{
		// Creates every guide button up front, hidden, and SetPagerGuide later shows as many as
		// there are pages.
		int guideMax = UODef.MaxOfPagerGuide;
		Transform parent = gameObject.transform.FindChild("unitListArea/Pager");
		for(int i = 0; i < guideMax; i++)
		{
			PagerGuideBtn pagerBtn = GameObject.Instantiate(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
			pagerBtn.transform.SetParent(parent);
			pagerBtn.transform.localScale = Vector3.one;
			pagerBtn.transform.localPosition = new Vector3(PagerStartX + (PagerStartXGap * i), PagerStartY, 0);
			pagerBtn.gameObject.SetActive (false);
			
			pagerGuideBtn.Add(pagerBtn);
		}
		
		pagerGuideHeadBtn = GameObject.Instantiate(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
		pagerGuideHeadBtn.transform.SetParent(parent);
		pagerGuideHeadBtn.transform.localScale = Vector3.one;
		pagerGuideHeadBtn.transform.localPosition = new Vector3(-185f, PagerStartY, 0);
		pagerGuideHeadBtn.PageNo = 0;
		pagerGuideHeadBtn.gameObject.SetActive(false);
		pagerGuideHeadBtn.PagerColor = UODef.UnitAllPagerColor[2];
		
		pagerGuideTailBtn = GameObject.Instantiate(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
		pagerGuideTailBtn.transform.SetParent(parent);
		pagerGuideTailBtn.transform.localScale = Vector3.one;
		pagerGuideTailBtn.transform.localPosition = new Vector3(151f, PagerStartY, 0);
		// maxPage is still 0 here, so this gives -1. SetPagerGuide overwrites it once the data
		// count is known.
		pagerGuideTailBtn.PageNo = maxPage - 1;
		pagerGuideTailBtn.gameObject.SetActive(false);
		pagerGuideTailBtn.PagerColor = UODef.UnitAllPagerColor[2];
	}
	
	public void SetPagerGuide(int dataNum, int listMax, int guideMax)
	{
		// Pages are rounded up, with a minimum of 1. For example, 12 units with 5 per page gives
		// ceil(2.4) = 3, and 0 units still gives 1.
		maxPage = (int)Mathf.Ceil((float)dataNum/(float)listMax);
		if(maxPage < 1)
		{
			maxPage = 1;
		}
		
		int pagerGuideNum = UODef.MaxOfPagerGuide;
		
		if(maxPage < pagerGuideNum)
		{
			pagerGuideNum = maxPage;
		}
		
		for(int i = 0; i < pagerGuideNum; i++)
		{
			pagerGuideBtn[i].PageNo = i;
			pagerGuideBtn[i].gameObject.SetActive(true);
		}
		
		pagerGuideHeadBtn.PageNo = 0;
		pagerGuideTailBtn.PageNo = maxPage - 1;
	}
	
	public void PushPagerGuideBtn(int pageNo)
	{
		// Jumps straight to the given page, and WaitForLoadChara preloads it before drawing.
		pageIndex = pageNo;
		
		StartCoroutine(WaitForLoadChara());
	}
	
	private void ReloadPagerGuideBtn()
	{
		int startNo = 0;
		bool isPagerGuide = false;
		// Only when there are more pages than guide buttons does the window slide. Otherwise the
		// numbering from SetPagerGuide stays, and the head and tail buttons stay hidden.
		if(maxPage > UODef.MaxOfPagerGuide)
		{
			if(pageIndex == 0)
			{
				startNo = 0;
				isPagerGuide = true;
			}
			if(pageIndex == maxPage - 1)
			{
				startNo = pageIndex - 4;
				isPagerGuide = true;
			}
			// For middle pages, the window starts two pages before the current one and is shifted
			// near either end. With 10 pages: page 5 starts at 3, page 1 at 0, page 8 at 5, and
			// page 9 at 9-4 = 5.
			if((pageIndex > 0) && ((maxPage - 1 - pageIndex) > 0))
			{
				isPagerGuide = true;
				startNo = pageIndex - 2;
				if(pageIndex == 1)
				{
					startNo = pageIndex - 1;
				}
				if((maxPage - 1 - pageIndex) == 1)
				{
					startNo = pageIndex - 3;
				}
			}
			// The jump-to-first button appears only when page 0 is out of the window, and the
			// jump-to-last button only when more than two pages follow.
			if(pageIndex > 2)
			{
				pagerGuideHeadBtn.gameObject.SetActive(true);
			}
			else
			{
				pagerGuideHeadBtn.gameObject.SetActive(false);
			}
			if((maxPage - 1 - pageIndex) > 2)
			{
				pagerGuideTailBtn.gameObject.SetActive(true);
			}
			else
			{
				pagerGuideTailBtn.gameObject.SetActive(false);
			}
		}
		
		// The guide buttons take consecutive page numbers starting at startNo.
		if(isPagerGuide == true)
		{
			foreach(PagerGuideBtn data in PagerGuideBtn)
			{
				data.PageNo = startNo;
				startNo++;
			}
		}
		
		// Only the button matching the current page gets the highlight colour.
		foreach(PagerGuideBtn data in PagerGuideBtn)
		{
			if(data.PageNo == pageIndex)
			{
				data.PagerColor = UODef.PagerColor[1];
			}
			else
			{
				data.PagerColor = UODef.PagerColor[0];
			}
		}
	}

	// ソート選択ポップアップを開く
	public void OpenUnitSortPopup()
	{
		// Local buttons are locked while the sort popup is open, and CloseUnitSortPopup unlocks
		// them.
		BtnLockManager.SetIsUsedUGUILocalBtnAll(true);

		CreateUnitSortPopup();
		currentViewPhase = ViewPhase.ViewUnitSortPopup;
	}
	
	// ソート選択ポップアップを閉じる    
	public void CloseUnitSortPopup(UODef.SelectedPopUpBtn sel)
	{
		// The popup object is destroyed on every close, whichever button ended it.
		BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
		
		GameObject.Destroy(unitSortPopup.CashGameObject);

		// Sort settings are saved and applied only when the popup was not cancelled and something
		// changed.
		if(sel != UODef.SelectedPopUpBtn.No)
		{
			if(isDoSort == true)
			{
				appData.savedata.replacementSort.sortMenu = (UODef.SortMenuList)sortType;
				appData.savedata.replacementSort.orderMenu = orderType;
				appData.Save();
				DoSort();
				isDoSort = false;
			}
			currentViewPhase = ViewPhase.ReplacementPopup;
		}
		else
		{
			currentViewPhase = ViewPhase.ReplacementPopup;
		}
	}
	
	// ソート選択ポップアップを呼び出し
	private void CreateUnitSortPopup()
	{
		// The popup is parented to the scene object named PopupCanvas, which must exist.
		unitSortPopup = GameObject.Instantiate(Resources.Load<UnitSortPopup>("Prefabs/UnitOrganizationView/Organization/Popup/UnitSortPopup"));
		GameObject popupParent = GameObject.Find("PopupCanvas");
		
		unitSortPopup.SortType = sortType;
		unitSortPopup.OrderSort = orderType;
		
		unitSortPopup.Init(UODef.SortKind.Unit);
		unitSortPopup.CashTransform.SetParent(popupParent.transform);
		unitSortPopup.CashTransform.localScale = Vector3.one;
		unitSortPopup.CashGameObject.SetActive(true);
	}

	/// <summary>
	/// Re-sorts the whole list but keeps pageIndex, so the same page number is redrawn with the new
	/// order.
	/// </summary>
	private void DoSort()
	{
		unitDataList = SortUtil.MultipleSort<BattalionMember>(unitDataList, SortUtil.CreateCharaSortList((UODef.SortMenuList)sortType, orderType)).ToList();
		//画面上の文言(現在のソート種別)変更
		transform.FindChild("unitListArea/sortStr").GetComponent<Text>().text = UODef.SortMenuListStr[sortType];
		
		StartCoroutine(WaitForLoadChara());
	}
	
	/// <summary>
	/// Shows the load panel and locks buttons, preloads the page's units, polls once per frame
	/// until done, then unlocks and draws the page.
	/// </summary>
	private IEnumerator WaitForLoadChara()
	{
		loadPanel.ShowUp(0.1f);
		BtnLockManager.SetLock(true);
		
		ReplacementResources.StartPreloadAssetBundles(GetDispUnit());
		
		do
		{
			yield return null;
		}
		while(ReplacementResources.IsPreloadFinished() == false);
		
		loadPanel.Hide(0.1f);
		BtnLockManager.SetLock(false);
		ChangePage(pageIndex);
		
		// The fix panel is built after the first preload, which included the current member's
		// banner through GetDispUnit.
		if(isFirst == true)
		{
			MakeFixUnitPanel(battalionUnit);
			isFirst = false;
		}
	}
	
	// プリロードというかloadPanelの表示管理
	private bool UpdateVoiceResourceLoadingPhase()
	{
		// Steps through starting the voice preload, polling it, and returning true once. It then
		// resets to GetData so it can run again.
		switch (resourceLoadStep)
		{
		case ResourceLoadStep.GetData:
			
			loadPanel.ShowUp(0.1f);
			ReplacementResources.StartPreloadVoiceAssetBundles();
			
			resourceLoadStep = ResourceLoadStep.WaitResponce;
			break;
			
		case ResourceLoadStep.WaitResponce:
			if (ReplacementResources.IsPreloadVoiceFinished())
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
	
	/// <summary>
	/// Takes the current page's slice of the sorted list. For example, page 2 with 12 units gives
	/// indices 10 to 11.
	/// </summary>
	private List<BattalionMember> GetDispUnit()
	{
		int fromIndex = pageIndex * 5;
		int toIndex = fromIndex + 5;
		if(toIndex > unitDataListCount)
		{
			toIndex = unitDataListCount;
		}
		int length = toIndex - fromIndex;

		List<BattalionMember> rangedTable = unitDataList.GetRange(fromIndex, length);

		// 選択中のは入れておく
		if(BattalionUnit != null)
		{
			rangedTable.Add(BattalionUnit);
		}
		// The current member and the chosen candidate are appended so their banners are loaded
		// too. They may duplicate entries already in the slice.
		if(IsPvPReplacement == false)
		{
			if(FixingUnit.Data != null)
			{
				rangedTable.Add(FixingUnit.Data);
			}
		}
		else
		{
			if(pvpFixingUnit.Data != null)
			{
				rangedTable.Add(pvpFixingUnit.Data);
			}
		}
		
		return rangedTable;
	}
	
	/// <summary>
	/// Starts at GetData, the enum's first member, and stays at End after success.
	/// </summary>
	private LoadStep loadStep;
	
	/// <summary>
	/// Steps of the change-list download driven by UpdateLoadingPhase.
	/// </summary>
	private enum LoadStep
	{
		GetData,
		WaitResponce,
		CreateUnitData,
		End,
	}
	
	/// <summary>
	/// Steps of the voice preload driven by UpdateVoiceResourceLoadingPhase.
	/// </summary>
	private enum ResourceLoadStep
	{
		GetData,
		WaitResponce,
		End,
	}
	
	/// <summary>
	/// Returns true only once the list is loaded, and each call advances at most one step.
	/// </summary>
	private bool UpdateLoadingPhase()
	{
		switch (loadStep)
		{
		case LoadStep.GetData:
			
			loadPanel.ShowUp(0.1f);
			
			if(isPvPReplacement)
			{
				api = Quarotor.Common.Network.WWWDef.APIType.PvPOrganizationUnitMemberChangeList;
				netManager.PostRequest(api, null);
			}
			else
			{
				api = Quarotor.Common.Network.WWWDef.APIType.OrganizationUnitMemberChangeList;
				
				unitMemberChangeList = new UnitMemberChangeList();
				// ucid falls back to 0 when the slot is empty, and idx sends the battalion number
				// plus one.
				unitMemberChangeList.ucid = battalionUnit != null ? battalionUnit.uid : 0;
				unitMemberChangeList.idx = battalionNo + 1;
				
				netManager.PostRequest<UnitMemberChangeList>(api, unitMemberChangeList);
			}
			
			loadStep = LoadStep.WaitResponce;
			break;
			
		case LoadStep.WaitResponce:
			if (netManager.WWWState == WWWDef.WWWState.Finish)
			{
				// On failure, the popup behaves as if No were pressed. currentViewPhase is already
				// Finish, so LoadData is not polled again.
				if(netManager.Result != WWWDef.Result.Success)
				{
					loadPanel.Hide(0.1f);
					BtnLockManager.SetIsUsedUGUIBtnAll(false);
					PushPopupYesNo(UODef.SelectedPopUpBtn.No);
					loadStep = LoadStep.GetData;
					return false;
				}
				LoadMemberChangeListData(netManager.GetReponsJSON());
				loadStep = LoadStep.CreateUnitData;
			}
			break;
			
		case LoadStep.CreateUnitData:
			// unitDataList refers to the deserialized member list until DoSort replaces it with a
			// sorted copy.
			if(isPvPReplacement)
			{
				unitDataList = pvpUnitJSONData.ownlist_chara.member;
				unitDataListCount = pvpUnitJSONData.ownlist_chara.member.Count;
			}
			else
			{
				unitDataList = unitJSONData.ownlist_chara.member;
				unitDataListCount = unitJSONData.ownlist_chara.member.Count;
			}
			loadStep = LoadStep.End;
			break;
			
		case LoadStep.End:
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Fills only the JSON field that matches the current mode, and the other field stays unset.
	/// </summary>
	private void LoadMemberChangeListData(string jsonStr)
	{
		if(isPvPReplacement)
		{
			pvpUnitJSONData = JsonUtil.Deserialize<PvPUnitOrganizationJSONData>(jsonStr);
		}
		else
		{
			unitJSONData = JsonUtil.Deserialize<UnitOrganizationJSONData>(jsonStr);
		}
	}
	
	/// <summary>
	/// Request body for the regular change-list API. It is serialized by netManager.PostRequest.
	/// </summary>
	private class UnitMemberChangeList
	{
		public int ucid;
		public int idx;
	}
}
