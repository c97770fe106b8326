/*
 * A menu button that locks clicks on release. When its action finishes, it sends CHARA_DETAIL to
 * the WeaponGirlMake on "WeaponGirlMakeDisp", then resets itself and restores hover only if the
 * pointer is still over it.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class WGCharaDetailBtn : UGUIMenuButton
{
	private WeaponGirlMake weaponGirlMake;

	private WeaponGirlMake _WeaponGirlMake {
		get {
			if (this.weaponGirlMake == null) {
				this.weaponGirlMake = GameObject.Find ("WeaponGirlMakeDisp").GetComponent<WeaponGirlMake> ();
			}
			return this.weaponGirlMake;
		}
	}

	protected override void OnClickUp()
	{
		base.SetIsLockClickableObj (true);
		base.OnClickUp ();
	}

	override protected void ActionDone()
	{
		if (_WeaponGirlMake != null) {
			_WeaponGirlMake.AddMaterial (CircleMemberDef.WEAPON_GIRL_INVEST.CHARA_DETAIL);
		}
		Prepare ();
		if (IsPointerIn ()) {
			OnPointerEnter ();
		}
	}
}
