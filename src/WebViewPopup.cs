/*
 * A popup that shows one WebViewDefine page inside a native web view laid over a background image.
 * Show records the popup as the static Instance, sets the caption and creates or reuses the web
 * view, which stays hidden until the show animation finishes. Closing destroys the web view and
 * hides the popup. When isReactSoon was set the popup callback fires at close; otherwise it fires
 * after the hide animation, which then destroys the GameObject. Inquiry pages get device and
 * player details as query parameters, and page messages prefixed with OpenURL: are opened in the
 * external browser.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using System.Collections.Generic;
using System;
using Quarotor.Common.Network;

public class WebViewPopup : BasePopup
{
	private const string ParamKeyToken = "token";
	private const string ParamKeyModel = "model";
	private const string ParamKeyOSVersion = "version";
	private const string ParamKeyBuild = "build";
	private const string ParamKeyLang = "lang";
	private const string ParamKeyPlayerName = "playerName";
	private const string ParamKeyPlayerLv = "playerLv";
	private const string ParamKeyRam = "ram";
	private const string ParamKeyProcessor = "proctype";
	private const string ParamKeyGrapphicsDevice = "gdevice";
	private const string ParamKeyGraphicAPI = "gtype";

	protected WebViewObject webView;

	[SerializeField]
	protected Text lblCaption;
	[SerializeField]
	protected UGUIMenuButton btnClose;

	[SerializeField]
	protected Image imgWebviewBackground;
	protected Canvas renderCanvas;

	[SerializeField]
	protected Image imgOverlay;

	[SerializeField]
	protected Image imgWebViewBack;

	private static WebViewPopup refInstance = null;
	public static WebViewPopup Instance
	{
		get
		{
			return refInstance;
		}
	}

	protected bool isReactBeforeClose;

	protected override void GetComponentInsts ()
	{
		base.GetComponentInsts ();
		// Expects the Canvas two levels above this object; SetWebViewRect scales by that canvas's
		// scaleFactor.
		renderCanvas = transform.parent.parent.GetComponent<Canvas> ();
		btnClose.onClick = OnClickClose;
		btnClose.Prepare ();
	}

	public void Show(PopupActCallBack callBack, WebViewDefine.Contents contents, bool isReactSoon, bool showOverlay){
		refInstance = this;
		base.Show (callBack);
		isReactBeforeClose = isReactSoon;
		imgOverlay.enabled = showOverlay;
		lblCaption.text = contents.ToCaption ();
		CreateWebView (contents);
	}

	#region public Callback
	private void OnClickClose(ClickableObj sender){
		if (isReactBeforeClose) {
			// The callback is cleared after firing, so FinishHideAnimation does not call it a
			// second time.
			PopUpActCallBack.Invoke (0);
			PopUpActCallBack = null;
		}
		if (webView != null) {
			Destroy (webView);
			webView = null;
		}
		refInstance = null;
		Hide ();
	}
	#endregion

	#region private Function
	private void Show(PopupActCallBack callBack){
		base.Show (callBack);
	}

	protected virtual void CreateWebView(WebViewDefine.Contents contents){
		// The web view component is added once and reused, and its margins are computed only at
		// creation.
		if (webView == null) {
			webView = gameObject.AddComponent<WebViewObject> ();
			webView.Init(
				CallBackFromJS,
				true,
				string.Empty,
				OnErrorWebView,
				OnLoadedWebView,
				false
			);
			this.SetWebViewRect ();
		}
		// Kept hidden while loading and during the show animation; FinishShowAnimation makes it
		// visible.
		webView.SetVisibility (false);
		string loadURL = contents.ToURL ();
		// The Inquiry URL has no query of its own, so MakeInquiryQueryParam supplies the leading
		// "?".
		if (contents == WebViewDefine.Contents.Inquiry) {
			loadURL += this.MakeInquiryQueryParam ();
		}
		webView.LoadURL (loadURL);
	}

	private void OnLoadedWebView(string message){
		DebugEx.Log ("OnLoadedWebView:" + message.Color (Color.yellow));
	}

	private void OnErrorWebView(string message){
		DebugEx.LogError ("OnErrorWebView:" + message);
	}

	protected virtual void SetWebViewRect(){
		Vector2 screenResolution = new Vector2 (Screen.currentResolution.width, Screen.currentResolution.height);
		// Converts the background's size and offset from canvas units to pixels.
		Vector2 imageSize = new Vector2 (imgWebviewBackground.rectTransform.sizeDelta.x * renderCanvas.scaleFactor, imgWebviewBackground.rectTransform.sizeDelta.y * renderCanvas.scaleFactor);
		Vector2 imagePos = new Vector2 (imgWebviewBackground.rectTransform.anchoredPosition.x * renderCanvas.scaleFactor, imgWebviewBackground.rectTransform.anchoredPosition.y * renderCanvas.scaleFactor);
		// Each margin centres the rect and then shifts it by the anchored offset, with y pointing
		// up; a screen height of 1080, image height of 800 and y offset of 20 give top = 140 - 20
		// = 120 and bottom = 140 + 20 = 160.
		int top = (int)((screenResolution.y - imageSize.y) / 2 - imagePos.y);
		int bottom = (int)((screenResolution.y - imageSize.y) / 2 + imagePos.y);
		// A positive x offset moves the rect right: the left margin grows and the right margin
		// shrinks by the same amount.
		int left = (int)((screenResolution.x - imageSize.x) / 2 + imagePos.x);
		int right = (int)((screenResolution.x - imageSize.x) / 2 - imagePos.x);
		webView.SetMargins (left, top, right, bottom);
	}

	public override void FinishShowAnimation ()
	{
		base.FinishShowAnimation ();

		if (webView != null) {
			webView.SetVisibility (true);
		}
	}

	public override void FinishHideAnimation ()
	{
		base.FinishHideAnimation ();

		if (PopUpActCallBack != null) {
			PopUpActCallBack (0);
		}
		// The whole popup object is destroyed after the callback, so each popup is shown only
		// once.
		Destroy (gameObject);
	}

	private string MakeInquiryQueryParam(){
		List<string> queryElements = new List<string> ();
		// Token, player name and player level are added only when present, and the level only when
		// above zero; the other parameters are always sent.
		if (!string.IsNullOrEmpty (appData.savedata.icd)) {
			queryElements.Add (string.Concat (ParamKeyToken, "=", Uri.EscapeDataString(appData.savedata.icd)));
		}
		string model = SystemInfo.deviceModel;
		queryElements.Add (string.Concat (ParamKeyModel, "=", Uri.EscapeDataString(model)));
		queryElements.Add (string.Concat (ParamKeyOSVersion, "=", Uri.EscapeDataString(SystemInfo.operatingSystem)));
		queryElements.Add (string.Concat (ParamKeyBuild, "=", Uri.EscapeDataString(appData.AppVersionCode)));
		queryElements.Add (string.Concat (ParamKeyLang, "=", Uri.EscapeDataString(Application.systemLanguage.ToString())));
		string playerName = string.Empty;
		if (appData.playerPersonalData != null && !string.IsNullOrEmpty (appData.playerPersonalData.name)) {
			playerName = appData.playerPersonalData.name;
		}
		if (!string.IsNullOrEmpty (playerName)) {
			queryElements.Add (string.Concat (ParamKeyPlayerName, "=", Uri.EscapeDataString(playerName)));
		}
		string playerLv = string.Empty;
		if (appData.playerPersonalData != null && appData.playerPersonalData.lv > 0) {
			playerLv = appData.playerPersonalData.lv.ToString ();
		}
		if (!string.IsNullOrEmpty (playerLv)) {
			queryElements.Add (string.Concat (ParamKeyPlayerLv, "=", playerLv));
		}
		// The memory size is plain digits and is not escaped.
		queryElements.Add (string.Concat (ParamKeyRam, "=", SystemInfo.systemMemorySize.ToString ()));
		queryElements.Add (string.Concat (ParamKeyProcessor, "=", Uri.EscapeDataString(SystemInfo.processorType)));
		queryElements.Add (string.Concat (ParamKeyGrapphicsDevice, "=", Uri.EscapeDataString(SystemInfo.graphicsDeviceName)));
		queryElements.Add (string.Concat (ParamKeyGraphicAPI, "=", Uri.EscapeDataString(SystemInfo.graphicsDeviceType.ToString())));
		// Values were escaped with Uri.EscapeDataString, so an "&" or "=" inside a value cannot
		// split a parameter.
		return "?" + string.Join ("&", queryElements.ToArray ());
	}

	public void CallBackFromJS(string message){
		DebugEx.Log ("CallFromJS:" + message.Color (Color.yellow));
		// Only messages starting with "OpenURL:" are acted on; any other message is just logged.
		if (message.StartsWith ("OpenURL:")) {
			this.OpenURL (message.Replace ("OpenURL:", string.Empty));
		}
	}

	private void OpenURL(string url){
		DebugEx.Log ("OpenURL:" + url.Color (Color.yellow));
		Application.OpenURL (url);
	}

	public void HideTemporarilyWebView(){
		if (webView != null) {
			webView.SetVisibility (false);
		}
		// Greys the back image while the native view is hidden; ReturnVisibility restores the view
		// and the white colour.
		imgWebViewBack.color = Color.gray;
	}
	public void ReturnVisibility(){
		if (webView != null) {
			webView.SetVisibility (true);
		}
		imgWebViewBack.color = Color.white;
	}
	#endregion
}
