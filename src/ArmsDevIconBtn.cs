/*
 * Shows one development tree node as an icon, picking its image from the node's kind and lock
 * state. On a press, it passes the node's list index to the ArmsDevelop screen, but only when the
 * node is selectable. Clicks on other objects stay locked from the press until the action has
 * finished.
 */
using Quarotor.Common.GUI;
using UnityEngine;

/// <summary>
/// 装備開発ツリーのアイコンボタン. 選択可能な項目を押すと開発確認へ進む.
/// </summary>
public class ArmsDevIconBtn : UGUIMenuButton
{
	private int iconIdx;

	/// <summary>
	/// IVResDefine.ICON_STATUS_* の状態.
	/// </summary>
	public int Status { get; private set; }

	/// <summary>
	/// アイコン情報設定: idx は arDevTreeData.lists の添字.
	/// </summary>
	public void SetInfo(int idx, int kind, int status)
	{
		iconIdx = idx;
		Status = status;
		// Any kind not matched below falls back to the infantry image.
		string type = IVResDefine.AR_DEV_IMG_TYPE_INFANTRY;
		switch (kind) {
		case IVResDefine.ICON_TYPE_WEAPONGIRL:	type = IVResDefine.AR_DEV_IMG_TYPE_WEAPONGIRL;	break;
		case IVResDefine.ICON_TYPE_VEHICLE:		type = IVResDefine.AR_DEV_IMG_TYPE_VEHICLE;		break;
		case IVResDefine.ICON_TYPE_ARMOR:		type = IVResDefine.AR_DEV_IMG_TYPE_ARMOR;		break;
		}
		// Only the locked state uses the off image; every other state shows the on image.
		string onOff = status == IVResDefine.ICON_STATUS_LOCKED ? IVResDefine.AR_DEV_IMG_ICON_OFF : IVResDefine.AR_DEV_IMG_ICON_ON;
		ButtonImage.sprite = Resources.Load<Sprite>(IVResDefine.AR_DEV_IMG_PATH + type + onOff);
	}

	protected override void OnClickUp()
	{
		SetIsLockClickableObj(true);
		base.OnClickUp();
	}

	protected override void ActionDone()
	{
		GameObject disp = GameObject.Find("ArmsDevelopDisp");
		// 開発できるのは選択可能な項目だけ
		if (disp != null && Status == IVResDefine.ICON_STATUS_SELECTABLE) {
			disp.GetComponent<ArmsDevelop>().ActionSelBtn(ArmsDevelop.IV_AR_DEV_BTN_ARMS_SEL, iconIdx);
		}
		SetIsLockClickableObj(false);
		Prepare();
	}
}
