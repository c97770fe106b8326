/*
 * A yes/no popup with optional per-button callbacks and label text, plus a settable title and
 * message. Callers register callbacks with CallbacYesClick or CallbackNoClick and set text with
 * SetTitleMsg, in any order before a click. Start wires the buttons to OnClickYes and OnClickNo. A
 * click records the choice, runs the registered callback and then hides the popup. When the hide
 * animation finishes, the recorded choice is passed as an int to the popup's action callback.
 */
using Quarotor.Common;
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmPopup : BasePopup
{
    public delegate void ClickCallback();

    /// <summary>
    /// Set by the click handlers and read after the hide animation, so the result still reaches
    /// FinishHideAnimProcess after the button handler has returned.
    /// </summary>
    private CommonDef.PopupAction selectedAction;

	[SerializeField]
	private Text lblTitle = null;

	[SerializeField]
	private Text lblMessage = null;

	[SerializeField][Header("Button")]
	private UGUIMenuButton btnYes = null;
	[SerializeField]
	private UGUIMenuButton btnNo = null;

    private ClickCallback clickYesCallback = null;
    private ClickCallback clickNoCallback = null;

    /// <summary>
    /// はいのコールバック登録
    /// </summary>
    /// <param name="callback">設定するメソッド</param>
    /// <param name="btnStr">ボタンの文字</param>
    public void CallbacYesClick(ClickCallback callback = null, string btnStr = null)
    {
        // A null callback keeps any callback registered earlier instead of clearing it.
        if (callback != null)
        {
            clickYesCallback = callback;
        }
        // An empty or null btnStr keeps the label's current text.
        btnYes.Label.text = !string.IsNullOrEmpty(btnStr) ? btnStr : btnYes.Label.text;

    }

    /// <summary>
    /// いいえのコールバック登録
    /// </summary>
    public void CallbackNoClick(ClickCallback callback = null, string btnStr = null)
    {
        if (callback != null)
        {
            clickNoCallback = callback;
        }
        btnNo.Label.text = !string.IsNullOrEmpty(btnStr) ? btnStr : btnNo.Label.text;

    }

    void Start()
    {
        FindLockClick();

        InitBtns();
    }


    /// <summary>
    /// ConfirmのUIで使われるボタンを初期化
    /// </summary>
    private void InitBtns()
    {
        // The null checks let a prefab leave out either button.
        if (btnYes != null)
		{
            btnYes.onClick = OnClickYes;
		}
		if (btnNo != null)
		{
            btnNo.onClick  = OnClickNo;
		}
    }

    /// <summary>
    /// タイトルとメッセージの設定
    /// 指定がなければ元のボタン情報を使います
    /// </summary>
    /// <param name="strTitle">タイトル文字列</param>
    /// <param name="strMsg">表示文字列</param>
    public void SetTitleMsg(string strTitle = null, string strMsg = null)
    {
        lblTitle.text = !string.IsNullOrEmpty(strTitle) ? strTitle : lblTitle.text;
        lblMessage.text = !string.IsNullOrEmpty(strMsg) ? strMsg : lblMessage.text;
    }

    /// <summary>
	/// はいボタンを押したときに実行.
	/// </summary>
	/// <param name="sender">Sender.</param>
	private void OnClickYes(ClickableObj sender)
	{
        // The choice must be stored before Hide, because FinishHideAnimProcess reads it once the
        // animation ends.
        selectedAction = CommonDef.PopupAction.Yes;
        LockClick();

        //--- ButtonにRegisterした処理を実行させる
        if (clickYesCallback != null)
        {
            // The registered callback runs before the hide animation starts. The popup's action
            // callback runs only after that animation has ended.
            clickYesCallback();
        }

        Hide();
	}
	
	/// <summary>
	/// いいえボタンを押したときに実行.
	/// </summary>
	/// <param name="sender">Sender.</param>
	private void OnClickNo(ClickableObj sender)
	{
        selectedAction = CommonDef.PopupAction.No;
        LockClick();

        //--- ButtonにRegisterした処理を実行させる
        if (clickNoCallback != null)
        {
            clickNoCallback();
        }

        Hide();
    }
    protected override void FinishHideAnimProcess()
    {
        if (this.PopUpActCallBack != null)
        {
            // The enum is converted to int to match the shared popup callback signature.
            this.PopUpActCallBack((int)selectedAction);
        }
    }
}
