/*
 * Static definitions for the sally unit selection screen, read directly by other classes. They
 * cover scout kinds, unit status codes, voice indices, scout icon sizes and resource paths. They
 * also hold the Japanese reason strings shown when a sortie, dispatch or exercise cannot start.
 */
using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.GUI;

public class SUSResDefine : MonoBehaviour
{
	/// <summary>
	/// Also handled as ints: SallyOptionPanel cycles the values 0 to 2 and casts them back to this
	/// enum.
	/// </summary>
	public enum ScoutType
	{
		None,
		Bike,
		Helicopter,
	};


	public const int UNIT_STAT_LOCKED			= 0;
	public const int UNIT_STAT_SYANDBY			= 1;
	public const int UNIT_STAT_DISPATCHING		= 2;

	public const int SUS_OPERATOR_VOICE_NUM = 1;
	public const int SUS_OPERATOR_VOICE_SEL_UNIT = 0;
	public const int SUS_EVENT_VOICE_SEL_UNIT = 1;

	// サイズ
	public static readonly Vector2 ScoutBikeSize = new Vector2(62, 68);
	public static readonly Vector2 ScoutHeliSize = new Vector2(128, 76);

	// メッセージ
	public static string NOT_SALLY_REASON_LEADER_DAMAGE = "部隊長が大破しているため";
	public static string NOT_SALLY_REASON_NO_LEADER = "部隊長が未設定のため";
	public static string NOT_SALLY_REASON_REPAIRING = "修理中の隊員がいるため";
	public static string NOT_SALLY_REASON_NO_MATERIALS = "資材不足のため";
	public static string NOT_SALLY_REASON_DISPATCH = "派遣中のため";
	public static string NOT_SALLY_REASON_NOT_FULFILL = "条件を満たしていないため";
	public static string NOT_EXPD_REASON_DISPATCH = "既に派遣中のため";
	public static string NOT_EXPD_REASON_NOT_FULFILL = "条件を満たしていないため";
	/// <summary>
	/// Each suffix starts with a line break, so text appended after a reason begins on its own
	/// line.
	/// </summary>
	public static string NOT_SALLY_REASON_ADD = "\n出撃できません";
	public static string NOT_EXPD_REASON_ADD = "\n派遣できません";

	public static string NOT_MNV_REASON_NO_OP_LEADER = "相手部隊長が未設定のため";
	public static string NOT_MNV_REASON_ADD = "\n演習開始できません";


	/// <summary>
	/// Four paths at indices 0 to 3; the hidden-image array below uses matching indices.
	/// </summary>
	public static string[] UNIT_FILE_IMG_PATH = new string[]{ "Images/SallyUnitSelect/attack_butai_1_active", 
															  "Images/SallyUnitSelect/attack_butai_2_active",
															  "Images/SallyUnitSelect/attack_butai_3_active",
															  "Images/SallyUnitSelect/attack_butai_4_active" };

	public static string[] UNIT_FILE_HIDE_IMG_PATH = new string[]{ "Images/SallyUnitSelect/attack_butai_1_hide",
															  	   "Images/SallyUnitSelect/attack_butai_2_hide",
															       "Images/SallyUnitSelect/attack_butai_3_hide",
															       "Images/SallyUnitSelect/attack_butai_4_hide" };

	/// <summary>
	/// Folder prefix with a trailing slash, for the damage icon names that follow.
	/// </summary>
	public static string DAMAGE_ICON_IMG_PATH = "Images/Common/CharacterInfo/";
	public static string DAMAGE_ICON_S = "SlightDamaged";
	public static string DAMAGE_ICON_H = "HalfDamaged";
	public static string DAMAGE_ICON_B = "BadlyDamaged";
	public static string DAMAGE_ICON_R = "Repair";


	public static string HAKEN_ICON = "Haken";

	public const string ScoutBikePath = "Images/SallyUnitSelect/mini_bike";
	public const string ScoutHeliPath = "Images/SallyUnitSelect/mini_heri";
}
