/*
 * One row in the opponent list. SetInfo fills the labels and leader banner from an OpponentInfo,
 * and only when result is 0 does it activate the select button. A click writes the decide status,
 * the row index and the opponent data into ManeuverView, whose state machine then moves to the
 * unit display.
 */
using UnityEngine;

public class OpponentNode : CustomBehaviour
{
	private ManeuverView refManeuverView;
	public ManeuverView nodeManeuverView {
		get { return refManeuverView; }
		set { refManeuverView = value; }
	}
	
	[SerializeField] [Header("UnBattle")] private Quarotor.Common.GUI.UGUIMenuButton btnSelect;
	[SerializeField] private UnityEngine.UI.Image imgBtnPanel;
	
	[SerializeField] [Header("Battled")] private UnityEngine.UI.Image imgResultPnl;
	[SerializeField] private UnityEngine.UI.Image imgDisable;
	[SerializeField] private UnityEngine.UI.Image imgResult;

	[SerializeField] [Header("User")] private UnityEngine.UI.Text lblLv;
	[SerializeField] private UnityEngine.UI.Image imgLeader;
	[SerializeField] private UnityEngine.UI.Text lblUserName;
	[SerializeField] private UnityEngine.UI.Text lblTitle;
	
	private OpponentInfo opponentData;
	private int nodeIndex;

	/// <summary>
	/// Relies on nodeManeuverView, which OpponentSelect sets right after SetInfo.
	/// </summary>
	private void OnClickNode(Quarotor.Common.GUI.ClickableObj sender)
	{
		(sender as Quarotor.Common.GUI.UGUIMenuButton).Prepare();

		refManeuverView.mnvstat = OpponentSelect.OPP_SEL_BTN_DECIDE;
		refManeuverView.selOpponentID = nodeIndex;
		refManeuverView.SelectPlayerData = opponentData;
	}
	
	public void SetInfo(int nodeID, OpponentInfo info)
	{
		opponentData = info;
		nodeIndex = nodeID;
		// result 0 gets the clickable button. 2 and 3 show the result panel with the lose sprite.
		// 1 and any other value show the result panel and cover without setting a sprite.
		switch (info.result) {
			case 0:
				imgBtnPanel.enabled = true;
				btnSelect.CashGameObject.SetActive(true);
				btnSelect.onClick = new Quarotor.Common.GUI.UGUIMenuButton.OnClickEvent(OnClickNode);
				break;
			//勝ち
			case 2:
			case 3:
				imgResultPnl.enabled = true;
				imgDisable.enabled = true;
				imgResult.enabled = true;
				imgResult.sprite = Resources.Load<Sprite>(MNVResDefine.MNV_BTL_RESULT_LOSE_IMG_PATH);
				break;
			//それ以外
			case 1:
			default:
				imgResultPnl.enabled = true;
				imgDisable.enabled = true;
				imgResult.enabled = true;
				break;
		}
		
		// The leader is the first member whose idx is 1; with none, the leader image is disabled.
		int leaderIndex = -1;
		for (int i = 0; i < info.member.Count; i++) {
			if (info.member[i].idx == 1) {
				leaderIndex = i;
				break;
			}
		}
		if (leaderIndex >= 0) {
			imgLeader.sprite = MNVResManager.Instance.GetBannerSprite(info.member[leaderIndex]);
		} else {
			imgLeader.enabled = false;
		}

		lblUserName.text = info.pl_name;
		// For example, lv 12 shows as Lv.12.
		lblLv.text = string.Format("Lv.{0}", info.lv);
		lblTitle.text = info.title;
	}
}
