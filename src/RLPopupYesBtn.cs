using UnityEngine;
using Quarotor.Common.GUI;

/// <summary>
/// 修理ライン画面のポップアップ「はい」ボタン. 押下後に画面へ決定を伝え、ポップアップを閉じる.
/// </summary>
public class RLPopupYesBtn : UGUIMenuButton
{
	/// <summary>
	/// 決定: RepairLineView に伝え、ポップアップを閉じる
	/// </summary>
	public void ClickAnimSet()
	{
		GameObject.Find("MainCamera").GetComponent<RepairLineView>().popupAct = RepairLineView.PopupActYes;
		Destroy(GetComponentInParent<BasePopup>().gameObject);
	}
}
