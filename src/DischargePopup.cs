/*
 * Runs a unit discharge popup as a per-frame state machine in Update. It fetches the list of
 * dischargeable units from the server, sorts it and shows it five per page with a pager. The
 * player picks one unit, confirms it in a check popup, sends the discharge request and then sees a
 * result popup. Both requests go through UpdateLoadingPhase, which shares one loadStep between the
 * list and discharge requests, and each page change preloads banner assets in a coroutine before
 * ChangePage fills the panels. The sort, check and result popups are spawned under the PopupCanvas
 * object, polled through their IsClose flag and destroyed on close, while outside code reads
 * IsClose, Select, IsDischarge and DIschargedUnitUid once this popup finishes.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Quarotor.Common.Network;


public class DischargePopup : BaseView {

    /// <summary>
    /// Sub-steps of UpdateLoadingPhase. Each call advances at most one step, so a request needs at
    /// least four calls, one per frame, before it reports completion.
    /// </summary>
    enum LoadStep
    {
        GetData,     //データ取得スタート
        WaitResponce,      //サーバへ接続待ち
        LoadingEnd,     //データの取得完了
        End,       //ロード完了
    }

    /// <summary>
    /// Phases of the Update state machine. The main path is PopupIn, LoadData, PreLoadImageData,
    /// PrepareData and then DischargePopup, where input is polled. The popup phases wait for a
    /// child popup's IsClose, DoDischarge and SendFinish carry the discharge request, and Finish,
    /// FinishAnimation and FinishWait close the view. None makes Update do nothing.
    /// </summary>
    public enum ViewPhase
    {
        None = -1,
        PopupIn,
        LoadData,
        PreLoadImageData,
        PrepareData,
        DischargePopup,
        ViewUnitSortPopup,
        ViewDischargeCheckPopup,
        ViewDischargeResultPopup,
        DoDischarge,
        SendFinish,
        Finish,
        FinishAnimation,
        FinishWait,
    }
    private ViewPhase currentViewPhase;
    /// <summary>
    /// Phase that was running when a request completed, so SendFinish can tell which request
    /// succeeded; only the DoDischarge case sets it.
    /// </summary>
    private ViewPhase currentViewPhaseBackup;

    /// <summary>
    /// Value of selectedUnitIndex while no unit is picked; ReloadSourceArea hides the selected-unit
    /// panel when it sees this value.
    /// </summary>
    private const int selectedUnitIndexNone = -1;  // 選択されているユニットなしのインデックス


    /// <summary>
    /// Local (x, y) of the five list panels built by MakeUnitsListPanel, one row per panel slot; x
    /// is fixed and each row sits 106.2 below the one before.
    /// </summary>
    public static float[,] CHARA_UNIT_PANEL_POS = new float[5, 2] { { -249.0f, 117.1f }, { -249.0f, 10.9f }, { -249.0f, -95.3f }, { -249.0f, -201.5f }, { -249.0f, -307.7f } };      //キャラクターのportrait表示位置(x,y)

    /// <summary>
    /// Guide button i sits at x = PagerStartX + PagerStartXGap * i, which gives -129, -73, -17, 39
    /// and 95 for the five buttons; the head and tail buttons at -185 and 151 are one gap beyond
    /// each end.
    /// </summary>
    private const float PagerStartX = -129.0f; //ページャ開始位置X
    private const float PagerStartY = 3.2f; //ページャ開始位置Y
    private const float PagerStartXGap = 56.0f; //ページャ間隔

    private UnitOrganizationBtnLockManager btnLockManager;

    /// <summary>
    /// Looked up on first use and cached; the manager is taken from this same GameObject.
    /// </summary>
    private UnitOrganizationBtnLockManager BtnLockManager {
	    get {
		    if (btnLockManager == null) {
			    btnLockManager = GetComponent<UnitOrganizationBtnLockManager>();
		    }
		    return btnLockManager;
	    }
    }

    [Header("Button")]
    [SerializeField]
    SortBtn btnSort;					    //ソート選択ボタン
    [SerializeField]
    Quarotor.Common.GUI.UGUIMenuButton btnPrev;							    //前ページボタン
    [SerializeField]
    Quarotor.Common.GUI.UGUIMenuButton btnNext;							    //次ページボタン
    [SerializeField]
    Quarotor.Common.GUI.UGUIMenuButton btnPopupNo;							//ポップアップ No ボタン
    [SerializeField]
    Quarotor.Common.GUI.UGUIMenuButton btnPopupYes;							//ポップアップ Yes ボタン

    /// <summary>
    /// Set to true in the FinishWait phase once the view has closed; the owner polls it.
    /// </summary>
    bool isClose;  // 閉じるか？
    public bool IsClose {
        get {
            return isClose;
        }
        set {
            isClose = value;
        }
    }

    /// <summary>
    /// Set in SendFinish after a successful discharge and cleared by Init.
    /// </summary>
    bool isDischarge;  // 解体が完了したか？
    public bool IsDischarge {
        get {
            return isDischarge;
        }
        set {
            isDischarge = value;
        }
    }

    /// <summary>
    /// Last button choice. It is set when this popup closes, and also when the check, result or
    /// sort popups close; outside code reads it through Select.
    /// </summary>
    UODef.SelectedPopUpBtn select;		//選択したポップアップのボタン	
    public UODef.SelectedPopUpBtn Select {
        get {
            return select;
        }
    }

    Animator animator;				//アニメーター

    /// <summary>
    /// Parsed discharge list response; its dis_list is taken as unitDataList after loading.
    /// </summary>
    BattalionUnit unitJSONData;						//server bettn JSON
    public BattalionUnit UnitJSONData {
        get {
            return unitJSONData;
        }
    }

    /// <summary>
    /// Totals from the discharge response, copied into mainFunction by ReadDischargeMaterialData.
    /// </summary>
    LatestMaterials materialJSONData;				//解体後の資材 JSON

    /// <summary>
    /// Five reusable list panels, one per slot on a page; ChangePage refills them instead of
    /// creating new ones.
    /// </summary>
    List<UnitInformationLongObj> units = new List<UnitInformationLongObj>();
    public List<UnitInformationLongObj> Units {
        get {
            return units;
        }
    }

    // バナー情報
    List<BattalionMember> unitDataList;				//取得したユニットの全ての情報
    /// <summary>
    /// Kept equal to unitDataList.Count after the load and after each removal; the paging math uses
    /// this count rather than the list.
    /// </summary>
    private int unitDataListCount;

    /// <summary>
    /// Uids of units discharged while this popup was open, appended in SendFinish after each
    /// successful request.
    /// </summary>
    private List<int> dischargedUnitUid = new List<int>();  // 解体したユニットのuid を格納しておくリスト
    public List<int> DIschargedUnitUid {
        get {
            return dischargedUnitUid;
        }
    }

    /// <summary>
    /// Single panel in the source area that shows the chosen unit; GetDispUnit also preloads the
    /// banner of whatever unit this panel holds.
    /// </summary>
    UnitInformationLongObj selectedUnitObj;		//選択したユニットの情報
    /// <summary>
    /// Index into unitDataList at the moment of selection, used by ReloadSourceArea;
    /// selectedUnitUid is what later code matches on.
    /// </summary>
    int selectedUnitIndex = selectedUnitIndexNone;		//選択したユニットのインデックス
    BattalionMember selectedUnit;				//選択したユニットの情報
    int selectedUnitUid;				//選択したユニットのuid

    /// <summary>
    /// Number of pages, at least 1 once SetPagerGuide has run and zero until then.
    /// </summary>
    int maxPage = 0;						//最大ページ数

    /// <summary>
    /// Zero-based page currently shown. It is kept within 0..maxPage-1 by hiding the prev and next
    /// buttons at the ends and by the clamp in DischargeUnit.
    /// </summary>
    int pageIndex = 0;				//現在のインデックス
    List<PagerGuideBtn> pagerGuideBtn = new List<PagerGuideBtn>();			//ページガイドボタン
    public List<PagerGuideBtn> PagerGuideBtn {
        get {
            return pagerGuideBtn;
        }
    }
    /// <summary>
    /// Jump to page 0 and to the last page; ReloadPagerGuideBtn shows them only when there are more
    /// than five pages.
    /// </summary>
    PagerGuideBtn pagerGuideHeadBtn;					//先頭ページボタン
    PagerGuideBtn pagerGuideTailBtn;					//最終ページボタン

    UnitSortPopup unitSortPopup;			//ユニットソート
    DischargeCheckPopup dischargeCheckPopupObj; //解体確認ポップアップ
    DischargeResultPopup dischargeResultPopupObj;//解体結果ポップアップ

    /// <summary>
    /// Default sort and order until Init copies the saved settings; isDoSort marks that the sort
    /// popup changed either of them.
    /// </summary>
    SortUtil.OrderMenuList orderType = SortUtil.OrderMenuList.Descending;		//ソート順
    bool isDoSort;							//ソートするフラグ
    int sortType;							//ソート種別

    /// <summary>
    /// Fetched lazily from this GameObject in the same way as BtnLockManager; it performs the
    /// banner preloading that WaitForLoadChara waits on.
    /// </summary>
    DischargeResourceManager dischargeResources;  // 解体リソースマネージャ

    public DischargeResourceManager DischargeResources {
        get {
            if (dischargeResources == null) {
                dischargeResources = GetComponent<DischargeResourceManager>();
            }
            return dischargeResources;
        }
    }

    // 解体結果パネル用テキスト
    [Header("Get Resorurce")]
    [SerializeField]
    Text fuelVal;						//燃料回収量
    [SerializeField]
    Text SteelVal;					    //鋼材回収量
    [SerializeField]
    Text AmmunitionVal;						//弾薬回収量
    [SerializeField]
    Image weponIcon1;						//獲得装備アイコン1
    [SerializeField]
    Image weponIcon2;						//獲得装備アイコン2
    [SerializeField]
    Text weponName1;						//獲得装備テキスト1
    [SerializeField]
    Text weponName2;						//獲得装備テキスト2

    //データ取得用ステップ
    LoadStep loadStep;

    protected override void Awake( ) {
        base.Awake();
        pageIndex = 0;		//入るたびに初期化しないと、インデックスは0にならない
    }

    /// <summary>
    /// ポップアップ終了
    /// </summary>
    private void OnDestroy () {
        // Frees assets loaded through Resources.Load, such as panel prefabs and weapon icons, once
        // nothing references them any more.
        Resources.UnloadUnusedAssets();
    }

    // Use this for initialization
    void Start ( ) {
        // Reports the view opening under its runtime type name. Start then builds every panel and
        // pager button before Update first runs, because later phases only toggle and refill them.
        UAEventSender.SendViewCallEvent( GetType().FullName );

        //ビュー
        currentViewPhase = ViewPhase.PopupIn;
        //アニメータ取得
        animator = GetComponent<Animator>();
        //ユニット表示枠作成
        MakeUnitsListPanel();
        //解体コスト資源数表示欄作成
        MakeSourceArea(selectedUnit);
        //獲得資材表示枠作成
        MakeResultPanel();
        //ソート欄初期化
        transform.FindChild("listArea/sortStr").gameObject.GetComponent<Text>().text = string.Empty;
        //ページガイド作成
        MakePagerGuide();
        // 解体が完了したユニットのuidを格納するリストを初期化
        dischargedUnitUid = new List<int>();
    }
    /// <summary>
    /// データ初期化
    /// </summary>
    public void Init ( ) {
        // Copies the saved sort settings. This must run before the list finishes loading for the
        // first DoSort to use them; otherwise sortType stays 0 and orderType stays Descending.
        sortType = (int)appData.savedata.dischargeSort.sortMenu;     //ソートタイプ
        orderType = appData.savedata.dischargeSort.orderMenu;	    //ソート順
        //並び替え前は、選択中のユニットなし
        selectedUnitIndex = selectedUnitIndexNone;

        // 解体完了フラグをクリア
        IsDischarge = false;
    }

    /// <summary>
    /// Runs one step of the current phase per frame. Most phases only change currentViewPhase, so
    /// the view moves through the loading phases one frame at a time.
    /// </summary>
    void Update() {
        //各ビュー中にする処理
        switch (currentViewPhase) {
            case ViewPhase.None:
                break;
            //ポップアップイン
            case ViewPhase.PopupIn:
                currentViewPhase = ViewPhase.LoadData;
                break;
            //データ取得
            case ViewPhase.LoadData:
                // Stays in LoadData until the list request completes; on failure
                // UpdateLoadingPhase sets the phase to Finish itself, so the popup closes.
                if (UpdateLoadingPhase(WWWDef.APIType.OrganizationCharaDischargeList)) {
                    currentViewPhase = ViewPhase.PreLoadImageData;  // 解体画像を読み込む
                }
                break;
            case ViewPhase.PreLoadImageData:
                // Sorts the freshly loaded list and starts the first page load. ChangePage only
                // runs once that preload is done, which can be after the phase has already reached
                // DischargePopup.
                DoSort();
                currentViewPhase = ViewPhase.PrepareData;
                break;
            //解体の用意
            case ViewPhase.PrepareData:
                // Builds the pager from the loaded count at five units per page; for example, 12
                // units give 3 pages.
                loadPanel.Hide();
                //4行5列ページ + 最終、1最終ページ分指定
                SetPagerGuide(unitDataListCount, 5, 5);
                currentViewPhase = ViewPhase.DischargePopup;		//解体に移行
                break;

            //ポップアップ
            case ViewPhase.DischargePopup:
                //ボタンのロック状態を更新
                BtnLockManager.CheckIsBlink();

                // Buttons are checked in a fixed order and most return at once, so only one action
                // runs per frame. The unit loop breaks rather than returns, so a pager or Yes/No
                // click in the same frame is still handled.
                if (btnSort.ClickAction()) {
                    OpenUnitSortPopup();
                    return;
                }
                
                for (int i = 0; i < Units.Count; i++) {
                    if (Units[i].btnListSelect.ClickAction()) {
                        // selectedUnit must be set before SelectedUnit is called, because
                        // ReloadResultArea reads it.
                        selectedUnit = Units[i].Data;
                        SelectedUnit(Units[i].unitIndex, Units[i].Data.uid);
                        break;
                    }
                }
                if (pagerGuideHeadBtn.ClickAction()) {
                    PushPagerGuideBtn(pagerGuideHeadBtn.PageNo);
                    return;
                }
                if (pagerGuideTailBtn.ClickAction()) {
                    PushPagerGuideBtn(pagerGuideTailBtn.PageNo);
                    return;
                }
                if (btnPrev.ClickAction()) {
                    PushPagerBtn(UODef.PagerBtn.Prev);
                    return;
                }
                if (btnNext.ClickAction()) {
                    PushPagerBtn(UODef.PagerBtn.Next);
                    return;
                }
                if (btnPopupYes.ClickAction()) {
                    OpenDischargeCheckPopup();
                    return;
                }
                if (btnPopupNo.ClickAction()) {
                    PushPopupYesNo(UODef.SelectedPopUpBtn.No);
                    return;
                }
                for (int i = 0; i < this.PagerGuideBtn.Count; i++) {
                    if (this.PagerGuideBtn[i].ClickAction()) {
                        PushPagerGuideBtn(this.PagerGuideBtn[i].PageNo);
                        return;
                    }
                }
                break;
            //ソートポップアップ
            case ViewPhase.ViewUnitSortPopup:
                //ポップアップが閉じる
                if (null != unitSortPopup && unitSortPopup.IsClose == true) {
                    //ソートタイプ更新
                    if (sortType != unitSortPopup.SortType) {
                        // Both settings are copied whichever button closed the popup;
                        // CloseUnitSortPopup decides whether to save them and sort.
                        isDoSort = true;
                        sortType = unitSortPopup.SortType;
                    }
                    //並び順更新
                    if (orderType != unitSortPopup.OrderSort) {
                        isDoSort = true;
                        orderType = unitSortPopup.OrderSort;
                    }
                    CloseUnitSortPopup(unitSortPopup.Select);
                }
                break;
            // 確認ポップアップ
            case ViewPhase.ViewDischargeCheckPopup:
                //ポップアップが閉じる
                if (null != dischargeCheckPopupObj && dischargeCheckPopupObj.IsClose == true) {
                    // The popup's choice decides whether the view moves on to DoDischarge or
                    // returns to DischargePopup.
                    CloseDischargeCheckPopup(dischargeCheckPopupObj.Select);
                }
                break;
            // 解体実行
            case ViewPhase.DoDischarge:
                // Sends the discharge request for selectedUnit. On failure UpdateLoadingPhase
                // returns the view to DischargePopup itself; on success SendFinish is entered with
                // the backup pointing at DoDischarge.
                if (UpdateLoadingPhase(WWWDef.APIType.OrganizationCharaDischargeDo)) {
                    currentViewPhaseBackup = currentViewPhase;
                    currentViewPhase = ViewPhase.SendFinish;
                }
                break;
            // 結果ポップアップ
            case ViewPhase.ViewDischargeResultPopup:
                //ポップアップが閉じる
                if (null != dischargeResultPopupObj && dischargeResultPopupObj.IsClose == true) {
                    CloseDischargeResultPopup(dischargeResultPopupObj.Select);
                }
                break;

            case ViewPhase.SendFinish:
                loadPanel.Hide();
                // On success the discharged uid is recorded and the result popup opens, which
                // moves the phase on. The buttons locked for the check popup stay locked until the
                // result popup closes.
                if (netManager.Result == WWWDef.Result.Success) {
                    switch (currentViewPhaseBackup) {
                        // 解体成功
                        case ViewPhase.DoDischarge:
                            isDischarge = true;
                            dischargedUnitUid.Add(selectedUnitUid);
                            OpenDischargeResultPopup();
                            break;
                        default:
                            break;
                    }
                }
                else {
                    BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
                }
                break;
            //閉じる
            case ViewPhase.Finish:
                // Plays the close animation. FinishAnimation then idles until
                // AnimationEnd_DischargePopupOut is called from outside this class.
                animator.Play("DischargePopupOut");
                currentViewPhase = ViewPhase.FinishAnimation;
                break;
            case ViewPhase.FinishAnimation:
                break;
            //ここまで来たら解体画面閉じる
            case ViewPhase.FinishWait:
                // None stops all further work, and IsClose tells the owner it may remove the
                // popup.
                currentViewPhase = ViewPhase.None;		//一旦へ
                // ルームへ
                IsClose = true;
                break;
        }
    }

    /// <summary>
	/// ユニットの表示枠作成
	/// </summary>
    private void MakeUnitsListPanel( ) {
        // Builds five panels from the prefab under listArea at CHARA_UNIT_PANEL_POS, hidden until
        // ChangePage fills them. Other methods index Units 0..4 directly, so these five must
        // exist.
        for (int i = 0; i < 5; i++) {
            UnitInformationLongObj unitObj = Instantiate(Resources.Load<UnitInformationLongObj>("Prefabs/UnitOrganizationView/Organization/unitInformationLong"));
            GameObject otherUI = transform.gameObject.transform.FindChild("listArea").gameObject;
            unitObj.transform.SetParent(otherUI.transform);
            unitObj.transform.localPosition = new Vector3(CHARA_UNIT_PANEL_POS[i, 0], CHARA_UNIT_PANEL_POS[i, 1], 0);
            unitObj.transform.localScale = Vector3.one;
            unitObj.Init(UODef.UnitInfoLongType.infoList);
            unitObj.gameObject.SetActive(false);
            Units.Add(unitObj);
        }
    }

    /// <summary>
    /// Fills the panels with units start..start+maxNo-1 of the sorted list. For example, with 12
    /// units page 1 gives backNum 7, so five units (5..9) appear. Page 2 gives backNum 2, so maxNo
    /// is 2: only units 10 and 11 appear, and the other panels stay cleared and hidden.
    /// </summary>
    private void ChangePage(int pageNo) {
        int maxNo = 5;
        int backNum = unitDataListCount - (pageNo * 5);
        if (backNum < 5) {
            maxNo = unitDataListCount - (5 * pageNo);
        }
        int start = 5 * pageNo;
        for (int i = 0; i < 5; i++) {
            Units[i].ClearPanel();
            Units[i].transform.gameObject.SetActive(false);
        }
        for (int i = 0; i < maxNo; i++) {
            // The second argument is the unit's index in the whole sorted list, not its panel
            // slot. SelectedUnit depends on this to find the unit in unitDataList; DischargeUnit
            // finds it by uid, because a sort can move it after it was selected.
            Units[i].SetUnitData(unitDataList[start + i],start + i);
            // Banner sprites come from the preload started in WaitForLoadChara, which only calls
            // ChangePage after that preload finishes.
            Units[i].MakePanel(0, DischargeResourceManager.Instance.GetBannerSprite(Units[i].Data));
            Units[i].OpenInfo();
            Units[i].transform.gameObject.SetActive(true);
        }
        // Marks the selected unit again if it is on this page, matching by uid.
        setSelectedUnitFrame();
        //ページャーの更新
        ReloadPrevNextBtn();

        // ページガイド更新
        ReloadPagerGuideBtn();
    }

    /// <summary>
    /// ページを押したときの処理
    /// </summary>
    public void PushPagerBtn(UODef.PagerBtn btn) {
        // There is no range check here; the prev and next buttons are hidden on the first and last
        // page.
        if (btn == UODef.PagerBtn.Next) pageIndex++;
        if (btn == UODef.PagerBtn.Prev) pageIndex--;
        StartCoroutine(WaitForLoadChara());
    }

    /// <summary>
    /// ページャ前次ボタンの更新
    /// </summary>
    private void ReloadPrevNextBtn() {
        ReloadPrevNextBtn(maxPage, pageIndex);
    }
    /// <summary>
    /// With a single page both buttons are hidden, since pageIndex 0 is then also maxPage - 1.
    /// </summary>
    private void ReloadPrevNextBtn(int maxPage, int pageIndex) {
        if (pageIndex == 0) {
            btnPrev.CashGameObject.SetActive(false);
        }
        else {
            btnPrev.CashGameObject.SetActive(true);
        }

        // 次
        // 条件：最大ページ数になった時にフラグをオン
        if (pageIndex == maxPage - 1) {
            btnNext.CashGameObject.SetActive(false);
        }
        else {
            btnNext.CashGameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 解体窓作成
    /// </summary>
    private void MakeSourceArea(BattalionMember menber) {
        // Creates the one panel for the chosen unit under sourceArea at a fixed position, hidden
        // until SelectedUnit fills it.
        selectedUnitObj = Instantiate(Resources.Load<UnitInformationLongObj>("Prefabs/UnitOrganizationView/Organization/unitInformationLong"));
        GameObject otherUI = transform.FindChild("sourceArea").gameObject;
        selectedUnitObj.transform.SetParent(otherUI.transform);
        selectedUnitObj.transform.localPosition = new Vector3(323.7001f, 137f, 0);
        selectedUnitObj.transform.localScale = Vector3.one;
        selectedUnitObj.gameObject.SetActive(false);
    }

    // ユニットを選択
    public void SelectedUnit(int index, int uid) {
        // index is the unit's position in unitDataList and uid is its server id. Both are stored
        // before the frame, source and result areas are refreshed, and the Yes button is then
        // enabled.
        selectedUnitUid = uid;
        selectedUnitIndex = index;
        setSelectedUnitFrame();
        ReloadSourceArea(selectedUnitIndex);
        ReloadResultArea();
        SetPopupYesEnable(true);
    }

    // 選択ユニットフレーム表示設定
    private void setSelectedUnitFrame() {
        // Highlights the panel whose unit uid equals selectedUnitUid and clears the frame on the
        // others; panels with no data are left as they are.
        for (int i = 0; i < 5; i++) {
            if (Units[i].Data != null) {
                if (Units[i].Data.uid == selectedUnitUid)
                    Units[i].transform.FindChild("unitParameter/listSelectFrame").gameObject.SetActive(true);
                else
                    Units[i].transform.FindChild("unitParameter/listSelectFrame").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 解体状況作成
    /// </summary>
    public void MakeResultPanel() {
        // 解体するユニットが未選択なので、解体ボタンを押下不可にする
        SetPopupYesEnable(false);
    }

    /// <summary>
    /// 解体資源数表示欄更新
    /// </summary>
    public void ReloadSourceArea(int index) {
        // Shows unitDataList[index] in the source panel in its fixed-info mode, or hides the panel
        // when no unit is selected; index must be valid in the current list.
        if (selectedUnitIndex != selectedUnitIndexNone) {
            selectedUnitObj.Init(UODef.UnitInfoLongType.infoFixing);
            selectedUnitObj.SetUnitData(unitDataList[index]);
            selectedUnitObj.MakePanel(0, DischargeResourceManager.Instance.GetBannerSprite(selectedUnitObj.Data));
            selectedUnitObj.OpenInfo();
            selectedUnitObj.gameObject.SetActive(true);
        }
        else {
            selectedUnitObj.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 獲得資材欄更新
    /// </summary>
    public void ReloadResultArea() {
        // With a unit selected, shows its fuel, steel and ammunition yield and up to two weapon
        // rows. All rows are hidden first so stale rows from the previous unit disappear. With no
        // unit selected, the NotSelect placeholder is shown instead.
        if (selectedUnit != null) {
            fuelVal.text = selectedUnit.add_fel.ToString();					//燃料回収量
            SteelVal.text = selectedUnit.add_stl.ToString();				//鋼材回収量
            AmmunitionVal.text = selectedUnit.add_amn.ToString();					//弾薬回収量
            weponIcon1.enabled =false;
            weponName1.enabled = false;
            weponIcon2.enabled = false;
            weponName2.enabled = false;
            int weponNo = 0;
            if (selectedUnit.add_arms != null) {
                foreach (var weponData in selectedUnit.add_arms) {
                    // The first weapon goes to slot 1 and every later one to slot 2, so with three
                    // entries slot 2 shows the third.
                    if (weponNo == 0) {
                        weponIcon1.enabled = true;
                        weponIcon1.sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(weponData.type, weponData.kind));
                        weponName1.text = weponData.name;
                        weponName1.enabled = true;
                    } else {
                        weponIcon2.enabled = true;
                        weponIcon2.sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(weponData.type, weponData.kind));
                        weponName2.text = weponData.name;
                        weponName2.enabled = true;
                    }
                    weponNo++;
                }
            }
            transform.FindChild("resultArea/getMaterialPanel/NotSelect").gameObject.SetActive(false);
            transform.FindChild("resultArea/getMaterialPanel/materialInfo").gameObject.SetActive(true);
        } else {
            transform.FindChild("resultArea/getMaterialPanel/NotSelect").gameObject.SetActive(true);
            transform.FindChild("resultArea/getMaterialPanel/materialInfo").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Yesボタンの活性状態（押下可能状態）を設定する
    /// </summary>
    /// <param name="isEnable">活性状態にする場合はtrue</param>
    public void SetPopupYesEnable(bool isEnable) {
        // IsEnable and IsUsed are always set opposite to each other.
        btnPopupYes.IsEnable = isEnable;
        btnPopupYes.IsUsed = !isEnable;
    }

    /// <summary>
    /// ポップアップボタンを押す
    /// </summary>
    public void PushPopupYesNo(UODef.SelectedPopUpBtn sel) {
        // Any Yes/No press on the main popup closes it, and the choice is left in Select for the
        // owner.
        select = sel;
        currentViewPhase = ViewPhase.Finish;
    }

    //解体ポップアップ終了アニメーション時
    public void AnimationEnd_DischargePopupOut() {
        // Moves FinishAnimation on to FinishWait; nothing in this class calls it.
        currentViewPhase = ViewPhase.FinishWait;
    }


    // 確認ポップアップを表示
    public void OpenDischargeCheckPopup() {
        // ボタンロック
        BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
        // All local buttons are locked first, so the list cannot be used behind the check popup.
        CreateDischargeCheckPopup();
        currentViewPhase = ViewPhase.ViewDischargeCheckPopup;
    }

    /// <summary>
    /// 解体確認ポップアップを閉じる
    /// </summary>
    /// <param name="sel">選択したボタン</param>
    public void CloseDischargeCheckPopup(UODef.SelectedPopUpBtn sel) {
        // Any choice other than No starts the discharge with the buttons still locked; No unlocks
        // them and returns to the list.
        select = sel;
        Destroy(dischargeCheckPopupObj.gameObject);
        // 解体実行
        if (Select != UODef.SelectedPopUpBtn.No) {
            currentViewPhase = ViewPhase.DoDischarge;
        }
        // ポップアップ表示継続
        else {
            BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
            currentViewPhase = ViewPhase.DischargePopup;
        }
    }

    // 解体確認ポップアップ作成
    public void CreateDischargeCheckPopup() {
        // Loads the check popup prefab, attaches it to the scene's PopupCanvas object and passes
        // it selectedUnit; a PopupCanvas object must exist in the scene.
        dischargeCheckPopupObj = Instantiate(Resources.Load<DischargeCheckPopup>("Prefabs/UnitOrganizationView/Organization/Popup/DischargeCheckPopup"));
        var canvas = GameObject.Find("PopupCanvas");
        dischargeCheckPopupObj.transform.SetParent(canvas.transform);
        dischargeCheckPopupObj.transform.localScale = Vector3.one;
        dischargeCheckPopupObj.Init(selectedUnit);
        dischargeCheckPopupObj.gameObject.SetActive(true);
    }

    // 解体結果ポップアップを開く
    public void OpenDischargeResultPopup() {
        //ボタンロック
        BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
        CreateDischargeResultPopup();
        currentViewPhase = ViewPhase.ViewDischargeResultPopup;
    }

    /// <summary>
    /// 解体結果ポップアップを閉じる
    /// </summary>
    /// <param name="sel">選択したボタン</param>
    public void CloseDischargeResultPopup(UODef.SelectedPopUpBtn sel) {
        // Unlocks the buttons, then removes the discharged unit from the list before handing
        // control back to DischargePopup.
        BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
        select = sel;
        Destroy(dischargeResultPopupObj.gameObject);
        DischargeUnit();
        currentViewPhase = ViewPhase.DischargePopup;
    }

    // 解体結果ポップアップ作成
    public void CreateDischargeResultPopup() {
        // Same setup as the check popup, showing the result for selectedUnit; it runs before
        // DischargeUnit clears that field.
        dischargeResultPopupObj = Instantiate(Resources.Load<DischargeResultPopup>("Prefabs/UnitOrganizationView/Organization/Popup/DischargeResultPopup"));
        var canvas = GameObject.Find("PopupCanvas");
        dischargeResultPopupObj.transform.SetParent(canvas.transform);
        dischargeResultPopupObj.transform.localScale = Vector3.one;
        dischargeResultPopupObj.Init(selectedUnit);
        dischargeResultPopupObj.gameObject.SetActive(true);
    }

    // ユニットを解体する
    public void DischargeUnit() {
        // 選択中ユニット枠を削除
        setSelectedUnitFrame();
        //現在の表示を削除する
        selectedUnit = null;
        // 解体後ユニット情報表示をクリアして、非表示にする
        ReloadResultArea();

        // 解体したユニットの情報をリストから削除
        unitDataList.RemoveAt(unitDataList.FindIndex(u => u.uid == selectedUnitUid));
        // Removing by uid needs the unit to still be in the list. The count, selection index and
        // source panel are then reset to match.
        unitDataListCount = unitDataList.Count;
        selectedUnitIndex = selectedUnitIndexNone;
        ReloadSourceArea(selectedUnitIndex);

        //ページのガイド更新
        SetPagerGuide(unitDataListCount, 5, 5);
        // 選択中のインデックスが最終ページを超えてしまったら
        if (pageIndex >= maxPage) {
            // Clamps the page after the count shrinks. For example, 11 units with page 2 holding
            // only unit 10 become 10 units, maxPage drops to 2 and pageIndex moves back to 1.
            pageIndex = maxPage - 1;
        }
        // Reloads the page through the preload so the panels show the shorter list.
        StartCoroutine(WaitForLoadChara());
        // 解体するユニットが未選択になったので、解体ボタンを無効化
        SetPopupYesEnable(false);
    }

    //ページガイド作成
    public void MakePagerGuide( ) {
        // Creates five numbered guide buttons plus head and tail buttons once, all hidden;
        // SetPagerGuide and ReloadPagerGuideBtn later set their page numbers and visibility.
        int maxNo = 5;
        //あらかじめ最大値をもって作成し、SetActiveで調整する
        GameObject otherUI = transform.gameObject.transform.FindChild("listArea/Pager").gameObject;
        for (int i = 0; i < maxNo; i++) {
            PagerGuideBtn pageObj = Instantiate(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
            pageObj.transform.SetParent(otherUI.transform);
            pageObj.transform.localPosition = new Vector3(PagerStartX + (PagerStartXGap * i), PagerStartY, 0);
            pageObj.transform.localScale = Vector3.one;
            pageObj.gameObject.SetActive(false);      //一旦cl false
            pagerGuideBtn.Add(pageObj);
        }
        //先頭ページ
        pagerGuideHeadBtn = Instantiate(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
        pagerGuideHeadBtn.transform.SetParent(otherUI.transform);
        pagerGuideHeadBtn.transform.localScale = Vector3.one;
        pagerGuideHeadBtn.transform.localPosition = new Vector3(-185f, PagerStartY, 0);
        pagerGuideHeadBtn.PageNo = 0;
        pagerGuideHeadBtn.gameObject.SetActive(false);      //一旦cl false
        pagerGuideHeadBtn.PagerColor = UODef.UnitAllPagerColor[2];
        //最終ページ
        pagerGuideTailBtn = Instantiate(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
        pagerGuideTailBtn.transform.SetParent(otherUI.transform);
        pagerGuideTailBtn.transform.localPosition = new Vector3(151f, PagerStartY, 0);
        pagerGuideTailBtn.transform.localScale = Vector3.one;
        // maxPage is still 0 when this runs from Start, so the tail points at page -1 until
        // SetPagerGuide sets it.
        pagerGuideTailBtn.PageNo = maxPage - 1;
        pagerGuideTailBtn.gameObject.SetActive(false);      //一旦cl false
        pagerGuideTailBtn.PagerColor = UODef.UnitAllPagerColor[2];
    }

    /// <summary>
    /// ページガイド設定
    /// </summary>
    /// <param name="dataNum">まとめるデータ数</param>
    /// <param name="listMax">１ページに表示するデータ数</param>
    /// <param name="guideMax">ページガイドの一度に表示できる最大数</param>
    public void SetPagerGuide(int dataNum, int listMax, int guideMax ) {
        //最大ページ数を算出
        maxPage = (int)Mathf.Ceil((float)dataNum / (float)listMax);
        // For example, 12 units at 5 per page give ceil(2.4) = 3 pages. An empty list gives 0,
        // which is raised to 1 so there is always one page to show.
        if (maxPage < 1) {
            maxPage = 1;
        }
        //表示数調整
        int maxNo = 5;
        // Only the first min(5, maxPage) guide buttons are shown, numbered from 0;
        // ReloadPagerGuideBtn renumbers them when there are more than five pages.
        if (maxPage < maxNo) {
            maxNo = maxPage;
        }
        //配列は最大値表示してるので、必要ない分はdiactiveに
        for (int i = 0; i < pagerGuideBtn.Count; i++) {
            if (i < maxNo) {
                pagerGuideBtn[i].PageNo = i;
                pagerGuideBtn[i].gameObject.SetActive(true);
            } else {
                pagerGuideBtn[i].gameObject.SetActive(false);
            }
        }
        //先頭は必ず0
        pagerGuideHeadBtn.PageNo = 0;
        //最終は最大-1
        pagerGuideTailBtn.PageNo = maxPage - 1;
    }

    //ページガイドボタン押した時
    public void PushPagerGuideBtn(int pageNo) {
        // Jumps straight to the page number carried by a guide, head or tail button.
        pageIndex = pageNo;
        StartCoroutine(WaitForLoadChara());
    }

    //ページガイドのボタンを更新
    private void ReloadPagerGuideBtn( ) {
        // With more than five pages, picks a window of five consecutive page numbers around
        // pageIndex. For 10 pages, pages 0 to 2 give 0..4, page 4 gives 2..6 and pages 7 to 9 give
        // 5..9. The head button shows when pageIndex is above 2, and the tail button when more
        // than two pages follow it. With five or fewer pages, the numbers from SetPagerGuide stay.
        int start = 0;
        bool isOver = false;
        if (maxPage > 5) {
            if (pageIndex == 0) {
                start = 0;
                isOver = true;
            }
            if (pageIndex == maxPage - 1) {
                // Starting at pageIndex - 4 puts the last page on the fifth button.
                start = pageIndex - 4;
                isOver = true;
            }
            if (pageIndex > 0 && (maxPage - 1) - pageIndex > 0) {
                isOver = true;
                start = pageIndex - 2;
                if (pageIndex == 1) {
                    start = pageIndex - 1;
                }
                if ((maxPage - 1) - pageIndex == 1) {
                    start = pageIndex - 3;
                }
            }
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
        }
        if (isOver) {
            foreach (var pager in this.PagerGuideBtn) {
                pager.PageNo = start;
                start++;
            }
        }
        // Colours the button for the current page with PagerColor[1] and all others with
        // PagerColor[0], hidden ones included.
        foreach (var pager in this.PagerGuideBtn) {
            if (pager.PageNo == pageIndex) {
                pager.PagerColor = UODef.PagerColor[1];
            } else {
                pager.PagerColor = UODef.PagerColor[0];
            }
        }
    }

    #region ユニットソートポップアップ

    /// <summary>
    /// ユニットソートポップアップ
    /// </summary>
    public void OpenUnitSortPopup() {
        //ボタンロック
        BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
        // Buttons stay locked while the sort popup is open and are unlocked in CloseUnitSortPopup.
        CreateUnitSortPopup();
        currentViewPhase = ViewPhase.ViewUnitSortPopup;
    }
    /// <summary>
    /// ユニットソートポップアップを閉じる
    /// </summary>
    /// <param name="sel">選択したボタン</param>
    public void CloseUnitSortPopup(UODef.SelectedPopUpBtn sel) {
        BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
        Destroy(unitSortPopup.gameObject);
        // Saves and sorts again only when the popup was not cancelled and a setting changed; the
        // settings are written to save data so the next Init restores them.
        if (sel != UODef.SelectedPopUpBtn.No && isDoSort) {
            //メモリに保存
            appData.savedata.dischargeSort.sortMenu = (UODef.SortMenuList)sortType;
            appData.savedata.dischargeSort.orderMenu = orderType;
            appData.Save();
            //ソートしなおし
            DoSort();
            isDoSort = false;
        }
        currentViewPhase = ViewPhase.DischargePopup;
    }
    //ユニットソート
    private void CreateUnitSortPopup() {
        // The popup starts from the current sort settings and is parented to PopupCanvas.
        unitSortPopup = Instantiate(Resources.Load<UnitSortPopup>("Prefabs/UnitOrganizationView/Organization/Popup/UnitSortPopup"));
        var canvas = GameObject.Find("PopupCanvas");
        //ソートタイプ適応
        unitSortPopup.SortType = sortType;
        unitSortPopup.OrderSort = orderType;
        unitSortPopup.Init( UODef.SortKind.Unit);
        unitSortPopup.CashTransform.SetParent(canvas.transform);
        unitSortPopup.CashTransform.localScale = Vector3.one;
        unitSortPopup.CashGameObject.SetActive(true);
    }
    //ソート
    private void DoSort() {
        // Sorting by the chosen criteria builds a new list, so unitDataList no longer shares
        // storage with UnitJSONData.dis_list. The label is set from the sort name, and the current
        // page is reloaded without resetting pageIndex.
        unitDataList = SortUtil.MultipleSort(unitDataList, SortUtil.CreateCharaSortList((UODef.SortMenuList)sortType, orderType)).ToList();
        transform.FindChild("listArea/sortStr").GetComponent<Text>().text = UODef.SortMenuListStr[sortType];
        StartCoroutine(WaitForLoadChara());
    }

    #endregion

    /// <summary>
    /// Returns the units on the current page plus the unit in the source panel, which is the set
    /// the preload needs. For example, 12 units on page 2 give min 10 and max clipped from 15 to
    /// 12, so GetRange(10, 2).
    /// </summary>
    private List<BattalionMember> GetDispUnit () {
        // 現在表示中の先頭
        int min = pageIndex * 5;
        // 現在表示中の最大
        int max = min + 5;
        if (max > unitDataListCount) {
            max = unitDataListCount;
        }
        // 現在の表示数
        int count = max - min;
        // 現在の表示のユニットを取得
        List<BattalionMember> members = unitDataList.GetRange(min, count);
        // 追加
        if (selectedUnitObj.Data != null) {
            members.Add(selectedUnitObj.Data);
        }

        return members;
    }

    //プレビュー画像が出揃うまで待つ間のキャラ画像を空っぽにしておく処理
    private IEnumerator WaitForLoadChara () {
        // Shows the loading panel and locks input, then waits one frame at a time until every
        // banner from GetDispUnit is preloaded. It then unlocks input and calls ChangePage for the
        // current pageIndex.
        loadPanel.ShowUp();
        BtnLockManager.SetLock(true);
        DischargeResources.StartPreloadAssetBundles(GetDispUnit());

        do { yield return null; } while (!DischargeResources.IsPreloadFinished());

        loadPanel.Hide(0.1f);
        BtnLockManager.SetLock(false);
        ChangePage( pageIndex );
    }

    //JSON->Class converter
    private UODef.DischargeList MakeWWWDischargeList() {
        UODef.DischargeList obj = new UODef.DischargeList();
        obj.pid = 1;

        return obj;
    }

    private UODef.CharaDischargeDo MakeWWWCharaDischargeDo() {
        UODef.CharaDischargeDo obj = new UODef.CharaDischargeDo();
        obj.pid = 1;
        // The discharge request names the unit by selectedUnit.uid, so a list panel must have been
        // clicked first.
        obj.cids = selectedUnit.uid;

        return obj;
    }

    //サーバ・JSON通信
    private bool UpdateLoadingPhase(Quarotor.Common.Network.WWWDef.APIType api) {
        // Called once per frame by Update with the API of the current phase. loadStep persists
        // between calls and starts at GetData, its default value. The method returns true only on
        // the call after a successful response has been parsed, and it resets loadStep to GetData
        // on both success and failure so the next request starts fresh.
        switch (loadStep) {
            case LoadStep.GetData:
                loadPanel.ShowUp();
                switch (api) {
                    case WWWDef.APIType.OrganizationCharaDischargeList:

                        netManager.PostRequest(api, MakeWWWDischargeList());
                        break;

                    case WWWDef.APIType.OrganizationCharaDischargeDo:

                        netManager.PostRequest(api, MakeWWWCharaDischargeDo());
                        break;
                }
                loadStep = LoadStep.WaitResponce;
                break;

            case LoadStep.WaitResponce:
                // Polls the network manager each frame until it reports Finish.
                if (netManager.WWWState == WWWDef.WWWState.Finish) {        //通信終了

                    // On error the loading panel is hidden and the phase is changed here: a failed
                    // list load closes the popup as if No had been pressed, and a failed discharge
                    // returns to the list.
                    if (netManager.Result != WWWDef.Result.Success) {       //エラー
                        loadPanel.Hide();
                        BtnLockManager.SetIsUsedUGUIBtnAll(false);
                        switch (api) {
                            case WWWDef.APIType.OrganizationCharaDischargeList:
                                //シェルに通信失敗を伝えてポップアップを消す
                                PushPopupYesNo(UODef.SelectedPopUpBtn.No);
                                break;
                            case WWWDef.APIType.OrganizationCharaDischargeDo:
                                // ビューをポップアップ待ちに戻す
                                currentViewPhase = ViewPhase.DischargePopup;
                                break;
                            default:
                                break;
                        }
                        loadStep = LoadStep.GetData;
                        return false;
                    }
                    switch (api) {
                        case WWWDef.APIType.OrganizationCharaDischargeList:
                            // 取得データの読み込み
                            ReadDischargeListData(netManager.GetReponsJSON());
                            // The parsed list becomes unitDataList, and its count is cached for
                            // paging.
                            unitDataList = unitJSONData.dis_list;
                            unitDataListCount = unitJSONData.dis_list.Count;
                            break;
                        case WWWDef.APIType.OrganizationCharaDischargeDo:
                            // 取得データの読み込み
                            ReadDischargeMaterialData(netManager.GetReponsJSON());
                            break;
                        default:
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

    // 解体ユニットリストのデータを読み込む
    private void ReadDischargeListData(string jsonStr) {
        unitJSONData = JsonUtil.Deserialize<BattalionUnit>(jsonStr);
    }

    // 解体結果の資材を読み込む
    private void ReadDischargeMaterialData(string jsonStr) {
        // 解体完了時の資材値を取得
        materialJSONData = JsonUtil.Deserialize<LatestMaterials>(jsonStr);
        // Copies the player's new resource totals from the response into mainFunction as strings.
        mainFunction.PlayerFuel = materialJSONData.mat.fuel.ToString();
        mainFunction.PlayerAmmo = materialJSONData.mat.amm.ToString();
        mainFunction.PlayerSteel = materialJSONData.mat.steel.ToString();
    }
}
