/*
 * A list button that stores an opponent position through SetInfo. After the base button's click
 * handling, it reports that position with OPP_SEL_BTN_DECIDE to the OpponentSelect found by object
 * name, which writes both into ManeuverView.
 */
using UnityEngine;

using Quarotor.Common.GUI;
using Quarotor.Common.Network;

/// <summary>
/// OpponentSel画面 共通ボタン
/// </summary>
public class OpponentSelBtn : UGUIMenuButton
{
	protected GameObject env;
	
	private OpponentSelect opponentSelect;
	/// <summary>
	/// Found by name on first access and cached; while the object is absent it stays null and the
	/// report is skipped.
	/// </summary>
	private OpponentSelect _OpponentSelect
	{
		get {
			if (opponentSelect == null) {
				env = GameObject.Find("OpponentSelect");
				if (env != null) {
					opponentSelect = env.GetComponent<OpponentSelect>();
				}
			}
			return opponentSelect;
		}
	}
	
	protected override void Start()
	{
		base.Start();
	}
	
	/// <summary>
	/// 選択した相手のID
	/// </summary>
	private int selectedOpponentID;
	
	/// <summary>
	/// 選択した相手のIDをセットする
	/// </summary>
	/// <param name="nodeID">Node I.</param>
	public void SetInfo(int nodeID)
	{
		selectedOpponentID = nodeID;
	}
	
	/// <summary>
	/// 押した時に共通設定処理 + 各ボタンでやりたいアクションの指定
	/// </summary>
	protected override void OnClickUp()
	{
		// Every clickable object is locked before the base handling, so no second button can be
		// pressed during the transition.
		SetIsLockClickableObj(true);
		
		//決定
		base.OnClickUp();
	}
	
	/// <summary>
	/// 共通処理を行った後に呼ばれる処理
	/// </summary>
	protected override void ActionDone()
	{
		if (_OpponentSelect != null) {
			_OpponentSelect.ActionSelBtn(OpponentSelect.OPP_SEL_BTN_DECIDE, selectedOpponentID);
		}
		//遷移が始まると操作効かなくなるのでPrepareのみ共通的に先に行っておく
		Prepare();
		base.OnPointerEnter();
	}
}
