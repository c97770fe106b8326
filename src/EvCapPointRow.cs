/*
 * Fills one row of the event point list with a thumbnail, a name and points, and tells the caller
 * whether the detail is of the addition kind.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using CombatResult = Quarotor.Common.Network.CombatResult;
using Quarotor.Common.Resource;

public class EvCapPointRow : UGUIPanel
{
    [SerializeField]
    private Image imgSD;

    [SerializeField]
    private Text lblName;

    [SerializeField]
    private Text lblCapPoint;

    /// <summary>
    /// SetDetailData
    /// </summary>
    public bool SetInfo(CombatResult.EvPtDetail detail, Sprite sprite)
    {
        // A detail of kind 2 recolors the points label with a fixed color and returns true; any
        // other kind keeps the label color and returns false.
        const int kind = 2; // 加算対象

        imgSD.enabled = true;
        imgSD.sprite = sprite;

        lblName.text = detail.name;
        lblCapPoint.text = detail.pt.ToString();
        if (detail.kind == kind)
        {
            lblCapPoint.color = new Color(0.165f, 0.808f, 0.867f);
            return true;
        }

        return false;
    }
}
