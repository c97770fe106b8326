/*
 * Base for windows with optional open and close callbacks. Show activates the object and then
 * calls the open delegate, and Hide calls the close delegate and then deactivates it. Both
 * delegates are kept until replaced, and passing null clears them. Start caches the clickable
 * objects for lock handling, and subclasses override the animation-finish hooks.
 */
using UnityEngine;

public abstract class BaseWindow : BaseView
{
    /// <summary>
    ///     Windowが開かれるときのデリゲート
    /// </summary>
    public delegate void OnOpenWindow (BaseWindow openWindow);
    /// <summary>
    ///     Windowが閉じられるときのデリゲート
    /// </summary>
    public delegate void OnCloseWindow (BaseWindow closeWindow);

    /// <summary>
    ///     Windowが開かれるときのデリゲートの変数柱
    /// </summary>
    protected OnOpenWindow  delegateOnOpen;
    /// <summary>
    ///     Windowが閉じられるときのデリゲートの変数柱
    /// </summary>
    protected OnCloseWindow delegateOnClose;

	protected GameObject popupObject;

    /// <summary>
    ///     Start called before the first frame update
    /// </summary>
    protected virtual void Start ()
    {
        // ボタンなどのクリックオブジェクトを探す
        FindLockClick();
    }

    public void SetTransform(Transform parent = null){
		if(parent!=null){
			// After reparenting, local scale and position are reset so the window sits at the
			// parent's origin at unit scale.
			this.transform.SetParent(parent);
			this.transform.localScale = Vector3.one;
			this.transform.localPosition = Vector3.zero;
		}
	}

    /// <summary>
    ///     ウィンドウを表示する為のデリゲート登録
    /// </summary>
    /// <param name="callbackOpen">ウィンドウが開かれたときに呼び出す関数</param>
    /// <param name="callbackClose">ウィンドウが閉じられたときに呼び出す関数</param>
    public void SetDelegate (OnOpenWindow callbackOpen = null, OnCloseWindow callbackClose = null)
    {
        // Both delegates are overwritten, so leaving out one argument clears that callback.
        SetOpenDelegate(callbackOpen);
        SetCloseDelegate(callbackClose);
    }

    /// <summary>
    ///     ウィンドウを表示する為のデリゲート登録
    /// </summary>
    /// <param name="callbackOpen">ウィンドウが開かれたときに呼び出す関数</param>
    public void SetOpenDelegate (OnOpenWindow callbackOpen)
    {
		delegateOnOpen = callbackOpen;
    }

    /// <summary>
    ///     ウィンドウを表示する為のデリゲート登録
    /// </summary>
    /// <param name="callbackClose">ウィンドウが閉じられたときに呼び出す関数</param>
    public void SetCloseDelegate ( OnCloseWindow callbackClose)
    {
        delegateOnClose = callbackClose;
    }

    /// <summary>
    ///     ウィンドウを表示する
    /// </summary>
    public virtual void Show ()
    {
        this.gameObject.SetActive(true);
        if (delegateOnOpen != null){
            this.delegateOnOpen(this);
        }

    }

    /// <summary>
    ///     ウィンドウを表示する
    /// </summary>
    public virtual void Show<T> (T param)
    {
        // The parameter is ignored here; subclasses that need it override this overload.
        Show();
    }

    /// <summary>
    ///     ウィンドウを隠す
    /// </summary>
    public virtual void Hide ()
    {
        if (delegateOnClose != null){
            // Called while the object is still active, so the callback can still read or move the
            // window.
            this.delegateOnClose(this);
        }
        this.gameObject.SetActive(false);
    }

    public void FinishShowAnimEvent()
    {
        // Fixed public entry point that forwards to an overridable hook, which is empty by
        // default.
        this.FinishShowAnimProcess();
    }

    protected virtual void FinishShowAnimProcess()
    {

    }

    public void FinishHideAnimEvent()
    {
        this.FinishHideAnimProcess();
    }

    protected virtual void FinishHideAnimProcess()
    {

    }

}
