/*
 * Show stores the result and then shows the popup; GetComponentInsts reads refResult to fill the
 * name, result and gain labels, so the result must be stored before it runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

/// <summary>
/// 遠征帰投結果ポップアップ: the dispatch's name, its result (res: 0 failure, 1 success, 2 great
/// success) and what it brought back. The close button hides it, and the callback gets 0 when
/// the hide animation ends; HomeView destroys it.
/// </summary>
public class DispatchResultPopup : BasePopup
{
	#region Definition
	private static readonly string[] ResultStrs = new string[] { "失敗", "成功", "大成功" };
	#endregion // Definition

	#region Member
	private DispatchResult refResult;
	private UGUIMenuButton btnClose;
	#endregion // Member

	#region Method
	public void Show(DispatchResult result, PopupActCallBack callBack)
	{
		refResult = result;
		Show(callBack);
	}

	protected override void GetComponentInsts()
	{
		base.GetComponentInsts();
		Transform panelBack = transform.FindChild("imgPanelBack");
		btnClose = panelBack.FindChild("btnClose").GetComponent<UGUIMenuButton>();
		panelBack.FindChild("lblName").GetComponent<Text>().text = refResult.name;
		// Clamped so an unexpected res still picks a label: 3 shows 大成功 and -1 shows 失敗.
		panelBack.FindChild("lblResult").GetComponent<Text>().text = ResultStrs[Mathf.Clamp(refResult.res, 0, ResultStrs.Length - 1)];

		List<string> gains = new List<string>();
		DispatchGain gain = refResult.gain;
		if (gain != null)
		{
			// Fuel, ammo, steel and experience lines appear whenever gain is present, even at
			// zero; coin and each item appear only when above zero.
			gains.Add(string.Format("燃料 {0}  弾薬 {1}  鋼材 {2}", gain.fuel, gain.amm, gain.steel));
			gains.Add(string.Format("経験値 {0}", gain.exp));
			if (gain.coin > 0)
			{
				gains.Add(string.Format("コイン {0}", gain.coin));
			}
			if (gain.item_1 != null && gain.item_1.num > 0)
			{
				gains.Add(string.Format("{0} ×{1}", gain.item_1.name, gain.item_1.num));
			}
			if (gain.item_2 != null && gain.item_2.num > 0)
			{
				gains.Add(string.Format("{0} ×{1}", gain.item_2.name, gain.item_2.num));
			}
		}
		// With no gain the label is emptied; otherwise it gets one line per entry.
		panelBack.FindChild("lblGain").GetComponent<Text>().text = string.Join("\n", gains.ToArray());
	}

	private void Update()
	{
		if (isLockScreen)
		{
			return;
		}
		if (btnClose.ClickAction())
		{
			// Locking first makes Update ignore further clicks while the hide animation plays.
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
