namespace Quarotor.Common.Purchase
{
	/// <summary>
	/// 未処理のQooApp購入情報（SaveData.qooAppReceiptList）
	/// </summary>
	[System.Serializable]
	public class QooAppReceipt
	{
	}
}
