/*
 * A menu button that switches between an on state and an off state each time a click is accepted.
 * Setting IsOn swaps the sprite on ButtonImage and OverlaySprite and shows only the matching
 * label. SetIsEnable tints both labels with the enabled or disabled color.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quarotor.Common.GUI
{
	public class OnOffSwitchButton : UGUIMenuButton
	{
		[SerializeField]
		private Sprite onSprite;
		[SerializeField]
		private Sprite offSprite;

		private Text lblOn;
		private Text lblOff;

		/// <summary>
		/// Writing this field alone leaves the sprites and labels unchanged; go through IsOn.
		/// </summary>
		private bool isOn;
		public bool IsOn {
			get { return isOn; }
			set {
				isOn = value;
				if (isOn)
				{
					ButtonImage.sprite = onSprite;
					OverlaySprite.sprite = onSprite;
				}else {
					ButtonImage.sprite = offSprite;
					OverlaySprite.sprite = offSprite;
				}
				LabelOn.gameObject.SetActive(isOn);
				LabelOff.gameObject.SetActive(!isOn);
			}
		}

		private Text LabelOn
		{
			get
			{
				if (lblOn == null)
				{
					lblOn = transform.FindChild("lblOn").GetComponent<Text>();
				}
				return lblOn;
			}
		}

		private Text LabelOff
		{
			get
			{
				if (lblOff == null)
				{
					lblOff = transform.FindChild("lblOff").GetComponent<Text>();
				}
				return lblOff;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			// This is set after base.Awake has run.
			isUseUGUI = true;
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
				// Goes through the property so the sprites and labels follow the new state. IsUsed
				// is then cleared after each accepted click.
				IsOn = !isOn;
				IsUsed = false;
				return true;
			}
			else { return false; }
		}

		override protected void SetIsEnable()
		{
			base.SetIsEnable();
			// Both labels are tinted, including the hidden one, so the colour is already right
			// when the state flips.
			if(isEnable)
			{
				LabelOn.color = defaultColor;
				LabelOff.color = defaultColor;
			}else
			{
				LabelOn.color = disableColor;
				LabelOff.color = disableColor;
			}
		}
	}
}
