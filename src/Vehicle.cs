/// <summary>
/// 所持している車両.
/// </summary>
public class Vehicle : DiscardEquipBase
{
	public int vid { get; set; }
	public int kind { get; set; }
	public int cls { get; set; }			// UODef.UnitClassStr の添字
	public int cost_fuel { get; set; }
	public int move { get; set; }
	public int add_def { get; set; }
	public int add_avo { get; set; }
}
