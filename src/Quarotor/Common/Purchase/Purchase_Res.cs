namespace Quarotor.Common.Purchase
{
	/// <summary>
	/// 購入APIの結果（purchase_res）
	/// </summary>
	public class Purchase_Res
	{
		/// <summary>
		/// 結果ステータス（200:正常）
		/// </summary>
		public int stat { get; set; }
	}
}
