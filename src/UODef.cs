/*
 * Gathers the shared definitions of the unit organization screens: enums for battalions, sort
 * menus, pagers, popups and damage, size limits, label, color and icon tables, and resource paths
 * built from root constants at compile time. Several tables line up by position with an enum, such
 * as SortMenuListStr with SortMenuList and PagerColor with PagerColorType, so adding a member
 * means adding an entry at the same index. Small static helpers turn enum values or numeric codes
 * into image paths or strings by concatenation, and two prefix tests classify resource IDs. Nested
 * field-only classes group the values for each organization operation. SortEquipmentData and
 * SortUnitData order a list with LINQ and write the result back into the caller's list, which they
 * also return.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using DataAnalysys;

/// <summary>
/// Holds only constants, static tables, nested types and static methods, so every member is reached
/// through the class name, as IsUnModifiableUnit does with UODef.UnmodifiableUnitID.
/// </summary>
public class UODef{
	/// <summary>
	/// 部隊の配属情報.
	/// </summary>
	public enum BattalionNo {
		/// <summary>
		/// Battalion1 to Battalion4 take the values 0 to 3, which match the four entries, indices 0
		/// to 3, of battalionNoIcon and battalionPanelName.
		/// </summary>
		Battalion1,             // 部隊１.
		Battalion2,             // 部隊２.
		Battalion3,             // 部隊３.
		Battalion4,             // 部隊４.				
	    /// <summary>
	    /// Fifth member with value 4; MaxOfBattalion and the four-entry battalionNoIcon and
	    /// battalionPanelName tables cover only Battalion1 to Battalion4, so this value lies
	    /// outside those tables' index range.
	    /// </summary>
	    PvPBattalion,           // PvP部隊.
	}

	/// <summary>
	/// 部隊の状態.
	/// </summary>
	public enum BattalionState {
		/// <summary>
		/// Lock is 0, so a field of this type that is never assigned reads as Lock.
		/// </summary>
		Lock,       // 未解放.
		UnLock,     // 解放済み.
	    OnMission,  // パトロール中.
	}

	/// <summary>
	/// キャラバナーの種類.
	/// </summary>
	public enum CharaBannerType {
		/// <summary>
		/// GetCharacterBannerImagePath maps Banner158x78 to the Banner158x78/ folder and
		/// BannerBanner188x142 to the Banner188x142/ folder.
		/// </summary>
		Banner158x78,
		BannerBanner188x142,
	}

	/// <summary>
	/// 装備のソートメニュー.
	/// </summary>
	public enum EquipmentSortMenuList {
		/// <summary>
		/// Values 0 to 13 match the entries of EquipmentSortMenuListStr and the integer cases of
		/// SortEquipmentData, so casting a member to int both picks the label and selects the sort
		/// key.
		/// </summary>
		Default = 0,
		Get = 1,
		Category = 2,
		VsInfantry = 3,
		VsArmor = 4,
		VsAviation = 5,
		RangeShort = 6,
		RangeLong = 7,
		Hit = 8,
		Ballet = 9,
		Reload = 10,
		Move = 11,
		Armor = 12,
		Avoidance = 13,
	}

	/// <summary>
	/// ページャーの前へ・次へボタン.
	/// </summary>
	public enum PagerBtn {
		Prev,       // 前へ.
		Next,       // 次へ
	}

	/// <summary>
	/// ポップアップの選択ボタン.
	/// </summary>
	public enum SelectedPopUpBtn {
		Yes,
		No,
	}

	/// <summary>
	/// 機体のロック状態.
	/// </summary>
	public enum UnitLock {
	    /// <summary>
	    /// UnLock is 0, so the default is unlocked; this is the opposite order from BattalionState,
	    /// where Lock is 0.
	    /// </summary>
	    UnLock, // ロック解除.
	    Lock,   // ロック.
	}

	/// <summary>
	/// アプリ内で使われている効果音の配列.
	/// </summary>
	public enum SEClips
	{
	    UnitDetail,
	    UnitAdd,
	    UnitDischarge,
	    Equip,
	    RemodelingAndPromotion,
	}

	/// <summary>
	/// ページャーボタンのカラータイプ.
	/// </summary>
	public enum PagerColorType
	{
	    /// <summary>
	    /// Members 0 to 2 line up with the three entries of PagerColor and UnitAllPagerColor: the
	    /// gray entry, then the dark or white entry, then the blue entry.
	    /// </summary>
	    NotActive,      // 非アクティブ（灰色）.
	    Active,         // アクティブ（黒）.
	    HeadAndTail,    // 最後尾・最初（青色）.
	}

	// ================================
	// ソート用の設定維持ICON配列
	// ================================
	public enum SortKind {
	    Unit,
		Equipment,
	}

	/// <summary>
	/// UnitColNum × UnitLineNum = 3 × 2 = 6, the same count as MaxOfUnit, so one battalion's grid
	/// holds exactly its maximum number of assigned units.
	/// </summary>
	public const int UnitColNum = 3;		// 一部隊の列数.
	public const int UnitLineNum = 2;		// 一部隊の行数.
	public const int MaxOfUnit = 6;			// 配属機体のMAX数.
	public const int MaxOfUnitList = 5;		// 機体一覧の列数.
	public const int MaxOfPagerGuide = 5;	// ページャー数.
	/// <summary>
	/// Counts Battalion1 to Battalion4 only; PvPBattalion is not included in this count.
	/// </summary>
	public const int MaxOfBattalion = 4; 	// 部隊の個数.
	public const int MaxOfUnitAllList = 10; // 配属機体リストのページごと機体の最大数(5*2).
	public const int MaxOfDischargeAddArms = 2;	// 編成画面で解体できるずつの武器の数.
	public const int MaxOfMaterialUnitNum = 6;	// リモデル画面で選択できる機体の最大数.
	public const int MaxOfEquipmentList = 8; 	// 装備一覧の列数.
	public const int UnitDischargeUidNone = -1;	// 解体対象なし.

    /// <summary>
    /// The same four suffixes, in the same order, that GetCharacterBannerImagePath appends for
    /// UnitState None, SlightDamaged, HalfDamaged and BadlyDamaged; index 0 is the undamaged "_N".
    /// </summary>
    public static string[] bannerEnd = new string[4]	{	"_N","_S","_M","_B"	};
	/// <summary>
	/// Indexed by PagerColorType: 0 NotActive is gray (169,169,169), 1 Active is dark gray
	/// (53,53,53), 2 HeadAndTail is blue (32,96,201); all have alpha 255. The array is static and
	/// not readonly, so every caller shares it.
	/// </summary>
	public static Color32[] PagerColor = new Color32[]{	new Color32(169,169,169,255),
																	new Color32(53, 53, 53, 255),
																	new Color32(32, 96, 201, 255)
																};
	/// <summary>
	/// Same three-slot layout as PagerColor, except that index 1, Active, is white (255,255,255)
	/// instead of dark gray.
	/// </summary>
	public static Color32[] UnitAllPagerColor = new Color32[]{	new Color32(169,169,169,255),
																		new Color32(255, 255, 255, 255),
																		new Color32(32, 96, 201, 255)
																	};
	/// <summary>
	/// Thirteen labels, indices 0 to 12, one per SortMenuList member in the same order; for
	/// example, (int)SortMenuList.Search = 9 picks "索敵".
	/// </summary>
	public static string[] SortMenuListStr = new String[]{		"隊員番号順",			// 0
                                                                "入手順",		// 1
                                                                "Lv.",		// 2
                                                                "戦力",			// 3
                                                                "耐久",	// 4
                                                                "装甲",		// 5
                                                                "火力[対歩兵]",	// 6
                                                                "火力[対装甲]",   // 7
                                                                "火力[対航空]",	// 8
                                                                "索敵",	// 9
                                                                "渡渉",		// 10
                                                                "武器娘",		// 11
                                                                "駐屯地娘"		// 12
                                                                        };
    /// <summary>
    /// Fourteen labels, indices 0 to 13, aligned with EquipmentSortMenuList and with sortType in
    /// SortEquipmentData; for example, sortType 9 sorts by bullet and shows "弾数".
    /// </summary>
    public static string[] EquipmentSortMenuListStr = new String[] {"デフォルト",		// 0
                                                              "入手",		// 1
                                                              "カテゴリ",	// 2
															  "火力[対歩兵]",			// 3
                                                              "火力[対装甲]",		// 4
                                                              "火力[対航空]",	// 5
                                                              "射程（最短）",			// 6
                                                              "射程（最長）",	// 7 
                                                              "命中",		// 8
                                                              "弾数",		// 9
                                                              "装填",		// 10
                                                              "渡渉",		// 11
                                                              "装甲",		// 12
                                                              "回避",		// 13
    };

	/// <summary>
	/// Two rows of eight: row 0 names equipment types and row 1 names slots, both filled at indices
	/// 1 to 6 with empty strings at 0 and 7. EquipSlotIcon uses the same [row, index] shape but
	/// fills index 7.
	/// </summary>
	public static string[,] EquipSlotName = new string[,] { { string.Empty, "小銃", "対装甲火器", "対航空火器", "車両/ヘリ", "車載武器", "携行品", string.Empty }, { string.Empty, "主兵装", "補助兵装1", "補助兵装2", "装甲", "補助装甲", "携行品", string.Empty } };

	/// <summary>
	/// Index 0 is empty so that the UnitClass values 1 to 5 index this array directly;
	/// GetUnitClassStr relies on this alignment.
	/// </summary>
	public static string[] UnitClassStr = new String[]{ 	String.Empty,
														"歩兵",			// 1
														"装甲",			// 2
														"航空",			// 3
														"機械化装甲",	// 4
														"機械化航空"	// 5
	};

	// ================================
	// 改造・昇進（解放に関しては追加で色々増える....）
	// ================================
	public enum UnitClass{
		/// <summary>
		/// Numbering starts at 1; no member has the value 0, which UnitClassStr maps to an empty
		/// string.
		/// </summary>
		Infantry = 1,			// 歩兵.
		Armar = 2,				// 戦車.
		Aviation = 3,			// 航空.

		MechanizedArmar = 4,	// 機械化戦車.
		MechanizedAviation = 5	// 機械化航空.
	}

	// ================================
	// 機体一覧で固定か可変か
	// ================================
	public enum UnitInfoLongType{
		infoList = 0,
		infoFix = 1,
		infoFixing = 2
	}

    // ================================
    // ソートするメニューリスト
    // ================================
    public enum SortMenuList
    {
        /// <summary>
        /// Explicit values 0 to 12 keep the int-to-enum cast in the int overload of SortUnitData
        /// and the index into SortMenuListStr in step with each other.
        /// </summary>
        MembersNo = 0,                  // 0.
        Get = 1,                        // 1.
        Level = 2,	                    // 2.
        Power = 3,			            // 3.
        Hp = 4,	                        // 4.
        Armor = 5,		                // 5.
        VsInfantry = 6,	                // 6.
        VsArmor = 7,	                // 7.
        VsAviation = 8,	                // 8.
        Search = 9,		                // 9.
        Juniper = 10,	                // 10.
        WeaponGirl = 11,	            // 11.
        GarrisonGirl = 12	            // 12.
    }

    // ================================
    // 機能モード
    // ================================
    public enum UOFunction{
		Normal,				// 基本動作.
		selectedUnit,		// 機体選択
	}

	// ================================
	// 装備種別
	// ピッカー表示順
	// ================================
	public static string[,] EquipSlotIcon = new string[,]	{
																{string.Empty, 
																	"Images/Common/StatusIcon/13_equip_rifle",				// 1：小銃
																	"Images/Common/StatusIcon/14_equip_AntiArmorWeapon" ,	// 2：対装甲火器
																	"Images/Common/StatusIcon/15_equip_AntiAircraftFire",	// 3：対航空火器
																	"Images/Common/StatusIcon/17_equip_Vehicle-Helicopter",	// 4：車両/ヘリ
																	"Images/Common/StatusIcon/18_equip_AutomotiveWeapon",	// 5：車載火器
																	"Images/Common/StatusIcon/19_equip_Amulet",				// 6：携行品
                                                                    "Images/Common/StatusIcon/19_equip_Amulet"              // 7：優等
                                                                },
																{string.Empty, 
																	"Images/Common/StatusIcon/20_equip_MainArmament",		// 1：主兵装
																	"Images/Common/StatusIcon/21_equip_AuxiliaryArmament",	// 2：補助兵装1
																	"Images/Common/StatusIcon/21_equip_AuxiliaryArmament",	// 3：補助兵装2
																	"Images/Common/StatusIcon/22_equip_Armor",				// 4：装甲
																	"Images/Common/StatusIcon/23_equip_AuxiliaryArmor",		// 5：補助装甲
																	"Images/Common/StatusIcon/19_equip_Amulet",				// 6：携行品
                                                                    "Images/Common/StatusIcon/19_equip_Amulet"              // 7：優等
                                                                }
																};

	/// <summary>
	/// Indexes UnitClassStr directly: 1 gives "歩兵", 0 gives an empty string, and any value below 0
	/// or above 5 throws IndexOutOfRangeException.
	/// </summary>
	public static string GetUnitClassStr(int cls){ return UnitClassStr[cls];}

    // ================================
    // ダメージレベル
    // ================================
    public enum damageLevel{
		/// <summary>
		/// Values fall as the damage gets worse: SlightDamaged 75 &gt; HalfDamaged 50 &gt;
		/// BadlyDamaged 25, so a larger value means lighter damage.
		/// </summary>
		SlightDamaged = 75,		// 小破.
		HalfDamaged = 50,		// 中破.
		BadlyDamaged = 25,		// 大破.
    }

    // ================================
    // ユニットの種別
    // ================================
    public enum UnitType
    {
        Normal,  // ノーマル
        Magma,
        DarkSide
    }

    // ================================
    // 固定で使われる機体
    // ================================
    public static int[] UnmodifiableUnitID = new int[] {
        30001
    };
    /// <summary>
    /// Scans UnmodifiableUnitID linearly, returns true at the first equal entry and false after the
    /// loop ends; with the single entry listed, only that one ID returns true.
    /// </summary>
    public static bool IsUnModifiableUnit(int Id)
    {
        for (int i = 0; UODef.UnmodifiableUnitID.Length > i; i++)
        {
            if (UODef.UnmodifiableUnitID[i] == Id) return true;
        }
        return false;
    }

    // ================================
    // パスを返す処理の共通化
    // ================================
    public const string CharacterImageRootPath = "Images/Character/";
	/// <summary>
	/// Builds folder + base name + damage suffix. For example, (Banner158x78, HalfDamaged, "abc")
	/// gives "Images/Character/Banner158x78/abc_M". A type outside both cases adds no folder, and a
	/// state outside the four listed adds no suffix, so the result can be just the bare base name.
	/// </summary>
	public static string GetCharacterBannerImagePath(CharaBannerType type,UnitDef.UnitState state,string imageNameBase){
		string retStr =  string.Empty;
		switch(type){
		case CharaBannerType.Banner158x78:retStr += Banner158x78;break;
		case CharaBannerType.BannerBanner188x142:retStr += BannerBanner188x142;break;
		}
		retStr += imageNameBase;

		switch(state){
		case UnitDef.UnitState.None:retStr += "_N";break;
		case UnitDef.UnitState.SlightDamaged:retStr += "_S";break;
		case UnitDef.UnitState.HalfDamaged:retStr += "_M";break;
		case UnitDef.UnitState.BadlyDamaged:retStr += "_B";break;
		}
		return retStr;
	}

	/// <summary>
	/// Same string as UnitOrganizationBanner158x78Path further down; both are compile-time
	/// concatenations with CharacterImageRootPath, which C# allows even though this const appears
	/// after the method that uses it.
	/// </summary>
	public const string Banner158x78 			= CharacterImageRootPath + "Banner158x78/";
	public const string BannerBanner188x142 	= CharacterImageRootPath + "Banner188x142/";
	public const string EmeraldJewelPath 		= "Images/UnitOrganizationView/Marriage/genseki_emerald";	// 結婚エメラルドの宝石.
	public const string EmeraldRingPath 		= "Images/UnitOrganizationView/Marriage/ring_emerald";		// 結婚エメラルドの指輪.
	public const string RubyJewelPath 			= "Images/UnitOrganizationView/Marriage/genseki_ruby";		// 結婚ルビーの宝石.
	public const string RubyRingPath 			= "Images/UnitOrganizationView/Marriage/ring_ruby";			// 結婚ルビーの指輪.

	// ================================
	// 状態表示
	// ================================
	public const string CharacterInfoImageRootPath = "Images/Common/CharacterInfo/";
	/// <summary>
	/// Takes a numeric state code rather than an enum. Codes 1, 2, 3, 6 and 7 append an image name
	/// to CharacterInfoImageRootPath; for example, 6 gives "Images/Common/CharacterInfo/Repair".
	/// Any other code, including 0, 4 and 5, returns only the folder path with its trailing slash.
	/// </summary>
	public static string GetCharacterStateImagePath(int state){
		string retStr = CharacterInfoImageRootPath;
		switch(state){
		case /*損傷小*/	1:retStr += CharaStateSlightDamaged;break;
		case /*損傷中*/	2:retStr += CharaStateHalfDamaged;break;
		case /*損傷大*/	3:retStr += CharaStateBadlyDamaged;break;
		case /*修復中*/	6:retStr += CharaStateRepairing;break;
		case /*派遣中*/	7:retStr += CharaStateOnMission;break;
		}
		return retStr;
	}	public const string CharaStateSlightDamaged		=	"SlightDamaged";
	public const string CharaStateHalfDamaged			=	"HalfDamaged";
	public const string CharaStateBadlyDamaged			=	"BadlyDamaged";
	public const string CharaStateRepairing				=	"Repair";
	public const string CharaStateOnMission				=	"Haken"; 

	// ================================
	// プレハブ画像のパスを返す処理.
	// UnitOrganizationView.Init()参照.
	// ================================
	public const string OrganizationPrefabsRoot 						= "Prefabs/UnitOrganizationView/";
	/// <summary>
	/// The prefab paths below are const strings concatenated at compile time, so changing
	/// OrganizationPrefabsRoot or OrganizationPrefabPath moves every path derived from them; the
	/// trailing comments show the resulting values.
	/// </summary>
	public const string OrganizationPrefabPath 							= OrganizationPrefabsRoot + "Organization/";							// "Prefabs/UnitOrganizationView/Organization/"
	public const string OrganizationUnitObjPrefabPath 					= OrganizationPrefabPath + "UnitInformation";							// "Prefabs/UnitOrganizationView/Organization/UnitInformation"
	public const string OrganizationUnitLongObjPrefabPath 				= OrganizationPrefabPath + "unitInformationLong";						// "Prefabs/UnitOrganizationView/Organization/unitInformationLong"
	public const string OrganizationUnitSmallObjPrefabPath				= OrganizationPrefabPath + "UnitInfomationSmall"; 						// "Prefabs/UnitOrganizationView/Organization/UnitInfomationSmall"
	public const string OrganizationUnitMaterialObjPrefabPath			= OrganizationPrefabPath + "UnitInfomationMaterial"; 					// "Prefabs/UnitOrganizationView/Organization/UnitInfomationMaterial"
	public const string FormationPnlPrefabPath 							= OrganizationPrefabPath + "UnitFormation/UnitFormationBanner";			// "Prefabs/UnitOrganizationView/Organization/UnitFormation/UnitFormationBanner" 

    public const string PvPOrganizationUnitObjPrefabPath                = OrganizationPrefabPath + "PvP/PvPUnitInformation";					// "Prefabs/UnitOrganizationView/Organization/PvP/PvPUnitInformation"
    public const string PvPOrganizationUnitLongObjPrefabPath            = OrganizationPrefabPath + "PvP/PvPUnitInformationLong";				// "Prefabs/UnitOrganizationView/Organization/PvP/PvPUnitInformationLong"

	public const string OrganizationUnitDetailEquipPrefabPath 			= OrganizationPrefabPath + "UnitDetailEquip";							// "Prefabs/UnitOrganizationView/Organization/UnitDetailEquip"
	public const string OrganizationMaterialPanelPrefabPath 			= OrganizationPrefabPath + "MaterialPanel"; 							// "Prefabs/UnitOrganizationView/Organization/MaterialPanel"
	public const string OrganizationEquipmentPrefabPath 				= OrganizationPrefabPath + "Equipment"; 								// "Prefabs/UnitOrganizationView/Organization/Equipment"

	public const string OrganizationBattalionDissolvePopupPrefabPath 	= OrganizationPrefabPath + "Popup/BattalionDissolvePopup"; 				// "Prefabs/UnitOrganizationView/Organization/Popup/BattalionDissolvePopup"
	public const string OrganizationReplacementPopupPrefabPath 			= OrganizationPrefabPath + "Popup/ReplacementPopup"; 					// "Prefabs/UnitOrganizationView/Organization/Popup/ReplacementPopup"
	/// <summary>
	/// Not built from the roots above: this is a literal path in the Prefabs/RepairLineView folder
	/// and does not move if OrganizationPrefabsRoot changes.
	/// </summary>
	public const string OrganizationPvPCautionPopupPrefabPath 			= "Prefabs/RepairLineView/HoldUnitNumOver";

    public const string OrganizationUnitDetailPopupPrefabPath 			= OrganizationPrefabPath + "Popup/UnitDetailPopup"; 					// "Prefabs/UnitOrganizationView/Organization/Popup/UnitDetailPopup"
	public const string OrganizationDischargePopupPrefabPath 			= OrganizationPrefabPath + "Popup/DischargePopup"; 						// "Prefabs/UnitOrganizationView/Organization/Popup/DischargePopup"
	public const string OrganizationDischargeCheckPopupPrefabPath 		= OrganizationPrefabPath + "Popup/DischargeCheckPopup"; 				// "Prefabs/UnitOrganizationView/Organization/Popup/DischargeCheckPopup"
	public const string OrganizationDischargeResultPopupPrefabPath 		= OrganizationPrefabPath + "Popup/DischargeResultPopup"; 				// "Prefabs/UnitOrganizationView/Organization/Popup/DischargeResultPopup"

	public const string OrganizationRemodelingPopupPrefabPath 			= OrganizationPrefabPath + "Popup/RemodelingPopup"; 					// "Prefabs/UnitOrganizationView/Organization/Popup/RemodelingPopup"
	public const string OrganizationRemodelingCheckPopupPrefabPath 		= OrganizationPrefabPath + "Popup/RemodelingCheckPopup"; 				// "Prefabs/UnitOrganizationView/Organization/Popup/RemodelingCheckPopup"
	public const string OrganizationRemodelingResultPopupPrefabPath 	= OrganizationPrefabPath + "Popup/RemodelingResultPopup"; 				// "Prefabs/UnitOrganizationView/Organization/Popup/RemodelingResultPopup"
	public const string OrganizationPromotionPopupPrefabPath 			= OrganizationPrefabPath + "Popup/PromotionPopup"; 						// "Prefabs/UnitOrganizationView/Organization/Popup/PromotionPopup"
	public const string OrganizationPromotionResultPopupPrefabPath 		= OrganizationPrefabPath + "Popup/PromotionResultPopup"; 				// "Prefabs/UnitOrganizationView/Organization/Popup/PromotionResultPopup"
	public const string OrganizationUpParamPrefabPath 					= OrganizationPrefabPath + "UpParam";									// "Prefabs/UnitOrganizationView/Organization/UpParam"

	public const string OrganizationPurgationPopupPrefabPath 			= OrganizationPrefabPath + "Popup/PurgationPopup";						// "Prefabs/UnitOrganizationView/Organization/Popup/PurgationPopup"
	public const string OrganizationPurgationDonePopupPrefabPath 		= OrganizationPrefabPath + "Popup/PurgationDonePopup";					// "Prefabs/UnitOrganizationView/Organization/Popup/PurgationDonePopup"

	public const string ItemListModalPath 								= OrganizationPrefabPath + "Popup/ItemListModal";
	public const string UseItemPopup 									= OrganizationPrefabPath + "Popup/UseItemPopup";

	public const string MarriageModalPrefabPath							= OrganizationPrefabPath + "Popup/Marriage/MarriageModal";
	public const string MarriagePopupPrefabPath							=OrganizationPrefabPath + "Popup/Marriage/MarriagePopup";
	/// <summary>
	/// Written as literal strings under Prefabs/UnitOrganizationView/Marriage/ rather than built
	/// from OrganizationPrefabsRoot, so these two paths do not follow a change to that root.
	/// </summary>
	public const string CreateRingMoviePath								= "Prefabs/UnitOrganizationView/Marriage/MarriageRingCreateEff";
	public const string MarriageMoviePath								= "Prefabs/UnitOrganizationView/Marriage/MarriageMovie";

    public const string StandPopupPrefabPath                            = OrganizationPrefabPath + "Popup/Stand/StandPopup";

	// 装備一覧ポップアップ.
	public const string OrganizationEquipmentPopupPrefabPath			= OrganizationPrefabPath + "Popup/EquipmentPopup";						// "Prefabs/UnitOrganizationView/Organization/Popup/EquipmentPopup"
	public const string OrganizationUnitSortPopupPrefabPath				= OrganizationPrefabPath + "Popup/UnitSortPopup";						// "Prefabs/UnitOrganizationView/Organization/Popup/UnitSortPopup"

	public const string Debug_ChangeUnitLvBtn 							= OrganizationPrefabPath + "Debug/debugBtn";							// "Prefabs/UnitOrganizationView/Organization/Debug/debugBtn"
	public const string Debug_ChangeUnitLvPanel 						= OrganizationPrefabPath + "Debug/DebugChangeLevel";					// "Prefabs/UnitOrganizationView/Organization/Debug/DebugChangeLevel"


	// ================================
	// 共通プレファブ格納パス.
	// prefabs/UnitOrganizationView/Common以下.
	// ================================
	public const string UnitOrganizationViewCommonPrefabsRoot			= OrganizationPrefabsRoot + "Common/";					// "Prefabs/UnitOrganizationView/Common/"
	/// <summary>
	/// Built from UnitOrganizationViewCommonPrefabsRoot, giving
	/// "Prefabs/UnitOrganizationView/Common/PagerGuideBtn"; SortBtnPrefabPath likewise gives
	/// ".../Common/sortBtn".
	/// </summary>
	public const string PagerGuideBtnPrefabPath							= UnitOrganizationViewCommonPrefabsRoot + "PagerGuideBtn";		// PagerGuideBtn.
	public const string SortBtnPrefabPath								= UnitOrganizationViewCommonPrefabsRoot + "sortBtn";			// SortBtn.

	// ================================
	// ソートボタン画像
	// ================================
	public const string SortBtnIsUsed 									= UnitOrganizationCommonPath + "hensei_sortbutton";
	/// <summary>
	/// Both sort-button images use UnitOrganizationCommonPath, which is declared further down;
	/// const references resolve regardless of declaration order, so this gives
	/// "Images/UnitOrganizationView/Common/hensei_sortbutton_active".
	/// </summary>
	public const string SortBtnIsNotUsed 								= UnitOrganizationCommonPath + "hensei_sortbutton_active";

    // ================================
    // 各種画像のパスを作る処理.
    // ================================
    public const string UnitOrganizationBanner158x78Path				= CharacterImageRootPath + "Banner158x78/";				// 本体のTex格納ディレクトリ.
	public const string UnitOrganizationBanner188x142Path				= CharacterImageRootPath + "Banner188x142/";				// 本体のTex格納ディレクトリ.
	public const string UnitOrganizationCommonPath						= "Images/UnitOrganizationView/Common/";				// 共通名.
	public const string UnitOrganizationBannerBase						= "banner_base";										// 別ファイルに格納されてるバナー画像のペアレント.
	public const string UnitOrganizationUnitDetailPath					= "Images/UnitOrganizationView/UnitDetailPopup/";		// 機体詳細.
	public const string ImgRockOn 										= UnitOrganizationUnitDetailPath+"rock_on";				//ロック中.
	public const string ImgRockOff 										= UnitOrganizationUnitDetailPath+"rock_off";			//ロックしていない.
	public const string UnitOrganizationPath							= "Images/UnitOrganizationView/Organization/";			// 部隊編成.
	public const string EquipmentPopupImageRootPath 					= "Images/UnitOrganizationView/EquipmentPopup/";		// 装備一覧.
	/// <summary>
	/// GetEquipmentBasePanel chooses among this frame and the next three by the type codes 1 to 4,
	/// in the order weapon, vehicle/helicopter, armor, item.
	/// </summary>
	public const string EquipmentPopupWeaponPanelImagePath 				= EquipmentPopupImageRootPath + "hensei_soubi_parameterframe_6";	// 装備一覧（武器）.
	public const string EquipmentPopupVehiclePanelImagePath				= EquipmentPopupImageRootPath + "Vehicle/hensei_soubi_parameterframe_3";	// 装備一覧（車両／ヘリ）.
	public const string EquipmentPopupArmorePanelImagePath				= EquipmentPopupImageRootPath + "Armor/hensei_soubi_parameterframe_2_a";	// 装備一覧（装甲）.
	public const string EquipmentPopupItemPanelImagePath				= EquipmentPopupImageRootPath + "Amulet/hensei_soubi_parameterframe_2_b";	// 装備一覧（アイテム）.

	public const string EquipSlotIconRootPath							= "Images/Common/StatusIcon/";										// 装備スロットアイコン.
	public const string RemodelingRootPath								= "Images/UnitOrganizationView/RemodelingPopup/";					// 機体改造画面.
	public const string RemodelingParamBaseNormal						= RemodelingRootPath + "hensei_kaizousozaisentaku_status_noup";    	// 改造画面　素材スロット.
	public const string RemodelingParamBaseUp							= RemodelingRootPath + "hensei_kaizousozaisentaku_status_up";    	// 改造画面　素材スロット.


	// ================================
	// サンプルデータ
	// ================================
	public const string OrganizationSampleData01				= "Data/JSON/unit_setting_info_1";
	public const string OrganizationSampleData02				= "Data/JSON/unit_setting_info_2";
	public const string OrganizationSampleData03				= "Data/JSON/unit_setting_info_3";
	public const string OrganizationSampleData04				= "Data/JSON/unit_setting_info_1";
	public const string ReplacementSampleData					= "Data/JSON/unit_ownlist_chara_3";
	public const string UnitListSampleData						= "Data/JSON/unit_ownlist_chara_3";
	public const string DischargeSampleData						= "Data/JSON/unit_dismantle_chara";

	// 画像ロード関係
	public const string Banner158x78BundleRootPath	 	= "/Images/Character/Banner158x78/";		// 158x78バナー画像格納アセットバンドルルートパス.
	/// <summary>
	/// These bundle roots begin with a slash, unlike the Images/... paths above. The suffixes that
	/// follow are separate from the _N/_S/_M/_B damage suffixes in bannerEnd.
	/// </summary>
	public const string Banner188x142BundleRootPath 	= "/Images/Character/Banner188x142/";		// 188x142バナー画像格納アセットバンドルルートパス.
	public const string CharaStandLBImageBundleRootPath	= "/Images/Character/StandLibrary/";		// キャラ立ち絵画像格納アセットバンドルルートパス.
	public const string CardBgImageBundleRootPath	 	= "/Images/Character/Card/";				// Card 背景画像格納アセットバンドルルートパス.
	public const string CardImageBundleRootPath	 		= "/Images/Character/Card/Normal/";		
	public const string CardThumbnailImageBundleRootPath= "/Images/Character/Card/Thumbnail/";	
	public const string Banner158x78Suffix			 	= "_Banner158x78";							// 158x78バナー画像名サフィックス.
	public const string Banner188x142Suffix 		 	= "_Banner188x142";							// 188x142バナー画像名サフィックス.
	public const string CardSuffix					 	= "_Card";
	public const string CardThumbnailSuffix			 	= "_CardT";
	
	// 部隊番号アイコン.
	public static  string[] battalionNoIcon  = new string[]{ 	"Images/Common/CharacterInfo/icon_daitai_1",	
																"Images/Common/CharacterInfo/icon_daitai_2",	
																"Images/Common/CharacterInfo/icon_daitai_3",	
																"Images/Common/CharacterInfo/icon_daitai_4",
	};

	// アニメーションの配列のインデックス.
	// UnitOrganizationViewScriptableObject.outAnimationClipsをチェキ.
	public static string[] battalionPanelName = new string[]{	"hensei_panel_active_1",	
																"hensei_panel_active_2",	
																"hensei_panel_active_3",	
																"hensei_panel_active_4"
	};

	// ================================
	// JSONで返すドキュメントID.
	// あえて文字列で.
	// ================================
	public const string MainClassName 					= "UnitOrganizationView";

	public const string StrReplacementPopupAdd			="追加";
    public const string StrEquipmentResultTitleBefore   ="現在の装備詳細";
    public const string StrEquipmentResultTitleAfter    ="変更後の装備詳細";
	public const string StrSceneName_Organization		="部隊編成";
	public const string StrSceneName_UnitList			="隊員一覧";

	// kpi.
	public const string KpiUnitSortPopup				="UnitSortPopup";
	public const string KpiEquipmentSortPopup			="EquipmentSortPopup";
    /// <summary>
    /// Each class from here to DebugPlayerDeipatchReturn is a plain set of public fields with no
    /// methods or constructors, so every field stays at 0 or null until it is set.
    /// </summary>
    public class UnitSettingInfo
    {
        public int pid;             // プレイヤーID.
        public int idx;             // 識別子.
    }

    /// <summary>
    /// Names one seat by the pair uidx and midx, both 0-based, and carries the composition IDs
    /// before (bcid) and after (ecid) the exchange.
    /// </summary>
    public class UnitMemberDo
    {
        public int pid;             // プレイヤーID.
        public int uidx;            // 部隊識別子（0から始まる）.
        public int midx;            // 部隊内の隊員識別子（0から始まる）.
        public int bcid;            // 交換前の兵士構成ID.
        public int ecid;            // 交換後の兵士構成ID.
    }

    public class UnitDisband
    {
        public int pid;             // プレイヤーID.
        public int uidx;            // 部隊識別子（0から始まる）.
    }

    public class DischargeInfoOne
    {
        public int pid;             // プレイヤーID.
        public int cid;             // キャラクターID.
    }

    public class EquipmentList
    {
        public int pid;             // プレイヤーID.
        public int slot;            // 装備切り替え先スロット（0から始まる）.
        public int buid;            // 装備更新対象兵士のユニークID.
    }

    public class CharaEquipDo
    {
        public int pid;             // プレイヤーID.
        public int ucid;            // 装備更新対象データ内の兵士構成のユニークID.
        public int idx;             // 装備切り替え先装備スロットの識別ID（0から始まる）.
        public int eaid;            // 交換先のキャラクター装備ID（0は解除を意味する）.
    }

    public class DischargeList
    {
        public int pid;             // プレイヤーID.
    }

    public class CharaDischargeDo
    {
        public int pid;             // プレイヤーID.
        public int cids;            // 解体するキャラクターのユニークIDをカンマ区切りで列挙したもの.
    }

    public class CharaCustomList
    {
        public int pid;             // プレイヤーID.
        public int cid;             // キャラクターID.
    }

    /// <summary>
    /// cids is a string so that several IDs can be joined by commas; for example, three material
    /// units give a value shaped like "11,12,13".
    /// </summary>
    public class CharaCustomDo
    {
        public int pid;             // プレイヤーID.
        public int ucid;            // 改造対象となる兵士構成のユニークID.
        public string cids;         // 素材キャラのユニークIDを3つまでカンマ区切りで入れる.
    }
    public class CharaRankupDo
    {
        public int pid;             // プレイヤーID.
        public int ucid;            // 改造対象となる兵士構成のユニークID.
    }

    /// <summary>
    /// Carries only ucid and, unlike the neighboring request classes, has no pid field.
    /// </summary>
    public class CharaPurgationDo
    {
        public int ucid;            // 改造対象となる兵士構成のユニークID.
    }

    public class CharaProtect
    {
        public int pid;             // プレイヤーID.
        public int uid;             // 固定化対象兵士のユニークID.
    }

    public class CharaList
    {
        public int pid;             // プレイヤーID.
        public int idx;             // 指定部隊識別子
    }

    /// <summary>
    /// Each DebugPlayer class pairs a target, ucid or uno, with the one value to apply to that
    /// target.
    /// </summary>
    public class DebugPlayerCharaGetArms
    {
        public int ucid;            // 対象キャラのユニークID.
        public int slot;            // 装備スロット
    }

    public class DebugPlayerCharaLv
    {
        public int ucid;            // 対象キャラのユニークID.
        public int clv;             // 変更するレベル.
    }
    public class DebugPlayerCharaSkillLv
    {
        public int ucid;            // 対象キャラのユニークID.
        public int slv;             // 変更するスキルレベル.
    }
    public class DebugPlayerCharaLove
    {
        public int ucid;            // 対象キャラのユニークID.
        public int love;            // 変更する絆度.
    }
    public class DebugPlayerCharaCustom
    {
        public int ucid;            // 対象キャラのユニークID.
        public int val;             // 変更する素材数.
    }

    public class DebugPlayerDeipatchReturn
    {
        public int uno;             // 潜入指令識別ID（0から始まる）.
    }

    // ================================
    // 素材として使われる機体
    // ================================
    private const string RemodelingMaterialUnit = "wg_7";
    private const string RemodelingOnceMercenarylUnit = "bg_30001";

    /// <summary>
    /// Matches by StartsWith on RemodelingMaterialUnit, so any resource ID that begins with that
    /// prefix counts; both "wg_7" and "wg_71" return true.
    /// </summary>
    public static bool IsRemodelingMaterialUnit(string resID)
    {
        return resID.StartsWith(RemodelingMaterialUnit)?true:false;
    }
    /// <summary>
    /// Uses the same prefix test against RemodelingOnceMercenarylUnit. A null resID throws
    /// NullReferenceException in both methods, because StartsWith is called on it.
    /// </summary>
    public static bool IsOnceMercenaryUnit(string resID)
    {
        return resID.StartsWith(RemodelingOnceMercenarylUnit) ? true : false;
    }

    // 装備一覧のベースパネル画像.
    public static string GetEquipmentBasePanel(int type)
    {
        // Starts as an empty string, so any code outside 1 to 4 returns an empty string rather
        // than a path.
        string retStr = string.Empty;
        switch (type)
        {
            case 1: /*武器*/ retStr = EquipmentPopupWeaponPanelImagePath; break;
            case 2: /*車両ヘリ*/ retStr = EquipmentPopupVehiclePanelImagePath; break;
            case 3: /*アーマー*/ retStr = EquipmentPopupArmorePanelImagePath; break;
            case 4: /*アイテム*/ retStr = EquipmentPopupItemPanelImagePath; break;
        }
        return retStr;
    }

    // 装備関連.
    public static List<BattalionUnit_Equip_Arms> SortEquipmentData(List<BattalionUnit_Equip_Arms> equipList, int sortType, int equipmentType)
    {
        // This uid ordering survives only when sortType is 2 and equipmentType is not 1 to 4,
        // because the inner switch then assigns nothing. Every other path reassigns a. All keys
        // sort ascending, and this method has no descending option.
        var a = equipList.OrderBy(equip => { return equip.uid; });
        switch (sortType)
        {
            // Default sorts by wid alone, and the stat sorts below use wid as their tiebreaker.
            // OrderBy is stable, so items with equal keys keep their incoming relative order.
            case 0: /*デフォルト*/ a = equipList.OrderBy(equip => { return equip.wid; }); break;
            case 1: /*入手*/ a = equipList.OrderBy(equip => { return equip.uid; }); break;
            case 2: /*カテゴリー*/
                {
					switch(equipmentType){
					case 1://武器
	                    // Weapons are grouped by kind, then by wid within a kind; for example,
	                    // kinds 2, 1, 2 with wids 5, 9, 4 come out as (1,9), (2,4), (2,5).
	                    a = equipList.OrderBy(equip => {    return equip.kind; })
										.ThenBy(equip => {  return equip.wid;  }); break;
					case 2://車両ヘリ
	                    a = equipList.OrderBy(equip => {     return equip.kind; })
										.ThenBy(equip => {  return equip.vid;  }); break;
					case 3://アーマー
						// Armor has no kind step and sorts by aid alone, whereas weapons, vehicles
						// and items sort by kind first and then by their own ID field.
						a = equipList.OrderBy(equip => { return equip.aid; }); break;
					case 4://アイテム（優等）
						a = equipList.OrderBy(equip => {    return equip.kind; })
										.ThenBy(equip => {  return equip.iid;  }); break;
					}
                }
				break;
            // Example: atk_sol_max values 40, 10, 40 with wids 7, 3, 2 come out as (10,3), (40,2),
            // (40,7); the smallest firepower comes first.
            case 3: /*火力(対歩)*/ a = equipList.OrderBy(equip => { return equip.atk_sol_max; }).ThenBy(equip => { return equip.wid; }); break;
            case 4: /*火力(対装)*/ a = equipList.OrderBy(equip => { return equip.atk_amr_max; }).ThenBy(equip => { return equip.wid; }); break;
            case 5: /*火力(対空)*/ a = equipList.OrderBy(equip => { return equip.atk_fly_max; }).ThenBy(equip => { return equip.wid; }); break;
            case 6: /*射程(最短)*/ a = equipList.OrderBy(equip => { return equip.range_short; }).ThenBy(equip => { return equip.wid; }); break;
            case 7: /*射程(最長)*/ a = equipList.OrderBy(equip => { return equip.range_long; }).ThenBy(equip => { return equip.wid; }); break;
            case 8: /*命中(補正値)*/ a = equipList.OrderBy(equip => { return equip.hit; }).ThenBy(equip => { return equip.wid; }); break;
            case 9: /*弾数*/ a = equipList.OrderBy(equip => { return equip.bullet; }).ThenBy(equip => { return equip.wid; }); break;
            case 10: /*装填*/ a = equipList.OrderBy(equip => { return equip.reload; }).ThenBy(equip => { return equip.wid; }); break;
            case 11: /*渡渉*/ a = equipList.OrderBy(equip => { return equip.move; }).ThenBy(equip => { return equip.wid; }); break;
            case 12: /*装甲*/ a = equipList.OrderBy(equip => { return equip.add_def; }).ThenBy(equip => { return equip.wid; }); break;
            case 13: /*回避*/ a = equipList.OrderBy(equip => { return equip.add_avo; }).ThenBy(equip => { return equip.wid; }); break;
            // A sortType outside 0 to 13 falls back to acquisition order by uid, the same as case
            // 1.
            default: a = equipList.OrderBy(equip => { return equip.uid; }); break;
        }
        // Each element of the sorted sequence is paired with its position and written back into
        // equipList, so the caller's own list is reordered in place and that same object is
        // returned. OrderBy buffers its source when enumeration starts, so overwriting list slots
        // inside this loop does not disturb the order being read.
        foreach (var m in a.Select((v, i) => new IndexedValue<BattalionUnit_Equip_Arms, int>(v, i)))
        {
            equipList[m.Index] = m.Value;
        }
        return equipList;
    }
    public static List<BattalionMember> SortUnitData(List<BattalionMember> unitDataList, UODef.SortMenuList sortType, SortUtil.OrderMenuList orderType)
    {
        var a = unitDataList.OrderBy(unit => { return unit.lv; });
        switch (sortType)
        {
            // MembersNo orders by cid and then uid; Get orders by uid alone. Most stat keys below
            // fall back to cid and then uid.
            case UODef.SortMenuList.MembersNo: a = unitDataList.OrderBy(unit => { return unit.cid; }).ThenBy(unit => { return unit.uid; }); break;
            case UODef.SortMenuList.Get: a = unitDataList.OrderBy(unit => { return unit.uid; }); break;
            // Example: A (lv 3, cid 5), B (lv 1, cid 2) and C (lv 3, cid 1) sort by Level
            // ascending as B, C, A, with cid breaking the tie between A and C.
            case UODef.SortMenuList.Level: a = unitDataList.OrderBy(unit => { return unit.lv; }).ThenBy(unit => { return unit.cid; }).ThenBy(unit => { return unit.uid; }); break;
            case UODef.SortMenuList.Power: a = unitDataList.OrderBy(unit => { return unit.ptl.total; }).ThenBy(unit => { return unit.cid; }).ThenBy(unit => { return unit.uid; }); break;
            case UODef.SortMenuList.Hp: a = unitDataList.OrderBy(unit => { return unit.hp_max; }).ThenBy(unit => { return unit.cid; }).ThenBy(unit => { return unit.uid; }); break;
            case UODef.SortMenuList.Armor: a = unitDataList.OrderBy(unit => { return unit.def; }).ThenBy(unit => { return unit.cid; }).ThenBy(unit => { return unit.uid; }); break;
            case UODef.SortMenuList.VsInfantry: a = unitDataList.OrderBy(unit => { return unit.atk_sol; }).ThenBy(unit => { return unit.cid; }).ThenBy(unit => { return unit.uid; }); break;
            case UODef.SortMenuList.VsArmor: a = unitDataList.OrderBy(unit => { return unit.atk_amr; }).ThenBy(unit => { return unit.cid; }).ThenBy(unit => { return unit.uid; }); break;
            case UODef.SortMenuList.VsAviation: a = unitDataList.OrderBy(unit => { return unit.atk_fly; }).ThenBy(unit => { return unit.cid; }).ThenBy(unit => { return unit.uid; }); break;
            case UODef.SortMenuList.Search: a = unitDataList.OrderBy(unit => { return unit.search; }).ThenBy(unit => { return unit.cid; }).ThenBy(unit => { return unit.uid; }); break;
            case UODef.SortMenuList.Juniper: a = unitDataList.OrderBy(unit => { return unit.move; }).ThenBy(unit => { return unit.cid; }).ThenBy(unit => { return unit.uid; }); break;
            // Both the WeaponGirl and GarrisonGirl entries order by kind and then cid; the default
            // branch orders by lv and then cid.
            case UODef.SortMenuList.WeaponGirl: a = unitDataList.OrderBy(unit => { return unit.kind; }).ThenBy(unit => { return unit.cid; }).ThenBy(unit => { return unit.cid; }); break;
            case UODef.SortMenuList.GarrisonGirl: a = unitDataList.OrderBy(unit => { return unit.kind; }).ThenBy(unit => { return unit.cid; }).ThenBy(unit => { return unit.cid; }); break;
            default: a = unitDataList.OrderBy(unit => { return unit.lv; }).ThenBy(unit => { return unit.cid; }); break;
        }
        // Uses the same in-place write-back as SortEquipmentData, so unitDataList itself is
        // reordered before any reversal.
        foreach (var m in a.Select((v, i) => new IndexedValue<BattalionMember, int>(v, i))){
            unitDataList[m.Index] = m.Value;
        }
		// Descending order is the ascending result reversed, so the tiebreakers flip too: the B,
		// C, A example becomes A, C, B, with A (cid 5) now before C (cid 1).
		if(orderType == SortUtil.OrderMenuList.Descending) unitDataList.Reverse();
        return unitDataList;
    }
    /// <summary>
    /// Casts the int without a range check. An enum cast accepts any int, so a value outside 0 to
    /// 12 reaches the default branch and sorts by lv and then cid.
    /// </summary>
    public static List<BattalionMember> SortUnitData(List<BattalionMember> unitDataList, int sortType, SortUtil.OrderMenuList orderType)
    {
        return SortUnitData(unitDataList, (UODef.SortMenuList)sortType, orderType);
    }
}
