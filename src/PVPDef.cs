using UnityEngine;

/// <summary>
/// PVP用の定義
/// </summary>
public static class PVPDef
{
	#region クラス
	/// <summary>
	/// PVP class as the server sends it: 1 to 6 are the ranked classes, 0 is the champion. Screens
	/// put the champion after class 6 (PVPRankingModal, PVPClassInfoPanel).
	/// </summary>
	public enum PVPClass
	{
		Champion = 0,
	}

	/// <summary>
	/// Class image per class number (cls_now, cls_next of the PVP result), index 0 the champion.
	/// </summary>
	public static readonly string[] ClassImgPathList = new string[] {
		"Images/BattleResult/PointGet/class_0",
		"Images/BattleResult/PointGet/class_1",
		"Images/BattleResult/PointGet/class_2",
		"Images/BattleResult/PointGet/class_3",
		"Images/BattleResult/PointGet/class_4",
		"Images/BattleResult/PointGet/class_5",
		"Images/BattleResult/PointGet/class_6",
	};
	#endregion

	#region 文字色
	/// <summary>
	/// Index into PVPSkillColor.
	/// </summary>
	public enum PVPColorIndex
	{
		Blue = 0,		// abilities
		ally = 1,		// player side, class and compound skills
		enemy = 2,		// enemy side
		striker = 3,	// striker skills
	}

	public static readonly Color[] PVPSkillColor = new Color[] {
		new Color32(120, 200, 255, 255),
		new Color32(80, 160, 255, 255),
		new Color32(255, 90, 90, 255),
		new Color32(255, 200, 40, 255),
	};
	#endregion

	#region 配置
	/// <summary>
	/// Local positions of the six unit banners (member idx 1 to 6), two columns of three rows.
	/// </summary>
	public static readonly Vector3[] BannerPos = new Vector3[] {
		new Vector3(-160f, 170f, 0f),
		new Vector3( 160f, 170f, 0f),
		new Vector3(-160f, 0f, 0f),
		new Vector3( 160f, 0f, 0f),
		new Vector3(-160f, -170f, 0f),
		new Vector3( 160f, -170f, 0f),
	};
	#endregion
}
