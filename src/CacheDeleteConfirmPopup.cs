/*
 * A confirmation popup that also reports a view event under its full type name when shown, and
 * destroys its GameObject once hidden.
 */
using Quarotor.Common;
using UnityEngine;

public class CacheDeleteConfirmPopup : GeneralConfirmPopup
{
	public override void Show(BasePopup.PopupActCallBack callBack)
	{
		this.isLockScreen = true;
		this.gameObject.SetActive(true);
		this.GetComponentInsts();
		this.PopUpActCallBack = callBack;
		
		UAEventSender.SendViewCallEvent(this.GetType().FullName);
	}
	
	public override void FinishHideAnimation() 
	{
		base.FinishHideAnimation();
		GameObject.Destroy(this.gameObject);
	}
}
