/*
 * Builds and manages the weapons-development screen. PrepareListPanel creates the list panel under
 * "Canvas" and places one icon button per development-tree entry in a 5-by-4 grid, indexed by
 * level and kind. PrepareListArrow then links buttons with arrow objects. ActionSelBtn records the
 * chosen entry, which the info and done popups read for costs, product images and whether the
 * start button is enabled. Close destroys the panel and the icon buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArmsDevelop : IVBaseView
{
    /// <summary>
    /// Button identifiers written to InvestigationView.ivstat by ActionSelBtn.
    /// </summary>
    public const int IV_AR_DEV_BTN_NONE = 0;
    public const int IV_AR_DEV_BTN_ARMS_SEL = 1;

    public GameObject arDevelopListPanelPrefab;
    public GameObject armsDevSelBtnPrefab;
    public GameObject armsDevBetweenArrowPrefab;
    public GameObject popupDevArmsInfoPrefab;
    public GameObject popupDevArmsDonePrefab;

    private InvestigationView main;
    private Transform transCanvas;

    GameObject arDevelopListPanelObj;
    /// <summary>
    /// Grid slot [level - 1, kind - 1]; empty slots stay null, and PrepareListArrow treats null as
    /// "no button".
    /// </summary>
    GameObject[ , ] armsDevSelBtnObj = new GameObject[5, 4];

    int selectedIconIdx;
    int selectedIconID;

    /// <summary>
    /// Found once on the main camera and cached through ??=-style assignment.
    /// </summary>
    private InvestigationView Main {
        get {
            return main ?? (main = Camera.main.gameObject.GetComponent<InvestigationView>());
        }
    }

    private Transform TransCanvas {
        get {
            return transCanvas ?? (transCanvas = GameObject.Find("Canvas").transform);
        }
    }

    public int SelectedIconID {
        get {
            return selectedIconID;
        }
    }

    /// <summary>
    /// Colours the five level markers by tech level. For example, techLevel 3 gives lv1 to lv3 the
    /// active sprite and lv4 and lv5 the other sprite.
    /// </summary>
    public void PreparePanelBack()
    {
        if(arDevelopListPanelObj != null)
        {
            int level = Main.techLevel;
            for(int l = 1; l <= 5; ++l){

                if(level >= l)
                {
                    ((arDevelopListPanelObj.transform.Find("panel/activeStatus/lv" + l)).GetComponent<Image>()).sprite = Resources.Load<Sprite>("Images/InvestigationView/ArmsDevelop/heiki_kaihatsu_pop_active");
                }
                else
                {
                    ((arDevelopListPanelObj.transform.Find("panel/activeStatus/lv" + l)).GetComponent<Image>()).sprite = Resources.Load<Sprite>("Images/InvestigationView/ArmsDevelop/giken_pop_tex_2");
                }
            }
        }
    }

    /// <summary>
    /// Replaces any existing panel with a new instance. When isPlayAnime is false, a no-move
    /// animation clip is played instead of the entry animation.
    /// </summary>
    public void PrepareListPanel(bool isPlayAnime)
    {
        Transform transCanvas = TransCanvas;
        if(transCanvas == null)
        {
            return;
        }

        if(arDevelopListPanelObj != null)
        {
            GameObject.Destroy(arDevelopListPanelObj);
        }
        arDevelopListPanelObj = GameObject.Instantiate(arDevelopListPanelPrefab);
        arDevelopListPanelObj.transform.SetParent(transCanvas);
        arDevelopListPanelObj.transform.localScale = Vector3.one;
        // Only z is reset to 0 after parenting; x and y keep the prefab's local values.
        arDevelopListPanelObj.transform.localPosition = new Vector3(arDevelopListPanelObj.transform.localPosition.x, arDevelopListPanelObj.transform.localPosition.y, 0);

        if(!isPlayAnime)
        {
            (arDevelopListPanelObj.transform).GetComponent<Animation>().Play("ARDevelopPanel@NoMove");
        }

        PreparePanelBack();

        int lv = 0;
        int kd = 0;
        for(int i = 0; i < Main.arDevTreeData.lists.Length; ++i)
        {
            lv = Main.arDevTreeData.lists[i].lv - 1; // 0 オリジン
            kd = Main.arDevTreeData.lists[i].kind - 1; // 0 オリジン
            // Entries above level 5 or kind 4 get no button. Positions are table values times 100,
            // so a table value of 1.5 would place the button at 150.
            if(lv < 5 && kd < 4)
            {
                armsDevSelBtnObj[lv, kd] = GameObject.Instantiate(armsDevSelBtnPrefab);
                armsDevSelBtnObj[lv, kd].transform.SetParent(arDevelopListPanelObj.transform);
                armsDevSelBtnObj[lv, kd].transform.localScale = Vector3.one;
                armsDevSelBtnObj[lv, kd].transform.localPosition = new Vector3(IVResDefine.ICON_POS_X[lv] * 100, IVResDefine.ICON_POS_Y[kd] * 100, 0);
                // The button receives its entry index i, which ActionSelBtn later passes back as
                // selIconIdx.
                armsDevSelBtnObj[lv, kd].GetComponent<ArmsDevIconBtn>().SetInfo(i, Main.arDevTreeData.lists[i].kind, Main.arDevTreeData.lists[i].state);
            }
        }

        PrepareListArrow();
    }

    /// <summary>
    /// For each kind row, scans levels from 4 down to 1. A button with any button at a lower level
    /// gets an arrow at ARROW_POS_X[level - 1], and maxv records that the chain is open. Empty
    /// slots below an open chain get a filler arrow at their own icon position plus a joining
    /// arrow. For example, with buttons only at levels 0 and 3, level 3 gets an arrow, and levels 2
    /// and 1 each get a filler and an arrow, which links 0 to 3. The chain closes at the lowest
    /// button, because a button with nothing below it resets maxv.
    /// </summary>
    public void PrepareListArrow()
    {
        int maxv = -1; // 0 オリジン
        bool isArrowArea = false;
        bool isDevelop = false;

        for(int yIdx = 0; yIdx < armsDevSelBtnObj.GetLength(1); ++yIdx)
        {
            maxv = -1;
            for(int xIdx = 4; xIdx >= 1; --xIdx)
            {
                if(armsDevSelBtnObj[xIdx, yIdx] != null)
                {
                    // Only a selectable status is taken as "can develop"; any other status freezes
                    // the arrow's animation.
                    if(armsDevSelBtnObj[xIdx, yIdx].GetComponent<ArmsDevIconBtn>().Status == IVResDefine.ICON_STATUS_SELECTABLE)
                    {
                        isDevelop = true;
                    }
                    else
                    {
                        isDevelop = false;
                    }

                    for(int v =  xIdx - 1; v >= 0; --v)
                    {
                        if(armsDevSelBtnObj[v, yIdx] != null)
                        {
                            isArrowArea = true;
                            break;
                        }
                    }

                    // isArrowArea is reset after use so the next button's own search decides
                    // again.
                    if(isArrowArea)
                    {
                        maxv = xIdx;
                        GameObject devBetweenArrow = GameObject.Instantiate(armsDevBetweenArrowPrefab);
                        devBetweenArrow.transform.SetParent(arDevelopListPanelObj.transform);
                        devBetweenArrow.transform.localScale = Vector3.one;
                        devBetweenArrow.transform.localPosition = new Vector3(IVResDefine.ARROW_POS_X[xIdx - 1] * 100, IVResDefine.ICON_POS_Y[yIdx] * 100, 0);
                        if(!isDevelop)
                        {
                            devBetweenArrow.GetComponent<Animator>().enabled = false;
                        }
                        isArrowArea = false;
                    }
                    else
                    {
                        maxv = -1;
                    }
                }
                else if(maxv >= 0)
                {
                    GameObject devBetweenArrowAdd = GameObject.Instantiate(armsDevBetweenArrowPrefab);
                    devBetweenArrowAdd.transform.SetParent(arDevelopListPanelObj.transform);
                    devBetweenArrowAdd.transform.localScale = Vector3.one;
                    devBetweenArrowAdd.transform.localPosition = new Vector3(IVResDefine.ICON_POS_X[xIdx] * 100, IVResDefine.ICON_POS_Y[yIdx] * 100, 0);

                    GameObject devBetweenArrow = GameObject.Instantiate(armsDevBetweenArrowPrefab);
                    devBetweenArrow.transform.SetParent(arDevelopListPanelObj.transform);
                    devBetweenArrow.transform.localScale = Vector3.one;
                    devBetweenArrow.transform.localPosition = new Vector3(IVResDefine.ARROW_POS_X[xIdx - 1] * 100, IVResDefine.ICON_POS_Y[yIdx] * 100, 0);
                    // isDevelop carries over from the last button seen above in this row, so
                    // filler arrows animate only when that higher button is selectable.
                    if(!isDevelop)
                    {
                        devBetweenArrowAdd.GetComponent<Animator>().enabled = false;
                        devBetweenArrow.GetComponent<Animator>().enabled = false;
                    }
                }

            }
        }
    }

    public void DeleteListPanel()
    {
        if(arDevelopListPanelObj != null)
        {
            GameObject.Destroy(arDevelopListPanelObj);
        }
    }

    /// <summary>
    /// Destroys the icon buttons; the array slots keep their references.
    /// </summary>
    public void DeleteIconBtn()
    {
        for(int i = 0; i < 5; ++i)
        {
            for(int j = 0; j < 4; ++j)
            {
                if(armsDevSelBtnObj[i, j] != null)
                {
                    GameObject.Destroy(armsDevSelBtnObj[i, j]);
                }
            }
        }
    }

    /// <summary>
    /// Must be called before CreatePopupDevArmsInfo or CreatePopupDevDone, which index the tree
    /// data with selectedIconIdx.
    /// </summary>
    public void ActionSelBtn(int selBtn, int selIconIdx)
    {
        Main.ivstat = selBtn;
        selectedIconIdx = selIconIdx;
        selectedIconID = Main.arDevTreeData.lists[selectedIconIdx].id;
    }

    public void DoBackViewAnimation()
    {
        if(arDevelopListPanelObj != null)
        {
            (arDevelopListPanelObj.transform).GetComponent<Animation>().Play("ARDevelopPanel@SlideOut");
        }
    }

    /// <summary>
    /// Builds the confirmation popup for the selected entry. The popup shows the type name, fuel,
    /// ammunition and steel costs, the factory-item balance and the product images. The start
    /// button is disabled when anything is short.
    /// </summary>
    public GameObject CreatePopupDevArmsInfo()
    {
        GameObject popupDevArmsInfoObj = GameObject.Instantiate(popupDevArmsInfoPrefab);

        UAEventSender.SendViewCallEvent("IVPopupARDevConf");

        // Starts true and is cleared when any requirement cannot be met; false disables the start
        // button below.
        bool cantDevelop = true;


        (popupDevArmsInfoObj.transform.Find("popupPanel/msg")).GetComponent<Text>().text = (popupDevArmsInfoObj.transform.Find("popupPanel/msg")).GetComponent<Text>().text + IVResDefine.ICON_TYPE_NAME[Main.arDevTreeData.lists[selectedIconIdx].kind - 1];

        // fuel
        (popupDevArmsInfoObj.transform.Find("popupPanel/materialPanel/fuel/need_num")).GetComponent<Text>().text = Main.arDevTreeData.lists[selectedIconIdx].fuel.ToString();


        // ammunition
        (popupDevArmsInfoObj.transform.Find("popupPanel/materialPanel/ammunition/need_num")).GetComponent<Text>().text = Main.arDevTreeData.lists[selectedIconIdx].amm.ToString();


        // steel
        (popupDevArmsInfoObj.transform.Find("popupPanel/materialPanel/steel/need_num")).GetComponent<Text>().text = Main.arDevTreeData.lists[selectedIconIdx].steel.ToString();


        // Each material is checked against the stock in investBaseInfoData; a cost equal to the
        // stock still passes.
        if(Main.arDevTreeData.lists[selectedIconIdx].fuel > Main.investBaseInfoData.mat.fuel)
        {
            cantDevelop = false;
        }

        if(Main.arDevTreeData.lists[selectedIconIdx].amm > Main.investBaseInfoData.mat.amm)
        {
            cantDevelop = false;
        }

        if(Main.arDevTreeData.lists[selectedIconIdx].steel > Main.investBaseInfoData.mat.steel)
        {
            cantDevelop = false;
        }

        int nowWeaponFactory = Main.arDevTreeData.item.makeitem;
        int afterWeaponFactory = nowWeaponFactory - Main.arDevTreeData.lists[selectedIconIdx].item;
        // For example, makeitem 3 with an item cost of 5 gives -2. That result is shown as 0 in
        // red and blocks development, so the text reads 3→0 followed by the cost of 5.
        if(afterWeaponFactory < 0)
        {
            cantDevelop = false;
            afterWeaponFactory = 0;
            (popupDevArmsInfoObj.transform.Find("popupPanel/makeItem/Text")).GetComponent<Text>().color = new Color(1.0f, 0.2f, 0.2f, 1.0f);
        }

        (popupDevArmsInfoObj.transform.Find("popupPanel/makeItem/Text")).GetComponent<Text>().text = nowWeaponFactory.ToString() + "→" + afterWeaponFactory.ToString() + " [消費" + Main.arDevTreeData.lists[selectedIconIdx].item.ToString() + "]";

        // A product group is picked by the number of products, so two products activate "product2"
        // and fill its image0 and image1.
        if(Main.arDevTreeData.lists[selectedIconIdx].arms.Length > 0)
        {
            (popupDevArmsInfoObj.transform.Find("popupPanel/productImage/product" + Main.arDevTreeData.lists[selectedIconIdx].arms.Length)).gameObject.SetActive(true);
            for(int i = 0; i < Main.arDevTreeData.lists[selectedIconIdx].arms.Length; ++i)
            {
                (((popupDevArmsInfoObj.transform.Find("popupPanel/productImage/product" + Main.arDevTreeData.lists[selectedIconIdx].arms.Length)).Find("image" + i)).GetComponent<Image>()).sprite = ARDevResManager.Instance.GetWeaponPlanSprite(Main.arDevTreeData.lists[selectedIconIdx].arms[i].id);
            }
        }

        if(!cantDevelop)
        {
            (popupDevArmsInfoObj.transform.Find("popupPanel/popupStartBtn")).GetComponent<IVPopupStartBtn>().IsEnable = false;
            (popupDevArmsInfoObj.transform.Find("popupPanel/popupStartBtn")).GetComponent<IVPopupStartBtn>().enabled = false;
        }

        return popupDevArmsInfoObj;
    }

    /// <summary>
    /// Builds the completion popup with the same product-image layout as the confirmation popup.
    /// Its message, images, notice and OK button are turned on later by ChangePopupDevDone.
    /// </summary>
    public GameObject CreatePopupDevDone()
    {
        GameObject popupDevArmsDoneObj = GameObject.Instantiate(popupDevArmsDonePrefab);

        UAEventSender.SendViewCallEvent("IVPopupARDevDone");

        if(Main.arDevTreeData.lists[selectedIconIdx].arms.Length > 0)
        {
            (popupDevArmsDoneObj.transform.Find("popupPanel/productImage/product" + Main.arDevTreeData.lists[selectedIconIdx].arms.Length)).gameObject.SetActive(true);
            for(int i = 0; i < Main.arDevTreeData.lists[selectedIconIdx].arms.Length; ++i)
            {
                (((popupDevArmsDoneObj.transform.Find("popupPanel/productImage/product" + Main.arDevTreeData.lists[selectedIconIdx].arms.Length)).Find("image" + i)).GetComponent<Image>()).sprite = ARDevResManager.Instance.GetWeaponPlanSprite(Main.arDevTreeData.lists[selectedIconIdx].arms[i].id);
            }
        }

        return popupDevArmsDoneObj;
    }

    public void ChangePopupDevDone(GameObject popupDevArmsDoneObj)
    {
        (popupDevArmsDoneObj.transform.Find("popupPanel/popupMsg")).gameObject.SetActive(true);
        (popupDevArmsDoneObj.transform.Find("popupPanel/productImage")).gameObject.SetActive(true);
        (popupDevArmsDoneObj.transform.Find("popupPanel/popupNotice")).gameObject.SetActive(true);
        (popupDevArmsDoneObj.transform.Find("popupPanel/popupOKBtn")).gameObject.SetActive(true);
    }

    /// <summary>
    /// Closes the base view, then removes the list panel and every icon button.
    /// </summary>
    public override void Close()
    {
        base.Close();

        DeleteListPanel();
        DeleteIconBtn();
    }
}
