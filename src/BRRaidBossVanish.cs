/*
 * Shows the window played when a raid boss has vanished. SetData sets the boss image.
 * PlayPerformance plays the Show animation and a jingle, and starts a 25-second timer that sends
 * the result view Home. The Return and Sally buttons pick Home or Sally on the same view before
 * that.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Resource;

public class BRRaidBossVanish : BaseWindow
{
    #region 参照するオブジェクトなど
    private BattleResultView refBtlResultView;
    /// <summary>
    /// Found on the main camera at first use and cached until it becomes null.
    /// </summary>
    private BattleResultView btlResultView
    {
        get
        {
            if (refBtlResultView == null)
            {
                refBtlResultView = Camera.main.GetComponent<BattleResultView>();
            }
            return refBtlResultView;
        }
    }

    private Animator refAnimator;
    private Animator animator
    {
        get
        {
            if (refAnimator == null)
            {
                refAnimator = GetComponent<Animator>();
            }
            return refAnimator;
        }
    }
    #endregion

    [SerializeField]
    private Image imgBoss;

    #region Buttons
    [SerializeField]
    private UGUIMenuButton btnReturn;

    [SerializeField]
    private UGUIMenuButton btnSally;
    #endregion

    #region Animation Hash ID.
    /// <summary>
    /// Despite the field name, this is the hash of the Show state.
    /// </summary>
    private readonly int HashIDVanish = Animator.StringToHash("Show");
    #endregion

    protected override void Start()
    {
        base.Start();
        InitBtns();
    }
    private void InitBtns()
    {
        // An unassigned button is skipped; Return leads Home and Sally leads to Sally.
        if (btnReturn != null) { btnReturn.onClick = OnClickReturn; }
        if (btnSally != null) { btnSally.onClick = OnClickSally; }
    }

    #region OnClick

    private void OnClickReturn(ClickableObj sender)
    {
        btlResultView.SelectNextAct(BRDefine.SelectesAction.Home);
    }

    private void OnClickSally(ClickableObj sender)
    {
        btlResultView.SelectNextAct(BRDefine.SelectesAction.Sally);
    }
    #endregion

    #region Public

    public void SetData(Sprite spriteBoss)
    {
        imgBoss.sprite = spriteBoss;
    }

    /// <summary>
    /// レイドボスが消失したときの演出
    /// </summary>
    public void PlayPerformance()
    {
        animator.Play(HashIDVanish);

        PlayJingle();

        // Idle画面に戻す用タイマー
        StartCoroutine(WaitForClick());
    }

    #endregion

    #region 音
    private void PlayJingle()
    {
        soundManager.PlayJingle(GenAudioRes.JingleClip.ExpeditionFailed);
    }
    #endregion

    #region Coroutine
    private IEnumerator WaitForClick()
    {
        // WaitForSeconds counts scaled game time; after 25 seconds Home is picked without any
        // input.
        yield return new WaitForSeconds(25);
        btlResultView.SelectNextAct(BRDefine.SelectesAction.Home);
    }
    #endregion
}
