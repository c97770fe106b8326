/*
 * Fills a carried-item detail card from a Carring record. Category 4 with carring.kind selects the
 * kind caption and icon through WeaponDef, while the name and info text are copied directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class ARCarringInfo : CustomBehaviour
{
    [SerializeField]
    private Text lblKindName;

    [SerializeField]
    private Text lblItemName;

    [SerializeField]
    private Image imgItemIcon;

    [SerializeField]
    private Text lblInfo;

    public void SetCarringInfo(Carring carring)
    {
        // The same category and kind are used for the caption and the icon path so the two always
        // match.
        this.lblKindName.text = WeaponDef.GetEquipKindStr(4, carring.kind);
        this.lblItemName.text = carring.name;
        this.imgItemIcon.sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(4, carring.kind));
        this.lblInfo.text = carring.info;
    }
}
