/*
 * Shows a unit window with a two-by-three grid of banner panels cloned from a template, plus a
 * radar chart of total power. SetData and SetPVPData both rebuild the grid, clear each banner and
 * fill the banner at each member's idx. Only SetPVPData shows a skill title. CreateRaderChart
 * fills the chart from comma-separated rate and value strings.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using CombatResult = Quarotor.Common.Network.CombatResult;
using Quarotor.Common.Resource;

public class UnitDispWindow : BaseWindow {

    [SerializeField]
    protected Animator animator;

    [SerializeField]
    protected RaderChart raderChart;

    /// <summary>
    /// The grid has lineNum rows by ColNum columns, giving six banners.
    /// </summary>
    protected const int lineNum = 2;
    protected const int ColNum = 3;
    [SerializeField]
    protected PVPUnitRow unitRow;

    public PVPUnitRow UnitRow { get { return unitRow; } }

    [SerializeField]
    protected UnitBannerPanel baseBannerPnl;

    /// <summary>
    /// Column j adds GapPos.x*j and row i adds GapPos.y*i, so with a gap of (200, -100), row 1
    /// column 2 lands at the template plus (400, -100).
    /// </summary>
    [SerializeField]
    protected Vector2 GapPos = Vector2.zero;

    protected List<UnitBannerPanel> listBannerPnl = new List<UnitBannerPanel>();

    private bool parentShifted = false;

    protected virtual void CreateBanner()
    {
        // Banners from an earlier call are destroyed before the list is cleared, so each
        // SetData leaves only six.
        for (int i = 0; i < listBannerPnl.Count; i++)
        {
            Destroy(listBannerPnl[i].CashGameObject);
        }
        listBannerPnl.Clear();

        // Battalion numbers run 1 to 6 row by row, so row 0 gets 1 to 3 and row 1 gets 4 to 6.
        int unit_id = 1;
        for (int i = 0; i < lineNum; ++i)
        {
            for (int j = 0; j < ColNum; ++j)
            {
                UnitBannerPanel dtlRow = (UnitBannerPanel)Instantiate(baseBannerPnl);
                dtlRow.CashTransform.SetParent(baseBannerPnl.CashTransform.parent);
                dtlRow.CashTransform.localScale = Vector3.one;

                Vector3 pos = baseBannerPnl.CashTransform.localPosition;
                // The two-argument Vector3 constructor sets z to 0.
                pos = new Vector3(pos.x + GapPos.x * j, pos.y + GapPos.y * i);
                dtlRow.CashTransform.localPosition = pos;

                dtlRow.SetBattalionNo(unit_id);
                unit_id++;

                dtlRow.CashGameObject.SetActive(true);
                listBannerPnl.Add(dtlRow);
            }
        }
    }

    public virtual void SetData(List<CombatResult.Member> member, List<Sprite> sprites)
    {
        CreateBanner();

        Transform cashParents = baseBannerPnl.CashTransform.parent;
        Vector3 pos = cashParents.localPosition;
        // The parent moves up 40 only on the first call, so calling it again keeps the grid in
        // place.
        if (!parentShifted)
        {
            pos.y = pos.y + 40;
            cashParents.localPosition = pos;
            parentShifted = true;
        }

        for (int i = 0; i < listBannerPnl.Count; i++)
        {
            listBannerPnl[i].ClearPanel();
        }

        for (int ii = 0; ii < member.Count; ii++)
        {
            // idx is 1-based and matches the battalion number, so idx 4 maps to listBannerPnl[3],
            // row 1 column 0; an idx outside 1 to 6 throws. sprites is read by the member's
            // position in the list.
            listBannerPnl[member[ii].idx - 1].ChangeBaseColor(member[ii].kind);
            listBannerPnl[member[ii].idx - 1].SetBanner(sprites[ii]);
            listBannerPnl[member[ii].idx - 1].SetCharaLv(member[ii].start_lv);
            // In this path every filled banner shows the no-skill text.
            listBannerPnl[member[ii].idx - 1].SetSkill("スキルなし", string.Empty);
        }
    }

    public virtual void SetPVPData(List<CombatResult.Member> member, List<Sprite> sprites)
    {
        CreateBanner();

        for (int i = 0; i < listBannerPnl.Count; i++)
        {
            listBannerPnl[i].ClearPanel();
        }

        for (int ii = 0; ii < member.Count; ii++)
        {
            listBannerPnl[member[ii].idx - 1].ChangeBaseColor(member[ii].kind);
            listBannerPnl[member[ii].idx - 1].SetBanner(sprites[ii]);
            listBannerPnl[member[ii].idx - 1].SetCharaLv(member[ii].start_lv);
            // Only the first skill's title is shown; an empty skill list shows the no-skill text.
            if (member[ii].skill.Count > 0)
            {
                                    listBannerPnl[member[ii].idx - 1].SetSkill(member[ii].skill[0].title, string.Empty);
            }
            else
            {
                listBannerPnl[member[ii].idx - 1].SetSkill("スキルなし", string.Empty);
            }
        }
    }

    #region Rader
    //  **  総合力表記を作る
    public void CreateRaderChart(TotalPower etp)
    {
        // The rates become the chart parameters and the values become the shown status, both
        // before CreateChart; the total and rank are set afterwards.
        int[] intArray = ConvertUtil.CsvToArrayInt(etp.ch_rate);
        raderChart.SetParams(intArray);

        intArray = ConvertUtil.CsvToArrayInt(etp.ch_val);
        raderChart.SetDispStatus(intArray);

        // レーダーチャート作成
        raderChart.CreateChart();

        raderChart.SetDispPower(etp.total);

        raderChart.SetRank(etp.rank);
    }
    #endregion
}
