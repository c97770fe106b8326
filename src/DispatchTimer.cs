using UnityEngine;
using Quarotor.Common.Network;

/// <summary>
/// 出撃時間情報の時間管理インスタンス.
/// </summary>
public class DispatchTimer : InfoTimerBase
{
	/// <summary>
	/// 大隊リーダーのレソース.
	/// </summary>
	private string battalionLeaderResID = string.Empty;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="DispatchTimer"/> class.
	/// </summary>
	/// <param name="info">出撃情報.</param>
	public DispatchTimer(DispatchInfo info)
		: base()
	{
		// The remaining time is in seconds and is counted down from the moment this object is
		// created, on the real-time clock.
		startRemainTime = info.remain;
		index = info.uno;
		currentRemainTime = info.remain;
		// realtimeSinceStartup ignores Time.timeScale, so pausing or slowing game time does not
		// stop the countdown.
		countStartTime = Time.realtimeSinceStartup;
		pastTime = 0.0f;
		infoType = HMDefine.InfoType.Dispatch;
	}
	/// <summary>
	/// 大隊リーダーのレソースを参照するためのプロパティ.
	/// </summary>
	/// <value>大隊リーダーのレソース.</value>
	public string LeaderResID
	{
		get
		{
			// This is never assigned in this class, so it always returns an empty string.
			return battalionLeaderResID;
			
		}
	}
}
