/*
 * Drives a popup in which the player picks material units to spend on one target unit, previews
 * how the unit's stats, level and skill would change, and then asks the server to carry out the
 * change. Update runs a phase machine over ViewPhase: it loads the material list through
 * UpdateLoadingPhase, sorts it, and fills the panels. It then polls buttons each frame, hands
 * control to sort, check and result sub-popups, and sends the execute request. The preview lives
 * in shared state: four AddParam accumulators, the selected material list, and Text fields whose
 * current numbers are parsed back as running totals. Init must set the target unit before the
 * first request is built, because that request uses its uid.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using UnityEngine.UI;

public class RemodelingPopup : BasePopup {
    /// <summary>
    /// Layout of the numbered pager buttons: x of the first button, y shared by every pager button,
    /// and the spacing between buttons, so button i sits at x = -129 + 56 * i (i = 2 gives -17).
    /// </summary>
    private const float PagerStartX = -129f;
    private const float PagerStartY = 3.2f;
    private const float PagerStartXGap = 56f;

	/// <summary>
	/// Local (x, y) of the five unit list panels, one row per panel index; five rows match the
	/// five-units-per-page paging used in ChangePage, GetDispUnit and SetPagerGuide.
	/// </summary>
	public static float[,] CHARA_UNIT_PANEL_POS = new float[,] { {-267.1939f, 126.4f}, {-267.1939f, 19.5f}, {-267.1939f, -87.4f}, 
						  											{-267.1939f, -194.3f}, {-267.1939f, -301.2f} };
	/// <summary>
	/// Local (x, y) of the material slots; MakeSourceArea reads row i for every i below
	/// UODef.MaxOfMaterialUnitNum, so that count cannot exceed these six rows.
	/// </summary>
	public static float[,] CHARA_SELECTEDUNIT_PANEL_POS = new float[,] {{158.7939f, 216.2072f}, {323.3f, 216.2072f}, {487.8061f, 216.2072f}, 
																		{158.7939f, 125.4f}, {323.3f, 125.4f}, {487.8061f, 125.4f}};


    private UnitOrganizationBtnLockManager btnLockManager;
    /// <summary>
    /// Fetched from the same GameObject on first use and cached, so callers can use it before or
    /// after Start.
    /// </summary>
    private UnitOrganizationBtnLockManager BtnLockManager { get { if (btnLockManager == null) { btnLockManager = GetComponent<UnitOrganizationBtnLockManager>(); } return btnLockManager; } }
	
    #region member

    /// <summary>
    /// Phases of the per-frame state machine in Update; None stops all processing, and only the
    /// transitions written in Update and the Open/Close methods link the phases.
    /// </summary>
    public  enum ViewPhase {
        None = -1,
        PopupIn,
        LoadData,
        PreLoadImageData,
        PrepareData,
        RemodelingPopup,
        ViewUnitSortPopup,
        ViewRemodelingCheckPopup,
        ViewRemodelingResultPopup,
        DoRemodeling,
        SendFinish,
        Finish,
        FinishAnimation,
        FinishWait,
    }

    /// <summary>
    /// Sub-steps of UpdateLoadingPhase: send, wait for the response and parse it, then two extra
    /// frames (LoadingEnd, End) before it reports success.
    /// </summary>
    private enum LoadStep {
        GetData,
        WaitResponce,
        LoadingEnd,
        End,
    }
    private enum ResourceLoadStep {
        GetData,
        WaitResponce,
        End,
    }

    private WWWDef.APIType api;

    [SerializeField, Header("Button")]
    private SortBtn btnSort;
    [SerializeField]
    private UGUIMenuButton btnPrev;
    [SerializeField]
    private UGUIMenuButton btnNext;
    [SerializeField]
    private UGUIMenuButton btnPopupNo;
    [SerializeField]
    private UGUIMenuButton btnPopupYes;

    [SerializeField]
    private Image charaBanner;
    [SerializeField]
    private Text remodelingUnitName;
    [SerializeField]
    private Text remodelingUnitLevel;
    [SerializeField]
    private Text remodelingUnitSkillName;
    [SerializeField]
    private Text remodelingUnitSkillLvCurrent;
    [SerializeField]
    private Text remodelingUnitSkillLvResult;
    [SerializeField]
    private Text remodelingUnitSkillExpResult;
    [SerializeField]
    private Text remodelingUnitSkillExpNextLvUp;
    [SerializeField]
    private Text lblSkillMax;
    [SerializeField]
    private Text remodelingUnitArmorStr;
    [SerializeField]
    private Text remodelingUnitVsInfantryStr;
    [SerializeField]
    private Text remodelingUnitVsArmorStr;
    [SerializeField]
    private Text remodelingUnitVsAviationStr;
    [SerializeField]
    private Text remodelingUnitArmorPlusStr;
    [SerializeField]
    private Text remodelingUnitVsInfantryPlusStr;
    [SerializeField]
    private Text remodelingUnitVsArmorPlusStr;
    [SerializeField]
    private Text remodelingUnitVsAviationPlusStr;
    [SerializeField, Header("Result")]
    private Text remodelingUnitArmorResultStr;
    [SerializeField]
    private Text remodelingUnitVsInfantryResultStr;
    [SerializeField]
    private Text remodelingUnitVsArmorResultStr;
    [SerializeField]
    private Text remodelingUnitVsAviationResultStr;
    [SerializeField]
    private Image remodelingSkillExpCurrentGauge;
    [SerializeField]
    private Image remodelingSkillExpResultGauge;
    [SerializeField]
    private Text remodelingUnitExpGet;
    [SerializeField]
    private Image remodelingUnitExpGauge;
    [SerializeField]
    private GameObject skillPanelBlinder;

    private GameObject remodelingCheckPopupObj;
    private GameObject remodelingResultPopupObj;
    private GameObject remodelingEffectsObj;
    public  GameObject remodelingEffectsPrefab;
    private GameObject resultBtnObj;
    public  GameObject resultBtnPrefab;

    /// <summary>
    /// currentViewPhase selects the Update branch; the backup records which phase finished a
    /// request so SendFinish knows which result to handle.
    /// </summary>
    private ViewPhase currentViewPhase;
    private ViewPhase currentViewPhaseBackup;
    private bool isClose;

    private UODef.SelectedPopUpBtn select;
    /// <summary>
    /// Hides the inherited member of the same name; assigned in Start and used only to play the
    /// close animation.
    /// </summary>
    private new Animator animator;

    /// <summary>
    /// Parsed list response: it holds the material candidates, the ext and cut values that cap each
    /// stat gain, skill progress, and the level exp table; its cut values and skill are overwritten
    /// after each successful remodel.
    /// </summary>
    private PvPBattalionUnit resRemodelingList;
    private ResDoRemodeledUnit resDoRemodeledData;
    /// <summary>
    /// Skill exp steps decoded from the response; index 0 is the exp needed for the next skill
    /// level, and 0 there marks the skill as maxed.
    /// </summary>
    private List<int> nextSkillLvExps;
    /// <summary>
    /// Per-level exp table decoded once; ReloadAddExpAndLv indexes it by the number of levels the
    /// preview has already gained.
    /// </summary>
    private List<int> nextLvExps;
    /// <summary>
    /// Net number of level-ups the current preview predicts; ResetAddParam removes that many
    /// leading entries from nextLvExps and zeroes it.
    /// </summary>
    private int predictLvupCount;

    private BattalionMember remodelingUnit;
    
    /// <summary>
    /// Five reusable list panels built in Start; ChangePage refills them with the current page's
    /// units instead of creating new ones.
    /// </summary>
    private List<UnitInfomationMaterialObj> units = new List<UnitInfomationMaterialObj>();
    /// <summary>
    /// All material candidates, taken from the list response's mat_list, reordered by DoSort and
    /// shrunk by DeleteMaterialUnit after each remodel.
    /// </summary>
    private List<BattalionMember> unitDataList = new List<BattalionMember>();

    /// <summary>
    /// Uids of every material consumed by successful remodels in this popup; collected in
    /// SendFinish and handed to UnitList when the popup finishes.
    /// </summary>
    private List<int> materialUnitUid = new List<int>();
    private List<MaterialPanel> selectedMaterialUnitObj = new List<MaterialPanel>();
    /// <summary>
    /// Selected materials in selection order; entry i is drawn in material slot i, so removing one
    /// shifts the later ones forward.
    /// </summary>
    private List<BattalionMember> selectedMaterialUnit = new List<BattalionMember>();

    /// <summary>
    /// Running gains per stat from the selected materials, each capped by what the response allows;
    /// replaced wholesale by ResetAddParam.
    /// </summary>
    private AddParam addParamArmor = new AddParam();
    private AddParam addParamVsInfantry = new AddParam();
    private AddParam addParamVsArmor = new AddParam();
    private AddParam addParamVsAviation = new AddParam();
    private AddParam addParamVsSkillLvResult = new AddParam();
    private AddParam addParamVsSkillExpResult = new AddParam();

    /// <summary>
    /// White for unchanged values, cyan-like for a pending gain, orange-red when the stat has no
    /// room left to grow.
    /// </summary>
    private Color32 paramNormalColor = new Color32(255, 255, 255, 255);
    private Color32 paramPlusColor = new Color32(50, 255, 248, 255);
    private Color32 paramMaxColor = new Color32(255, 112, 68, 255);

    private List<PagerGuideBtn> pagerGuideBtn = new List<PagerGuideBtn>();

    /// <summary>
    /// maxPage is ceil(unit count / 5) but never below 1; pageIndex is the zero-based page on
    /// screen.
    /// </summary>
    private int maxPage;
    private int pageIndex;

    public UnitOrganizationBtnLockManager.BtnState._LIST_ playBtnState;

    /// <summary>
    /// 閉じるフラグ。モーダルウィンドウ以外では使わないよておｋ
    /// </summary>
    public bool IsClose
    {
        get { return isClose; }
        set { isClose = value; }
    }

    public UODef.SelectedPopUpBtn Select
    {
        // The last popup button choice recorded by PushPopupYesNo or a Close method.
        get { return select; }
    }

    public PvPBattalionUnit UnitJSONData {
        get { return resRemodelingList; }
    }

    public List<UnitInfomationMaterialObj> Units {
        get { return units; }
    }

    public List<int> MaterialUnitUid {
        get { return materialUnitUid; }
    }

    public BattalionMember RemodelingUnit {
        get { return remodelingUnit; }
    }

    // ページガイド
    private PagerGuideBtn pagerGuideHeadBtn;
    private PagerGuideBtn pagerGuideTailBtn;

    public List<PagerGuideBtn> PagerGuideBtn {
        get { return pagerGuideBtn; }
    }

    // ソート
    private UnitSortPopup unitSortPopup;
    /// <summary>
    /// Default only; Init overwrites it with the saved order before the first sort.
    /// </summary>
    private SortUtil.OrderMenuList orderType = SortUtil.OrderMenuList.Descending;

    // 全てのリソースを管理
    public RemodelingResourceManager RemodelingResources {
        // Lazily fetched from this GameObject, like BtnLockManager.
        get {  if(remodelingResources == null) { remodelingResources = GetComponent <RemodelingResourceManager> (); }	return remodelingResources;	}
    }
    private GameObject dischargeCheckPopupObj;
    private GameObject dischargeResultPopupObj;

    /// <summary>
    /// Set when the sort popup returns a different sort key or order; CloseUnitSortPopup saves and
    /// resorts only while it is set, then clears it.
    /// </summary>
    private bool isDoSort;
    private int sortType;

    private RemodelingResourceManager remodelingResources;

    private ResourceLoadStep resourceLoadStep;

    /// <summary>
    /// WaitForLoadChara calls SetResultPanel only on the first preload that completes, then clears
    /// this.
    /// </summary>
    private bool isFirst = true;
    #endregion

    #region method
    protected override void Awake() {
        base.Awake();
        pageIndex = 0;
    }

	void OnDestroy()
	{
		// Releases assets that nothing references any more, such as those loaded for the panels of
		// this popup.
		Resources.UnloadUnusedAssets();
	}

    // Use this for initialization
    void Start()
    {
        // Reports that this view was opened, then starts the state machine at PopupIn and builds
        // every panel before the first Update runs.
        UAEventSender.SendViewCallEvent(this.GetType().FullName);

        currentViewPhase = ViewPhase.PopupIn;

        animator = GetComponent<Animator>();

        MakeUnitsListPanel();
        MakeSourceArea();
        // Sort label stays blank until DoSort writes the name of the active sort.
        transform.FindChild("listArea/sortStr").GetComponent<Text>().text = string.Empty;
		MakePagerGuide();
    }

    /// <summary>
    /// 再建造対象のユニットを設定する
    /// </summary>
    public void Init(BattalionMember unit, bool isPvPReplacement_ = false)
    {
        // The target must be set before Update first reaches the LoadData phase, because the list
        // request is built from its uid.
        remodelingUnit = unit;
        // Restores the saved sort key and order; DoSort applies them when the list arrives.
        sortType = (int)appData.savedata.remodelingSort.sortMenu;
        orderType = appData.savedata.remodelingSort.orderMenu;
        // Without a list response yet, this only creates zeroed accumulators without caps.
        ResetAddParam();
        // The blinder covers the skill panel when the unit has no skill.
        SetSkillPanel(!CommonDef.IsNullOrEmpty(unit.skill));
        // Yes stays disabled until SelectedMaterialUnit has at least one material.
        SetPopupYesEnable(false);
    }

    /// <summary>
    /// スキルパネルの有効無効
    /// </summary>
    private void SetSkillPanel(bool isActive)
    {
        skillPanelBlinder.SetActive(!isActive);
    }

    System.Collections.IEnumerator WaitForLoadChara()
    {
        // Shows the loading panel and locks buttons while asset bundles for the visible units are
        // preloaded; it yields once and then polls each frame until the preload reports done.
        loadPanel.ShowUp();
        BtnLockManager.SetLock(true);
        // GetDispUnit covers the current page, the target and every filled material slot.
        RemodelingResources.StartPreloadAssetBundles(GetDispUnit());
        yield return null;
        while (!RemodelingResources.IsPreloadFinished())
        {
            yield return null;
        }
        loadPanel.Hide();
        BtnLockManager.SetLock(false);
        // Redraws whatever page pageIndex names when loading ends, so the page shown is decided
        // only at that moment.
        ChangePage(pageIndex);
        if (isFirst) {
            SetResultPanel();
            isFirst = false;
        }
    }

	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update()
	{
		// Runs once per frame; each case handles the current phase and may move to the next, so
		// most transitions show their effect on the following frame.
		switch (currentViewPhase) {
		case ViewPhase.None:
			break;
		//初期化待ち
		case ViewPhase.PopupIn:
			// Moves on one frame after opening, so Init and Start have both run before the first
			// request.
			currentViewPhase = ViewPhase.LoadData;
			break;
		// データ取得
		case ViewPhase.LoadData:
			// True only after the response is parsed and two more frames pass; on a failed request
			// UpdateLoadingPhase itself switches to Finish through PushPopupYesNo.
			if( UpdateLoadingPhase (WWWDef.APIType.OrganizationCharaCustomList) ) {
				currentViewPhase = ViewPhase.PreLoadImageData;
			}
			break;
		case ViewPhase.PreLoadImageData:
			// Sorts the freshly loaded list and starts the preload coroutine; PrepareData does not
			// wait for that coroutine.
			DoSort();
			currentViewPhase = ViewPhase.PrepareData;
			break;
		//
		case ViewPhase.PrepareData:

			loadPanel.Hide();

			// SetResultPanel draws with accumulators that have no caps yet, so ResetAddParam
			// applies the response's caps and ReloadResultArea draws again.
			SetResultPanel();
			ResetAddParam();

			ReloadResultArea();

            ReloadExpGauge(remodelingUnitExpGauge, remodelingUnit.exp, remodelingUnit.exp_max);

            // Five units per page; the pager needs the final list size, so it is set after
            // loading.
            SetPagerGuide(unitDataList.Count, 5, UODef.MaxOfPagerGuide);
            currentViewPhase = ViewPhase.RemodelingPopup;
			break;
		//
		case ViewPhase.RemodelingPopup:

            // ボタンのブリンク判定
            BtnLockManager.CheckIsBlink();

            // ソート
            if (btnSort.ClickAction()) {
                OpenUnitSortPopup();
                break;
            }

            //素材ユニット選択
            foreach (UnitInfomationMaterialObj data in Units) {
                if (data.btnListSelect.ClickAction()) {
                    // Clicking a list unit toggles its selection, because SelectedMaterialUnit
                    // removes an already-selected uid.
                    SelectedMaterialUnit(data.Data, data.unitIndex);
                    break;
                }
            }

            //素材ユニット解除
            foreach (MaterialPanel unit in selectedMaterialUnitObj) {
                // A material slot that reports release sends its unit back through the same
                // toggle, which removes it.
                if (unit.GetComponent<MaterialPanel>().IsRelease) {
                    SelectedMaterialUnit(unit.Data, 0);
                    break;
                }
            }

            // ページガイド
            if (pagerGuideHeadBtn.ClickAction()) {
                PushPagerGuideBtn(pagerGuideHeadBtn.PageNo);
                break;
            } else if (pagerGuideTailBtn.ClickAction()) {
                PushPagerGuideBtn(pagerGuideTailBtn.PageNo);
                break;
            }

            // ページング操作
            if (btnPrev.ClickAction()) {
                PushPagerBtn(UODef.PagerBtn.Prev);
                break;
            } else if (btnNext.ClickAction()) {
                PushPagerBtn(UODef.PagerBtn.Next);
                break;
            }

			// 再建造ボタンクリック
			if ( btnPopupYes.ClickAction() ) {
                OpenRemodelingCheckPopup();
				break;
			}
			if( btnPopupNo.ClickAction() ) {
                PushPopupYesNo(UODef.SelectedPopUpBtn.No);
				break;
			}

            // ページ直接操作
            foreach (PagerGuideBtn btn in PagerGuideBtn) {
                if (btn.ClickAction()) {
                    PushPagerGuideBtn(btn.PageNo);
                    break;
                }
            }

			break;
        //
        case ViewPhase.ViewUnitSortPopup:

            // Waits until the sort popup flags itself closed, then compares its settings with the
            // current ones to decide whether to resort.
            if (unitSortPopup != null && unitSortPopup.IsClose) {

                // sortType and orderType are updated whichever button closed the popup; only
                // saving and resorting depend on the choice.
                if (sortType != unitSortPopup.SortType) {
                    isDoSort = true;
                    sortType = unitSortPopup.SortType;
                }
                if (orderType != unitSortPopup.OrderSort) {
                    isDoSort = true;
                    orderType = unitSortPopup.OrderSort;
                }

                CloseUnitSortPopup(unitSortPopup.Select);
            }
            break;
        //
        case ViewPhase.ViewRemodelingCheckPopup:
            // Polls the check popup each frame; its Select decides between sending the request and
            // going back to selection.
            if (remodelingCheckPopupObj != null && remodelingCheckPopupObj.GetComponent<RemodelingCheckPopup>().IsClose) {
                CloseRemodelingCheckPopup(remodelingCheckPopupObj.GetComponent<RemodelingCheckPopup>().Select);
            }
            break;
        //
        case ViewPhase.ViewRemodelingResultPopup:
            // Closing the result popup always counts as Yes; return leaves Update at once for this
            // frame.
            if (remodelingResultPopupObj.GetComponent<RemodelingResultPopup>().IsClose) {
                CloseRemodelingResultPopup(UODef.SelectedPopUpBtn.Yes);
                return;
            }
            break;
        //
        case ViewPhase.DoRemodeling:
			// Sends the execute request and polls it; on success the phase is saved so SendFinish
			// can tell which request finished, and on failure UpdateLoadingPhase returns to
			// RemodelingPopup.
			if( UpdateLoadingPhase (WWWDef.APIType.OrganizationCharaCustomDo) ) {
                currentViewPhaseBackup = currentViewPhase;
                currentViewPhase = ViewPhase.SendFinish;
			}
            break;
        //
        case ViewPhase.SendFinish:
            loadPanel.Hide();

            // Only a finished execute request is handled here; the consumed uids are copied now
            // because DeleteMaterialUnit clears selectedMaterialUnit when the result popup closes.
            switch (currentViewPhaseBackup) {
                case ViewPhase.DoRemodeling:
                    foreach (var data in selectedMaterialUnit) {
		                MaterialUnitUid.Add(data.uid);
                    }
                    OpenRemodelingResultPopup();

                    currentViewPhase = ViewPhase.ViewRemodelingResultPopup;
                    break;
            }
            break;
        //
		case ViewPhase.Finish:

            // Hands every consumed uid to a UnitList under the object named Canvas, if one exists.
            if (GameObject.Find("Canvas").GetComponentInChildren<UnitList>() != null) {
                GameObject.Find("Canvas").GetComponentInChildren<UnitList>().DeletedUnitUid = materialUnitUid;
            }

            // FinishAnimation then idles until AnimationEnd_RemodelingPopupOut moves the phase to
            // FinishWait.
            animator.Play("RemodelingPopupOut");
            currentViewPhase = ViewPhase.FinishAnimation;
			break;
		case ViewPhase.FinishAnimation:
			break;
		case ViewPhase.FinishWait:
            // Stops the state machine and raises IsClose for the owner.
            currentViewPhase = ViewPhase.None;
            IsClose = true;
			break;
			
		}
	}


    /// <summary>
    /// ユニットリストのサブウィンドウを生成
    /// </summary>
    private void MakeUnitsListPanel()
    {
		// Builds the five list panels hidden; ChangePage shows only those that have a unit.
		for (int i = 0; i < 5; ++i) {
			var obj = Instantiate(Resources.Load<UnitInfomationMaterialObj>("Prefabs/UnitOrganizationView/Organization/UnitInfomationMaterial"));
			var parent = gameObject.transform.FindChild("listArea").gameObject;
			obj.transform.SetParent(parent.transform);
			obj.transform.localPosition = new Vector3(CHARA_UNIT_PANEL_POS[i, 0], CHARA_UNIT_PANEL_POS[i, 1], 0);
			obj.transform.localScale = Vector3.one;
			obj.gameObject.SetActive(false);
			Units.Add(obj);
		}
    }

    /// <summary>
    /// ユニット一覧のサブウィンドウのページ制御
    /// </summary>
    private void ChangePage(int pageNo)
    {
        // Example with 12 units: page 0 has 12 left and shows 5; page 2 has 12 - 10 = 2 left, so
        // it shows units 10 and 11. A page past the end gives a negative count, and no panel is
        // filled.
        int dispNum = 5;                                // 表示するユニット数
        int restUnitNum = unitDataList.Count - pageNo * 5;     // 残りのユニット識別子数

        // 残りのユニットのネタが5つある場合は、5つ表示する。
        // ある場合は、その数だけ表示する。
        if (restUnitNum < 5) {
            dispNum = unitDataList.Count - 5 * pageNo;
        }

        int firstDataListNo = 5 * pageNo;
        // 表示オブジェクトを一度更新、負の数を超えない。
        {
			// Every panel is cleared and hidden first, so panels past the last unit on a short
			// page show no stale data.
			for (int i = 0; i < 5; ++i) {
                Units[i].ClearPanel();
                Units[i].transform.gameObject.SetActive(false);
			}

            for (int i = 0; i < dispNum; i++) {
                // Each panel receives its absolute index in unitDataList, not its slot number.
                Units[i].SetUnitData(unitDataList[firstDataListNo + i], firstDataListNo + i);
                Units[i].MakePanel(0);
                Units[i].transform.gameObject.SetActive(true);
            }
        }

        // Frames, Prev/Next and pager colours all depend on the new page, so they are refreshed
        // after the panels.
        setSelectedMaterialUnitFrame();
        ReloadPrevNextBtn();
        ReloadPagerGuideBtn();
    }

    /// <summary>
    /// ページボタンを押した動作
    /// </summary>
    public void PushPagerBtn(UODef.PagerBtn btn)
    {
        // No bounds check here; pageIndex stays in range only because ReloadPrevNextBtn hides Prev
        // on page 0 and Next on the last page.
        if (btn == UODef.PagerBtn.Next) {
            pageIndex++;
        }

        if (btn == UODef.PagerBtn.Prev) {
            pageIndex--;
        }

        // The page is redrawn by the coroutine after its units' assets are preloaded.
        StartCoroutine(WaitForLoadChara());
    }

    /// <summary>
    /// もどるボタンとすすむボタンの有効無効
    /// </summary>
    private void ReloadPrevNextBtn()
    {
        ReloadPrevNextBtn(maxPage, pageIndex);
    }

    private void ReloadPrevNextBtn(int maxPage, int pageIndex)
    {
        // Example with maxPage 3: Prev is hidden on page 0, and Next is hidden on page 2, the last
        // page.
        btnPrev.CashGameObject.SetActive(pageIndex != 0);
        btnNext.CashGameObject.SetActive(pageIndex < maxPage - 1);
    }

    /// <summary>
    /// 素材ユニットエリアのサブウィンドウを生成
    /// </summary>
    private void MakeSourceArea()
    {
        // Material slots stay active when empty, unlike the list panels, so the empty slots remain
        // visible.
        for (int i = 0; i < UODef.MaxOfMaterialUnitNum; i++) {
			var obj = Instantiate(Resources.Load<MaterialPanel>("Prefabs/UnitOrganizationView/Organization/MaterialPanel"));
			var parent = gameObject.transform.FindChild("sourceArea").gameObject;
			obj.transform.SetParent(parent.transform);
            obj.transform.localPosition = new Vector3(CHARA_SELECTEDUNIT_PANEL_POS[i, 0], CHARA_SELECTEDUNIT_PANEL_POS[i, 1], 0);
			obj.transform.localScale = Vector3.one;
			obj.gameObject.SetActive(true);
			selectedMaterialUnitObj.Add(obj);
        }
    }

    /// <summary>
    /// 素材ユニットを選択する
    /// </summary>
    /// 素材ユニットが選択された場合の動作
    /// @param member   選択されたユニット
    public void SelectedMaterialUnit(BattalionMember member, int index)
    {
        // Searches the selection by uid; when a match is found, cnt holds its position for
        // RemoveAt.
        bool isAlreadySelected = false;
        int cnt = 0;
        foreach (BattalionMember unit in selectedMaterialUnit) {
            if (unit.uid == member.uid) {
                isAlreadySelected = true;
                break;
            }
            cnt++;
        }

        if (!isAlreadySelected) {
            // When the selection is full, a new pick is ignored; setSelectedMaterialUnitFrame has
            // already set that panel's sound to NGAct.
            if(selectedMaterialUnit.Count < UODef.MaxOfMaterialUnitNum) {
                selectedMaterialUnit.Add(member);
                // Order matters: stat accumulators, then preview level/exp text, then skill
                // preview, each fed the same material with the sign of the action.
                ReloadAddParam(member, true);
                ReloadAddExpAndLv(remodelingUnit, member, false); 
                ReloadSkillParamResult(false, member);
            }
        } else {
            // Removal repeats the same three updates with the sign reversed, so the preview
            // returns to its earlier values.
            selectedMaterialUnit.RemoveAt(cnt);
            ReloadAddParam(member, false);
            ReloadAddExpAndLv(remodelingUnit, member, true);
            ReloadSkillParamResult(true, member);
            
        }

        setSelectedMaterialUnitFrame();
        ReloadSourceArea();
        ReloadResultArea();

		// Execution is possible only with at least one material, which MakeWWWCharaCustomDo also
		// requires to build its id list.
		SetPopupYesEnable( selectedMaterialUnit.Count > 0 );
    }

    /// <summary>
    /// 素材ユニット選択状態のビジュアルを設定する
    /// </summary>
    private void setSelectedMaterialUnitFrame()
    {
		// For each filled panel the defaults are frame off and the normal sound; when the
		// selection is full the sound becomes NGAct, and a selected unit gets its frame and the
		// Cancel sound, because it can still be removed.
		for (int i = 0; i < 5; ++i) {
            if (Units[i].Data != null) {
				Units[i].transform.Find("listSelectFrame").gameObject.SetActive(false);

                //SE制御
				Units[i].btnListSelect.ActPlaySound = GenAudioRes.SEClips.DecideNormal;
			    if(selectedMaterialUnit.Count >= UODef.MaxOfMaterialUnitNum) {
					Units[i].btnListSelect.ActPlaySound = GenAudioRes.SEClips.NGAct;
			    }
				
				foreach (var member in selectedMaterialUnit) {
					if (Units[i].Data.uid == member.uid) {
						Units[i].transform.Find("listSelectFrame").gameObject.SetActive(true);
						Units[i].btnListSelect.ActPlaySound = GenAudioRes.SEClips.Cancel;
					}
				}
			}
		}
	}

    /// <summary>
    /// 追加パラメータを設定する。
    /// </summary>
    /// @param material 素材となるユニット
    /// @param isAdd    加算するかどうか
    public void ReloadAddParam(BattalionMember material, bool isAdd)
    {
        // Adds or subtracts the material's four stat bonuses; AddParam keeps each running sum at
        // zero or above and tracks how much room is left.
        addParamArmor.setParam(material.add_def, isAdd);
        addParamVsInfantry.setParam(material.add_sol, isAdd);
        addParamVsArmor.setParam(material.add_amr, isAdd);
        addParamVsAviation.setParam(material.add_fly, isAdd);
    }

    /// <summary>
    /// 追加パラメータを初期化する
    /// </summary>
    public void ResetAddParam()
    {
        // Fresh objects discard every selected material's contribution; the skill exp accumulator
        // is not recreated here.
        addParamArmor = new AddParam();
        addParamVsInfantry = new AddParam();
        addParamVsArmor = new AddParam();
        addParamVsAviation = new AddParam();
        addParamVsSkillLvResult = new AddParam();
        if (resRemodelingList != null) {
            // Stores each stat's ext and cut; when they are equal, SetAddedBaseParamText shows the
            // stat in the max colour.
            addParamArmor.init(resRemodelingList.ext, resRemodelingList.cut_def);
            addParamVsInfantry.init(resRemodelingList.ext, resRemodelingList.cut_sol);
            addParamVsArmor.init(resRemodelingList.ext, resRemodelingList.cut_amr);
            addParamVsAviation.init(resRemodelingList.ext, resRemodelingList.cut_fly);


            // Runs only for a target whose kind is 1.
            if(remodelingUnit.kind - 1 == 0) {
                addParamVsSkillExpResult.init(100, resRemodelingList.skill.add_exp);
                addParamVsSkillLvResult.init(resRemodelingList.skill.lv, resRemodelingList.skill.lv);
            }
        }
        if (resRemodelingList != null) {
            // The gain cap is ext minus cut; for example ext 10 and cut 7 leave 3 more points,
            // while ext equal to cut gives a cap of 0 and marks the stat maxed at once.
            addParamArmor.setParamMax(resRemodelingList.ext - resRemodelingList.cut_def, remodelingUnit.def);
            addParamVsInfantry.setParamMax(resRemodelingList.ext - resRemodelingList.cut_sol, remodelingUnit.atk_sol);
            addParamVsArmor.setParamMax(resRemodelingList.ext - resRemodelingList.cut_amr, remodelingUnit.atk_amr);
            addParamVsAviation.setParamMax(resRemodelingList.ext - resRemodelingList.cut_fly, remodelingUnit.atk_fly);

            if(!CommonDef.IsNullOrEmpty(remodelingUnit.skill)) {
                addParamVsSkillExpResult.setParamMax(resRemodelingList.skill.add_exp, remodelingUnit.skill[0].lv);
                addParamVsSkillLvResult.setParamMax(resRemodelingList.skill.add_exp, remodelingUnit.skill[0].lv);
            }

        }

        // The level exp table is decoded only once; after a remodel it is trimmed below instead of
        // decoded again.
        if (resRemodelingList != null && nextLvExps == null) {
            nextLvExps = DecodeNextExps(resRemodelingList.next_exp);
        }

        // Example: a preview that predicted 2 level-ups removes entries 0 and 1, so index 0 then
        // belongs to the unit's new level.
        if (predictLvupCount > 0) {
            // 未使用分を削除する。
            nextLvExps.RemoveRange(0, predictLvupCount);
        }
        remodelingUnitLevel.color = Color.white;
        remodelingUnitExpGet.color = Color.white;
        predictLvupCount = 0;
    }

    /// <summary>
    /// Keeps the previewed level and leftover exp in two Text fields and reads them back each time.
    /// levelDiff, the levels gained so far, indexes nextLvExps, whose entry is the exp that
    /// finishes that level.
    /// </summary>
    private void ReloadAddExpAndLv(BattalionMember target, BattalionMember material, bool isRelease)
    {
        int incAddExp = isRelease ? -1 : 1;

        // A target already at its maximum level gets no exp preview.
        if(target.lv >= UnitDef.GetMaxLv(target)) { return; }

        if (material.add_exp > 0) {
            // The preview totals come from the displayed text, so that text must always hold plain
            // integers.
            int targetLv = int.Parse(remodelingUnitLevel.text);
            int levelDiff = targetLv - target.lv;
            int hasExp = int.Parse(remodelingUnitExpGet.text);

            int addExp = incAddExp * material.add_exp;

            if (nextLvExps == null || nextLvExps.Count < 0) { return; }

            int[] nextLvs = nextLvExps.ToArray();

            // 次のLvupに必要な残りの合計経験値
            int restAdd = nextLvs[levelDiff] - hasExp;
            if (addExp - restAdd >= 0) {
                // A level-up is counted only below the maximum level and while the table has a
                // further entry; otherwise the exp simply accumulates.
                if (targetLv < UnitDef.GetMaxLv(target) && levelDiff + 1 < nextLvs.Length) {
                    targetLv++;
                    levelDiff++;
                    predictLvupCount++;
                    hasExp = addExp - restAdd;
                }else {
                    hasExp += addExp;
                }
                // Spends whole levels while the leftover exceeds the next entry; the loop stops at
                // the maximum level or at the table's end.
                for (; hasExp > nextLvs[levelDiff] && levelDiff + 1 < nextLvs.Length; levelDiff++) {
                    if( targetLv >= UnitDef.GetMaxLv(target) && levelDiff + 1 < nextLvs.Length) { break; }
                    hasExp -= nextLvs[levelDiff];
                    targetLv++;
                    predictLvupCount++;
                }
              //大量の素材を外した場合
            } else if (addExp < 0 && hasExp + addExp < 0) {
                targetLv--;
                levelDiff--;
                predictLvupCount--;
                hasExp += addExp;
                hasExp = nextLvs[levelDiff] + hasExp;
                while (hasExp < 0) {
                    targetLv--;
                    levelDiff--;
                    predictLvupCount--;
                    hasExp += nextLvs[levelDiff];
                }
            } else {
                // The change stays inside the current level, so only the leftover moves.
                hasExp += addExp;
            }

            remodelingUnitLevel.text = targetLv.ToString();
            remodelingUnitExpGet.text = hasExp.ToString();

            ReloadExpGauge(remodelingUnitExpGauge, hasExp, nextLvs[levelDiff]);

            // Cyan marks values that differ from the unit's real level or exp.
            remodelingUnitLevel.color = targetLv == target.lv ? Color.white : Color.cyan;
            remodelingUnitExpGet.color = hasExp == target.exp ? Color.white : Color.cyan;
        }
    }

    /// <summary>
    /// 結果パネルを表示する
    /// </summary>

    public void SetResultPanel()
    {
        // Level, exp and stats come from the unit, but skill level and skill exp come from the
        // list response, so a unit with a skill needs that response loaded first.
        charaBanner.sprite = RemodelingResourceManager.Instance.GetBannerSprite(RemodelingUnit);
        remodelingUnitName.text = remodelingUnit.nickname;
        // Rewriting these texts discards any level preview; callers pair this with ResetAddParam
        // so predictLvupCount matches.
        remodelingUnitLevel.text = remodelingUnit.lv.ToString();
        remodelingUnitExpGet.text = remodelingUnit.exp.ToString();
        remodelingUnitArmorStr.text = remodelingUnit.def.ToString();
        remodelingUnitVsInfantryStr.text = remodelingUnit.atk_sol.ToString();
        remodelingUnitVsArmorStr.text = remodelingUnit.atk_amr.ToString();
        remodelingUnitVsAviationStr.text = remodelingUnit.atk_fly.ToString();
        if (!CommonDef.IsNullOrEmpty(remodelingUnit.skill)) {
            remodelingUnitSkillName.text = remodelingUnit.skill[0].title;
            remodelingUnitSkillLvCurrent.text = resRemodelingList.skill.lv.ToString();
            remodelingUnitSkillLvResult.text = resRemodelingList.skill.lv.ToString();
            remodelingUnitSkillLvResult.color = Color.white;
            // JSONから持ってくる
            remodelingUnitSkillExpResult.text = resRemodelingList.skill.now_exp.ToString();
            // Decoded again on every call, so it follows the skill data copied in after each
            // remodel.
            nextSkillLvExps = DecodeNextExps(resRemodelingList.skill.next_exp);
        }
        if(nextSkillLvExps != null)
        {
            remodelingUnitSkillExpNextLvUp.text = nextSkillLvExps[0].ToString();
            //次のスキルLvUpまでに必要なEXPが0だったらSkillレベルMaxと認識して処理進める
            if(nextSkillLvExps[0] == 0) {
                lblSkillMax.enabled = true;
                lblSkillMax.text = "Skill Lv Max!";
            } else {
                lblSkillMax.enabled = false;
            }

        }

        // Draws the stat rows with the current accumulators and reveals the parameter panel.
        ReloadResultArea();
        transform.FindChild("resultArea/param").gameObject.SetActive(true);
    }

    /// <summary>
    /// 素材エリアのデータを更新
    /// </summary>
    public void ReloadSourceArea()
    {
		// Slots past the selection count are cleared, so a removal shows the later materials
		// shifted forward.
		for (int i = 0; i < UODef.MaxOfMaterialUnitNum; ++i) {
			if (i < selectedMaterialUnit.Count) {
                selectedMaterialUnitObj[i].SetMaterialData(selectedMaterialUnit[i]);
            } else {
                selectedMaterialUnitObj[i].ClearMaterialDetail();
            }
        }
    }

    /// <summary>
    /// 結果エリアのデータを更新
    /// </summary>
    public void ReloadResultArea()
    {
        // Each stat has three texts: base plus capped gain, the gain in brackets, and the points
        // still available. The methods return the same Text they receive, so these assignments
        // keep the same objects.
        remodelingUnitArmorStr = SetAddedBaseParamText(remodelingUnitArmorStr, remodelingUnit.def, addParamArmor);
        remodelingUnitVsInfantryStr = SetAddedBaseParamText(remodelingUnitVsInfantryStr, remodelingUnit.atk_sol, addParamVsInfantry);
        remodelingUnitVsArmorStr = SetAddedBaseParamText(remodelingUnitVsArmorStr, remodelingUnit.atk_amr, addParamVsArmor);
        remodelingUnitVsAviationStr = SetAddedBaseParamText(remodelingUnitVsAviationStr, remodelingUnit.atk_fly, addParamVsAviation);

        remodelingUnitArmorPlusStr = SetAddParamText(remodelingUnitArmorPlusStr, addParamArmor);
        remodelingUnitVsInfantryPlusStr = SetAddParamText(remodelingUnitVsInfantryPlusStr, addParamVsInfantry);
        remodelingUnitVsArmorPlusStr = SetAddParamText(remodelingUnitVsArmorPlusStr, addParamVsArmor);
        remodelingUnitVsAviationPlusStr = SetAddParamText(remodelingUnitVsAviationPlusStr, addParamVsAviation);

        // The skill gauges are drawn only for a unit that has a skill and a decoded exp table; the
        // result gauge reads back the previewed skill exp text.
        if (!CommonDef.IsNullOrEmpty(remodelingUnit.skill) && nextSkillLvExps != null) {
            remodelingUnitSkillExpNextLvUp.text = nextSkillLvExps[0].ToString();

            InitSkillExpCurrentGauge(resRemodelingList.skill.now_exp, nextSkillLvExps[0]);
            SetAddSkillExpResultGauge(int.Parse(remodelingUnitSkillExpResult.text), int.Parse(remodelingUnitSkillExpNextLvUp.text));
        }

        // Goes to the four-argument overload with isResult true, which shows the remaining points
        // instead of the gain.
        remodelingUnitArmorResultStr = SetAddParamText(remodelingUnitArmorResultStr, addParamArmor, remodelingUnit.def, true);
        remodelingUnitVsInfantryResultStr = SetAddParamText(remodelingUnitVsInfantryResultStr, addParamVsInfantry, remodelingUnit.atk_sol, true);
        remodelingUnitVsArmorResultStr = SetAddParamText(remodelingUnitVsArmorResultStr, addParamVsArmor, remodelingUnit.atk_amr, true);
        remodelingUnitVsAviationResultStr = SetAddParamText(remodelingUnitVsAviationResultStr, addParamVsAviation, remodelingUnit.atk_fly, true);
    }

    
    // 素材ユニット選択・解除による経験値の処理
    private void ReloadSkillParamResult(bool isRelease, BattalionMember matMember)
    {
        DebugEx.Log("素材選択後のパネル更新");
        // Signs the material's skill exp: +1 when selecting, -1 when releasing.
        int matType = 1;
        if(isRelease) {
            matType = -1;
        }

        // Only a material with the same cid as the target changes the skill preview.
        if (matMember.cid == remodelingUnit.cid) {
            
           //スキル経験値増減
            if(resRemodelingList != null && resRemodelingList.skill != null) {
                // The exp from the response's skill add_exp is added or removed per material, and
                // the total never drops below 0.
                SetAddSkillExpResultText(remodelingUnitSkillExpResult, matType * resRemodelingList.skill.add_exp);
            }
            if (nextSkillLvExps != null && nextSkillLvExps.Count > 0) {
                SetAddSkillExpResultGauge(int.Parse(remodelingUnitSkillExpResult.text), nextSkillLvExps[0]);
            }

            //スキルLv後
            int resultSkillExp = int.Parse(remodelingUnitSkillExpResult.text);
            int nextSkillLvupExp = int.Parse(remodelingUnitSkillExpNextLvUp.text);
            int currentSkillLv = int.Parse(remodelingUnitSkillLvCurrent.text);

            // A next-level value of 0 means the skill is maxed, so no level is computed.
            if (nextSkillLvupExp != 0 && resultSkillExp >= nextSkillLvupExp) {
                int preLevelupExp = 0;
                int newSkillLv = currentSkillLv;

                // Adds the steps up in turn and counts each one covered. Example: steps [100, 200,
                // 0] with 350 exp: 100 and 300 both fit, and the 0 entry stops the loop, so the
                // shown level is current + 2.
                for (int i = 0; i < nextSkillLvExps.Count; ++i) {
                    preLevelupExp += nextSkillLvExps[i];
                    if (preLevelupExp > resultSkillExp || nextSkillLvExps[i] == 0) {
                        break;
                    }
                    newSkillLv++;
                }

                remodelingUnitSkillLvResult.text = newSkillLv.ToString();
                remodelingUnitSkillLvResult.color = Color.cyan;
            } else {
                remodelingUnitSkillLvResult.text = currentSkillLv.ToString();
                remodelingUnitSkillLvResult.color = Color.white;
            }
        }
    }

    /// <summary>
    /// 素材ユニットの選択・解除による増減を反映させる
    /// </summary>
    private Text SetAddedBaseParamText(Text paramText, int baseParam, AddParam addParam)
    {
        // Example: def 50 with a capped gain of 3 shows 53 in the plus colour; ext equal to cut
        // shows the max colour even when no gain is pending.
        paramText.text = (baseParam + addParam.getAddParam()).ToString();

        if (addParam.baseExt == addParam.baseCut)
            paramText.color = paramMaxColor;
        else if (addParam.getAddParam() > 0)
            paramText.color = paramPlusColor;
        else
            paramText.color = paramNormalColor;

        return paramText;
    }

    private Text SetAddParamText(Text paramText, AddParam param)
    {
        return SetAddParamText(paramText, param, 0, false);
    }

    private Text SetAddParamResultText(Text paramText, AddParam param, int baseParam, bool isResult)
    {
        return SetAddParamText(paramText, param, baseParam, true);
    }

    /// <summary>
    /// Without isResult it shows "(+" cut + capped gain ")", e.g. cut 7 and gain 2 give "(+9)";
    /// with isResult it shows the remaining points.
    /// </summary>
    private Text SetAddParamText(Text paramText, AddParam param, int baseParam, bool isResult)
    {
        if (!isResult) {
			paramText.text = "(+" + (param.baseCut + param.getAddParam()).ToString() + ")";
        } else {
            paramText.text = "あと" + param.remaining;
        }

        // In the non-result row a maxed stat whose ext differs from its cut keeps its previous
        // colour. The plus check uses the raw sum, not the capped one.
        if (param.isMax) {
            if (isResult) {
                paramText.text = "　―　";
                paramText.color = paramMaxColor;
            } else if(param.baseExt == param.baseCut) {
                paramText.color = paramMaxColor;
            }
        } else if (param.addParam > 0) {
            if (!isResult)
                paramText.color = paramPlusColor;
            else
                paramText.color = paramNormalColor;
        } else {
            paramText.color = paramNormalColor;
        }

        return paramText;
    }

    /// <summary>
    /// スキルLV追加
    /// </summary>
    private void SetAddSkillParam(Text targetLv, Image lvGauge, int currentExp, int unitExp, int[] nextExps)
    {
        if (targetLv == null || lvGauge == null || nextExps == null) { return; }
        int totalExp = 0;
        int level = 0;

        level++;
        totalExp += unitExp;
    }
    /// <summary>
    /// ポップアップのOKボタンが押せるかどうか
    /// </summary>
    /// <param name="isEnable"></param>
    public void SetPopupYesEnable(bool isEnable)
    {
		// IsEnable and IsUsed are always set as opposites.
		btnPopupYes.IsEnable = isEnable;
        btnPopupYes.IsUsed = !isEnable;
    }

    /// <summary>
    /// 再建造ＯＫ・Ｎｏボタン押し
    /// </summary>
    public void PushPopupYesNo(UODef.SelectedPopUpBtn sel)
    {
        // Used both by the No button and by a failed list request; either way the popup goes on to
        // Finish and its close animation.
        select = sel;
        currentViewPhase = ViewPhase.Finish;
    }


    /// <summary>
    /// disable直前によぶ
    /// </summary>
    public void AnimationEnd_RemodelingPopupOut()
    {
        // Advances FinishAnimation, which otherwise waits indefinitely.
        currentViewPhase = ViewPhase.FinishWait;
    }


    /// <summary>
    /// 再建造チェックポップアップを開く
    /// </summary>
    public void OpenRemodelingCheckPopup()
    {
        //ここをtrueにするってことはLock追加できる。
        BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
        // Local buttons stay locked from here through the request; on success only
        // CloseRemodelingResultPopup unlocks them.
        CreateRemodelingCheckPopup();
        currentViewPhase = ViewPhase.ViewRemodelingCheckPopup;
    }

    /// <summary>
    /// 再建造チェックポップアップを閉じる
    /// </summary>
    public void CloseRemodelingCheckPopup(UODef.SelectedPopUpBtn sel)
    {
        select = sel;
        Destroy(remodelingCheckPopupObj);

        // Any choice other than No sends the execute request on the next frame.
        if (Select != UODef.SelectedPopUpBtn.No) {
            currentViewPhase = ViewPhase.DoRemodeling;
        } else {
            BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
            currentViewPhase = ViewPhase.RemodelingPopup;
        }
    }

    /// <summary>
    /// 再建造チェックポップアップを生成
    /// </summary>
    public void CreateRemodelingCheckPopup()
    {
        // The popup is placed under the object named PopupCanvas, which must exist in the scene.
        remodelingCheckPopupObj = Instantiate(Resources.Load("Prefabs/UnitOrganizationView/Organization/Popup/RemodelingCheckPopup") as GameObject);
        var parent = GameObject.Find("PopupCanvas");
        remodelingCheckPopupObj.transform.SetParent(parent.transform);
        remodelingCheckPopupObj.transform.localScale = Vector3.one;
        // 除隊するユニットを送る
        remodelingCheckPopupObj.GetComponent<RemodelingCheckPopup>().Init(selectedMaterialUnit);
        remodelingCheckPopupObj.gameObject.SetActive(true);
    }

    /// <summary>
    /// リモデリングリザルトポップアップを開く
    /// </summary>
    public void OpenRemodelingResultPopup()
    {
        BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
        CreateRemodelingResultPopup();
        currentViewPhase = ViewPhase.ViewRemodelingResultPopup;
    }

    /// <summary>
    /// 再建造リザルトエフェクトを閉じる
    /// </summary>
    public void CloseRemodelingResultEffects(UODef.SelectedPopUpBtn sel)
    {
        // Destroys the effect and button objects, then closes the popup in the usual way.
        Destroy(remodelingEffectsObj);
        Destroy(resultBtnObj);

        CloseRemodelingResultPopup(sel);
    }

    /// <summary>
    /// 再建造リザルトポップアップを閉じる
    /// </summary>
    public void CloseRemodelingResultPopup(UODef.SelectedPopUpBtn sel)
    {
        // Order matters: the server's unit is applied first, then the consumed materials are
        // removed and the page reloaded.
        BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
        select = sel;
        Destroy(remodelingResultPopupObj);

        DoRemodelingLocalUnitParam();
        DeleteMaterialUnit();

        currentViewPhase = ViewPhase.RemodelingPopup;
    }

    /// <summary>
    /// リモデリングリザルトポップアップを生成
    /// </summary>
    public void CreateRemodelingResultPopup()
    {
        remodelingResultPopupObj = Instantiate(Resources.Load("Prefabs/UnitOrganizationView/Organization/Popup/RemodelingResultPopup") as GameObject);
        var parent = GameObject.Find("PopupCanvas");
        remodelingResultPopupObj.transform.SetParent(parent.transform);

        // HEAD_RM_UP
        var paramRM = new Rank_Prm();
        paramRM.up_life = 0;
        paramRM.up_sol = int.Parse(remodelingUnitVsInfantryStr.text) - remodelingUnit.atk_sol;
        paramRM.up_amr = int.Parse(remodelingUnitVsArmorStr.text) - remodelingUnit.atk_amr;
        paramRM.up_fly = int.Parse(remodelingUnitVsAviationStr.text) - remodelingUnit.atk_fly;
        paramRM.up_def = int.Parse(remodelingUnitArmorStr.text) - remodelingUnit.def;
        paramRM.up_lv = int.Parse(remodelingUnitLevel.text) - remodelingUnit.lv;
        if(!CommonDef.IsNullOrEmpty(remodelingUnit.skill)) {
            paramRM.up_skill_lv = int.Parse(remodelingUnitSkillLvResult.text) - remodelingUnit.skill[0].lv;
        }
        paramRM.up_hit = 0;
        paramRM.up_avo = 0;
        paramRM.up_srch = 0;
        paramRM.up_luck = 0;
        paramRM.up_move = 0;

        // The response's updated unit and skill, together with the computed increases, go to the
        // result popup.
        remodelingResultPopupObj.GetComponent<RemodelingResultPopup>().Init(resDoRemodeledData.mem, paramRM, resDoRemodeledData.skill);
        remodelingResultPopupObj.transform.localScale = Vector3.one;
        remodelingResultPopupObj.gameObject.SetActive(true);
    }

    /// <summary>
    /// 再建造結果を反映
    /// </summary>
    public void DoRemodelingLocalUnitParam()
    {
        // The server's version of the unit replaces the local one, so later previews start from
        // the new stats.
        remodelingUnit = resDoRemodeledData.mem;

        // 初期化ハパラメータ独自に追加したのとかも全部消えるの
        ResetAddParam();

        // 各パネルの反映
        SetResultPanel();
    }

    /// <summary>
    /// 素材として除隊したユニットを除去する
    /// </summary>
    public void DeleteMaterialUnit()
    {
        // 素材ユニットエリアの表示を更新
        setSelectedMaterialUnitFrame();

        // 除隊したバタリオンの入ったリストを除去
        var removeCheckList = new List<BattalionMember>(unitDataList);

		for ( int i = 0; i < removeCheckList.Count; ++i ) {
            BattalionMember material;
			foreach ( var member in selectedMaterialUnit ) {
                material = member;
                // RemoveAll calls the lambda at once, so each pass matches against the material
                // just assigned.
                unitDataList.RemoveAll(data => { return data.uid == material.uid; });
            }
		}

        selectedMaterialUnit = new List<BattalionMember>();

        // 素材ユニットエリアの表示を反映
        ReloadSourceArea();

        // ページャーのリロード
        SetPagerGuide(unitDataList.Count, 5, UODef.MaxOfPagerGuide);

        // Example: 11 units on page 2 with 3 consumed leave 8 units and maxPage 2, so pageIndex
        // drops to 1.
        if(pageIndex >= maxPage) {
            pageIndex = maxPage - 1;
        }

        //ここでユニットエリアリロード
        StartCoroutine(WaitForLoadChara());
        SetPopupYesEnable(false);
    }

    /// <summary>
    /// ページボタン生成
    /// </summary>
    public void MakePagerGuide()
    {
        int dispPagerBtnMaxCnt = UODef.MaxOfPagerGuide;

        var parent = gameObject.transform.FindChild("listArea/Pager").gameObject;
		// Numbered buttons are spaced by PagerStartXGap and start hidden; SetPagerGuide decides
		// how many appear.
		for (int i = 0; i < dispPagerBtnMaxCnt; ++i) {
			var obj = Instantiate(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
			obj.transform.SetParent(parent.transform);
			obj.transform.localPosition = new Vector3(PagerStartX + PagerStartXGap * i, PagerStartY, 0);
			obj.transform.localScale = Vector3.one;
			obj.gameObject.SetActive(false);
			pagerGuideBtn.Add(obj);
		}

		// Head and tail buttons sit left and right of the numbered row and jump to the first and
		// last page.
		pagerGuideHeadBtn = Instantiate(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
		pagerGuideHeadBtn.transform.SetParent(parent.transform);
		pagerGuideHeadBtn.transform.localScale = Vector3.one;
		pagerGuideHeadBtn.transform.localPosition = new Vector3(-185.0f, PagerStartY, 0);
		pagerGuideHeadBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = 0;
        pagerGuideHeadBtn.gameObject.SetActive(false);
		pagerGuideHeadBtn.PagerColor = UODef.UnitAllPagerColor[2];

		pagerGuideTailBtn = Instantiate(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
		pagerGuideTailBtn.transform.SetParent(parent.transform);
		pagerGuideTailBtn.transform.localScale = Vector3.one;
		pagerGuideTailBtn.transform.localPosition = new Vector3(151.0f, PagerStartY, 0);
		// maxPage is still 0 when Start runs, so this is -1 until SetPagerGuide sets the real last
		// page.
		pagerGuideTailBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = maxPage - 1;
        pagerGuideTailBtn.gameObject.SetActive(false);
		pagerGuideTailBtn.PagerColor = UODef.UnitAllPagerColor[2];
	}

    /// <summary>
    /// ページボタンのデータを更新する
    /// </summary>
    public void SetPagerGuide(int dataNum, int listMax, int guideMax)
    {
        // 最大ページ数を計算する
        maxPage = (int)Mathf.Ceil((float)dataNum / (float)listMax);
        if (maxPage < 1) {
            maxPage = 1;
        }

        // ボタンに表示するページ数を超えた場合、表示上限を超えないようにする
        int viewBtnMaxCnt = UODef.MaxOfPagerGuide;

        // With fewer pages than buttons, only maxPage buttons are shown.
        if (maxPage < UODef.MaxOfPagerGuide) {
            viewBtnMaxCnt = maxPage;
        }

        // ボタンの一旦非表示
        for (int i = 0; i < pagerGuideBtn.Count; ++i) {
            if (i < viewBtnMaxCnt) {
                // Buttons are first labelled 0, 1, 2...; ReloadPagerGuideBtn relabels them when
                // there are more pages than buttons.
                pagerGuideBtn[i].GetComponent<PagerGuideBtn>().PageNo = i;
                pagerGuideBtn[i].gameObject.SetActive(true);
            } else {
                pagerGuideBtn[i].gameObject.SetActive(false);
            }
        }

        pagerGuideHeadBtn.GetComponent<PagerGuideBtn>().PageNo = 0;
        pagerGuideTailBtn.GetComponent<PagerGuideBtn>().PageNo = maxPage - 1;
    }

    /// <summary>
    /// ページボタン押又はガイドボタン押し
    /// </summary>
    public void PushPagerGuideBtn(int pageNo)
    {
        pageIndex = pageNo;
        StartCoroutine(WaitForLoadChara());
    }

    /// <summary>
    /// ページングガイドボタンのリロード
    /// </summary>
    private void ReloadPagerGuideBtn()
    {
        var btnPageNo = 0;
        bool isFlip = false;
        // Only with more pages than buttons does the visible number range move with the current
        // page.
        if (maxPage > UODef.MaxOfPagerGuide) {
            // Example with 10 pages, the labels start at 0 on pages 0 and 1, at pageIndex - 2 in
            // the middle (page 5 starts at 3), and at 5 on pages 8 and 9.
            if (pageIndex == 0) {
                btnPageNo = 0;
                isFlip = true;
            }

            if (pageIndex == maxPage - 1) {
                btnPageNo = pageIndex - 4;
                isFlip = true;
            }

            if (pageIndex > 0 && maxPage - 1 - pageIndex > 0) {
                isFlip = true;
                btnPageNo = pageIndex - 2;
                if (pageIndex == 1) {
                    btnPageNo = pageIndex - 1;
                }

                if (maxPage - 1 - pageIndex == 1) {
                    btnPageNo = pageIndex - 3;
                }
            }

            // 先頭へボタン有効無効
            if (pageIndex > 2) {
                pagerGuideHeadBtn.gameObject.SetActive(true);
            } else {
                pagerGuideHeadBtn.gameObject.SetActive(false);
            }

            // 末尾へボタン有効無効
            if (maxPage - 1 - pageIndex > 2) {
                pagerGuideTailBtn.gameObject.SetActive(true);
            } else {
                pagerGuideTailBtn.gameObject.SetActive(false);
            }
        } else {
            pagerGuideHeadBtn.gameObject.SetActive(false);
            pagerGuideTailBtn.gameObject.SetActive(false);
        }

        // Every numbered button gets consecutive page numbers from the computed start.
        if (isFlip) {
            foreach (var btn in PagerGuideBtn) {
                btn.PageNo = btnPageNo;
                btnPageNo++;
            }
        }

        // 現在のページガイドの色を変更完了ガイドボタンは白
        foreach (var btn in PagerGuideBtn) {
            // The button for the current page gets the highlight colour and all the others get the
            // normal one.
            if (btn.PageNo == pageIndex) {
                btn.PagerColor = UODef.PagerColor[1];
            } else {
                btn.PagerColor = UODef.PagerColor[0];
            }
        }
    }

    /// <summary>
    /// ユニットソートポップアップを開く
    /// </summary>
    public void OpenUnitSortPopup()
    {
        // Locks local buttons while the sort popup is open; CloseUnitSortPopup unlocks them
        // whichever button closed it.
        BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
        CreateUnitSortPopup();
        currentViewPhase = ViewPhase.ViewUnitSortPopup;
    }

    /// <summary>
    /// ユニットソートポップアップを閉じる
    /// </summary>
    public void CloseUnitSortPopup(UODef.SelectedPopUpBtn sel)
    {
        BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
        Destroy(unitSortPopup.gameObject);

        if (sel != UODef.SelectedPopUpBtn.No) {
            // ポップアップ操作の取得
            if (isDoSort) {
                // The new settings are saved before resorting, so Init restores them the next time
                // the popup opens.
                appData.savedata.remodelingSort.sortMenu = (UODef.SortMenuList)sortType;
                appData.savedata.remodelingSort.orderMenu = orderType;
                appData.Save();
                DoSort();
                isDoSort = false;
            }

            // ポップアップを閉じる
            currentViewPhase = ViewPhase.RemodelingPopup;
        } else {
            currentViewPhase = ViewPhase.RemodelingPopup;
        }
    }

    /// <summary>
    /// ユニットソートポップアップを生成
    /// </summary>
    private void CreateUnitSortPopup()
    {
        unitSortPopup = Instantiate(Resources.Load<UnitSortPopup>("Prefabs/UnitOrganizationView/Organization/Popup/UnitSortPopup"));
        var parent = GameObject.Find("PopupCanvas");
        // The popup opens on the current settings, so closing it unchanged leaves isDoSort false.
        unitSortPopup.SortType = sortType;
        unitSortPopup.OrderSort = orderType;
        unitSortPopup.Init(UODef.SortKind.Unit);
        unitSortPopup.CashTransform.SetParent(parent.transform);
        unitSortPopup.CashTransform.localScale = Vector3.one;
        unitSortPopup.CashGameObject.SetActive(true);
    }

    /// <summary>
    /// 素材ユニット一覧のサブウィンドウのソート順変更
    /// </summary>
    private void DoSort()
    {
        // Reorders the whole candidate list and shows the sort's name; pageIndex is kept, so the
        // same page number shows the reordered units.
        unitDataList = SortUtil.MultipleSort(unitDataList, SortUtil.CreateCharaSortList((UODef.SortMenuList)sortType, orderType)).ToList();
        transform.FindChild("listArea/sortStr").GetComponent<Text>().text = UODef.SortMenuListStr[sortType];

        // ソートし直してから読み込み直してもいいんだけど、どうせ重いのでビューを切り替えてみる。
        StartCoroutine(WaitForLoadChara());
    }

    private List<BattalionMember> GetDispUnit()
    {
        // Example with 12 units on page 2: start 10 and end 15, clamped to 12, give 2 units.
        int start = pageIndex * 5;
        int end = start + 5;

        if(end > unitDataList.Count) {
            end = unitDataList.Count;
        }

        int cnt = end - start;
        var chengeList = unitDataList.GetRange(start, cnt);

		// The target is added only after the list response has loaded.
		if ( UnitJSONData != null ) {
			chengeList.Add(RemodelingUnit);
        }

		for ( int i = 0; i < selectedMaterialUnitObj.Count; ++i ) {
			if ( selectedMaterialUnitObj [i].Data != null ) {
				chengeList.Add(selectedMaterialUnitObj [i].Data);
            }
        }
        return chengeList;
    }

    /// <summary>
    /// 再建造情報取得のリクエストを作成
    /// </summary>
    private UODef.CharaCustomList MakeWWWCharaCustomList()
    {
        var reqData = new UODef.CharaCustomList();
        // pid is fixed at 1; the target's uid is sent as cid.
        reqData.pid = 1;
        reqData.cid = remodelingUnit.uid;
        return reqData;
    }

    /// <summary>
    /// 再建造実行のリクエストを作成
    /// </summary>
    private UODef.CharaCustomDo MakeWWWCharaCustomDo()
    {
        var reqData = new UODef.CharaCustomDo();

        reqData.pid = 1;
        reqData.ucid = remodelingUnit.uid;

        // Builds a comma list such as "12,34" and cuts the trailing comma; with no materials the
        // length would be 0 and Substring would throw, which the disabled Yes button prevents.
        reqData.cids = string.Empty;
        foreach (var data in selectedMaterialUnit) {
            reqData.cids += data.uid.ToString() + ",";
        }
        reqData.cids = reqData.cids.Substring(0, reqData.cids.Length - 1);

        return reqData;
    }

    /// <summary>
    /// A single step counter shared by both request types, so only one request is in flight at a
    /// time; it starts at GetData, the enum's first value.
    /// </summary>
    LoadStep loadStep;
    /// <summary>
    /// Polled once per frame by Update and returns true on exactly one frame per successful
    /// request, two frames after parsing. On failure it resets itself, sets the next phase and
    /// returns false.
    /// </summary>
    private bool UpdateLoadingPhase(WWWDef.APIType api)
    {
        switch (loadStep) {
            case LoadStep.GetData:
                loadPanel.ShowUp();
                switch (api) {
                    case WWWDef.APIType.OrganizationCharaCustomList:
                        var reqDataList = MakeWWWCharaCustomList();
                        netManager.PostRequest(api, reqDataList);
                        break;
                    case WWWDef.APIType.OrganizationCharaCustomDo:
                        var reqDataDo = MakeWWWCharaCustomDo();
                        netManager.PostRequest(api, reqDataDo);
                        break;
                }
                loadStep = LoadStep.WaitResponce;
                break;
            case LoadStep.WaitResponce: // レスポンス待ち
                // Keeps waiting while the network manager is not finished, so the request is
                // polled, not awaited.
                if (netManager.WWWState != WWWDef.WWWState.Finish) {
                    break;
                }

			// Failure hides loading and unlocks buttons: a failed list load closes the popup, and
			// a failed execute returns to selection; loadStep resets so the next call sends again.
			if ( netManager.Result != WWWDef.Result.Success ) {
					loadPanel.Hide();
                    BtnLockManager.SetIsUsedUGUIBtnAll(false);
                    switch (api) {
                        case WWWDef.APIType.OrganizationCharaCustomList:
                            // 前の画面に戻る
                            PushPopupYesNo(UODef.SelectedPopUpBtn.No);
                            break;
                        case WWWDef.APIType.OrganizationCharaCustomDo:
                            // 一覧画面に戻る
                            currentViewPhase = ViewPhase.RemodelingPopup;
                            break;
                    }
                    loadStep = LoadStep.GetData;
                    return false;
                }

                // JSON読込
                switch (api) {
                    case WWWDef.APIType.OrganizationCharaCustomList:
                        ResdResRemodelingList(netManager.GetReponsJSON());
                        // The candidate list becomes the response's mat_list object.
                        unitDataList = resRemodelingList.mat_list;
                        break;
                    case WWWDef.APIType.OrganizationCharaCustomDo:
                        LoadRemodelingUnitData(netManager.GetReponsJSON());

                        // サブリミットと再建造リストのカット値を更新
                        resRemodelingList.cut_sol = resDoRemodeledData.cut_sol;
                        resRemodelingList.cut_amr = resDoRemodeledData.cut_amr;
                        resRemodelingList.cut_fly = resDoRemodeledData.cut_fly;
                        resRemodelingList.cut_def = resDoRemodeledData.cut_def;
                        resRemodelingList.skill = resDoRemodeledData.skill;
                        break;
                }

                loadStep = LoadStep.LoadingEnd;
                break;
            case LoadStep.LoadingEnd:
                loadStep = LoadStep.End;
                break;
            case LoadStep.End:
                loadStep = LoadStep.GetData;
                return true;
            default:
                break;
        }
        return false;
    }

	/// <summary>
    /// 再建造情報をJSONから読み込む
    /// </summary>
    void ResdResRemodelingList(string jsonStr)
    {
        resRemodelingList = JsonUtil.Deserialize<PvPBattalionUnit>(jsonStr);
    }

    /// <summary>
    /// 再建造結果データをJSONから読み込む
    /// </summary>
    void LoadRemodelingUnitData(string jsonStr)
    {
        resDoRemodeledData = JsonUtil.Deserialize<ResDoRemodeledUnit>(jsonStr);
    }

    /// <summary>
    /// カンマ区切りでString型の次Exp値をList<int>に変換する。
    /// </summary>
    private List<int> DecodeNextExps(string strCsv)
    {
        // A null string gives null; callers check for null before using the result.
        if (strCsv == null) { return null; }

        string sourceString = strCsv.Trim();
        // Example: "100,150,200" becomes [100, 150, 200]; every entry must parse as an int.
        string[] splitExp = sourceString.Split(',');

        if (splitExp == null || splitExp.Length <= 0) { return null; }

        List<int> convertExp = new List<int>();
        foreach (string exp in splitExp) {
            convertExp.Add(int.Parse(exp));
        }

        return convertExp;
    }

    /// <summary>
    /// スキルの経験値を追加・減算処理
    /// </summary>
    /// @param txtExpCurrent target
    /// @param addExp 
    private void SetAddSkillExpResultText(Text txtExpCurrent, int addExp)
    {
        // Adds the signed exp to the displayed value and never lets it fall below 0; a positive
        // result turns cyan, and 0 keeps its previous colour.
        int bkExp = int.Parse(txtExpCurrent.text);
        int exp = bkExp + addExp;
        if (exp < 0) {
            exp = 0;
        }
        txtExpCurrent.text = exp.ToString();

        if (exp > 0) {
            txtExpCurrent.color = Color.cyan;
        }
        if (exp < 0) {
            txtExpCurrent.color = Color.gray;
        }
    }
    private void SetAddSkillExpResultGauge(int resultExp, int nextExp)
    {
        // Example: 30 exp against 120 needed fills a quarter of the gauge, and the ratio is kept
        // within 0 to 1; a next value of 0 or less, as for a maxed skill, empties this gauge.
        if (nextExp <= 0) {
            remodelingSkillExpResultGauge.fillAmount = 0.0f;
            return;
        }

        float getRatio = (float)resultExp / (float)nextExp;
        if (getRatio > 1.0f) {
            getRatio = 1.0f;
        }
        if (getRatio < 0.0f) {
            getRatio = 0.0f;
        }

        remodelingSkillExpResultGauge.fillAmount = getRatio;
    }

    private void InitSkillExpCurrentGauge(int currentExp, int nextExp)
    {
        // Same ratio as the result gauge, but a next value of 0 or less shows it full.
        if (nextExp <= 0) {
            remodelingSkillExpCurrentGauge.fillAmount = 1.0f;
            return;
        }

        float getRatio = (float)currentExp / (float)nextExp;
        if (getRatio > 1.0f) {
            getRatio = 1.0f;
        }
        if (getRatio < 0.0f) {
            getRatio = 0.0f;
        }

        remodelingSkillExpCurrentGauge.fillAmount = getRatio;
    }

    /// <summary>
    /// generalの経験値ゲージを表示する
    /// </summary>
    /// @param expGauge 表示対象
    /// @param currentExp 現在の経験値
    /// @param nextExp 次のLvに必要な経験値
    private void ReloadExpGauge(Image expGauge, int currentExp, int nextExp)
    {
        // A next value of 0 or less shows the gauge full; otherwise the ratio is kept within 0 to
        // 1, e.g. 45 of 90 gives 0.5.
        if(nextExp <= 0) {
            expGauge.fillAmount = 1.0f;
            return;
        }

        float getRatio = (float)currentExp / (float)nextExp;
        if (getRatio > 1.0f) {
            getRatio = 1.0f;
        }
        if (getRatio < 0.0f) {
            getRatio = 0.0f;
        }

        expGauge.fillAmount = getRatio;
    }
    #endregion

    #region subclass

    /// <summary>
    /// Tracks one stat's pending gain against its cap. addParam is the raw sum of material bonuses,
    /// addParamMax the cap, remaining the room left, and baseExt and baseCut the response values
    /// used for colouring.
    /// </summary>
    private class AddParam
    {
        public int addParam;
        public int addParamMax;
        public int paramMax;
        public int remaining;
        public bool isMax;
        public int baseExt;
        public int baseCut;

        /// <summary>
        /// Stores only the values used in colour and bracket text; the cap comes from setParamMax.
        /// </summary>
        public void init(int ext, int cut)
        {
            baseExt = ext;
            baseCut = cut;
        }

        public void setParam(int param, bool isAdd)
        {
            // Example with cap 3: +2 gives sum 2, remaining 1, not max; +2 more gives sum 4,
            // remaining 0, max; -2 gives 2 again and clears max.
            addParam += isAdd ? param : param * -1;
            remaining = addParamMax - addParam < 0 ? 0 : addParamMax - addParam;
            // With a cap of 0 the max flag is left as setParamMax set it, which is true.
            if (addParamMax != 0) {
                if (addParam >= addParamMax) {
                    isMax = true;
                } else {
                    isMax = false;
                }
            }
            // Removing more than was added clamps the sum at 0.
            if (addParam < 0) {
                addParam = 0;
            }
        }

        public void setParamMax(int addMax, int basePrm)
        {
            var work = basePrm + addMax;

            paramMax = work;
            // No room left (ext not above cut) sets a cap of 0 and marks the stat maxed at once.
            if (addMax <= 0) {
                addParamMax = 0;
                remaining = 0;
                isMax = true;
            } else {
                addParamMax = addMax;
                remaining = addMax;
            }
        }

        public int getAddParam()
        {
            // Returns the sum limited to the cap, so extra materials beyond the cap add nothing to
            // the shown value.
            return addParam >= addParamMax ? addParamMax : addParam;
        }
    }
    #endregion
}
