/*
 * Switches between two furniture lists for rearranging a room. The buy list keeps entries whose
 * own is 0 and shows their price. The change list keeps the rest and marks the pieces that are
 * placed. Refresh refills the rows from Main.ListData onto the buttons List/Row0, Row1… and reuses
 * them. Update polls those buttons and passes the first pressed row to Main.SelectFurniture,
 * flagged as a purchase in buy mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// 模様替えの家具一覧. 購入一覧(未所持の家具と価格)と変更一覧(所持している家具)を切り替え、
/// 選んだ家具を RearrangeRoomView に渡す.
/// </summary>
public class FurnitureListDisp : MonoBehaviour
{
	#region const
	/// <summary> 購入一覧 </summary>
	public const int FURNITURE_LIST_BUY = 1;
	/// <summary> 変更一覧 </summary>
	public const int FURNITURE_LIST_CHANGE = 2;
	#endregion

	#region field
	[SerializeField]
	private Text lblTitle;
	[SerializeField]
	private Text lblCoin;

	private int listMode = FURNITURE_LIST_BUY;
	private List<UGUIMenuButton> rowBtns = new List<UGUIMenuButton>();
	private List<RearrangeRoomView.FurnitureData> rows = new List<RearrangeRoomView.FurnitureData>();
	private RearrangeRoomView main;
	#endregion

	#region property
	private RearrangeRoomView Main
	{
		get { return main ?? (main = GameObject.Find("MainCamera").GetComponent<RearrangeRoomView>()); }
	}
	#endregion

	#region unity
	void Update()
	{
		for (int i = 0; i < rows.Count; i++)
		{
			if (rowBtns[i].ClickAction())
			{
				// The button is made pressable again before the hand-off, and the return allows at
				// most one selection per frame.
				rowBtns[i].Prepare();
				Main.SelectFurniture(rows[i], listMode == FURNITURE_LIST_BUY);
				return;
			}
		}
	}
	#endregion

	#region public
	/// <summary>
	/// 一覧の切り替え (1:購入 2:変更)
	/// </summary>
	public void ActionSelBtn(int selBtn)
	{
		listMode = selBtn;
		Refresh();
	}

	/// <summary>
	/// 一覧の表示を作り直す
	/// </summary>
	public void Refresh()
	{
		RearrangeRoomView.ResRearrangeList data = Main.ListData;
		bool isBuy = listMode == FURNITURE_LIST_BUY;
		lblTitle.text = isBuy ? "家具購入" : "家具変更";
		lblCoin.text = data.coin.ToString();
		rows.Clear();
		foreach (RearrangeRoomView.FurnitureData f in data.list)
		{
			if ((f.own == 0) == isBuy)
			{
				rows.Add(f);
			}
		}
		// Runs to the larger count so that buttons left from a longer earlier list are hidden. A
		// button is fetched only when i equals the cached count; for example, 3 rows and 2 cached
		// buttons fetch Row2.
		for (int i = 0; i < System.Math.Max(rows.Count, rowBtns.Count); i++)
		{
			if (i == rowBtns.Count)
			{
				rowBtns.Add(transform.FindChild("List/Row" + i).GetComponent<UGUIMenuButton>());
			}
			rowBtns[i].gameObject.SetActive(i < rows.Count);
			if (i < rows.Count)
			{
				RearrangeRoomView.FurnitureData f = rows[i];
				rowBtns[i].Text = isBuy ? f.name + " " + f.price : f.name + (Main.IsPlaced(f) ? " (配置中)" : string.Empty);
			}
		}
	}
	#endregion
}
