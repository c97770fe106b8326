/*
 * Holds the constants for area selection: scene names, region and prefecture IDs, dispatch states,
 * sound and voice indices, KPI event names and resource paths. It declares values only and has no
 * methods. JRS_TOUCH_AREA_INFO lists the five region IDs. The per-region arrays that follow are
 * named after those regions. The path and array fields are static but not readonly, so code can
 * reassign them at run time.
 */
using UnityEngine;

using Quarotor.Foundation;
using Quarotor.Unity3D;
using Quarotor.GUIDesign;
using Quarotor.Common.GUI;

/// <summary>
/// エリア選択で使用する各リソースのパスやラベル、サイズ、インデックスなどを記述するスクリプト.
/// </summary>
public class ASResDefine : MonoBehaviour
{
	#region シーン名

	/// <summary> SUS時に呼ばれるシーン名 </summary>
	public const string AS_SCENE_NAME_SALLY = "進行地域選択";
	/// <summary>
	/// Scene name used for dispatch area selection, next to the sortie scene name above.
	/// </summary>
	public const string AS_SCENE_NAME_EXPEDITION = "派遣地域選択";

	#endregion

	#region 地域ソリューション用定義

	/// <summary>
	/// Equals the number of region IDs below (1 to 5) and the length of JRS_TOUCH_AREA_INFO.
	/// </summary>
	public const int JRS_AREA_MAX = 5;
	public const int JRS_AREA_10_ID = 1;
	public const int JRS_AREA_12_ID = 2;
	public const int JRS_AREA_1_ID = 3;
	public const int JrsArea6ID = 4;
	public const int JrsArea4ID = 5;

	#endregion

	#region 都道府県ソリューション用定義

	/// <summary>
	/// Not tied to any array length here; the per-region arrays below have 6, 6, 8, 3 and 4
	/// entries.
	/// </summary>
	public const int PRF_AREA_NUM = 10;

	#endregion

	#region HEXマップソリューション用定義
	
	public const int HEX_MAP_BOSS_NUM_MAX = 10; //ボスユニットのIDの配列上限
	
	#endregion

	#region Json用変数

	/// <summary> 派遣状態 </summary>
	public const int JSON_DISPATCH_STATE_UNLIBERATION		= 0;//未開放
	/// <summary>
	/// Dispatch states are consecutive values from 0 to 3.
	/// </summary>
	public const int JSON_DISPATCH_STATE_LIBERATION			= 1;//開放
	public const int JSON_DISPATCH_STATE_LIBERATION_CLEARED = 2;//開放済み
	public const int JSON_DISPATCH_STATE_RUNNING			= 3;//派遣中

	#endregion
	
	#region SE用定義
	
	/// <summary>
	/// A count of 1 matches the single index 0 defined below.
	/// </summary>
	public const int AS_SE_NUM = 1; //SE数
	
	public const int AS_SE_MAP_ZOOMUP = 0; //ズーム
	#endregion SE用定義

	#region 提督ボイス用定義 
	/// <summary>
	/// This count covers indices 0 to 2.
	/// </summary>
	public const int AS_OPERATOR_VOICE_NUM = 3; //提督ボイス数

	public const int AS_OPERATOR_VOICE_SEL_JRS = 0;	//地域選択ボイス
	public const int AS_OPERATOR_VOICE_SEL_PRF = 1;	//都道府県ボイス
	public const int AS_OPERATOR_VOICE_SEL_HEX = 2;	//HEXソリューションボイス
	public const int AS_EVENT_VOICE_SEL_HEX 	= 3;		//イベント専用ボイス

	#endregion ボイス用定義

	#region 派遣チュートリアル用
	public const int AS_EXPD_TUTORIAL_PAGE_NUM = 4; // チュートリアルのページ数
	#endregion

