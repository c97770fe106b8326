/// <summary>
/// Combat data of one armor. Kept in CombatGameData's JSON.
/// </summary>
public class CombatEquipArmorData
{
	public string armorName { get; set; }
	public int durability { get; set; }
	public int maxDurability { get; set; }
	public bool isBroken { get; set; }
}
