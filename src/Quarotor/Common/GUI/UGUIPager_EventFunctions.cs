/*
 * Click handlers for the pager buttons. Each calls Prepare on the sender and then sets
 * CurrentPage, so the range checks and the change callback apply.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quarotor.Common.GUI
{
	public partial class UGUIPager : UGUIPanel
	{
		void OnClickPrev(ClickableObj sender)
		{
			((UGUIMenuButton)sender).Prepare();
			CurrentPage--;
		}

		void OnClickNext(ClickableObj sender)
		{
			((UGUIMenuButton)sender).Prepare();
			CurrentPage++;
		}


		// ページ選択ボタン押した
		void OnClickPageItem(ClickableObj sender)
		{
			// Senders that are not page buttons are ignored.
			PagerItemButton btnPageItem = sender as PagerItemButton;
			if (btnPageItem != null)
			{
				btnPageItem.Prepare();
				CurrentPage = btnPageItem.PageNo;
			}
		}
	}
}
