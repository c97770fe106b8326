/*
 * Shows the raid boss appearance window on the battle result screen. SetData sets the boss image
 * and a fixed message, plays the Appear animation and an alert sound. The three buttons, wired in
 * Start, each pass a different next action to the BattleResultView found on the main camera.
 */
using UnityEngine;
using UnityEngine.UI;

using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Resource;

public class BRRaidApper : BaseWindow
{
    private BattleResultView refBtlResultView;
    /// <summary>
    /// Looked up on the main camera at first use and cached; it is fetched again if the cached
    /// reference becomes null.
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

    [SerializeField]
    private Image imgBoss;

    [SerializeField]
    private Text lblMessage;

    [SerializeField]
    private AudioClip seAlart;

    #region Animation Hash ID.
    private readonly int HashIDAppear = Animator.StringToHash("Appear");
    #endregion

    private Animator refAnimator;
    /// <summary>
    /// The same lazy cache, for the Animator on this object.
    /// </summary>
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

    #region Buttons

    [SerializeField, Header("Buttones")]
    private UGUIMenuButton btnBtl;

    [SerializeField]
    private UGUIMenuButton btnReturn;

    [SerializeField]
    private UGUIMenuButton btnSally;

    #endregion

    protected override void Start()
    {
        base.Start();
        InitBtns();
    }
    private void InitBtns()
    {
        // Buttons left unassigned are skipped. btnBtl picks RaidBattle, btnReturn picks Home and
        // btnSally picks Sally, and each assignment replaces the button's earlier handler.
        if (btnBtl != null) { btnBtl.onClick = OnClickBtl; }
        if (btnReturn != null) { btnReturn.onClick = OnClickClose; }
        if (btnSally != null) { btnSally.onClick = OnClickSally; }
    }

    #region On Events
    private void OnClickBtl(ClickableObj sender)
    {
        btlResultView.SelectNextAct(BRDefine.SelectesAction.RaidBattle);
    }

    private void OnClickSally(ClickableObj sender)
    {
        btlResultView.SelectNextAct(BRDefine.SelectesAction.Sally);
    }

    private void OnClickClose(ClickableObj sender)
    {
        btlResultView.SelectNextAct(BRDefine.SelectesAction.Home);
    }
    #endregion
    #region Public

    /// <summary>
    /// ボスの登場メッセージなどをセットします。
    /// </summary>
    public void SetData(string bossName, Sprite bossSprite = null)
    {
        // The shown message is a fixed text.
        string msg = "マグマ軍の遊撃要塞が出現しました。";

        SetBossImg(bossSprite);
        SetMsg(msg);

        animator.Play(HashIDAppear);

        // Play sound.
        soundManager.PlaySE(seAlart);
    }
    #endregion

    #region Logic
    private void SetBossImg(Sprite bossSprite)
    {
        // The image is enabled even when bossSprite keeps its null default.
        imgBoss.enabled = true;
        imgBoss.sprite = bossSprite;
    }

    private void SetMsg(string str)
    {
        lblMessage.text = str;
    }
    #endregion
}
