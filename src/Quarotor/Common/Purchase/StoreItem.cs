namespace Quarotor.Common.Purchase
{
	/// <summary>
	/// Product handed to a purchase: store sku, shown name and price, count, and game money number.
	/// </summary>
	public class StoreItem
	{
		public string sku;
		public string name;
		public int num;
		public int price;
		public int gno;
		public StoreProductType type;
	}
}
