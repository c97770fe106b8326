/// <summary>
/// Unit definitions shared by every screen: unit states, classes and kinds, and the asset paths of
/// a character's images. Image paths are bundle paths (leading "/") built from the character's
/// image ID, e.g. "bg_20034" with BadlyDamaged gives "/Images/Character/Stand/bg_20034_StandL_B".
/// </summary>
public static class UnitDef
{
	#region 定義
	/// <summary>
	/// Unit state. The first four are the HP states that have their own images (see
	/// UODef.bannerEnd) and match the server's state codes 0 to 3; combat results send the state
	/// as an int.
	/// </summary>
	public enum UnitState {
		None,			// 通常.
		SlightDamaged,	// 小破.
		HalfDamaged,	// 中破.
		BadlyDamaged,	// 大破.
		Crushed,		// 撃破.
		Captured,		// 鹵獲.
		Lashed,			// 鞭打ち.
		Evacuated,		// 撤退.
	}

	/// <summary>
	/// HP-only states that have images; HURT is the last of them, the same value as BadlyDamaged.
	/// </summary>
	public enum CharacterStateWithOnlyHP {
		HURT = (int)UnitState.BadlyDamaged,
	}

	/// <summary>
	/// Unit class, by the server's cls code (the same numbering as UODef.UnitClass and
	/// UODef.UnitClassStr).
	/// </summary>
	public enum UnitClass {
		Infantry = 1,					// 歩兵.
		Armar = 2,						// 装甲.
		Aviation = 3,					// 航空.
		MechanizedInfantryGround = 4,	// 機械化装甲.
		MechanizedInfantryFlying = 5,	// 機械化航空.
	}

	/// <summary>
	/// Unit kind counted from 0: callers pass the server's 1-based kind minus 1.
	/// </summary>
	public enum UnitKind {
		Garrison,	// 守備隊員.
		Weapon,		// 武器娘.
	}

	/// <summary>
	/// Unit kind by the server's 1-based kind code; 0 is no unit.
	/// </summary>
	public enum UnitKindValid {
		Garrison = 1,
		Weapon = 2,
	}

	/// <summary>
	/// Card rank, by the server's rank number (0 up to 2, one card image per rank). Callers cast
	/// the number, so no member is named.
	/// </summary>
	public enum UnitRank {
	}

	/// <summary>
	/// Affiliation icon. Values 1 to 4 are battalion numbers (unit_no) cast from the server data.
	/// </summary>
	public enum UnitNum {
		PVPUnit = 5,
	}

	/// <summary>
	/// Combat unit type: a unit that acts, or the side's headquarters.
	/// </summary>
	public enum UnitType {
		Controllable,
		Headquarters,
	}

	/// <summary>
	/// A list's sort setting, kept in the save data. A new one sorts by obtain order, descending.
	/// </summary>
	public class CharaSort
	{
		public UODef.SortMenuList sortMenu;
		public SortUtil.OrderMenuList orderMenu;

		public CharaSort()
		{
			sortMenu = UODef.SortMenuList.Get;
			orderMenu = SortUtil.OrderMenuList.Descending;
		}
	}

	const int MaxLv = 99;
	const string StandRootPath = "/Images/Character/Stand/";
	const string StandLibraryRootPath = "/Images/Character/StandLibrary/";
	const string CombatBannerIconRootPath = "/Images/Character/CombatBannerIcon/";
	const string SDRootPath = "/Images/Character/SD/";
	const string KindIconPath = "Images/Common/CharacterInfo/icon_kind_";
	const string ClassIconPath = "Images/Common/StatusIcon/icon_class_";
	const string PVPUnitIconPath = "Images/Common/CharacterInfo/icon_daitai_pvp";
	#endregion

	#region 状態
	/// <summary>
	/// State from HP alone, by integer percent as HpBarCtrl colours the bar: 0 or less is Crushed,
	/// up to 25 BadlyDamaged, up to 50 HalfDamaged, up to 75 SlightDamaged, above that None.
	/// A maximum of 0 or less reads as None.
	/// </summary>
	public static UnitState GetCurrentStateWithOnlyHP(int hp, int hpMax)
	{
		if (hp <= 0) return UnitState.Crushed;
		if (hpMax <= 0) return UnitState.None;
		long percent = (long)hp * 100 / hpMax;
		if (percent <= 25) return UnitState.BadlyDamaged;
		if (percent <= 50) return UnitState.HalfDamaged;
		if (percent <= 75) return UnitState.SlightDamaged;
		return UnitState.None;
	}

	/// <summary>
	/// As GetCurrentStateWithOnlyHP, with HP first clamped to 0..hpMax; a maximum of 0 or less
	/// gives None.
	/// </summary>
	public static UnitState GetSafeCurrentStateWithOnlyHP(int hp, int hpMax)
	{
		if (hpMax <= 0) return UnitState.None;
		if (hp > hpMax) hp = hpMax;
		return GetCurrentStateWithOnlyHP(hp, hpMax);
	}

