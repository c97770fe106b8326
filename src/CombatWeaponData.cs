/// <summary>
/// Combat data of one weapon. Kept in CombatGameData's JSON, so members stay plain.
/// </summary>
public class CombatWeaponData
{
	/// <summary>
	/// Hit effect of a weapon. The value indexes CombatDef.BannerDamageParticlePaths, and banner
	/// slots list weapons in this order.
	/// </summary>
	public enum EffectType {
		Cannon,
		Missile,
	}

	public string weaponName { get; set; }
	/// <summary> Weapon kind, as the equipment icon type of a weapon slot. </summary>
	public int kind { get; set; }
	public EffectType effType { get; set; }
	/// <summary> Damage against each target class, one entry per range. </summary>
	public int[] atk_InfactryWithRangeTable { get; set; }
	public int[] atk_ArmoredWithRangeTable { get; set; }
	public int[] atk_AviationWithRangeTable { get; set; }
}
