/*
 * Shared constants for the repair line screen: game mode and step numbers, tutorial and
 * resource-load step enums, resource paths, colours, layout positions, unit and line states, and
 * the Japanese texts shown in popups. Every member is const or static, so callers read them
 * through the type without an instance, as RLCheckBoxBtn does with RLDefine.SwitchTabNumRepair.
 */
using UnityEngine;

public class RLDefine : MonoBehaviour
{
		/// <summary>
		/// 修理ライン画面制御のゲームモード
		/// </summary>
		public const int RLGM_INIT = 0;
		public const int RLGM_REPAIR_CHARA_DISP = 1;

		 
		/// <summary>
		/// 修理ライン画面制御のゲームステップ
		/// </summary>
		public const int RLGS_INIT = 0;
		/// <summary>
		/// These step values run consecutively from 10 to 24, so a new step needs a number that is
		/// not already taken.
		/// </summary>
		public const int RLGS_CHARA_DISP_INIT = 10;
		public const int RLGS_CHARA_DISP = 11;
		public const int RLGS_CHARA_SORT = 12;
		public const int RLGS_CHARA_INFO = 13;
		public const int RLGS_REPAIR_CONF = 14;
		public const int RLGS_REPAIR_CONF_DONE = 15;
		public const int RLGS_REPAIR_FAST = 16;
		public const int RLGS_REPAIR_FAST_DONE = 17;
		public const int RLGS_REPAIR_ADD_LINE = 18;
		public const int RLGS_REPAIR_CONF_FAST = 19;
		public const int RLGS_REPAIR_CONF_FAST_DONE = 20;
		public const int RLGS_REPAIR_DISP_LOAD = 21;
		public const int RLGS_REPAIR_RESOURCE_LOAD = 22;
		public const int RLGS_REPAIR_BUY_CONF = 23;
		public const int RLGS_REPAIR_BUY_DONE = 24;
		public enum RLResourceLoadStep
		{
				getData,
				waitResponce,
				receiveData,
		}
		/// <summary>
		/// チュートリアル用ステップ
		/// </summary>
		public enum RLTutorialStep
		{
				none,
				selectUnit,
				popupChackWait,
				popupStartWait,
				repairWait,
				repairEnd,
				finish,
				wait,
		}
		/// <summary>
		/// The values are explicit and not consecutive: casting gives 1, 3 and 8, not 0, 1 and 2,
		/// so code must compare against the enum members, not their positions.
		/// </summary>
		public enum RLTutorialPageNum
		{
				first = 1,
				second = 3,
				third = 8,
		}


		/// <summary>
		/// Positions for the tutorial pointer arrows; z is 0 because the two-argument Vector3
		/// constructor sets it to 0.
		/// </summary>
		public static readonly Vector3 tutorialUnitArrowPos = new Vector3(-300f, 200f);
		public static readonly Vector3 tutorialFastItemArrowPos = new Vector3(140f, -13f);
		public static readonly Vector3 tutorialStartArrowPos = new Vector3(-125f, -180f);
		public static readonly Vector3 tutorialHomeArrowPos = new Vector3(-573f, 229f);
		public enum repairVoice
		{
				repairStart1,
				repairStart2,
				repairEnd,
		}
		/// <summary>
		/// RepairLineNum matches the four entries in LineWallPath and RobotArmPrefab; raising it
		/// without adding entries would index past their ends.
		/// </summary>
		public const int PlacementNum = 5;
		public const int RepairLineNum = 4;


		#region file_path_const
		/// <summary>
		/// These bundle paths begin and end with a slash so they can be appended to a root
		/// directory; the paths further down have no leading slash.
		/// </summary>
		public const string BundlePathBanner158x78 = "/Images/Character/Banner158x78/";
		public const string BundlePathSDCharacter = "/Images/Character/SD/";
		public const string BundlePathVoice = "/Voices/";
		public const string VoiceFolderSuffix = "_voices/";
		public const string VoiceUsuallyFolderSuffix = "_usualy_voice";
		public const string VoiceSuffixRepair1 = "_repair1";
		public const string VoiceSuffixRepair2 = "_repair2";
		public const string VoiceSuffixRepairFast = "_repair_fast";
		public const string SDUnitSuffix = "_sd";
		public const string CharacterPath = "Images/Character/";
		public const string BannerPath = "Images/Character/Banner158x78/";
		public const string SDCharacterPath = "Images/Character/SD";
		public const string CommonPath = "Images/Common/";
		public const string CharaInfoPath = "Images/Common/CharacterInfo/";
		public const string ItemIconPath = "Images/Common/ItemIcon/";
		public const string RapidRepairPath = "Images/Common/ItemIcon/icon_material_kousokusyuri";

