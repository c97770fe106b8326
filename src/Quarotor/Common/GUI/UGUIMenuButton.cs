using Quarotor.Common.Audio;
using Quarotor.Foundation;
using UnityEngine;
using UnityEngine.UI;

namespace Quarotor.Common.GUI {
/// <summary>
/// メニューボタン.
/// </summary>
public class UGUIMenuButton : ClickableObj {
	/// <summary>
	/// 押下時処理.
	/// __note: 独自屈折
	/// </summary>
	/// <param name="sender">Sender.</param>
	public delegate void OnClickEvent(ClickableObj sender);

	// ---- public -----
	/// <summary>
	/// 　押下時SE.
	/// </summary>
	[SerializeField] protected GenAudioRes.SEClips actPlaySound;

	/// <summary>
	/// 　ボタンImege部分.
	/// 　@note:ButtonWithBlink.csより移植
	/// </summary>
	[SerializeField] protected  Image buttonSprite;

	/// <summary>
	/// 　オーバーレイImage部分.
	/// 　@note:ButtonWithBlink.csより移植
	/// </summary>
	[SerializeField] protected  Image overlaySp;

	/// <summary>
	/// メニュー用テキスト欄.
	/// 　@note 独自拡張
	/// </summary>
	[SerializeField] protected  Text lblMenu;

	/// <summary>
	/// 無効時カラー.
	/// 　@note 独自拡張
	/// </summary>
	[SerializeField] protected Color disableColor = Color.gray;

	/// <summary>
	/// デフォルトカラー.
	/// 　@note 独自拡張
	/// </summary>
	protected Color defaultColor = Color.white;

	/// <summary>
	/// フォーカス時オーバーレイ点滅レート.
	/// 　@note:ButtonWithBlink.csより移植
	/// </summary>
	[SerializeField] protected float focusBlinkRate = 3f;
	
	/// <summary>
	/// オーバーレイ点滅時間.
	/// @note ButtonWithBlink.csより移植
	/// </summary>
	[SerializeField] protected float blinkTime = 0.3f;
	/// <summary>
	/// オーバーレイ点滅間隔.
	/// 　@note:ButtonWithBlink.csより移植
	/// </summary>
	[SerializeField] protected  float blinkInterval = 0.02f;
	
	// ---- protected -----
	/// <summary>
	/// オーバラインαレート.
	/// 　@note:ButtonWithBlink.csより移植
	/// </summary>
	protected float overlayAlpha;
	/// <summary>
	/// オーバーレイカラー.
	/// 　@note:ButtonWithBlink.csより移植
	/// </summary>
	protected Color overlayColor;

	/// <summary>
	/// ボタンの有効フラグ.
	/// 　@note:ButtonWithBlink.csより移植
	/// </summary>
	protected bool isEnable = false;

	/// <summary>
	/// ボタンが押された後か？を判定するフラグ.
	/// 　@note:ButtonWithBlink.csより移植
	/// </summary>
	protected bool isUsed = false;
	
	/// <summary>
	/// ボタンのFrame毎フォーカス度合い制御
	/// @note ButtonWithBlink.csより移植
	/// </summary>
	protected int frameClock = 0;
	
	/// <summary>
	/// オーバーレイが点滅中か？を判定するフラグ.
	/// @note ButtonWithBlink.csより移植
	/// </summary>
	protected bool isPrepared = false;

	/// <summary>
	/// オーバレイが点滅剃る判断をするための制御フラグ.
	/// 　@note:ButtonWithBlink.csより移植
	/// </summary>
	protected float blinkLeftTime = 0f;
	
	/// <summary>
	/// オーバーレイ点滅切り替え時間.
	/// @note ButtonWithBlink.csより移植
	/// </summary>
	protected float nextBlinkTime = 0f;
	
	/// <summary>
	/// オーバーレイが点滅中か？を判定するON/OFFフラグ.
	/// @note ButtonWithBlink.csより移植
	/// </summary>
	protected bool isBlinkOn = false;

	/// <summary>
	/// ボタン押下されてからの時間.
	/// @note:ButtonWithBlink.csより移植
	/// </summary>
	protected float startTime;

