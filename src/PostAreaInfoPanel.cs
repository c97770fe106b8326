/*
 * Shows a popup that types out a character's name, pauses briefly, types out the character's
 * speech, then fades in a decide button and waits for a click. When the show animation finishes,
 * FinishShowAnimation starts the name, and Update then steps through ViewStep one frame at a time.
 * A click on the button or a call to Hide plays the hide animation with Yes or No recorded.
 * FinishHideAnimation then passes that choice to the callback as an int and destroys the panel.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Foundation;

public class PostAreaInfo {
	public int charaID { get; set; }
	public string prefectureName { get; set; }
	public string resourceID { get; set; }
    public string characterName { get; set; }
    public string characterSpeak { get; set; }
}

public class PostAreaInfoPanel : BasePopup
{
	public enum Action {
		No,
		Yes,		
	}

	private enum ViewStep {
		None,
		ShowName,
		InterLudeNameToSpeek,
		ShowSpeek,
		FadeMenu,
		WaitInput,
	}
	private PostAreaInfo areaInfo;

	UGUIMenuButton btnDecide;
	AutoMessage namePanel;
	AutoMessage descPanel;

	ViewStep viewStep;

	Action act;

	float waitTimeCount;
	[SerializeField]
	float interludeNameToSpeek = 0.1f;

	float showUIFadeTimeCount;
	[SerializeField]
	float showUIFadeTime = 0.3f;

	/// <summary>
	/// areaInfo is assigned after the base Show call, so it must be set before the show animation
	/// ends, because FinishShowAnimation reads characterName from it.
	/// </summary>
	public void Show(PopupActCallBack callBack, PostAreaInfo info){
		Show(callBack);
        this.areaInfo = info;
    }

    /// <summary>
    /// Init and show view.
    /// </summary>
    public override void Show(PopupActCallBack callBack)
    {
        isLockScreen = true;
        gameObject.SetActive(true);
        GetComponentInsts();
        this.PopUpActCallBack = callBack;
    }

	public override void FinishShowAnimation(){
		base.FinishShowAnimation();
		viewStep = ViewStep.ShowName;
		namePanel.ShowMessage(areaInfo.characterName);
	}

	protected override void GetComponentInsts(){
		base.GetComponentInsts();
		Transform fadePanel = transform.FindChild("imgPanelBack");
		// The three widgets are found by name under imgPanelBack, so the prefab's child names must
		// match these strings.
		btnDecide = fadePanel.FindChild("btnDecide").GetComponent<UGUIMenuButton>();

		namePanel = fadePanel.FindChild("namePanel").GetComponent<AutoMessage>();
		descPanel = fadePanel.FindChild("descPanel").GetComponent<AutoMessage>();
		SetUIAlpha(0.0f);
	}

	private void Update(){
		// Nothing advances while isLockScreen is true, and Show sets it.
		if(isLockScreen) {
			return;
		}
        switch (viewStep) {
		case ViewStep.None:
			break;
		case ViewStep.ShowName:
			namePanel.UpdateMessage();
			if(namePanel.ShowStep == AutoMessage.MessageStep.EndOfLine) {
				waitTimeCount = interludeNameToSpeek;
				viewStep = ViewStep.InterLudeNameToSpeek;
			}
			break;
		case ViewStep.InterLudeNameToSpeek:
			// The speech starts once the timer reaches zero. A zero interlude value starts it
			// on the first frame of this step.
			if(waitTimeCount >= 0.0f) {
				waitTimeCount -= Time.deltaTime;
				if(waitTimeCount <= 0.0f) {
					waitTimeCount = 0.0f;
					descPanel.ShowMessage(areaInfo.characterSpeak);
					viewStep = ViewStep.ShowSpeek;
				}
				return;
			}
			break;
		case ViewStep.ShowSpeek:
			descPanel.UpdateMessage();
			if(descPanel.ShowStep == AutoMessage.MessageStep.EndOfLine) {
				showUIFadeTimeCount = 0.0f;
				viewStep = ViewStep.FadeMenu;
			}
			break;
		case ViewStep.FadeMenu:
			// With the default 0.3 s fade at 0.1 s per frame, alpha rises about a third each
			// frame. Once the count passes 0.3 it is clamped, so the last alpha set is exactly 1.0
			// and the step moves to WaitInput.
			showUIFadeTimeCount += Time.deltaTime;
			if(showUIFadeTimeCount > showUIFadeTime) {
				showUIFadeTimeCount = showUIFadeTime;
				viewStep = ViewStep.WaitInput;
			}
			SetUIAlpha(showUIFadeTimeCount / showUIFadeTime);
			break;
		case ViewStep.WaitInput:
			if(btnDecide.ClickAction()) {
				act = Action.Yes;
				viewAnimator.Play("HidePanel");
				soundManager.StopVoice();
			}
            break;
        }
    }
    public override void Hide(){
		// A close that does not come from the decide button reports Action.No.
		act = Action.No;
		viewAnimator.Play("HidePanel");
        soundManager.StopVoice();
    }

	public override void FinishHideAnimation(){
		// The callback receives No as 0 and Yes as 1. The panel object is destroyed even when no
		// callback is set.
		if(PopUpActCallBack != null) {
			this.PopUpActCallBack((int)act);
		}
		Destroy(this.gameObject);
    }

	private void SetUIAlpha(float alpha) {
		// Only the button's image and label fade; the name and speech panels keep their own
		// display.
		btnDecide.ButtonImage.SetAlpha(alpha);
		btnDecide.Label.SetAlpha(alpha);
 	}
}