		public const string RepairRobotArmsPath = "Images/RepairLineView/RobotArms/";
		public const string RepairLaser1Path = "Images/RepairLineView/RobotArms/shuri_anim_parts_1";
		public const string RepairLaser2Path = "Images/RepairLineView/RobotArms/shuri_anim_parts_2";
		public const string RepairLaser3Path = "Images/RepairLineView/RobotArms/shuri_anim_parts_3";
		public const string ReviveLaser1Path = "Images/RepairLineView/RobotArms/shuri_anim_parts_1b";
		public const string ReviveLaser2Path = "Images/RepairLineView/RobotArms/shuri_anim_parts_2b";
		public const string ReviveLaser3Path = "Images/RepairLineView/RobotArms/shuri_anim_parts_3b";
		#endregion
		/// <summary>
		/// Repair animation states, numbered 0 to 7.
		/// </summary>
		public const int RepairAnimWait = 0;
		public const int RepairAnimStart = 1;
		public const int RepairAnimRunning = 2;
		public const int RepairAnimLeftRunning = 3;
		public const int RepairAnimRunningFast = 4;
		public const int RepairAnimLeftFast = 5;
		public const int RepairAnimFastStart = 6;
		public const int RepairAnimRevival = 7;
		/// <summary>
		/// Colour selector: 0 picks the repair colours and 1 the revival colours below.
		/// </summary>
		public const int RLColorRepair = 0;
		public const int RepairColorRevival = 1;
		/// <summary>
		/// Components are in the 0 to 1 range; the arm colours have low alpha, so they tint rather
		/// than cover.
		/// </summary>
		public static readonly Color RepairSDColor = new Color(0.219f, 1f, 0f, 0.53f);
		public static readonly Color RepairArmColor = new Color(0.078f, 0.353f, 0f, 0.275f);
		public static readonly Color RevivalSDColor = new Color(1f, 0.431f, 0f, 1f);
		public static readonly Color RevivalArmColor = new Color(1f, 0.431f, 0f, 0.113f);
		/// <summary>
		/// Three horizontal slots for the SD character sprite, all at the same height.
		/// </summary>
		public static readonly Vector2 SDCharaLeft = new Vector2(105f, 6.81f);
		public static readonly Vector2 SDCharaCenter = new Vector2(380f, 6.81f);
		public static readonly Vector2 SDCharaRight = new Vector2(700f, 6.81f);
		/// <summary>
		/// Compared with RepairLineView.currentTabNo in RLCheckBoxBtn.Start.
		/// </summary>
		public const int SwitchTabNumRepair = 0;
		public const int SwitchTabNumRevival = 1;
		/// <summary>
		/// Ascending thresholds (25, 50, 75), paired by name with the badly, half and slightly
		/// damaged states below.
		/// </summary>
		public const int BadlyDamageRate = 25;
		public const int HalfDamageRate = 50;
		public const int SlightDamagedRate = 75;
		/// <summary>
		/// Unit states, numbered 0 to 6.
		/// </summary>
		public const int UnitNormalState = 0;
		public const int UnitSlightDamageState = 1;
		public const int UnitHalfDamageState = 2;
		public const int UnitBadlyDamageState = 3;
		public const int UnitLostState = 4;
		public const int UnitCapturedState = 5;
		public const int UnitRepairingState = 6;

		/// <summary>
		/// Repair line states, from 0 (not purchased) to 3.
		/// </summary>
		public const int NotpurchasedLine = 0;
		public const int FreeLine = 1;
		public const int RunningRepairLine = 2;
		public const int RunningLostLine = 3;

		/// <summary>
		/// User-facing Japanese texts for start confirmations, time labels, and shortage or limit
		/// warnings.
		/// </summary>
		public const string RepairMsg = "修理/治療を開始します";
		public const string ReviveMsg = "復活を開始します";
		public const string UnitRepairMsg ="選抜部隊全員の高速修理/治療を開始します";
		public const string FastRepairMsg = "高速修理を開始します";
		public const string FastReviveMsg = "高速復活を開始します";
		public const string RepairTimeLabel = "修理時間：";
		public const string ReviveTimeLabel = "復活時間：";
		public const string ReviveShortageMsg = "復活材が足りません！";
		public const string UnitReviveLimitOverMsg = "復活可能人数が上限です";
		public const string UnitHoldNumOverMsg = "隊員数が上限です";
		/// <summary>
		/// Index 0 is null and indices 1 to 4 hold four icon paths; a caller using index 0 receives
		/// null, not a path.
		/// </summary>
		public static readonly string[] UnitAffiliationIconPath = new string[]{null,
				"Images/Common/CharacterInfo/icon_daitai_1",
				"Images/Common/CharacterInfo/icon_daitai_2",
				"Images/Common/CharacterInfo/icon_daitai_3",
				"Images/Common/CharacterInfo/icon_daitai_4"};
		/// <summary>
		/// Six entries with valid indices 0 to 5, and null at index 0.
		/// </summary>
		public static readonly string[] UnitDamagedIconPath = new string[]{null,
				"Images/Common/CharacterInfo/SlightDamaged",
				"Images/Common/CharacterInfo/HalfDamaged",
				"Images/Common/CharacterInfo/BadlyDamaged",
				"Images/BattleResult/textParts/s_gekiha",
				"Images/Common/CharacterInfo/Repair"};
		/// <summary>
		/// Face suffixes for indices 0 to 5; indices 0, 4 and 5 share "_n".
		/// </summary>
		public static readonly string[] UnitFaceDifference = new string[]{"_n",
				"_s",
				"_m",
				"_b",
				"_n",
				"_n"};

