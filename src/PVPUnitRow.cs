/*
 * A row header for a PVP unit. The setters fill player name, level, title and unit name, each
 * skipping a label that is not assigned. TransUnitPanels exposes the transform for the unit
 * panels.
 */
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

public class PVPUnitRow : UGUIPanel {
    #region vraiable

    [Header("Player Status")] [SerializeField]
    Text lblPlayerName;

    [SerializeField] Text lblLV;

    [SerializeField] Text lblTitle;

    [SerializeField] Text lblUnitName;

    [SerializeField] Image imgUnitNameBase;

    [Header("Unit")] [SerializeField] Transform transUnitPanels;

    public Transform TransUnitPanels {
        get { return transUnitPanels; }
    }

    #endregion

    #region PVPUnitRow

    public void SetTransform(Transform parentTransform) {
        this.transform.SetParent(parentTransform);
        // Scale and position are reset after parenting so the row sits at its new parent's origin
        // at unit scale.
        this.transform.localScale = Vector3.one;
        this.transform.localPosition = Vector3.zero;
    }

    public void SetPlayerName(string name = null) {
        if (lblPlayerName != null) {
            lblPlayerName.text = name;
        }
    }

    public void SetPlayerLV(int lv = 0) {
        if (lblLV != null) {
            // The null check is done here; the string overload writes to lblLV without one.
            SetPlayerLV(lv.ToString());
        }
    }

    public void SetPlayerLV(string lv) {
        lblLV.text = string.Format("Lv.{0}", lv);
    }

    public void SetPlayerTitle(string title = null) {
        if (lblTitle != null) {
            lblTitle.text = title;
        }
    }

    public void SetUnitName(string unitName = null) {
        if (lblUnitName != null) {
            lblUnitName.text = unitName;
        }

        if (imgUnitNameBase != null) {
            // The name base image is turned on even when unitName is null.
            imgUnitNameBase.enabled = true;
        }
    }

    #endregion
}