	// ---- private -----
	/// <summary>
	/// Gets the button image.
	/// ボタンImege部分.
	/// </summary>
	/// <returns>The button image.</returns>
	public Image ButtonImage {
		get {
			if (buttonSprite == null) {
				buttonSprite = GetComponent<Image> ();
				// defaultColor comes from the Image only when it is fetched here; a buttonSprite
				// set in the Inspector leaves defaultColor white.
				defaultColor = buttonSprite.color;
			}
			return buttonSprite; }
	}

	/// <summary>
	/// Gets the overlay sprite.
	/// オーバーレイImage部分.
	/// </summary>
	/// <returns>The overlay sprite.</returns>
	public Image OverlaySprite {
		get {
			if (overlaySp == null) {
				// OverlaySprite is called from inside its own getter, but overlaySp is already set
				// by then, so there is no recursion. This also records the overlay's starting
				// alpha as the full blink brightness.
				overlaySp = transform.FindChild ("imgOverlay").GetComponent<Image> ();
				overlayColor = OverlaySprite.color;
				overlayAlpha = overlayColor.a;
			}
			return overlaySp; }
	}

	/// <summary>
	/// Gets the label.
	/// ラベル.
	/// </summary>
	/// <returns>The label.</returns>
	public Text Label {
		get {
			if (lblMenu == null) {
				lblMenu = transform.FindChild ("label").GetComponent<Text> ();
			}
			return lblMenu; }
	}

	/// <summary>
	/// ラベル文字列.
	/// </summary>
	/// <value>The text.</value>
	public string Text {
		get {
			return Label.text;
		}
		set {
			Label.text = value;
		}
	}

	/// <summary>
	/// SetIsEnable.
	/// ボタンの有効化
	/// </summary>
	/// <value>true:有効 false:無効.
	/// </value>
	public bool IsEnable {
		get { return isEnable;}
		set {
			// Prepare runs first because it sets isEnable to true and isUsed to false; running it
			// afterwards would overwrite the value set here.
			if(!isPrepared) {
				Prepare();
			}
			isEnable = value;
			SetIsEnable();
		}

	}

	/// <summary>
	/// ボタンのフォーカス状態.
	/// ボタンのフォーカス状態.
	/// true フォーカス.
	/// false フォーカスなし.
	/// </summary>
	public bool isFocuce {
		get;
		set;
	}

	/// <summary>
	/// ボタンの選択状態.
	/// true 選択中.
	/// false 選択なし.
	/// </summary>
	public bool isSelect {
		get;
		set;
	}

	/// <summary>
	/// ボタンの押下中状態.
	/// true 押下中.
	/// false 未押下.
	/// </summary>
	public bool isBlink {
		get;
		set;
	}

	/// <summary>
	/// Sets a value indicating whether this instance is used.
	/// 決定アニメーションが終わった際に、Trueになる
	/// </summary>
	/// <value><c>true</c> if this instance is used; otherwise, <c>false</c>.</value>
	public bool IsUsed {
		get {
			return isUsed;
		}
		set {
			// Same order as IsEnable: Prepare would reset isUsed, so it must run before the
			// assignment.
			if (!isPrepared) {
				Prepare ();
			}
			isUsed = value;
		}
	}

	/// <summary>
	/// 押下時処理を実行するデリゲート.
	/// </summary>
	/// <value>The on click.</value>
	private OnClickEvent delegateClick = null;

