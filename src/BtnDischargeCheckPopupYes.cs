/*
 * A menu button for the yes choice of a popup: releasing a press plays a click sound and starts a
 * blink, and ClickAction reports true once the blink time has run out. Start takes the sound clip
 * from a scene sound manager before the base setup runs. Nothing in this class counts
 * blinkLeftTime down, so ClickAction has to be polled every frame to see the end of the blink.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Audio;

/// <summary>
/// 出撃制限チェックポップアップYESボタン
/// </summary>
public class BtnDischargeCheckPopupYes : UGUIMenuButton
{

	/*********************/
	/* クリック時再生SE   */
	/*********************/
	AudioClip clickSE;	



	/// <summary>
	/// このコンポネントが属するゲームオブジェクトの Awake です。
	/// </summary>
	/// <remarks>
	/// このメソッドはコンポネントのインスタンスの状態が更新された直後に処理されます。
	/// </remarks>
	protected override void Awake() {
		base.Awake();
	}

	/// <summary>
	/// このコンポネントが属するゲームオブジェクトの Start です。
	/// </summary>
	/// <remarks>
	/// このメソッドは更新前に処理されます。
	/// </remarks>
	protected override void Start() {
		
		// GameObject.Find returns null when no active object has that name, so the scene must
		// contain it before Start runs; index 2 needs SEClips to hold at least three clips.
		var unitOrganizationSoundManager = GameObject.Find("UnitOrganizationSoundManager").gameObject.GetComponent<UnitOrganizationSoundManager>();
		clickSE = unitOrganizationSoundManager.SEClips[2];		
		
		
		
		
		base.Start();
	}

	/// <summary>
	/// このコンポネントが属するゲームオブジェクトの Update です。
	/// </summary>
	/// <remarks>
	/// このメソッドは毎フレーム更新で処理されます。
	/// </remarks>
	protected override void Update() {
		base.Update();
	}

	/// <summary>
	/// 何かしらのアクションが実行された時の処理（クリックorタップ）
	/// </summary>
	protected override void ActionDone() {

	}
	public override bool ClickAction() {
		// A used or disabled button never reports a click.
		if (IsUsed || !isEnable) {
			return false;
		}

		// While blinking, the click is reported once, on the first poll where the remaining time
		// is zero or less, and isBlink is cleared so it is not reported again.
		if (isBlink) {
			if (blinkLeftTime <= 0.0f) {
				isBlink = false;
				return true;
			}
			return false;
		}

		if (ActionClickUp()) {
			isFocuce   = false;
			isSelect   = false;
			ChangeColorWithState();

			// nextBlinkTime starts one interval below the full time; for example, blinkTime 0.6
			// and blinkInterval 0.1 give 0.5.
			isBlink = true;
			blinkLeftTime = blinkTime;
			nextBlinkTime = blinkTime - blinkInterval;
					
			
			// キー音再生
			SoundManager.Instance.PlaySE(clickSE);			
					
					
			// Only a blinkTime of zero or less makes the click count in the same frame as the
			// release.
			if (blinkLeftTime <= 0.0f) {
				return true;
			}
			return false;
		}
		else if (!isSelect && ActionClickOn()) {
			isSelect = true;
			ChangeColorWithState();
			return false;
		}
		else if (isSelect && !ActionClickOn()) {
			isSelect = false;
			ChangeColorWithState();
			return false;
		}

		return false;

	
	}


}
