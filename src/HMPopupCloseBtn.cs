using UnityEngine;
using Quarotor.Common.GUI;

/// <summary>
/// HOMEのポップアップを閉じるボタン. Once the press has finished blinking, it reports
/// HOME_POPUP_BTN_CLOSE to HomeView, which closes the popup.
/// </summary>
public class HMPopupCloseBtn : UGUIMenuButton
{
	#region Member
	private HomeView main;
	#endregion // Member

	#region Method
	protected override void ActionDone()
	{
		base.ActionDone();
		if (main == null)
		{
			main = GameObject.Find("HomeView").GetComponent<HomeView>();
		}
		main.hmstat = HomeView.HOME_POPUP_BTN_CLOSE;
	}
	#endregion // Method
}
