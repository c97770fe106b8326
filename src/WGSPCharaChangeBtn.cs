/*
 * A button that moves the displayed special character back or forward through WeaponGirlMake,
 * depending on isPrev, and then resets itself.
 */
using Quarotor.Common.GUI;
using CommonDefine; 
using UnityEngine;

public class WGSPCharaChangeBtn : UGUIMenuButton {
    private WeaponGirlMake weaponGirlMake;
    private WeaponGirlMake _WeaponGirlMake
    {
        get { return weaponGirlMake ?? (weaponGirlMake = GameObject.Find("WeaponGirlMakeDisp").GetComponent<WeaponGirlMake>()); }
    }
    /// <summary>
    /// Passed unchanged to SPCharaChangeBtn to choose the direction of the change.
    /// </summary>
    public bool isPrev;

    protected override void OnClickUp()
    {
        if (lockFlag || isBlink || isUsed || !isEnable) return;
        // Click locking is turned on before the base release handling.
        SetIsLockClickableObj(true);
        base.OnClickUp();
    }

    protected override void ActionDone()
    {

        if (_WeaponGirlMake != null)
        {
            _WeaponGirlMake.SPCharaChangeBtn(isPrev);
        }
        Prepare();
        if (IsPointerIn())
        {
            OnPointerEnter();
        }
    }
}
