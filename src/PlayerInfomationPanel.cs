/*
 * Fills the combat information panel for one unit: the turn counter, the HQ image, the owner's
 * name and level, the selected unit name, and the HP text, gauge and colour. SetInfo is the entry
 * point. It writes the turn label and HP gauge itself and calls SetPlayerData, which picks player
 * or enemy data from AppData and colours the turn label. SetPlayerData then calls
 * SetSelectUnitName, which shows a unit name only in PVP and raid modes. ShowPanel passes the side
 * to the animator before the base class shows the panel.
 */
using UnityEngine.UI;
using Quarotor.Foundation;
using UnityEngine;

/// <summary>
/// 戦闘中のプレイヤー情報パネル
/// </summary>
public class PlayerInfomationPanel : PlayerAbilityPanel
{
    /// <summary>
    /// Hashed once, so ShowPanel can set the animator parameter without a string lookup on every
    /// call.
    /// </summary>
    readonly int HashIsPlayer = Animator.StringToHash("isPlayer");
    [Header("PlayerInfo")]
    [SerializeField] Text lblPlayerName = null;
    [SerializeField] Text lblSelectUnitName = null;

    [Header("HP")]
    [SerializeField] Text lblHPInSlider = null;
    [SerializeField] Image imgFillInSlider = null;
    [SerializeField] Image imgGuageFrame = null;
    [SerializeField] Slider hpGaugeSlider = null;
    /// <summary>
    /// Supplies the four gauge colours that SetInfo picks from according to the HP state.
    /// </summary>
    [SerializeField] UnitCommonParams hpColorInfo = null;

    [Header("Combat")]
    [SerializeField] Text lblTurnNum = null; //About ターン

    [SerializeField] Image imgHQ = null;

    /// <summary>
    /// 情報更新
    /// </summary>
    /// <param name="hqCombatObj"></param>
    public void SetInfo( CombatUnitObj hqCombatObj )
    {
		//ターン数
		
		switch (AppData.Instance.combatGameData.combatType) {
			// Raid mode shows the count out of 10 and every other mode out of 20; for example,
			// turnCount 4 in a raid gives "ターン数 4/10".
			case CombatDef.CombatMode.raid:
				lblTurnNum.text = "ターン数 " + AppData.Instance.combatGameData.turnCount + "/" + 10;
				break;
			default:
				lblTurnNum.text = "ターン数 " + AppData.Instance.combatGameData.turnCount + "/" + 20;
				break;
		}



        
        imgHQ.sprite = hqCombatObj.ImageSD.sprite;
        // Only the Player position counts as the player side; any other position shows the enemy's
        // name and unit name and the enemy turn colour.
        SetPlayerData(hqCombatObj.position == CombatUnitObj.Position.Player);

        // HPゲージ
        lblHPInSlider.text = string.Format("{0}/{1}", hqCombatObj.Data.currentHp, hqCombatObj.Data.maxHp);
        // The float casts keep the ratio fractional, for example 30/120 gives 0.25; integer
        // division would give 0 for any HP below max.
        hpGaugeSlider.value = (float)hqCombatObj.Data.currentHp / (float)hqCombatObj.Data.maxHp;

        // This default stays in place for any state the switch does not list.
        Color hpGaugeColor = hpColorInfo.colorFine;
        var state = UnitDef.GetCurrentStateWithOnlyHP(hqCombatObj.Data.currentHp, hqCombatObj.Data.maxHp);
        switch (state)
        {
            case UnitDef.UnitState.None:
                hpGaugeColor = hpColorInfo.colorFine;
                break;
            case UnitDef.UnitState.SlightDamaged:
                hpGaugeColor = hpColorInfo.colorSlightDamaged;
                break;
            case UnitDef.UnitState.HalfDamaged:
                hpGaugeColor = hpColorInfo.colorHalfDamaged;
                break;
            case UnitDef.UnitState.BadlyDamaged:
            // BadlyDamaged and Crushed share one colour.
            case UnitDef.UnitState.Crushed:
                hpGaugeColor = hpColorInfo.colorBadlyDamaged;
                break;

        }

        // Fill and frame get the same colour, so the whole gauge shows the state.
        imgFillInSlider.color = hpGaugeColor;
        imgGuageFrame.color = hpGaugeColor;
    }


    /// <summary>
    /// プレイヤーデータの設定
    /// </summary>
    /// <param name="isPlayer"></param>
    private void SetPlayerData(bool isPlayer)
    {
        if (isPlayer)
        {
            // Builds text such as "Name Lv.12" from the player's personal data.
            lblPlayerName.text = AppData.Instance.playerPersonalData.name + " Lv." + AppData.Instance.playerPersonalData.lv;
            // The turn label colour comes from the PVP skill colour table.
            lblTurnNum.color = PVPDef.PVPSkillColor[(int)PVPDef.PVPColorIndex.ally];
            SetSelectUnitName(AppData.Instance.combatGameData.playerUnitName);
        }
        else
        {
            // The enemy's name and level come from the sortie start data rather than from the
            // combat data.
            lblPlayerName.text = AppData.Instance.sortieStartData.enemy_unit.playerName + " Lv." + AppData.Instance.sortieStartData.enemy_unit.playerLv;
            lblTurnNum.color = PVPDef.PVPSkillColor[(int)PVPDef.PVPColorIndex.enemy];
            SetSelectUnitName(AppData.Instance.combatGameData.enemyUnitName);
        }
    }

    /// <summary>
    /// 選択部隊名の設定
    /// </summary>
    /// <param name="selectUnitName"></param>
    private void SetSelectUnitName(string selectUnitName)
    {
        // Only PVP and raid show the name with the "部隊名:" prefix; every other mode clears the
        // label.
        switch (AppData.Instance.combatGameData.combatType)
        {
            case CombatDef.CombatMode.pvp:
            case CombatDef.CombatMode.raid:
                lblSelectUnitName.text = "部隊名:" + selectUnitName;
                break;
            default:
                lblSelectUnitName.text = string.Empty;
                break;
        }
    }

    /// <summary>
    /// 情報パネルの表示
    /// </summary>
    public void ShowPanel( bool isPlayer)
    {
        // The side flag is set before the base show call, so the animator already holds it when
        // the panel appears.
        animator.SetBool(HashIsPlayer, isPlayer);
        base.ShowPanel();
    }

    /// <summary>
    /// 情報パネルの非表示
    /// </summary>
    public override void HidePanel()
    {
        // Adds nothing to the base behaviour.
        base.HidePanel();
    }

}
