using UnityEngine;
using Quarotor.Common.GUI;

/// <summary>
/// 引継ぎ操作説明ポップアップ: the explanation with a close button. The callback gets 0 when
/// the hide animation ends; the caller destroys it.
/// </summary>
public class TakeoverPopup : BasePopup
{
	#region Member
	private UGUIMenuButton btnClose;
	#endregion // Member

	#region Method
	protected override void GetComponentInsts()
	{
		base.GetComponentInsts();
		btnClose = transform.FindChild("imgPanelBack").FindChild("btnClose").GetComponent<UGUIMenuButton>();
	}

	private void Update()
	{
		if (isLockScreen)
		{
			return;
		}
		if (btnClose.ClickAction())
		{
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
