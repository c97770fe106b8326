/*
 * A menu button with an icon image and a blink image as children. When enabled or disabled, it
 * tints its label and icon with the same default and disabled colors the base applies to the
 * button image, and it hides the blink image while disabled.
 */
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Quarotor.Common.GUI {
/// <summary>
/// ブリンクボタン.
/// </summary>
public class UGUIBlinkButton : UGUIMenuButton {

	/// <summary>
	/// ブリンク画像.
	/// </summary>
	private Image imgBlink;
	/// <summary>
	/// アイコン.
	/// </summary>
	private Image imgIcon;

	private Image ImgBlink {
		get {
			if (imgBlink==null) {
				// The child is looked up by name on first use and cached. If no child is named
				// "imgBlink", this lookup fails.
				imgBlink = transform.FindChild("imgBlink").GetComponent<Image>();
			}
			return imgBlink; 
		}
	}

	private Image ImgIcon {
		get {
			if (imgIcon==null) {
				imgIcon = transform.FindChild("imgIcon").GetComponent<Image>();
			}
			return imgIcon; 
		}
	}

	/// <summary>
	/// Update.
	/// </summary>
	protected override void Update()
	{
		base.Update ();
	}

	/// <summary>
	/// ボタンの有効無効.
	/// </summary>
	protected override void SetIsEnable ()
	{
		base.SetIsEnable ();
		Label.color = isEnable ? this.defaultColor : this.disableColor;
		ImgIcon.color = isEnable ? this.defaultColor : this.disableColor;
		// The blink image is shown only while the button is enabled.
		ImgBlink.enabled = isEnable;
	}
}
} // Quarotor.Common.GUI
