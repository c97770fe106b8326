/*
 * Fills the vehicle detail panel from a Vehicle, loading the icon and kind text for equipment
 * category 2. It shows fuel cost, unit class, move, armor bonus and evasion bonus as label text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ARVehicleInfo : CustomBehaviour
{
    [SerializeField]
    private Text lblKindName;
    [SerializeField]
    private Text lblVehicleName;
    [SerializeField]
    private Image imgVehicleIcon;
    [SerializeField]
    private Text lblCost;
    [SerializeField]
    private Text lblType;
    [SerializeField]
    private Text lblMove;
    [SerializeField]
    private Text lblArmor;
    [SerializeField]
    private Text lblAvoid;

    public void SetVehicleInfo(Vehicle vehicle)
    {
        imgVehicleIcon.sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(2, vehicle.kind));
        lblKindName.text = WeaponDef.GetEquipKindStr(2, vehicle.kind);
        lblVehicleName.text = vehicle.name;
        lblCost.text = vehicle.cost_fuel.ToString();
        // The class text is looked up by index, so cls must lie within UnitClassStr's bounds.
        lblType.text = UODef.UnitClassStr[vehicle.cls];
        lblMove.text = "渡渉 : " + vehicle.move;
        lblArmor.text = "装甲 : " + vehicle.add_def;
        lblAvoid.text = "回避 : " + vehicle.add_avo;
    }
}
