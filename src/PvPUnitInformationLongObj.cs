using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 対人戦陣用の長いユニットパネル. UnitInformationLongObjに対人編成の印の表示を足したもの.
/// </summary>
public class PvPUnitInformationLongObj : UnitInformationLongObj
{
	#region Member
	[SerializeField]
	private Image imgPvPSelected;				// 対人編成済みの印
	#endregion // Member

	#region Method
	/// <summary>
	/// パネル情報を更新.
	/// </summary>
	/// <param name="battalionState">部隊の状態</param>
	/// <param name="spt">バナー</param>
	/// <param name="isView">対人編成済みの印を出すか</param>
	public void MakePanel(int battalionState, Sprite spt, bool isView)
	{
		MakePanel(battalionState, spt);
		imgPvPSelected.gameObject.SetActive(isView);
	}
	#endregion // Method
}
