/*
 * Popup with a close button and two radar charts that lays out banner copies in a grid from a
 * template panel. Start wires the close button, and CreateBanner fills listBannerPnl.
 */
using Quarotor.Common.GUI;
using UnityEngine;
using System.Collections.Generic;

public class UnitAndRaderPopup : BasePopup
{
    protected const int LineNum = 2;
    protected const int ColNum = 3;
    
    [Header("Button")]
    [SerializeField]
    protected UGUIMenuButton btnClose;

    [SerializeField]
    [Header("Unit Disp")]
    protected UnitBannerPanel baseBannerPnl;

    [Header("RaderChart")]
    [SerializeField]
    protected RaderChart statusRaderChart;

    [SerializeField]
    protected RaderChart baseRaderChatrt;

    [SerializeField]
    protected Vector2 gapPos = Vector2.zero;

    protected List<UnitBannerPanel> listBannerPnl = new List<UnitBannerPanel>();

    protected virtual void Start()
    {
        if (btnClose != null)
        {
            btnClose.onClick = OnClickClose;
        }
    }

    protected void OnClickClose(ClickableObj sender)
    {
        LockClick();
        loadPanel.ShowUp();
    }

    protected virtual void CreateBanner()
    {
        listBannerPnl.Clear();

        // Builds LineNum × ColNum, so six, copies of baseBannerPnl under the same parent. Each
        // copy is offset from the template by gapPos.x per column and gapPos.y per row, with z set
        // to 0. For example, gapPos (200,-150) puts row 1, column 2 at template x+400, y-150.
        for (int i = 0; i < LineNum; i++)
        {
            for (int j = 0; j < ColNum; j++)
            {
                UnitBannerPanel copy = Instantiate(baseBannerPnl) as UnitBannerPanel;
                copy.CashTransform.SetParent(baseBannerPnl.CashTransform.parent);
                copy.CashTransform.localScale = Vector3.one;
                var vec3 = new Vector3(baseBannerPnl.CashTransform.localPosition.x + gapPos.x * j
                    , baseBannerPnl.CashTransform.localPosition.y + gapPos.y * i);
                copy.CashTransform.localPosition = vec3;
                copy.CashGameObject.SetActive(true);
                listBannerPnl.Add(copy);
            }
        }
    }

}
