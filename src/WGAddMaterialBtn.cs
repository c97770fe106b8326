/*
 * A menu button that locks clicks on release. When its action finishes, it asks the WeaponGirlMake
 * on "WeaponGirlMakeDisp" to add material, resets itself, and restores hover if the pointer is
 * still over it.
 */
using Quarotor.Common.GUI;
using UnityEngine;

public class WGAddMaterialBtn :  UGUIMenuButton
{
	WeaponGirlMake weaponGirlMake	= null;

	private WeaponGirlMake _WeaponGirlMake
	{
		// The lookup runs until it succeeds, then the result is cached.
		get{
			if(weaponGirlMake == null){
				weaponGirlMake = GameObject.Find("WeaponGirlMakeDisp").GetComponent<WeaponGirlMake>();
			}
			return	weaponGirlMake;
		}
	}

	protected override void OnClickUp()
	{
		SetIsLockClickableObj( true );
		base.OnClickUp();
	}

	override protected void ActionDone()
	{
		if(_WeaponGirlMake != null){
			_WeaponGirlMake.AddMaterial(CircleMemberDef.WEAPON_GIRL_INVEST.ADD_MATERIAL);
		}
		Prepare();
		if (IsPointerIn())
		{
			OnPointerEnter();
		}
	}
}
