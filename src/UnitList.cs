/*
 * Drives a paged list of the player's units as a per-frame state machine. Update moves
 * currentViewPhase through a network load of the character list, a sort and page preparation, then
 * polls the buttons while in UnitList. The fetched members live in unitDataList, which sorting,
 * discharging and the detail popup rewrite; each change ends in WaitForLoadChara, which preloads
 * the current page's assets before ChangePage fills the fixed grid of panels built in Start.
 * Popups switch to a waiting phase that is polled for IsClose each frame, and their Close methods
 * restore UnitList. Leaving plays an out animation whose event moves to FinishWait, which hands
 * control back to the organization view.
 */
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Network.SpecializedAPI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UnitList : BaseView {
    /// <summary>
    /// Entry order is UnitListIn, LoadData, PreLoadImageData, PrepareData, UnitList; popup phases
    /// return to UnitList (or LoadData) when closed; Finish, FinishAnimation and FinishWait end the
    /// view, and None leaves Update idle.
    /// </summary>
    public enum ViewPhase {
        None = -1,
        UnitListIn,
        LoadData,
        PreLoadImageData,
        PrepareData,
        UnitList,
        ViewUnitSortPopup,
        ViewUnitDetailPopup,
        ViewDischargePopup,
        Finish,
        FinishAnimation,
        FinishWait
    }

    private WWWDef.APIType api;
    private UnitOrganizationBtnLockManager btnLockManager;
    /// <summary>
    /// Fetched on first use, so methods called before Start still get the component.
    /// </summary>
    private UnitOrganizationBtnLockManager BtnLockManager {
        get {
            if (btnLockManager == null)
                btnLockManager = GetComponent<UnitOrganizationBtnLockManager>();
            return btnLockManager;
        }
    }
    /// <summary>
    /// Sub-state of UpdateLoadingPhase; one step runs per call, so a successful load spans at least
    /// four frames: GetData, WaitResponce until the request finishes, LoadingEnd and End.
    /// </summary>
    private enum LoadStep {
        GetData,
        WaitResponce,
        LoadingEnd,
        End
    }
    /// <summary>
    /// Guide button i is placed at PagerStartX + PagerStartXGap * i; for example button 2 sits at
    /// -112.7 + 96.8 = -15.9.
    /// </summary>
    private const float PagerStartX = -112.7f;
    private const float PagerStartY = 0.2f;
    private const float PagerStartXGap = 48.4f;

    [SerializeField, Header("Button")]
    private SortBtn btnSort;
    [SerializeField]
    private UGUIMenuButton btnPrev;
    [SerializeField]
    private UGUIMenuButton btnNext;
    [SerializeField]
    private UGUIMenuButton btnBack;
    [SerializeField]
    private UGUIMenuButton btnDischarge;

    [SerializeField]
    private Text AllUnitNum;

    //Object用変数
    private GameObject dischargePopupObj;
    private GameObject unitDetailPopupObj;

    //ViewPhase管理用変数
    private ViewPhase currentViewPhase = ViewPhase.UnitListIn;
    private Animator animator;
    private UnitOrganizationJSONData unitJSONData;

    //リスト表示用変数集
    private List<BattalionMember> unitDataList;
    private int unitDataListCount;
    /// <summary>
    /// Index into unitDataList, not into the grid, of the unit whose detail popup is open; it comes
    /// from the panel's unitIndex, which ChangePage sets to ptr + i.
    /// </summary>
    private int selectedUnitIdx;

    public List<UnitInfomationSmallObj> Units {
        get {
            return units;
        }
    }
    private List<UnitInfomationSmallObj> units = new List<UnitInfomationSmallObj>();
    /// <summary>
    /// Grid slot i goes to (startX + xGap * (i % colNum), startY + yGap * (i / colNum)); yGap is
    /// negative, so each new row sits lower.
    /// </summary>
    private float startX = -326.1064f;
    private float startY = 77.3f;
    private float xGap = 210.1064f;
    private float yGap = -211.1f;
    private int colNum = UODef.MaxOfUnitList;

    /// <summary>
    /// Uids waiting to be removed from unitDataList; DeleteUnit consumes them and then resets this
    /// to an empty list.
    /// </summary>
    private List<int> deletedUnitUid = new List<int>();
    public UnitOrganizationJSONData UnitJSONData {
        get {
            return unitJSONData;
        }
    }
    public List<int> DeletedUnitUid {
        get {
            return deletedUnitUid;
        }
        set {
            // Copies the given list, so later changes to the caller's list do not alter the
            // pending deletes.
            deletedUnitUid = new List<int>(value);
        }
    }

    //ローディング関係
    private LoadingView loadView;
    private bool isUseLoadingView;

    //ページャの操作用変数
    private int maxPage;
    private int pageIndex;

    //ページャ用変数
    private PagerGuideBtn pagerGuideHeadBtn;
    private PagerGuideBtn pagerGuideTailBtn;
    private List<PagerGuideBtn> pagerGuideBtn = new List<PagerGuideBtn>();
    public List<PagerGuideBtn> PagerGuideBtn {
        get {
            return pagerGuideBtn;
        }
    }


    //ソート関連変数
    private UnitSortPopup unitSortPopup;
    /// <summary>
    /// Set only when the sort popup returns a different sort or order, so CloseUnitSortPopup saves
    /// and re-sorts only on a real change.
    /// </summary>
    private bool isDoSort = false;
    private int sortType;
    private SortUtil.OrderMenuList orderType = SortUtil.OrderMenuList.Descending;

    private UnitListResourceManager unitListResources;
    public UnitListResourceManager UnitListResources {
        get {
            if (unitListResources == null) {
                unitListResources = GetComponent<UnitListResourceManager>();
            }
            return unitListResources;
        }
    }

    private LoadStep loadStep;

    /// <summary>
    /// Looked up by name on every access; the scene must hold an object named "sceneName" with a
    /// TextMesh.
    /// </summary>
    private TextMesh SceneName {
        get {
            return GameObject.Find("sceneName").GetComponent<TextMesh>();
        }
    }
    protected override void Awake() {
        base.Awake();
        //ページ変数の初期化
        pageIndex = 0;
    }

    void OnDestroy() {
        // Releases assets that are no longer referenced after this view's panels and popups go
        // away.
        Resources.UnloadUnusedAssets();
    }

    void Start() {
        UAEventSender.SendViewCallEvent(GetType().FullName);
        //初期フェイズの設定
        currentViewPhase = ViewPhase.UnitListIn;
        //アニメーター
        this.animator = GetComponent<Animator>();
        //ソートの設定
        this.sortType = (int)appData.savedata.unitListSort.sortMenu;
        this.orderType = appData.savedata.unitListSort.orderMenu;
        // The label stays empty until DoSort writes the name of the chosen sort.
        transform.FindChild("UnitListBase/sortStr").gameObject.GetComponent<Text>().text = string.Empty;

        // The panels and pager buttons must exist before the first UnitList frame, which reads
        // pagerGuideHeadBtn and pagerGuideTailBtn.
        MakeUnitsListPanel();
        MakePagerGuide();
        SceneName.text = "隊員一覧";
    }

    /// <summary>
    /// Makes the next Update re-fetch the list from the network and return to the first page.
    /// </summary>
    public void Init() {
        currentViewPhase = ViewPhase.UnitListIn;
        pageIndex = 0;
    }

    void Update() {
        switch (currentViewPhase) {
        case ViewPhase.None:
            break;
        case ViewPhase.UnitListIn:
            currentViewPhase = ViewPhase.LoadData;
            break;
        case ViewPhase.LoadData:
            // Returns true only after the End step. On a failed request it sets the phase to
            // UnitList itself, so the list opens with sort and paging disabled and this branch is
            // not reached again.
            if (UpdateLoadingPhase(WWWDef.APIType.OrganizationCharaList)) {
                currentViewPhase = ViewPhase.PreLoadImageData;
            }
            break;
        case ViewPhase.PreLoadImageData:
            currentViewPhase = ViewPhase.PrepareData;
            // DoSort sorts at once and starts the preload coroutine; PrepareData runs on the next
            // frame while that coroutine is still loading.
            DoSort();
            break;
        case ViewPhase.PrepareData:
            //事前読み込み終わったら
            loadPanel.Hide(0.1f);
            // Shows the owned count against the capacity, for example "37/100".
            AllUnitNum.text = "" + unitDataListCount + "/" + unitJSONData.ownlist_chara.have_max.ToString();
            // Coroutines resume after Update, so this runs before the coroutine started by DoSort
            // reaches ChangePage; maxPage is therefore ready for the Prev/Next and guide buttons.
            SetPagerGuide(unitDataListCount, UODef.MaxOfUnitAllList, UODef.MaxOfPagerGuide);
            BtnLockManager.SetLockAll(false);
            currentViewPhase = ViewPhase.UnitList;
            break;
        case ViewPhase.UnitList:
            BtnLockManager.CheckIsBlink();
            //戻るボタンが押された場合
            if (btnBack.ClickAction()) {
                BtnLockManager.SetLockAll(true);
                currentViewPhase = ViewPhase.Finish;
                return;
            }

            //選択ボタンが押された場合
            foreach (var item in this.Units) {
                if (item.IsSelect) {
                    item.IsSelect = false;
                    selectedUnitIdx = item.unitIndex;
                    OpenUnitDetailPopup(item.UnitData);
                    break;
                }
            }
            //用済みボタンが押された場合 && ページでない場合
            if (btnDischarge.ClickAction()) {
                OpenDischargePopup();
                return;
            }
            //ソートボタンが押された場合
            if (btnSort.ClickAction()) {
                OpenUnitSortPopup();
                return;
            }
            //ページャの最初の方に飛ぶ
            if (pagerGuideHeadBtn.ClickAction()) {
                PushPagerGuideBtn(pagerGuideHeadBtn.PageNo);
                return;
            }
            //ページャの最後の方に飛ぶ
            if (pagerGuideTailBtn.ClickAction()) {
                PushPagerGuideBtn(pagerGuideTailBtn.PageNo);
                return;
            }
            //前のページに移動するボタン
            if (btnPrev.ClickAction()) {
                PushPagerBtn(UODef.PagerBtn.Prev);
                return;
            }
            //次のページに移動するするボタン
            if (btnNext.ClickAction()) {
                PushPagerBtn(UODef.PagerBtn.Next);
                return;
            }
            //各ページボタンのクリック判定
            foreach (var pagerBtn in this.PagerGuideBtn) {
                if (pagerBtn.ClickAction()) {
                    PushPagerGuideBtn(pagerBtn.PageNo);
                    return;
                }
            }
            break;
        case ViewPhase.ViewUnitSortPopup:
            // The popup's values are copied back before CloseUnitSortPopup destroys it.
            if (unitSortPopup != null && unitSortPopup.IsClose) {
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
        case ViewPhase.ViewDischargePopup:
            // The popup reports its own close; CloseDischargePopup then reads its results and
            // destroys it.
            if (dischargePopupObj.GetComponent<DischargePopup>().IsClose) {
                CloseDischargePopup(dischargePopupObj.GetComponent<DischargePopup>().Select);
            }
            break;
        case ViewPhase.ViewUnitDetailPopup:
            if (unitDetailPopupObj.GetComponent<UnitDetailPopup>().IsClose) {
                CloseUnitDetailPopup(unitDetailPopupObj.GetComponent<UnitDetailPopup>().DischargeUid);
            }
            break;
        case ViewPhase.Finish:
            // The phase stays at FinishAnimation until the animation event calls
            // AnimationEnd_UnitListOut.
            animator.Play("UnitListOut");
            currentViewPhase = ViewPhase.FinishAnimation;
            break;
        case ViewPhase.FinishAnimation:
            break;
        case ViewPhase.FinishWait:
            // Runs once: switching to None afterwards stops Update from asking the organization
            // view to switch again.
            GameObject obj = GameObject.Find("UnitOrganizationView").gameObject;
            obj.GetComponent<UnitOrganizationView>().SwitchView(UnitOrganizationView.ViewPhase.Organization);
            currentViewPhase = ViewPhase.None;
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Creates MaxOfUnitAllList hidden panels once; ChangePage reuses them for every page instead
    /// of creating new ones.
    /// </summary>
    private void MakeUnitsListPanel() {
        for (int i = 0; i < UODef.MaxOfUnitAllList; i++) {
            var obj = Instantiate<UnitInfomationSmallObj>(
                Resources.Load<UnitInfomationSmallObj>("Prefabs/UnitOrganizationView/Organization/UnitInfomationSmall")
                );
            var parentObj = this.gameObject;
            obj.transform.SetParent(parentObj.transform);
            obj.transform.localPosition = new Vector3(startX + xGap * (i % colNum),
                startY + yGap * (i / colNum),
                0);
            obj.transform.localScale = Vector3.one;
            obj.gameObject.SetActive(false);
            Units.Add(obj);
        }
    }

    /// <summary>
    /// Fills the grid for page pageNo from offset pageNo * MaxOfUnitAllList. With a page size of 20
    /// and 45 units, page 2 starts at 40: slots 0 to 4 receive units 40 to 44, while slots 5 to 19
    /// are only cleared but are still built and shown.
    /// </summary>
    private void ChangePage(int pageNo) {
        int num = UODef.MaxOfUnitAllList;
        int nokori = unitDataListCount - (pageNo) * UODef.MaxOfUnitAllList;
        if (nokori < UODef.MaxOfUnitAllList) {
            num = unitDataListCount - UODef.MaxOfUnitAllList * (pageNo);
        }
        num = UODef.MaxOfUnitAllList;
        int ptr = UODef.MaxOfUnitAllList * (pageNo);
        //クリア
        for (int i = 0; i < UODef.MaxOfUnitAllList; i++) {
            // Every slot is cleared first so no panel keeps a unit from the previous page.
            Units[i].ClearPanel();
            Units[i].transform.gameObject.SetActive(false);
        }
        //字パネルを作ったり貼り付けたりON
        for (int i = 0; i < num; i++) {
            if (ptr + i < unitDataList.Count) {
                // The second argument is the unit's index in the full list, later used as
                // selectedUnitIdx.
                Units[i].SetUnitData(unitDataList[ptr + i], ptr + i);
            }
            Units[i].MakePanel(0);
            Units[i].transform.gameObject.SetActive(true);
        }
        // The buttons are refreshed after the panels so they reflect the new pageIndex.
        ReloadPrevNextBtn();
        ReloadPagerGuideBtn();
    }

    /// <summary>
    /// There is no bounds check here; the buttons are disabled at the first and last page by
    /// ReloadPrevNextBtn.
    /// </summary>
    public void PushPagerBtn(UODef.PagerBtn btn) {
        if (btn == UODef.PagerBtn.Next) {
            pageIndex++;
        }
        if (btn == UODef.PagerBtn.Prev) {
            pageIndex--;
        }
        StartCoroutine(WaitForLoadChara());
    }

    #region Prev_Next_BTN
    private void ReloadPrevNextBtn() {
        ReloadPrevNextBtn(maxPage, pageIndex);
    }

    /// <summary>
    /// With maxPage 1, page 0 is both first and last, so both buttons are disabled.
    /// </summary>
    private void ReloadPrevNextBtn(int maxPage, int pageIndex) {
        if (pageIndex == 0) {
            btnPrev.IsEnable = false;
            btnPrev.IsUsed = true;
        } else {
            btnPrev.IsEnable = true;
            btnPrev.IsUsed = false;
        }
        if ((pageIndex == maxPage - 1)) {
            btnNext.IsEnable = false;
            btnNext.IsUsed = true;
        } else {
            btnNext.IsEnable = true;
            btnNext.IsUsed = false;
        }
    }
    #endregion
    #region discharge_popup
    public void OpenDischargePopup() {
        // All buttons stay locked while the popup is open; Update then only polls the popup.
        BtnLockManager.SetIsUsedUGUIBtnAll(true);
        CreateDischargePopup();
        currentViewPhase = ViewPhase.ViewDischargePopup;
    }

    public void CloseDischargePopup(UODef.SelectedPopUpBtn sel) {
        BtnLockManager.SetIsUsedUGUIBtnAll(false);
        // A discharge is applied only to the local list through DeleteUnit, with no new network
        // load.
        if (dischargePopupObj.GetComponent<DischargePopup>().IsDischarge) {
            DeletedUnitUid = dischargePopupObj.GetComponent<DischargePopup>().DIschargedUnitUid;
            DeleteUnit(DeletedUnitUid);
        }
        currentViewPhase = ViewPhase.UnitList;
        // Destroyed only after its results have been read.
        Destroy(dischargePopupObj);
    }

    public void CreateDischargePopup() {
        // Parented under the object named "Canvas", and Init runs before the popup is activated.
        dischargePopupObj = Instantiate(Resources.Load<GameObject>("Prefabs/UnitOrganizationView/Organization/Popup/DischargePopup"));
        var canvas = GameObject.Find("Canvas");
        dischargePopupObj.transform.SetParent(canvas.transform);
        dischargePopupObj.transform.localScale = Vector3.one;
        dischargePopupObj.transform.GetComponent<DischargePopup>().Init();
        dischargePopupObj.gameObject.SetActive(true);
    }
    #endregion
    #region unitdetail_popup
    public void OpenUnitDetailPopup(BattalionMember unit) {
        BtnLockManager.SetIsUsedUGUIBtnAll(true);
        CreateUnitDetailPopup(unit);
        currentViewPhase = ViewPhase.ViewUnitDetailPopup;
    }

    /// <summary>
    /// Has three outcomes. IsNeedReload triggers a full reload from LoadData. A uid of 0 or more is
    /// a unit discharged from the popup and is removed locally. Otherwise pending deletes are
    /// applied, or, if there are none, the edited unit replaces the entry at selectedUnitIdx and
    /// the page is redrawn.
    /// </summary>
    public void CloseUnitDetailPopup(int uid) {
        BtnLockManager.SetIsUsedUGUIBtnAll(false);
        // Applied before any branch, so units whose equipment was taken are updated whichever
        // outcome follows.
        ReloadRobbedUnit(unitDetailPopupObj.GetComponent<UnitDetailPopup>().EquipRobbedUnitList);
        if (unitDetailPopupObj.GetComponent<UnitDetailPopup>().IsNeedReload) {
            Destroy(unitDetailPopupObj);
            // After a completed load loadStep is back at GetData, so LoadData sends a new request.
            currentViewPhase = ViewPhase.LoadData;
        } else {
            if (uid >= 0) {
                Destroy(unitDetailPopupObj);
                currentViewPhase = ViewPhase.UnitList;
                DeletedUnitUid.Add(uid);
                DeleteUnit(DeletedUnitUid);
            } else {
                // DeletedUnitUid is public, so uids may already be queued; DeleteUnit also redraws
                // the page.
                if (DeletedUnitUid.Count > 0) {
                    DeleteUnit(DeletedUnitUid);
                } else {
                    this.unitDataList[selectedUnitIdx] = unitDetailPopupObj.GetComponent<UnitDetailPopup>().SelectedUnit;
                    StartCoroutine(WaitForLoadChara());
                }
                Destroy(unitDetailPopupObj);
                currentViewPhase = ViewPhase.UnitList;
            }
        }
    }

    public void CreateUnitDetailPopup(BattalionMember unit) {
        unitDetailPopupObj = Instantiate(Resources.Load<GameObject>("Prefabs/UnitOrganizationView/Organization/Popup/UnitDetailPopup"));
        var canvas = GameObject.Find("Canvas");
        unitDetailPopupObj.transform.SetParent(canvas.transform);
        unitDetailPopupObj.transform.localScale = Vector3.one;
        bool isClassChara = false;
        // True only for member 1 of unit 1 (unit_no - 1 == 0).
        if (unit.unit_no - 1 == 0 && unit.mem_no == 1) {
            isClassChara = true;
        }
        unitDetailPopupObj.transform.GetComponent<UnitDetailPopup>().Init(unit,
                                                    isClassChara,
                                                    UnitDetailPopup.OpenMode.UnitList);
        unitDetailPopupObj.gameObject.SetActive(true);
    }

    /// <summary>
    /// Each returned unit replaces every entry with the same uid. The changes are written into a
    /// copy that then becomes unitDataList, so order and count stay the same. Null means there is
    /// nothing to update.
    /// </summary>
    public void ReloadRobbedUnit(List<BattalionMember> equipRobbedUnitList) {
        if (equipRobbedUnitList == null) {
            return;
        }
        var copiedUnitDataList = new List<BattalionMember>(unitDataList);
        foreach (var unit in equipRobbedUnitList) {
            for (int i = unitDataList.Count - 1; i >= 0; i--) {
                if (unitDataList[i].uid == unit.uid) {
                    copiedUnitDataList[i] = unit;
                }
            }
        }
        unitDataList = new List<BattalionMember>(copiedUnitDataList);
    }
    #endregion

    #region discharge_unit
    /// <summary>
    /// Removes every entry that matches each uid, then recomputes the count, the label and the
    /// pager, and clamps pageIndex. For example, at pageIndex 2 with maxPage dropping to 2,
    /// pageIndex becomes 1, and WaitForLoadChara redraws that page.
    /// </summary>
    public void DeleteUnit(List<int> uidList) {
        foreach (var uid in uidList) {
            unitDataList.RemoveAll(data => data.uid == uid);
        }
        unitDataListCount = unitDataList.Count;
        // Goes through the setter, which clears the queue so the same uids are not removed twice.
        DeletedUnitUid = new List<int>();
        AllUnitNum.text = "" + unitDataList.Count + "/" + unitJSONData.ownlist_chara.have_max.ToString();
        SetPagerGuide(unitDataList.Count, UODef.MaxOfUnitAllList, UODef.MaxOfPagerGuide);
        if (pageIndex >= maxPage) {
            pageIndex = maxPage - 1;
        }
        StartCoroutine(WaitForLoadChara());
    }
    #endregion

    #region Pager
    /// <summary>
    /// Creates MaxOfPagerGuide numbered buttons plus head and tail jump buttons, all hidden;
    /// SetPagerGuide and ReloadPagerGuideBtn later assign their numbers and visibility.
    /// </summary>
    public void MakePagerGuide() {
        int guideMax = UODef.MaxOfPagerGuide;

        var pagerObj = gameObject.transform.FindChild("UnitListBase/Pager").gameObject;
        for (int i = 0; i < guideMax; i++) {
            var pager = Instantiate<PagerGuideBtn>(
                Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn")
                );
            pager.transform.SetParent(pagerObj.transform);
            pager.transform.localPosition = new Vector3(PagerStartX + PagerStartXGap * i, PagerStartY, 0);
            pager.transform.localScale = Vector3.one;
            pager.gameObject.SetActive(false);
            pagerGuideBtn.Add(pager);
        }

        //最初へ
        pagerGuideHeadBtn = Instantiate<PagerGuideBtn>(
            Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn")
            );
        pagerGuideHeadBtn.transform.SetParent(pagerObj.transform);
        pagerGuideHeadBtn.transform.localScale = Vector3.one;
        pagerGuideHeadBtn.transform.localPosition = new Vector3(-161.1f, PagerStartY, 0);
        pagerGuideHeadBtn.PageNo = 0;
        pagerGuideHeadBtn.gameObject.SetActive(false);
        // Color index 2 is used for the jump buttons, 1 for the current page and 0 for the other
        // pages.
        pagerGuideHeadBtn.PagerColor = UODef.UnitAllPagerColor[2];

        //最後へ
        pagerGuideTailBtn = Instantiate<PagerGuideBtn>(
            Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn")
            );
        pagerGuideTailBtn.transform.SetParent(pagerObj.transform);
        pagerGuideTailBtn.transform.localPosition = new Vector3(129.3f, PagerStartY, 0);
        pagerGuideTailBtn.transform.localScale = Vector3.one;
        // When called from Start maxPage is still 0, so this is -1 until SetPagerGuide sets it.
        pagerGuideTailBtn.PageNo = maxPage - 1;
        pagerGuideTailBtn.gameObject.SetActive(false);
        pagerGuideTailBtn.PagerColor = UODef.UnitAllPagerColor[2];
    }

    public void SetPagerGuide(int dataNum, int listMax, int guideMax) {
        // maxPage is rounded up, with a floor of 1. For example, 45 units with a listMax of 20
        // give 3 pages, and 0 units give 1.
        maxPage = (int)Mathf.Ceil((float)dataNum / (float)listMax);
        if (maxPage < 1) {
            maxPage = 1;
        }
        int num = UODef.MaxOfPagerGuide;
        if (maxPage < num) {
            num = maxPage;
        }
        // Shows the first min(maxPage, MaxOfPagerGuide) buttons, numbered 0 upward, and hides the
        // rest.
        for (int i = 0; i < pagerGuideBtn.Count; i++) {
            if (i < num) {
                pagerGuideBtn[i].PageNo = i;
                pagerGuideBtn[i].gameObject.SetActive(true);
            } else {
                pagerGuideBtn[i].gameObject.SetActive(false);
            }
        }



        pagerGuideHeadBtn.PageNo = 0;
        pagerGuideTailBtn.PageNo = maxPage - 1;
    }

    public void PushPagerGuideBtn(int pageNo) {
        pageIndex = pageNo;
        StartCoroutine(WaitForLoadChara());
    }

    /// <summary>
    /// When there are more pages than guide buttons, the buttons are renumbered as a consecutive
    /// window starting at arrayHead. With five buttons and maxPage 10: pageIndex 0 or 1 shows 0 to
    /// 4, pageIndex 5 shows 3 to 7, and pageIndex 8 or 9 shows 5 to 9.
    /// </summary>
    private void ReloadPagerGuideBtn() {

        int arrayHead = 0;
        bool pagerReLockFlg = false;

        //進めるボタン数が５より少ない場合簡易で作る
        if (maxPage > UODef.MaxOfPagerGuide) {
            if (pageIndex == 0) {
                arrayHead = 0;
                pagerReLockFlg = true;
            }

            if (pageIndex == maxPage - 1) {
                arrayHead = pageIndex - 4;
                pagerReLockFlg = true;
            }

            if (pageIndex > 0 && (maxPage - 1) - pageIndex > 0) {
                pagerReLockFlg = true;
                arrayHead = pageIndex - 2;
                if (pageIndex == 1) {
                    arrayHead = pageIndex - 1;
                }
                if ((maxPage - 1) - pageIndex == 1) {
                    arrayHead = pageIndex - 3;
                }
            }


            // The head button appears only from pageIndex 3, when page 0 can no longer be in the
            // window; the tail button likewise appears only when more than two pages follow.
            if (pageIndex > 2) {
                pagerGuideHeadBtn.gameObject.SetActive(true);
            } else {
                pagerGuideHeadBtn.gameObject.SetActive(false);
            }
            if ((maxPage - 1) - pageIndex > 2) {
                pagerGuideTailBtn.gameObject.SetActive(true);
            } else {
                pagerGuideTailBtn.gameObject.SetActive(false);
            }


        } else {
            pagerGuideHeadBtn.gameObject.SetActive(false);
            pagerGuideTailBtn.gameObject.SetActive(false);
        }

        // Without renumbering, the buttons keep the 0-based numbers set by SetPagerGuide.
        if (pagerReLockFlg) {
            foreach (var item in PagerGuideBtn) {
                item.PageNo = arrayHead;
                arrayHead++;
            }
        }


        // Highlights the button for the current page; hidden buttons are recolored too.
        foreach (var item in PagerGuideBtn) {
            if (item.PageNo == pageIndex) {
                item.PagerColor = UODef.UnitAllPagerColor[1];
            } else {
                item.PagerColor = UODef.UnitAllPagerColor[0];
            }
        }
    }
    #endregion
    #region sort
    public void OpenUnitSortPopup() {
        BtnLockManager.SetIsUsedUGUIBtnAll(true);
        CreateUnitSortPopup();
        currentViewPhase = ViewPhase.ViewUnitSortPopup;
    }

    public void CloseUnitSortPopup(UODef.SelectedPopUpBtn sel) {
        BtnLockManager.SetIsUsedUGUIBtnAll(false);
        Destroy(unitSortPopup.gameObject);
        // Anything but No with an actual change saves the choice, so it is restored in Start, and
        // re-sorts the list.
        if (sel != UODef.SelectedPopUpBtn.No) {
            //キャラクター一覧にいるときのタイプ情報及びソートタイプ情報を
            //AppDataに記録しておく
            if (isDoSort) {
                appData.savedata.unitListSort.sortMenu = (UODef.SortMenuList)sortType;
                appData.savedata.unitListSort.orderMenu = orderType;
                appData.Save();
                DoSort();
                isDoSort = false;
            }
            currentViewPhase = ViewPhase.UnitList;
        } else {
            currentViewPhase = ViewPhase.UnitList;
        }
    }

    private void CreateUnitSortPopup() {
        unitSortPopup = Instantiate(
                Resources.Load<UnitSortPopup>("Prefabs/UnitOrganizationView/Organization/Popup/UnitSortPopup"));
        // This popup goes under "PopupCanvas", and its values are set before Init.
        var canvas = GameObject.Find("PopupCanvas");
        unitSortPopup.SortType = sortType;
        unitSortPopup.OrderSort = orderType;
        unitSortPopup.Init(UODef.SortKind.Unit);
        unitSortPopup.CashTransform.SetParent(canvas.transform);
        unitSortPopup.CashTransform.localScale = Vector3.one;
        unitSortPopup.CashGameObject.SetActive(true);
    }
    #endregion
    private void DoSort() {

        // SortUtil builds a new sorted list. Indexes into unitDataList refer to this new order, so
        // a redraw follows.
        this.unitDataList =
            SortUtil.MultipleSort(this.unitDataList,
                SortUtil.CreateCharaSortList((UODef.SortMenuList)this.sortType, orderType)
                ).ToList();
        transform.FindChild("UnitListBase/sortStr").gameObject.GetComponent<Text>().text = UODef.SortMenuListStr[sortType];

        StartCoroutine(WaitForLoadChara());
    }

    public void AnimationEnd_UnitListOut() {
        currentViewPhase = ViewPhase.FinishWait;
    }

    #region Coroutine_func
    /// <summary>
    /// Returns the slice for pageIndex. With a page size of 20, 45 units and pageIndex 2, the start
    /// is 40 and the end of 60 is clipped to 45, giving 5 units.
    /// </summary>
    private List<BattalionMember> GetDispUnit() {
        int startPtr = (pageIndex) * UODef.MaxOfUnitAllList;
        int endPtr = startPtr + UODef.MaxOfUnitAllList;
        if (endPtr > unitDataListCount) {
            endPtr = unitDataListCount;
        }
        int num = endPtr - startPtr;
        var dispUnits = unitDataList.GetRange(startPtr, num);
        return dispUnits;
    }

    /// <summary>
    /// Shows the loading panel, locks the buttons and preloads the current page's units, checking
    /// once per frame until done. It then unlocks and shows the page with ChangePage.
    /// </summary>
    private System.Collections.IEnumerator WaitForLoadChara() {
        loadPanel.ShowUp(0.1f);
        this.BtnLockManager.SetLock(true);
        UnitListResources.StartPreloadAssetBundles(GetDispUnit());
        do {
            yield return null;
        } while (!UnitListResources.IsPreloadFinished());
        loadPanel.Hide(0.1f);
        this.BtnLockManager.SetLock(false);

        ChangePage(pageIndex);
    }
    #endregion

    /// <summary>
    /// Request body with fixed pid and idx values.
    /// </summary>
    UODef.CharaList MakeWWWCharaList() {
        UODef.CharaList charaList = new UODef.CharaList();
        charaList.pid = 1;
        charaList.idx = 0;

        return charaList;
    }

    /// <summary>
    /// Called once per frame from the LoadData phase and returns true only once the load has fully
    /// ended.
    /// </summary>
    private bool UpdateLoadingPhase(WWWDef.APIType api) {
        switch (loadStep) {
        case LoadStep.GetData:
            loadPanel.ShowUp(0.1f);
            switch (api) {
            case WWWDef.APIType.OrganizationCharaList:
                netManager.PostRequest(api, MakeWWWCharaList());
                break;
            }
            loadStep = LoadStep.WaitResponce;
            break;

        case LoadStep.WaitResponce:
            if (netManager.WWWState == WWWDef.WWWState.Finish) {
                //通信失敗
                if (netManager.Result != WWWDef.Result.Success) {
                    loadPanel.Hide(0.1f);
                    BtnLockManager.SetIsUsedUGUIBtnAll(false);
                    switch (api) {
                    case WWWDef.APIType.OrganizationCharaList:
                        currentViewPhase = ViewPhase.UnitList;
                        btnSort.IsEnable = false;
                        btnSort.IsUsed = true;
                        btnPrev.IsEnable = false;
                        btnPrev.IsUsed = true;
                        btnNext.IsEnable = false;
                        btnNext.IsUsed = true;
                        break;
                    }
                    // Reset so a later entry into LoadData starts a new request.
                    loadStep = LoadStep.GetData;
                    return false;
                }

                switch (api) {
                case WWWDef.APIType.OrganizationCharaList:
                    ReadUnitListData(netManager.GetReponsJSON());
                    // unitDataList is the deserialized member list itself until DoSort replaces it
                    // with a new sorted list.
                    unitDataList = unitJSONData.ownlist_chara.member;
                    unitDataListCount = unitJSONData.ownlist_chara.member.Count;
                    break;
                }
                loadStep = LoadStep.LoadingEnd;
            }
            break;

        case LoadStep.LoadingEnd:
            if (isUseLoadingView) {
                loadView.ToLoadEnd();
            }
            loadStep = LoadStep.End;
            break;

        case LoadStep.End:
            loadStep = LoadStep.GetData;
            if (isUseLoadingView) {
                if (loadView.LoadStepFinished) {
                    Destroy(loadView.gameObject);
                    return true;
                }
            } else {
                return true;
            }
            break;

        default:
            break;
        }
        return false;
    }

    /// <summary>
    /// Replaces unitJSONData on every load; the capacity shown in AllUnitNum and the UnitJSONData
    /// property read this object.
    /// </summary>
    private void ReadUnitListData(string jsonStr) {
        unitJSONData = JsonUtil.Deserialize<UnitOrganizationJSONData>(jsonStr);
    }
}
