/*
 * Shows a marriage confirmation for one member: StartConnect asks the server which ring applies
 * and whether it may be used, and Yes posts the marriage with that ring. Both requests go through
 * WaitForRequest, which locks clicks while waiting and hides the modal on any failed result.
 * SetSelectUnit must come before StartConnect, since each request sends that member's uid, and the
 * ring found by the first request is what the second one sends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

/// <summary>
/// 隊員詳細から開く結婚(指輪)の確認. StartConnectで使える指輪と可否を取り, Yesで選んだ隊員に使う.
/// 成功したら閉じる時の処理(SetCloseAct)へ新しい隊員情報を渡して閉じる.
/// </summary>
public class MariageModal : BaseModal
{
	#region Definition
	/// <summary>
	/// 閉じる時・更新時の処理. act 1は詳細の描き直し.
	/// </summary>
	public delegate void CloseAct(int act, BattalionMember mem, TotalPower tp);

	/// <summary>
	/// 要求.
	/// </summary>
	private class ReqMarriage
	{
		public int ucid;		// 対象の隊員のユニークID.
		public int iid;			// 使う指輪のアイテムID(確認時は0).
	}
	#endregion // Definition

	#region Member
	[SerializeField]
	private UGUIMenuButton btnYes;				// 結婚するボタン
	[SerializeField]
	private UGUIMenuButton btnNo;				// やめるボタン
	[SerializeField]
	private Text lblMessage;					// 案内・不可の理由
	[SerializeField]
	private Text lblItem;						// 使う指輪と数

	private BattalionMember selectUnit;			// 相手
	private CloseAct closeAct;					// 成功時の処理
	private RingInfo ring;						// 使う指輪
	#endregion // Member

	#region Unity
	protected override void Start()
	{
		base.Start();
		btnYes.onClick = OnClickYes;
		btnNo.onClick = OnClickNo;
	}
	#endregion // Unity

	#region Method
	/// <summary>
	/// 成功時の処理を設定.
	/// </summary>
	public void SetCloseAct(CloseAct act)
	{
		closeAct = act;
	}

	/// <summary>
	/// 相手を設定.
	/// </summary>
	public void SetSelectUnit(BattalionMember mem)
	{
		selectUnit = mem;
		lblMessage.text = mem.nickname;
	}

	/// <summary>
	/// 指輪の確認を取りに行く. 答えが来るまでYesは押せない.
	/// </summary>
	public void StartConnect()
	{
		// Only a successful item-check response can turn Yes back on.
		btnYes.IsEnable = false;
		StartCoroutine(WaitForRequest(WWWDef.APIType.OrganizationMarriageItem));
	}

	private void OnClickYes(ClickableObj sender)
	{
		btnYes.Prepare();
		StartCoroutine(WaitForRequest(WWWDef.APIType.OrganizationMarriageDo));
	}

	private void OnClickNo(ClickableObj sender)
	{
		Hide();
	}

	/// <summary>
	/// 送って応答を待つ. 失敗したら閉じる.
	/// </summary>
	private IEnumerator WaitForRequest(WWWDef.APIType api)
	{
		loadPanel.ShowUp(0f);
		LockClick();
		// The item check always sends iid 0; the marriage sends the ring found by the check, or 0
		// if none was found.
		int iid = (api == WWWDef.APIType.OrganizationMarriageDo && ring != null) ? ring.iid : 0;
		netManager.PostRequest<ReqMarriage>(api, new ReqMarriage { ucid = selectUnit.uid, iid = iid });
		// Polls once per frame until the request is finished, whatever its result.
		while (netManager.WWWState != WWWDef.WWWState.Finish) { yield return null; }
		loadPanel.Hide(0f);
		UnlockClick();
		if (netManager.Result != WWWDef.Result.Success) {
			Hide();
			yield break;
		}
		if (api == WWWDef.APIType.OrganizationMarriageItem) {
			ResUORingList res = JsonUtil.Deserialize<ResUORingList>(netManager.GetReponsJSON());
			// Only the first listed ring is used.
			ring = (res.mrg_item != null && res.mrg_item.Count > 0) ? res.mrg_item[0] : null;
			bool isNg = res.check != null && res.check.ng_num != 0;
			// An NG message wins over the ring's message; with neither, the label keeps the
			// nickname set by SetSelectUnit.
			if (isNg) lblMessage.text = res.check.msg;
			else if (ring != null) lblMessage.text = ring.msg;
			lblItem.text = ring != null ? ring.disp_name + " " + ring.num + "/" + ring.need_num : string.Empty;
			// Yes needs no NG, a ring, and enough of it: with num 1 and need_num 1 it is enabled,
			// with num 0 it is not.
			btnYes.IsEnable = !isNg && ring != null && ring.num >= ring.need_num;
		} else {
			UpdateMember res = JsonUtil.Deserialize<UpdateMember>(netManager.GetReponsJSON());
			// Action 1 asks the caller to redraw details with the updated member and its power,
			// which is null when unit_ptl is missing.
			if (closeAct != null) closeAct(1, res.mem, res.unit_ptl != null ? res.unit_ptl.ptl : null);
			Hide();
		}
	}
	#endregion // Method
}
