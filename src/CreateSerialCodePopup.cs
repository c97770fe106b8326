using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

/// <summary>
/// シリアルコード入力ポップアップ. The player types a code and presses the send button
/// (SerialCodeInput); the titles of the rewards it gives are shown, and a wrong code gets the
/// server's error popup. The close button hides it, and the callback gets 0 when the hide
/// animation ends.
/// </summary>
public class CreateSerialCodePopup : BasePopup
{
	#region Member
	private InputField inputCode;
	private Text lblResult;
	private UGUIMenuButton btnSend;
	private UGUIMenuButton btnClose;
	#endregion // Member

	#region Method
	protected override void GetComponentInsts()
	{
		base.GetComponentInsts();
		Transform panelBack = transform.FindChild("imgPanelBack");
		inputCode = panelBack.FindChild("inputCode").GetComponent<InputField>();
		lblResult = panelBack.FindChild("lblResult").GetComponent<Text>();
		btnSend = panelBack.FindChild("btnSend").GetComponent<UGUIMenuButton>();
		btnClose = panelBack.FindChild("btnClose").GetComponent<UGUIMenuButton>();
		lblResult.text = string.Empty;
	}

	private void Update()
	{
		if (isLockScreen)
		{
			return;
		}
		if (btnSend.ClickAction())
		{
			btnSend.Prepare();
			if (!string.IsNullOrEmpty(inputCode.text))
			{
				StartCoroutine(RequestSerialCode());
			}
		}
		else if (btnClose.ClickAction())
		{
			isLockScreen = true;
			Hide();
		}
	}

	private IEnumerator RequestSerialCode()
	{
		isLockScreen = true;
		SerialCodeInputRes param = new SerialCodeInputRes();
		param.ser = inputCode.text;
		netManager.PostRequest<SerialCodeInputRes>(WWWDef.APIType.SerialCodeInput, param);
		while (netManager.WWWState == WWWDef.WWWState.Connecting)
		{
			yield return null;
		}
		if (netManager.Result == WWWDef.Result.Success)
		{
			SerialCodeFinishRes res = JsonUtil.Deserialize<SerialCodeFinishRes>(netManager.GetReponsJSON());
			List<string> titles = new List<string>();
			if (res.rewards != null)
			{
				foreach (SerialCodeFinishStruct reward in res.rewards)
				{
					titles.Add(reward.title);
				}
			}
			lblResult.text = string.Join("\n", titles.ToArray());
		}
		isLockScreen = false;
	}

	public override void FinishHideAnimation()
	{
		if (PopUpActCallBack != null)
		{
			PopUpActCallBack(0);
		}
		gameObject.SetActive(false);
	}
	#endregion // Method
}
