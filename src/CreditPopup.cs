using Quarotor.Common.GUI;

/// <summary>
/// クレジットポップアップ. HomeSubMenusPanel makes it once and shows it again each time. The
/// close button hides it; with isReactSoon (shown from the Others menu) the callback gets 0 at
/// once, otherwise when the hide animation ends.
/// </summary>
public class CreditPopup : BasePopup
{
	#region Member
	private UGUIMenuButton btnClose;
	private bool isReactBeforeClose;
	#endregion // Member

	#region Method
	public void Show(PopupActCallBack callBack, bool isReactSoon)
	{
		isReactBeforeClose = isReactSoon;
		Show(callBack);
	}

	protected override void GetComponentInsts()
	{
		base.GetComponentInsts();
		btnClose = transform.FindChild("imgPanelBack/btnClose").GetComponent<UGUIMenuButton>();
		btnClose.Prepare();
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
			if (isReactBeforeClose)
			{
				React();
			}
			Hide();
		}
	}

	public override void FinishHideAnimation()
	{
		React();
		gameObject.SetActive(false);
	}

	private void React()
	{
		PopupActCallBack callBack = PopUpActCallBack;
		PopUpActCallBack = null;
		if (callBack != null)
		{
			callBack(0);
		}
	}
	#endregion // Method
}
