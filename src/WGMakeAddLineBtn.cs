/*
 * A menu button that locks clicks on release. When its action finishes, it sends ADD with lineNum
 * to WeaponGirlMake, then unlocks clicks itself, resets, and calls OnPointerEnter without checking
 * where the pointer is.
 */
using Quarotor.Common.GUI;
using UnityEngine;

public class WGMakeAddLineBtn :  UGUIMenuButton
{
	WeaponGirlMake weaponGirlMake = null;
	public int	lineNum { get; set; }

	WeaponGirlMake _WeaponGirlMake
	{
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
			_WeaponGirlMake.ActionSelBtn(CircleMemberDef.WEAPON_GIRL_LINEUP.ADD, lineNum);
		}
		SetIsLockClickableObj( false );
		Prepare();
		OnPointerEnter();
	}
}
