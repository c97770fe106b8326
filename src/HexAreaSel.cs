/*
 * Lists a prefecture's sortie destinations as buttons and records the one the player picks.
 * CreateHexMap clones the hidden template once per Grid in AreaSelectView.hexData. A click stores
 * that grid's id and type and sets AreaSelectView.asstat to 1 for that view to act on.
 * CheckDispBossGauge looks the stored id up again in the same grid array.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Quarotor.Common.GUI;

/// <summary>
/// ヘックス地域選択表示クラス：都道府県の出撃先（マス）一覧
/// </summary>
public class HexAreaSel : ASBaseView
{
	#region Field
	/// <summary>
	/// マスのボタンのひな形
	/// </summary>
	[SerializeField]
	UGUIMenuButton btnChipBase;

	/// <summary>
	/// 戻るボタンが押された
	/// </summary>
	public bool isPushConfBtn;

	private int selectedMapChipID = -1;
	private int selectedMapChipType;
	private List<UGUIMenuButton> listChipBtns = new List<UGUIMenuButton>();
	#endregion

	#region Property
	/// <summary>
	/// 選択中のマス（出撃ID）
	/// </summary>
	public int SelectedMapChipID
	{
		get { return selectedMapChipID; }
		set { selectedMapChipID = value; }
	}

	/// <summary>
	/// 選択中のマスの種類
	/// </summary>
	public int SelectedMapChipType
	{
		get { return selectedMapChipType; }
	}
	#endregion

	/// <summary>
	/// 都道府県のヘックスマップを作る
	/// </summary>
	public void CreateHexMap(int prefID)
	{
		// Clones from an earlier call are destroyed first, so building the map again for another
		// prefecture does not stack buttons.
		foreach (UGUIMenuButton btn in listChipBtns) {
			Destroy(btn.gameObject);
		}
		listChipBtns.Clear();
		btnChipBase.gameObject.SetActive(false);

		foreach (Grid grid in GameObject.Find("MainCamera").GetComponent<AreaSelectView>().hexData.grid) {
			UGUIMenuButton btn = Instantiate(btnChipBase);
			btn.transform.SetParent(btnChipBase.transform.parent);
			btn.transform.localScale = Vector3.one;
			btn.name = "chip" + grid.id;
			btn.gameObject.SetActive(true);
			btn.Text = grid.name;
			Grid chip = grid;
			// Each lambda holds its own chip, so a click reports the grid that built that button.
			btn.onClick = sender => OnClickChip(chip);
			listChipBtns.Add(btn);
		}
	}

	/// <summary>
	/// 選択中のマスがボスゲージを表示するか
	/// </summary>
	/// <param name="isSelected">選択中のマスを見るならtrue</param>
	public bool CheckDispBossGauge(bool isSelected)
	{
		if (!isSelected) return false;
		foreach (Grid grid in GameObject.Find("MainCamera").GetComponent<AreaSelectView>().hexData.grid) {
			// The first grid with a matching id decides. A boss value other than 1, or no match at
			// all, gives false.
			if (grid.id == selectedMapChipID) return grid.boss == 1;
		}
		return false;
	}

	/// <summary>
	/// マス決定
	/// </summary>
	private void OnClickChip(Grid chip)
	{
		selectedMapChipID = chip.id;
		selectedMapChipType = chip.type;
		GameObject.Find("MainCamera").GetComponent<AreaSelectView>().asstat = 1;
	}
}
