using UnityEngine;
using Quarotor.Common.GUI;

/// <summary>
/// 修理ライン画面のポップアップ「いいえ」ボタン. 押下後に画面へ取り消しを伝え、ポップアップを閉じる.
/// </summary>
public class RLPopupNoBtn : UGUIMenuButton
{
	/// <summary>
	/// 取り消し: RepairLineView に伝え、ポップアップを閉じる
	/// </summary>
	public void ClickAnimSet()
	{
		GameObject.Find("MainCamera").GetComponent<RepairLineView>().popupAct = RepairLineView.PopupActNo;
		Destroy(GetComponentInParent<BasePopup>().gameObject);
	}
}
