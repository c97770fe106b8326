namespace Quarotor.Common.Network.CombatResult
{
	/// <summary>
	/// 同銀河プレイヤーの進化ボーナスの種別
	/// </summary>
	public enum EvBonusKind
	{
		/// <summary>無し</summary>
		None = -1,
		
		/// <summary>Capボーナス</summary>
		Cap = 1,
		
		/// <summary>SP Capボーナス</summary>
		SPCap = 2,
	}
}
