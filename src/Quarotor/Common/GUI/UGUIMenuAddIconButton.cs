/*
 * A menu button with a child icon image. The icon is looked up lazily by name and tinted with the
 * button's default or disabled color whenever the enabled state changes.
 */
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Quarotor.Common.GUI {
/// <summary>
/// アイコン付きメニューボタン.
/// </summary>
public class UGUIMenuAddIconButton : UGUIMenuButton {

	/// <summary>
	/// アイコン画像.
	/// </summary>
	private Image imgIcon;

	public Image IconImage {
		get {
			if (imgIcon == null) {
				imgIcon = transform.FindChild ("imgIcon").GetComponent<Image> ();
			}
			return imgIcon;
		}
	}

	protected override void SetIsEnable() {
		base.SetIsEnable ();
		// defaultColor comes from the base class, which reads it from the button image on first
		// access.
		this.IconImage.color = isEnable ? defaultColor : disableColor;
	}
}
} // Quarotor.Common.GUI
