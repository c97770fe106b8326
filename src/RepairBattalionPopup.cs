/*
 * Shows a confirmation popup for a repair of the whole squad. Init fills item, material and name
 * labels from a ResRepairUnitsAll response. It enables the Yes button and hides the caution text
 * only when the response flag is positive. Yes and No both go to OnClickClose, which records the
 * choice, locks both buttons and plays the out animation. BattalionDissolveAnimationEnd then hands
 * the recorded result to the raid window or the PVP view, depending on the scene chosen in Init.
 * Child widgets are found lazily by fixed hierarchy paths.
 */
using UnityEngine;
using UnityEngine.UI;

using Quarotor.Common.GUI;
using Quarotor.Raid;
using Quarotor.Common.Network;

public class RepairBattalionPopup : BasePopup
{
	public enum Action {
		Ok,
		Cancel
	}

	public enum TargetScene
	{
		None,
		RaidView,
		PVPView
	}
	/// <summary>
	/// With None, BattalionDissolveAnimationEnd notifies no one.
	/// </summary>
	public TargetScene targetScene = TargetScene.None;

	/// <summary>
	/// Cancel is reported unless the Yes button was the one that closed the popup.
	/// </summary>
	private Action result = Action.Cancel;
	public Action Result
	{
		get { return result; }
	}

	private Text refRepairBattalionName;
	public Text RepairBattalionName
	{
		get
		{
			if (refRepairBattalionName == null)
			{
				refRepairBattalionName = transform.FindChild("popup/popupInside/UnitInfo/UnitName").GetComponent<Text>(); ;
			}
			return refRepairBattalionName;
		}
	}

	private Image refRepairBattalionNoImage;
	public Image RepairBattalionNoImage
	{
		get
		{
			if (refRepairBattalionNoImage == null)
			{
				refRepairBattalionNoImage = transform.FindChild("popup/popupInside/UnitInfo/imgBattalionNo").GetComponent<Image>(); ;
			}
			return refRepairBattalionNoImage;
		}
	}

	private Text refHoldItemNumText;
	public Text ItemNumText
	{
		get
		{
			if (refHoldItemNumText == null)
			{
				refHoldItemNumText = transform.FindChild("popup/popupInside/UseItemInfo/HoldItemNum").GetComponent<Text>(); ;
			}
			return refHoldItemNumText;
		}
	}

	private Text refResourceAmmNum;
	public Text ResourceAmmNumText
	{
		get
		{
			if (refResourceAmmNum == null)
			{
				refResourceAmmNum = transform.FindChild("popup/popupInside/ResorceInfo/UseAmmunitionIconNum").GetComponent<Text>(); ;
			}
			return refResourceAmmNum;
		}
	}

	private Text refResourceFuelNum;
	public Text ResourceFuelNumText
	{
		get
		{
			if (refResourceFuelNum == null)
			{
				refResourceFuelNum = transform.FindChild("popup/popupInside/ResorceInfo/UseFuelNum").GetComponent<Text>(); ;
			}
			return refResourceFuelNum;
		}
	}

	private Text refResourceSteelNum;
	public Text ResourceSteelNumText
	{
		get
		{
			if (refResourceSteelNum == null)
			{
				refResourceSteelNum = transform.FindChild("popup/popupInside/ResorceInfo/UseSteelNum").GetComponent<Text>(); ;
			}
			return refResourceSteelNum;
		}
	}

	private Text refCautionText;
	public Text CautionText
	{
		get
		{
			if (refCautionText == null)
			{
				refCautionText = transform.FindChild("popup/popupInside/UseItemInfo/CautionMsg").gameObject.GetComponent<Text>();
			}
			return refCautionText;
		}
	}

	private UGUIMenuButton btnYes;
	private UGUIMenuButton ButtonYes
	{
		get
		{
			if (btnYes == null)
			{
				btnYes = transform.Find("popup/popupYesBtn").GetComponent<UGUIMenuButton>();
			}
			return btnYes;
		}
	}

	private UGUIMenuButton btnNo;
	private UGUIMenuButton ButtonNo
	{
		get
		{
			if (btnNo == null)
			{
				btnNo = transform.Find("popup/popupNoBtn").GetComponent<UGUIMenuButton>();
			}
			return btnNo;
		}
	}

	private Image refItemImg;
	public Image ItemImg
	{
		get
		{
			if (refItemImg == null)
			{
				refItemImg = transform.FindChild("popup/popupInside/UseItemInfo/ItemIcon").GetComponent<Image>();
			}
			return refItemImg;
		}
	}

	private Text refMainMsg;
	public Text MainMsg
	{
		get
		{
			if (refMainMsg == null)
			{
				refMainMsg = transform.FindChild("popup/popupMsg").GetComponent<Text>();
			}
			return refMainMsg;
		}
	}

