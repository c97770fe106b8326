/// <summary>
/// Combat definitions shared by the combat, result and home screens. CombatMode and
/// CombatCloseReason also arrive as ints in the server's result JSON.
/// </summary>
public static class CombatDef
{
	#region 定義
	/// <summary> Kind of battle. </summary>
	public enum CombatMode {
		normal,		// 通常出撃.
		maneuver,	// 演習.
		pvp,		// PvP.
		raid,		// レイド.
	}

	/// <summary> Why a battle ended. </summary>
	public enum CombatCloseReason {
		HeadquartersFall,	// 司令部陥落.
		LeaderDefeated,		// 隊長撃破.
		UnitsDestruction,	// 全滅.
		Judgment,			// 判定.
		Evacuation,			// 撤退.
	}

	/// <summary> Outcome of a battle, as reported to analytics. </summary>
	public enum Result {
		Win,
		Lose,
		Evacuation,
	}

	/// <summary>
	/// Result code sent to the server in a battle result's res field.
	/// </summary>
	public enum PostResultType {
		Winner = 1,		// 勝利.
		Retreat = 2,	// 撤退.
	}

	/// <summary>
	/// Side of a combat unit, as the values of CombatUnitObj.Position.
	/// </summary>
	public static class Position {
		public const CombatUnitObj.Position player = CombatUnitObj.Position.Player;
	}

	/// <summary>
	/// Rows of the combat info panels: unit parameters, then equipment slots. The value indexes
	/// InfoTypeTitleStr.
	/// </summary>
	public enum InfomationType {
		ParamAtkToInfantry,
		ParamAtkToArmor,
		ParamAtkToAviation,
		ParamDef,
		ParamMove,
		ParamDex,
		ParamEva,
		ParamLuck,
		ParamAmmo,
		EquipMainWeapon,
		EquipSubWeapon1,
		EquipSubWeapon2,
		EquipArmor,
		EquipSubArmor,
		EquipItem,
		EquipRifle,
		EquipAntiArmor,
		EquipAntiAviation,
		EquipVehicle,
		EquipVehicleWeapon,
		EquipWeaponName,
		EquipOtherName,
	}
	#endregion

	#region 表示
	/// <summary> Title of each InfomationType, in its order. </summary>
	public static readonly string[] InfoTypeTitleStr = new string[] {
		"対歩兵火力",
		"対装甲火力",
		"対航空火力",
		"防御",
		"移動",
		"命中",
		"回避",
		"運",
		"弾数",
		"主兵装",
		"補助兵装1",
		"補助兵装2",
		"装甲",
		"補助装甲",
		"携行品",
		"小銃",
		"対装甲火器",
		"対航空火器",
		"車両/ヘリ",
		"車載火器",
		"武器名",
		"その他",
	};

	/// <summary>
	/// Damage particle prefab of a unit banner for each CombatWeaponData.EffectType, in its order.
	/// </summary>
	public static readonly string[] BannerDamageParticlePaths = new string[] {
		"Prefabs/CombatView/Effect/UnitBanner/DamageCannon",
		"Prefabs/CombatView/Effect/UnitBanner/DamageMissile",
	};
	#endregion
}
