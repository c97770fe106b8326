/*
 * Button for one row of the make lineup; on release it tells WeaponGirlMake to run the fast action
 * for its lineNum.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button that sends its row number to WeaponGirlMake as the fast-make action.
/// </summary>
public class WGMakeFastBtn : Quarotor.Common.GUI.UGUIMenuButton {

	public int lineNum { get; set; }
	
	/// <summary>
	/// 武器娘ガチャ表示メインクラス取得
	/// </summary>
	private WeaponGirlMake weaponGirlMake;
	private WeaponGirlMake _WeaponGirlMake { get { return weaponGirlMake ?? (weaponGirlMake = GameObject.Find ("WeaponGirlMakeDisp").GetComponent<WeaponGirlMake> ());}}

	/// <summary>
	/// Set only when a press starts while the button is usable, so OnClickUp acts only on presses
	/// that began here.
	/// </summary>
	bool isClickDown = false;


	protected override void OnClickDown () {
		if( isBlink || isUsed || ! isEnable || isClickDown ) return;
		overlayColor.a = overlayAlpha;
		OverlaySprite.color = overlayColor;
		isClickDown = true;
	}
	
	protected override void OnClicking () {
		if( isBlink || isUsed || ! isEnable || ! isClickDown) return;
		overlayColor.a = overlayAlpha;
		OverlaySprite.color = overlayColor;
	}
	
	protected override void OnClickUp () {
		if ( ! isClickDown ) return;
		isClickDown = false;
		// Locks clicks while the click runs; ActionDone unlocks them after notifying
		// WeaponGirlMake, then prepares the button again and restores the hover state.
		SetIsLockClickableObj(true);
		base.OnClickUp();
	}

	protected override void ActionDone () {
		//　武器娘Makeメイン処理への通知
		if(_WeaponGirlMake != null) {
			_WeaponGirlMake.ActionSelBtn(CircleMemberDef.WEAPON_GIRL_LINEUP.FAST, lineNum);
		}
		SetIsLockClickableObj(false);
		base.Prepare ();
		base.OnPointerEnter();
	}
}
