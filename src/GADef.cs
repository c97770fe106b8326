using Quarotor.Common.Network;

/// <summary>
/// GoogleAnalytics定義.
/// This build holds no tracking IDs: every category answers an empty ID, so
/// GoogleAnalyticsEventSender drops its events and no relay request is made.
/// </summary>
public static class GADef
{
	#region Definition
	/// <summary>
	/// イベントカテゴリ.
	/// </summary>
	public enum Categories
	{
		Login,
		Load,
		Tutorial,
		Scene,
		Purchase,
		Investigation,
		Organization,
		Repair,
		Exit,
		Suspend,
		Resume,
		CombatUseItem,
		CbtStart,
		CbtClose,
		CbtEvacuate,
		CbtWinDest,
		CbtWinHq,
		CbtWinJudge,
		CbtWinLeader,
		CbtLoseHq,
		CbtLoseJudge,
		CbtLoseLeader,
		MnvrStart,
		MnvrClose,
		MnvrWinHq,
		MnvrWinJudge,
		MnvrWinLeader,
		MnvrLoseHq,
		MnvrLoseJudge,
		MnvrLoseLeader,
		PVPStart,
		PVPClose,
		PVPWinDest,
		PVPWinHq,
		PVPWinJudge,
		PVPWinLeader,
		PVPLoseHq,
		PVPLoseJudge,
		PVPLoseLeader,
		RaidStart,
		RaidClose,
		RaidWinDest,
		RaidWinHq,
		RaidWinJudge,
		RaidWinLeader,
		RaidLoseHq,
		RaidLoseJudge,
		RaidLoseLeader,
	}

	/// <summary>
	/// 戦闘中使用アイテム (sent by name as the event label).
	/// </summary>
	public enum CombatItem
	{
	}
	#endregion // Definition

	#region Method
	/// <summary>
	/// カテゴリのトラッキングID (none in this build: empty).
	/// </summary>
	public static string GetTrackingID(Categories category)
	{
		return string.Empty;
	}

	/// <summary>
	/// カテゴリのプロパティ番号.
	/// </summary>
	public static int GetPropIndex(Categories category)
	{
		return 0;
	}

	/// <summary>
	/// プラットフォームに合わせてトラッキングIDを更新 (there are none to switch).
	/// </summary>
	public static void RefreshTrackingIDs(WWWDef.Platform platform)
	{
	}
	#endregion // Method
}
