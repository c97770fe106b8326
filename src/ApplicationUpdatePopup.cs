/*
 * Shows a popup whose caption and message can be replaced, with an update button that opens a
 * store page and a close button that quits the app. Both button handlers are attached when the
 * base class gathers its components.
 */
using Quarotor.Common;
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

public class ApplicationUpdatePopup : BasePopup
{
	[SerializeField]
	private Text lblCaption = null;
	
	[SerializeField]
	private Text lblMessage = null;

	[SerializeField]
	private UGUIMenuButton btnUpdate = null;

	[SerializeField]
	private UGUIMenuButton btnCloseApp = null;

    protected override void GetComponentInsts()
    {
        base.GetComponentInsts();

        // The handlers are assigned here, not in Start, so they are in place as soon as the base
        // popup collects its components.
        btnUpdate.onClick = OnClickUpdate;
        btnCloseApp.onClick = OnClickCloseApp;
    }

	public void SetCaptionAndMessage(string caption, string message)
	{
		// A null or empty argument leaves the text set on the prefab unchanged.
		if(string.IsNullOrEmpty(caption) == false)
			lblCaption.text = caption;

		if(string.IsNullOrEmpty(message) == false) 
			lblMessage.text = message;
	}

	/// <summary>
	/// Calling Prepare resets the button after the click, clearing its used flag and overlay, so
	/// the update button can be pressed again when the user comes back.
	/// </summary>
	private void OnClickUpdate(ClickableObj sender)
	{
		//--- GooglePlayストアを開く
		Application.OpenURL("market://details?id=YOUR_APP_PACKAGE_ID");

		//--- ボタン状態の初期化
		(sender as UGUIMenuButton).Prepare();
	}

	private void OnClickCloseApp(ClickableObj sender)
	{
		//--- アプリケーションの終了
		Application.Quit();
	}
}
