using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

/// <summary>
/// 引継ぎコード発行ポップアップ. The player types a password and presses the issue button: the
/// server (TakeoverStart) keeps the password and answers the takeover code, which is shown. The
/// close button hides it, and the callback gets 0 when the hide animation ends; the caller
/// destroys it.
/// </summary>
public class CreateTakeoverCodePopup : BasePopup
{
	#region Member
	private InputField inputPassword;
	private Text lblCode;
	private UGUIMenuButton btnIssue;
	private UGUIMenuButton btnClose;
	#endregion // Member

	#region Method
	protected override void GetComponentInsts()
	{
		base.GetComponentInsts();
		Transform panelBack = transform.FindChild("imgPanelBack");
		inputPassword = panelBack.FindChild("inputPassword").GetComponent<InputField>();
		lblCode = panelBack.FindChild("lblCode").GetComponent<Text>();
		btnIssue = panelBack.FindChild("btnIssue").GetComponent<UGUIMenuButton>();
		btnClose = panelBack.FindChild("btnClose").GetComponent<UGUIMenuButton>();
		lblCode.text = string.Empty;
	}

	private void Update()
	{
		if (isLockScreen)
		{
			return;
		}
		if (btnIssue.ClickAction())
		{
			btnIssue.Prepare();
			if (!string.IsNullOrEmpty(inputPassword.text))
			{
				StartCoroutine(RequestTakeoverCode());
			}
		}
		else if (btnClose.ClickAction())
		{
			isLockScreen = true;
			Hide();
		}
	}

	private IEnumerator RequestTakeoverCode()
	{
		isLockScreen = true;
		TakeoverStart param = new TakeoverStart();
		param.pwd = inputPassword.text;
		netManager.PostRequest<TakeoverStart>(WWWDef.APIType.TakeoverStart, param);
		while (netManager.WWWState == WWWDef.WWWState.Connecting)
		{
			yield return null;
		}
		if (netManager.Result == WWWDef.Result.Success)
		{
			lblCode.text = JsonUtil.Deserialize<TakeoverStartRes>(netManager.GetReponsJSON()).hcd;
		}
		isLockScreen = false;
	}

	public override void FinishHideAnimation()
	{
		if (PopUpActCallBack != null)
		{
			PopUpActCallBack(0);
		}
	}
	#endregion // Method
}
