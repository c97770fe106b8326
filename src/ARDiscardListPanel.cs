/*
 * Drives the discard list's header: four radio tabs, a pager and a sort button, with a separate
 * sort key and order kept for each tab. Tab clicks and page changes are only forwarded to
 * ArmsDiscard.RefInstance, which holds the list itself. Initialize or InitTabPanel sets the tab
 * index that every per-tab property reads. The sort button disables this canvas's raycaster, opens
 * a sort popup under "Canvas_Popup", and on close applies any changed setting, re-sorts, returns
 * to page 1 and saves the choice in AppData save data, from which Awake also loads it.
 */
using Quarotor.Common.GUI;
using Quarotor.Foundation;
using UnityEngine;
using UnityEngine.UI;

public class ARDiscardListPanel : UGUIPanel
{
    [SerializeField]
    private UGUIPager pagerDiscard;

    [SerializeField]
    private UGUIMenuButton btnChangeSort;

    [SerializeField]
    private Text lblSelectedSort;

    [SerializeField]
    [Header("Tab")]
    private RadioButtonObj btnFirearms;

    [SerializeField]
    private RadioButtonObj btnVehicle;

    [SerializeField]
    private RadioButtonObj btnArmor;

    [SerializeField]
    private RadioButtonObj btnCarring;

    /// <summary>
    /// Per-tab sort keys, chosen by selectedTabIndex in each switch. They are loaded from save data
    /// in Awake.
    /// </summary>
    private IVResDefine.DiscardSortType sortTypeFireArms;

    private IVResDefine.DiscardSortType sortTypeVehicle;

    private IVResDefine.DiscardSortType sortTypeArmor;

    private IVResDefine.DiscardSortType sortTypeCarring;

    /// <summary>
    /// 0 is firearms, 1 vehicle, 2 armor and 3 carring, matching selectedEquipType. It stays 0
    /// until InitTabPanel sets it.
    /// </summary>
    private int selectedTabIndex;

    private GraphicRaycaster refRaycaster;

    private Canvas refCanvasPopup;

    /// <summary>
    /// Descending is only the field default; LoadSort overwrites all four orders in Awake.
    /// </summary>
    private SortUtil.OrderMenuList orderTypeFireArms = SortUtil.OrderMenuList.Descending;

    private SortUtil.OrderMenuList orderTypeVehicle = SortUtil.OrderMenuList.Descending;

    private SortUtil.OrderMenuList orderTypeArmor = SortUtil.OrderMenuList.Descending;

    private SortUtil.OrderMenuList orderTypeCarring = SortUtil.OrderMenuList.Descending;

    /// <summary>
    /// Any index outside 0..3 falls back to the Default sort key.
    /// </summary>
    public IVResDefine.DiscardSortType selectedSortType
    {
        get
        {
            switch (this.selectedTabIndex)
            {
                case 0:
                    return this.sortTypeFireArms;
                case 1:
                    return this.sortTypeVehicle;
                case 2:
                    return this.sortTypeArmor;
                case 3:
                    return this.sortTypeCarring;
                default:
                    return IVResDefine.DiscardSortType.Default;
            }
        }
    }

    /// <summary>
    /// Out-of-range indexes give Descending, just as selectedEquipType falls back to FireArms.
    /// </summary>
    public SortUtil.OrderMenuList selectOrderType
    {
        get
        {
            switch (this.selectedTabIndex)
            {
                case 0:
                    return this.orderTypeFireArms;
                case 1:
                    return this.orderTypeVehicle;
                case 2:
                    return this.orderTypeArmor;
                case 3:
                    return this.orderTypeCarring;
                default:
                    return SortUtil.OrderMenuList.Descending;
            }
        }
    }

    public IVResDefine.DiscardEquipType selectedEquipType
    {
        get
        {
            switch (this.selectedTabIndex)
            {
                case 0:
                    return IVResDefine.DiscardEquipType.FireArms;
                case 1:
                    return IVResDefine.DiscardEquipType.Vehicle;
                case 2:
                    return IVResDefine.DiscardEquipType.Armor;
                case 3:
                    return IVResDefine.DiscardEquipType.Carring;
                default:
                    return IVResDefine.DiscardEquipType.FireArms;
            }
        }
    }

    /// <summary>
    /// The search starts at the parent and goes upward, so the raycaster of an enclosing canvas is
    /// found. It is cached after the first non-null result.
    /// </summary>
    public GraphicRaycaster raycaster
    {
        get
        {
            if (this.refRaycaster == null)
            {
                this.refRaycaster = base.transform.parent.GetComponentInParent<GraphicRaycaster>();
            }
            return this.refRaycaster;
        }
    }

    /// <summary>
    /// Found by object name and cached once found; until then each access searches the scene again.
    /// </summary>
    private Canvas canvasPopup
    {
        get
        {
            if (this.refCanvasPopup == null)
            {
                GameObject gameObject = GameObject.Find("Canvas_Popup");
                if (gameObject != null)
                {
                    this.refCanvasPopup = gameObject.GetComponent<Canvas>();
                }
            }
            return this.refCanvasPopup;
        }
    }

