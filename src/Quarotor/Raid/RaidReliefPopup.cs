/*
 * Popup that offers relief to friends, relief to all players, or closing. A press only records the
 * choice, locks clicks and hides the popup. The request goes to the RaidMainWindow after the hide
 * animation finishes, and then the action code is passed to PopUpActCallBack. So raidMainWindow
 * must be set by whoever opens this popup before a relief button is used.
 */
using UnityEngine;
using UnityEngine.UI;
using Toast;
using Quarotor.Common;
using Quarotor.Common.GUI;

namespace Quarotor.Raid
{
	public class RaidReliefPopup : BasePopup
	{ 
		[SerializeField,Header("Butones")]
		private UGUIMenuButton btnAllRelief;
		[SerializeField]
		private UGUIMenuButton btnFriendRelief;
		[SerializeField]
		private UGUIMenuButton btnClose;

		/// <summary>
		/// The two flags record which relief button was pressed; selectedAction is 1 after either
		/// relief button and 0 after close.
		/// </summary>
		private bool isAllClick = false;
		private bool isFriendClick = false;
		private int selectedAction = 0;

		private RaidMainWindow refRaidMainWindow;
		public RaidMainWindow raidMainWindow
		{
			get
			{
				return refRaidMainWindow;
			}
			set
			{
				refRaidMainWindow = value;
			}
		}

		private void Start()
		{
			FindLockClick();
			InitBtns();
		}
		/// <summary>
		/// Runs after hiding, so the request is sent only once the popup is gone. Friend relief
		/// sends 1 and marks the selected boss as open 1. All relief sends 2 and calls DoneRelief
		/// on the panel. Close skips the request but still reports action 0.
		/// </summary>
		protected override void FinishHideAnimProcess()
		{
			if( selectedAction == 1 )
			{
				int openParam = 0;
				if( isFriendClick )
				{
					openParam = 1;
					raidMainWindow.SelectedRaidPnl.RaidBossInfo.open = 1;
				}
				if( isAllClick )
				{
					openParam = 2;
					raidMainWindow.SelectedRaidPnl.DoneRelief();
				}
				raidMainWindow.ReqRelief( openParam );
			}
			PopUpActCallBack( selectedAction );
			
		}
		#region Button Method
		private void InitBtns()
		{
			if( btnFriendRelief != null )
			{
				btnFriendRelief.onClick = OnClickFriendRelief;
			}
			if( btnAllRelief != null )
			{
				btnAllRelief.onClick = OnClickAllRelief;
			}
			if( btnClose != null )
			{
				btnClose.onClick = OnClickClose;
			}
		}
		private void OnClickFriendRelief( ClickableObj sender )
		{
			isFriendClick = true;
			selectedAction = 1;

			LockClick();
			Hide();
		}
		private void OnClickAllRelief( ClickableObj sender )
		{
			isAllClick = true;
			selectedAction = 1;

			LockClick();
			Hide();
		}
		private void OnClickClose( ClickableObj sender )
		{
			selectedAction = 0;

			LockClick();
			Hide();
		}
		/// <summary>
		/// Reflects the boss's current relief state. With 1, only friend relief is disabled; with
		/// 2, both relief buttons are disabled. With 0 or any other value, nothing changes.
		/// </summary>
		public void SetBtnState( int openState )
		{
			switch( openState )
			{
			case 0:
				break;
			case 1:
				btnFriendRelief.IsUsed = true;
				btnFriendRelief.IsEnable = false;
				break;
			case 2:
				btnFriendRelief.IsUsed = true;
				btnFriendRelief.IsEnable = false;
				btnAllRelief.IsUsed = true;
				btnAllRelief.IsEnable = false;
				break;
			}
		}

		#endregion
	}
}
