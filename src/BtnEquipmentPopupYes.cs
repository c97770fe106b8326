/*
 * A Yes button for the equipment-change confirmation popup. Start fetches the confirm sound from
 * the scene's UnitOrganizationSoundManager. ClickAction is polled by its owner and runs a focus,
 * press, blink and confirm cycle. A press plays the sound and starts a blink, and the later call
 * that sees the blink time run out reports the confirmation.
 */
using Quarotor.Common.GUI;
using UnityEngine;
using Quarotor.Common.Audio;
using Quarotor.Foundation;

/// 装備変更の確認ポップアップ[Yes]ボタン.
public class BtnEquipmentPopupYes : Quarotor.Common.GUI.UGUIMenuButton
{
    private AudioClip clickSE; //!< 決定時のSE

	//! 初期化
	protected override void Awake()
	{
		base.Awake();
	}

	//! はじめの1フレームで呼ばれる処理
	protected override void Start()
	{
		// This requires a GameObject with exactly this name to exist in the scene before Start
		// runs.
		var sm = UnityEngine.GameObject.Find("UnitOrganizationSoundManager").gameObject.GetComponent<UnitOrganizationSoundManager>(); 
        clickSE = sm.SEClips[SoundDef.SEType.SE_DETERMINATION];//3
        
		base.Start ();
    }
	
	//! 更新
	protected override void Update()
	{
		base.Update();

	}
	
	
	//! 決定されたときに行うアクション
	protected override void ActionDone()
	{
	}
		
	
	
	//! アクションボタンが押された時の処理
	/*!
     * \return 真:決定されたときの処理、偽:未決定
	 */
	public override bool ClickAction()
	{

		// A used or disabled button ignores all input and never confirms.
		if (IsUsed == true || isEnable == false) {

			return false;

		} else if (isBlink) {
	
			// While blinking, confirmation waits for blinkLeftTime to fall to zero or below;
			// isBlink is cleared so that true is returned on one call only.
			if (blinkLeftTime <= 0.0f) {
						
				isBlink = false;
				return  true;

			} else {

				return false;
			
			}

		} else if (ActionClickUp ()) {
						    		
			this.isFocuce = false;
			isSelect = false;
			ChangeColorWithState ();
						
			isBlink = true;
						
            blinkLeftTime = blinkTime;
            // For example, a blinkTime of 0.5 and a blinkInterval of 0.1 schedule the first toggle
            // at 0.4.
            nextBlinkTime = blinkTime - blinkInterval;

            // SE再生
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(clickSE); 

            // A blinkTime of zero or less confirms on the press itself, without a blink.
            if (blinkLeftTime <= 0.0f) {
						
				return true;

			} else {
                
                return false;
			}		
			
		} else if (!this.isSelect && ActionClickOn ())  {
						
			this.isSelect = true;
			ChangeColorWithState ();
						
			return false;
		
		} else if (this.isSelect && !ActionClickOn ()) {

			isSelect = false;
			ChangeColorWithState ();
						
			return false;
		} else {
			return false;
		}
	}
}