	/// <summary>
	/// Image-name suffix of a state: "_N", "_S", "_M", "_B" (UODef.bannerEnd). States past
	/// BadlyDamaged have no image of their own and use "_B".
	/// </summary>
	public static string GetUnitStateSuffix(UnitState state)
	{
		int index = (int)state;
		if (index < 0) index = 0;
		if (index >= UODef.bannerEnd.Length) index = UODef.bannerEnd.Length - 1;
		return UODef.bannerEnd[index];
	}

	/// <summary>
	/// State icon (Resources path) of a server state code; see UODef.GetCharacterStateImagePath.
	/// </summary>
	public static string GetUnitStateIconPath(int state)
	{
		return UODef.GetCharacterStateImagePath(state);
	}
	#endregion

	#region 画像パス
	/// <summary> Stand image bundle: "/Images/Character/Stand/{img}_StandL{state suffix}". </summary>
	public static string GetStandImagePath(UnitState state, string img)
	{
		return StandRootPath + img + "_StandL" + GetUnitStateSuffix(state);
	}

	/// <summary> Library stand image bundle: "/Images/Character/StandLibrary/{img}_StandM{state suffix}". </summary>
	public static string GetStandLibraryImagePath(UnitState state, string img)
	{
		return StandLibraryRootPath + img + "_StandM" + GetUnitStateSuffix(state);
	}

	/// <summary> 158x78 banner bundle: "/Images/Character/Banner158x78/{img}_Banner158x78{state suffix}". </summary>
	public static string Get158BannerIconPath(UnitState state, string img)
	{
		return UODef.Banner158x78BundleRootPath + img + UODef.Banner158x78Suffix + GetUnitStateSuffix(state);
	}

	/// <summary> 188x142 banner bundle: "/Images/Character/Banner188x142/{img}_Banner188x142{state suffix}". </summary>
	public static string Get188BannerIconPath(UnitState state, string img)
	{
		return UODef.Banner188x142BundleRootPath + img + UODef.Banner188x142Suffix + GetUnitStateSuffix(state);
	}

	/// <summary>
	/// Combat banner bundle "/Images/Character/CombatBannerIcon/{img}_Combat". One bundle holds
	/// every state; its sprites are named "{img}_Combat{state suffix}", so the path is the same
	/// for each state.
	/// </summary>
	public static string GetBannerIconImagePath(UnitState state, string img)
	{
		return CombatBannerIconRootPath + img + "_Combat";
	}

	/// <summary> Card bundle: "/Images/Character/Card/Normal/{img}_Card{rank suffix}". </summary>
	public static string GetNormalCardPath(UnitRank rank, string img)
	{
		return UODef.CardImageBundleRootPath + img + UODef.CardSuffix + GetUnitRankSuffix(rank);
	}

	/// <summary> Card thumbnail bundle: "/Images/Character/Card/Thumbnail/{img}_CardT{rank suffix}". </summary>
	public static string GetThumbnailCardPath(UnitRank rank, string img)
	{
		return UODef.CardThumbnailImageBundleRootPath + img + UODef.CardThumbnailSuffix + GetUnitRankSuffix(rank);
	}

	/// <summary> SD image bundle: "/Images/Character/SD/{img}_sd". </summary>
	public static string GetSDImagePath(string img)
	{
		return SDRootPath + img + "_sd";
	}

	/// <summary>
	/// Image-name suffix of a card rank: rank 0 gives "_01", rank 1 "_02", rank 2 "_03".
	/// </summary>
	public static string GetUnitRankSuffix(UnitRank rank)
	{
		return "_" + ((int)rank + 1).ToString("00");
	}

	/// <summary>
	/// Kind icon (Resources path) of a 0-based kind; a married unit (mrg 1) has its own icon,
	/// e.g. kind 1 married gives "Images/Common/CharacterInfo/icon_kind_2_m".
	/// </summary>
	public static string GetCharacterKindImagePath(int kind, int mrg)
	{
		return KindIconPath + (kind + 1) + (mrg == 1 ? "_m" : string.Empty);
	}

	/// <summary> Class icon (Resources path), e.g. Aviation gives "Images/Common/StatusIcon/icon_class_3". </summary>
	public static string GetUnitClassIcon(UnitClass unitClass)
	{
		return ClassIconPath + (int)unitClass;
	}

	/// <summary> Class name shown to the player, from UODef.UnitClassStr. </summary>
	public static string GetUnitClassName(UnitClass unitClass)
	{
		return UODef.GetUnitClassStr((int)unitClass);
	}

	/// <summary>
	/// Affiliation icon (Resources path): battalions 1 to 4 use UODef.battalionNoIcon, PVPUnit its
	/// own icon; any other value gives an empty path.
	/// </summary>
	public static string GetUnitNum(UnitNum unitNum)
	{
		int no = (int)unitNum;
		if (unitNum == UnitNum.PVPUnit) return PVPUnitIconPath;
		if (no >= 1 && no <= UODef.battalionNoIcon.Length) return UODef.battalionNoIcon[no - 1];
		return string.Empty;
	}
	#endregion

	#region レベル
	/// <summary> Level cap of a unit (99, as the debug level editor allows). </summary>
	public static int GetMaxLv(BattalionMember member)
	{
		return MaxLv;
	}
	#endregion
}