		public const string WallPath = "Factory/Wall";
		/// <summary>
		/// Four wall images, one for each of the RepairLineNum lines.
		/// </summary>
		public static readonly string[] LineWallPath = new string[]{"Images/RepairLineView/wall_01",
				"Images/RepairLineView/wall_02",
				"Images/RepairLineView/wall_03",
				"Images/RepairLineView/wall_04"};

		public const string CharacterInfoPath = "RepairInfomation/CharacterInfo";
		/// <summary>
		/// Relative transform paths that use slashes for hierarchy levels; BorderRight sits under
		/// BorderLeft.
		/// </summary>
		public const string BorderRightPath = "RepairInfomation/BorderLeft/BorderRight";
		public const string WindowPath = "RepairInfomation/Window";
		public const string RepairTimePath = "RepairInfomation/CharacterInfo/RepairTime";
		public const string RepairingUnitFacePath = "RepairInfomation/CharacterInfo/Face";
		public const string RepairingUnitNamePath = "RepairInfomation/CharacterInfo/Name";
		public const string RepairingSDCharaPath = "RepairInfomation/RepairCharaSD";
	
		public const string RepairLineRoot = "Images/RepairLineView/";
		/// <summary>
		/// After "Factory/RobotArms/", the parent and child names are joined without a slash, so
		/// each path names a single object with that long name, not a nested child.
		/// </summary>
		public const string Robot1Root = "Factory/RobotArms/RobotArm1";
		public const string Robot1Found = "Factory/RobotArms/RobotArm1RobotArm_Foundation";
		public const string Robot1Arm1 = "Factory/RobotArms/RobotArm1RobotArm_Arm2";
		public const string RObot1Arm2 = "Factory/RobotArms/RobotArm1RobotArm_Arm2RobotArm_Arm1";
		public const string Robot1Head = "Factory/RobotArms/RobotArm1RobotArm_Arm2RobotArm_Arm1RobotArm_Head";
		public const string Robot2Root = "Factory/RobotArms/RobotArm2";
		public const string Robot2Found = "Factory/RobotArms/RobotArm2RobotArm_Foundation";
		public const string Robot2Arm1 = "Factory/RobotArms/RobotArm2RobotArm_Arm2";
		public const string RObot2Arm2 = "Factory/RobotArms/RobotArm2RobotArm_Arm2RobotArm_Arm1";
		public const string Robot2Head = "Factory/RobotArms/RobotArm2RobotArm_Arm2RobotArm_Arm1RobotArm_Head";
		public const string RobotArmsPath = "Factory/";
		/// <summary>
		/// Two positions for BorderRight: the default at x 9 and the moved one at x 316, with y and
		/// z both 0.
		/// </summary>
		public static readonly Vector3 BorderRightDefaultPos = new Vector3(9f, 0f, 0f);
		public static readonly Vector3 BorderRightMovePos = new Vector3(316f, 0f, 0f);

		/// <summary>
		/// One prefab for each repair line, four in all.
		/// </summary>
		public static readonly string[] RobotArmPrefab = new string[]{"Prefabs/RepairLineView/RobotArms1st",
				"Prefabs/RepairLineView/RobotArms2nd",
				"Prefabs/RepairLineView/RobotArms3rd",
				"Prefabs/RepairLineView/RobotArms4th"};

		


		public const string RLPath = "Images/RepairLineView/";
		public const string DataPath = "Data/";
		/// <summary>
		/// Path of a JSON file used as test input.
		/// </summary>
		public const string RLTestJSONData = "Data/JSON/repair_info_test1";
		public const string RLPrefabRoot = "Prefabs/RepairLineView/";
		public const string RepairPanel = "Prefabs/RepairLineView/RepairPanel";
		public const string HoldUnitOverPath = "Prefabs/RepairLineView/HoldUnitNumOver";
		/// <summary>
		/// Opaque red for caution text and opaque black for normal text.
		/// </summary>
		public static readonly Color CautionColor = new Color(1f, 0f, 0f, 1f);
		public static readonly Color DefaultWordColor = new Color(0f, 0f, 0f, 1f);
		public const string AddLinePopPrefab = "Prefabs/RepairLineView/Popup/PopupAddLineConf";
}
