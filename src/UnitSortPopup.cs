/*
 * Runs a sort popup for units or equipment and reports the chosen sort type, sort order, and Yes
 * or No. Init fills the sort ids from an enum and the labels from a string list. It then clones a
 * template button once per id into a grid, disabling those the open mask marks as 0. Update drives
 * a phase machine: one frame in PopupIn, input polling in UnitSortPopup, the close animation in
 * Finish, and FinishWait, reached through an animation event, which sets IsClose for the owner to
 * read. The ascending and descending radio buttons write orderType directly when clicked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// 汎用部隊編成画面ソートウィンドウ
/// </summary>
public class UnitSortPopup : CustomBehaviour
{
    [SerializeField, Header("Button")]
    // 決定ボタン
    private UGUIMenuButton btnYes;
    // 取り消しボタン
    [SerializeField]
    private UGUIMenuButton btnCancel;
    // ボタン最大列数
    [SerializeField]
    private int ColNum = 4;
    // ボタンの間隔
    [SerializeField]
    private Vector2 gapPos = Vector2.zero;
    // 昇順ボタン
    [SerializeField]
    private RadioButtonObj btnAscend;
    // 降順ボタン
    [SerializeField]
    private RadioButtonObj btnDescend;

    [SerializeField, Header("SortButton")]
    // 並び替えボタンテンプレート
    private SortBtn baseSortBtn;

    /// <summary>
    /// Fetched from the same GameObject on first use and then cached, so the lookup happens once
    /// per popup.
    /// </summary>
    private UnitOrganizationBtnLockManager btnLockManager;
    UnitOrganizationBtnLockManager BtnLockManager
    {
        get
        {
            if (btnLockManager == null)
                btnLockManager = GetComponent<UnitOrganizationBtnLockManager>();
            return btnLockManager;
        }
    }
    /// <summary>
    /// ウィンドウ切り替えフェーズ
    /// </summary>
    public enum ViewPhase
    {
        None = -1,							//なし

        PopupIn,							//ポップアップイン
        UnitSortPopup,						//ポップアップ状態
        Finish,								//フィニッシュ
        FinishWait,							//フィニッシュ待ち
    }
    /// <summary>
    /// 現在のウィンドウ
    /// </summary>
    private ViewPhase currentViewPhase;

    // ソートリスト
    private List<int> sortMenuId = new List<int>();
    // ソートボタンリスト
    private List<SortBtn> sortBtnList = new List<SortBtn>();

    // ポップアップの状態
    private UODef.SelectedPopUpBtn select;
    // 閉じるフラグ
    private bool isClose;
    // アニメーター
    private Animator animator;

    // ソートリスト（文字列）
    private List<string> sortMenuStr = new List<string>();
    // 現在のソート（複数回選択不可）
    private int sortType;

    // 順序
    SortUtil.OrderMenuList orderType = SortUtil.OrderMenuList.Descending;

    // 外部格納用。
    public ViewPhase CurrentViewPhase
    {
        get { return currentViewPhase; }
    }

    /// <summary>
    /// yes/no選択状態
    /// </summary>
    public UODef.SelectedPopUpBtn Select
    {
        get { return select; }
    }

    /// <summary>
    /// 閉じるフラグ
    /// </summary>
    public bool IsClose
    {
        get { return isClose; }
        set { isClose = value; }
    }

    /// <summary>
    /// ソートタイプ
    /// </summary>
    public int SortType
    {
        get { return sortType; }
        set { sortType = value; }
    }

    /// <summary>
    /// Setting OrderSort marks the matching radio button as used and selected. It does not clear
    /// the other button, and clicks change orderType without passing through this setter.
    /// </summary>
    public SortUtil.OrderMenuList OrderSort
    {
        get { return orderType; }
        set
        {
            orderType = value;

            switch (orderType)
            {
                case SortUtil.OrderMenuList.Ascending:
                    btnAscend.IsUsed = true;
                    btnAscend.isSelect = true;
                    break;

                case SortUtil.OrderMenuList.Descending:
                    btnDescend.IsUsed = true;
                    btnDescend.isSelect = true;
                    break;
            }
        }
    }

    private void Start()
    {
        currentViewPhase = ViewPhase.PopupIn;

        animator = this.GetComponent<Animator>();

        IsClose = false;

        // The order buttons are optional; each is wired only if assigned.
        if (btnAscend != null)
            btnAscend.onClick = OnClickOrder;

        if (btnDescend != null)
            btnDescend.onClick = OnClickOrder;
    }

    /// <summary>
    /// 解放処理
    /// </summary>
    void OnDestroy()
    {
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 初期化。
    /// </summary>
    public void Init(UODef.SortKind type)
    {
        // The single-argument form passes subType 0, which reaches the default case of the
        // equipment switch and leaves every button open.
        Init(type, 0);
    }

    /// <summary>
    /// 初期化。
    /// </summary>
    public void Init(UODef.SortKind type, int subType)
    {
        // 生成するボタンを
        switch (type)
        {
            // ユニットソート
            case UODef.SortKind.Unit:
                UAEventSender.SendViewCallEvent("UnitSortPopup");

                // Ids come from the enum's values in declaration order and labels from
                // UODef.SortMenuListStr. MakeSortBtn pairs them by position, so both must be in
                // the same order and the label list must be at least as long.
                foreach (int listType in System.Enum.GetValues(typeof(UODef.SortMenuList)))
                {
                    sortMenuId.Add(listType);
                }
                foreach (string listStr in UODef.SortMenuListStr)
                {
                    sortMenuStr.Add(listStr);
                }

                MakeSortBtn();
                break;

            // 装備ソート
            case UODef.SortKind.Equipment:
                UAEventSender.SendViewCallEvent("EquipmentSortPopup");
                foreach (int listType in System.Enum.GetValues(typeof(UODef.EquipmentSortMenuList)))
                {
                    sortMenuId.Add(listType);
                }
                foreach (string listStr in UODef.EquipmentSortMenuListStr)
                {
                    sortMenuStr.Add(listStr);
                }

                // open is a mask with one entry per equipment sort id, in order: 1 leaves a button
                // usable and 0 disables it.
                List<int> open = new List<int>();
                int[] opensrc = new int[0];
                switch (subType)
                {
                    // 艦装備
                    case 1:
                        opensrc = new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0 };
                        break;
                    // 大発
                    case 2:
                        // For example, subType 2 keeps positions 0 to 2 and 11 to 13 open and
                        // disables the eight in between.
                        opensrc = new int[] { 1, 1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1 };
                        break;
                    // 艦装備改修
                    case 3:
                        opensrc = new int[] { 1, 1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1 };
                        break;
                    // 艦装備熟練度
                    case 4:
                        opensrc = new int[] { 1, 1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1 };
                        break;
                    default:
                        // Any other subType, including 0 from Init(type), opens all fourteen.
                        opensrc = new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
                        break;
                }

                foreach (int val in opensrc)
                {
                    open.Add(val);
                }

                MakeSortBtn(open);
                break;
        }

        // Runs after the buttons exist, so the current SortType is highlighted from the start.
        ReloadSortBtn();
    }

    void OnClickOrder(ClickableObj sender)
    {
        RadioButtonObj mybtn = sender as RadioButtonObj;
        // The clicked radio button's TagNo is cast straight to the order enum, so each button's
        // tag must hold that enum's value.
        orderType = (SortUtil.OrderMenuList)mybtn.TagNo;
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        switch (currentViewPhase)
        {
            case ViewPhase.None:
                break;
            case ViewPhase.PopupIn:
                currentViewPhase = ViewPhase.UnitSortPopup;
                break;
            // ポップアップ状態
            case ViewPhase.UnitSortPopup:
                // ボタンロック処理
                BtnLockManager.CheckIsBlink();
                // ソートボタンを押したか
                foreach (SortBtn val in sortBtnList)
                {
                    // Clicked sort buttons apply in list order, so in a frame where several report
                    // a click the last one sets SortType. Yes is checked before Cancel below.
                    if (val.ClickAction())
                    {
                        // ソート項目変更
                        PushUnitSortPopupSort(val.SortType);
                    }
                }

                // yesNoボタンを押したか
                if (btnYes.ClickAction())
                {
                    //yesボタン
                    PushUnitSortPopupYesNo(UODef.SelectedPopUpBtn.Yes);
                }
                else if (btnCancel.ClickAction())
                {
                    // noボタン
                    PushUnitSortPopupYesNo(UODef.SelectedPopUpBtn.No);
                }
                break;
            case ViewPhase.Finish:
                // The phase stays Finish, with Play called every frame, until
                // UnitSortPopupAnimationEnd is invoked.
                animator.Play("UnitSortPopupOut");
                break;
            // フィニッシュ待ち
            case ViewPhase.FinishWait:
                IsClose = true;
                break;
        }
    }

    /// <summary>
    /// ソート項目の作成
    /// </summary>
    private void MakeSortBtn()
    {
        // The parameterless overload opens every button by building a mask of 1s the same length
        // as sortMenuId.
        List<int> open = new List<int>();
        for (int i = 0; i < sortMenuId.Count; ++i)
        {
            open.Add(1);
        }
        MakeSortBtn(open);
    }


    /// <summary>
    /// ソート項目の作成
    /// </summary>
    private void MakeSortBtn(List<int> open)
    {
        int cnt = 0;

        // Clones are laid out from the template's local position in a grid of ColNum columns. With
        // ColNum 4, the button at cnt 6 goes to column 6 % 4 = 2 and row 6 / 4 = 1, so it sits at
        // basePos plus (2 * gapPos.x, 1 * gapPos.y).
        Vector2 basePos = baseSortBtn.CashTransform.localPosition;


        foreach (int listType in sortMenuId)
        {
            SortBtn sortBtn = Instantiate(baseSortBtn);

            // Each clone is parented beside the template and its scale is reset to one before
            // positioning.
            sortBtn.CashTransform.SetParent(baseSortBtn.CashTransform.parent);

            sortBtn.CashTransform.localScale = Vector3.one;

            // 座標を設定
            sortBtn.transform.localPosition =
                new Vector3(basePos.x + gapPos.x * (cnt % ColNum),
                            basePos.y + gapPos.y * (cnt / ColNum), 0f);
            // ボタン名の変更
            sortBtn.BtnName = sortMenuStr[cnt];
            // ソートタイプの変更
            sortBtn.SortType = listType;

            // オブジェクトが見えるようにする。
            sortBtn.gameObject.SetActive(true);

            // A 0 or negative entry disables the button and sets IsUsed. The mask is indexed by
            // the same cnt, so it needs an entry for every sort id.
            if (open[cnt] <= 0)
            {
                sortBtn.IsEnable = false;
                sortBtn.IsUsed = true;
            }

            // リストに登録
            sortBtnList.Add(sortBtn);
            cnt++;
        }
    }

    /// <summary>
    /// yesノーボタンを押した
    /// </summary>
    public void PushUnitSortPopupYesNo(UODef.SelectedPopUpBtn sel)
    {
        select = sel;
        // Moving to Finish ends input polling; from then on Update only plays the close animation.
        currentViewPhase = ViewPhase.Finish;
    }

    /// <summary>
    /// ソートボタンを押した
    /// </summary>
    public void PushUnitSortPopupSort(int type)
    {
        SortType = type;
        ReloadSortBtn();
    }

    /// <summary>
    /// ソートボタンをリロードする
    /// </summary>
    private void ReloadSortBtn()
    {
        foreach (SortBtn sortBtn in sortBtnList)
        {
            // Clears IsDone on every button and marks only the one whose SortType equals the
            // current SortType.
            sortBtn.IsDone = false;
            if (sortBtn.SortType == SortType)
            {
                sortBtn.IsUsedSortBtn = true;
            }
            else
            {
                sortBtn.IsUsedSortBtn = false;
            }
        }
    }

    //Animation Event で呼び出し。

    /// <summary>
    /// アニメーションが終わったッコ
    /// </summary>
    public void UnitSortPopupAnimationEnd()
    {
        // Reached from an animation event when the close animation ends. This is the only step
        // from Finish to FinishWait.
        currentViewPhase = ViewPhase.FinishWait;
    }

}
