/*
 * Gathers the constants of the investigation screens in one static class: resource and prefab
 * paths, scene names, a per-level table, status and mode codes, sound and KPI names, and the
 * discard-screen sort rules. Several tables are parallel arrays read by position, so an enum
 * value, an index constant and an array entry must stay in the same order and count. ToCaption and
 * CanUse turn a DiscardSortType into a caption or a per-tab permission by indexing those arrays.
 * GetWgMakeTabKindImage picks a tab sprite from the gacha kind, and the two nested classes hold
 * the sort chosen for each discard tab.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using Quarotor.Common.Debug;

/// <summary>
/// Being a non-nested static class is what lets ToCaption and CanUse be declared as extension
/// methods on DiscardSortType.
/// </summary>
public static class IVResDefine
{
	// 画像パス
	public const string IV_IMG_PATH = "Images/InvestigationView/";
	
	/// <summary>
	/// Holds the same text as the tag that Unity's Camera.main looks for; the back buttons reach
	/// InvestigationView through Camera.main.
	/// </summary>
	public const string MainClassName = "MainCamera";

	// シーン名
	public const string IV_SCENE_NAME_PORTAL = "技術研究本部";
	public const string IV_SCENE_NAME_WG_MAKE = "武器娘製造";
	public const string IV_SCENE_NAME_AR_MAKE = "装備製造";
	public const string IV_SCENE_NAME_AR_DEVELOP = "装備開発";
	public const string IV_SCENE_NAME_AR_DISCARD = "装備破棄";
	
	// 技術研究部レベル
	public const int TECH_LV_0 = 0;
	public const int TECH_LV_1 = 1;
	public const int TECH_LV_2 = 2;
	public const int TECH_LV_3 = 3;
	public const int TECH_LV_4 = 4;
	public const int TECH_LV_5 = 5;
	
	/// <summary>
	/// One row per level: column 0 repeats the TECH_LV constant, so row index and level match, and
	/// each row has seven columns read as TECH_LV_INFO[level, column]. Leading zeros such as 010
	/// are decimal in C#, so that entry is ten, not eight.
	/// </summary>
	public static int[,] TECH_LV_INFO = new int[,]{
		{TECH_LV_0, 000, 0, 0, 0, 500, 300},
		{TECH_LV_1, 005, 500, 500, 500, 500, 300},
		{TECH_LV_2, 010, 1000, 1000, 1000, 1000, 300},
		{TECH_LV_3, 015, 2000, 2000, 2000, 1500, 400},
		{TECH_LV_4, 025, 3500, 3500, 3500, 1500, 400},
		{TECH_LV_5, 035, 5000, 5000, 5000, 2500, 500},
	};
	
	// 調査タイプ定義
	public const int INVEST_TYPE_FUEL = 0;
	public const int INVEST_TYPE_AMMUNITION = 1;
	public const int INVEST_TYPE_STEEL = 2;
	
	public const int MAKEITEM_NUM_LIMIT = 9999;
	
	// 技術研究部画像関連
	public const string IV_PORTAL_IMG_LV_NUM	= "Images/InvestigationView/Portal/giken_level_no";
	
	
	// 武器娘製造
	// 制作ラインMAX
	public const int WG_MAKE_LINE_MAX = 4;
	// 調査時間関連
	public const int WG_INVEST_VAL_MIN = 100;		// 調査時間が100秒以上ない場合は実行不可
	public const int WG_INVEST_UNIT_VAL = 100;		// 調査時間足りない場合1秒 x 100補填
	// 制作状態
	public const int WG_MAKE_STAT_CLOSED = 0;                  // 閉鎖
	public const int WG_MAKE_STAT_STANDBY = 1;                 // 待機
	public const int WG_MAKE_STAT_RUNNING = 2;                 // 実行中
	public const int WG_MAKE_STAT_COMPLETE = 3;                // 完了
	public const int WG_MAKE_STAT_RUNNING_FAST = 4;            // 実行中(g速)
	public const int WG_MAKE_STAT_RUNNING_LIMITED = 5;         // 実行中(限定)
	// 武器娘製造画像関連
	public const string WG_MAKE_IMG_PATH = "Images/InvestigationView/WeaponGirlMake/";
	/// <summary>
	/// Four background names, one per production line, in step with WG_MAKE_LINE_MAX; these are
	/// bare names without a folder, unlike the full paths further down.
	/// </summary>
	public const string WG_MAKE_IMG_LINE_BG_1 = "line01_BG";
	public const string WG_MAKE_IMG_LINE_BG_2 = "line02_BG";
	public const string WG_MAKE_IMG_LINE_BG_3 = "line03_BG";
	public const string WG_MAKE_IMG_LINE_BG_4 = "line04_BG";
	/// <summary>
	/// Same text as IV_IMG_PATH, but a separate constant, so changing one does not change the
	/// other.
	/// </summary>
	public const string COMMON_UI_SLIDER_IMG_PATH = "Images/InvestigationView/";
	public const string WG_MAKE_IMG_HANDLE_OFF = "tsumami_giken";
	/// <summary>
	/// Paths like these, when passed to Resources.Load as GetWgMakeTabKindImage does, are relative
	/// to a Resources folder and carry no file extension.
	/// </summary>
	public const string WG_MAKE_IMG_MATERIAL = "Images/InvestigationView/WeaponGirlMake/seizou_item";
	public const string WG_MAKE_IMG_MATERIAL_SP = "Images/InvestigationView/WeaponGirlMake/seizou_item_sp";
	public const string WG_MAKE_IMG_BTN_NORMAL = "Images/InvestigationView/WeaponGirlMake/button_small_blue";
	public const string WG_MAKE_IMG_BTN_SPECIAL = "Images/InvestigationView/WeaponGirlMake/button_small_red";
	// 武器娘製造画像：共通UI
	public const string WG_MAKE_IMG_COMMONUI_PATH = "Images/Common/UI/";
	/// <summary>
	/// Joining const strings yields a compile-time constant, here "Images/Common/UI/tag_active".
	/// </summary>
	public const string WG_MAKE_IMG_BTN_MODE_NORMAL_ON = WG_MAKE_IMG_COMMONUI_PATH + "tag_active";
	public const string WG_MAKE_IMG_BTN_MODE_NORMAL_OFF = WG_MAKE_IMG_COMMONUI_PATH + "tag_noactive";
	// 武器娘製造画像：限定開発共通
	public const string WG_MAKE_IMG_BTN_MODE_SPECIAL_ON  = "Images/InvestigationView/WeaponGirlMake/gentei_tab_on";
	public const string WG_MAKE_IMG_BTN_MODE_SPECIAL_OFF = "Images/InvestigationView/WeaponGirlMake/gentei_tab_off";
	public const string WG_MAKE_IMG_BTN_MODE_SPECIAL2_ON  = "Images/InvestigationView/WeaponGirlMake/gentei_tab2_on";
	public const string WG_MAKE_IMG_BTN_MODE_SPECIAL2_OFF = "Images/InvestigationView/WeaponGirlMake/gentei_tab2_off";
	// 武器娘製造画像：復刻
	public const string WG_MAKE_IMG_BTN_MODE_REPRINT_ON = "Images/InvestigationView/WeaponGirlMake/Limited/fukkoku_tab_on";
	public const string WG_MAKE_IMG_BTN_MODE_REPRINT_OFF = "Images/InvestigationView/WeaponGirlMake/Limited/fukkoku_tab_off";
	// 武器娘製造画像：テーマ
	public const string WG_MAKE_IMG_BTN_MODE_THEME_ON = "Images/InvestigationView/WeaponGirlMake/Limited/theme_tab_on";
	public const string WG_MAKE_IMG_BTN_MODE_THEME_OFF = "Images/InvestigationView/WeaponGirlMake/Limited/theme_tab_off";
	// 武器娘製造画像：限定開発10連
	public const string WG_MAKE_IMG_BTN_MODE_10ROLLS_ON = WG_MAKE_IMG_BTN_MODE_SPECIAL2_ON;
	public const string WG_MAKE_IMG_BTN_MODE_10ROLLS_OFF = WG_MAKE_IMG_BTN_MODE_SPECIAL2_OFF;
	// 武器娘製造画像：Disable
	public const string WG_MAKE_IMG_BTN_MODE_DISABLE_ON  = WG_MAKE_IMG_BTN_MODE_SPECIAL_ON;
	public const string WG_MAKE_IMG_BTN_MODE_DISABLE_OFF = WG_MAKE_IMG_BTN_MODE_SPECIAL_OFF;
	
	public const int WG_MAKE_POPUP_PAGE_CHARA_LIMIT = 15;   // 通常ガチャ１ページにおけるキャラ最大数
	public const int WG_MAKE_POPUP_PAGER_LIMIT = 9;         // ページャー表示最大数
	
	// 武器娘製造クラス設定
	public const string BundlePathSDCharacter = "/Images/Character/SD/";
	public const string SDUnitSuffix = "_sd";
	public const string BundlePathGachaBanner = "/Images/Gacha/";
	public const string GachaBannerSuffix = "banner_";
	
	// ガチャ表示モード
	public enum GachaType
	{
		Normal = 0,
		Limited = 1,
		Reprint = 2,
		Theme = 3,
		Limited10Shot = 4,
		PickUpData = 5,
		Disable = 99,
	}
	/// <summary>
	/// The three limited modes are 20 to 22 and IsWgMakeModeLimited lists each one, so a new
	/// limited mode must be added there as well.
	/// </summary>
	public const int WG_MAKE_MODE_NONE = 0;             // 未選択
	public const int WG_MAKE_MODE_NORMAL = 1;           // 通常
	public const int WG_MAKE_MODE_SPECIAL_SEL1 = 20;    // 限定開発
	public const int WG_MAKE_MODE_SPECIAL_SEL2 = 21;    // 限定開発10連
	public const int WG_MAKE_MODE_SPECIAL_SEL3 = 22;    // テーマ

	/// <summary>
	/// NONE is -1, below every goods index, which run 0 to 5.
	/// </summary>
	public const int WG_MAKE_BUY_MATERIAL_GOODS_NONE = -1;              // 課金ガチャ: NONE
	public const int WG_MAKE_BUY_MATERIAL_GOODS_LIME = 0;               // 課金ガチャ: ライム
	public const int WG_MAKE_BUY_MATERIAL_GOODS_NORMAL = 1;             // 課金ガチャ: 開発素材（通常）
	public const int WG_MAKE_BUY_MATERIAL_GOODS_SP1 = 2;                // 課金ガチャ: 開発素材（特殊1）
	public const int WG_MAKE_BUY_MATERIAL_GOODS_SP2 = 3;                // 課金ガチャ: 開発素材（特殊2）
	public const int WG_MAKE_BUY_MATERIAL_GOODS_SP3 = 4;                // 課金ガチャ: 開発素材（特殊3）
	public const int WG_MAKE_BUY_MATERIAL_GOODS_SP4 = 5;                // 課金ガチャ: 開発素材(特殊4)

	public const int WG_MAKE_LIMITED_CLOSE = 0;             // 限定開催期間外の場合
	public const int WG_MAKE_LIMITED_OPEN  = 1;             // 限定開催期間内の場合
	
	// 装備製造クラス定義
	public const int AR_INVEST_VAL_MIN                  = 50;			// 調査時間が50秒以上ない場合は実行不可
	public const int AR_INVEST_VAL_MIN_LIMITED          = 100;			// 調査時間が100秒以上ない場合は実行不可
	public const int AR_INVEST_UNIT_VAL                 = 50;			  // 調査時間足りない場合1秒 x 50補填
	public const int AR_INVEST_UNIT_VAL_LIMITED         = 100;			// 調査時間足りない場合1秒 x 100補填
	public const int AR_MAKE_POPUP_PAGE_PLAN_LIMIT      = 6;  //１ページにおける設計図最大数
	public const int AR_MAKE_POPUP_PAGER_LIMIT          = 9;  //ページャー表示最大数
	public const string AR_MAKE_PLAN_IMG_PATH           = "Images/InvestigationView/ArmsMake/";
	public const string AR_MAKE_IMG_BTN_MODE_SPECIAL_ON  = "Images/InvestigationView/ArmsMake/tokusyu_tab_on";
	public const string AR_MAKE_IMG_BTN_MODE_SPECIAL_OFF = "Images/InvestigationView/ArmsMake/tokusyu_tab_off";
	public const string AR_MAKE_IMG_MATERIAL_MG         = "Images/InvestigationView/ArmsMake/tokusyubukiseizou_item_special";
	public const string AR_MAKE_PLAN_IMG_FAIL           = "arms_template_failed_png";
	public const string AR_MAKE_PLAN_IMG_CLOSED         = "seizou_list01_closed";
	/// <summary>
	/// Four captions indexed 0 to 3, while the ICON_TYPE codes further down run 1 to 4, so reaching
	/// this array from one of those codes takes subtracting one.
	/// </summary>
	public static string[] ICON_TYPE_NAME = new string[]{"駐屯地娘用装備","武器娘用装備","車両系","装甲"};
	public const string AR_MAKE_PROBABILITY_STR         = "製造確率：";
	public const string AR_MAKE_PROBABILITY_FAIL_STR    = "失敗確率：";
	public const string AR_MAKE_PROBABILITY_PER         = "％";
	public const string AR_MAKE_PROBABILITY_CANNOT      = "投入資材量では製造不可";

	// 装備製造メニュー
	public const int AR_MAKE_MODE_NONE                  = 0;   // 未選択
	public const int AR_MAKE_MODE_NORMAL                = 1;   // 通常
	public const int AR_MAKE_MODE_SPECIAL               = 2;   // 特殊開発

	public const string WeaponPlanBundleRootPath = "/Images/WeaponPlan/";
	
	public const int AR_MAKE_LIMITED_CLOSE              = 0;   // 特殊開発OFFの場合
	public const int AR_MAKE_LIMITED_OPEN               = 1;   // 特殊開発ONの場合

	// 装備開発クラス設定
	public const int ICON_ROW_MAX = 5;
	public const int ICON_COL_MAX = 4;
	public static float[] ICON_POS_X = new float[ICON_ROW_MAX] {-4.8f, -2.4f, 0.0f,  2.4f,  4.8f};
	public static float[] ICON_POS_Y = new float[ICON_COL_MAX] { 1.75f, 0.65f, -0.45f, -1.55f};
	/// <summary>
	/// Each arrow X is the midpoint of two neighbouring icon X values, for example (-4.8 + -2.4) /
	/// 2 = -3.6, so four arrows fall between five icons.
	/// </summary>
	public static float[] ARROW_POS_X = new float[ICON_COL_MAX] { -3.6f, -1.2f, 1.2f, 3.6f};
	public const int ICON_TYPE_INFANTRY           = 1;   // 駐屯地運用装備
	public const int ICON_TYPE_WEAPONGIRL         = 2;   // 武器娘装備
	public const int ICON_TYPE_VEHICLE            = 3;   // 車輌
	public const int ICON_TYPE_ARMOR              = 4;   // 装甲
	public const int ICON_STATUS_LOCKED           = 0;   // ロックされたON状態
	public const int ICON_STATUS_SELECTABLE       = 1;   // 選択可能なOFF状態
	public const int ICON_STATUS_UNLOCKED         = 2;   // ロック解除済みON状態

	public const int MAX_ICON_NUM = 20;
	public const string AR_DEV_IMG_PATH                 = "Images/InvestigationView/ArmsDevelop/";
	public const string AR_DEV_IMG_PANEL_BACK           = "heiki_kaihatsu_pop_active";
	public const string AR_DEV_IMG_PANEL_BACK_EFF       = "giken_pop_tex_2";
	/// <summary>
	/// These prefixes end with an underscore and are not complete names by themselves; the ON and
	/// OFF values below are the single-character strings "2" and "1".
	/// </summary>
	public const string AR_DEV_IMG_ICON_FRAME           = "heiki_icon_waku_";
	public const string AR_DEV_IMG_TYPE_INFANTRY        = "heiki_hohei_buki_";        // 駐屯地運用装備
	public const string AR_DEV_IMG_TYPE_WEAPONGIRL      = "heiki_bukimusume_heiki_";  // 武器娘装備
	public const string AR_DEV_IMG_TYPE_VEHICLE         = "heiki_syaryou_";           // 車両
	public const string AR_DEV_IMG_TYPE_ARMOR           = "heiki_soukou_";            // 装甲
	public const string AR_DEV_IMG_ICON_ON              = "2";                        // ON
	public const string AR_DEV_IMG_ICON_OFF             = "1";                        // OFF

	// 装備破棄クラス設定
	public const int AR_DISCARD_PAGE_UNIT_LIMIT = 7;         // 装備破棄１ページにおける最大装備数
	public const int AR_DISCARD_PAGER_LIMIT = 5;             // ページャー表示最大数
	public const int AR_DISCARD_SEL_NODE_LIMIT = 20;         // 破棄済み装備保持数
	// 装備破棄タブ
	public const int DiscardTabFirearms = 0;
	public const int DiscardTabVehicle = 1;
	public const int DiscardTabArmor = 2;
	public const int DiscardTabCarring = 3;
	/// <summary>
	/// Each label ends with " : " and holds no value of its own.
	/// </summary>
	public const string AtkSoldierStr                   = "火力[対歩兵] : ";
	public const string AtkArmorStr                     = "火力[対装甲] : ";
	public const string AtkFlyStr                       = "火力[対航空] : ";
	public const string AccuracyStr                     = "命中精度 : ";
	public const string BulletStr                       = "弾数 : ";
	public const string ReloadStr                       = "装填 : ";
	public const string MoveStr                         = "渡渉 : ";
	public const string ArmorStr                        = "装甲 : ";
	public const string AvoidStr                        = "回避 : ";
	// 装備破棄（追加機能）
	public enum DiscardEquipType
	{
		FireArms = 0,
		Vehicle  = 1,
		Armor    = 2,
		Carring  = 3,
	};
	
	/// <summary>
	/// Values 0 to 13 index DiscardSortTypeCaption and the four UseDiscardSortType tables; Count
	/// follows Avoidance and so equals 14, the length of each table. Leading zeros are decimal, so
	/// 0010 is ten. None and Count lie outside the tables, which is why ToCaption and CanUse turn
	/// them away first.
	/// </summary>
	public enum DiscardSortType
	{
		None = -1,
		Default = 000,				// 既定のソート
		Obtain = 0001,				// 入手
		Category = 0002,			// カテゴリ
		VsInfantry = 0003,			// 火力[対歩兵]
		VsArmor = 0004,				// 火力[対装甲]
		VsAviation = 0005,			// 火力[対航空]
		RangeShort = 0006,			// 射程（最短）
		RangeLong = 0007,			// 射程（最長）
		Hit = 0008,					// 命中
		Ballet = 0009,				// 弾数
		Reload = 0010,				// 装填
		Move = 0011,				 // 渡渉
		Armor = 0012,				// 装甲
		Avoidance = 0013,			// 回避
		Count,
	};
	
	/// <summary>
	/// Fourteen captions in the order of DiscardSortType; inserting a sort type means inserting its
	/// caption at the same position, or every later caption shifts by one.
	/// </summary>
	static readonly string[] DiscardSortTypeCaption = new string[]{
		"デフォルト",
		"入手",
		"カテゴリ",
		"火力[対歩兵]",
		"火力[対装甲]",
		"火力[対航空]",
		"射程（最短）",
		"射程（最長）",
		"命中",
		"弾数",
		"装填",
		"渡渉",
		"装甲",
		"回避",
	};
	
	/// <summary>
	/// Each table has one flag per sort type in enum order; firearms allow Default through Reload
	/// (0 to 10) and none of Move, Armor or Avoidance.
	/// </summary>
	static readonly bool[] UseDiscardSortTypeInFireArms = new bool[]{
		true,	// 既定のソート
		true,	// 入手
		true,	// カテゴリ
		true,	// 火力[対歩兵]
		true,	// 火力[対装甲]
		true,	// 火力[対航空]
		true,	// 射程（最短）
		true,	// 射程（最長）
		true,	// 命中
		true,	// 弾数
		true,	// 装填
		false,	// 渡渉
		false,	// 装甲
		false,	// 回避
	};
	/// <summary>
	/// Vehicles keep the first three plus Move, Armor and Avoidance (11 to 13).
	/// </summary>
	static readonly bool[] UseDiscardSortTypeInVehicle = new bool[]{
		true,	// 既定のソート
		true,	// 入手
		true,	// カテゴリ
		false,	// 火力[対歩兵]
		false,	// 火力[対装甲]
		false,	// 火力[対航空]
		false,	// 射程（最短）
		false,	// 射程（最長）
		false,	// 命中
		false,	// 弾数
		false,	// 装填
		true,	// 渡渉
		true,	// 装甲
		true,	// 回避
	};

	/// <summary>
	/// Armor drops Move but keeps Armor and Avoidance (12 and 13).
	/// </summary>
	static readonly bool[] UseDiscardSortTypeInArmor = new bool[]{
		true,	// 既定のソート
		true,	// 入手
		true,	// カテゴリ
		false,	// 火力[対歩兵]
		false,	// 火力[対装甲]
		false,	// 火力[対航空]
		false,	// 射程（最短）
		false,	// 射程（最長）
		false,	// 命中
		false,	// 弾数
		false,	// 装填
		false,	// 渡渉
		true,	// 装甲
		true,	// 回避
	};

	/// <summary>
	/// Only Default, Obtain and Category (0 to 2) are allowed here.
	/// </summary>
	static readonly bool[] UseDiscardSortTypeCarring = new bool[]{
		true,	// 既定のソート
		true,	// 入手
		true,	// カテゴリ
		false,	// 火力[対歩兵]
		false,	// 火力[対装甲]
		false,	// 火力[対航空]
		false,	// 射程（最短）
		false,	// 射程（最長）
		false,	// 命中
		false,	// 弾数
		false,	// 装填
		false,	// 渡渉
		false,	// 装甲
		false,	// 回避
	};
	
	/// <summary>
	/// Reads the caption at the enum's integer value, e.g. Hit is 8 and gives 命中. None and Count
	/// give null; any other value outside 0 to 13 would throw IndexOutOfRangeException from the
	/// array read.
	/// </summary>
	public static string ToCaption(this DiscardSortType self)
	{
		if (self == DiscardSortType.Count || self == DiscardSortType.None) {
			return null;
		}
		return DiscardSortTypeCaption[(int)self];
	}
	
	/// <summary>
	/// Picks the table for the tab, then reads the flag at the sort's integer value: RangeLong (7)
	/// is true for FireArms and false for Vehicle. None and Count return false before indexing, and
	/// an equipType outside the four cases also returns false.
	/// </summary>
	public static bool CanUse(this DiscardSortType self, DiscardEquipType equipType)
	{
		if (self == DiscardSortType.Count || self == DiscardSortType.None) {
			return false;
		}
		switch (equipType) {
		case DiscardEquipType.FireArms:
			return UseDiscardSortTypeInFireArms[(int)self];
		case DiscardEquipType.Vehicle:
			return UseDiscardSortTypeInVehicle[(int)self];
		case DiscardEquipType.Armor:
			return UseDiscardSortTypeInArmor[(int)self];
		case DiscardEquipType.Carring:
			return UseDiscardSortTypeCarring[(int)self];
		}
		return false;
	}
	
	// 限定開発モードかどうか
	public static bool IsWgMakeModeLimited(int mode)
	{
		// Normal (1) and None (0) give false; 20, 21 and 22 give true.
		return mode == WG_MAKE_MODE_SPECIAL_SEL1 || mode == WG_MAKE_MODE_SPECIAL_SEL2 || mode == WG_MAKE_MODE_SPECIAL_SEL3;
	}
	
	// ガチャ種別ごとのタブ画像取得
	public static Sprite GetWgMakeTabKindImage(int spTabKind, int spTabIdx, bool isOn)
	{
		// The int is cast without a range check; Normal, PickUpData and any unlisted number reach
		// the end and return null. spTabIdx matters only for Limited: 1 chooses the second
		// limited-tab sprites and every other index the first. Resources.Load itself returns null
		// when no sprite exists at the path.
		switch ((GachaType)spTabKind) {
		case GachaType.Limited:
			if (spTabIdx == 1) {
				return Resources.Load<Sprite>(isOn ? WG_MAKE_IMG_BTN_MODE_SPECIAL2_ON : WG_MAKE_IMG_BTN_MODE_SPECIAL2_OFF);
			}
			return Resources.Load<Sprite>(isOn ? WG_MAKE_IMG_BTN_MODE_SPECIAL_ON : WG_MAKE_IMG_BTN_MODE_SPECIAL_OFF);
		case GachaType.Reprint:
			return Resources.Load<Sprite>(isOn ? WG_MAKE_IMG_BTN_MODE_REPRINT_ON : WG_MAKE_IMG_BTN_MODE_REPRINT_OFF);
		case GachaType.Theme:
			return Resources.Load<Sprite>(isOn ? WG_MAKE_IMG_BTN_MODE_THEME_ON : WG_MAKE_IMG_BTN_MODE_THEME_OFF);
		case GachaType.Limited10Shot:
			return Resources.Load<Sprite>(isOn ? WG_MAKE_IMG_BTN_MODE_10ROLLS_ON : WG_MAKE_IMG_BTN_MODE_10ROLLS_OFF);
		case GachaType.Disable:
			return Resources.Load<Sprite>(isOn ? WG_MAKE_IMG_BTN_MODE_DISABLE_ON : WG_MAKE_IMG_BTN_MODE_DISABLE_OFF);
		}
		return null;
	}
	
	// 無効ガチャかどうか
	public static bool IsContainDisableGacha(int type)
	{
		// True only for 99; every other number, including ones outside GachaType, gives false.
		return type == (int)GachaType.Disable;
	}
	
	/// <summary>
	/// Sort setting for one discard tab; a new instance starts at Obtain in descending order.
	/// </summary>
	public class DiscardEquipSort
	{
		public DiscardEquipSort() 
		{
			equipSort = DiscardSortType.Obtain;
			orderSort = SortUtil.OrderMenuList.Descending;
		}
		public DiscardSortType equipSort {get;set;}
		public SortUtil.OrderMenuList orderSort {get;set;}
	}
	
	/// <summary>
	/// Four separate DiscardEquipSort objects, as many as DiscardEquipType has values, each with
	/// the Obtain, descending default, so changing one sort leaves the others untouched.
	/// </summary>
	public class AllDiscardEquipSort
	{
		public AllDiscardEquipSort() 
		{
			fireSort = new DiscardEquipSort();
			vehicleSort = new DiscardEquipSort();
			armorSort = new DiscardEquipSort();
			amuletSort = new DiscardEquipSort();
		}
		public DiscardEquipSort fireSort {get;set;}
		public DiscardEquipSort vehicleSort {get;set;}
        public DiscardEquipSort armorSort {get;set;}
		public DiscardEquipSort amuletSort {get;set;}
	}
	
	// SE定義
	public const int IV_SE_NUM = 4;
	public const int IV_SE_RUN_LINE = 0;
	public const int IV_SE_RUN_SPARK = 1;
	public const int IV_SE_USE_FAST_ITEM = 2;
	public const int IV_SE_DISCARD_WEAPON = 3;
	public static readonly string[] IvSeAssetNames = new string[IV_SE_NUM] {
		"Sounds/SE/InvestigationView/se_linework",
		"Sounds/SE/InvestigationView/se_spark",
		"Sounds/SE/InvestigationView/se_use_skipitem",
		"Sounds/SE/InvestigationView/se_do_destruction",
	};
	
	// オペレーターボイス定義
	public const int IV_OPERATOR_VOICE_NUM = 3;
	public const int IV_OPERATOR_VOICE_WG_MAKE_COMP = 0;
	public const int IV_OPERATOR_VOICE_AR_DEVELOP_COMP = 1;
	public const int IV_OPERATOR_VOICE_AR_MAKE_COMP = 2;
	public static readonly string[] IvOperatorVoiceAssetNames = new string[IV_OPERATOR_VOICE_NUM] {
		"Sounds/Voice/operator/operator_production_completion",
		"Sounds/Voice/operator/operator_development_completion",
		"Sounds/Voice/operator/operator_weaponry_success",
	};
	
	// チュートリアル できること表示ページ数
	public const int IV_TUTORIAL_PAGE_NUM = 8;
	/// <summary>
	/// Eight pages give zero-based indexes 0 to 7, and this value is 7, the last of them.
	/// </summary>
	public const int IV_TUTORIAL_DISP_ADD_PANEL = IV_TUTORIAL_PAGE_NUM - 1;

	// 分析用KPI定義
	public const string KPI_IV_POPUP_LVUP_CONF = "IVPopupLvUpConf"; 			// 研究部レベルアップ確認
	public const string KPI_IV_POPUP_LVUP_DONE = "IVPopupLvUpDone"; 			// 研究部レベルアップ完了
	public const string KPI_IV_AR_DEVELOP = "IVArmsDevelop";					// 装備開発
	public const string KPI_IV_POPUP_AR_DEV_CONF = "IVPopupARDevConf";			// 装備開発確認
	public const string KPI_IV_POPUP_AR_DEV_DONE = "IVPopupARDevDone";			// 装備開発完了
	public const string KPI_IV_AR_MAKE = "IVArmsMake";							// 装備製造
	public const string KPI_IV_POPUP_AR_MAKE_LIST = "IVPopupARMakeList";		// 装備製造リスト
	public const string KPI_IV_POPUP_AR_MAKE_DONE = "IVPopupARMakeDone";		// 装備製造完了
	public const string KPI_IV_WG_MAKE = "IVWeaponGirlMake";					// 武器娘製造
	public const string KPI_IV_POPUP_WG_MAKE_FAST = "IVPopupWGMakeFast";		// 武器娘製造高速空き
	public const string KPI_IV_POPUP_WG_MAKE_LIST = "IVPopupWGMakeList";		// 武器娘製造リスト
	public const string KPI_IV_GET_DELI = "IVWeaponGirlGetDisp";				// 武器娘獲得
	public const string KPI_IV_POPUP_WG_MAKE_ADD_LINE = "IVPopupWGMakeAddLine";	// 武器娘製造ライン追加
	public const string KPI_IV_AR_DISCARD = "IVArmsDiscard";					// 装備破棄
	public const string KPI_IV_POPUP_AR_DIS_CONF = "IVPopupARDisConf";			// 装備破棄確認
	public const string KPI_IV_POPUP_AR_DIS_DONE = "IVPopupARDisDone";			// 装備破棄完了

	// プレハブパス
	private const string IVPrefabPath = "Prefabs/InvestigationView/";
	/// <summary>
	/// Folder names compose at compile time, so InvestigationPortalPrefabPath reads
	/// "Prefabs/InvestigationView/RoorPrefabs/InvestigationPortal"; the text must match the asset
	/// folder exactly.
	/// </summary>
	private const string RootPrefabsPath = IVPrefabPath + "RoorPrefabs/";
	public const string InvestigationPortalPrefabPath = RootPrefabsPath + "InvestigationPortal";
	public const string WeaponGirlMakeDispPrefabPath = RootPrefabsPath + "WeaponGirlMakeDisp";
	public const string ArmsMakeDispPrefabPath = RootPrefabsPath + "ArmsMakeDisp";
	public const string ArmsDevelopDispPrefabPath = RootPrefabsPath + "ArmsDevelopDisp";
	public const string ArmsDiscardDispPrefabPath = RootPrefabsPath + "ArmsDiscardDisp";
	public const string GetDeliverablesEffectPrefabPath = RootPrefabsPath + "GetDeliverablesEffect";
	/// <summary>
	/// The discard-screen prefabs sit directly under IVPrefabPath, not under RootPrefabsPath.
	/// </summary>
	public const string ArFirearmsInfoPrefabPath = IVPrefabPath + "ArmsDiscard/firearmsInfo";
	public const string ArVehicleInfoPrefabPath = IVPrefabPath + "ArmsDiscard/vehicleInfo";
	public const string ArArmorInfoPrefabPath = IVPrefabPath + "ArmsDiscard/armorInfo";
	public const string ArCarringInfoPrefabPath = IVPrefabPath + "ArmsDiscard/CarringInfo";
	public const string ArDiscardNodePrefabPath = IVPrefabPath + "ArmsDiscard/armsNode";
	public const string DiscardSortPopupPrefabPath = IVPrefabPath + "ArmsDiscard/Popup/PopupARDiscardListSort";
}
