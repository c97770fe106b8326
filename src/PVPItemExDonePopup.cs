/*
 * Shows the result of a successful exchange: Show fills the item panel and a count label, Start
 * plays an item-get effect with clicks locked and enables the close button once it ends. Closing
 * plays a fade-out whose end handler reports 0 to the callback, stops the effect coroutine,
 * removes any remaining effect and destroys the popup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class PVPItemExDonePopup : BasePopup
{
    [SerializeField]
    private PVPItemExPanel pnlItem;
    [SerializeField]
    private Text lblItemNum;
    [SerializeField]
    private UGUIMenuButton btnClose;

    private Animator effAnimator;

    /// <summary>
    /// Kept so FinishHideAnimationPopup can stop the effect coroutine if the popup closes first.
    /// </summary>
    private IEnumerator routine;

    //--------------------------------------------------
    //アニメーションidキャッシュ
    static readonly int HashIDPopupFadeOut = Animator.StringToHash("FadeOut");

    void Start()
    {
        //OK button event registration
        if (btnClose != null)
        {
            btnClose.onClick = new UGUIMenuButton.OnClickEvent(OnClickClose);
        }
        btnClose.IsEnable = false;

        //タッチ操作を禁止する
        FindLockClick();
        LockClick();

        StartCoroutine(routine = WaitForEffect());
    }

    //--------------------------------------------------
    private IEnumerator WaitForEffect()
    {
        // The effect is spawned as a separate scene object, so it must be destroyed here or when
        // the popup finishes hiding.
        effAnimator = Instantiate(Resources.Load<Animator>("Prefabs/ShopView/Popup/Eff_Item_Get"));
        effAnimator.transform.position = new Vector3(0, 0, -7);
        effAnimator.transform.localScale = new Vector3(1, 1, 0.01f);

        AnimatorStateInfo state;
        do
        {
            //アニメーションが中断されている
            if(effAnimator == null)
            {
                UnlockClick();
                yield break;
            }
            yield return null;

            state = effAnimator.GetCurrentAnimatorStateInfo(0);
        } while (state.normalizedTime < 1);

        if(effAnimator != null)
        {
            Destroy(effAnimator.gameObject);
            effAnimator = null;
        }

        btnClose.IsEnable = true;

        //タッチ操作可
        UnlockClick();
    }

    //--------------------------------------------------
    protected override void GetComponentInsts()
    {
        viewAnimator = GetComponentInChildren<Animator>();
    }

    //--------------------------------------------------
    //表示
    [System.Obsolete("use Show(param, callBack)", true)]
    public new void Show(PopupActCallBack callBack)
    {
    }

    //--------------------------------------------------
    public void Show(PVPItemExConfirmPopup.ParamItemExchange param, PopupActCallBack callBack)
    {
        pnlItem.SetExchangeItem(param.item, param.sprite);
        lblItemNum.text = string.Format("×{0}", param.num);
        // The count label is shown only for quantities above one, e.g. 1 hides it and 3 shows
        // "×3".
        lblItemNum.gameObject.SetActive(param.num > 1);

        base.Show(callBack);
    }


    //--------------------------------------------------
    // 画面消滅
    public override void Hide()
    {
        // アニメーション開始
        viewAnimator.Play(HashIDPopupFadeOut);
    }

    //--------------------------------------------------
    private void OnClickClose(ClickableObj sender)
    {
        // アニメーション開始
        Hide();
    }

    // アニメ終了時呼ばれる
    public void FinishHideAnimationPopup()
    {
        FinishHideAnimation();

        if (PopUpActCallBack != null)
        {
            // Always reports 0; the confirm popup's OnCloseDonePopup ignores this value.
            PopUpActCallBack(0);
        }

        //routineをとめる
        StopCoroutine(routine);
        if(effAnimator != null)
        {
            Destroy(effAnimator.gameObject);
            effAnimator = null;
        }
        //オブジェクト破棄
        Destroy(gameObject);
    }
}
