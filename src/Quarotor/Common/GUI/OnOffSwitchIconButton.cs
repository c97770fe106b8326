/*
 * A menu button whose icon image, the child imgIcon, swaps between two sprites as IsOn flips on
 * each accepted click. SetIsEnable tints the icon with the enabled or disabled color.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quarotor.Common.GUI
{
	public class OnOffSwitchIconButton : UGUIMenuButton
	{
		[SerializeField]
		private Sprite iconOnSprite;
		[SerializeField]
		private Sprite iconOffSprite;

		private Image imgIcon;

		private bool isOn;
		public bool IsOn {
			get { return isOn; }
			set {
				isOn = value;
				if (isOn)
				{
					ImageIcon.sprite = iconOnSprite;
				}else {
					ImageIcon.sprite = iconOffSprite;
				}
			}
		}

		private Image ImageIcon
		{
			get
			{
				if (imgIcon == null)
				{
					imgIcon = transform.FindChild("imgIcon").GetComponent<Image>();
				}
				return imgIcon;
			}
		}

		/// <summary>
		/// 実際にClickActionが発動した際の処理
		/// </summary>
		/// <returns>
		/// 押したらtrueで，何かしら押せない状況だとfalse
		/// </returns>
		public override bool ClickAction()
		{
			if (base.ClickAction())
			{
				// Uses the property so the icon sprite changes. IsUsed is cleared after each
				// accepted toggle.
				IsOn = !isOn;
				IsUsed = false;
				return true;
			}
			else { return false; }
		}

		override protected void SetIsEnable()
		{
			base.SetIsEnable();

			ImageIcon.color = isEnable ? defaultColor : disableColor;
		}
	}
}
