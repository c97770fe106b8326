/// <summary>
/// 所持している火器.
/// </summary>
public class Weapon : DiscardEquipBase
{
	/// <summary>
	/// Plain values with no checks or defaults beyond zero; whatever numbers the data holds are
	/// kept as they are.
	/// </summary>
	public int wid { get; set; }
	public int kind { get; set; }
	public int add_cost_amn { get; set; }
	public int range_short { get; set; }
	public int range_long { get; set; }
	public int atk_sol_max { get; set; }
	public int atk_amr_max { get; set; }
	public int atk_fly_max { get; set; }
	public int hit { get; set; }
	public int bullet { get; set; }
	public int reload { get; set; }
}
