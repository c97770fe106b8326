using Quarotor.Common.Network;

/// <summary>
/// 遊撃司令受付中のときの情報管理クラス.
/// </summary>
public class OrderInfoRate : InfoTimerBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="OrderInfoRate"/> class.
	/// Order構造体から情報を取得.
	/// </summary>
	/// <param name="info">Quarotor.Common.Network.HMOrderInfo.</param>
	public OrderInfoRate (HMOrderInfo info) : base()
	{
		// An order carries no countdown. Its remaining time stays 0, so UpdateTimer finishes it on
		// the first update.
		infoType = HMDefine.InfoType.Order;
		this.oInfo = info;
	}
}
