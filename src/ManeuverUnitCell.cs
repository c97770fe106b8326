using UnityEngine;

using Quarotor.Common.GUI;
using Quarotor.Common.Network;

/// <summary>
/// OpponentUnitDisp画面　演習ユニットセルボタン
/// </summary>
public class ManeuverUnitCell : UGUIMenuButton
{
	protected GameObject env;
	
	private OpponentUnitDisp opponentUnitDisp;
	private OpponentUnitDisp _OpponentUnitDisp
	{
		get {
			if (opponentUnitDisp == null) {
				env = GameObject.Find("OpponentUnitDisp");
				if (env != null) {
					opponentUnitDisp = env.GetComponent<OpponentUnitDisp>();
				}
			}
			return opponentUnitDisp;
		}
	}
	
	/// <summary>
	/// ユニット情報取得するID
	/// </summary>
	public int maneuverUnitID;
	
	/// <summary>
	/// 押した時に共通設定処理 + 各ボタンでやりたいアクションの指定
	/// </summary>
	protected override void OnClickUp()
	{
		// Locks every clickable object so a second click cannot queue another request.
		SetIsLockClickableObj(true);
		
		
		//決定
		base.OnClickUp();
	}
	
	/// <summary>
	/// 共通処理を行った後に呼ばれる処理
	/// </summary>
	protected override void ActionDone()
	{
		if (_OpponentUnitDisp != null) {
			// Asks ManeuverView to reload and show the unit numbered maneuverUnitID (zero-based).
			_OpponentUnitDisp.ActionSelBtn(OpponentUnitDisp.OPP_UNIT_BTN_SEL, maneuverUnitID);
		}
		//遷移が始まると操作効かなくなるのでPrepareのみ共通的に先に行っておく
		Prepare();
		base.OnPointerEnter();
	}
}
