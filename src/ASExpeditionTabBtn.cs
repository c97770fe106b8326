/*
 * Rebuilds the scene's jurisdiction area list with the sortie or dispatch mode flipped, if the
 * list exists, then re-arms the button.
 */
using UnityEngine;
using Quarotor.Common.GUI;

/// <summary>
/// 派遣タブボタン：管轄地域一覧を出撃・派遣で切り替える
/// </summary>
public class ASExpeditionTabBtn : UGUIMenuButton
{
	/// <summary>
	/// タブ切り替え
	/// </summary>
	protected override void ActionDone()
	{
		JurisdictionAreaSel jrsAreaSel = FindObjectOfType<JurisdictionAreaSel>();
		if (jrsAreaSel != null) {
			jrsAreaSel.CreateScrollView(!jrsAreaSel.IsSally);
		}
		Prepare();
	}
}
