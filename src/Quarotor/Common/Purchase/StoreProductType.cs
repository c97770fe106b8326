namespace Quarotor.Common.Purchase
{
	/// <summary>
	/// 商品タイプ
	/// </summary>
	public enum StoreProductType
	{
		/// <summary>消費型</summary>
		Consumable,

		/// <summary>非消費型</summary>
		NonConsumable,

		/// <summary>サブスクリプション型</summary>
		Subscription
	}
}
