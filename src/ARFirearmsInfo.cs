/*
 * Fills the weapon detail panel from a Weapon, loading the icon and kind text for equipment
 * category 1. It also formats cost, range, firepower, accuracy, ammunition and reload as label
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ARFirearmsInfo : CustomBehaviour
{
    [SerializeField]
    private Text lblKindName;
    [SerializeField]
    private Text lblArmsName;
    [SerializeField]
    private Image imgItemIcon;
    [SerializeField]
    private Text lblCost;
    [SerializeField]
    private Text lblRange;
    [SerializeField]
    private Text lblAtkSol;
    [SerializeField]
    private Text lblAtkAmr;
    [SerializeField]
    private Text lblAtkFly;
    [SerializeField]
    private Text lblHit;
    [SerializeField]
    private Text lblAmm;
    [SerializeField]
    private Text lblReload;

    public void SetFirearmsInfo(Weapon weapon)
    {
        imgItemIcon.sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(1, weapon.kind));
        lblKindName.text = WeaponDef.GetEquipKindStr(1, weapon.kind);
        lblArmsName.text = weapon.name;
        lblCost.text = weapon.add_cost_amn.ToString();
        // If both range ends are equal, a single number is shown; otherwise short 1 and long 3
        // show as "1～3".
        lblRange.text = weapon.range_short == weapon.range_long ? weapon.range_long.ToString() : weapon.range_short + "～" + weapon.range_long;
        lblAtkSol.text = "火力[対歩兵] : " + weapon.atk_sol_max;
        lblAtkAmr.text = "火力[対装甲] : " + weapon.atk_amr_max;
        lblAtkFly.text = "火力[対航空] : " + weapon.atk_fly_max;
        lblHit.text = "命中精度 : " + weapon.hit;
        // Bullet counts of 999 or more are shown as an infinity sign instead of the number.
        lblAmm.text = weapon.bullet >= 999 ? "弾数 : ∞" : "弾数 : " + weapon.bullet;
        lblReload.text = "装填 : " + weapon.reload;
    }
}
