using Quarotor.Common.GUI;

/// <summary>
/// イベント結果表示モーダル (opened from the event main's result button). Its close button
/// hides it, which reports it to the close callback; the event main destroys it.
/// </summary>
public class HMPopupEventResult : BaseModal
{
	#region Member
	private UGUIMenuButton btnClose;
	#endregion // Member

	#region Method
	protected override void Awake()
	{
		base.Awake();
		btnClose = CashTransform.FindChild("imgPanelBack/btnClose").GetComponent<UGUIMenuButton>();
		btnClose.onClick = OnClickClose;
	}

	private void OnClickClose(ClickableObj sender)
	{
		btnClose.Prepare();
		Hide();
	}
	#endregion // Method
}
