/*
 * Drives a SpriteRenderer-based menu button from ClickableObj pointer events, using an overlay
 * sprite named "imgOverlay" and a TextMesh named "label" for its visuals. Hovering pulses the
 * overlay in FixedUpdate, and pressing shows the overlay at full strength. Releasing marks the
 * button used, plays a sound and starts a timed blink in Update. When the blink ends, a button
 * that owns a click handler calls ActionDone and the handler itself. Otherwise the click is
 * reported through a later ClickAction poll. Prepare resets all of this state, and the IsEnable
 * and IsUsed setters call Prepare first if Start has not run yet.
 */
namespace Quarotor.Common.GUI {
using UnityEngine;
using Quarotor.Common.Audio;

public class SpriteMenuButton : ClickableObj {
	
	public delegate void OnClickEvent(ClickableObj sender);
	
	private OnClickEvent delegateClick;
	public OnClickEvent onClick {
		get
		{
			return delegateClick;
		}
		set {
			delegateClick = value;
			// Assigning any non-null handler makes the button finish clicks itself in Update.
			// Setting the handler to null afterwards does not clear processingEventSelf.
			if(value != null) {
				processingEventSelf = true;
			}
		}
	}

	[SerializeField]
	protected Color disableColor = Color.gray;
	protected Color defaultColor = Color.white;

	[SerializeField]
	protected GenAudioRes.SEClips actPlaySound;

	private SpriteRenderer buttonSprite;
	public SpriteRenderer ButtonImage {
		get
		{
			if(buttonSprite == null) {
				buttonSprite = GetComponent<SpriteRenderer>();
				// defaultColor is captured from the renderer on first access, and IsEnable
				// restores it when the button is re-enabled.
				defaultColor = buttonSprite.color;
			}
			return buttonSprite;
		}
	}

	private SpriteRenderer overlaySp;
	public SpriteRenderer OverlaySprite {
		get {
			if(overlaySp == null) {
				overlaySp = transform.FindChild("imgOverlay").GetComponent<SpriteRenderer>();
				// overlaySp is already assigned at this point, so this inner OverlaySprite access
				// returns it without recursing. The overlay's authored alpha becomes overlayAlpha,
				// the peak used for press, focus and blink highlights.
				overlayColor = OverlaySprite.color;
				overlayAlpha = overlayColor.a;
			}
			return overlaySp;
		}
	}
	protected float overlayAlpha;
	protected Color overlayColor;

	private TextMesh lblMenu;
	public TextMesh Label {
		get {
			if(lblMenu == null) {
				lblMenu = transform.FindChild("label").GetComponent<TextMesh>();
			}
			return lblMenu;
		}
	}

	private string Text {
		get {
			return Label.text;
		}
		set {
			Label.text = value;
		}
	}

	protected bool isEnable { get; set; }
	public bool IsEnable
	{
		get { return isEnable; }
		set {
			//イネーブル値を反映する前に状態を初期化する
			if(!isPrepared){
				Prepare();
			}
			isEnable = value;
			this.isFocuce = false;
			this.isSelect = false;
			// Changing enablement also drops focus and select, so a disabled button never keeps a
			// highlight state.
			this.ButtonImage.color = isEnable ? this.defaultColor : this.disableColor;
		}
	}

	public bool isFocuce { get; set; }

	public bool isSelect { get; set; }

	public bool isBlink { get; set; }

	[SerializeField]
	protected float focusBlinkRate = 3f;

	/// <summary>
	/// Once OnClickUp sets this, pointer handlers and ClickAction ignore the button until Prepare
	/// runs or IsUsed is set back to false.
	/// </summary>
	private bool isUsed = false;
	public bool IsUsed {
		get { return this.isUsed; }
		set {
			if(!isPrepared) {
				Prepare();
			}
			isUsed = value;
		}
	}

	protected int frameClock = 0;

	protected bool isPrepared = false;

	[SerializeField]
	protected float blinkTime = 0.3f;

	[SerializeField]
	protected float blinkInterval = 0.02f;

	protected float blinkLeftTime;

	protected float nextBlinkTime;

	protected bool isBlinkOn;

	protected float starttime;
	
	protected override void Awake()
	{
		base.Awake ();
		isUseUGUI = false;
		// Draw order within the button is image, then overlay one order above it, then label two
		// orders above it.
		this.Label.GetComponent<Renderer>().sortingOrder = ButtonImage.sortingOrder + 2;
		this.OverlaySprite.sortingOrder = ButtonImage.sortingOrder + 1;
	}

	protected override void Start() {
		base.Start ();
		if(!this.isPrepared) {
			isUseUGUI = false;
			Prepare();
		}
	}

	/// <summary>
	/// Hides the overlay but keeps overlayAlpha, so later highlights still reach the authored
	/// strength.
	/// </summary>
	public virtual void Prepare() {
		this.isEnable = true;
		this.overlayColor = this.OverlaySprite.color;
		this.overlayColor.a = 0;
		this.OverlaySprite.color = overlayColor;
		this.frameClock = 0;
		this.blinkLeftTime = 0;
		this.isUsed = false;
		this.isBlinkOn = false;
		this.isPrepared = true;
	}