    /// <summary>
    /// The pager starts with 0 pages until Initialize supplies the real count. All four tabs share
    /// OnClickTab and are told apart by TagNo. The firearms tab is preselected to match the default
    /// index 0.
    /// </summary>
    private void Awake()
    {
        if (this.pagerDiscard != null)
        {
            this.pagerDiscard.MaxPage = 0;
            this.pagerDiscard.onChangePage = new UGUIPager.OnChangePage(this.OnChangePage);
        }
        if (this.btnChangeSort != null)
        {
            this.btnChangeSort.onClick = new UGUIMenuButton.OnClickEvent(this.OnClickSort);
        }
        this.lblSelectedSort.text = string.Empty;
        // Loads the sort settings before any tab is initialised, so the first InitTabPanel caption
        // shows the saved sort.
        this.LoadSort();
        if (this.btnFirearms != null)
        {
            this.btnFirearms.onClick = new UGUIMenuButton.OnClickEvent(this.OnClickTab);
            this.btnFirearms.IsUsed = true;
            this.btnFirearms.isSelect = true;
        }
        if (this.btnVehicle != null)
        {
            this.btnVehicle.onClick = new UGUIMenuButton.OnClickEvent(this.OnClickTab);
        }
        if (this.btnArmor != null)
        {
            this.btnArmor.onClick = new UGUIMenuButton.OnClickEvent(this.OnClickTab);
        }
        if (this.btnCarring != null)
        {
            this.btnCarring.onClick = new UGUIMenuButton.OnClickEvent(this.OnClickTab);
        }
    }

    private void OnClickTab(ClickableObj sender)
    {
        // This only asks ArmsDiscard to switch. selectedTabIndex changes only when InitTabPanel is
        // called with the new tab.
        ArmsDiscard.RefInstance.SwitchTab(((RadioButtonObj)sender).TagNo);
    }

    /// <summary>
    /// Sets the tab first, then resets the pager to page 1 of maxPage.
    /// </summary>
    public void Initialize(int selectedTab, int maxPage)
    {
        this.InitTabPanel(selectedTab);
        this.InitPager(maxPage);
    }

    public void InitTabPanel(int selectedTab)
    {
        this.selectedTabIndex = selectedTab;
        // The caption shows the stored sort of the tab just selected.
        this.lblSelectedSort.text = IVResDefine.ToCaption(this.selectedSortType);
    }

    private void InitPager(int maxPage)
    {
        if (this.pagerDiscard != null)
        {
            this.pagerDiscard.MaxPage = maxPage;
            this.pagerDiscard.CurrentPage = 1;
        }
    }

    private void OnChangePage(UGUIPager sender, int pageNew, int pageOld)
    {
        // Pager pages start at 1, while ArmsDiscard takes a 0-based page, so page 1 becomes 0.
        ArmsDiscard.RefInstance.SwitchDispPage(pageNew - 1);
    }

    private void OnClickSort(ClickableObj sender)
    {
        UGUIMenuButton uGUIMenuButton = (UGUIMenuButton)sender;
        // Prepare resets the pressed button, and LockCanvas blocks input on this canvas until
        // OnCloseSortPopup unlocks it.
        uGUIMenuButton.Prepare();
        this.LockCanvas();
        // The popup opens with the current tab's equipment type, sort key and order, and reports
        // back through OnCloseSortPopup.
        ARDiscardListSortPopup.ShowPopup(this.canvasPopup.transform, this.selectedEquipType, this.selectedSortType, this.selectOrderType, new BaseModal.OnCloseModal(this.OnCloseSortPopup));
    }

