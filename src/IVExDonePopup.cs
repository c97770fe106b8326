/*
 * Shows the result of a finished point exchange and plays a one-off item-get effect before the
 * popup can be closed. Show fills the icon, name, total points (count times unit points), period
 * and count label, then opens the base popup. Start disables the close button, locks clicks and
 * starts WaitForEffect, which spawns the effect prefab and polls its animator until the first
 * play-through ends. Only then are the effect destroyed and the close button and clicks
 * re-enabled. Closing plays FadeOut; FinishHideAnimationPopup then calls the callback, stops the
 * wait, removes any remaining effect and destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;

public class IVExDonePopup : BasePopup
{
    [SerializeField]
    [Header("ItemInfo")]
    Image imgItemIcon;
    [SerializeField]
    Text lblItemName;
    [SerializeField]
    Text lblNeedPoint;
    [SerializeField]
    Text lblPeriod;
    [SerializeField]
    Text lblExNum;

    [SerializeField]
    [Header("Button")]
    UGUIMenuButton btnClose;

    /// <summary>
    /// Spawned effect instance; it is set to null once destroyed, and WaitForEffect treats null as
    /// a reason to stop early.
    /// </summary>
    Animator effAnimator;
    /// <summary>
    /// Kept so FinishHideAnimationPopup can stop the effect wait if the popup closes first.
    /// </summary>
    IEnumerator routine;

    static readonly int HashIDPopupFadeOut = Animator.StringToHash("FadeOut");

    // -------------------- public 関数 -------------------- //

    void Start()
    {
        if (btnClose != null)
        {
            btnClose.onClick = OnClickClose;
        }
		btnClose.IsEnable = false;

		FindLockClick();
		LockClick();
		// The routine is stored before it starts, so the field is never null when
		// FinishHideAnimationPopup passes it to StopCoroutine.
		StartCoroutine(routine = WaitForEffect());
    }
	IEnumerator WaitForEffect()
	{
		// アニメーター初期化はStart以降でないとしない
		effAnimator = Instantiate<Animator>(Resources.Load<Animator>("Prefabs/ShopView/Popup/Eff_Item_Get"));
        effAnimator.transform.position = new Vector3(0f, 0f, -7f);
        effAnimator.transform.localScale = new Vector3(1f, 1f, 0.01f);
		do
		{
			// If the effect instance has been cleared, clicks are released and the wait ends
			// without enabling the close button.
			if (effAnimator == null )
			{
				UnlockClick();
				yield break;
			}
			yield return null;
		}while (effAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f);
		if (effAnimator != null)
		{
			Destroy(effAnimator.gameObject);
			effAnimator = null;
		}
		btnClose.IsEnable = true;
		UnlockClick();
	}

	// BasePopupにて呼ばれてる
	protected override void GetComponentInsts()
    {
		viewAnimator = GetComponentInChildren<Animator>();
    }

    [System.ObsoleteAttribute("use Show(param, callBack)", true)]
    public new void Show(PopupActCallBack callBack)
    {
    }

	public void Show(IVExchangeConfPopup.ParamItemExchange param, PopupActCallBack callBack)
    {
        imgItemIcon.sprite = param.sprite;
        lblItemName.text = param.item.name;
        // For example, num 3 and pt 100 gives "300Pt".
        int needPt = (param.num * param.item.pt);
        lblNeedPoint.text = needPt + "Pt";
        lblPeriod.text = param.item.end;
        lblExNum.text = param.num + "個交換しました。";

        base.Show(callBack);
    }
	/// <summary>
	/// Same display steps as the other overload, for a parameter type declared by a different
	/// popup.
	/// </summary>
	public void Show(HMEventPointExPopup.ParamItemExchange param, PopupActCallBack callBack)
	{
		imgItemIcon.sprite = param.sprite;
		lblItemName.text = param.item.name;
		int needPt = (param.num * param.item.pt);
		lblNeedPoint.text = needPt + "Pt";
		lblPeriod.text = param.item.end;
		lblExNum.text = param.num + "個交換しました。";

		base.Show(callBack);
	}

    public override void Hide()
    {
		// FadeOutはAnimationEventにて戻ってくる
        viewAnimator.Play(HashIDPopupFadeOut);
    }

    // -------------------- private 関数 -------------------- //

    void OnClickClose(ClickableObj sender)
    {
        Hide();
    }
	public void FinishHideAnimationPopup()
	{
		FinishHideAnimation();
		if ( PopUpActCallBack != null )
		{
			// The act tag passed back is always 0.
			PopUpActCallBack(0);
		}
		StopCoroutine(routine);
		if (effAnimator != null)
		{
			Destroy(effAnimator.gameObject);
			effAnimator = null;
		}

		Destroy(gameObject);
	}
}
