using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;

/// <summary>
/// 累計ログインボーナスポップアップ (also the beginner and the special update bonus, which
/// HomeView marks with SetBegginerLB and SetExtraLB after Show). It shows the day count, today's
/// rewards as received, the next rewards and the server's messages. The close button hides it,
/// and the callback gets 0 when the hide animation ends; HomeView destroys it.
/// </summary>
public class TotalLoginBonusPopup : BasePopup
{
	#region Definition
	private const string CaptionTotal = "累計ログインボーナス";
	private const string CaptionBeginner = "初心者ログインボーナス";
	private const string CaptionExtra = "特別ログインボーナス";
	#endregion // Definition

	#region Member
	[SerializeField]
	private List<LoginBonusRow> rows;

	private TotalLoginBonusInfo refBonusInfo;
	private Text lblCaption;
	private UGUIMenuButton btnClose;
	#endregion // Member

	#region Method
	/// <summary>
	/// bonusInfo is set before the base Show, which reads it in GetComponentInsts.
	/// </summary>
	public void Show(TotalLoginBonusInfo bonusInfo, PopupActCallBack callBack)
	{
		refBonusInfo = bonusInfo;
		Show(callBack);
	}

	public void SetBegginerLB()
	{
		lblCaption.text = CaptionBeginner;
	}

	public void SetExtraLB()
	{
		lblCaption.text = CaptionExtra;
	}

	protected override void GetComponentInsts()
	{
		base.GetComponentInsts();
		Transform panelBack = transform.FindChild("imgPanelBack");
		btnClose = panelBack.FindChild("btnClose").GetComponent<UGUIMenuButton>();
		lblCaption = panelBack.FindChild("lblCaption").GetComponent<Text>();
		lblCaption.text = CaptionTotal;
		panelBack.FindChild("lblBonusTitle").GetComponent<Text>().text = refBonusInfo.title;
		panelBack.FindChild("lblCount").GetComponent<Text>().text = string.Format("{0}/{1}", refBonusInfo.now_cnt, refBonusInfo.max_cnt);
		panelBack.FindChild("lblMessage").GetComponent<Text>().text = refBonusInfo.msg;
		panelBack.FindChild("lblNextMessage").GetComponent<Text>().text = refBonusInfo.msg_next;

		List<LoginBonusItem> items = refBonusInfo.items ?? new List<LoginBonusItem>();
		List<LoginBonusItem> next = refBonusInfo.next ?? new List<LoginBonusItem>();
		for (int i = 0; i < rows.Count; i++)
		{
			bool isToday = i < items.Count;
			bool isNext = !isToday && i - items.Count < next.Count;
			rows[i].gameObject.SetActive(isToday || isNext);
			if (isToday)
			{
				rows[i].SetRewardImg(GetIcon(items[i].kind), items[i].num);
				rows[i].PlayGetReward();
			}
			else if (isNext)
			{
				LoginBonusItem item = next[i - items.Count];
				rows[i].SetRewardImg(GetIcon(item.kind), item.num);
				rows[i].UnreceivedReward();
				rows[i].PlayNextReward();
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

	/// <summary>
	/// 報酬アイコン (fuel 1, steel 2 and ammo 3 have their own, the rest the item icon).
	/// </summary>
	public static Sprite GetIcon(int kind)
	{
		string icon = ASResDefine.EXPD_RWD_ICON_IMG_ITEM;
		switch (kind)
		{
			case 1: icon = ASResDefine.EXPD_RWD_ICON_IMG_FUEL; break;
			case 2: icon = ASResDefine.EXPD_RWD_ICON_IMG_STEEL; break;
			case 3: icon = ASResDefine.EXPD_RWD_ICON_IMG_AMMUNITION; break;
		}
		return Resources.Load<Sprite>(ASResDefine.EXPD_NODE_PANEL_IMG_PATH + icon);
	}
	#endregion // Method
}
