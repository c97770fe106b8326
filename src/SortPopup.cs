/*
 * Runs a sort-selection popup as a small state machine polled from Update. After one frame in
 * PopupIn it waits in UnitSortPopup, where sort button clicks change SortType and a Yes or No
 * click stores Select and moves to Finish. Finish plays the close animation, whose animation event
 * calls UnitSortPopupAnimationEnd to reach FinishWait, and FinishWait sets IsClose. The owner
 * reads Select, SortType and IsClose from outside. Sort buttons are built once in Start from
 * sortMenuId and then highlighted by ReloadSortBtn.
 */
using UnityEngine;

/// <summary>
/// 汎用部隊編成画面ソートウィンドウ
/// </summary>
public class SortPopup : MonoBehaviour
{
    // 決定ボタン
    [SerializeField]
    private Quarotor.Common.GUI.UGUIMenuButton unitSortPopupYes;
    // 取り消しボタン
    [SerializeField]
    private Quarotor.Common.GUI.UGUIMenuButton unitSortPopupNo;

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
    private System.Collections.Generic.List<int> sortMenuId = new System.Collections.Generic.List<int>();
    // ソートボタンリスト
    private System.Collections.Generic.List<SortBtn> sortBtnList = new System.Collections.Generic.List<SortBtn>();

    // ポップアップの状態
    private UODef.SelectedPopUpBtn select;
    // 閉じるフラグ
    private bool isClose;
    // アニメーター
    private Animator animator;

    // ソートリスト（文字列）
    private System.Collections.Generic.List<string> sortMenuStr;
    // 現在のソート（複数回選択不可）
    private int sortType;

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


    private void Start()
    {
        // Start sets PopupIn explicitly, so Update spends exactly one frame there before accepting
        // input.
        currentViewPhase = ViewPhase.PopupIn;

        animator = this.GetComponent<Animator>();

        // Buttons must exist before ReloadSortBtn runs, since it only marks entries already in
        // sortBtnList. A SortType set before Start runs is the one highlighted.
        MakeSortBtn();
        ReloadSortBtn();

        IsClose = false;
    }

    /// <summary>
    /// 解放処理
    /// </summary>
    void OnDestroy()
    {
        Resources.UnloadUnusedAssets();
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
                // ソートボタンを押したか
                foreach (SortBtn val in sortBtnList)
                {
                    // Clicked sort buttons are applied in list order, so if two report a click in
                    // the same frame the later one decides SortType. Yes is then checked before
                    // No, so a frame where both report a click counts as Yes.
                    if (val.ClickAction())
                    {
                        // ソート項目変更
                        PushUnitSortPopupSort(val.SortType);
                    }
                }

                // yesNoボタンを押したか
                if (unitSortPopupYes.ClickAction())
                {
                    //yesボタン
                    PushUnitSortPopupYesNo(UODef.SelectedPopUpBtn.Yes);
                }
                else if (unitSortPopupNo.ClickAction())
                {
                    // noボタン
                    PushUnitSortPopupYesNo(UODef.SelectedPopUpBtn.No);
                }
                break;
            case ViewPhase.Finish:
                // The phase stays Finish, with Play called every frame, until the animation event
                // moves it on.
                animator.Play("UnitSortPopupOut");
                break;
            // フィニッシュ待ち
            case ViewPhase.FinishWait:
                // IsClose is the signal the owner reads to close the popup. It is set again on
                // each frame spent in FinishWait.
                IsClose = true;
                break;
        }
    }

    /// <summary>
    /// ソート項目の作成
    /// </summary>
    private void MakeSortBtn()
    {
        // Buttons are laid out in a grid of colNum columns starting at (vPosX, vPosY). For cnt 5,
        // the column is 5 % 4 = 1 and the row is 5 / 4 = 1, giving x = -3.781 + 2.306 = -1.475 and
        // y = 1.05 - 0.874 = 0.176. Because gapPosY is negative, rows go downward.
        float vPosX = -3.781f;
        float vPosY = 1.05f;
        float gapPosX = 2.306f;
        float gapPosY = -0.874f;
        int colNum = 4;

        int cnt = 0;
        foreach (int listType in sortMenuId)
        {
            //ソートボタンの読み込み
            SortBtn sortBtn =
                (SortBtn)Instantiate(
                    Resources.Load<SortBtn>("Prefabs/UnitOrganizationView/Common/sortBtn"));
            // popupを探す
            GameObject p = gameObject.transform.FindChild("popup").gameObject;
            // 親子関係の作成
            sortBtn.transform.SetParent(p.transform);
            // 座標を設定
            sortBtn.transform.localPosition =
                new Vector3(vPosX + gapPosX * (cnt % colNum),
                            vPosY + gapPosY * (cnt / colNum), 0f);
            // ボタン名の変更
            sortBtn.GetComponent<SortBtn>().BtnName = UODef.SortMenuListStr[cnt];
            // ソートタイプの変更
            sortBtn.GetComponent<SortBtn>().SortType = listType;

            // オブジェクトが見えるようにする。
            sortBtn.gameObject.SetActive(true);

            // リストに登録
            sortBtnList.Add(sortBtn);
            // cnt is the position in sortMenuId and also indexes UODef.SortMenuListStr for the
            // label, so that list needs at least as many entries.
            cnt++;
        }
    }

    /// <summary>
    /// yesノーボタンを押した
    /// </summary>
    public void PushUnitSortPopupYesNo(UODef.SelectedPopUpBtn sel)
    {
        select = sel;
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
        // Clears IsDone on every button and marks only the one whose SortType equals the current
        // SortType as used.
        foreach (SortBtn sortBtn in sortBtnList)
        {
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
        // Reached from an animation event at the end of the close animation. This is the only step
        // from Finish to FinishWait.
        currentViewPhase = ViewPhase.FinishWait;
    }

}
