/// <summary>
/// 破棄できる所持装備の共通部分 (InvArmsOwnList の各要素).
/// </summary>
public class DiscardEquipBase
{
	public int uid { get; set; }			// 所持装備のユニークID
	public string name { get; set; }
	public int fuel { get; set; }			// 破棄で得る資材
	public int amm { get; set; }
	public int steel { get; set; }

	/// <summary>
	/// Client-side selection flag, not one of the data members; it starts false and changes only
	/// through SetIsSelected.
	/// </summary>
	private bool isSelected;

	public bool GetIsSelected()
	{
		return isSelected;
	}

	public void SetIsSelected(bool selected)
	{
		isSelected = selected;
	}
}
