using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// アイテム一覧のボタン：アイテムのアイコン・名前・所持数を表示する
/// </summary>
public class UseItemButton : UGUIMenuButton
{
	#region Field
	/// <summary>
	/// アイコン
	/// </summary>
	[SerializeField]
	Image imgIcon;

	/// <summary>
	/// 所持数
	/// </summary>
	[SerializeField]
	Text lblNum;

	/// <summary>
	/// 表示中のアイテム
	/// </summary>
	public ItemInfo itemInfo;
	#endregion

	#region Property
	/// <summary>
	/// 表示するか
	/// </summary>
	public bool IsVisible
	{
		set { gameObject.SetActive(value); }
	}
	#endregion

	/// <summary>
	/// アイテムを設定する
	/// </summary>
	public void SetUseItem(ItemInfo info, Sprite icon)
	{
		itemInfo = info;
		imgIcon.sprite = icon;
		Text = info.name;
		lblNum.text = info.num.ToString();
	}
}
