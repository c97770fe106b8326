/*
 * A toggle button for requesting support. IsOn swaps the button sprite. A click locks the
 * clickable objects on release. ActionDone then flips IsOn, switches the on/off labels and the
 * overlay sprite, and passes the new state to SallyUnitSel, which stores it in the view. Finally
 * it unlocks input and calls Prepare. If SallyUnitSel was not found, a click only unlocks input
 * and calls Prepare.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class SupportRequestBtn : SpriteMenuButton {

	protected GameObject env;		//ユニット選択画面Envオブジェクト
	private SallyUnitSel sallyUnitSel;	//ユニット選択画面View

	[SerializeField] private Sprite onSprite;
	[SerializeField] private Sprite offSprite;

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
			IsOn = !isOn;
			if (IsOn) {
				transform.FindChild("str_off").gameObject.SetActive(false);
				transform.FindChild("str_on").gameObject.SetActive(true);

				transform.FindChild("imgOverlay").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Images/CombatView/hide_panel/battle_hidebutton_auto_on");
			}
			else {
				transform.FindChild("str_off").gameObject.SetActive(true);
				transform.FindChild("str_on").gameObject.SetActive(false);

				transform.FindChild("imgOverlay").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Images/CombatView/hide_panel/battle_hidebutton_auto_off");
			}
			sallyUnitSel.ActionIsSuppotRequest(IsOn);
		}
		SetIsLockClickableObj(false);
		Prepare();

		// If the pointer is still over the button after Prepare, the hover state is entered again.
		if (IsPointerIn()) {
			OnPointerEnter();
		}
	}

	/// <summary>
	/// Changes only the labels and the overlay sprite. The isOn field and the button sprite stay as
	/// they were, and nothing is reported to SallyUnitSel.
	/// </summary>
	public void ForceSetOn() {
		transform.FindChild("str_off").gameObject.SetActive(false);
		transform.FindChild("str_on").gameObject.SetActive(true);

		transform.FindChild("imgOverlay").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Images/CombatView/hide_panel/battle_hidebutton_auto_on");
	}
}
