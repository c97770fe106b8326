/*
 * Locks every clickable on release. When the action completes, it sets InvestigationView.ivstat to
 * IV_BTN_POPUP_START if the main camera has that view, then unlocks.
 */
using Quarotor.Common.GUI;
using UnityEngine;

/// <summary>
/// 技術研究本部の確認ポップアップの「開始」ボタン. 押されたことをInvestigationViewへ伝える.
/// </summary>
public class IVPopupStartBtn : UGUIMenuButton
{
	protected override void OnClickUp()
	{
		SetIsLockClickableObj(true);
		base.OnClickUp();
	}

	protected override void ActionDone()
	{
		InvestigationView main = Camera.main.GetComponent<InvestigationView>();
		if (main != null) {
			main.ivstat = InvestigationView.IV_BTN_POPUP_START;
		}
		SetIsLockClickableObj(false);
	}
}
