/*
 * Shows a login bonus popup. It fills a title and up to six reward slots from a LoginBonusInfo,
 * waits for the close button, then reports to the caller once hiding finishes. The two-argument
 * Show stores the bonus data and then calls the single-argument Show, because GetComponentInsts
 * reads refLoginBonusInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;

public class LoginBonusPopup : BasePopup
{
	/// <summary>
	/// Caps the reward slots. With 8 items, only items 0 to 5 are shown and the rest are dropped.
	/// </summary>
	private const int DISP_ITEM_MAX = 6;
	private LoginBonusInfo refLoginBonusInfo;
	private Text lblBonusTitle;
	private Quarotor.Common.GUI.UGUIMenuButton btnClose = null;

	public void Show(LoginBonusInfo loginBonusInfo, BasePopup.PopupActCallBack callBack)
	{ 
		refLoginBonusInfo = loginBonusInfo;
		Show(callBack);
	}

	protected override void GetComponentInsts()
	{
		base.GetComponentInsts();
		var panelBack = transform.FindChild("imgPanelBack");

		btnClose = panelBack.FindChild("btnClose").GetComponent<Quarotor.Common.GUI.UGUIMenuButton>();
		lblBonusTitle = panelBack.FindChild("lblBonusTitle").GetComponent<Text>();
		lblBonusTitle.text = refLoginBonusInfo.title;

		Transform rewardPanel = panelBack.FindChild("RewardPanel");
		int itemCnt = refLoginBonusInfo.items.Count;
		if (itemCnt > DISP_ITEM_MAX) { itemCnt = DISP_ITEM_MAX; }

		// Item ii goes into the child named rewardItem_(ii+1), so item 0 fills rewardItem_1. Slots
		// past the item count keep their prefab state.
		for (int ii = 0; ii < itemCnt; ii++)
		{
			// Kind picks the icon: 1 is fuel, 2 is steel, 3 is ammunition, and any other kind uses
			// the generic item icon. Every branch also enables the icon and sets the item name.
			switch (refLoginBonusInfo.items[ii].kind)
			{
				case 1: 
					rewardPanel.FindChild("rewardItem_" + (ii + 1).ToString()).FindChild("imgIcon").GetComponent<Image>().enabled = true;
					rewardPanel.FindChild("rewardItem_" + (ii + 1).ToString()).FindChild("imgIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>(ASResDefine.EXPD_NODE_PANEL_IMG_PATH + ASResDefine.EXPD_RWD_ICON_IMG_FUEL);
					rewardPanel.FindChild("rewardItem_" + (ii + 1).ToString()).FindChild("lblDesc").GetComponent<Text>().text = refLoginBonusInfo.items[ii].name;
					break;
				
				case 3:
					rewardPanel.FindChild("rewardItem_" + (ii + 1).ToString()).FindChild("imgIcon").GetComponent<Image>().enabled = true;
					rewardPanel.FindChild("rewardItem_" + (ii + 1).ToString()).FindChild("imgIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>(ASResDefine.EXPD_NODE_PANEL_IMG_PATH + ASResDefine.EXPD_RWD_ICON_IMG_AMMUNITION);
					rewardPanel.FindChild("rewardItem_" + (ii + 1).ToString()).FindChild("lblDesc").GetComponent<Text>().text = refLoginBonusInfo.items[ii].name;
					break;
	
				case 2:
					rewardPanel.FindChild("rewardItem_" + (ii + 1).ToString()).FindChild("imgIcon").GetComponent<Image>().enabled = true;
					rewardPanel.FindChild("rewardItem_" + (ii + 1).ToString()).FindChild("imgIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>(ASResDefine.EXPD_NODE_PANEL_IMG_PATH + ASResDefine.EXPD_RWD_ICON_IMG_STEEL);
					rewardPanel.FindChild("rewardItem_" + (ii + 1).ToString()).FindChild("lblDesc").GetComponent<Text>().text = refLoginBonusInfo.items[ii].name;
					break;

				default: 
					rewardPanel.FindChild("rewardItem_" + (ii + 1).ToString()).FindChild("imgIcon").GetComponent<Image>().enabled = true;
					rewardPanel.FindChild("rewardItem_" + (ii + 1).ToString()).FindChild("imgIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>(ASResDefine.EXPD_NODE_PANEL_IMG_PATH + ASResDefine.EXPD_RWD_ICON_IMG_ITEM);
					rewardPanel.FindChild("rewardItem_" + (ii + 1).ToString()).FindChild("lblDesc").GetComponent<Text>().text = refLoginBonusInfo.items[ii].name;

					break;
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
			// Locks before hiding so further clicks are ignored while the hide runs.
			IsLockScreen = true;
			Hide();
		}
	}

	/// <summary>
	/// Reports 0 to the caller only after the hide animation ends, not when the button is pressed.
	/// </summary>
	public override void FinishHideAnimation()
	{
		PopUpActCallBack(0);
	}
}
