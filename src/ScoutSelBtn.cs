/*
 * A sprite button that swaps between an on sprite and an off sprite through IsOn; the on state
 * also makes the overlay transparent. Start looks up SallyUnitSel on the object named
 * "SallyUnitSelect". A click locks the clickable objects on release, and ActionDone unlocks them
 * and calls Prepare without changing IsOn.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class ScoutSelBtn : SpriteMenuButton {

	protected GameObject env;		//ユニット選択画面Envオブジェクト
	private SallyUnitSel sallyUnitSel;	//出撃情報選択画面View

	[SerializeField] private Sprite onSprite;
	[SerializeField] private Sprite offSprite;
	public int type;

	private bool isOn;

	protected override void Awake() {
		base.Awake();
		Label.GetComponent<Renderer>().sortingLayerName = "UI";
	}

	protected override void Start() {
		base.Start();
		env = GameObject.Find("SallyUnitSelect");
		if (env != null) {
			sallyUnitSel = env.GetComponent<SallyUnitSel>();
		}
	}

	public bool IsOn {
		get {
			return isOn;
		}
		set {
			isOn = value;
			if (isOn) {
				ButtonImage.sprite = onSprite;
				var color = OverlaySprite.color;
				color.a = 0f;
				OverlaySprite.color = color;
			}
			else {
				ButtonImage.sprite = offSprite;
			}
		}
	}

	protected override void OnClickUp() {
		SetIsLockClickableObj(true);
		base.OnClickUp();
	}

	protected override void ActionDone() {
		if (sallyUnitSel != null) {
		}
		SetIsLockClickableObj(false);
		Prepare();
	}
}
