/*
 * Like the done button, this returns the main camera's InvestigationView to HOME. It also records
 * itemNum as buyItemId.
 */
using Quarotor.Common.GUI;
using UnityEngine;


public class WGBuyMaterialBtn :  UGUIMenuButton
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

	/// <summary>
	/// Copied into buyItemId each time the action finishes.
	/// </summary>
	public int	itemNum = 0;

	protected override void OnClickUp()
	{
		SetIsLockClickableObj( true );
		base.OnClickUp();
	}

	override protected void ActionDone()
	{
		Main.ivstat = (int)STAT.HOME;
		Main.buyItemId = itemNum;
	}
}
