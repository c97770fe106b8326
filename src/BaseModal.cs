using UnityEngine;

/// <summary>
/// Base for modal dialogs. Exactly one close callback is kept, and Show replaces it.
/// </summary>
public abstract class BaseModal : BaseView
{
    /// <summary>
    ///     モーダルが閉じられるときのデリゲート
    /// </summary>
    public delegate void OnCloseModal(BaseModal closeModal);

    /// <summary>
    ///     デリゲートの変数柱
    /// </summary>
    protected OnCloseModal delegateOnClose;

    /// <summary>
    ///     Start called before the first frame update
    /// </summary>
    protected virtual void Start ()
    {
        // ボタンなどのクリックオブジェクトを探す
        FindLockClick();
    }

    /// <summary>
    ///     モーダルを表示する
    /// </summary>
    /// <param name="parent">モーダルを表示する親</param>
    /// <param name="callbackClose">モーダルが閉じられたときに呼び出す関数</param>
    public virtual void Show (Transform parent = null, OnCloseModal callbackClose = null)
    {
        // デリゲートを変数に格納
        delegateOnClose = callbackClose;

        // 挿入位置変更
        if (parent != null)
        {
            // The scale and position are reset after reparenting so the modal sits centred at unit
            // size, whatever transform it had under the previous parent.
            CashTransform.SetParent(parent);
            CashTransform.localScale = Vector3.one;
            CashTransform.localPosition = Vector3.zero;
        }

        // モーダルを表示する
        CashGameObject.SetActive(true);
    }

    /// <summary>
    ///     モーダルを表示する
    /// </summary>
    /// <param name="parent">モーダルを表示する親</param>
    /// <param name="callbackClose">モーダルが閉じられたときに呼び出す関数</param>
    /// <param name="param">引渡し用パラメータ</param>
    public virtual void Show<T> (T param, Transform parent = null, OnCloseModal callbackClose = null)
    {
        // The parameter is ignored here; subclasses override this to use it.
        Show (parent, callbackClose);
    }

    /// <summary>
    ///     モーダルを閉じる
    /// </summary>
    public virtual void Hide ()
    {
        // もしデリゲートに設定があるなら呼び出し
        if (delegateOnClose != null)
        {
			// The callback runs while the modal is still active, so it can still read the modal's
			// state. It is not cleared afterwards, so a second Hide calls it again.
			delegateOnClose(this);
        }

        // モーダルを閉じる
        CashGameObject.SetActive(false);
    }

}