    private void OnCloseSortPopup(BaseModal view)
    {
        ARDiscardListSortPopup aRDiscardListSortPopup = (ARDiscardListSortPopup)view;
        // Work happens only when the sort key or order differs from the stored one. The new values
        // are stored, the list is re-sorted through ArmsDiscard, the pager goes back to page 1 and
        // the setting is saved. Closing with no change skips all of this.
        switch (this.selectedTabIndex)
        {
            case 0:
                if (this.sortTypeFireArms != aRDiscardListSortPopup.selectedSortType || this.orderTypeFireArms != aRDiscardListSortPopup.OrderSort)
                {
                    this.sortTypeFireArms = aRDiscardListSortPopup.selectedSortType;
                    this.orderTypeFireArms = aRDiscardListSortPopup.OrderSort;
                    ArmsDiscard.RefInstance.SortDiscardList(IVResDefine.DiscardEquipType.FireArms, this.sortTypeFireArms, this.orderTypeFireArms, true);
                    this.pagerDiscard.CurrentPage = 1;
                    this.SaveSort();
                }
                break;
            case 1:
                if (this.sortTypeVehicle != aRDiscardListSortPopup.selectedSortType || this.orderTypeVehicle != aRDiscardListSortPopup.OrderSort)
                {
                    this.sortTypeVehicle = aRDiscardListSortPopup.selectedSortType;
                    this.orderTypeVehicle = aRDiscardListSortPopup.OrderSort;
                    ArmsDiscard.RefInstance.SortDiscardList(IVResDefine.DiscardEquipType.Vehicle, this.sortTypeVehicle, this.orderTypeVehicle, true);
                    this.pagerDiscard.CurrentPage = 1;
                    this.SaveSort();
                }
                break;
            case 2:
                if (this.sortTypeArmor != aRDiscardListSortPopup.selectedSortType || this.orderTypeArmor != aRDiscardListSortPopup.OrderSort)
                {
                    this.sortTypeArmor = aRDiscardListSortPopup.selectedSortType;
                    this.orderTypeArmor = aRDiscardListSortPopup.OrderSort;
                    ArmsDiscard.RefInstance.SortDiscardList(IVResDefine.DiscardEquipType.Armor, this.sortTypeArmor, this.orderTypeArmor, true);
                    this.pagerDiscard.CurrentPage = 1;
                    this.SaveSort();
                }
                break;
            case 3:
                if (this.sortTypeCarring != aRDiscardListSortPopup.selectedSortType || this.orderTypeCarring != aRDiscardListSortPopup.OrderSort)
                {
                    this.sortTypeCarring = aRDiscardListSortPopup.selectedSortType;
                    this.orderTypeCarring = aRDiscardListSortPopup.OrderSort;
                    ArmsDiscard.RefInstance.SortDiscardList(IVResDefine.DiscardEquipType.Carring, this.sortTypeCarring, this.orderTypeCarring, true);
                    this.pagerDiscard.CurrentPage = 1;
                    this.SaveSort();
                }
                break;
        }
        // The caption is refreshed and input is unlocked on every close, whether or not anything
        // changed.
        this.lblSelectedSort.text = IVResDefine.ToCaption(this.selectedSortType);
        this.UnlockCanvas();
    }

    /// <summary>
    /// Does nothing when no GraphicRaycaster is found above the panel; UnlockCanvas behaves the
    /// same way.
    /// </summary>
    private void LockCanvas()
    {
        if (this.raycaster != null)
        {
            this.raycaster.enabled = false;
        }
    }

    private void UnlockCanvas()
    {
        if (this.raycaster != null)
        {
            this.raycaster.enabled = true;
        }
    }

    /// <summary>
    /// The carring tab's sort is kept in the save data's amuletSort entry.
    /// </summary>
    private void LoadSort()
    {
        this.sortTypeFireArms = SingletonMonoBehaviour<AppData>.Instance.savedata.discardEquipSort.fireSort.equipSort;
        this.sortTypeVehicle = SingletonMonoBehaviour<AppData>.Instance.savedata.discardEquipSort.vehicleSort.equipSort;
        this.sortTypeArmor = SingletonMonoBehaviour<AppData>.Instance.savedata.discardEquipSort.armorSort.equipSort;
        this.sortTypeCarring = SingletonMonoBehaviour<AppData>.Instance.savedata.discardEquipSort.amuletSort.equipSort;
        this.orderTypeFireArms = SingletonMonoBehaviour<AppData>.Instance.savedata.discardEquipSort.fireSort.orderSort;
        this.orderTypeVehicle = SingletonMonoBehaviour<AppData>.Instance.savedata.discardEquipSort.vehicleSort.orderSort;
        this.orderTypeArmor = SingletonMonoBehaviour<AppData>.Instance.savedata.discardEquipSort.armorSort.orderSort;
        this.orderTypeCarring = SingletonMonoBehaviour<AppData>.Instance.savedata.discardEquipSort.amuletSort.orderSort;
    }

    /// <summary>
    /// Writes only the current tab's entry into the save data, then AppData.Save stores it.
    /// </summary>
    private void SaveSort()
    {
        switch (this.selectedTabIndex)
        {
            case 0:
                SingletonMonoBehaviour<AppData>.Instance.savedata.discardEquipSort.fireSort.equipSort = this.sortTypeFireArms;
                SingletonMonoBehaviour<AppData>.Instance.savedata.discardEquipSort.fireSort.orderSort = this.orderTypeFireArms;
                break;
            case 1:
                SingletonMonoBehaviour<AppData>.Instance.savedata.discardEquipSort.vehicleSort.equipSort = this.sortTypeVehicle;
                SingletonMonoBehaviour<AppData>.Instance.savedata.discardEquipSort.vehicleSort.orderSort = this.orderTypeVehicle;
                break;
            case 2:
                SingletonMonoBehaviour<AppData>.Instance.savedata.discardEquipSort.armorSort.equipSort = this.sortTypeArmor;
                SingletonMonoBehaviour<AppData>.Instance.savedata.discardEquipSort.armorSort.orderSort = this.orderTypeArmor;
                break;
            case 3:
                SingletonMonoBehaviour<AppData>.Instance.savedata.discardEquipSort.amuletSort.equipSort = this.sortTypeCarring;
                SingletonMonoBehaviour<AppData>.Instance.savedata.discardEquipSort.amuletSort.orderSort = this.orderTypeCarring;
                break;
        }
        SingletonMonoBehaviour<AppData>.Instance.Save();
    }
}
