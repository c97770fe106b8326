/// <summary>
/// 限定製造1つ分の設定 (Limited.gacha の要素).
/// </summary>
public class MakeArmsGacha
{
	public int id { get; set; }
	public int type { get; set; }					// IVResDefine.GachaType
	public string name { get; set; }
	public int need_item { get; set; }				// SP製造材
	public int need_rapid { get; set; }			// 高速製造材
	public int need_mat { get; set; }				// 燃料・弾薬・鋼材それぞれ
	public WGMakeChara[] recommend { get; set; }	// おすすめ武器娘
}
