/// <summary>
/// One reward of a battle, a raid or a PVP class-up ("rwd" list). Member names are the JSON keys.
/// </summary>
public class RewardItem
{
	public int type { get; set; }
	public int id { get; set; }
	public string name { get; set; }
	public int num { get; set; }

	/// <summary>
	/// Icon cache key "type_id", e.g. type 3 and id 15 give "3_15"; the icon bundle does not depend
	/// on num.
	/// </summary>
	public string GetKey()
	{
		return string.Format("{0}_{1}", type, id);
	}
}
