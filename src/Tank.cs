/// <summary>
/// 所持している装甲.
/// </summary>
public class Tank : DiscardEquipBase
{
	/// <summary>
	/// Plain data: the class only holds these values and does not check them.
	/// </summary>
	public int aid { get; set; }
	public int eff_kind { get; set; }
	public string info { get; set; }
	public int cost_fuel { get; set; }
	public int add_def { get; set; }
	public int add_avo { get; set; }
}
