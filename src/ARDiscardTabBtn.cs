/*
 * A tab button that asks the ArmsDiscard instance to switch to the tab in its type field when
 * clicked.
 */
using Quarotor.Common.GUI;
using UnityEngine;

public class ARDiscardTabBtn : UGUIMenuButton
{
    public int type;

    protected override void OnClickUp()
    {
        SetIsLockClickableObj(true);
        base.OnClickUp();
    }

    protected override void ActionDone()
    {
        if(ArmsDiscard.RefInstance != null)
        {
            ArmsDiscard.RefInstance.SwitchTab(type);
        }
        SetIsLockClickableObj(false);
        base.Prepare();
        OnPointerEnter();
    }
}
