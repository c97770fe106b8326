/// <summary>
/// 所持している携行品.
/// </summary>
public class Carring : DiscardEquipBase
{
	/// <summary>
	/// Public get/set auto-properties, so each one can be filled in after construction.
	/// </summary>
	public int iid { get; set; }
	public int kind { get; set; }
	public string info { get; set; }
}
