/// <summary>
/// A weapon of a combat unit: its data and the name shown when it attacks.
/// </summary>
public class CombatWeaponObj
{
	public CombatWeaponData Data { get; set; }

	public string GetWeaponName()
	{
		return Data.weaponName;
	}
}
