/*
 * A message popup whose close button locks further clicks and hides it. Once the hide animation
 * ends, selectedAction is reported through PopUpActCallBack; it stays 0 (Cancel) unless a subclass
 * changes it.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class DonePopup : BasePopup
{
	#region 変数

	[SerializeField]
	protected UGUIMenuButton btnClose;

	[SerializeField]
	protected Text lblMessage;

	protected enum Action
	{
		Cancel,
		Buy,
	}

	protected int selectedAction = 0;

	#endregion

	protected virtual void Start()
	{
		FindLockClick();

		if (btnClose != null)
		{
			btnClose.onClick = OnClickClose;
		}
	}

	protected virtual void OnClickClose(ClickableObj sender)
	{
		LockClick();
		Hide();
	}

	public virtual void SetMsg(string msg)
	{
		if (lblMessage != null)
		{
			lblMessage.text = msg;
		}
	}

	protected override void FinishHideAnimProcess()
	{
		PopUpActCallBack(selectedAction);
	}
}
