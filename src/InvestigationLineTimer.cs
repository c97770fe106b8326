using UnityEngine;
using Quarotor.Common.Network;

/// <summary>
/// 調査受注中の情報計算クラス.
/// </summary>
public class InvestigationLineTimer : InfoTimerBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="InvestigationLineTimer"/> class.
	/// </summary>
	/// <param name="info">調査の基本情報.</param>
	public InvestigationLineTimer(InvestigationLineInfo info)
		:base()
	{
		// The countdown starts at creation, with the same real-time rule as the other timers.
		startRemainTime = info.remain;
		currentRemainTime = info.remain;
		index = info.idx;
		countStartTime = Time.realtimeSinceStartup;
		pastTime = 0.0f;
		infoType = HMDefine.InfoType.Investigation;
	}
}
