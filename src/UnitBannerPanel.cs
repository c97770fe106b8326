/*
 * Fills a unit banner panel in the UI with a unit's banner image, name, level, kind icon,
 * formation number and skill text, and colors its base by unit kind. Callers set each part through
 * its own setter. ClearPanel empties them and shows the non-unit background and label, and
 * ChangeBase or ChangeBaseColor bring back the unit look for a Garrison or Weapon kind. The
 * references are assigned in the inspector; some are checked for null before use and the others
 * must be set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitBannerPanel : CustomBehaviour{
	[SerializeField, Header("Panel")]private Image imgBasePanel;
	[SerializeField]private Image imgCharaBack;
	[SerializeField]private Image imgFormationNumBack;

	[SerializeField, Header("NonUnit")]private Image imgBack;			//	非ユニット部分背景画像
	[SerializeField]private Text lblNonUnit;							//	非ユニットテキスト

    [SerializeField, Header("UnitInfo")]protected Image imgBanner;			//	バナー
    [SerializeField]protected Text lblCharaName;						//	キャラクター名称
    [SerializeField]protected Text lblCharaLv;							//	キャラクターLv
    [SerializeField]private Text lblBattalionNo; 					//	編成番号
    [SerializeField]protected Image imgCharaKind; 					//	ユニット画像
    [SerializeField]protected Image imgStatus; 						//	ステータス画像
    [SerializeField]protected Text lblSkillName;						//	スキル名称
    [SerializeField]protected Text lblSkillInfo;						//	パーティスキル説明

	//	カラー
	[SerializeField]private Color ColorGarrison = Color.white;
	[SerializeField]private Color ColorWeaponeGirl = Color.white;
	[SerializeField]private Color ColorNon = Color.white;

	/// <summary>
	/// パネルのベース部分のみを変更.
	/// </summary>
	/// <param name="kind">Kind.</param>
	public void ChangeBase(UnitDef.UnitKindValid kind)
	{
		// For any other kind only the color changes, so the visibility left by the last call, such
		// as ClearPanel showing the non-unit parts, stays as it was.
		switch (kind)
		{
		case	UnitDef.UnitKindValid.Garrison:
			imgBasePanel.color = ColorGarrison;
			imgBasePanel.enabled = true;
			imgCharaBack.enabled = true;
			imgBack.enabled = false;
			lblNonUnit.enabled = false;
			break;

		case	UnitDef.UnitKindValid.Weapon:
			imgBasePanel.color = ColorWeaponeGirl;
			imgBasePanel.enabled = true;
			imgCharaBack.enabled = true;
			imgBack.enabled = false;
			lblNonUnit.enabled = false;
			break;

		default:
			imgBasePanel.color = ColorNon;
			break;
		}
	}

	/// <summary>
	/// パネルのベース部分のみを変更.
	/// </summary>
	/// <param name="kind">Kind.</param>
	public void ChangeBaseColor(UnitDef.UnitKind kind)
	{
		// Gives the same result as ChangeBase, so callers holding UnitDef.UnitKind instead of
		// UnitKindValid get identical panel states.
		switch (kind)
		{
			case	UnitDef.UnitKind.Garrison:
				imgBasePanel.color = ColorGarrison;
				imgBasePanel.enabled = true;
				imgCharaBack.enabled = true;
				imgBack.enabled = false;
				lblNonUnit.enabled = false;
				break;
			
			case	UnitDef.UnitKind.Weapon:
				imgBasePanel.color = ColorWeaponeGirl;
				imgBasePanel.enabled = true;
				imgCharaBack.enabled = true;
				imgBack.enabled = false;
				lblNonUnit.enabled = false;
				break;
			
			default:
				imgBasePanel.color = ColorNon;
				break;
		}
	}

	/// <summary>
	/// 編成番号設定.
	/// </summary>
	/// <param name="no">No.</param>
	public void SetBattalionNo(int no){
		lblBattalionNo.text = no.ToString();
        
        // Only formation 1 gets the highlight colors; other numbers keep whatever colors were set
        // before, including the highlight from an earlier call with 1.
        if (no == 1)
        { 
            lblBattalionNo.color = new Color(0.49f, 0.2f, 0.05f);
            imgFormationNumBack.color = new Color(0.87f, 0.537f, 0.04f);
        }
	}
    
	/// <summary>
	/// バナー設定.
	/// </summary>
	/// <param name="sprite">Sprite.</param>
	public void SetBanner(Sprite sprite){
		// Enabling the image here undoes ClearPanel, which hides the banner.
		if (imgBanner != null){
			imgBanner.enabled = true;
			imgBanner.sprite = sprite;
		}
	}

	/// <summary>
	/// キャラクター名設定.
	/// </summary>
	/// <param name="name">Name.</param>
	public void SetCharaName(string name){
		lblCharaName.text = name;
	}
	/// <summary>
	/// キャラクターLv設定.
	/// </summary>
	/// <param name="lv">Lv.</param>
	public void SetCharaLv(int lv){
		// Example: lv 12 shows "Lv.12".
		lblCharaLv.text = string.Format("Lv.{0}" , lv);
	}

	/// <summary>
	/// UnitKind設定.
	/// </summary>
	/// <param name="kind">Kind.</param>
	/// <param name="mrg">Mrg.</param>
    public void SetKind(int kind, int mrg)
    {
        imgCharaKind.enabled = true;
        // kind is 1-based here and shifted to 0-based for the path lookup, so kind 1 asks for
        // index 0; Resources.Load returns null if no sprite is at that path, which leaves the icon
        // blank.
        imgCharaKind.sprite = Resources.Load<Sprite>(UnitDef.GetCharacterKindImagePath(kind-1, mrg));
    }

	/// <summary>
	/// スキル名称、情報を設定.
	/// </summary>
	/// <param name="skillName">Skill name.</param>
	/// <param name="skillInfo">Skill info.</param>
	public void SetSkill(string skillName, string skillInfo = ""){
		// lblSkillName must be assigned, while lblSkillInfo is optional; leaving out skillInfo
		// sets the info text to empty.
		lblSkillName.text = skillName;
		if (lblSkillInfo != null){
			lblSkillInfo.text = skillInfo;
		}
	}

    /// <summary>
	/// 編成パネルクリア.
	/// </summary>
    public virtual void ClearPanel()
    {
        // The optional parts are null-checked; lblBattalionNo and imgFormationNumBack are not
        // reset, so the number and its colors stay visible.
        if (imgBanner != null)
            imgBanner.enabled = false;
        if (lblCharaName != null)
            lblCharaName.text = "";
        if (lblCharaLv != null)
            lblCharaLv.text = "";
        if (imgCharaKind != null)
            imgCharaKind.enabled = false;
        if (imgStatus != null)
            imgStatus.enabled = false;
        if (lblSkillName != null)
            lblSkillName.text = "";

        // These four references must be assigned; together they switch to the non-unit look, the
        // reverse of what ChangeBase does for Garrison or Weapon.
        imgCharaBack.enabled = false;
        imgBasePanel.color = ColorNon;
        imgBack.enabled = true;
        lblNonUnit.enabled = true;
    }
}
