using System.Collections;
using Quarotor.Common.Purchase;
using Quarotor.Foundation;
using Quarotor.Common.Network;

/// <summary>
/// Entry point for buying an item from the shop and the PVP stamina popup. Every request ends in
/// one call of the given callback.
/// </summary>
public class Purchase : SingletonMonoBehaviour<Purchase>
{
	#region 購入要求
	/// <summary>
	/// Pays with real money: the store flow of PurchaseVirtualMoney (start on the server, store
	/// purchase, update, finish) runs and reports through onResult. The manager is made from its
	/// prefab if no view has made it yet.
	/// </summary>
	public void RequestPayment(StoreItem item, PurchaseVirtualMoney.OnPurchaseResult onResult)
	{
		PurchaseVirtualMoney.CreateInstance().StartPurchase(item, onResult);
	}

	/// <summary>
	/// Pays with the virtual money balance on the server: start (a token), update (the server
	/// spends the balance or refuses), finish (the item is given). Reports through onResult.
	/// </summary>
	public void RequestVMtoItemPayment(StoreItem item, PurchaseVirtualMoney.OnPurchaseResult onResult)
	{
		StartCoroutine(VMtoItemPayment(item, onResult));
	}

	private IEnumerator VMtoItemPayment(StoreItem item, PurchaseVirtualMoney.OnPurchaseResult onResult)
	{
		var result = new ResultPayment();
		result.status = ResultPayment.Status.Error;
		result.statDetail = PurchaseResultStat.PaymentFail;

		// 開始: トークン取得
		result.phase = ResultPayment.Phase.Start;
		var start = new PurchaseStartReqParam();
		start.sku = item.sku;
		start.price = item.price;
		yield return PostAndWait(WWWDef.APIType.VMPurchaseStart, start);
		var startRes = Response<PurchaseStartResParam>();
		if (startRes == null || startRes.purchase_res.stat != StatOK || string.IsNullOrEmpty(startRes.tkn))
		{
			Report(result, onResult);
			yield break;
		}

		// 更新: 残高から支払い
		result.phase = ResultPayment.Phase.Update;
		var update = new PurchaseUpdateReqParam();
		update.tkn = startRes.tkn;
		yield return PostAndWait(WWWDef.APIType.VMPurchaseUpdate, update);
		var updateRes = Response<PurchaseUpdateResParam>();
		if (updateRes == null || updateRes.purchase_res.stat != StatOK)
		{
			Report(result, onResult);
			yield break;
		}

		// 終了: アイテム付与
		var finish = new PurchaseFinishReqParam();
		finish.tkn = startRes.tkn;
		yield return PostAndWait(WWWDef.APIType.VMPurchaseFinish, finish);
		var finishRes = Response<PurchaseFinishResParam>();
		if (finishRes != null && finishRes.purchase_res.stat == StatOK)
		{
			result.status = ResultPayment.Status.Success;
			result.statDetail = PurchaseResultStat.BillingSuccess;
		}
		Report(result, onResult);
	}

	/// <summary> purchase_res.stat の正常値 </summary>
	private const int StatOK = 200;
	private string responseJson;

	private IEnumerator PostAndWait<T>(WWWDef.APIType api, T param)
	{
		WWWManager net = SingletonMonoBehaviour<WWWManager>.Instance;
		responseJson = null;
		if (!net.PostRequest<T>(api, param))
		{
			yield break;
		}
		while (net.WWWState == WWWDef.WWWState.Connecting || net.WWWState == WWWDef.WWWState.ErrorEvent)
		{
			yield return null;
		}
		if (net.Result == WWWDef.Result.Success)
		{
			responseJson = net.GetReponsJSON();
		}
		else
		{
			net.InitParams();
		}
	}

	private T Response<T>() where T : class
	{
		return responseJson == null ? null : JsonUtil.Deserialize<T>(responseJson);
	}

	private void Report(ResultPayment result, PurchaseVirtualMoney.OnPurchaseResult onResult)
	{
		if (onResult != null)
		{
			onResult(result);
		}
	}
	#endregion
}
