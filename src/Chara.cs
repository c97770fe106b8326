/// <summary>
/// A character of the character dictionary list. Field names follow the server JSON.
/// </summary>
public class Chara
{
	public int id { get; set; }
	public int chid { get; set; }
	public string nickname { get; set; }
	public string img { get; set; }
	/// <summary> 1 garrison, 2 weapon girl. </summary>
	public int kind { get; set; }
	/// <summary> 0 for a normal character; 1 and 2 put it in the MG and EWG lists. </summary>
	public int mg_flg { get; set; }
	/// <summary> Below 0 while the character is not yet obtained. </summary>
	public int state { get; set; }
	/// <summary> Card rank shown (UnitDef.UnitRank). </summary>
	public int rank_comp { get; set; }
}
