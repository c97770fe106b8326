/*
 * A terms-of-service popup with Agree, Disagree and View buttons. Each button hides the popup and
 * records a ConfirmAction. When the hide animation ends, that action is passed to the callback as
 * an int. The View button also opens a web view popup; when it closes, this popup is shown again
 * with the same callback.
 */
using UnityEngine;
using Quarotor.Adv;
using Quarotor.Common.GUI;

public class ConfirmTermsOfServicePopup : BasePopup
{
	public enum ConfirmAction
	{
		None,
		Agree,
		ShowTermsOfService,
	}
	/// <summary>
	/// The value that FinishHideAnimation sends. By enum order, None is 0, Agree is 1 and
	/// ShowTermsOfService is 2.
	/// </summary>
	ConfirmAction confirmAction;

	[SerializeField]
	UGUIMenuButton btnAgree;
	[SerializeField]
	UGUIMenuButton btnDisagree;

	[SerializeField]
	UGUIMenuButton btnTermsOfService;



	WebViewPopup tosWebPopup = null;

	protected override void GetComponentInsts()
	{
		base.GetComponentInsts();

		btnAgree.onClick = OnClickBtnAgree;
		btnDisagree.onClick = OnClickBtnDisagree;

		btnTermsOfService.onClick = OnClickBtnShowTermsOfService;
	}

	/// <summary>
	/// The buttons are prepared only once the show animation has finished.
	/// </summary>
	public override void FinishShowAnimation()
	{
		base.FinishShowAnimation();

		btnAgree.Prepare();
		btnDisagree.Prepare();
		btnTermsOfService.Prepare();
	}

	void OnClickBtnAgree(Quarotor.Common.GUI.ClickableObj sender)
	{
		(sender as Quarotor.Common.GUI.UGUIMenuButton).Prepare();
		confirmAction = ConfirmAction.Agree;
		this.Hide();
	}
	void OnClickBtnDisagree(Quarotor.Common.GUI.ClickableObj sender)
	{
		(sender as Quarotor.Common.GUI.UGUIMenuButton).Prepare();
		confirmAction = ConfirmAction.None;
		this.Hide();
	}

	void OnClickBtnShowTermsOfService(Quarotor.Common.GUI.ClickableObj sender)
	{
		(sender as Quarotor.Common.GUI.UGUIMenuButton).Prepare();
		this.Hide();
		confirmAction = ConfirmAction.ShowTermsOfService;
		
		// The web view is placed under this popup's parent, with its local position and scale
		// reset so it appears in the same space.
		tosWebPopup = Instantiate(Resources.Load<WebViewPopup>("Prefabs/Common/Mobile/WebViewPopup"));
		tosWebPopup.transform.SetParent(transform.parent);
		tosWebPopup.transform.localPosition = Vector3.zero;
		tosWebPopup.transform.localScale = Vector3.one;
		tosWebPopup.Show(OnCloseTermsOfServicePopup, WebViewDefine.Contents.TermsOfService, true, true);
	}

	void OnCloseTermsOfServicePopup(int act)
	{
		// The result from the web view is ignored; the popup is shown again with the callback it
		// already holds.
		this.Show(PopUpActCallBack);
	}

	public override void FinishHideAnimation()
	{
		base.FinishHideAnimProcess();
		if(PopUpActCallBack != null)
		{
			// This also runs when the popup is hidden to show the terms, so the callback gets 2
			// first and gets a value again after the popup is shown and closed once more.
			PopUpActCallBack((int)confirmAction);
		}

		this.gameObject.SetActive(false);
	}
}
