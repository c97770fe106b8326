using System.Collections;
using Quarotor.Common.Purchase;
using Quarotor.Foundation;

/// <summary>
/// Entry point for buying an item from the shop and the PVP stamina popup. Every request ends in
/// one call of the given callback.
/// </summary>
public class Purchase : SingletonMonoBehaviour<Purchase>
{
	#region 購入要求
	/// <summary>
	/// Pays with real money: the store flow of PurchaseVirtualMoney (start on the server, store
	/// purchase, update, finish) runs and reports through onResult.
	/// </summary>
	public void RequestPayment(StoreItem item, PurchaseVirtualMoney.OnPurchaseResult onResult)
	{
		SingletonMonoBehaviour<PurchaseVirtualMoney>.Instance.StartPurchase(item, onResult);
	}

	/// <summary>
	/// Pays with the virtual money balance on the server. That payment flow is not written yet, so
	/// this reports an Error result, one frame later as a server answer would come: callers set
	/// their waiting step after the request and must not get the answer before it.
	/// </summary>
	public void RequestVMtoItemPayment(StoreItem item, PurchaseVirtualMoney.OnPurchaseResult onResult)
	{
		var result = new ResultPayment();
		result.phase = ResultPayment.Phase.Start;
		result.status = ResultPayment.Status.Error;
		result.statDetail = PurchaseResultStat.MarketFail;
		result.msg = "VM payment is not available: " + item.sku;
		StartCoroutine(WaitAndReport(result, onResult));
	}

	private IEnumerator WaitAndReport(ResultPayment result, PurchaseVirtualMoney.OnPurchaseResult onResult)
	{
		yield return null;
		if (onResult != null)
		{
			onResult(result);
		}
	}
	#endregion
}
