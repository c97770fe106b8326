// Stand-in for the unity-webview plug-in's WebViewObject: there is no web view here, so it
// loads and shows nothing.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public delegate void Callback(string msg);

	public void Init(Callback cb = null, bool transparent = false, string ua = "", Callback err = null, Callback ld = null, bool enableWKWebView = false) { }

	public void LoadURL(string url) { }

	public void SetMargins(int left, int top, int right, int bottom) { }

	public void SetVisibility(bool v) { }
}
