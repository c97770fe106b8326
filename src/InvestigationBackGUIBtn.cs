/*
 * A uGUI back button: release sets the click lock, and when the action completes it runs
 * DoBackViewEff on the InvestigationView fetched lazily from the main camera, then clears the
 * lock.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using Quarotor.Common.Debug;

public class InvestigationBackGUIBtn : UGUIMenuButton
{
	private InvestigationView main;
	
	// メイン処理クラス
	private InvestigationView Main {
		get {
			if (ReferenceEquals(main, null)) {
				main = Camera.main.gameObject.GetComponent<InvestigationView>();
			}
			return this.main;
		}
	}

	protected override void OnClickUp()
	{
		SetIsLockClickableObj(true);
		base.OnClickUp();
	}
	
	protected override void ActionDone()
	{
		if (this.Main != null) {
			this.Main.DoBackViewEff();
		}
		SetIsLockClickableObj(false);
	}
}
