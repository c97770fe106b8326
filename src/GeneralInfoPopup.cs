using System;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// 汎用お知らせポップアップ: a title, a message and one decide button. The decide button hides
/// it, and the callback gets 0 when the hide animation ends; the caller destroys it.
/// </summary>
public class GeneralInfoPopup : BasePopup
{
	#region Definition
	/// <summary>
	/// 表示オプション (combined with |).
	/// </summary>
	[Flags]
	public enum ShowOption
	{
		Default = 0,
		/// <summary>ボタンなし: nothing the player does closes it.</summary>
		NoAct = 1,
		/// <summary>閉じない: the decide button reports to the callback and the popup stays.</summary>
		NotClose = 2,
	}
	#endregion // Definition

	#region Member
	private Text lblTitle;
	private Text lblMessage;
	private UGUIMenuButton btnDecide;
	private ShowOption showOption = ShowOption.Default;
	#endregion // Member

	#region Property
	private Transform PanelBack
	{
		get
		{
			return transform.FindChild("imgPanelBack");
		}
	}

	public Text LabelTitle
	{
		get
		{
			if (lblTitle == null)
			{
				lblTitle = PanelBack.FindChild("lblTitle").GetComponent<Text>();
			}
			return lblTitle;
		}
	}

	public Text LabelMessage
	{
		get
		{
			if (lblMessage == null)
			{
				lblMessage = PanelBack.FindChild("lblMessage").GetComponent<Text>();
			}
			return lblMessage;
		}
	}

	public UGUIMenuButton ButtonDecide
	{
		get
		{
			if (btnDecide == null)
			{
				btnDecide = PanelBack.FindChild("btnDecide").GetComponent<UGUIMenuButton>();
			}
			return btnDecide;
		}
	}
	#endregion // Property

	#region Method
	public void SetTitleAndMessage(string title, string message)
	{
		LabelTitle.text = title;
		LabelMessage.text = message;
	}

	public override void Show(PopupActCallBack callBack)
	{
		Show(callBack, ShowOption.Default);
	}

	public void Show(PopupActCallBack callBack, ShowOption option)
	{
		base.Show(callBack);
		showOption = option;
		ButtonDecide.gameObject.SetActive((option & ShowOption.NoAct) == 0);
	}

	private void Update()
	{
		if (isLockScreen || (showOption & ShowOption.NoAct) != 0)
		{
			return;
		}
		if (ButtonDecide.ClickAction())
		{
			if ((showOption & ShowOption.NotClose) != 0)
			{
				if (PopUpActCallBack != null)
				{
					PopUpActCallBack(0);
				}
				return;
			}
			isLockScreen = true;
			Hide();
		}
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
