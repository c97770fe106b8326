/*
 * Popup that shows a unit's six banner slots, a warning when the unit count is zero, and a radar
 * chart of its total power. Start hooks the close button. SetUnitData rebuilds the 2 by 3 banner
 * grid from a template panel and fills the slot named by each member's idx. Closing plays the hide
 * animation, after which PopUpActCallBack(0) is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Quarotor.Common.GUI;
using Quarotor.Common.Util;
using GenAudioRes;

public class UnitCheckPopup : BasePopup
{
    // 要素数
    private const int lineNum = 2;
    /// <summary>
    /// lineNum rows by ColNum columns give six slots, numbered 1 to 6 row by row.
    /// </summary>
    private const int ColNum = 3;

    [SerializeField]
    private Text lblCaution;        // キャプション
    [SerializeField]
    protected UGUIMenuButton btnClose;     // 閉じるボタン
    [SerializeField]
    private PVPUnitRow playerUnitRow;       // ステータス表示用
    [SerializeField]
    private UnitBannerPanel baseBannerPnl;
    /// <summary>
    /// Offset between neighbouring slots: x per column, y per row.
    /// </summary>
    [SerializeField]
    private Vector2 GapPos = Vector2.zero;
    [SerializeField]
    protected RaderChart raderChart;     // レーダーチャート

    private List<UnitBannerPanel> listBannerPnl = new List<UnitBannerPanel>();

    public PVPUnitRow PlayerUnitRow {
        get { return playerUnitRow; }
    }

    // Use this for initialization
    protected virtual void Start()
    {

        FindLockClick();

        GetComponentInsts();

        //戻るボタン
        if (btnClose != null)
        {
            btnClose.onClick = OnClickClose;
        }

    }

    /// <summary>
    /// UnitBannerPanelを6つ生成してlistに入れておく
    /// </summary>
    private void CreateBanner()
    {
        listBannerPnl.Clear();
        int battalionNo = 1;    //大隊番号（1から始まる）

        for (int i = 0; i < lineNum; i++)
        {
            for (int j = 0; j < ColNum; j++)
            {
                var bannerPnl = Instantiate(baseBannerPnl);
                bannerPnl.CashTransform.SetParent(baseBannerPnl.CashTransform.parent);
                bannerPnl.CashTransform.localScale = Vector3.one;
                var vec = baseBannerPnl.CashTransform.localPosition;
                // Slot position is the template's plus GapPos scaled by column and row; for i 1
                // and j 2 it is battalion 6 at template plus (2·GapPos.x, GapPos.y), with z 0.
                vec = new Vector3(vec.x + GapPos.x * j, vec.y + GapPos.y * i);
                bannerPnl.CashTransform.localPosition = vec;
                bannerPnl.SetBattalionNo(battalionNo);
                bannerPnl.CashGameObject.SetActive(true);
                bannerPnl.ClearPanel();   // デフォルトは非表示

                listBannerPnl.Add(bannerPnl);

                battalionNo++;
            }
        }
    }

    /// <summary>
    /// ユニット情報を追加する
    /// </summary>
    /// <param name="members"></param>
    /// <param name="sprites"></param>
    public void SetUnitData(List<UnitMember> members, List<Sprite> sprites)
    {
        CreateBanner();

        for (int i = 0; i < members.Count; i++)
        {
            // members[i].idx picks the slot, so idx must run from 1 to 6; sprites must be in the
            // same order as members because both are read at index i.
            listBannerPnl[members[i].idx - 1].ChangeBase((UnitDef.UnitKindValid)members[i].kind);
            listBannerPnl[members[i].idx - 1].SetBanner(sprites[i]);
            listBannerPnl[members[i].idx - 1].SetCharaLv(members[i].lv);
            // Only the first skill's title is shown; a member with no skills shows スキルなし.
            if (members[i].skill.Count > 0)
            {
                listBannerPnl[members[i].idx - 1].SetSkill(members[i].skill[0].title, "");
            }
            else
            {
                listBannerPnl[members[i].idx - 1].SetSkill("スキルなし", "");
            }
        }
    }

    /// <summary>
    /// 閉じるボタン 押下時処理
    /// </summary>
    /// <param name="sender"></param>
    protected virtual void OnClickClose(ClickableObj sender)
    {
        LockClick();
        Hide();

    }

    /// <summary>
    /// 選抜部隊数をチェック
    /// </summary>
    /// <param name="unitNum"></param>
    public void CheckUnitNum(int unitNum)
    {
        //0体の場合に警告を表示
        if (unitNum == 0)
        {
            // The caution is only turned on here; a nonzero count leaves it as it was.
            lblCaution.enabled = true;
            lblCaution.text = FriendDef.NotInSelecUnitMsg;
        }
    }

    /// <summary>
    /// レーダーチャート
    /// </summary>
    /// <param name="tp"></param>
    public void CreateRaderChart(TotalPower tp)
    {
        //レベル補正値を設定
        int[] params1 = ConvertUtil.CsvToArrayInt(tp.ch_rate);      //ランク値,HP＋,火力＋,装甲＋,回避＋,命中＋,雷撃＋,射程,索敵
        // ch_rate and ch_val arrive as CSV text and are split into int arrays before the chart is
        // built.
        raderChart.SetParams(params1);
        params1 = ConvertUtil.CsvToArrayInt(tp.ch_val);             //火力・装甲・回避・命中
        raderChart.SetDispStatus(params1);
        raderChart.CreateChart();
        raderChart.SetDispPower("総合戦力:" + tp.total);
        raderChart.SetRank(tp.rank);
    }

    protected override void FinishHideAnimProcess()
    {
        // Reports action 0 to the popup's callback once the hide animation ends.
        PopUpActCallBack(0);
    }
}
