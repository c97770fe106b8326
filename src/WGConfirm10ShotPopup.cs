/*
 * A confirmation popup for the ten-shot manufacture. Prepare fills one label per required item or
 * material with the amount needed and the amount owned. It disables Yes and shows a shortage
 * message if any amount owned falls short. Yes sets the view's ivstat to HOME, and No sets it to
 * MAKE10_POPUP.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class WGConfirm10ShotPopup : MonoBehaviour
{
    private const string DisableRollMessage = "不足しているアイテム/資材がある為、\n10連続限定製造を行う事が出来ません。";
    private const string ItemName = " {0}×{1}";
    private const string Owned = " 所持数:{0}";
    [SerializeField] private Text message;
    [SerializeField] private UGUIMenuButton btnYes;
	[SerializeField] private UGUIMenuButton btnNo		= null;
	[SerializeField] private Text lblOwnedSpItem		= null;
	[SerializeField] private Text lblOwnedFastitem		= null;
	[SerializeField] private Text	lblOwnedFuel		= null;
	[SerializeField] private Text	lblOwnedAmmo		= null;
	[SerializeField] private Text	inlOwnedSteel		= null;

	private InvestigationView ivView					= null;


	public void Prepare( InvestigationView parent, MakeArmsGacha gatchaData  )
	{
		ivView					= parent;
		btnYes.onClick			= OnClickYes;
		btnNo.onClick			= OnClickNo;

		InvestBaseInfo	data	= ivView.investBaseInfoData;
		bool isSufficient		= true;
		// The non-short-circuit &= means every label is filled even after an earlier shortage is
		// found.
		isSufficient			&= SetItemInfo (lblOwnedSpItem, "SP製造材", data.item.makesp, gatchaData.need_item );
		isSufficient			&= SetItemInfo (lblOwnedFastitem, "高速製造材", data.item.rapidmake, gatchaData.need_rapid );
		isSufficient			&= SetItemInfo (lblOwnedFuel, "燃料", data.mat.fuel, gatchaData.need_mat );
		isSufficient			&= SetItemInfo (lblOwnedAmmo, "弾薬", data.mat.amm, gatchaData.need_mat );
		isSufficient			&= SetItemInfo (inlOwnedSteel, "鋼材", data.mat.steel, gatchaData.need_mat );

		if (!isSufficient) {
			message.text = DisableRollMessage;
			btnYes.IsEnable = false;
		}
	}

	/// <summary>
	/// With own 50 and need 100, the text turns red and the method returns false. Owning exactly
	/// the amount needed counts as sufficient.
	/// </summary>
	private bool SetItemInfo(Text textComponent, string itemName, int own, int need )
	{
		bool isSufficient = true;
		string strItem = string.Format(ItemName, itemName, need);
		strItem += "\n";
		strItem += string.Format(Owned, own);
		if (own < need) {
			isSufficient	= false;
			strItem = strItem.Color( Color.red );
		}
		textComponent.text = strItem;
		return isSufficient;
	}

	private void OnClickYes(ClickableObj sender) {
		ivView.ivstat = (int)STAT.HOME;
	}

	private void OnClickNo(ClickableObj sender) {
		ivView.ivstat = (int)STAT.MAKE10_POPUP;
	}
}
