/// <summary>
/// イベントポイント交換の定数.
/// </summary>
public static class eEVPConst
{
	/// <summary>
	/// 交換アイテムの種別 (the item kind of the exchange lineup, as CommonRes.IconKind).
	/// </summary>
	public enum TargetType
	{
		/// <summary>ピックアップキャラ (a character joins: CommonRes.IconKind.Character)</summary>
		Pickup = 5,
	}
}
