/*
 * Shows the popup that follows a squad repair. Start plays a robot-arm sound effect and wires the
 * close button. Pressing close locks the button and plays the out animation.
 * BattalionDissolveAnimationEnd then tells the raid window or the PVP view, chosen in Init, that
 * the result popup has closed.
 */
using UnityEngine;
using UnityEngine.UI;

using Quarotor.Common.GUI;
using Quarotor.Raid;


public class RepairBattalionResultPopup : BasePopup
{
	public enum TargetView
	{
		None,
		PVP,
		Raid
	}

	TargetView targetView;

	private RaidMainWindow raidRoot;
	private RaidMainWindow RaidRoot
	{
		get
		{
			if (raidRoot == null)
			{
				var tmpRaidView = Camera.main.GetComponent<RaidView>();
				if (tmpRaidView != null)
				{
					raidRoot = tmpRaidView.TransCanvas.GetComponentInChildren<RaidMainWindow>();
				}
			}
			return raidRoot;
		}
	}

	private PVPView pvpRoot;
	private PVPView PVPRoot
	{
		get
		{
			if (pvpRoot == null)
			{
				// Unlike the confirmation popup, the PVP view is searched on the main camera and
				// its children.
				pvpRoot = Camera.main.GetComponentInChildren<PVPView>();
			}
			return pvpRoot;
		}
	}

	private UGUIMenuButton btnClose;
	private UGUIMenuButton ButtonClose
	{
		get
		{
			if (btnClose == null)
			{
				btnClose = transform.Find("popup/popupCloseBtn").GetComponent<UGUIMenuButton>();
			}
			return btnClose;
		}
	}

	private Animator anim;
	private Animator Anim
	{
		get
		{
			if (anim == null)
			{
				anim = GetComponent<Animator>();
			}
			return anim;
		}
	}

	void Start()
	{
		UAEventSender.SendViewCallEvent(this.GetType().FullName);
		ButtonClose.onClick = new UGUIMenuButton.OnClickEvent(OnClickClose);

		soundManager.PlaySE(Resources.Load<AudioClip>("Sounds/SE/RepairLineView/se_robotarm_work"));
	}

	public void Init(TargetView target, Transform parent)
	{
		targetView = target;
		// After reparenting, the local position and scale are reset, so the popup sits at the
		// parent's origin at unit scale.
		transform.SetParent(parent);
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
	}

	private void OnClickClose(ClickableObj clickable)
	{
		// Locking stops a second close request while the out animation plays.
		ButtonClose.SetLock(true);
		Anim.Play("BattalionDissolvePopupOut");
	}

	public void BattalionDissolveAnimationEnd()
	{
		// With TargetView.None, nothing is notified.
		switch (targetView)
		{
			case TargetView.Raid:
				RaidRoot.NotifyCloseUnitsRepairResult();
				break;
			case TargetView.PVP:
				PVPRoot.NotifyCloseUnitsRepairResult();
				break;
		}
	}
}
