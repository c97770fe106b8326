namespace Quarotor.Common.Purchase
{
	/// <summary>
	/// Outcome of a payment, handed to the OnPurchaseResult callback.
	/// </summary>
	public class ResultPayment
	{
		/// <summary>
		/// Unknown is the default, so a result no branch has set does not read as Success.
		/// </summary>
		public enum Status
		{
			Unknown = 0,
			Success,
			Error,
			Timeout,
			NetworkError,
		}

		/// <summary>
		/// Step of the purchase flow (PurchaseVirtualMoney.paymentPhase).
		/// </summary>
		public enum Phase
		{
			Init = 0,
			Start,
			Update,
			Retry,
		}

		public Status status = Status.Unknown;
		public Phase phase = Phase.Init;
		public PurchaseResultStat statDetail = PurchaseResultStat.None;
		public string msg = string.Empty;
	}
}
