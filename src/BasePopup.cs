/*
 * Base for popups that lock the screen while opening. Show activates the object, caches its
 * Animator, stores the action callback and reports the view, while ShowPopup and Hide only play
 * animator states and leave the object active. isLockScreen becomes true in Show and false again
 * through FinishShowAnimation or FinishShowAnimEvent. Show must run before ShowPopup or Hide,
 * because viewAnimator is assigned there.
 */
using UnityEngine;

public abstract class BasePopup : BaseView
{
    public delegate void PopupActCallBack(int actTag = 0);

    protected bool isLockScreen;
    /// <summary>処理中</summary>
    public bool IsLockScreen { get { return isLockScreen; } set { isLockScreen = value; } }
    protected Animator viewAnimator;
	private readonly int ShowAnimKey = Animator.StringToHash("ShowPopup");
	private readonly int HideAnimKey = Animator.StringToHash("HidePopup");
    protected PopupActCallBack PopUpActCallBack;
    

    public void CallBackPopupAct(PopupActCallBack callback)
    {
        PopUpActCallBack = callback;
    }


    public virtual void SetTransform(Transform parent = null){
		if(parent!=null){
			// Scale and position are reset after reparenting so the popup sits at the parent's
			// origin at unit scale.
			this.transform.SetParent(parent);
			this.transform.localScale = Vector3.one;
			this.transform.localPosition = Vector3.zero;
		}
	}

    /// <summary>
    ///     モーダルを表示する(UIは出さない)
    /// </summary>
    /// <param name="callBack">ポップアップの操作時に呼び出す関数</param>
    public virtual void Show (PopupActCallBack callBack)
    {
        this.isLockScreen = true;
        this.gameObject.SetActive(true);
        GetComponentInsts();

        this.PopUpActCallBack = callBack;

        //ポップアップ表示が増えた場方用
		UAEventSender.SendViewCallEvent(base.GetType().FullName);
    }

    public virtual void ShowPopup(){
		this.viewAnimator.Play(this.ShowAnimKey);
    }

    public virtual void Hide(){
		this.viewAnimator.Play(this.HideAnimKey);

    }

    protected virtual void GetComponentInsts()
    {
        this.viewAnimator = GetComponent<Animator>();
    }

    ///見栄え用
    public virtual void FinishShowAnimation()
    {
        this.isLockScreen = false;
    }

    public virtual void FinishHideAnimation()
    {

    }

    public void FinishShowAnimEvent()
    {
        this.FinishShowAnimProcess();
    }

    protected virtual void FinishShowAnimProcess()
    {
        this.isLockScreen = false;
    }

    public void FinishHideAnimEvent()
    {
        this.FinishHideAnimProcess();
    }

    protected virtual void FinishHideAnimProcess()
    {

    }



}