	public OnClickEvent onClick {
		get {
			return delegateClick; 
		}
		set {
			delegateClick = value;
			if (value != null) {
				// A click handler makes FinishBlink reset the state and call the handler itself.
				processingEventSelf = true; 
			}
		}
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake() {
		base.Awake ();
		isUseUGUI = true;
		if (overlaySp != null) {
			overlayColor = overlaySp.color;
			overlayAlpha = overlayColor.a;
		}
	}
	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start() {
		base.Start ();
		if (!isPrepared) {
			isUseUGUI = true;
			Prepare ();
		}
	}

	/// <summary>
	/// ボタンの有効が入った場合の処理.
	/// ・レイアウトの透過など.
	/// </summary>
	public virtual void Prepare () {
		// Hides the overlay and clears all blink and focus counters, so a pressed button can be
		// used again, as the update popup does after opening the store.
		isEnable = true;
		overlayColor = OverlaySprite.color;
		overlayColor.a = 0f;
		OverlaySprite.color = overlayColor;
		frameClock = 0;
		blinkLeftTime = 0f;
		isUsed = false;
		isBlinkOn = false;
		isPrepared = true;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	protected override void Update() {
		// 機能が無効状態であれば、Updateを何もさせない
		if (!isEnable && delegateClick!=null) {return;}

		base.Update ();
		
		if (isBlink && blinkLeftTime > 0) {
			blinkLeftTime -= Time.deltaTime;
			// nextBlinkTime drops by blinkInterval at each toggle. The defaults of 0.3s and 0.02s
			// give about 15 switches, and at most one per frame.
			if(blinkLeftTime < nextBlinkTime) {
				overlayColor.a = (isBlinkOn ? overlayAlpha : 0f);
				OverlaySprite.color = overlayColor;
				isBlinkOn = !isBlinkOn;
				nextBlinkTime -= blinkInterval;
			}
			if( blinkLeftTime <= 0) {
				FinishBlink();
			}
		}
	}
	
	/// <summary>
	/// 主な点滅終了処理
	/// </summary>
	private void FinishBlink() {
		// Clearing the shared blinking button lets other buttons be clicked again.
		blinkAnyButton = null;
		blinkLeftTime = 0;
		overlayColor.a = 0f;
		OverlaySprite.color = overlayColor;
		
		if (processingEventSelf) {
			isBlink = false;
			isFocuce = false;
			isSelect = false;
			if (delegateClick != null) {
				delegateClick(this);
			}
			// The click handler runs before ActionDone.
			ActionDone();
		}
	}

	/// <summary>
	/// Fixeds the update.
	/// </summary>
	protected override void FixedUpdate() {
		if (isFocuce && !isSelect) {
			frameClock++;
			// frameClock wraps at 360 so the product below stays inside one sine period. With a
			// rate of 3, (clock % 120) * 3 spans 0 to 357 degrees, so the glow pulses 3 times per
			// 360 fixed steps.
			if (frameClock >= 360) {frameClock = 0;}
			float alpha = Mathf.Abs(Mathf.Sin(Mathf.Deg2Rad * 
				(frameClock % (360f / focusBlinkRate) * focusBlinkRate)) * overlayAlpha);
			overlayColor.a = alpha;
			OverlaySprite.color = overlayColor;
		}
	}
	
	/// <summary>
	/// クリック時処理（クリックした時のみ呼び出す）
	/// </summary>
	/// <returns>ボタン押下での決定時はTrueを返す.</returns>
	public virtual bool ClickAction() {
		//--非選択状態,無効状態の場合には処理を返す.
		if (isUsed || !isEnable) {return false;}
		
		//--押下後の処理(選択決定中).
		if (isBlink) {
			// With a blink running, the press counts as final only once blinkLeftTime is used up;
			// until then the call returns false.
			if (blinkLeftTime<=0) {
				isBlink = false;
				return true;
			}
			return false;
		}

		//--押下された場合.
		if (ActionClickUp()) {
			// 押された際に非フォーカスと非選択状態にしておく
			isFocuce = false;
			isSelect = false;
			ChangeColorWithState();

			//-- オーバーレイ点滅状態に移行
			isBlink = true;
			blinkLeftTime = blinkTime;
			nextBlinkTime = blinkTime - blinkInterval;
			
			//--- 決定時の効果音の再生
			SoundManager.Instance.PlaySE(actPlaySound);
			
			// A blinkTime of zero or less makes the press final at once, with no blink.
			if (blinkLeftTime <= 0) {
				isBlink = false;
				return true; }
			return false;
		}
		
		//--未選択時にカーソルを合われた場合.
		//--選択時処理（押下はされていないが指定中）
		if (!isSelect && ActionClickOn()) {
			isSelect=true;
			ChangeColorWithState();
			return false;
		}

		//--選択時にカーソルを離れた場合.
		//--非選択時処理（指定してない）
		if (isSelect && !ActionClickOn()) {
			// Leaving the button while selected drops the selection so the overlay clears.
			isSelect=false;
			ChangeColorWithState();
			return false;
		}

		//--その他の場合
		return false;
	}

	/// <summary>
	/// カーソルに合わせた場合と外した場合に色を変える処理.
	/// </summary>
	protected virtual void ChangeColorWithState () {
		if(! isEnable) {return;} //--無効時は効かない.
		//-- 選択時
		if (isSelect) {
			// A selected button shows the overlay at full brightness and skips the focus pulse.
			overlayColor.a = overlayAlpha;
			OverlaySprite.color = overlayColor;
			return;
		}
		//-- フォーカス時
		else {
			if (isFocuce) {
				// Restarting the clock starts the focus pulse again from dark.
				frameClock=0; 
			}
		}
		//-- どちらでもない場合（選択を解除した際）
		if (!isFocuce) {
			overlayColor.a = 0f;
			OverlaySprite.color = overlayColor;
		}
	}
	
	/// <summary>
	/// ボタンの有効無効.
	/// @note true：有効/false：無効
	/// </summary>
	protected virtual void SetIsEnable() {
		isFocuce = false;
		isSelect = false;
		ButtonImage.color = isEnable ? defaultColor : disableColor;
	}
	
	/// <summary>
	/// 全ての触るボタンを無効にする処理.
	/// </summary>
	/// <param name="isLock">If set to <c>true</c> is lock.</param>
	protected void SetIsLockClickableObj(bool isLock) {
		// Locks or unlocks every ClickableObj in the scene, not only this button's.
		ClickableObj[] targets = GameObject.FindObjectsOfType<ClickableObj> ();
		foreach (ClickableObj t in targets) {
			t.SetLock (isLock);
		}
	}

	/// <summary>
	/// ボタンが押下可能な状態か判定.
	/// </summary>
	/// <returns><c>true</c>, if clickable was ised, <c>false</c> otherwise.</returns>
	protected bool IsClickable() {
		// While any button is still blinking from a press, no button accepts input, so only one
		// press is handled at a time.
		if (blinkAnyButton != null && blinkAnyButton.isBlink) {return false;}
		if (isBlink || isUsed || !isEnable) {return false;}
		return true;
	}
	
	protected override void OnClickDown() {
		if (!IsClickable ()) {return;}
		overlayColor.a = overlayAlpha;
		OverlaySprite.color = overlayColor;
	}
	
	protected override void OnClicking() {
		if (!IsClickable ()) {return;}
		overlayColor.a = overlayAlpha;
		OverlaySprite.color = overlayColor;
	}

	/// <summary>
	/// クリック決定時処理.
	/// </summary>
	protected override void OnClickUp() {
		if (!IsClickable ()) {return;}
		blinkAnyButton = this;
		// isUsed blocks further presses until Prepare or IsUsed resets it.
		isUsed = true;
		isFocuce = false;
		// Only the alpha is cleared here; the Update blink loop pushes it to the sprite.
		overlayColor.a = 0;
		
		isBlink = true;
		blinkLeftTime = blinkTime;
		nextBlinkTime = blinkTime - blinkInterval;
		
		//--- 決定時の効果音の再生
		SoundManager.Instance.PlaySE(actPlaySound);
		
		// A zero blinkTime finishes straight away, so the handler runs in the same frame.
		if (blinkLeftTime <= 0) {
			FinishBlink();
		}
	}

	/// <summary>
	/// マウスオン時、フォーカス状態に変化.
	/// </summary>
	protected override void OnPointerEnter() {
		if (!IsClickable ()) {return;}

		frameClock = 0;
		isFocuce = true;
	}

	/// <summary>
	/// マウスオフ時、非フォーカス状態に変化.
	/// </summary>
	protected override void OnPointerExit() {
		// Leaving during a blink or after use keeps the overlay as it is.
		if (isBlink || isUsed) {return;}

		isFocuce = false;
		overlayColor.a = 0;
		OverlaySprite.color = overlayColor;
	}

	/// <summary>
	/// 押したのがボタンかどうか判定するフラグ.
	/// ButtonWithBlinkで利用
	/// </summary>
	public static UGUIMenuButton blinkAnyButton = null;
}
} // Quarotor.Common.GUI
