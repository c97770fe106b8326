/*
 * Unit list button on the sally selection screen: a click release locks clickable objects. When
 * the action completes, it sends sallyUnitID to SallyUnitSel, which is found lazily on the
 * SallyUnitSelect scene object, then resets and redraws the hover state.
 */
using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.GUI;

public class SallyUnitCell : UGUIMenuButton 
{
    protected GameObject env;
    private SallyUnitSel sallyUnitSel;

    public int sallyUnitID;

    private SallyUnitSel _SallyUnitSel
    {
        get
        {
            if (sallyUnitSel == null)
            {
                env = GameObject.Find("SallyUnitSelect");

                if (env != null)
                {
                    sallyUnitSel = env.GetComponent<SallyUnitSel>();
                }
            }

            return sallyUnitSel;
        }

    }

    protected override void OnClickUp()
    {
        SetIsLockClickableObj(true);

        base.OnClickUp();
    }

    //ボタンの選択があった時
    protected override void ActionDone()
    {

        if(_SallyUnitSel != null)
        {
            _SallyUnitSel.ActionSelBtn((int)SallyUnitSel.ClickType.SallyUnitSel, sallyUnitID);
        }


        Prepare();

        // マウスオーバー状態の表示を行う
        OnPointerEnter();
    }
}
