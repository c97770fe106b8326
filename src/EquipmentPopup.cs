/*
 * Runs a popup that lists the equipment items available for one slot of a unit, lets the player
 * page, filter and sort them, and compares a clicked item's stats against the slot's current item.
 * Update drives a phase machine: LoadData calls UpdateLoadingPhase once per frame until it has
 * posted the list request, deserialized the reply and preloaded asset bundles. It then fills the
 * panels and shows the first page of eight reusable rows. In the EquipmentPopup phase button
 * clicks are polled, and Yes or No moves to Finish, which plays an out animation whose event leads
 * to FinishWait and sets IsClose. Init stores the slot and the current item that the request and
 * the comparison panels read, so it has to run before the LoadData phase.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;


public class EquipmentPopup : BaseView
{
    /// <summary>
    /// States stepped by Update. FinishAnimation does nothing itself and only moves on when the
    /// animation event calls AnimationEnd_EquipmentPopupOut. None is the idle state after the popup
    /// has closed.
    /// </summary>
    public enum ViewPhase : int
    {
        None = -1,
        PopupIn = 0,
        LoadData = 1,
        EquipmentPopup = 2,
        ViewEquipmentsSortPopup = 3,
        Finish = 4,
        FinishAnimation = 5,
        FinishWait = 6,
    }

    /// <summary>
    /// Steps of ResourceDataLoad. The field starts at getData, its default value 0. A finished load
    /// leaves it at initData, and the next call resets it to getData.
    /// </summary>
    public enum EqResourceLoadStep
    {
        getData = 0,
        waitResponce = 1,
        receiveData = 2,
        initData = 3,
    }

    /// <summary>
    /// Steps of UpdateLoadingPhase. The field starts at GetData, and End returns it to GetData so
    /// the sequence can run again.
    /// </summary>
    enum LoadStep
    {
        GetData = 0,
        WaitResponce = 1,
        LoadingEnd = 2,
        End = 3,
    }

    /// <summary>
    /// Chooses how MakeParam colours a change. For Cost and Reload a higher value counts as worse.
    /// Ballet also replaces the text with ∞ when the value is 999 or more.
    /// </summary>
    enum ParamType
    {
        TypeNormal = 0,
        TypeBallet = 1,
        TypeCost = 2,
        TypeReload = 3,
    }

    /// <summary>
    /// Local position of the eight list rows. Row i sits at y = 169.5 + (-65.6 * i), so row 7 sits
    /// at about -289.7.
    /// </summary>
    private const float startX = -285.8922f;
    private const float startY = 169.5f;
    private const float yGap = -65.6f;
    /// <summary>
    /// Marks that no item has been clicked, so setSelectedEquipmentFrame highlights no row unless a
    /// row's uid equals this value.
    /// </summary>
    private const int selectedEquipmentUidNone = -1;
    private const float PagerStartX = -129.0f; // ページャーガイドボタンの最初の座標
    private const float PagerStartY = 3.2f; // ページャーガイドボタンＹ座標
    private const float PagerStartXGap = 56.0f; // ページャーガイド間間隔

    WWWDef.APIType api = 0;

    UnitOrganizationBtnLockManager btnLockManager;
    EquipmentResourceManager resResourceManager;
    /// <summary>
    /// Looked up on first use and cached. GetComponent returns null when the component is absent,
    /// and in that case the lookup repeats on every access.
    /// </summary>
    private UnitOrganizationBtnLockManager BtnLockManager
    {
        get
        {
            if (btnLockManager == null)
            {
                btnLockManager = GetComponent<UnitOrganizationBtnLockManager>();
            }
            return btnLockManager;
        }
    }
    /// <summary>
    /// Same lazy lookup as BtnLockManager. It supplies the asset-bundle preloader used by
    /// ResourceDataLoad.
    /// </summary>
    public EquipmentResourceManager ResourceManager
    {
        get
        {
            if (resResourceManager == null)
            {
                resResourceManager = GetComponent<EquipmentResourceManager>();
            }
            return resResourceManager;
        }
    }

    /// <summary>
    /// Read by Update each frame. It is also changed from outside Update by PushPopupYesNo,
    /// AnimationEnd_EquipmentPopupOut, OpenSortPopup and CloseSortPopup.
    /// </summary>
    private ViewPhase currentViewPhase;
    private ViewPhase currentViewPhaseBackup;

    /// <summary>
    /// Set to true only in the FinishWait phase, after the out animation has ended. The owner polls
    /// it to know the popup is done.
    /// </summary>
    private bool isClose;
    public bool IsClose { get { return isClose; } set { isClose = value; } }

    /// <summary>
    /// Records whether Yes or No closed the popup. A failed load also records No.
    /// </summary>
    UODef.SelectedPopUpBtn select;
    public UODef.SelectedPopUpBtn Select
    {
        get
        {
            return select;
        }
    }


    [SerializeField]
    [Header("Button")]
    private SortBtn btnSort;

    [SerializeField]
    private UGUIMenuButton btnPrev;
    
    [SerializeField]
    private UGUIMenuButton btnNext;

    [SerializeField]
    private UGUIMenuButton btnPopupNo;

    [SerializeField]
    private BtnEquipmentPopupYes btnPopupYes;

    [SerializeField]
    private UGUIMenuButton btnDispEquipped;

    [SerializeField]
    private Image changeEquipmentKindIcon;

    [SerializeField]
    private Text changeEquipmentKindStr;

    [SerializeField]
    private Text changeEquipmentNameStr;

    [SerializeField]
    private Text resultPanelTitle;

    [SerializeField]
    private Image selectedEquipmentPanel;

    [SerializeField]
    private Image selectedEquipmentKindIcon;

    [SerializeField]
    private Text selectedEquipmentKindStr;

    [SerializeField]
    private Text selectedEquipmentNameStr;
        
    /// <summary>
    /// Shared stat fields whose meaning depends on the equipment kind. Firearms use all six.
    /// Vehicles use 1, 2 and 4 for move, defence and avoidance. Armor uses 2 and 5. Carried items
    /// use 1 and 4.
    /// </summary>
    [SerializeField]
    private Text commonParamStr1;

    [SerializeField]
    private Text commonParamStr2;

    [SerializeField]
    private Text commonParamStr3;

    [SerializeField]
    private Text commonParamStr4;

    [SerializeField]
    private Text commonParamStr5;

    [SerializeField]
    private Text commonParamStr6;

    [SerializeField]
    private Text weaponParamCostStr;

    [SerializeField]
    private Text weaponParamRangeShortStr;

    [SerializeField]
    private Text weaponParamRangeLongStr;

    [SerializeField]
    private Text VehicleParamCostStr;

    [SerializeField]
    private Text VehicleKindStr1;

    [SerializeField]
    private Text VehicleKindStr2;

    [SerializeField]
    private Text ArmorParamCostStr;

    [SerializeField]
    private Text ArmorInfoStr;

    [SerializeField]
    private Text ItemEffectStr;

    /// <summary>
    /// Text colours chosen by MakeParam: unchanged, improved and worsened values.
    /// </summary>
    private UnityEngine.Color32 paramNormalColor = new  UnityEngine.Color32(255, 255, 255, 255); 
    private UnityEngine.Color32 paramPlusColor = new  UnityEngine.Color32(50, 255, 248, 255); 
    private UnityEngine.Color32 paramMinusColor = new  UnityEngine.Color32(255, 112, 68, 255); 

    Animator animator;

    /// <summary>
    /// The eight row objects created once in Start. Paging rebinds them to different data instead
    /// of creating a row per item.
    /// </summary>
    List<EquipmentObj> equipments = new List<EquipmentObj>();
    public List<EquipmentObj> Equipments
    {
        get
        {
            return equipments;
        }
    }

    /// <summary>
    /// The deserialized reply. Its type field selects the equipment kind for icons, sorting and the
    /// stat layout, and its arms_list becomes equipmentDataListAll.
    /// </summary>
    BattalionMember equipmentJSONData = new BattalionMember();
    /// <summary>
    /// equipmentDataListAll holds every item from the server. equipmentDataList is the filtered and
    /// sorted copy that pages index into.
    /// </summary>
    List<BattalionUnit_Equip_Arms> equipmentDataListAll = new List<BattalionUnit_Equip_Arms>();
    List<BattalionUnit_Equip_Arms> equipmentDataList = new List<BattalionUnit_Equip_Arms>();

    /// <summary>
    /// The item currently in the slot, or null when the slot is empty. It is the baseline for stat
    /// comparison, and its uid is sent as buid.
    /// </summary>
    BattalionUnit_Equip_Arms changeEquipmentData = null;

    /// <summary>
    /// Equipment kind of the slot. It is sent as the request's slot and chooses the zero baseline
    /// in MakeBaseData.
    /// </summary>
    int slotType = 0;
    int slotIdx = 0;
    public int SlotIdx
    {
        get
        {
            return slotIdx;
        }
    }

    EquipmentObj selectedEquipmentObj;
    public EquipmentObj SelectedEquipmentObj { get { return selectedEquipmentObj; } set { selectedEquipmentObj = value; } }
    /// <summary>
    /// uid of the item last clicked. It is kept across page changes, so the frame reappears when
    /// the user returns to that item's page.
    /// </summary>
    int selectedEquipmentUid = selectedEquipmentUidNone; 

    BattalionMember selectedUnit = null;
    public BattalionMember SelectedUnit
    {
        get
        {
            return selectedUnit;
        }
    }

    /// <summary>
    /// When true, all items are listed. When false, only items whose eq_flg is 0 are listed.
    /// ChangeDispEquipped flips it.
    /// </summary>
    bool isDispEquipped = false;
    /// <summary>
    /// maxPage is at least 1 once SetPagerGuide has run. pageIndex is zero-based.
    /// </summary>
    int maxPage;
    int pageIndex;
    /// <summary>
    /// Jump buttons to the first and last page. ReloadPagerGuideBtn shows them only when there are
    /// more than five pages and the current page is more than two pages from that end.
    /// </summary>
    PagerGuideBtn pagerGuideHeadBtn;
    PagerGuideBtn pagerGuideTailBtn;
    /// <summary>
    /// ページャーガイドボタンのデータ
    /// </summary>
    List<PagerGuideBtn> pagerGuideBtn = new List<PagerGuideBtn>();
    public List<PagerGuideBtn> PagerGuideBtn { get {
            return pagerGuideBtn;
        }
    }


    UnitSortPopup sortPopup;

    /// <summary>
    /// Set when the sort popup closes with a choice different from the current one. CloseSortPopup
    /// clears it after saving and sorting.
    /// </summary>
    bool isDoSort = false;

    /// <summary>
    /// sortType indexes UODef.EquipmentSortMenuListStr and is cast to UODef.EquipmentSortMenuList
    /// when saved.
    /// </summary>
    int sortType;
    SortUtil.OrderMenuList orderType = SortUtil.OrderMenuList.Descending;


    EquipmentPopup.LoadStep loadStep;

    EquipmentPopup.EqResourceLoadStep eqStep;


    /// <summary>
    /// Resets pageIndex to 0, so the first shown page after loading is page 0.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        pageIndex = 0;
    }

    /// <summary>
    /// Asks Unity to release assets no longer referenced, such as those this popup loaded through
    /// Resources.Load.
    /// </summary>
    void OnDestroy()
    {
        Resources.UnloadUnusedAssets();
    }
    // Use this for initialization
    void Start()
    {
        // Builds the eight hidden rows and the seven hidden pager buttons, then starts at PopupIn.
        // The sort label stays empty until DoSort writes it after loading.
        UAEventSender.SendViewCallEvent(this.GetType().FullName);
        currentViewPhase = ViewPhase.PopupIn;

        animator = this.GetComponent<Animator>();

        MakeEquipmentListPanel();
        this.transform.FindChild("listArea/sortStr").gameObject.GetComponent<Text>().text = string.Empty;


        MakePagerGuide();
    }


    /// <summary>
    /// Stores the slot context and shows every item by default. Yes stays disabled until an item is
    /// clicked. The sort button stays disabled until loatSortType recognises the loaded equipment
    /// kind.
    /// </summary>
    public void Init(BattalionUnit_Equip_Arms equip, int slot, int idx, BattalionMember unit)
    {
        changeEquipmentData = equip;
        selectedUnit = unit;
        slotType = slot;
        slotIdx = idx;
        isDispEquipped = true;
        selectedEquipmentUid = selectedEquipmentUidNone;

        SetPopupYesEnable(false);

        btnSort.IsUsed = true;
        btnSort.IsEnable = false;
    }

    /// <summary>
    /// Restores the saved sort menu and order for the loaded kind and enables the sort button. For
    /// any kind other than the four listed, sortType and orderType keep their earlier values and
    /// the button stays disabled.
    /// </summary>
    void loatSortType(WeaponDef.EquipKind type)
    {
        bool isChange = false;
        switch (type)
        {
            case WeaponDef.EquipKind.Firearms:
                sortType = (int)appData.savedata.charaEquipSort.fireSort.sortMenu;
                orderType = appData.savedata.charaEquipSort.fireSort.orderMenu;
                isChange = true;
                break;
            case WeaponDef.EquipKind.Vehicle:
                isChange = true;
                sortType = (int)appData.savedata.charaEquipSort.vehicleSort.sortMenu;
                orderType = appData.savedata.charaEquipSort.vehicleSort.orderMenu;

                break;
            case WeaponDef.EquipKind.Armord:
                isChange = true;
                sortType = (int)appData.savedata.charaEquipSort.armorSort.sortMenu;
                orderType = appData.savedata.charaEquipSort.armorSort.orderMenu;

                break;
            case WeaponDef.EquipKind.CarringItem:
                isChange = true;
                sortType = (int)appData.savedata.charaEquipSort.amuletSort.sortMenu;
                orderType = appData.savedata.charaEquipSort.amuletSort.orderMenu;

                break;
        }

        if (isChange == true)
        {
            btnSort.IsUsed = false;
            btnSort.IsEnable = true;
        }

    }

    /// <summary>
    /// Writes the current sort choice back to the save data for the kind and saves. For an unlisted
    /// kind nothing is written, but Save is still called.
    /// </summary>
    void setSortType(WeaponDef.EquipKind type)
    {
        switch (type)
        {
            case WeaponDef.EquipKind.Firearms:
                appData.savedata.charaEquipSort.fireSort.sortMenu = (UODef.EquipmentSortMenuList)sortType;
                appData.savedata.charaEquipSort.fireSort.orderMenu = orderType;
                break;
            case WeaponDef.EquipKind.Vehicle:
                appData.savedata.charaEquipSort.vehicleSort.sortMenu = (UODef.EquipmentSortMenuList)sortType;
                appData.savedata.charaEquipSort.vehicleSort.orderMenu = orderType;
                break;
            case WeaponDef.EquipKind.Armord:
                appData.savedata.charaEquipSort.armorSort.sortMenu = (UODef.EquipmentSortMenuList)sortType;
                appData.savedata.charaEquipSort.armorSort.orderMenu = orderType;
                break;
            case WeaponDef.EquipKind.CarringItem:
                appData.savedata.charaEquipSort.amuletSort.sortMenu = (UODef.EquipmentSortMenuList)sortType;
                appData.savedata.charaEquipSort.amuletSort.orderMenu = orderType;
                break;
        }

        appData.Save();
    }

    // Update is called once per frame
    void Update()
    {
        switch (currentViewPhase)
        {
            case ViewPhase.None:
                break;

            case ViewPhase.PopupIn:
                currentViewPhase = ViewPhase.LoadData;
                break;

            case ViewPhase.LoadData:
                // UpdateLoadingPhase advances one step per call and returns true only at its End
                // step, so this phase repeats over several frames. On a failed request it has
                // already switched the phase to Finish through PushPopupYesNo.
                if (UpdateLoadingPhase(WWWDef.APIType.OrganizationCharaEquipList) == false)
                {
                    return;
                }

                // Looks up the parent view by object name, so a scene object named
                // UnitOrganizationView must exist here.
                GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>().HideLoadCircle();

                isDispEquipped = true;
                // The display list must be built before DoSort, which sorts equipmentDataList.
                // SetPagerGuide must run before ChangePage uses maxPage.
                MakeDispEquipmentData();
                SetPagerGuide(equipmentDataList.Count, 8, 5);
                SetSourcePanel();
                selectedEquipmentPanel.GetComponent<Image>().sprite = Resources.Load<Sprite>(UODef.GetEquipmentBasePanel(equipmentJSONData.type));

                // An existing item is shown as current. Its baseline from MakeBaseData is itself,
                // so every stat reads like "30(±0)" in the normal colour.
                if (changeEquipmentData != null)
                {
                    InitResultArea(changeEquipmentData);
                }

                DoSort();

                ChangePage(pageIndex);

                currentViewPhase = ViewPhase.EquipmentPopup;
                break;

            case ViewPhase.EquipmentPopup:

                BtnLockManager.CheckIsBlink();

                // Buttons are checked in a fixed order and most return after the first click, so
                // only one action runs per frame.
                if (btnSort.ClickAction() == true)
                {
                    OpenSortPopup();
                    return;
                }

                if (btnDispEquipped.ClickAction() == true)
                {
                    ChangeDispEquipped();
                    return;
                }

                // equipment_exchange
                int equipmentIdx = 0;
                // A row click breaks out of the loop instead of returning, so pager and Yes/No
                // clicks are still checked in the same frame.
                foreach (EquipmentObj equipment in Equipments)
                {
                    if (equipment.btnSelect.ClickAction() == true)
                    {
                        ReloadResultArea(equipment);
                        break;
                    }
                    equipmentIdx++;
                }

                // pager_section
                if (pagerGuideHeadBtn.ClickAction() == true)
                {
                    PushPagerGuideBtn(pagerGuideHeadBtn.PageNo);
                    return;
                }

                if (pagerGuideTailBtn.ClickAction() == true)
                {
                    PushPagerGuideBtn(pagerGuideTailBtn.PageNo);
                    return;
                }

                if (btnPrev.ClickAction() == true)
                {
                    PushPagerBtn(UODef.PagerBtn.Prev);
                    return;
                }

                if (btnNext.ClickAction() == true)
                {
                    PushPagerBtn(UODef.PagerBtn.Next);
                    return;
                }

                // Yes closes directly. No goes through PushPopupYesNo, which does the same two
                // assignments.
                if (btnPopupYes.ClickAction() == true)
                {
                    select = UODef.SelectedPopUpBtn.Yes;
                    currentViewPhase = ViewPhase.Finish;
                    return;
                }

                if (btnPopupNo.ClickAction() == true)
                {
                    PushPopupYesNo(UODef.SelectedPopUpBtn.No);
                    return;
                }

                foreach (PagerGuideBtn pager in this.PagerGuideBtn)
                {
                    if (pager.ClickAction() == true)
                    {
                        PushPagerGuideBtn(pager.PageNo);
                        return;
                    }
                }

                break;


            case ViewPhase.ViewEquipmentsSortPopup:
                // Waits until the sort popup reports it has closed. It copies any changed sort
                // choice and marks that a re-sort is needed.
                if (sortPopup != null && sortPopup.IsClose == true)
                {
                    if (sortType != sortPopup.SortType)
                    {
                        isDoSort = true;
                        sortType = sortPopup.SortType;
                    }

                    if (orderType != sortPopup.OrderSort)
                    {
                        isDoSort = true;
                        orderType = sortPopup.OrderSort;
                    }

                    CloseSortPopup(sortPopup.Select);
                }
                break;


            case ViewPhase.Finish:
                // Starts the out animation once. The FinishAnimation phase then idles until the
                // animation event calls AnimationEnd_EquipmentPopupOut.
                animator.Play("EquipmentPopupOut");
                currentViewPhase = ViewPhase.FinishAnimation;
                break;

            case ViewPhase.FinishAnimation:
                break;

            case ViewPhase.FinishWait:
                // Moves to None so nothing more runs, then exposes IsClose for the owner.
                currentViewPhase = ViewPhase.None;
                IsClose = true;
                break;
        }

    }

    // 装備の一覧を作成
    void MakeEquipmentListPanel()
    {
        // Creates eight rows, matching the page size of 8 used by ChangePage and SetPagerGuide.
        for (int i = 0; i < 8; ++i)
        {
            EquipmentObj equip = Instantiate(Resources.Load<EquipmentObj>("Prefabs/UnitOrganizationView/Organization/Equipment"));
            GameObject equipListArea = base.gameObject.transform.FindChild("listArea").gameObject;
            equip.transform.SetParent(equipListArea.transform);
            equip.transform.localPosition = new Vector3(startX, startY + yGap * i, 0.0f);
            equip.transform.localScale = Vector3.one;
            equip.gameObject.SetActive(false);
            equipments.Add(equip);
        }
    }

    /// <summary>
    /// Builds a new list rather than aliasing equipmentDataListAll, so sorting and filtering never
    /// reorder the full list.
    /// </summary>
    void MakeDispEquipmentData()
    {
        if (isDispEquipped == true)
        {
            equipmentDataList = new List<BattalionUnit_Equip_Arms>(equipmentDataListAll);
        }
        else
        {
            equipmentDataList = new List<BattalionUnit_Equip_Arms>();
            foreach (BattalionUnit_Equip_Arms equipmentData in equipmentDataListAll)
            {
                if (equipmentData.eq_flg == 0)
                {
                    equipmentDataList.Add(equipmentData);

                }
            }
        }
    }

    /// <summary>
    /// Toggles the filter and its icon, then rebuilds, sorts and repages. The page index is clamped
    /// to the new range: at page 2 with 9 remaining items, maxPage becomes 2 and pageIndex becomes
    /// 1.
    /// </summary>
    void ChangeDispEquipped()
    {
        isDispEquipped = isDispEquipped == true ? false : true;
        this.transform.FindChild("listArea/equippedIcon").gameObject.SetActive(isDispEquipped);

        MakeDispEquipmentData();

        DoSort();
        SetPagerGuide(equipmentDataList.Count, 8, 5);
        if (pageIndex >= maxPage)
        {
            pageIndex = maxPage - 1;
        }
        ChangePage(pageIndex);
    }
    /// <summary>
    /// Binds one page of up to eight items to the rows. With 19 items on page 2, restData = 19 - 16
    /// = 3, so rows 0-2 show items 16-18 and rows 3-7 stay hidden. An empty list shows no rows. All
    /// rows are cleared first so stale data from the previous page does not stay visible.
    /// </summary>
    void ChangePage(int pageNo)
    {
        int setNum = 8;
        int restData = equipmentDataList.Count - pageNo * 8;

        if (restData < 8)
        {
            setNum = equipmentDataList.Count - (8 * pageNo);
        }

        int dataIndex = 8 * pageNo;

        for (int i = 0; i < 8; ++i)
        {
            Equipments[i].ClearEquipDetail();
            Equipments[i].transform.gameObject.SetActive(false);
        }

        for (int i = 0; i < setNum; ++i)
        {
            Equipments[i].SetEquipData(equipmentDataList[dataIndex + i], equipmentJSONData.type);
            Equipments[i].MakeEquipDetail();
            Equipments[i].transform.gameObject.SetActive(true);
        }

        setSelectedEquipmentFrame();
        ReloadPrevNextBtn();
        ReloadPagerGuideBtn();
    }

    /// <summary>
    /// Moves one page with no range check. It relies on ReloadPrevNextBtn hiding Prev on the first
    /// page and Next on the last.
    /// </summary>
    public void PushPagerBtn(UODef.PagerBtn btn)
    {
        if (btn == UODef.PagerBtn.Next)
        {
            pageIndex++;
        }
        if (btn == UODef.PagerBtn.Prev)
        {
            pageIndex--;
        }
        ChangePage(pageIndex);
    }
    void ReloadPrevNextBtn()
    {
        ReloadPrevNextBtn(maxPage, pageIndex);
    }
    /// <summary>
    /// Hides Prev on page 0 and Next on the last page. With a single page both are hidden.
    /// </summary>
    private void ReloadPrevNextBtn(int maxPage, int pageIndex)
    {
        if (pageIndex == 0)
        {
            btnPrev.CashGameObject.SetActive(false);
        }
        else
        {
            btnPrev.CashGameObject.SetActive(true);
        }
        if (pageIndex == maxPage - 1)
        {
            btnNext.CashGameObject.SetActive(false);
        }
        else
        {
            btnNext.CashGameObject.SetActive(true);
        }
    }


    /// <summary>
    /// Shows the current slot item's icon, kind and name, or the "none" panel when the slot is
    /// empty. The icon uses the loaded equipment type.
    /// </summary>
    void SetSourcePanel()
    {
        if (changeEquipmentData != null)
        {
            this.transform.FindChild("sourceArea/sourceInfoPanel").gameObject.SetActive(true);
            changeEquipmentKindIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(equipmentJSONData.type, changeEquipmentData.kind));
            changeEquipmentKindStr.text = WeaponDef.GetEquipKindStr(equipmentJSONData.type, changeEquipmentData.kind);
            changeEquipmentNameStr.text = changeEquipmentData.name;
        }
        else
        {
            this.transform.FindChild("sourceArea/sourceNone").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the clicked item's stats against the baseline and enables Yes. The recorded uid drives
    /// the row highlight through setSelectedEquipmentFrame.
    /// </summary>
    public void ReloadResultArea(EquipmentObj equipment)
    {
        this.SelectedEquipmentObj = equipment;
        selectedEquipmentUid = equipment.EquipArmsData.uid;
        resultPanelTitle.text = "変更後の装備詳細";

        this.transform.FindChild("resultArea/equipBase").gameObject.SetActive(true);

        // 通常時の色
        this.transform.FindChild("resultArea/resultPanel_name").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        this.transform.FindChild("resultArea/resultPanel").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        this.transform.FindChild("resultArea/resultPanel_in").GetComponent<Image>().color = new Color32(255, 255, 255, 255);

        selectedEquipmentKindIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(equipment.EquipmentType, equipment.EquipArmsData.kind));
        selectedEquipmentKindStr.text = WeaponDef.GetEquipKindStr(equipment.EquipmentType, equipment.EquipArmsData.kind);
        selectedEquipmentNameStr.text = equipment.EquipArmsData.name;

        // With an empty slot the baseline is all zeros, so every nonzero stat shows as a gain, for
        // example hit 25 shows "25(+25)".
        BattalionUnit_Equip_Arms baseData = new BattalionUnit_Equip_Arms();
        baseData = MakeBaseData();

        // The loaded equipment type chooses which stat groups are shown and which shared text
        // fields they fill.
        switch (equipmentJSONData.type)
        {
            case (int)WeaponDef.EquipKind.Firearms:
                this.transform.FindChild("resultArea/equipBase/paramBaseWeapon").gameObject.SetActive(true);
                this.transform.FindChild("resultArea/equipBase/paramWeapon").gameObject.SetActive(true);

                // 各パラメータ
                weaponParamCostStr = MakeParam(weaponParamCostStr, baseData.add_cost_amn, equipment.EquipArmsData.add_cost_amn, ParamType.TypeCost);
                weaponParamRangeShortStr = MakeParam(weaponParamRangeShortStr, baseData.range_short, equipment.EquipArmsData.range_short);
                weaponParamRangeLongStr = MakeParam(weaponParamRangeLongStr, baseData.range_long, equipment.EquipArmsData.range_long);

                commonParamStr1 = MakeParam(commonParamStr1, baseData.atk_sol_max, equipment.EquipArmsData.atk_sol_max);
                commonParamStr2 = MakeParam(commonParamStr2, baseData.atk_amr_max, equipment.EquipArmsData.atk_amr_max);
                commonParamStr3 = MakeParam(commonParamStr3, baseData.atk_fly_max, equipment.EquipArmsData.atk_fly_max);
                commonParamStr4 = MakeParam(commonParamStr4, baseData.hit, equipment.EquipArmsData.hit);
                commonParamStr5 = MakeParam(commonParamStr5, baseData.bullet, equipment.EquipArmsData.bullet, ParamType.TypeBallet);
                commonParamStr6 = MakeParam(commonParamStr6, baseData.reload, equipment.EquipArmsData.reload, ParamType.TypeReload);

                break;

            case (int)WeaponDef.EquipKind.Vehicle:
                this.transform.FindChild("resultArea/equipBase/paramBaseVehicle").gameObject.SetActive(true);
                this.transform.FindChild("resultArea/equipBase/paramVehicle").gameObject.SetActive(true);

                // 各パラメータ
                VehicleParamCostStr = MakeParam(VehicleParamCostStr, baseData.cost_fuel, equipment.EquipArmsData.cost_fuel, ParamType.TypeCost);

                // Compares the selected unit's class with the vehicle's class, so selectedUnit
                // from Init must be set for vehicle slots.
                VehicleKindStr1.text = UODef.GetUnitClassStr(selectedUnit.cls);
                VehicleKindStr2.text = UODef.GetUnitClassStr(equipment.EquipArmsData.cls);

                commonParamStr1 = MakeParam(commonParamStr1, baseData.move, equipment.EquipArmsData.move);
                commonParamStr2 = MakeParam(commonParamStr2, baseData.add_def, equipment.EquipArmsData.add_def);
                commonParamStr4 = MakeParam(commonParamStr4, baseData.add_avo, equipment.EquipArmsData.add_avo);

                break;

            case (int)WeaponDef.EquipKind.Armord:
                this.transform.FindChild("resultArea/equipBase/paramBaseArmor").gameObject.SetActive(true);
                this.transform.FindChild("resultArea/equipBase/paramArmor").gameObject.SetActive(true);

                // 各パラメータ
                ArmorParamCostStr = MakeParam(ArmorParamCostStr, baseData.cost_fuel, equipment.EquipArmsData.cost_fuel, ParamType.TypeCost);
                ArmorInfoStr.text = equipment.EquipArmsData.info;

                commonParamStr2 = MakeParam(commonParamStr2, baseData.add_def, equipment.EquipArmsData.add_def);
                commonParamStr5 = MakeParam(commonParamStr5, baseData.add_avo, equipment.EquipArmsData.add_avo);
                break;

            case (int)WeaponDef.EquipKind.CarringItem:
                this.transform.FindChild("resultArea/equipBase/paramBaseAmulet").gameObject.SetActive(true);
                this.transform.FindChild("resultArea/equipBase/paramAmulet").gameObject.SetActive(true);

                ItemEffectStr.text = equipment.EquipArmsData.info;

                commonParamStr1 = MakeParam(commonParamStr1, baseData.add_def, equipment.EquipArmsData.add_def);
                commonParamStr4 = MakeParam(commonParamStr4, baseData.add_avo, equipment.EquipArmsData.add_avo);
                break;
        }
        SetPopupYesEnable(true);

        setSelectedEquipmentFrame();

    }

    /// <summary>
    /// Fills the same result panels with the slot's current item. Yes stays disabled because no
    /// replacement has been chosen yet.
    /// </summary>
    public void InitResultArea(BattalionUnit_Equip_Arms equipmentData)
    {
        this.transform.FindChild("resultArea/equipBase").gameObject.SetActive(true);

        resultPanelTitle.text = "現在の装備詳細";

        selectedEquipmentKindIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(equipmentJSONData.type, equipmentData.kind));
        selectedEquipmentKindStr.text = WeaponDef.GetEquipKindStr(equipmentJSONData.type, equipmentData.kind);
        selectedEquipmentNameStr.text = equipmentData.name;

        BattalionUnit_Equip_Arms baseData = new BattalionUnit_Equip_Arms();
        baseData = MakeBaseData();

        switch (equipmentJSONData.type)
        {
            case (int)WeaponDef.EquipKind.Firearms:
                this.transform.FindChild("resultArea/equipBase/paramBaseWeapon").gameObject.SetActive(true);
                this.transform.FindChild("resultArea/equipBase/paramWeapon").gameObject.SetActive(true);

                // 各パラメータ
                weaponParamCostStr = MakeParam(weaponParamCostStr, baseData.add_cost_amn, equipmentData.add_cost_amn, ParamType.TypeCost);
                weaponParamRangeShortStr = MakeParam(weaponParamRangeShortStr, baseData.range_short, equipmentData.range_short);
                weaponParamRangeLongStr = MakeParam(weaponParamRangeLongStr, baseData.range_long, equipmentData.range_long);

                commonParamStr1 = MakeParam(commonParamStr1, baseData.atk_sol_max, equipmentData.atk_sol_max);
                commonParamStr2 = MakeParam(commonParamStr2, baseData.atk_amr_max, equipmentData.atk_amr_max);
                commonParamStr3 = MakeParam(commonParamStr3, baseData.atk_fly_max, equipmentData.atk_fly_max);
                commonParamStr4 = MakeParam(commonParamStr4, baseData.hit, equipmentData.hit);
                commonParamStr5 = MakeParam(commonParamStr5, baseData.bullet, equipmentData.bullet, ParamType.TypeBallet);
                commonParamStr6 = MakeParam(commonParamStr6, baseData.reload, equipmentData.reload);

                break;

            case (int)WeaponDef.EquipKind.Vehicle:
                this.transform.FindChild("resultArea/equipBase/paramBaseVehicle").gameObject.SetActive(true);
                this.transform.FindChild("resultArea/equipBase/paramVehicle").gameObject.SetActive(true);

                // 各パラメータ
                VehicleParamCostStr = MakeParam(VehicleParamCostStr, baseData.cost_fuel, equipmentData.cost_fuel, ParamType.TypeCost);

                VehicleKindStr1.text = UODef.GetUnitClassStr(selectedUnit.cls);
                VehicleKindStr2.text = UODef.GetUnitClassStr(equipmentData.cls);

                commonParamStr1 = MakeParam(commonParamStr1, baseData.move, equipmentData.move);
                commonParamStr2 = MakeParam(commonParamStr2, baseData.add_def, equipmentData.add_def);
                commonParamStr4 = MakeParam(commonParamStr4, baseData.add_avo, equipmentData.add_avo);
                break;

            case (int)WeaponDef.EquipKind.Armord:
                this.transform.FindChild("resultArea/equipBase/paramBaseArmor").gameObject.SetActive(true);
                this.transform.FindChild("resultArea/equipBase/paramArmor").gameObject.SetActive(true);

                // 各パラメータ
                ArmorParamCostStr = MakeParam(ArmorParamCostStr, baseData.cost_fuel, equipmentData.cost_fuel, ParamType.TypeCost);
                ArmorInfoStr.text = equipmentData.info;

                commonParamStr2 = MakeParam(commonParamStr2, baseData.add_def, equipmentData.add_def);
                commonParamStr5 = MakeParam(commonParamStr5, baseData.add_avo, equipmentData.add_avo);
                break;

            case (int)WeaponDef.EquipKind.CarringItem:
                this.transform.FindChild("resultArea/equipBase/paramBaseAmulet").gameObject.SetActive(true);
                this.transform.FindChild("resultArea/equipBase/paramAmulet").gameObject.SetActive(true);

                ItemEffectStr.text = equipmentData.info;

                commonParamStr1 = MakeParam(commonParamStr1, baseData.add_def, equipmentData.add_def);
                commonParamStr4 = MakeParam(commonParamStr4, baseData.add_avo, equipmentData.add_avo);
                break;
        }
        SetPopupYesEnable(false);

    }

    /// <summary>
    /// Compares as a normal stat, where a higher value is better.
    /// </summary>
    private Text MakeParam(Text text, int basePrm, int newPrm)
    {
        return MakeParam(text, basePrm, newPrm, ParamType.TypeNormal);
    }

    /// <summary>
    /// Colours and formats newPrm as a difference from basePrm, and returns the same Text so
    /// callers can assign it back. Cost 10 to 12 gives the worsened colour and "12(+2)". Reload 5
    /// to 3 gives the improved colour and "3(-2)". Equal values give "7(±0)". For bullets, 999 or
    /// more replaces the whole text with ∞ but keeps the colour already chosen.
    /// </summary>
    private Text MakeParam(Text text, int basePrm, int newPrm, ParamType type)
    {
        if (newPrm > basePrm)
        {
            if (type == ParamType.TypeCost || type == ParamType.TypeReload)
            {
                text.color = paramMinusColor;
            }
            else
            {
                text.color = paramPlusColor;
            }
        }
        else if (newPrm < basePrm)
        {
            if (type == ParamType.TypeCost || type == ParamType.TypeReload)
            {
                text.color = paramPlusColor;
            }
            else
            {
                text.color = paramMinusColor;
            }
        }
        else if (newPrm == basePrm)
        {
            text.color = paramNormalColor;
        }

        text.text = newPrm.ToString();
        text.text += "(";
        if (newPrm > basePrm)
        {
            text.text += "+";
            text.text += newPrm - basePrm;
        }
        else if (newPrm < basePrm)
        {
            text.text += "-";
            text.text += basePrm - newPrm;
        }
        else if (newPrm == basePrm)
        {
            text.text += "±";
            text.text += basePrm - newPrm;
        }
        text.text += ")";

        if (type == ParamType.TypeBallet && newPrm >= 999)
        {
            text.text = "∞";
        }

        return text;
    }

    /// <summary>
    /// Builds a zeroed baseline for the slot kind. When the slot holds an item it returns that same
    /// object instead of the zeroed one, so callers must not modify the result.
    /// </summary>
    private BattalionUnit_Equip_Arms MakeBaseData()
    {
        BattalionUnit_Equip_Arms baseData = new BattalionUnit_Equip_Arms();
        baseData.eq_flg = 0;
        baseData.eq_uid = 0;
        switch (slotType)
        {
            case (int)WeaponDef.EquipKind.Firearms:

                baseData.add_cost_amn = 0;
                baseData.range_short = 0;
                baseData.range_long = 0;
                baseData.atk_sol_max = 0;
                baseData.atk_amr_max = 0;
                baseData.atk_fly_max = 0;
                baseData.hit = 0;
                baseData.bullet = 0;
                baseData.reload = 0;

                break;

            case (int)WeaponDef.EquipKind.Vehicle:
                baseData.vid = 0;
                baseData.cls = 0;
                baseData.cost_fuel = 0;
                baseData.move = 0;
                baseData.add_def = 0;
                baseData.add_avo = 0;
                baseData.add_slot = 0;
                baseData.se = 0;

                break;

            case (int)WeaponDef.EquipKind.Armord:
                baseData.aid = 0;
                baseData.eff_val1 = 0;
                baseData.eff_val2 = 0;
                baseData.eff_val3 = 0;
                baseData.vanish = 0;
                baseData.rpa_stl = 0;
                break;

            case (int)WeaponDef.EquipKind.CarringItem:
                baseData.iid = 0;
                baseData.eff_val1 = 0;
                baseData.eff_val2 = 0;
                baseData.eff_val3 = 0;
                baseData.vanish = 0;
                baseData.rpa_stl = 0;
                break;
        }
        if (changeEquipmentData != null)
        {
            baseData = changeEquipmentData;
        }

        return baseData;
    }

    /// <summary>
    /// Shows the frame only on the row bound to selectedEquipmentUid. All eight rows are scanned,
    /// including hidden ones. Rows with null data are left as they are.
    /// </summary>
    void setSelectedEquipmentFrame()
    {
        for(int i = 0; i < 8; i++)
        {
            if (Equipments[i].EquipArmsData != null)
            {
                if (Equipments[i].EquipArmsData.uid == selectedEquipmentUid)
                {
                    Equipments[i].transform.FindChild("listSelectFrame").gameObject.SetActive(true);
                }
                else
                {
                    Equipments[i].transform.FindChild("listSelectFrame").gameObject.SetActive(false);
                }
            }
        }


    }

    /// <summary>
    /// Keeps IsUsed always the opposite of IsEnable for the Yes button.
    /// </summary>
    public void SetPopupYesEnable(bool isEnable)
    {
        btnPopupYes.IsEnable = isEnable;
        btnPopupYes.IsUsed = !isEnable;
    }

    /// <summary>
    /// Used by the No button and by a failed load. In both cases the popup leaves through the
    /// Finish phase.
    /// </summary>
    public void PushPopupYesNo(UODef.SelectedPopUpBtn sel)
    {
        select = sel;
        currentViewPhase = ViewPhase.Finish;
    }

    /// <summary>
    /// Called by the out animation's event to let Update finish closing the popup.
    /// </summary>
    public void AnimationEnd_EquipmentPopupOut()
    {
        currentViewPhase = ViewPhase.FinishWait;
    }

    /// <summary>
    /// Creates five numbered buttons 56 apart starting at x = -129 (-129, -73, -17, 39, 95), plus
    /// head and tail buttons at -185 and 151. All start hidden. The tail's page number is maxPage -
    /// 1, which is -1 here until SetPagerGuide corrects it.
    /// </summary>
    public void MakePagerGuide()
    {
        // 右端にあるボタン
        int maxPagerBtn = 5;
        GameObject pagerArea = base.gameObject.transform.FindChild("listArea/Pager").gameObject;
        for (int i = 0; i < maxPagerBtn; ++i)
        {
            PagerGuideBtn pager = Instantiate(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
            pager.transform.SetParent(pagerArea.transform);
            pager.transform.localPosition = new Vector3(PagerStartX + PagerStartXGap * i, PagerStartY, 0.0f);
            pager.transform.localScale = Vector3.one;
            pager.gameObject.SetActive(false);
            pagerGuideBtn.Add(pager);
        }

        pagerGuideHeadBtn = Instantiate(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
        pagerGuideHeadBtn.transform.SetParent(pagerArea.transform);
        pagerGuideHeadBtn.transform.localScale = Vector3.one;
        pagerGuideHeadBtn.transform.localPosition = new Vector3(-185.0f, PagerStartY, 0.0f);
        pagerGuideHeadBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = 0;
        pagerGuideHeadBtn.gameObject.SetActive(false);
        pagerGuideHeadBtn.PagerColor = UODef.UnitAllPagerColor[2];
        
        pagerGuideTailBtn = Instantiate(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
        pagerGuideTailBtn.transform.SetParent(pagerArea.transform);
        pagerGuideTailBtn.transform.localScale = Vector3.one;
        pagerGuideTailBtn.transform.localPosition = new Vector3(151.0f, PagerStartY, 0.0f);
        pagerGuideTailBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = maxPage - 1;
        pagerGuideTailBtn.gameObject.SetActive(false);
        pagerGuideTailBtn.PagerColor = UODef.UnitAllPagerColor[2];

    }


    /// <summary>
    /// Computes maxPage = ceil(dataNum / listMax) with a minimum of 1, for example 17 items give 3
    /// pages and 0 items give 1. It then shows min(maxPage, 5) numbered buttons numbered 0 upward
    /// and repoints the head and tail.
    /// </summary>
    public void SetPagerGuide(int dataNum, int listMax, int guideMax)
    {
        // 全体のページ数を取得
        maxPage = (int)Mathf.Ceil(dataNum / (float)listMax);

        if (maxPage < 1)
        {
            maxPage = 1;
        }

        // 表示するページャーガイドの数
        int setPagerNum = 5;
        if (maxPage < setPagerNum)
        {
            setPagerNum = maxPage;
        }

        // 5つのガイドボタンの初期化
        for (int i = 0; i < pagerGuideBtn.Count; i++)
        {
            if (i < setPagerNum)
            {
                pagerGuideBtn[i].gameObject.GetComponent<PagerGuideBtn>().PageNo = i;
                pagerGuideBtn[i].gameObject.SetActive(true);
            }
            else
            {
                pagerGuideBtn[i].gameObject.SetActive(false);
            }
        }

        pagerGuideHeadBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = 0;
        pagerGuideTailBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = maxPage - 1;
    }

    /// <summary>
    /// Jumps to a zero-based page number taken from a pager button.
    /// </summary>
    public void PushPagerGuideBtn(int pageNo)
    {
        pageIndex = pageNo;
        ChangePage(pageIndex);
    }

    /// <summary>
    /// With more than five pages, renumbers the five buttons as a window around the current page
    /// and toggles head and tail. With ten pages: page 0 or 1 gives 0-4, page 5 gives 3-7, page 8
    /// or 9 gives 5-9. With five or fewer pages the numbering from SetPagerGuide is kept and head
    /// and tail are not touched. The button for the current page is then coloured differently.
    /// </summary>
    private void ReloadPagerGuideBtn()
    {
        int startNo = 0;
        bool isMove = false;

        // ページ数が5を超えている場合にガイドの配置を決める
        if (maxPage > 5)
        {
            if (pageIndex == 0)
            {
                startNo = 0;
                isMove = true;
            }
            if (pageIndex == maxPage - 1)
            {
                startNo = pageIndex - 4;
                isMove = true;
            }
            if (pageIndex > 0 && (maxPage - 1 - pageIndex) > 0)
            {
                isMove = true;
                startNo = pageIndex - 2;
                if (pageIndex == 1)
                {
                    startNo = pageIndex - 1;
                }
                if ((maxPage - 1 - pageIndex) == 1)
                {
                    startNo = pageIndex - 3;
                }
            }
            if (pageIndex > 2)
            {
                pagerGuideHeadBtn.gameObject.SetActive(true);
            }
            else
            {
                pagerGuideHeadBtn.gameObject.SetActive(false);
            }
            if ((maxPage - 1 - pageIndex) > 2)
            {
                pagerGuideTailBtn.gameObject.SetActive(true);
            }
            else
            {
                pagerGuideTailBtn.gameObject.SetActive(false);
            }
        }

        // 動かす
        if (isMove == true)
        {
            foreach (PagerGuideBtn obj in this.PagerGuideBtn)
            {
                obj.PageNo = startNo;
                startNo++;
            }

        }

        // 今のページ数の色を変更
        foreach (PagerGuideBtn obj in this.PagerGuideBtn)
        {
            if (obj.PageNo == pageIndex)
            {
                obj.PagerColor = UODef.PagerColor[1];
            }
            else
            {
                obj.PagerColor = UODef.PagerColor[0];
            }
        }
    }




    /// <summary>
    /// Locks this view's local buttons before the sort popup takes input, then switches Update to
    /// waiting for it.
    /// </summary>
    public void OpenSortPopup()
    {
        BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
        CreateSortPopup();

        this.currentViewPhase = ViewPhase.ViewEquipmentsSortPopup;
    }

    /// <summary>
    /// Unlocks the buttons and destroys the popup object. Only a non-No close with a changed choice
    /// saves the choice and re-sorts. Both paths return to the EquipmentPopup phase.
    /// </summary>
    public void CloseSortPopup(UODef.SelectedPopUpBtn sel)
    {
        BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
        Destroy(this.sortPopup.CashGameObject);

        if (sel != UODef.SelectedPopUpBtn.No)
        {
            if (this.isDoSort == true)
            {
                setSortType((WeaponDef.EquipKind)equipmentJSONData.type);
                DoSort();
                this.isDoSort = false;
            }
            currentViewPhase = ViewPhase.EquipmentPopup;
        }
        else
        {
            currentViewPhase = ViewPhase.EquipmentPopup;
        }
    }

    /// <summary>
    /// Creates the sort popup under the object named PopupCanvas, pre-set to the current sort and
    /// order for the loaded equipment type.
    /// </summary>
    private void CreateSortPopup()
    {
        this.sortPopup = Instantiate(Resources.Load<UnitSortPopup>("Prefabs/UnitOrganizationView/Organization/Popup/UnitSortPopup"));
        GameObject canvas = GameObject.Find("PopupCanvas");
        this.sortPopup.SortType = this.sortType;
        this.sortPopup.OrderSort = this.orderType;
        this.sortPopup.Init(UODef.SortKind.Equipment, equipmentJSONData.type);
        this.sortPopup.CashTransform.SetParent(canvas.transform);
        this.sortPopup.CashTransform.localScale = Vector3.one;
        this.sortPopup.CashGameObject.SetActive(true);
    }

    /// <summary>
    /// Treats UODef's sort as ascending and reverses the list for Descending. It then updates the
    /// sort label from sortType and redraws the current page.
    /// </summary>
    private void DoSort()
    {
        equipmentDataList = UODef.SortEquipmentData(equipmentDataList, sortType, equipmentJSONData.type);
        if (orderType == SortUtil.OrderMenuList.Descending)
        {
            equipmentDataList.Reverse();
        }

        this.transform.FindChild("listArea/sortStr").gameObject.GetComponent<Text>().text = UODef.EquipmentSortMenuListStr[sortType];
        ChangePage(pageIndex);
    }

    /// <summary>
    /// Builds the list request body: pid is fixed at 1, slot is the slot kind, and buid is the
    /// current item's uid or 0 when the slot is empty.
    /// </summary>
    private UODef.EquipmentList WWWEquipmentList()
    {
        UODef.EquipmentList wwwEquipmentList = new UODef.EquipmentList();
        wwwEquipmentList.pid = 1;
        wwwEquipmentList.slot = slotType;
        int buid = 0;
        if (changeEquipmentData != null)
        {
            buid = changeEquipmentData.uid;
        }
        wwwEquipmentList.buid = buid;
        return wwwEquipmentList;
    }

    /// <summary>
    /// Runs one load step per call. GetData shows the load panel and posts the request.
    /// WaitResponce polls until the request finishes. LoadingEnd preloads bundles, and End resets
    /// the step and returns true. A successful load therefore needs at least four calls.
    /// </summary>
    bool UpdateLoadingPhase(WWWDef.APIType api)
    {
        switch (loadStep)
        {
            case LoadStep.GetData:
                this.loadPanel.ShowUp(0.1f);
                switch (api)
                {
                    case WWWDef.APIType.OrganizationCharaEquipList:
                        this.netManager.PostRequest<UODef.EquipmentList>(api, WWWEquipmentList());
                        break;
                }
                loadStep = LoadStep.WaitResponce;
            break;

            case LoadStep.WaitResponce:
                if (this.netManager.WWWState == WWWDef.WWWState.Finish)
                {
                    // On failure it hides the panel, unlocks all buttons, closes the popup with No
                    // and resets the step, so a later load starts from the request again.
                    if (this.netManager.Result != WWWDef.Result.Success)
                    {
                        this.loadPanel.Hide(0.1f);
                        BtnLockManager.SetIsUsedUGUIBtnAll(false);

                        switch (api)
                        {
                            case WWWDef.APIType.OrganizationCharaEquipList:
                                PushPopupYesNo(UODef.SelectedPopUpBtn.No);
                                break;
                        }
                        loadStep = LoadStep.GetData;

                        return false;
                    }

                    switch (api)
                    {
                        case WWWDef.APIType.OrganizationCharaEquipList:

                            LoadEquipmentListData(this.netManager.GetReponsJSON());

                            // Takes the deserialized arms_list itself. MakeDispEquipmentData later
                            // copies it before filtering or sorting.
                            equipmentDataListAll = equipmentJSONData.arms_list;
                            break;
                    }
                    loadStep = LoadStep.LoadingEnd;
                }
                break;

            case LoadStep.LoadingEnd:

                // An empty list skips preloading and goes straight to End.
                if (equipmentDataListAll.Count > 0)
                {
                    if (ResourceDataLoad() == false)
                    {
                        return false;
                    }
                }

                loadStep = LoadStep.End;
                break;

            case LoadStep.End:
                loadStep = LoadStep.GetData;
                return true;
        }
        return false;
    }

    /// <summary>
    /// Replaces the stored reply and restores the saved sort for its equipment kind. This is also
    /// what enables the sort button.
    /// </summary>
    void LoadEquipmentListData(string jsonStr)
    {
        equipmentJSONData = JsonUtil.Deserialize<BattalionMember>(jsonStr);

        loatSortType((WeaponDef.EquipKind)equipmentJSONData.type);
    }

    /// <summary>
    /// Advances one preload step per call and returns true only at receiveData, so from getData it
    /// needs at least three calls. It then parks at initData, and the next call spends one step
    /// returning to getData.
    /// </summary>
    public bool ResourceDataLoad()
    {
        switch (eqStep)
        {
            case EqResourceLoadStep.initData:
                eqStep = EqResourceLoadStep.getData;
            break;

            case EqResourceLoadStep.getData:
                // 装備リソースを読み込む
                ResourceManager.StartPreloadAssetBundles(equipmentDataListAll);

                eqStep = EqResourceLoadStep.waitResponce;
            break;

            case EqResourceLoadStep.waitResponce:
                if (ResourceManager.IsPreloadFinished())
                {
                  eqStep = EqResourceLoadStep.receiveData;
                }
            break;

            case EqResourceLoadStep.receiveData:
                eqStep = EqResourceLoadStep.initData;
                return true;
        }
        return false;
    }
}
