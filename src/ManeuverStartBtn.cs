/*
 * Start button on the unit display screen. A click locks every clickable object. After the base
 * button's common handling, it finds the OpponentUnitDisp object by name and passes it status 2. 2
 * is the mnvstat value on which ManeuverView.DoOpponentUnitDisp posts the ManeuverStart request.
 */
using UnityEngine;

using Quarotor.Common.GUI;
using Quarotor.Common.Network;

/// <summary>
/// OpponentUnintDisp画面　演習開始ボタン
/// </summary>
public class ManeuverStartBtn : UGUIMenuButton
{
	protected GameObject env;
	
	private OpponentUnitDisp opponentUnitDisp;
	/// <summary>
	/// Looked up by name on first use and cached; while the object is absent it stays null and the
	/// call is skipped.
	/// </summary>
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
	
	
	//UGUIMenuButton
	protected override void Start()
	{
		base.Start();
	}
	
	/// <summary>
	/// 押した時に共通設定処理 + 各ボタンでやりたいアクションの指定
	/// </summary>
	protected override void OnClickUp()
	{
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
			_OpponentUnitDisp.ActionSelBtn(2, -1);
		}
		//遷移が始まると操作効かなくなるのでPrepareのみ共通的に先に行っておく
		Prepare();
		base.OnPointerEnter();
	}
}
