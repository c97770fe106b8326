using UnityEngine;
using Quarotor.Common.Network;

/// <summary>
/// 修理受付中の情報計算クラス.
/// </summary>
public class RepairLineTimer : InfoTimerBase
{
	/// <summary>
	/// 修理番号.
	/// </summary>
	private int uniqueID;

	/// <summary>
	/// ユニットのリソース情報.
	/// </summary>
	string unitResID = string.Empty;

	/// <summary>
	/// Initializes a new instance of the <see cref="RepairLineTimer"/> class.
	/// </summary>
	/// <param name="info">修理の基本情報.</param>
	public RepairLineTimer(RepairLineInfo info)
		:base()
	{
		// The remaining seconds start counting at creation. index holds the repair line, and
		// uniqueID is kept separately from the info.
		startRemainTime = info.remain;
		currentRemainTime = info.remain;
		index = info.idx;
		countStartTime = Time.realtimeSinceStartup;
		pastTime = 0.0f;
		infoType = HMDefine.InfoType.RepairLine;
		// The unit resource and repair ID are copied at construction. Later changes to info are
		// not reflected.
		unitResID = info.res;
		uniqueID = info.uid;
	}
	
	/// <summary>
	/// ユニットのリソース情報を参照するプロパティ.
	/// </summary>
	/// <value>ユニットのリソース情報.</value>
	public string UnitResID
	{
		get
		{
			return unitResID;
		}
	}

	/// <summary>
	/// 修理IDを参照するプロパティ.
	/// </summary>
	/// <value>修理ID.</value>
	public int UniqueID
	{
		get
		{
			return uniqueID;
		}
	}
}
