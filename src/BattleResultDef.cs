/// <summary>
/// Phases and steps of the battle result screen. BattleResultView keeps both as ints: brmode
/// holds a ViewPhase, brstep a BattleResultType.
/// </summary>
public class BattleResultDef
{
	#region 定義
	/// <summary>
	/// Screen of the result shown now, or the scene it leaves for (Home, Pvp, Raid, SallyType).
	/// Values start at 1: brmode 0 marks the first frame, before any phase is chosen.
	/// </summary>
	public enum ViewPhase {
		Exp = 1,		// 経験値.
		Item,			// 獲得アイテム.
		PointGet,		// PvPポイント.
		Spoils,			// 鹵獲.
		Pt,				// イベントポイント.
		Unit,			// 入手キャラ.
		Comp,			// エリア制圧.
		OpenArea,		// エリア解放.
		RaidBossApper,	// レイドボス出現.
		RaidReward,		// レイド報酬.
		Home,			// ホームへ.
		Pvp,			// PvPへ.
		Raid,			// レイドへ.
		SallyType,		// 再出撃 (エリア選択へ).
	}

	/// <summary>
	/// Step inside a phase, grouped by phase in the order the screens run.
	/// </summary>
	public enum BattleResultType {
		// 経験値.
		Exp,
		Tuto,
		WinMVP,
		ExpGauge,
		MvpString,
		TapX,
		ExpTapX,
		EnemyDispStart,
		EnemyDispEnd,
		// 獲得アイテム.
		Item,
		WaitRewardLoad,
		CreateReward,
		ClickRewardNextBtn,
		// PvPポイント.
		PointGet,
		PointWait,
		PointGive,
		PointChara,
		PointGaugeStart,
		PointGaugeWait,
		PointClassUpStart,
		PointClassUpWait,
		PointClassUpEnd,
		PointWinMVP,
		// 鹵獲.
		Sproils,
		SpoilsChertEffWait,
		SpoilsNextWait,
		SpoilsEnd,
		// イベントポイント.
		Pt,
		PtClickNext,
		// 入手キャラ.
		Unit,
		UnitCharaWait,
		UnitShowLogo,
		UnitShowLogoWait,
		UnitNextWait,
		// エリア制圧.
		Comp,
		CompCseff,
		CompNextWait,
		CompNextEffWait,
		CounterCseff,
		C_CompNextWait,
		C_CompNextEffWait,
		// エリア解放.
		OpenAreaStart,
		OpenAreaEffWait,
		OpenAreaNextWait,
		OpenAreaNextEffWait,
		// レイド.
		RaidBossApper,
		RaidBossAppard,
		RaidBossClick,
		RaidReward,
		RaidRewardClick,
		// 相手戦力 (PvP): OnClickDispEnemy sets EnemyDispStart in every mode.
		PVPEnmDispStart = EnemyDispStart,
	}
	#endregion
}
