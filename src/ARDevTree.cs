/// <summary>
/// 装備開発ツリー (InvArmsDevTree / InvArmsTreeUnlock の応答).
/// </summary>
public class ARDevTree
{
	public Node[] lists { get; set; }
	public InvestBaseInfo.ItemNum item { get; set; }		// 所持開発資材 (makeitem)

	/// <summary>
	/// ツリーの1項目. state は IVResDefine.ICON_STATUS_*.
	/// </summary>
	public class Node
	{
		public int id { get; set; }
		public int lv { get; set; }				// 1〜5
		public int kind { get; set; }				// IVResDefine.ICON_TYPE_*
		public int state { get; set; }
		public int fuel { get; set; }
		public int amm { get; set; }
		public int steel { get; set; }
		public int item { get; set; }				// 必要開発資材
		public ARMakeArmList.Arm[] arms { get; set; }	// 開発で作れるようになる装備
	}
}
