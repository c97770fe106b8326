namespace Quarotor.Common.Purchase
{
	/// <summary>
	/// 未処理のストア購入情報（SaveData.receiptList）
	/// </summary>
	[System.Serializable]
	public class StoreReceipt
	{
	}
}