	protected override void Update () {
		base.Update ();

		if(isBlink && blinkLeftTime > 0) {
			blinkLeftTime -= Time.deltaTime;
			// With the defaults blinkTime 0.3 and blinkInterval 0.02, the first toggle happens
			// once 0.28 s remain, and each later toggle happens 0.02 s after that. At most one
			// toggle happens per frame, because the threshold only drops by one interval each
			// time.
			if(blinkLeftTime < this.nextBlinkTime) {
				this.overlayColor.a = this.isBlinkOn ? this.overlayAlpha : 0;
				this.OverlaySprite.color = this.overlayColor;
				isBlinkOn = !isBlinkOn;
				nextBlinkTime -= blinkInterval;
			}
			if(blinkLeftTime <= 0) {
				blinkLeftTime = 0;
				overlayColor.a = 0;
				OverlaySprite.color = overlayColor;
				// Without a self-owned handler, isBlink stays true here. A later ClickAction poll
				// then sees the finished blink, clears isBlink and reports the click.
				if(processingEventSelf) {
					isBlink = false;
					ActionDone();
					if(delegateClick != null) {
						delegateClick(this);
					}
				}
			}
		}
	}

	protected override void FixedUpdate() {
		if(this.isFocuce && !this.isSelect ) {
			frameClock ++;
			if(frameClock >= 360) frameClock = 0;
			// The pulse repeats every 360 / focusBlinkRate steps, which is 120 steps at rate 3.
			// For example, frameClock 30 gives 30 * 3 = 90 degrees, so |sin| is 1 and the overlay
			// reaches full overlayAlpha. frameClock 60 gives 180 degrees and an alpha of 0.
			float alpha = Mathf.Abs( Mathf.Sin( Mathf.Deg2Rad *( frameClock % (360/focusBlinkRate) * focusBlinkRate))*overlayAlpha );
			overlayColor.a = alpha;
			OverlaySprite.color = overlayColor;
		}
	}

	/// <summary>
	/// This is the polled click path. It returns true only when a blink it started has finished, or
	/// immediately when blinkTime is not positive. Holding the press only toggles the isSelect
	/// highlight.
	/// </summary>
	protected virtual bool ClickAction()
	{
		if(isUsed || !isEnable) {
			return false;
		}

		if(isBlink) {
			if(blinkLeftTime <= 0)
			{
				isBlink = false;
				return true;
			}
			return false;
		}

		if(ActionClickUp()) {
			isFocuce = false;
			isSelect = false;
			ChangeColorWithState();
			isBlink = true;
			blinkLeftTime = blinkTime;
			nextBlinkTime = blinkTime - blinkInterval;
			SoundManager.Instance.PlaySE(this.actPlaySound);
			if(blinkLeftTime <= 0) {
				return true;
			}
			return false;
		}
		else if(!isSelect && ActionClickOn()) {
			isSelect = true;
			ChangeColorWithState();
			return false;
		}
		else if(isSelect && !ActionClickOn()) {
			isSelect = false;
			ChangeColorWithState();
			return false;
		}

		return false;
	}

	protected virtual void ChangeColorWithState() {
		if(!isEnable) {
			return;
		}
		if(isSelect) {
			overlayColor.a = overlayAlpha;
			OverlaySprite.color = overlayColor;
			return;
		}

		if(isFocuce) {
			this.frameClock = 0;
		}

		if(!isFocuce) {
			overlayColor.a = 0;
			OverlaySprite.color = overlayColor;
		}
	}

	/// <summary>
	/// Locks or unlocks every active ClickableObj in the scene, including this button.
	/// </summary>
	protected void SetIsLockClickableObj(bool isLock) {

		ClickableObj[] objs = GameObject.FindObjectsOfType<ClickableObj>();

		foreach(ClickableObj clickable in objs) {
			clickable.SetLock(isLock);
		}
	}

	protected override void OnClickDown() {
		if(isBlink || isUsed) {
			return;
		}
		overlayColor.a = overlayAlpha;
		OverlaySprite.color = overlayColor;
	}

	protected override void OnClicking() {
		if(isBlink || isUsed) {
			return;
		}
		overlayColor.a = overlayAlpha;
		OverlaySprite.color = overlayColor;
	}

	/// <summary>
	/// Release starts the same blink as the polled path but also marks the button used, which
	/// blocks repeat presses. Completion of the click happens in Update.
	/// </summary>
	protected override void OnClickUp() {
		if(isBlink || isUsed) {
			return;
		}

		isUsed = true;
		this.isFocuce = false;
		overlayColor.a = 0;
		isBlink = true;
		blinkLeftTime = blinkTime;
		nextBlinkTime = this.blinkTime - this.blinkInterval;
		SoundManager.Instance.PlaySE(this.actPlaySound);
	}

	protected override void OnPointerEnter() {
		if(isBlink || isUsed) {
			return;
		}
		// Resetting frameClock starts the hover pulse at zero alpha.
		this.frameClock = 0;
		isFocuce = true;
	}

	protected override void OnPointerExit() {
		if(isBlink || isUsed) {
			return;
		}
		isFocuce = false;
		this.overlayColor.a = 0;
		OverlaySprite.color = overlayColor;
	}
}
}
