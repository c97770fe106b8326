/*
 * A menu button whose finished click action runs the all-check action of the ArmsDiscard component
 * on the scene object named "ArmsDiscardDisp". OnClickUp locks clickable objects before the base
 * click handling. ActionDone releases that lock, re-prepares the button and restores the hover
 * state if the pointer is still over it.
 */
using Quarotor.Common.GUI;
using UnityEngine;

public class ARDiscardAllCheckBtn : UGUIMenuButton
{
    protected GameObject env;
    private ArmsDiscard armsDiscard;

    private ArmsDiscard _ArmsDiscard
    {
        get
        {
            // The lookup is cached once found; while the object is missing, every access searches
            // the scene again and returns null.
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
            // Skipped when no ArmsDiscard is found, but the lock is still released below.
            this._ArmsDiscard.ActionAllCheckBtn();
        }
        SetIsLockClickableObj(false);
        base.Prepare();
        if (base.IsPointerIn())
        {
            base.OnPointerEnter();
        }
    }
}
