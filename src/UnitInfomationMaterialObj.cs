/*
 * Fills one row of the evolution-material list from a BattalionMember: name, level, banner, kind
 * icon, battalion number, PvP marker, striker mark, status icon and HP bar. It also highlights any
 * boosted stats and the experience gain. Callers first store the unit with SetUnitData, then call
 * MakePanel. MakePanel only ever switches highlights on and never resets them. ClearPanel must
 * therefore run before the row is reused for another unit; it restores the plain colours and drops
 * the stored data.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 進化合成一覧のオブジェクトの情報を保持するコンポーネント。
/// </summary>
public class UnitInfomationMaterialObj : MonoBehaviour {
    [SerializeField]
    private Text charaNameVal;
    [SerializeField]
    private Image charaBanner;
    [SerializeField]
    private Image charaKind;
    [SerializeField]
    private Text charaLevelVal;
    [SerializeField]
    private Image charaState;

    [SerializeField]
    private Image charaBattlationNo;
    [SerializeField]
    private Image charaPvPBattalionNo;
    [SerializeField]
    private Image imgStriker;
    [SerializeField]
    private Image imgArmorUp;
    [SerializeField]
    private Image imgVsInfantryUp;
    [SerializeField]
    private Image imgVsArmorUp;
    [SerializeField]
    private Image imgVsAviationUp;

    [SerializeField]
    public RemodelingListBtn btnListSelect;

    [SerializeField]
    private Image imgArmorBase;
    [SerializeField]
    private Image imgVsInfantryBase;
    [SerializeField]
    private Image imgVsArmorBase;
    [SerializeField]
    private Image imgVsAviationBase;

    [SerializeField]
    private Text armorStr;
    [SerializeField]
    private Text vsInfantryStr;
    [SerializeField]
    private Text vsArmorStr;
    [SerializeField]
    private Text vsAviationStr;

    /// <summary>
    /// Grey text, white highlighted text, a dark base panel and a teal highlighted base panel,
    /// shared by MakePanel and ClearPanel.
    /// </summary>
    private Color32 normalColor = new Color32(169, 169, 169, 255);
    private Color32 upColor = new Color32(255, 255, 255, 255);
    private Color32 normalBaseColor = new Color32(47, 51, 44, 255);
    private Color32 upBaseColor = new Color32(42, 150, 160, 255);

    /// <summary>
    /// 部隊の番号
    /// </summary>
    public int battalionNo;
    /// <summary>
    /// インデックス
    /// </summary>
    public int unitIndex;

    [SerializeField]
    private Text txtGetExpVal;
    [SerializeField]
    private GameObject goExpParamRoot;
    [SerializeField]
    private Image imgExpBasePanel;
    [SerializeField]
    private GameObject goDefaultParamRoot;
    /// <summary>
    /// キャラのデータ
    /// </summary>
    private BattalionMember unitData;

    /// <summary>
    /// 隊員データを取得する
    /// </summary>
    public BattalionMember Data
    {
        get { return unitData; }
    }
    void OnDestroy() {
        // Frees sprites loaded through Resources.Load that nothing references any more.
        Resources.UnloadUnusedAssets();
    }

    public void SetUnitData(BattalionMember data)
    {
        // -1 is passed as the index when the caller has none.
        SetUnitData(data, -1);
    }

    /// <summary>
    /// Only stores the data; nothing is drawn until MakePanel is called.
    /// </summary>
    public void SetUnitData(BattalionMember data, int index)
    {
        this.unitIndex = index;
        this.unitData = data;
    }

    /// <summary>
    /// パネルの状態を更新する。
    /// </summary>
    /// <param name="battalionState">部隊の状態</param>
    public void MakePanel(int battalionState)
    {
        if (unitData != null)
        {
            charaNameVal.GetComponent<Text>().text = unitData.nickname;
            charaLevelVal.GetComponent<Text>().text = unitData.lv.ToString();
            // The banner comes from the remodeling resource manager singleton, which receives this
            // row and so must exist before MakePanel runs.
            charaBanner.GetComponent<Image>().sprite = RemodelingResourceManager.Instance.GetBannerSprite(this);

            // kind is decremented before the lookup, so kind 1 uses image index 0.
            string kindIconPath = UnitDef.GetCharacterKindImagePath(unitData.kind - 1, unitData.mrg);
            charaKind.GetComponent<Image>().sprite = Resources.Load<Sprite>(kindIconPath);

            // unit_no in 1..MaxOfBattalion picks icon unit_no - 1, so unit 3 uses
            // battalionNoIcon[2]; 0 or anything above the maximum hides the icon.
            if (0 < Data.unit_no && Data.unit_no <= UODef.MaxOfBattalion)
            {
                charaBattlationNo.GetComponent<Image>().sprite = Resources.Load<Sprite>(UODef.battalionNoIcon[Data.unit_no - 1]);
                charaBattlationNo.gameObject.SetActive(true);
            }
            else
            {
                charaBattlationNo.gameObject.SetActive(false);
            }

            // Any positive selected value shows the PvP marker.
            if(Data.selected > 0)
            {
                charaPvPBattalionNo.gameObject.SetActive(true);
            }
            else
            {
                charaPvPBattalionNo.gameObject.SetActive(false);
            }

            // The striker image is optional on the prefab, so it is only toggled when assigned.
            if(imgStriker != null)
            {
                imgStriker.enabled = (Data.striker == 0) ? false : true;
            }

            string iconPath = string.Empty;
            // A status icon is loaded only for a nonzero state; for state 0 the old sprite stays,
            // but the object is hidden just below.
            if (unitData.state != 0)
            {
                iconPath = UODef.GetCharacterStateImagePath(unitData.state);
                charaState.GetComponent<Image>().sprite = Resources.Load<Sprite>(iconPath);
            }

            // The child is found by the name "charaState", so the prefab must keep that child
            // name.
            GameObject charaStateObj = transform.Find("charaState").gameObject;
            if (unitData.state != 0)
            {
                charaStateObj.SetActive(true);
            }
            else
            {
                charaStateObj.SetActive(false);
            }

            // The HP bar is likewise found by the child name "HpBar" and must carry an HpBarCtrl.
            GameObject hpBar = transform.Find("HpBar").gameObject;
            HpBarCtrl hpBarCtrl = hpBar.GetComponent<HpBarCtrl>();
            hpBarCtrl.setHp(unitData.hp, unitData.hp_max);

            // 兵装値変動部分
            if (unitData.add_def > 0)
            {
                // Each positive add_ value switches its base, arrow and text to the highlight
                // look; with no else branch, a zero value keeps whatever look the row already had.
                imgArmorBase.GetComponent<Image>().color = upBaseColor;
                imgArmorUp.gameObject.SetActive(true);
                armorStr.color = upColor;
            }
            if (unitData.add_sol > 0)
            {
                imgVsInfantryBase.GetComponent<Image>().color = upBaseColor;
                imgVsInfantryUp.gameObject.SetActive(true);
                vsInfantryStr.color = upColor;
            }
            if (unitData.add_amr > 0)
            {
                imgVsArmorBase.GetComponent<Image>().color = upBaseColor;
                imgVsArmorUp.gameObject.SetActive(true);
                vsArmorStr.color = upColor;
            }
            if (unitData.add_fly > 0)
            {
                imgVsAviationBase.GetComponent<Image>().color = upBaseColor;
                imgVsAviationUp.gameObject.SetActive(true);
                vsAviationStr.color = upColor;
            }
            // A positive experience gain shows the experience block instead of the default
            // parameters, with the value in highlight colours.
            if (unitData.add_exp > 0)
            {
                goExpParamRoot.SetActive(true);
                goDefaultParamRoot.SetActive(false);
                txtGetExpVal.text = unitData.add_exp.ToString();
                txtGetExpVal.color = upColor;  
                imgExpBasePanel.color = upBaseColor;            
            }
            else
            {
                goDefaultParamRoot.SetActive(true);
                goExpParamRoot.SetActive(false);
            }

        }
    }

    public void ClearPanel()
    {
        // Restores all four stat groups to the plain look and hides their up arrows, undoing
        // MakePanel's highlights.
        imgArmorBase.GetComponent<Image>().color = normalBaseColor;
        imgArmorUp.gameObject.SetActive(false);
        armorStr.color = normalColor;
        imgVsInfantryBase.GetComponent<Image>().color = normalBaseColor;
        imgVsInfantryUp.gameObject.SetActive(false);
        vsInfantryStr.color = normalColor;
        imgVsArmorBase.GetComponent<Image>().color = normalBaseColor;
        imgVsArmorUp.gameObject.SetActive(false);
        vsArmorStr.color = normalColor;
        imgVsAviationBase.GetComponent<Image>().color = normalBaseColor;
        imgVsAviationUp.gameObject.SetActive(false);
        vsAviationStr.color = normalColor;
        // Only the default root is hidden here, and the experience root is left as it was;
        // MakePanel reactivates one of the two roots.
        goDefaultParamRoot.SetActive(false);

        // With unitData null, MakePanel does nothing until SetUnitData is called again.
        unitData = null;
    }
}