	private RaidMainWindow raidRoot;
	private RaidMainWindow RaidRoot
	{
		get
		{
			if (raidRoot == null)
			{
				// The raid window is searched under the TransCanvas of the RaidView on the main
				// camera. It stays null, and the search is retried on each access, while the
				// camera has no RaidView.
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
				pvpRoot = Camera.main.GetComponent<PVPView>();
			}
			return pvpRoot;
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


	int itemNum;
	int usedItemNum;

	void Start()
	{
		UAEventSender.SendViewCallEvent(this.GetType().FullName);
		ItemImg.sprite = Resources.Load<Sprite>("Images/Common/ItemIcon/icon_material_kousokusyuri");
		// Both buttons share one handler, and OnClickClose tells them apart by reference.
		ButtonYes.onClick = new UGUIMenuButton.OnClickEvent(OnClickClose);
		ButtonNo.onClick = new UGUIMenuButton.OnClickEvent(OnClickClose);
	}

	/// <summary>
	/// The local position and scale are reset so the popup sits at its parent's origin at unit
	/// scale. A null response leaves every label and the Yes button as they were.
	/// </summary>
	public void Init(TargetScene scene, ResRepairUnitsAll res, string battalionName = null)
	{
		targetScene = scene;

		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;

		if (res != null)
		{
			ButtonYes.IsEnable = (res.flg > 0);
			CautionText.enabled = res.flg > 0;

			var mat = res.mat;
			var itemHave = res.item_have;
			var itemNeed = res.item_need;
			// The displayed remainder is clamped at zero. For example, holding 2 items and needing
			// 5 shows "2 → 0".
			var remain = itemHave - itemNeed;
			remain = (remain < 0) ? 0 : remain;
			itemNum = itemHave;
			usedItemNum = itemNum - itemNeed;
			MainMsg.text = "選抜部隊全員の高速修理/治療を開始します";
			// The caution message checks for an item shortage first, then a material shortage, and
			// otherwise reports that the units cannot be repaired.
			CheckCautionMessage(res);
			ItemNumText.text = itemHave.ToString() + " → " + remain.ToString();
			// A null or empty name leaves the name label's current text.
			if (!string.IsNullOrEmpty(battalionName))
			{
				RepairBattalionName.text = battalionName;
			}
			if (mat != null)
			{
				ResourceAmmNumText.text = mat.amm.ToString();
				ResourceSteelNumText.text = mat.steel.ToString();
				ResourceFuelNumText.text = mat.fuel.ToString();
			}
			// For example, holding 3 and needing 5 gives usedItemNum -2, which is raised to 0. Any
			// usedItemNum above 9999 sets both counters to 9999.
			if (itemNum < 0) itemNum = 0;
			if (usedItemNum < 0) usedItemNum = 0;
			if (usedItemNum > 9999)
			{
				itemNum = 9999;
				usedItemNum = 9999;
			}
			// This decides the final Yes enablement and caution visibility, based only on flg.
			if (res.flg > 0)
			{
				CautionText.enabled = false;
				ButtonYes.IsEnable = true;
			}
			else
			{
				CautionText.enabled = true;
				ButtonYes.IsEnable = false;
			}
		}
	}

	/// <summary>
	/// 警告メッセージ出力
	/// </summary>
	/// <param name="res"></param>
	private void CheckCautionMessage(ResRepairUnitsAll res)
	{
		var flg = res.flg;
		var flgItem = res.flg_item;
		var flgMat = res.flg_mat;
		if (flg <= 0)
		{
			CautionText.enabled = true;
			if (flgItem <= 0)
			{
				CautionText.text = "高速修理材が不足しています。";
			}
			else if (flgMat <= 0)
			{
				CautionText.text = "資材が不足しています。";
			}
			else
			{
				CautionText.text = "隊員が修理可能な状態ではありません。";
			}
		}
		else
		{
			CautionText.enabled = false;
		}
	}

	/// <summary>
	/// 終了ボタンが押された時の処理
	/// </summary>
	/// <param name="clickable"></param>
	private void OnClickClose(ClickableObj clickable)
	{
		DebugEx.Log("OnClickEvent");

		// Comparison uses the cached fields, which Start filled through the ButtonYes and ButtonNo
		// getters. Any other sender leaves result unchanged.
		var btn = clickable as UGUIMenuButton;
		if (btn == btnYes)
		{
			result = Action.Ok;
		}
		if (btn == btnNo)
		{
			result = Action.Cancel;
		}

		// Both buttons are locked so no second choice can be made while the out animation plays.
		btnYes.SetLock(true);
		btnNo.SetLock(true);

		Anim.Play("BattalionDissolvePopupOut");
	}

	public void BattalionDissolveAnimationEnd()
	{
		// The result goes to whichever root matches targetScene, and that root must be found from
		// the main camera at this point.
		switch (targetScene)
		{
			case TargetScene.RaidView:
				RaidRoot.NotifyCloseUnitsRepair(result);
				break;
			case TargetScene.PVPView:
				PVPRoot.NotifyCloseUnitsRepair(result);
				break;
		}
	}
}
