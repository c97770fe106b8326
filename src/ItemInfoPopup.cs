/*
 * Shows one item's icon, name, description and count, and reports the player's choice to the
 * callback passed to Show. SetItem fills the display, and Show hands the callback to the base
 * class, wires both buttons and then opens the popup. Each button passes its Action value to the
 * callback as an int.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// アイテム情報ポップアップ：アイテムの説明を出し、使うか閉じるかを選ばせる
/// </summary>
public class ItemInfoPopup : BasePopup
{
	#region 定義
	/// <summary>
	/// 閉じたときの操作（コールバックの actTag）
	/// </summary>
	public enum Action
	{
		/// <summary> 何もせず閉じた </summary>
		Close = 0,
		/// <summary> 使うを選んだ（一覧を取り直す） </summary>
		Mod,
	}
	#endregion

	#region Field
	[SerializeField] Image imgIcon;
	[SerializeField] Text lblName;
	[SerializeField] Text lblInfo;
	[SerializeField] Text lblNum;
	[SerializeField] UGUIMenuButton btnUse;
	[SerializeField] UGUIMenuButton btnClose;
	#endregion

	/// <summary>
	/// 表示するアイテムを設定する
	/// </summary>
	public void SetItem(ItemInfo info, Sprite icon)
	{
		imgIcon.sprite = icon;
		lblName.text = info.name;
		lblInfo.text = info.info;
		lblNum.text = info.num.ToString();
		// A count of 0 leaves the use button disabled.
		btnUse.IsEnable = info.num > 0;
	}

	public override void Show(PopupActCallBack callBack)
	{
		base.Show(callBack);
		btnUse.onClick = sender => Close(Action.Mod);
		btnClose.onClick = sender => Close(Action.Close);
		ShowPopup();
	}

	private void Close(Action act)
	{
		// With no callback set, a press on either button does nothing here.
		if (PopUpActCallBack != null) {
			PopUpActCallBack((int)act);
		}
	}
}
