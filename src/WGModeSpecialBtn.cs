/*
 * A mode button for the special tabs: the tab index given through SetTabIndex decides which
 * special mode the WeaponGirlMake component is switched to when the action completes.
 */
using Quarotor.Common.GUI;
using CommonDefine; 
using UnityEngine;


public class WGModeSpecialBtn : UGUIMenuButton {
    
    private WeaponGirlMake weaponGirlMake;
    private WeaponGirlMake _WeaponGirlMake
    {
        get { return weaponGirlMake ?? (weaponGirlMake = GameObject.Find("WeaponGirlMakeDisp").GetComponent<WeaponGirlMake>()); }
    }
    /// <summary>
    /// Expected to be 0 (special make), 1 (special gacha) or 2 (special make SP); any other value
    /// selects no mode.
    /// </summary>
    private int tabIdx;
    public void SetTabIndex( int tabIdx_ ) {
        tabIdx = tabIdx_;
    }
    
    protected override void OnClickUp() {
        if (lockFlag || isBlink || isUsed || !isEnable) return;
        SetIsLockClickableObj(true);
        base.OnClickUp();
    }

    /// <summary>
    /// The switch has no default, so for an unknown index the button still resets but no mode
    /// changes.
    /// </summary>
    protected override void ActionDone() {

        if (_WeaponGirlMake != null)
        {
            switch (tabIdx)
            {
                case 0:
                    _WeaponGirlMake.ActionModeSelBtn((int)WeaponGirlMakeMode.SpecialMake);
                    break;

                case 1:
                    _WeaponGirlMake.ActionModeSelBtn((int)WeaponGirlMakeMode.SpecialGacha);
                    break;

                case 2:
                    _WeaponGirlMake.ActionModeSelBtn((int)WeaponGirlMakeMode.SpecialMakeSp);
                    break;
            }
        }
        Prepare();
        // The hover state is restored only while the pointer is still over the button.
        if ( IsPointerIn() ) {
			OnPointerEnter();
		}
	}
}
