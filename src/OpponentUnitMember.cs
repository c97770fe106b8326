/// <summary>
/// プレイヤー編成情報クラス
/// </summary>
public class OpponentUnitMember
{
	/// <summary>
	/// OpponentNode treats the member whose idx is 1 as the leader and shows its banner.
	/// </summary>
	public int idx { get; set; }
	public int chid { get; set; }
	public string name { get; set; }
	public int max_hp { get; set; }
	public int hp { get; set; }
	public int uni_type { get; set; }
	public int state { get; set; }
	public string img { get; set; }
	public int mrg { get; set; }
}
