using Quarotor.Common;
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

public class GeneralConfirmPopup : BasePopup
{
	public enum Action
	{
		No,
		Yes
	}
		
	private GeneralConfirmPopup.Action action = GeneralConfirmPopup.Action.No;
	/// <summary>
	/// UIポップアップのキャプション.
	/// </summary>
	private Text lblCaption;

	/// <summary>
	/// UIポップアップのメッセージ.
	/// </summary>
	private Text lblMsg;

	/// <summary>
	/// 「はい」ボタン.
	/// </summary>
	private UGUIMenuButton btnYes;

	/// <summary>
	/// 「いいえ」ボタン.
	/// </summary>
	private UGUIMenuButton btnNo;

	/// @brief Gets the UI label caption.
	/// <value>The UI label caption.</value>
	private Text LabelCaption {
		get {
			if (lblCaption == null) {
				// Children are found by the fixed path imgPanelBack/lblCaption; the prefab
				// hierarchy has to match it.
				lblCaption = base.transform.FindChild ("imgPanelBack").FindChild ("lblCaption").GetComponent<Text> ();
			}
			return lblCaption;
		}
	}

	/// @brief Gets the UI label message.
	/// <value>The UI label message.</value>
	private Text LabelMessage {
		get {
			if (lblMsg == null) {
				lblMsg = base.transform.FindChild ("imgPanelBack").FindChild ("lblMsg").GetComponent<Text> ();
			}
			return lblMsg;
		}
	}

	/// @brief 表示処理.
	/// @param title タイトル.
	/// @param message 説明文.
	/// @param callBack クリック後に実行する処理.
	public void Show (string title, string message, BasePopup.PopupActCallBack callBack)
	{
		this.LabelCaption.text = title;
		this.LabelMessage.text = message;
		// The labels are filled before Show, and Show is what activates the object.
		Show (callBack);
	}

    public override void Show(BasePopup.PopupActCallBack callBack)
    {
        // Input starts locked, and Update does nothing until something clears isLockScreen.
        isLockScreen = true;
        gameObject.SetActive(true);
        GetComponentInsts();
        PopUpActCallBack = callBack;
    }

	protected override void GetComponentInsts () 
	{
        base.GetComponentInsts();

		btnYes = base.transform.FindChild ("imgPanelBack").FindChild ("btnYes").GetComponent<UGUIMenuButton>();
		btnNo = base.transform.FindChild ("imgPanelBack").FindChild ("btnNo").GetComponent<UGUIMenuButton>();
	}

	private void Update () 
	{
		if (this.isLockScreen == true) 
		{
			return;
		}

		if (btnYes.ClickAction()) 
		{
			// Relocking right after a press makes only one of the two buttons trigger.
			this.isLockScreen = true;
			action = GeneralConfirmPopup.Action.Yes;
			ActPopup (action);
			// Throws if no callback was given to Show, because this call has no null check.
			PopUpActCallBack((int)action);
		}
		
		if (btnNo.ClickAction()) 
		{
			this.isLockScreen = true;
			action = GeneralConfirmPopup.Action.No;
			ActPopup (action);
			PopUpActCallBack((int)action);
		}
	}
	
	/// @brief ポップアップで操作を終了したとき.
	/// @param act 結果.
	protected virtual void ActPopup (GeneralConfirmPopup.Action act) 
	{}

    /// @brief  非表示アニメーション終了時に行う処理.
    /// @note   親のメソッドを上書きして追加処理を行う.
    public override void FinishHideAnimation() 
    {
        base.FinishHideAnimation();
        gameObject.SetActive(false);
    }
}
