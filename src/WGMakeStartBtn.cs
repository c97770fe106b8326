/*
 * A start button for one make line: it shows its overlay highlight only for a press it registered,
 * and on completion asks the WeaponGirlMake component on the "WeaponGirlMakeDisp" object to start
 * the line numbered lineNum.
 */
using Quarotor.Common.GUI;
using UnityEngine;

public class WGMakeStartBtn: UGUIMenuButton {
    private WeaponGirlMake weaponGirlMake;
    private WeaponGirlMake _WeaponGirlMake
    {
        // Looked up by object name on first use, then cached.
        get { return weaponGirlMake ?? (weaponGirlMake = GameObject.Find("WeaponGirlMakeDisp").GetComponent<WeaponGirlMake>()); }
    }
    private bool isClickDown;
    public int lineNum { get; set; }

	protected override void OnClickDown() {
        if (isBlink || isUsed || !isEnable || isClickDown) return;
		overlayColor.a = overlayAlpha;
		OverlaySprite.color = overlayColor;
        // Pairs the press with the release, so OnClickUp passes to the base handling only after a
        // registered press.
        isClickDown = true;
	}

	protected override void  OnClicking() {
        if (isBlink || isUsed || !isEnable || !isClickDown) return;

		overlayColor.a = overlayAlpha;
		OverlaySprite.color = overlayColor;
	}

    protected override void OnClickUp() {
        // A release without a matching registered press is ignored.
        if (!isClickDown) return;
        isClickDown = false;
        base.OnClickUp();
    }

	protected override void  ActionDone() {
        if (_WeaponGirlMake != null)
        {
            _WeaponGirlMake.ActionSelBtn((int)WeaponGirlMakeMode.Start, lineNum);
        }

        // Resets the button and reapplies the hover state after the action.
        Prepare();
		OnPointerEnter();
	}
}
