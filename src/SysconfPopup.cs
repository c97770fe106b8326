/*
 * A system settings popup that ties three volume sliders, a left-voice switch, an optional
 * marriage-effect switch, a close button and an ICD label to appData.savedata. Show activates the
 * object, locks the screen, runs GetComponentInsts and stores the callback. Slider changes write
 * straight into savedata and the sound manager. The switches and the close button ignore presses
 * while isLockScreen is set. Closing saves the data and hides the popup; at the end of the hide
 * animation, Action.Close is reported through PopUpActCallBack.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

/// <summary>
/// システム設定ポップアップ.
/// </summary>
public class SysconfPopup : BasePopup
{
	/// <summary>
	/// アクション.
	/// </summary>
	public enum Action
	{
		/// <summary>
		/// These values reach PopUpActCallBack cast to int: SwitchMariageEffect as 0 and Close as
		/// 1.
		/// </summary>
		None = -1,          //!< なし
		SwitchMariageEffect,//!< 結婚エフェクトスイッチ
		Close,             //!< 閉じるをおした
	}

	/// <summary>
	/// BGMボリューム用スライダー.
	/// </summary>
	Slider sliderBGM;
	
	/// <summary>
	/// SEボリューム用スライダー.
	/// </summary>
	Slider sliderSE;

	/// <summary>
	/// ボイスボリューム用スライダー.
	/// </summary>
	Slider sliderVoice;
	
	/// <summary>
	/// クローズボタン.
	/// </summary>
	UGUIMenuButton btnClose;

	/// <summary>
	/// 左側にボイスを流すかを切り替えるスイッチ.
	/// </summary>
	OnOffSwitchButton	btnLeftVoiceSwitch;

	/// <summary>
	/// 結婚エフェクトオン/オフボタン
	/// </summary>
	[SerializeField]
	OnOffSwitchButton	btnMariageEffSwitch;

	/// <summary>
	/// ICDラベル.
	/// </summary>
	Transform lblIcd;


	/// <summary>
	/// アクション.
	/// </summary>
	Action act = Action.None;

	/// <summary>
	/// コンポーネント実体を取得する.
	/// </summary>
	protected override void GetComponentInsts()
	{
		base.GetComponentInsts();

		// Every control below is looked up by child name under this panel; a missing name makes
		// FindChild return null, and the next call throws.
		Transform appPanel = transform.FindChild("imgPanelBack").FindChild("imgPanelFront");

		//!< BGMボリューム
		sliderBGM = appPanel.FindChild("sldBGM").GetComponent<Slider>();
		sliderBGM.value = appData.savedata.volumeBGM;
		sliderBGM.onValueChanged.AddListener((float value) => {
			// This null check covers only slider movement; the setup lines just above already read
			// appData directly.
			if (appData != null)
			{
				appData.savedata.volumeBGM = value;
				// The sound manager gets the value read back from savedata, so the stored volume
				// and the applied volume are the same.
				soundManager.SetBgmVolume(appData.savedata.volumeBGM);
			}
		});

		//!< SEボリューム
		sliderSE = appPanel.FindChild("sldSE").GetComponent<Slider>();
		sliderSE.value = appData.savedata.volumeSE;
		sliderSE.onValueChanged.AddListener((float value) => {
			if (appData != null)
			{
				appData.savedata.volumeSE = value;
				soundManager.SetSeVolume(appData.savedata.volumeSE);
			}
		});

		//!< ボイスボリューム
		sliderVoice = appPanel.FindChild("sldVoice").GetComponent<Slider>();
		sliderVoice.value = appData.savedata.volumeVoice;
		sliderVoice.onValueChanged.AddListener((float value) => {
			if (appData != null)
			{
				appData.savedata.volumeVoice = value;
				soundManager.SetVoiceVolume(appData.savedata.volumeVoice);
			}
		});
		
		// 閉じるボタンのコールバックを登録する.
		btnClose = appPanel.FindChild("btnClose").GetComponent<UGUIMenuButton>();
		btnClose.onClick = OnClickClose;
		
		// 左側音声プレイスイッチの初期状態をセットする.
		btnLeftVoiceSwitch = appPanel.FindChild("btnLeftVoiceSwitch").GetComponent<OnOffSwitchButton>();
		// The switch starts from the saved flag, and each press flips both the switch and savedata
		// together.
		btnLeftVoiceSwitch.IsOn = appData.savedata.isLeftVoicePlay;
		
		// 左側音声プレイスイッチの押下処理を設定する.
		btnLeftVoiceSwitch.onClick = OnClickLeftVoiceSwitch;

		// 結婚エフェクト再生のスイッチ.
		if (btnMariageEffSwitch != null)
		{
			// This switch is an optional serialized field; when it is unassigned, the
			// marriage-effect setting is neither shown nor wired.
			btnMariageEffSwitch.IsOn = appData.savedata.isMariageHomeEff;
			btnMariageEffSwitch.onClick = OnClickMariageEffSwitch;
		}

		// ICD.
		lblIcd = appPanel.FindChild("lblIcd");
		// The label is hidden when the saved code is null or empty; otherwise it shows "Code:"
		// followed by the code.
		if (string.IsNullOrEmpty(appData.savedata.icd))
		{
			lblIcd.gameObject.SetActive(false);
		}
		else if (lblIcd != null)
		{
			lblIcd.GetComponent<Text>().text = "Code:" + appData.savedata.icd;
		}

		// Setup ends locked, and the handlers below return early while isLockScreen stays true.
		isLockScreen = true;
	}
	
	/// <summary>
	/// 左側ボイス再生の押下時処理.
	/// </summary>
	/// <param name="sender">Sender.</param>
	void OnClickLeftVoiceSwitch(ClickableObj sender = null)
	{
		var btn = sender as UGUIMenuButton;
		btn.Prepare();

		// Prepare has already run on the sender, so even a locked press runs it; only the state
		// change is skipped.
		if (isLockScreen)
		{
			return;
		}

		btnLeftVoiceSwitch.IsOn = !btnLeftVoiceSwitch.IsOn;
		// This changes savedata in memory only; appData.Save runs when the popup is closed.
		appData.savedata.isLeftVoicePlay = btnLeftVoiceSwitch.IsOn;
	}

	/// <summary>
	/// 結婚エフェクトオン/オフクリック時のコールバック.
	/// </summary>
	/// <param name="sender">Sender.</param>
	void OnClickMariageEffSwitch(ClickableObj sender = null)
	{
		var btn = sender as UGUIMenuButton;
		btn.Prepare();
		
		if (isLockScreen)
		{
			return;
		}
		
		btnMariageEffSwitch.IsOn = !btnMariageEffSwitch.IsOn;
		appData.savedata.isMariageHomeEff = btnMariageEffSwitch.IsOn;

		// Unlike the left-voice switch, this one notifies the owner right away with 0 and leaves
		// the popup open.
		if (PopUpActCallBack != null)
		{
			PopUpActCallBack((int)Action.SwitchMariageEffect);
		}
	}

	/// <summary>
	/// 閉じるボタンを押下時の処理.
	/// </summary>
	/// <param name="sender">このメソッドを呼出したインスタンス.</param>
	void OnClickClose(ClickableObj sender = null)
	{
		// 効果音を鳴らす.
		var btn = sender as UGUIMenuButton;
		btn.Prepare();

		if (isLockScreen)
		{
			// ロック中はここで終了.
			return;
		}

		// Locking before Save and Hide makes a second close press return early, so saving and the
		// Close report happen once per close.
		isLockScreen = true;

		// セーブデータを保存する
		appData.Save();
		
		act = Action.Close;
		Hide();
	}

	/// <summary>
	/// ポップアップを隠すアニメーションの終了時に呼ばれる.
	/// </summary>
	public override void FinishHideAnimation()
	{
		// Only Close produces a report; while act is still None, the end of a hide animation does
		// nothing.
		switch (act)
		{
		case Action.Close:			// ポップアップを閉じる.
			PopUpActCallBack((int)act);
			break;
		}
	}
	
	/// <summary>
	/// クレジットポップアップの終了時に戻るコールバック.
	/// </summary>
	public void CreditPopupCloseCallBack(int act)
	{
		// Reopens with the stored callback and isReload set, so coming back from the credit popup
		// sends no view event.
		Show(this.PopUpActCallBack, true);
	}

	/// <summary>
	/// ポップアップを表示するためのメソッド.
	/// </summary>
	/// <param name="callBack">終了時コールバック.</param>
	/// <param name="isReload">再表示の場合は画面表示イベントを送信しない.</param>
	public void Show(PopupActCallBack callBack, bool isReload) {
		if (!isReload)
		{
            UAEventSender.SendViewCallEvent(this.GetType().FullName);
		}
		Show(callBack);
	}

	/// <summary>
	/// ポップアップを表示するためのメソッド.
	/// </summary>
	/// <param name="callBack">終了時コールバック.</param>
	override public void Show(PopupActCallBack callBack)
	{
		isLockScreen = true;
		gameObject.SetActive(true);
		// GetComponentInsts runs on every Show, reloading all the controls from savedata each time
		// the popup opens.
		GetComponentInsts();
		PopUpActCallBack = callBack;
	}
}
