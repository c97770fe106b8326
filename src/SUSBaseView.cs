/*
 * Base for the screen's windows: Open and Close only switch the game object on or off, and
 * subclasses may override both.
 */
using UnityEngine;

/// <summary>
/// 出撃部隊選択画面のウィンドウ基底クラス
/// </summary>
public class SUSBaseView : MonoBehaviour
{
	#region 定義
	/// <summary>
	/// ボタン押下の種類（SallyUnitSel.SALLY_UNIT_BTN_*）
	/// </summary>
	public enum ClickType
	{
		None = 0,
		SallyUnitSel = 1,
		StartBattle = 2,
		Back = 3,
	}
	#endregion

	public virtual void Open()
	{
		gameObject.SetActive(true);
	}

	public virtual void Close()
	{
		gameObject.SetActive(false);
	}
}
