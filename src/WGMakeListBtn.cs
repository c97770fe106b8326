using UnityEngine;

/// <summary>
/// Button that sends the list action to WeaponGirlMake, with -1 as the row.
/// </summary>
public class WGMakeListBtn : Quarotor.Common.GUI.UGUIMenuButton {

	/// <summary>
	/// 武器娘ガチャ表示メインクラス取得
	/// </summary>
	private WeaponGirlMake weaponGirlMake;
	private WeaponGirlMake _WeaponGirlMake { get { return weaponGirlMake ?? (weaponGirlMake = GameObject.Find ("WeaponGirlMakeDisp").GetComponent<WeaponGirlMake> ());}}
	
	protected override void OnClickUp () {		
		SetIsLockClickableObj(true);
		base.OnClickUp();
	}

	protected override void ActionDone () {
		//　武器娘Makeメイン処理への通知
		if(_WeaponGirlMake != null) {
			_WeaponGirlMake.ActionSelBtn(CircleMemberDef.WEAPON_GIRL_LINEUP.LIST, -1);
		}
		base.Prepare ();
		// Restore the hover look only if the pointer is still over the button.
		if(IsPointerIn()) {
			base.OnPointerEnter();
		}
	}
}
