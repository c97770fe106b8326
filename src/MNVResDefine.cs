/*
 * Constants for the maneuver screen: monitor prompt texts, the maximum of five opponent nodes, the
 * tutorial page count, a KPI key for unit selection, the battle result codes and the lose image
 * resource path.
 */
using UnityEngine;

using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Resource;
using Quarotor.Common.TextData;

public class MNVResDefine : MonoBehaviour {

    //Monitorの説明文用
    public const string MONITOR_DESC_STR_OP_SEL		= "演習相手を選択してください";
    public const string MONITOR_DESC_STR_UNIT_DISP	= "演習に参加する部隊を選択してください";

	//Opponent選択Layerサイズ関連
	public const int OPPONENT_NODE_NUM_MAX	= 5;

	// チュートリアルのページ数
	public const int MNV_TUTORIAL_PAGE_NUM        = 5;
	
	//演習戦力解析用
	public const string KPI_MNV_UNIT_SEL = "MNVUnitSelect";

	//勝敗の結果
	public enum MnvBattleResult 
	{
		Not			= 0,
		Win			= 1,
		Lose		= 2,
		Retreat        = 3
	};
	public static string MNV_BTL_RESULT_LOSE_IMG_PATH		= "Images/ManeuverView/ensyu_lose";
}
