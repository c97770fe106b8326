/*
 * A menu button that locks clicks on release and, once its action finishes, sets ivstat to HOME on
 * the InvestigationView attached to the main camera.
 */
using Quarotor.Common.GUI;
using UnityEngine;


public class WGAddMaterialDoneBtn :  UGUIMenuButton
{
	InvestigationView main	= null;

	private InvestigationView Main
	{
		get{
			if(main == null){
				main = Camera.main.gameObject.GetComponent<InvestigationView>();
			}
			return	main;
		}
	}

	protected override void OnClickUp()
	{
		SetIsLockClickableObj( true );
		base.OnClickUp();
	}

	override protected void ActionDone()
	{
		Main.ivstat = (int)STAT.HOME;
	}
}
