using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.Network.CombatResult;

/// <summary>
/// 経験値表示ウィンドウ: the win or loss, the experience of the battle, the player and one row
/// per unit member with the experience it gained, then the MVP.
/// </summary>
public class BRGetExpDisp : BRBaseView
{
	#region member
	[SerializeField]
	private Text lblResult;			// 勝利 / 敗北
	[SerializeField]
	private Text lblWinExp;			// 獲得経験値
	[SerializeField]
	private Text lblPlayer;			// プレイヤー名とレベル
	[SerializeField]
	private Text lblMVP;			// MVPキャラ
	[SerializeField]
	private Transform transCharaRoot;	// キャラ行の親

	private BattleResultView main;
	/// <summary> Members shown, at most BRDefine.MAX_OF_UNIT_CHARA, in the view's order. </summary>
	private List<Member> dispMembers = new List<Member>();
	private List<GameObject> charaRows = new List<GameObject>();

	/// <summary> True once the last effect of the window has run; the next button waits for it. </summary>
	public bool isEffFinish;
	#endregion

	private BattleResultView Main {
		get {
			if (main == null) {
				main = Camera.main.GetComponent<BattleResultView>();
			}
			return main;
		}
	}

	/// <summary>
	/// Clears what an earlier show left.
	/// </summary>
	public void Init()
	{
		isEffFinish = false;
		foreach (GameObject row in charaRows) {
			Destroy(row);
		}
		charaRows.Clear();
		dispMembers.Clear();
		lblMVP.text = string.Empty;
	}

	/// <summary>
	/// Picks the members to show from the result (already sorted by idx by the view).
	/// </summary>
	public void ShapeCharaUnitInfo()
	{
		List<Member> members = Main.resultData.member ?? new List<Member>();
		for (int i = 0; i < members.Count && i < BRDefine.MAX_OF_UNIT_CHARA; i++) {
			dispMembers.Add(members[i]);
		}
	}

	/// <summary>
	/// The result caption and the experience of the battle.
	/// </summary>
	public void CreateWinExpWindow()
	{
		lblResult.text = Main.isWin ? "勝利" : "敗北";
		lblWinExp.text = "獲得経験値 " + Main.resultData.win_exp.ToString();
	}

	/// <summary>
	/// The player's row, then one row per member: name, level before the battle, experience gained.
	/// </summary>
	public void CreateCharaStatObj(string playerName)
	{
		int lv = (Main.resultData.player != null) ? Main.resultData.player.lv : 0;
		lblPlayer.text = playerName + " Lv." + lv.ToString();

		for (int i = 0; i < dispMembers.Count; i++) {
			Member mem = dispMembers[i];
			Text row = Instantiate(Resources.Load<Text>("Prefabs/BattleResult/CharaStat"));
			row.transform.SetParent(transCharaRoot);
			row.transform.localScale = Vector3.one;
			row.transform.localPosition = new Vector3(0f, -80f * i, 0f);
			row.text = string.Format("{0} Lv.{1} EXP+{2}", mem.nickName, mem.start_lv, mem.exp);
			charaRows.Add(row.gameObject);
		}
	}

	/// <summary>
	/// Names the MVP on a win, the leader on a loss, and ends the window's effects.
	/// </summary>
	public void CreateMVPChara(bool isWin)
	{
		if (dispMembers.Count > 0) {
			Member mem = isWin ? Main.resultData.member[Main.mvpCharaIdx] : dispMembers[0];
			lblMVP.text = (isWin ? "MVP " : "隊長 ") + mem.nickName;
		}
		isEffFinish = true;
	}
}
