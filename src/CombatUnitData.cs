using System.Collections.Generic;

/// <summary>
/// Combat data of one unit or headquarters. It is saved in CombatGameData's JSON while a battle
/// is suspended, so members stay plain: numbers, strings, enums and lists of data classes.
/// </summary>
public class CombatUnitData
{
	#region 定義
	/// <summary>
	/// Equipment slot index, counted from 0 over the unit's six slots: three weapons, then armor
	/// (a vehicle for infantry), sub armor (the vehicle's weapon for infantry) and accessory.
	/// </summary>
	public enum IndexType {
		ArmorOrVehicle = 3,
		SubArmorOrVehicleWeapon = 4,
		Accessory = 5,
	}
	#endregion

	#region member
	/// <summary> Place in the unit, 1 for the leader. </summary>
	public int idx { get; set; }
	public int uniqueID { get; set; }
	public string unitName { get; set; }
	public string nickName { get; set; }
	public UnitDef.UnitType unitType { get; set; }
	public UnitDef.UnitClass unitClass { get; set; }
	/// <summary> Girl type counted from 1; callers test girlType - 1. </summary>
	public int girlType { get; set; }
	public UnitDef.UnitState state { get; set; }
	public int currentHp { get; set; }
	public int maxHp { get; set; }
	public int totalDamage { get; set; }
	public int addExp { get; set; }
	public int atk_Infantry { get; set; }
	public int atk_Armor { get; set; }
	public int atk_Aviation { get; set; }
	/// <summary> Weapon name shown for a raid boss's area attack. </summary>
	public string extraArmsName { get; set; }
	public List<CombatWeaponData> weapons { get; set; }
	public List<CombatEquipVehicleData> vehicles { get; set; }
	public List<CombatEquipArmorData> armors { get; set; }
	public List<CombatItemData> items { get; set; }
	/// <summary> Skills; only the first one's values are read, and its val3 marks a used once-only skill. </summary>
	public List<PvPSkill_Prm> skill { get; set; }
	/// <summary> Set when a skill fired on the current attack. </summary>
	public bool IsSkillJudge { get; set; }
	/// <summary> Set once a turn-start skill has fired. </summary>
	public bool turnSkillActivate { get; set; }
	#endregion
}
