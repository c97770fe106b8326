/*
 * Shows the raid battle result window. SetData fills the title, boss level and name, discoverer,
 * this battle's and total damage, and a character image. On a win it shows material and item
 * rewards and plays Win; on a loss it hides the rewards, shows a fixed failure message and plays
 * Lose. The result view closes the window through OnClickCloseRaidRwd, either from the close
 * button or after 25 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using CombatResult = Quarotor.Common.Network.CombatResult;
using Quarotor.Common.Resource;

public class BRRaidReward : BaseWindow
{
    [SerializeField]
    private Image imgChara;

    #region Title
    /// <summary>
    /// Only the third and fourth labels get new text, but all four take the result color.
    /// </summary>
    [SerializeField]
    private Text lblTitle1;

    [SerializeField]
    private Text lblTitle2;

    [SerializeField]
    private Text lblTitle3;

    [SerializeField]
    private Text lblTitle4;
    #endregion

    [SerializeField, Header("RaidBoss")]
    private Image imgBoss;

    [SerializeField]
    private Text lblBossLv;

    [SerializeField]
    private Text lblBossName;

    [SerializeField]
    private Text lblEncName;

    [SerializeField, Header("Player")]
    private Text lblDmg;

    [SerializeField]
    private Text lblTotalDmg;

    #region Rewards
    [SerializeField, Header("Rewards")]
    private GameObject goRwd;

    [SerializeField]
    private RewardItemPnl RwdFuel;

    [SerializeField]
    private RewardItemPnl RwdAmm;

    [SerializeField]
    private RewardItemPnl RwdStl;

    [SerializeField]
    private ScrollRect scrRwd;

    [SerializeField]
    private Transform transRewards;
    #endregion

    #region Lose

    [SerializeField, Header("Lose")]
    private Text lblFailedMsg;
    #endregion

    #region Buttons

    [SerializeField, Space(20f)]
    private UGUIMenuButton btnClose;

    #endregion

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

    /// <summary>
    /// Both default to white, so the win and loss titles look the same unless the inspector sets
    /// them.
    /// </summary>
    [SerializeField]
    private Color colorSuccess = Color.white;

    [SerializeField]
    private Color colorFailed = Color.white;

    #region Animation Hash ID.
    private readonly int HashIDWin = Animator.StringToHash("Win");
    private readonly int HashIDLose = Animator.StringToHash("Lose");
    #endregion

    public void SetData(CombatResult.RaidInfo raidData, bool isWin)
    {
        // The close handler is wired here, not in Start.
        if (btnClose != null) { btnClose.onClick = OnClickClose; }
        SetTitle(isWin);
        SetBossName(raidData.boss_info.name);
        SetLv(raidData.boss_info.lv);
        // The boss sprite comes from the result view's unit resource manager, not from raidData.
        imgBoss.sprite = btlResultView._BRUnitResManager.GetBossSDSprite();
        SetEncName(raidData.discoverer, raidData.relation);
        SetChara(isWin);
        SetDamage(raidData.dmg);
        SetTotalDmg(raidData.dmg_total);
        // The close timer starts for both a win and a loss.
        StartCoroutine(WaitForClick());
        if (isWin)
        {
            SetMaterial(raidData.rwd.mg_mat);
            SetRewards(raidData.rwd.rwd);
            animator.Play(HashIDWin);
        }
        else
        {
            // 報酬物は見せない
            goRwd.SetActive(false);

            // 負けちゃったメッセージをだす。
            lblFailedMsg.enabled = true;
            lblFailedMsg.text = "手ごわい相手でしたね…！\n" +
                                "態勢を整えてから再び挑みましょう！";

            animator.Play(HashIDLose);
        }
    }

    #region Publics

    private void SetTitle(bool isWin)
    {
        if (isWin)
        {
            lblTitle3.text = "成";
            lblTitle4.text = "功";

            lblTitle1.color = colorSuccess;
            lblTitle2.color = colorSuccess;
            lblTitle3.color = colorSuccess;
            lblTitle4.color = colorSuccess;
        }
        else
        {
            lblTitle3.text = "失";
            lblTitle4.text = "敗";

            lblTitle1.color = colorFailed;
            lblTitle2.color = colorFailed;
            lblTitle3.color = colorFailed;
            lblTitle4.color = colorFailed;
        }
    }

    private void SetMaterial(MagumaMaterial lMat)
    {
        RwdFuel.SetNum(lMat.fuel);
        RwdAmm.SetNum(lMat.amm);
        RwdStl.SetNum(lMat.steel);
    }

    private void SetRewards(List<RewardItem> rwdList)
    {
        // The first item sits at BRRwdBasePos and each next one 85 lower; the content height
        // starts at 85 and grows 85 per item, so 3 items give 340.
        Vector3 pos = BRDefine.BRRwdBasePos;
        float content_y = 85f;

        foreach (RewardItem rwdData in rwdList)
        {
            // The prefab is loaded for each item, and its icon is looked up in the resource
            // manager by item id.
            RewardItemPnl RwdItem = Instantiate(Resources.Load<RewardItemPnl>("Prefabs/RaidView/RewardItem"));
            RwdItem.SetTransform(pos, transRewards);
            RwdItem.SetReward(rwdData, btlResultView._BRUnitResManager.GetIconSprite(rwdData.id));

            // 座標調整
            pos.y -= 85f;
            content_y += 85f;
        }

        // Content
        Vector2 scrContent = scrRwd.content.sizeDelta;
        scrContent.y = content_y;
        scrRwd.content.sizeDelta = scrContent;
        // A normalized position of 1 scrolls the list to its top.
        scrRwd.verticalNormalizedPosition = 1f;
    }

    private void SetBossName(string bossName)
    {
        lblBossName.text = bossName;
    }

    private void SetLv(int lv)
    {
        lblBossLv.text = "Lv." + lv;
    }

    /// <summary>
    /// An encType of 1 appends a tag to the name; any other value adds nothing.
    /// </summary>
    private void SetEncName(string name, int encType = 0)
    {
        lblEncName.text = "発見者：" + name;

        switch (encType)
        {
            case 1: lblEncName.text += "[戦友]"; break;
            default: break;
        }
    }

    private void SetDamage(int dmg)
    {
        // Clamped to 0..100, e.g. -5 shows 0 and 130 shows 100.
        if (dmg <= 0) { dmg = 0; }
        if (dmg >= 100) { dmg = 100; }

        lblDmg.text = string.Format("今回与えたダメージ：{0}%", dmg);
    }

    private void SetTotalDmg(int totalDmg)
    {
        if (totalDmg <= 0) { totalDmg = 0; }
        if (totalDmg >= 100) { totalDmg = 100; }

        lblTotalDmg.text = string.Format("与えたダメージ合計：{0}%", totalDmg);
    }

    /// <summary>
    /// A win and a loss load different images from Resources.
    /// </summary>
    private void SetChara(bool isWin)
    {
        imgChara.enabled = true;

        if (isWin)
        {
            imgChara.sprite = Resources.Load<Sprite>("Images/LoadingView/Tips/ichigaya_02");
        }
        else
        {
            imgChara.sprite = Resources.Load<Sprite>("Images/LoadingView/Tips/ichigaya_03");
        }
    }

    /// <summary>
    /// レイド戦勝利時のジングルを鳴らす
    /// </summary>
    public void PlayVictoryJingle()
    {
        // These jingle methods are public and are not called from within this class.
        soundManager.PlayJingle(GenAudioRes.JingleClip.RaidWin);
    }

    /// <summary>
    /// レイド戦失敗時のジングルを鳴らす
    /// </summary>
    public void PlayLoseJingle()
    {
        soundManager.PlayJingle(GenAudioRes.JingleClip.RaidLose);
    }

    #endregion

    #region OnEvent

    private void OnClickClose(ClickableObj sender)
    {
        btlResultView.OnClickCloseRaidRwd();
    }
    #endregion

    #region Coroutine

    private IEnumerator WaitForClick()
    {
        yield return new WaitForSeconds(25);
        // Ends the same way as the close button does.
        btlResultView.OnClickCloseRaidRwd();
    }
    #endregion
}
