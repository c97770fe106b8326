/*
 * Runs the home screen's sub-menu panel. Each frame it polls its buttons and records the first one
 * released. Once that button's ClickAction returns true, it either forwards an Action value to the
 * owner's callback or opens a secondary popup. Popups are loaded from Resources and placed beside
 * this panel; their close callbacks clear isLockScreen and usually report OverPopUpClosed. Show
 * must run before Update touches the buttons, because it resolves them and stores the callback.
 * Web app builds open Credit and Serial Code directly; other builds reach those, takeover, bundle
 * download and the web pages through the other-menus popup, which the sub-popups return to when
 * closed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class HomeSubMenusPanel : BasePopup
{
	/// <summary>
	/// Values are sent to the owner as ints through PopUpActCallBack. ResourceLoad,
	/// SwitchMariageEffect, ShowOverPopup and OverPopUpClosed report popup events rather than
	/// buttons, though ShowOverPopup also marks the Option button.
	/// </summary>
	public enum Action
	{
		None = -1,
		Record = 0,
		Dictionary = 1,
		RearrangeRoom = 2,
		Credit = 3,
		SerialCode = 4,
		Help = 5,
		Notice = 6,
		Others = 7,
		LifeCycle = 8,
		Close = 9,
		ResourceLoad = 10,
		SwitchMariageEffect = 11,
		ShowOverPopup = 12,
		OverPopUpClosed = 13,
	}

	/// <summary>
	/// Resolved once in GetComponentInsts; Update dereferences them without null checks.
	/// </summary>
	Quarotor.Common.GUI.UGUIMenuButton btnRecord = null;
	Quarotor.Common.GUI.UGUIMenuButton btnDictionary = null;
	Quarotor.Common.GUI.UGUIMenuButton btnRearrangeRoom = null;
	Quarotor.Common.GUI.UGUIMenuButton btnOption = null;
	Quarotor.Common.GUI.UGUIMenuButton btnCredit = null;
	Quarotor.Common.GUI.UGUIMenuButton btnSerialCode = null;
	Quarotor.Common.GUI.UGUIMenuButton btnHelp = null;
	Quarotor.Common.GUI.UGUIMenuButton btnOthers = null;
	Quarotor.Common.GUI.UGUIMenuButton btnLifeCycle = null;
	Quarotor.Common.GUI.UGUIMenuButton btnClose = null;
	/// <summary>
	/// Holds the button released this frame until its ClickAction returns true; while set, no other
	/// button is polled.
	/// </summary>
	Quarotor.Common.GUI.UGUIMenuButton blinkButton = null;

	/// <summary>
	/// Credit, bundle, other-menus and takeover popups are created only when null and then reused;
	/// record, system config and web view popups are instantiated anew on every open.
	/// </summary>
	SysconfPopup sysConfPopup = null;
	RecordPopup recordPopup = null;
	CreateSerialCodePopup serialCodePopup = null;
	CreateTakeoverCodePopup createTakeoverCodePopup = null;
	CreditPopup creditPopup = null;
	GeneralConfirmPopup bundleLoadPopup = null;
	WebViewPopup webViewPopup = null;
	OtherMenusPopup otherMenuPopup = null;

	/// <summary>
	/// Paired with blinkButton and reset to None once the action has been dispatched.
	/// </summary>
	private Action buttonAction = Action.None;
	/// <summary>
	/// Makes GetComponentInsts run once, so repeated Show calls do not search the hierarchy again
	/// or reapply button visibility.
	/// </summary>
	private bool isInitialized = false;

	protected override void GetComponentInsts()
	{
		if (isInitialized)
		{
			return;
		}
		isInitialized = true;
		// Most buttons sit under MenusRoot, but btnLifeCycle and btnClose are looked up directly
		// under this panel; btnOthers is found by the child name btnOther.
		var uiTransform = transform.FindChild("MenusRoot");

		btnRecord = uiTransform.FindChild("btnRecord").GetComponent<Quarotor.Common.GUI.UGUIMenuButton>();
		btnDictionary = uiTransform.FindChild("btnDictionary").GetComponent<Quarotor.Common.GUI.UGUIMenuButton>();
		btnRearrangeRoom = uiTransform.FindChild("btnRearrangeRoom").GetComponent<Quarotor.Common.GUI.UGUIMenuButton>();
		btnOption = uiTransform.FindChild("btnOption").GetComponent<Quarotor.Common.GUI.UGUIMenuButton>();
		btnCredit = uiTransform.FindChild("btnCredit").GetComponent<Quarotor.Common.GUI.UGUIMenuButton>();
		btnSerialCode = uiTransform.FindChild("btnSerialCode").GetComponent<Quarotor.Common.GUI.UGUIMenuButton>();
		btnHelp = uiTransform.FindChild("btnHelp").GetComponent<Quarotor.Common.GUI.UGUIMenuButton>();
		btnOthers = uiTransform.FindChild("btnOther").GetComponent<Quarotor.Common.GUI.UGUIMenuButton>();
		btnLifeCycle = transform.FindChild("btnLifeCycle").GetComponent<Quarotor.Common.GUI.UGUIMenuButton>();
		btnClose = transform.FindChild("btnClose").GetComponent<Quarotor.Common.GUI.UGUIMenuButton>();

		SetMenusActiveState();
	}

	/// <summary>
	/// Clears the lock so a reopened panel accepts input again, then resolves buttons before
	/// storing the callback.
	/// </summary>
	public override void Show(BasePopup.PopupActCallBack callBack)
	{
		isLockScreen = false;
		gameObject.SetActive(true);
		GetComponentInsts();
		PopUpActCallBack = callBack;
	}

	/// <summary>
	/// Web app builds show Credit and Serial Code and hide Help and Others; all other builds do the
	/// reverse.
	/// </summary>
	private void SetMenusActiveState()
	{
		if (CommonDef.IsWebApp())
		{
			btnCredit.gameObject.SetActive(true);
			btnSerialCode.gameObject.SetActive(true);
			btnHelp.gameObject.SetActive(false);
			btnOthers.gameObject.SetActive(false);
			return;
		}

		btnCredit.gameObject.SetActive(false);
		btnSerialCode.gameObject.SetActive(false);
		btnHelp.gameObject.SetActive(true);
		btnOthers.gameObject.SetActive(true);
	}

	private void Update()
	{
		// A pending button is handled even while isLockScreen is set, so an already chosen action
		// still completes.
		if (blinkButton != null)
		{
			if (blinkButton.ClickAction())
			{
				ActionBlinkedMenu();
			}
			return;
		}

		if (isLockScreen)
		{
			return;
		}
		// Buttons are checked in this fixed order and each match returns at once, so at most one
		// action is picked per frame. Option stores ShowOverPopup, which ActionBlinkedMenu turns
		// into the system config popup.
		btnOption.ClickAction();
		if (btnOption.ActionClickUp())        { blinkButton = btnOption;        buttonAction = Action.ShowOverPopup; return; }

		btnRecord.ClickAction();
		if (btnRecord.ActionClickUp())		  { blinkButton = btnRecord;		buttonAction = Action.Record; return; }
										 
		btnDictionary.ClickAction();     	
		if (btnDictionary.ActionClickUp())    { blinkButton = btnDictionary;    buttonAction = Action.Dictionary; return; }
										 	 
		btnRearrangeRoom.ClickAction();  	 	
		if (btnRearrangeRoom.ActionClickUp()) { blinkButton = btnRearrangeRoom; buttonAction = Action.RearrangeRoom; return; }
		
		btnSerialCode.ClickAction();		 
		if (btnSerialCode.ActionClickUp())	  { blinkButton = btnSerialCode;	buttonAction = Action.SerialCode; return; }
													 
		btnCredit.ClickAction();			 
		if (btnCredit.ActionClickUp())		  { blinkButton = btnCredit;		buttonAction = Action.Credit; return; }
													 
		btnHelp.ClickAction();				 
		if (btnHelp.ActionClickUp())		  { blinkButton = btnHelp;			buttonAction = Action.Help; return; }
											 
		btnOthers.ClickAction();			 
		if (btnOthers.ActionClickUp())		  { blinkButton = btnOthers;		buttonAction = Action.Others; return; }
												 
		btnLifeCycle.ClickAction();			 
		if (btnLifeCycle.ActionClickUp())	  { blinkButton = btnLifeCycle;		buttonAction = Action.LifeCycle; return; }
											 
		btnClose.ClickAction();				 
		if (btnClose.ActionClickUp())		  { blinkButton = btnClose;			buttonAction = Action.Close; return; }
	}


	/// <summary>
	/// Locks input before dispatching. Popup close callbacks unlock it. Actions forwarded straight
	/// to the owner (Dictionary, RearrangeRoom, LifeCycle, Close) leave it locked until
	/// SetLockScreen(false) or Show is called.
	/// </summary>
	private void ActionBlinkedMenu()
	{
		isLockScreen = true;

		switch (buttonAction)
		{
		case Action.ShowOverPopup:         ShowSysConfigPopup(); break;
		case Action.Record:                ShowRecordPopup(); break;
		case Action.Dictionary:			   ActionDone(buttonAction); break;
		case Action.RearrangeRoom:		   ActionDone(buttonAction); break;
		case Action.Credit:                ShowCreditPopup(); break;
		case Action.SerialCode:			   ShowSerialCodePopup(); break;
		case Action.Help:				   ShowHelpPopup(); break;
		case Action.Notice:				   ActionDone(buttonAction); break;
		case Action.Others:				   ShowOtherMenusPopup(); break;
		case Action.LifeCycle:			   ActionDone(buttonAction); break;
		case Action.Close:				   ActionDone(buttonAction); break;
		}

		blinkButton = null;
		buttonAction = Action.None;
	}

	/// <summary>
	/// Null-checks the callback. The direct PopUpActCallBack calls elsewhere depend on Show having
	/// stored one.
	/// </summary>
	private void ActionDone(Action act)
	{
		if (PopUpActCallBack != null)
		{
			PopUpActCallBack((int)act);
		}
	}

	public void SetLockScreen(bool isLock)
	{
		isLockScreen = isLock;
	}

	private void ShowRecordPopup()
	{
		// Each call makes a new record popup. SetParent keeps world position, so resetting local
		// position and scale places it at the parent's origin at unit size.
		recordPopup = Instantiate(Resources.Load<RecordPopup>("Prefabs/HomeView/Popup/PopupRecord"));
		recordPopup.transform.SetParent(this.transform.parent);
		recordPopup.transform.localPosition = Vector3.zero;
		recordPopup.transform.localScale = Vector3.one;

		recordPopup.Show(OnCloseRecordPopup);

		// Tells the owner a popup now covers the panel.
		ActionDone(Action.ShowOverPopup);
	}

	/// <summary>
	/// Destroys the instance, reports the close to the owner, then unlocks input.
	/// </summary>
	private void OnCloseRecordPopup(int act)
	{
		Destroy(recordPopup.gameObject);
		recordPopup = null;

		ActionDone(Action.OverPopUpClosed);
		isLockScreen = false;
	}

	private void ShowSysConfigPopup()
	{
		sysConfPopup = Instantiate(Resources.Load<SysconfPopup>("Prefabs/HomeView/Popup/SysConfPopup"));
		sysConfPopup.transform.SetParent(this.transform.parent);
		sysConfPopup.transform.localPosition = Vector3.zero;
		sysConfPopup.transform.localScale = Vector3.one;

		sysConfPopup.Show(SysConfActCallBack, false);

		ActionDone(Action.ShowOverPopup);
	}

	/// <summary>
	/// Act 1 closes: unlock, destroy, then report OverPopUpClosed. Act 0 leaves the popup open and
	/// relays SwitchMariageEffect. Any other value does nothing.
	/// </summary>
	private void SysConfActCallBack(int act)
	{
		if (act == 1)
		{
			isLockScreen = false;
			Destroy(sysConfPopup.gameObject);
			sysConfPopup = null;

			PopUpActCallBack((int)Action.OverPopUpClosed);
		}
		else if (act == 0)
		{
			PopUpActCallBack((int)Action.SwitchMariageEffect);
		}
	}

	private void ShowHelpPopup()
	{
		webViewPopup = Instantiate(Resources.Load<WebViewPopup>("Prefabs/Common/Mobile/WebViewPopup"));
		webViewPopup.transform.SetParent(this.transform.parent);
		webViewPopup.transform.localPosition = Vector3.zero;
		webViewPopup.transform.localScale = Vector3.one;

		webViewPopup.Show(OnCloseHelpPopup, WebViewDefine.Contents.Help, false, false);

		ActionDone(Action.ShowOverPopup);
	}

	/// <summary>
	/// Only drops this panel's reference before reporting the close and unlocking.
	/// </summary>
	private void OnCloseHelpPopup(int act)
	{
		webViewPopup = null;

		PopUpActCallBack((int)Action.OverPopUpClosed);
		isLockScreen = false;
	}

	private void ShowSerialCodePopup()
	{
		serialCodePopup = Instantiate(Resources.Load<CreateSerialCodePopup>("Prefabs/SerialCode/CreateSerialCodePopup"));
		serialCodePopup.name = "CreateSerialCodePopup";
		serialCodePopup.transform.SetParent(this.transform.parent);
		serialCodePopup.transform.localPosition = Vector3.zero;
		serialCodePopup.transform.localScale = Vector3.one;

		serialCodePopup.Show(SerialCodeActCallBack);

		ActionDone(Action.ShowOverPopup);
	}

	/// <summary>
	/// In web builds serial code was opened from the panel, so closing ends here. Otherwise it was
	/// opened from the other-menus popup, so control returns there and the lock stays on.
	/// </summary>
	public void SerialCodeActCallBack(int act)
	{
		// ウェブ版の場合は、完了通知をして終了
		if (CommonDef.IsWebApp())
		{
			isLockScreen = false;
			Destroy(serialCodePopup.gameObject);
			serialCodePopup = null;

			PopUpActCallBack((int)Action.OverPopUpClosed);
		}
		else
		{
			ShowOtherMenusPopup();
		}
	}

	/// <summary>
	/// The instance is reused. Show and the ShowOverPopup report run on every call, including each
	/// return from a sub-popup.
	/// </summary>
	private void ShowOtherMenusPopup()
	{
		if (otherMenuPopup == null)
		{
			otherMenuPopup = Instantiate(Resources.Load<OtherMenusPopup>("Prefabs/HomeView/Popup/OtherMenusPopup"));
			otherMenuPopup.transform.SetParent(this.transform.parent);
			otherMenuPopup.transform.localPosition = Vector3.zero;
			otherMenuPopup.transform.localScale = Vector3.one;
		}

		otherMenuPopup.Show(OnActionOtherMenusPopup);
		ActionDone(Action.ShowOverPopup);
	}

	/// <summary>
	/// Close is the only branch that reports OverPopUpClosed and unlocks. The other branches open a
	/// sub-popup whose close path calls ShowOtherMenusPopup again. Values not listed are ignored.
	/// </summary>
	private void OnActionOtherMenusPopup(int act)
	{
		OtherMenusPopup.Actions action = (OtherMenusPopup.Actions)act;
		switch (action)
		{
			case OtherMenusPopup.Actions.Close:
				PopUpActCallBack((int)Action.OverPopUpClosed);
				this.isLockScreen = false;
				break;
			case OtherMenusPopup.Actions.Info:
				ShowOtherWebView(WebViewDefine.Contents.Info);
				break;
			case OtherMenusPopup.Actions.Credit:
				ShowCreditPopup();
				break;
			case OtherMenusPopup.Actions.SerialCode:
				ShowSerialCodePopup();
				break;
			case OtherMenusPopup.Actions.TakeOver:
				ShowTakeoverCodePopup();
				break;
			case OtherMenusPopup.Actions.BundleLoad:
				ShowConfirmBundleLoadPopup();
				break;
			case OtherMenusPopup.Actions.Inquiry:
				ShowOtherWebView(WebViewDefine.Contents.Inquiry);
				break;
			case OtherMenusPopup.Actions.TermsOfService:
				ShowOtherWebView(WebViewDefine.Contents.TermsOfService);
				break;
			case OtherMenusPopup.Actions.SpecifiedCommercialTransactions:
				ShowOtherWebView(WebViewDefine.Contents.SpecifiedCommercialTransactions);
				break;
			case OtherMenusPopup.Actions.PaymentServicesAct:
				ShowOtherWebView(WebViewDefine.Contents.PaymentServicesAct);
				break;
		}
	}

	private void ShowCreditPopup()
	{
		if (creditPopup == null)
		{
			creditPopup = Instantiate<CreditPopup>(Resources.Load<CreditPopup>("Prefabs/HomeView/Popup/CreditPopup"));
			creditPopup.transform.SetParent(this.transform.parent);
			creditPopup.transform.localPosition = Vector3.zero;
			creditPopup.transform.localScale = Vector3.one;
		}

		// ウェブ版の場合は携帯ゲーム版メニューを経由して表示せずそのまま表示
		if (CommonDef.IsWebApp())
		{
			creditPopup.Show(OnClosedCreditPopup, false);
			ActionDone(Action.ShowOverPopup);
		}
		else
		{
			creditPopup.Show(OnClosedCreditPopup, true);
		}
	}
		
	private void OnClosedCreditPopup(int action)
	{
		// Mirrors the open path: web builds unlock and report the close, other builds reopen the
		// other-menus popup.
		if(CommonDef.IsWebApp())
		{
			this.isLockScreen = false;
			ActionDone(Action.OverPopUpClosed);
		}
		else
		{
			ShowOtherMenusPopup();
		}
	}

	private void ShowConfirmBundleLoadPopup()
	{
		if (bundleLoadPopup == null)
		{
			bundleLoadPopup = Instantiate(Resources.Load<GeneralConfirmPopup>("Prefabs/HomeView/Popup/ConfirmDownloadBundlePopup"));
			bundleLoadPopup.transform.SetParent(this.transform.parent);
			bundleLoadPopup.transform.localPosition = Vector3.zero;
			bundleLoadPopup.transform.localScale = Vector3.one;
		}
		bundleLoadPopup.Show(OnActConfirmBundleLoadPopup);
	}

	private void OnActConfirmBundleLoadPopup(int act)
	{
		// Act 1 forwards ResourceLoad to the owner, leaving the confirm popup shown and input
		// locked. Any other act hides it and goes back to the other menus.
		if (act == 1)
		{
			PopUpActCallBack((int)Action.ResourceLoad);
		}
		else
		{
			//戻るボタンを押してポップアップを終了
			bundleLoadPopup.Hide();
			ShowOtherMenusPopup();
		}
	}

	private void ShowTakeoverCodePopup()
	{
		if (createTakeoverCodePopup == null)
		{
			createTakeoverCodePopup = Instantiate(Resources.Load<CreateTakeoverCodePopup>("Prefabs/Takeover/CreateTakeoverCodePopup"));
			createTakeoverCodePopup.transform.SetParent(this.transform.parent);
			createTakeoverCodePopup.transform.localPosition = Vector3.zero;
			createTakeoverCodePopup.transform.localScale = Vector3.one;
		}
		createTakeoverCodePopup.Show(CreateTakeoverCodePopupCloseCallBack);
	}

	/// <summary>
	/// The instance is destroyed and its reference cleared, so the next ShowTakeoverCodePopup
	/// builds a new one.
	/// </summary>
	public void CreateTakeoverCodePopupCloseCallBack(int act)
	{
		Destroy(createTakeoverCodePopup.gameObject);
		createTakeoverCodePopup = null;

		ShowOtherMenusPopup();
	}

	/// <summary>
	/// Creates a new web view for the chosen page. Closing it returns to the other-menus popup
	/// rather than to this panel.
	/// </summary>
	private void ShowOtherWebView(WebViewDefine.Contents contents)
	{
		webViewPopup = Instantiate(Resources.Load<WebViewPopup>("Prefabs/Common/Mobile/WebViewPopup"));
		webViewPopup.transform.SetParent(this.transform.parent);
		webViewPopup.transform.localPosition = Vector3.zero;
		webViewPopup.transform.localScale = Vector3.one;

		webViewPopup.Show(OnCloseOtherWebview, contents, true, false);
	}

	private void OnCloseOtherWebview(int act)
	{
		webViewPopup = null;
		ShowOtherMenusPopup();
	}

	private void OnClosePoupup(int act)
	{
		isLockScreen = false;
	}
}
