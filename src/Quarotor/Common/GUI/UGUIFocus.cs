using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;


namespace Quarotor.Common.GUI {
/// <summary>
/// uGUIのForcus.
/// </summary>
public class UGUIFocus : ClickableObj {
	
	/// <summary>
	/// マウスオン時処理.
	/// </summary>
	/// <param name="sender">Sender.</param>
	public delegate void OnMouseEnterEvent(ClickableObj sender);

	/// <summary>
	/// マウスオンイベントデリゲート.
	/// @note 独自屈折
	/// </summary>
	private OnMouseEnterEvent delegateEnter = null;

	/// <summary>
	/// マウスオフ時処理.
	/// </summary>
	/// <param name="sender">Sender.</param>
	public delegate void OnMouseExitEvent(ClickableObj sender);

	/// <summary>
	/// マウスオフイベントデリゲート.
	/// @note 独自屈折
	/// </summary>
	private OnMouseExitEvent delegateExit = null;

	/// <summary>
	/// フォーカス対象物.
	/// </summary>
	protected  Image imgFocus;
	
	/// <summary>
	/// ノーマルカラー.
	/// @note FocusButton.csより移植
	/// </summary>
	[SerializeField] private Color colorNormal = Color.white;
	/// <summary>
	/// フォーカスカラー.
	/// @note FocusButton.csより移植
	/// </summary>
	[SerializeField] private Color colorFocus = Color.white;

	/// <summary>
	/// フォーカス画像コンポーネント.
	/// </summary>
	/// @note FocusButton.csから移植
	/// <value>The image.</value>
	protected Image ImgFocus {
		get {
			if (imgFocus==null) {
				// The highlight image is the Image on this object itself, looked up once and
				// cached.
				imgFocus = GetComponent<Image>();
			}
			return imgFocus; 
		}
	}
	
	/// <summary>
	/// マウスオン時イベントデリゲートを取得・設定.
	/// </summary>
	/// <value>The on mouse enter.</value>
	public OnMouseEnterEvent onMouseEnter {
		get {
			return delegateEnter;
		}
		set {
			delegateEnter = value;
			if (value != null) {
				// Setting a non-null handler makes this object handle its own events. Clearing the
				// handler to null leaves that flag set.
				processingEventSelf = true;
			}
		}
	}

	/// <summary>
	/// マウスオフイベントデリゲートを取得・設定.
	/// </summary>
	/// <value>The on mouse exit.</value>
	public OnMouseExitEvent onMouseExit {
		get {
			return delegateExit;
		}
		set {
			delegateExit = value;
			if (value != null) {
				processingEventSelf = true;
			}
		}
	}
	
	/// <summary>
	/// Awake.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();
		isUseUGUI = true;
	}
	
	/// <summary>
	/// マウスオン時処理.
	/// </summary>
	protected override void OnPointerEnter() {
		// While locked, hover changes neither colour nor handlers.
		if (lockFlag) {return;}
		
		base.OnPointerEnter ();

		// The highlight colour changes only when an enter handler is set; without one, hover has
		// no visible effect.
		if (delegateEnter!=null) {
            // フォーカスの色変更
            ImgFocus.color = colorFocus;
            delegateEnter(this);
		}
	}
	
	/// <summary>
	/// マウスオフ時処理.
	/// </summary>
	protected override void OnPointerExit() {
		if (lockFlag) {return;}
		
		base.OnPointerExit ();

		// The colour goes back to normal only when an exit handler is set, matching the enter
		// side.
		if (delegateExit!=null) {
            // フォーカスの色変更
            ImgFocus.color = colorNormal;

			delegateExit(this);
		}
	}
}	// UGUIFocus
}	// Quarotor.Common.GUI
