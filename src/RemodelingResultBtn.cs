using UnityEngine;
using Quarotor.Common.GUI;

public class RemodelingResultBtn : SpriteMenuButton 
{
	// Update is called once per frame
	protected override void Update () 
	{
        base.Update();
	}
    /// <summary>
    /// Marks the button as selected when its action completes instead of running any further
    /// action.
    /// </summary>
    protected override void ActionDone()
    {
        isSelect = true;
    }
}
