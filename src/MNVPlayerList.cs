/*
 * Plain data classes that JsonUtil fills from the maneuver list response: a list of opponents with
 * their team members and total power, plus a tutorial flag.
 */
using System.Collections.Generic;

/// <summary>
/// プレイヤー情報リストクラス
/// </summary>
public class OpponentList
{
	public List<OpponentInfo> opponents
	{
		get;
		set;
	}
	
	/// <summary>
	/// ManeuverView starts the tutorial when this value is 1.
	/// </summary>
	public int tuto { get; set; } //チュートリアル
}

/// <summary>
/// プレイヤー情報クラス
/// </summary>
public class OpponentInfo
{
	public int result { get; set; }
	public int idx { get; set; }
	public int pid { get; set; }	
	public string pl_name { get; set; }
	public string uni_name { get; set; }
	public int lv { get; set; }
	public string title { get; set; }

	public List<OpponentUnitMember> member { get; set; }
	public TotalPower ptl { get; set; }
}
