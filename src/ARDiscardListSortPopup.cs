/*
 * Runs the sort popup for the discard list. ShowPopup loads the prefab, and Unity calls Awake
 * during Instantiate. Awake wires the change, cancel and order buttons and hides the sort-button
 * template. Initialize then clones the template into fourteen grid buttons before Show displays
 * the modal with the callback. Sort clicks move the highlight and update selSortType, while order
 * clicks write orderType. Change and Cancel both lock input and play the close animation, whose
 * end event calls UnitSortPopupAnimationEnd to hide and destroy the popup.
 */
using System.Collections.Generic;
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 機密漏洩画面で使用するソートポップアップ
/// </summary>
public class ARDiscardListSortPopup : BaseModal
{
    /// <summary>
    /// ソート処理定定数
    /// </summary>
    private static readonly int StateIDClosePopup = Animator.StringToHash("UnitSortPopupOut");
    /// <summary>
    /// Sort button i goes in column i % ButtonCols and row i / ButtonCols. For example, i = 5 gives
    /// x = -345 + 230 = -115 and y = 120 - 80 = 40, and the fourteen buttons fill four rows with
    /// two in the last.
    /// </summary>
    private const int ButtonCols = 4;
    private const float ButtonGapX = 230.0f;
    private const float ButtonGapY = -80.0f;
    private const float ButtonStartX = -345.0f;
    private const float ButtonStartY = 120.0f;

    /// <summary>
    /// GUI設定
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="equipType">機密漏洩画面で選択しているタブ</param>
    /// <param name="defType"></param>
    /// <param name="orderSortType"></param>
    /// <param name="callBack"></param>
    public static void ShowPopup(Transform parent, IVResDefine.DiscardEquipType equipType, IVResDefine.DiscardSortType defType,
        SortUtil.OrderMenuList orderSortType, OnCloseModal callBack)
    {
        var popup = Instantiate(Resources.Load<ARDiscardListSortPopup>("Prefabs/InvestigationView/ArmsDiscard/Popup/PopupARDiscardListSort"));
        popup.Initialize(equipType, defType, orderSortType);
        popup.Show(parent, callBack);
    }

    #region Serialzie property
    [Header("Button"), SerializeField] private SortBtn btnSortBase;
    [SerializeField] private UGUIMenuButton btnChange;
    [SerializeField] private UGUIMenuButton btnCancel;
    [SerializeField] private RadioButtonObj btnAscend;
    [SerializeField] private RadioButtonObj btnDescend;
    #endregion

    /// <summary>
    /// 機密漏洩画面で選んだデフォルトのソートタイプ
    /// </summary>
    private IVResDefine.DiscardSortType defaultType = IVResDefine.DiscardSortType.None;

    /// <summary>
    /// ポップアップで選んだデフォルトのソートタイプ
    /// </summary>
    private IVResDefine.DiscardSortType selSortType = IVResDefine.DiscardSortType.None;

    private List<SortBtn> listSortButtons;
    /// <summary>
    /// タグの取得
    /// </summary>
    public IVResDefine.DiscardSortType selectedSortType { get { return selSortType; } }
    /// <summary>
    /// 昇順・降順
    /// </summary>
    private SortUtil.OrderMenuList orderType = SortUtil.OrderMenuList.Descending;
    /// <summary>
    /// The setter marks only the radio button that matches the value as used and selected. Values
    /// other than Ascending or Descending change neither button.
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
    
    /// <summary>
    /// 現在選択しているソートボタン
    /// </summary>
    private SortBtn btnSelected;

    /// <summary>
    /// アニメーター
    /// </summary>
    private Animator refAnimator;
    /// <summary>
    /// Looks up the Animator on first use and caches it for later close requests.
    /// </summary>
    private Animator animator
    {
        get
        {
            if (refAnimator == null)
            {
                refAnimator = GetComponent<Animator>();
            }
            return refAnimator;
        }
    }

    /// <summary>
    /// モーダル表示時の処理
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        if (btnChange != null)
        {
            btnChange.onClick = OnClickChange;
        }
        if (btnCancel != null)
        {
            btnCancel.onClick = OnClickCancel;
        }
        if (btnAscend != null)
        {
            btnAscend.onClick = OnClickOrder;
        }
        if (btnDescend != null)
        {
            btnDescend.onClick = OnClickOrder;
        }

