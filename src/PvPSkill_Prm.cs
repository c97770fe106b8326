/// <summary>
/// A unit's skill as the server sends it with a unit (PvP, raid and battle results). Field names
/// follow the server JSON. kind, type and target hold CombatSkillDef.Kind, Type and Target values.
/// </summary>
public class PvPSkill_Prm
{
	public string title { get; set; }
	public string info { get; set; }
	public int lv { get; set; }
	/// <summary> Skill class, as UnitBannerInfo.SkillClass (0 none, 1 job, 2 compound, 3 striker). </summary>
	public int cls { get; set; }
	public int kind { get; set; }
	public int type { get; set; }
	public int target { get; set; }
	public int val1 { get; set; }
	public int val2 { get; set; }
	public int val3 { get; set; }
}
