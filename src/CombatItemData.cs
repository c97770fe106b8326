/// <summary>
/// Combat data of one carried item. Kept in CombatGameData's JSON.
/// </summary>
public class CombatItemData
{
	/// <summary>
	/// Item kind; the value is also the equipment icon type of an item slot.
	/// </summary>
	public enum Kind {
		DamageControll = 1,	// ダメコン.
	}

	public int uniqueID { get; set; }
	public string itemName { get; set; }
	public Kind kindType { get; set; }
	/// <summary> Effect value; a damage-control item has used its effect once this is 0 or less. </summary>
	public int effectValue1 { get; set; }
	public bool isUsed { get; set; }
}
