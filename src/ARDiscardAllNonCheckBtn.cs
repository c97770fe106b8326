/*
 * Mirrors the all-check button but calls ArmsDiscard.ActionAllNonCheckBtn when its click action
 * finishes. Clickable objects stay locked from OnClickUp until ActionDone, which then re-prepares
 * the button and re-enters the hover state if the pointer remains over it.
 */
using Quarotor.Common.GUI;
using UnityEngine;

public class ARDiscardAllNonCheckBtn : UGUIMenuButton
{
    protected GameObject env;
    private ArmsDiscard armsDiscard;

    private ArmsDiscard _ArmsDiscard
    {
        get
        {
            // Found by name on first use and cached; a missing object yields null, so the action
            // below is skipped.
            if (this.armsDiscard == null)
            {
                this.env = GameObject.Find("ArmsDiscardDisp");
                if (this.env != null)
                {
                    this.armsDiscard = this.env.GetComponent<ArmsDiscard>();
                }
            }
            return this.armsDiscard;
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnClickUp()
    {
        SetIsLockClickableObj(true);
        base.OnClickUp();
    }

    protected override void ActionDone()
    {
        if (this._ArmsDiscard != null)
        {
            this._ArmsDiscard.ActionAllNonCheckBtn();
        }
        SetIsLockClickableObj(false);
        // Prepare resets the button before hover is re-applied; otherwise the pressed look could
        // remain after the action.
        base.Prepare();
        if (base.IsPointerIn())
        {
            base.OnPointerEnter();
        }
    }
}
