/// <summary>
/// 技術研究本部の基本情報 (InvResearchBaseInfo / InvResearchTechLevelUpdate の応答).
/// </summary>
public class InvestBaseInfo
{
	public int lv { get; set; }						// 技術研究部レベル
	public Materials mat { get; set; }				// 所持資材
	public ItemNum item { get; set; }				// 所持製造材

	/// <summary>
	/// 所持している製造材の数.
	/// </summary>
	public class ItemNum
	{
		public int makesp { get; set; }			// SP製造材
		public int rapidmake { get; set; }		// 高速製造材
		public int makeitem { get; set; }		// 開発資材
	}
}
