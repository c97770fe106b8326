namespace Quarotor.Common.Purchase
{
	/// <summary>
	/// 購入処理後の結果ステータス
	/// </summary>
	public enum PurchaseResultStat
	{
		/// <summary>特になし（MarketError含む）</summary>
		None = -1,
		
		/// <summary>購入成功</summary>
		BillingSuccess,
		
		/// <summary>課金エラー</summary>
		MarketError,
		
		/// <summary>課金ストア初期化失敗</summary>
		InitBillingFail,
		
		/// <summary>ストア実行失敗</summary>
		MarketFail,

		/// <summary>商品が利用できない</summary>
		BillingItemUnavailable,
		
		/// <summary>商品をすでに所有している</summary>
		BillingItemAlreadyOwned,

		/// <summary>課金が利用できない</summary>
		BillingUnavailable,
		
		/// <summary>課金情報が入手できない</summary>
		QueryUnavailable,

		/// <summary>消費情報の通知エラー</summary>
		ConsumeFail,

		/// <summary>ユーザーキャンセル</summary>
		UserCancel,

		/// <summary>支払い失敗(クレジットカード等)</summary>
		PaymentFail,

		/// <summary>不明な課金エラー</summary>
		UnknownBillingError
	}
}