	#region KPIイベント名
	public const string KPI_AS_EXPD_VIEW		= "ASExpedition";
	public const string KPI_AS_POPUP_EXPD_DONE	= "ASPopupExpeditionDone";
	public const string KPI_AS_PRF_SEL_VIEW		= "ASPrefecturesSelect";
	public const string KPI_AS_HEX_AREA_SEL_VIEW= "ASHexAreaSelect";
	#endregion

	#region 地域ソリューション用各エリアボタンID情報
	/// <summary>
	/// Elements follow the order of the ID constants, so element i holds region ID i + 1; for
	/// example, element 2 is JRS_AREA_1_ID = 3.
	/// </summary>
	public static int[] JRS_TOUCH_AREA_INFO = { JRS_AREA_10_ID,
												JRS_AREA_12_ID,
												JRS_AREA_1_ID,
												JrsArea6ID,
												JrsArea4ID};
	public static int[] PRF_TOUCH_AREA_IN_JRS_10_INFO = { 16,
														  17,
														  18,
														  21,
														  23,
														  24};
	public static int[] PRF_TOUCH_AREA_IN_JRS_12_INFO = { 9,
														  10,
														  151,
														  152,
														  201,
														  202};												
	public static int[] PRF_TOUCH_AREA_IN_JRS_1_INFO = { 8,
														  11,
														  12,
														  13,
														  14,
														  19,
														  221,
														  222};
	public static int[] PrfTouchAreaInJrs6Info = { 6,
														  7,
														  4};
	public static int[] PrfTouchAreaInJrs4Info = { 40,
														  44,
														  41,
														  42};
	#endregion

	#region 画像パス
	/// <summary> 画像パス </summary>
	public static string AREA_ICON_IMG_PATH = "Images/AreaSelect/JrsAreaSelect/AreaIcon/";             // ボタンのアイコン
	
	/// <summary>
	/// Unlike the neighbouring folder paths, this one names a single image.
	/// </summary>
	public static string JRS_MAP_AREA_NODE_DISABLE_IMG_PATH = "Images/AreaSelect/Common/Btn/button_not_active";

	public static string JRS_MAP_IMG_PATH = "Images/AreaSelect/PrfAreaSelect/"; //都道府県地図読み込みパス
	/// <summary> 派遣選択画面で使用する画像パス </summary>
	public static string EXPD_NODE_PANEL_IMG_PATH 								= "Images/AreaSelect/ExpdAreaSelect/";
	
	/// <summary>
	/// These are file names only; EXPD_NODE_PANEL_IMG_PATH above is their folder. The suffixes do
	/// not follow state order: RUNNING uses _02 and LIBERATION_CLEARED uses _03.
	/// </summary>
	public static string EXPD_NODE_PANEL_IMG_LIBERATION 						= "haken_button_01";
	public static string EXPD_NODE_PANEL_IMG_LIBERATION_CLEARED 				= "haken_button_03";
	public static string EXPD_NODE_PANEL_IMG_RUNNING							= "haken_button_02";
	
	/// <summary>
	/// Reward icon file names, also without a folder.
	/// </summary>
	public static string EXPD_RWD_ICON_IMG_FUEL					                = "item_icon_01s";
	public static string EXPD_RWD_ICON_IMG_AMMUNITION			                = "item_icon_02s";
	public static string EXPD_RWD_ICON_IMG_STEEL				                = "item_icon_03s";
	public static string EXPD_RWD_ICON_IMG_COIN					                = "item_icon_30s";
	public static string EXPD_RWD_ICON_IMG_ITEM					                = "item_icon_48s";
	#endregion

	#region 地域ソリューションMonitor用パス
	/// <summary> 進行地域ソリューションパス </summary>
	public const string JapanMapCtrlPath			= "Prefabs/AreaSelect/AllJapanArea";
	/// <summary> タッチ用オブジェクトパス </summary>
	public const string TestMapMagPath				= "Prefabs/AreaSelect/TestMag";
	#endregion
}
