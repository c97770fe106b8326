using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;

/// <summary>
/// スタンプカードログインボーナスポップアップ. The card's slots before now_cnt carry a stamp,
/// today's slot (now_cnt) gets it with the stamp animation and shows today's reward; the card
/// number, the run of days and the completion text come from the server. The close button hides
/// it, and the callback gets 0 when the hide animation ends; HomeView destroys it.
/// </summary>
public class StampCardLBPopup : BasePopup
{
	#region Member
	[SerializeField]
	private List<LoginBonusRow> stamps;

	private LoginStampCardInfo refCardInfo;
	private UGUIMenuButton btnClose;
	#endregion // Member

	#region Method
	public void Show(LoginStampCardInfo cardInfo, PopupActCallBack callBack)
	{
		refCardInfo = cardInfo;
		Show(callBack);
	}

	protected override void GetComponentInsts()
	{
		base.GetComponentInsts();
		Transform panelBack = transform.FindChild("imgPanelBack");
		btnClose = panelBack.FindChild("btnClose").GetComponent<UGUIMenuButton>();
		panelBack.FindChild("lblCard").GetComponent<Text>().text = string.Format("No.{0}", refCardInfo.card);
		panelBack.FindChild("lblCount").GetComponent<Text>().text = string.Format("{0}日目", refCardInfo.run_cnt);
		panelBack.FindChild("lblComplete").GetComponent<Text>().text = refCardInfo.cmp;

		List<string> names = new List<string>();
		LoginBonusItem today = null;
		if (refCardInfo.items != null)
		{
			foreach (LoginBonusItem item in refCardInfo.items)
			{
				names.Add(item.name);
				today = today ?? item;
			}
		}
		panelBack.FindChild("lblReward").GetComponent<Text>().text = string.Join("\n", names.ToArray());

		for (int i = 0; i < stamps.Count; i++)
		{
			int day = i + 1;
			if (day < refCardInfo.now_cnt)
			{
				stamps[i].RecievedReward();
			}
			else if (day == refCardInfo.now_cnt)
			{
				if (today != null)
				{
					stamps[i].SetRewardImg(TotalLoginBonusPopup.GetIcon(today.kind), today.num);
				}
				stamps[i].PlayGetReward();
			}
			else
			{
				stamps[i].UnreceivedReward();
			}
		}
	}

	private void Update()
	{
		if (isLockScreen)
		{
			return;
		}
		if (btnClose.ClickAction())
		{
			isLockScreen = true;
			Hide();
		}
	}

	public override void FinishHideAnimation()
	{
		PopUpActCallBack(0);
	}
	#endregion // Method
}
