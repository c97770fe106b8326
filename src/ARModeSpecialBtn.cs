using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// Production mode button that ignores clicks while locked, blinking, used or disabled. When the
/// click action finishes, it passes 4 to ArmsMake.ActionModeSelBtn, then resets itself and restores
/// hover only if the pointer is still over it.
/// </summary>
public class ARModeSpecialBtn : UGUIMenuButton {
	
	private ArmsMake armsMake;
	
	private ArmsMake _ArmsMake
	{
		get { return armsMake ?? (armsMake = GameObject.Find("ArmsMakeDisp").GetComponent<ArmsMake>()); }
	}
	
	protected override void OnClickUp()
	{

		if (lockFlag || isBlink || isUsed || !isEnable) {
			return;
		}

		SetIsLockClickableObj (true);
		base.OnClickUp();	
	}
	
	protected override void ActionDone()
	{
		if (_ArmsMake != null) {
			_ArmsMake.ActionModeSelBtn(4);
		}
		
		base.Prepare();
		
		if(base.IsPointerIn()){
			base.OnPointerEnter();
		}
	}
}