        // The template stays inactive so only its clones appear, which is why Initialize
        // reactivates each clone.
        if (btnSortBase != null)
        {
            btnSortBase.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// ソートボタンの生成
    /// </summary>
    /// <param name="equipType">機密漏洩画面で選択しているタブ</param>
    /// <param name="defType">機密漏洩画面で選んだデフォルトのソートタイプ</param>
    /// <param name="odrType">昇順・降順</param>
    private void Initialize(IVResDefine.DiscardEquipType equipType, IVResDefine.DiscardSortType defType, SortUtil.OrderMenuList odrType)
    {
        defaultType = defType;
        selSortType = defType;
        // This goes through the setter, so the matching order radio button is marked when the
        // popup opens.
        OrderSort = odrType;
        listSortButtons = new List<SortBtn>();
        // Each button index is cast straight to DiscardSortType, so button i stands for enum value
        // i, and its caption comes from that value.
        var nSortMax = 14;
        for (var i = 0; i < nSortMax; i++)
        {
            var btnSort = Instantiate(btnSortBase);
            btnSort.transform.SetParent(btnSortBase.transform.parent, false);
            var sortType = (IVResDefine.DiscardSortType)i;
            btnSort.gameObject.SetActive(true);
            btnSort.Text = IVResDefine.ToCaption(sortType);
            btnSort.transform.localPosition =
                new Vector3(ButtonStartX + (ButtonGapX * (i % ButtonCols)), ButtonStartY + (ButtonGapY * (i / ButtonCols)), 0.0f);
            btnSort.SortType = i;
            btnSort.onClick = OnClickSort;
            // Whether a sort type can be chosen depends on the equipment tab the screen is
            // showing.
            btnSort.IsEnable = IVResDefine.CanUse(sortType, equipType);
            // The button matching the incoming default starts highlighted and is remembered so the
            // next click can clear it. If none matches, btnSelected stays null, which OnClickSort
            // checks for.
            if (sortType == defType)
            {
                btnSort.IsUsedSortBtn = true;
                btnSelected = btnSort;
            }
            listSortButtons.Add(btnSort);
        }
    }

    /// <summary>
    /// クリック時の処理関連
    /// </summary>
    /// <param name="sender"></param>
    private void OnClickSort(ClickableObj sender)
    {
        var btnSort = sender as SortBtn;
        // Clicking the button that is already selected changes no state, but Prepare still runs
        // below to reset the button.
        if (btnSort != btnSelected)
        {
            // 現在選択中のソートボタンを外す
            if (btnSelected != null)
            {
                btnSelected.IsUsedSortBtn = false;
            }
            selSortType = (IVResDefine.DiscardSortType)btnSort.SortType;
            btnSelected = btnSort;
            btnSelected.IsUsedSortBtn = true;
        }
        btnSort.Prepare();
    }

    //他
    private void OnClickChange(ClickableObj sender)
    {
        CloseStart();
    }
    private void OnClickCancel(ClickableObj sender)
    {
        // Only the sort type goes back to the value the popup opened with; orderType keeps
        // whatever was last clicked.
        selSortType = defaultType;
        CloseStart();
    }
    private void OnClickOrder(ClickableObj sender)
    {
        // This writes the backing field directly, so the setter's button marking does not run. The
        // cast needs each order button's TagNo to equal an OrderMenuList value.
        orderType = (SortUtil.OrderMenuList)(sender as RadioButtonObj).TagNo;
    }

    /// <summary>
    /// 画面終了時の処理
    /// </summary>
    private void CloseStart()
    {
        // Clicks are locked before the close animation so no button reacts while it plays.
        LockClick();
        animator.Play(StateIDClosePopup);
    }

    /// <summary>
    /// ポップアップ終了時にアニメーションから呼ばれる処理
    /// </summary>
    public void UnitSortPopupAnimationEnd()
    {
        // The close animation's end event triggers this, so the popup is hidden and destroyed only
        // after it finishes.
        Hide();
        Destroy(gameObject);
    }
}
