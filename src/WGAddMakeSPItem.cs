/// <summary>
/// 製造画面から買える製造材 (WGMakeLineInfo の purchase_make / purchase_makesp).
/// </summary>
public class WGAddMakeSPItem
{
	public int gno { get; set; }				// ショップ商品番号
	public string sku { get; set; }				// 購入の商品ID (ショップの商品と同じく)
	public string name { get; set; }
	public string info { get; set; }
	public int price { get; set; }
	public SHPItemDetail[] dtl { get; set; }
}
