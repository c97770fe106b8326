/*
 * A start button that finds the ArmsDiscard component on the "ArmsDiscardDisp" object and sends it
 * the start action when a click completes. Clicks are locked from release until the action has
 * been handled.
 */
using Quarotor.Common.GUI;
using UnityEngine;

public class ARDiscardStartBtn : UGUIMenuButton
{
    protected GameObject env;
    private ArmsDiscard armsDiscard;
    private ArmsDiscard _ArmsDiscard
    {
        get
        {
            // The scene search repeats on every access until the object is found, and then the
            // cached component is reused.
            if (armsDiscard == null)
            {
                env = GameObject.Find("ArmsDiscardDisp");
                if (env != null)
                {
                    armsDiscard = env.GetComponent<ArmsDiscard>();
                }
            }
            return armsDiscard;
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
        if (_ArmsDiscard != null)
        {
            _ArmsDiscard.ActionSelBtn(ArmsDiscard.IV_AR_DIS_BTN_START);
        }
        SetIsLockClickableObj(false);
        base.Prepare();
        if (IsPointerIn()) OnPointerEnter();
    }
}
