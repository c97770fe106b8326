/*
 * Tells the user that a purchase is over the spending limit and shows when the limit resets and
 * how much is left. Init binds the close button and fills both labels. Closing plays the out
 * animation, and FinishAnim reports 0 to PopUpActCallBack when a callback is set.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using System;

public class PopupCheckVMBuyLimit : BasePopup {
	[SerializeField]
	private Text lblMessage;
	[SerializeField]
	private Text lblRemainMoney;
	/// <summary>
	/// The btn close.
	/// </summary>
	[SerializeField]
	private UGUIMenuButton btnClose;

	private const string MessageFormat = 
		"上限金額を上回っているため、ご購入いただけません。\n\n" + 
		"購入限度額以下の商品をご購入いただくか、<color=red>\n{0}以降</color>にご購入下さい。";
	private const string LimitPaymentFormat = "<color=red>購入限度額:{0}円</color>";

	/// <summary>
	/// Binds the click event.
	/// </summary>
	private void BindClickEvent()
	{
		if(btnClose != null) {
			btnClose.onClick = OnClickCloseButton;
		}
	}

	public void Init(VMOwnRes own){
		BindClickEvent();

		var resetDate = DateTime.Parse(own.limit.reset);
		lblMessage.text = string.Format(MessageFormat,resetDate.ToString("yyyy年 M月"));
		// The amount left is limit minus now: a limit of 5000 with 3200 used shows 1800.
		lblRemainMoney.text = string.Format(LimitPaymentFormat, (own.limit.limit - own.limit.now).ToString());
	}

	private void OnClickCloseButton(ClickableObj clickObj){
		GetComponent<Animator>().Play("SHPConfirmPopup@Out");
	}

	public void FinishAnim()
	{
		if(PopUpActCallBack != null) {
			PopUpActCallBack(0);
		}
	}
}
