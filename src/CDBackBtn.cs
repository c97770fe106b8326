/*
 * Runs a back button for the character dictionary screen. It finds the CharaDictionaryView on
 * MainCamera at Start, swaps its sprite according to IsOn, and on a completed press calls
 * DoBackView unless the button is on.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class CDBackBtn : SpriteMenuButton
{
	protected GameObject env;
	private CharaDictionaryView main;

	[SerializeField]
	private Sprite onSprite;
	[SerializeField]
	private Sprite offSprite;

	private bool isOn;

	protected override void Awake()
	{
		base.Awake();

		// Puts the label's renderer on the "UI" sorting layer.
		Label.GetComponent<Renderer>().sortingLayerName = "UI";
	}

	protected override void Start()
	{
		base.Start();

		env = GameObject.Find("MainCamera");
		if (env != null)
		{
			main = env.GetComponent<CharaDictionaryView>();
		}
	}

	public bool IsOn
	{
		get
		{
			return isOn;
		}

		set
		{
			isOn = value;
			if (isOn)
			{
				ButtonImage.sprite = onSprite;

				// While on, the overlay's alpha is set to 0. Switching off does not restore it.
				var color = OverlaySprite.color;
				color.a = 0f;
				OverlaySprite.color = color;
			}
			else
			{
				ButtonImage.sprite = offSprite;
			}
		}
	}

	protected override void ActionDone()
	{
		// A press while on does nothing at all.
		if (isOn)
		{
			return;
		}

		if (main != null)
		{
			main.DoBackView();
		}

		Prepare();

		OnPointerEnter();
	}
}
