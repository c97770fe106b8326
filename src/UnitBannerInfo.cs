/*
 * Drives one unit banner. SetUnitData fills the face, level, leader icon, type, HP gauge, damage
 * icon and skill texts from a UnitInfoData. Each child control is found by name on first access
 * and cached. Every 3.5 seconds, Update swaps the skill text between the unit's job or compound
 * skill and its striker skill, recolouring it to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitBannerInfo : MonoBehaviour {
    #region define

    /// <summary>
    /// スキルを表示するか、ストライカースキルを表示するか
    /// </summary>
    public enum ExtraInfo {
        Skill,
        Striker,
        Count
    }

    /// <summary>
    /// Seconds each of the two skill views stays up before the next swap.
    /// </summary>
    const float IntervalInfoChange = 3.5f;

    /// <summary>
    /// スキルの分類
    /// </summary>
    public enum SkillClass {
        /// <summary>
        /// Values match the cls codes on UnitInfoSkillData: 0 none, 1 job, 2 compound, 3 striker.
        /// </summary>
        None,
        Job,
        Compound,
        Striker,
        Count
    }

    #endregion

    #region variable

    UnitInfoData unitInfoData;

    /// <summary>
    /// Starts on Skill, so the first swap after 3.5 seconds shows the striker skill.
    /// </summary>
    ExtraInfo unitInfoState = ExtraInfo.Skill;

    float waitTime = IntervalInfoChange;

    private Image refFaceImg;
    /// <summary>
    /// Found on first access by its child name and cached; later reads reuse the reference.
    /// </summary>
    public Image FaceImg {
        get {
            if (refFaceImg == null) {
                refFaceImg = this.transform.FindChild("unitFace").GetComponent<Image>();
            }

            return refFaceImg;
        }
    }

    private Text refLvTxt;
    public Text LvTxt {
        get {
            if (refLvTxt == null) {
                refLvTxt = this.transform.FindChild("lvNum").GetComponent<Text>();
            }

            return refLvTxt;
        }
    }

    private Image refLeaderIconImg;
    public Image LeaderIconImg {
        get {
            if (refLeaderIconImg == null) {
                refLeaderIconImg = this.transform.FindChild("leaderIcon").GetComponent<Image>();
            }

            return refLeaderIconImg;
        }
    }

    private Image refTypeImg;
    public Image TypeImg {
        get {
            if (refTypeImg == null) {
                refTypeImg = this.transform.FindChild("charaType").GetComponent<Image>();
            }

            return refTypeImg;
        }
    }

    private GameObject refHPObj;
    public GameObject HPObj {
        get {
            if (refHPObj == null) {
                refHPObj = this.transform.FindChild("hpGauge").gameObject;
            }

            return refHPObj;
        }
    }

    private Image refHPGauge;
    public Image HPGauge {
        get {
            if (refHPGauge == null) {
                refHPGauge = this.HPObj.transform.FindChild("gaugeVal").GetComponent<Image>();
            }

            return refHPGauge;
        }
    }

    private Image refDamageImg;
    public Image DamageImg {
        get {
            if (refDamageImg == null) {
                refDamageImg = this.transform.FindChild("damageIcon").GetComponent<Image>();
            }

            return refDamageImg;
        }
    }

    private Text refOrderTxt;
    public Text OrderTxt {
        get {
            if (refOrderTxt == null) {
                refOrderTxt = this.transform.FindChild("orderNum").GetComponent<Text>();
            }

            return refOrderTxt;
        }
    }

    private Image refSkillPanel;
    public Image SkillPanel {
        get {
            if (refSkillPanel == null) {
                refSkillPanel = this.transform.FindChild("skillFrame").GetComponent<Image>();
            }

            return refSkillPanel;
        }
    }

    private Text refSkillNameTxt;
    public Text SkillNameTxt {
        get {
            if (refSkillNameTxt == null) {
                refSkillNameTxt = this.transform.FindChild("skillName").GetComponent<Text>();
            }

            return refSkillNameTxt;
        }
    }

    private Text refSkillInfoTxt;
    public Text SkillInfoTxt {
        get {
            if (refSkillInfoTxt == null) {
                refSkillInfoTxt = this.transform.FindChild("skillDetail").GetComponent<Text>();
            }

            return refSkillInfoTxt;
        }
    }

    [SerializeField] Image imgStriker;

    #endregion

    #region Mono

    void Update() {
        UpdateChangeSkillInfo();
    }

    #endregion

    #region UnitBannerInfo

    /// <summary>
    /// バトル画面用のユニット情報設定
    /// </summary>
    public void SetUnitData(int orderNum, UnitInfoData uid = null) {
        unitInfoData = uid;

        // The order number is written even when no unit data is given.
        OrderTxt.text = orderNum.ToString();

        // ユニット情報がない場合は、ユニットの表示が存在しないと判定
        if (uid == null) {
            // Only the gauge is hidden; face, level, icons and skill texts keep whatever they
            // showed before.
            HPObj.SetActive(false);
            return;
        }

        HPObj.SetActive(true);

        // ユニットの画像を設定する
        SetUnitImage(uid.faceImg);

        LvTxt.enabled = true;
        LvTxt.text = "Lv." + uid.lv;

        if (uid.leader == 0) {
            LeaderIconImg.enabled = false;
        } else {
            LeaderIconImg.enabled = true;
        }

        TypeImg.enabled = true;
        // kind is 1-based here and is passed down as 0-based, together with mrg.
        TypeImg.sprite = Resources.Load<Sprite>(UnitDef.GetCharacterKindImagePath(uid.kind - 1, uid.mrg));

        // HP
        float amount = uid.hp / (float)uid.hp_max;
        // The fill is the HP fraction from the line above: hp 300 with hp_max 1200 fills a quarter
        // of the gauge.
        HPGauge.fillAmount = amount;

        int dmgImgIndex = uid.state;
        DamageImg.sprite = Resources.Load<Sprite>(UnitDef.GetUnitStateIconPath(dmgImgIndex));
        // The damage icon shows only when a sprite exists at the path for this state.
        if (DamageImg.sprite != null) {
            DamageImg.enabled = true;
        } else {
            DamageImg.enabled = false;
        }

        // Skill controls are only switched on here, never off, so a unit without a skill name
        // keeps the previous state.
        if (!string.IsNullOrEmpty(uid.skillName)) {
            SkillPanel.enabled = true;
            SkillNameTxt.enabled = true;
            SkillInfoTxt.enabled = true;
            SkillNameTxt.text = uid.skillName;
            SkillInfoTxt.text = uid.skillDetail;
        }

        // ストライカーの統率力を持っていたら、強調します
        if (uid.striker > 0) {
            // Likewise, imgStriker is only ever enabled by this method.
            imgStriker.enabled = true;
        }
    }

    /// <summary>
    /// フェイス画像を変更する
    /// </summary>
    public void SetUnitImage(Sprite unitImage) {
        FaceImg.enabled = true;
        FaceImg.sprite = unitImage;
    }

    /// <summary>
    /// 文字色を変更する
    /// </summary>
    public void ChangeTxtColor(PVPDef.PVPColorIndex colorIndex) {
        // PVPSkillColor is indexed by the enum value, so it needs an entry for each PVPColorIndex
        // used.
        SkillNameTxt.color = PVPDef.PVPSkillColor[(int)colorIndex];
        SkillInfoTxt.color = PVPDef.PVPSkillColor[(int)colorIndex];
    }

    /// <summary>
    /// クラス表示を入れ替え表示を行うメソッド
    /// </summary>
    void UpdateChangeSkillInfo() {
        if (waitTime > 0f) {
            waitTime -= Time.deltaTime;
        } else {
            // Count is the number of real views, so the modulo alternates Skill (0) and Striker
            // (1): 1 + 1 = 2, and 2 % 2 = 0.
            unitInfoState = (ExtraInfo)(((int)unitInfoState + 1) % (int)ExtraInfo.Count);
            // Any frame time that overshot zero is dropped; the next wait starts at a full 3.5
            // seconds.
            waitTime = IntervalInfoChange;

            ChangeInfo(unitInfoState, unitInfoData);
        }
    }

    /// <summary>
    /// 表示内容を入れ替えるためのメソッド
    /// </summary>
    public void ChangeInfo(ExtraInfo infoState, UnitInfoData uid) {
        // どちらも取得できない場合は表示を更新を行わない
        if (uid == null || uid.skill == null) {
            return;
        }

        switch (infoState) {
        case ExtraInfo.Skill:
            UnitInfoSkillData skillData = null;

            // クラススキル & 合体スキルがあるか確認を行う
            foreach (UnitInfoSkillData skillInfoData in uid.skill) {
                // The first skill that is either Job or Compound wins; array order decides between
                // them.
                if (skillInfoData.cls == (int)SkillClass.Job || skillInfoData.cls == (int)SkillClass.Compound) {
                    skillData = skillInfoData;
                    break;
                }
            }

            // クラススキルが見つかった場合はクラススキルを表示
            if (skillData != null) {
                SkillNameTxt.text = skillData.title;
                SkillInfoTxt.text = skillData.info;
                ChangeTxtColor(PVPDef.PVPColorIndex.ally);
            }

            // With no matching skill, the text and colour from the previous view stay on screen.
            break;
        case ExtraInfo.Striker:
            UnitInfoSkillData strikerSkillData = null;

            // ストライカーのスキルがあるか確認します
            foreach (UnitInfoSkillData skillInfoData in uid.skill) {
                // Only the first striker-class skill is used.
                if (skillInfoData.cls == (int)SkillClass.Striker) {
                    strikerSkillData = skillInfoData;
                    break;
                }
            }

            // ストライカースキルがあった場合は、名前と統率の内容を表示
            if (strikerSkillData != null) {
                SkillNameTxt.text = strikerSkillData.title;
                SkillInfoTxt.text = strikerSkillData.info;
                ChangeTxtColor(PVPDef.PVPColorIndex.striker);
            }

            break;
        }
    }

    #endregion
}
