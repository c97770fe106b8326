/*
 * A mode button that, when its action completes, switches the WeaponGirlMake component to normal
 * mode and then resets itself.
 */
using Quarotor.Common.GUI;
using UnityEngine;
 

public class WGModeNormalBtn : UGUIMenuButton {
    
    private WeaponGirlMake weaponGirlMake;
    private WeaponGirlMake _WeaponGirlMake
    {
        get { return weaponGirlMake ?? (weaponGirlMake = GameObject.Find("WeaponGirlMakeDisp").GetComponent<WeaponGirlMake>()); }
    }

    protected override void OnClickUp() {
        if (lockFlag || isBlink || isUsed || !isEnable) return;
        // Click locking is turned on before the base release handling.
        SetIsLockClickableObj(true);
        base.OnClickUp();
    }

    protected override void ActionDone() {

        if (_WeaponGirlMake != null)
        {
            _WeaponGirlMake.ActionModeSelBtn((int)WeaponGirlMakeMode.Normal);
        }
        Prepare();
        // The hover state is restored only if the pointer is still over the button.
        if ( IsPointerIn() ) {
			OnPointerEnter();
		}
	}
}
