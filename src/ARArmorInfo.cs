/*
 * Fills an armor detail card from a Tank record. The kind caption and icon come from WeaponDef
 * using equipment category 3 with the tank's eff_kind. The other labels copy the name, fuel cost,
 * description, add_def and add_avo.
 */
using UnityEngine;
using UnityEngine.UI;

public class ARArmorInfo : CustomBehaviour
{
    [SerializeField]
    private Text lblKindName;

    [SerializeField]
    private Text lblArmorName;

    [SerializeField]
    private Image imgItemIcon;

    [SerializeField]
    private Text lblInfo;

    [SerializeField]
    private Text lblCost;

    [SerializeField]
    private Text lblArmor;

    [SerializeField]
    private Text lblAvoid;

    public void SetArmorInfo(Tank tank)
    {
        this.lblKindName.text = WeaponDef.GetEquipKindStr(3, tank.eff_kind);
        // Resources.Load returns null when no sprite exists at the path, which leaves the Image
        // empty.
        this.imgItemIcon.sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(3, tank.eff_kind));
        this.lblArmorName.text = tank.name;
        this.lblCost.text = tank.cost_fuel.ToString();
        this.lblInfo.text = tank.info;
        // Both stat values are shown after a fixed caption prefix.
        this.lblArmor.text = "装甲 : " + tank.add_def;
        this.lblAvoid.text = "回避 : " + tank.add_avo;
    }
}
