/*
 * Fills the ability panel once from AppData's player data at Start, and on a close click asks the
 * first Organization found in the scene to destroy this popup.
 */
using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.GUI;

/// <summary>
/// 対人編成で開くプレイヤーのアビリティ一覧. 閉じるボタンで編成画面(Organization)に破棄してもらう.
/// </summary>
public class PlayerAbilityPopup : MonoBehaviour
{
	#region Member
	[SerializeField]
	private PlayerAbilityPanel abilityPanel;	// アビリティ一覧
	[SerializeField]
	private UGUIMenuButton btnClose;			// 閉じるボタン
	#endregion // Member

	#region Unity
	void Start()
	{
		abilityPanel.UpdateAbility(SingletonMonoBehaviour<AppData>.Instance.playerPersonalData.abl);
	}

	void Update()
	{
		// Polled every frame; closing needs an Organization in the scene.
		if (btnClose.ClickAction()) {
			FindObjectOfType<Organization>().DestroyPlayerAbilityPopup();
		}
	}
	#endregion // Unity
}
