using System.Collections.Generic;

/// <summary>
/// A unit member as the server sends it in a sortie unit, an enemy unit or a PvP/friend unit.
/// Field names follow the server JSON and have to stay as they are.
/// </summary>
public class UnitMember
{
	/// <summary> Place in the unit, 1 for the leader. </summary>
	public int idx { get; set; }
	public int uid { get; set; }
	public int cid { get; set; }
	public string nickname { get; set; }
	public string img { get; set; }
	public string voice { get; set; }
	/// <summary> 1-based kind (UnitDef.UnitKindValid). </summary>
	public int kind { get; set; }
	/// <summary> Class code (UnitDef.UnitClass). </summary>
	public int cls { get; set; }
	public int lv { get; set; }
	public int state { get; set; }
	public int hp_max { get; set; }
	public int hp { get; set; }
	public int mrg { get; set; }
	public int striker { get; set; }
	public int cost_fel { get; set; }
	public int cost_amn { get; set; }
	/// <summary> Critical rates; a sortie's boost item raises both when cr_e is above 0. </summary>
	public int cr_e { get; set; }
	public int cr_b { get; set; }
	public List<PvPSkill_Prm> skill { get; set; }
}
