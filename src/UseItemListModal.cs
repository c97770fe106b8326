/*
 * Lists the affection items that can be used on the selected member and uses the one the player
 * presses. SetSelectUnit with isConnect fetches the list through WaitForRequest, which
 * deserializes the reply and rebuilds the buttons in UpdateItems. Pressing a button posts a use
 * request, passes the updated member and total power to the close action with act 1, then fetches
 * the list again. Clicks are locked while a request is pending, and any failed request hides the
 * modal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

/// <summary>
/// 隊員詳細から開くアイテム使用(親愛度アイテム)の一覧. 一覧をサーバーから取り, 押したアイテムを
/// 選んだ隊員に使う. 使うたびに閉じる時の処理(SetCloseAct)へ新しい隊員情報を渡し, 一覧を取り直す.
/// </summary>
public class UseItemListModal : BaseModal
{
	#region Definition
	/// <summary>
	/// 閉じる時・更新時の処理. act 1は詳細の描き直し.
	/// </summary>
	public delegate void CloseAct(int act, BattalionMember mem, TotalPower tp);

	/// <summary>
	/// 一覧の要求.
	/// </summary>
	private class ReqItemList
	{
		public int ucid;		// 対象の隊員のユニークID.
	}

	/// <summary>
	/// 使用の要求.
	/// </summary>
	private class ReqUseItem
	{
		public int ucid;		// 対象の隊員のユニークID.
		public int iid;			// アイテムID.
		public int type;		// アイテム種別.
	}
	#endregion // Definition

	#region Member
	[SerializeField]
	private UGUIMenuButton btnCancel;			// 閉じるボタン
	[SerializeField]
	private UGUIMenuButton btnItemBase;			// アイテムボタンの雛形
	[SerializeField]
	private UnityEngine.UI.Text lblNoItem;		// アイテムなし

	/// <summary>
	/// 開いた画面.
	/// </summary>
	public UnitDetailPopup.OpenMode unitOpenMode;

	private BattalionMember selectUnit;			// 使う相手
	private CloseAct closeAct;					// 更新時の処理
	private List<ItemInfo> listItem = new List<ItemInfo>();
	private Dictionary<ClickableObj, ItemInfo> dictItemBtns = new Dictionary<ClickableObj, ItemInfo>();
	/// <summary>
	/// Negative, so each later button is placed below the one before it.
	/// </summary>
	private const float ItemGapY = -110f;		// ボタンの間隔
	#endregion // Member

	#region Unity
	protected override void Start()
	{
		base.Start();
		btnCancel.onClick = OnClickCancel;
		// The template itself stays hidden; UpdateItems clones it and shows only the clones.
		btnItemBase.CashGameObject.SetActive(false);
	}
	#endregion // Unity

	#region Method
	/// <summary>
	/// 更新時の処理を設定.
	/// </summary>
	public void SetCloseAct(CloseAct act)
	{
		closeAct = act;
	}

	/// <summary>
	/// 使う相手を設定. isConnectなら一覧を取りに行く.
	/// </summary>
	public void SetSelectUnit(BattalionMember mem, bool isConnect)
	{
		selectUnit = mem;
		if (isConnect) StartCoroutine(WaitForRequest(WWWDef.APIType.OrganizationIetmList, null));
	}

	private void OnClickCancel(ClickableObj sender)
	{
		Hide();
	}

	private void OnClickItem(ClickableObj sender)
	{
		(sender as UGUIMenuButton).Prepare();
		ItemInfo item;
		// Skips senders that are not among the current clones. It also skips items with a count of
		// 0, which UpdateItems already shows disabled.
		if (!dictItemBtns.TryGetValue(sender, out item) || item.num <= 0) return;
		StartCoroutine(WaitForRequest(WWWDef.APIType.OrganizationUseItem, item));
	}

	/// <summary>
	/// 送って応答を待つ. 失敗したら閉じる.
	/// </summary>
	private IEnumerator WaitForRequest(WWWDef.APIType api, ItemInfo item)
	{
		loadPanel.ShowUp(0f);
		LockClick();
		if (api == WWWDef.APIType.OrganizationUseItem) {
			// Both requests carry selectUnit.uid as ucid, so after a use the list is fetched for
			// the same member.
			netManager.PostRequest<ReqUseItem>(api, new ReqUseItem { ucid = selectUnit.uid, iid = item.iid, type = item.type });
		} else {
			netManager.PostRequest<ReqItemList>(api, new ReqItemList { ucid = selectUnit.uid });
		}
		// Polls once per frame until the network manager reports Finish, whatever the result.
		while (netManager.WWWState != WWWDef.WWWState.Finish) { yield return null; }
		loadPanel.Hide(0f);
		UnlockClick();
		if (netManager.Result != WWWDef.Result.Success) {
			Hide();
			yield break;
		}
		if (api == WWWDef.APIType.OrganizationUseItem) {
			UpdateMember res = JsonUtil.Deserialize<UpdateMember>(netManager.GetReponsJSON());
			// Keeps the previous member when the reply has no mem. closeAct still gets res.mem as
			// sent, and a null power when unit_ptl is missing.
			if (res.mem != null) selectUnit = res.mem;
			if (closeAct != null) closeAct(1, res.mem, res.unit_ptl != null ? res.unit_ptl.ptl : null);
			// The counts changed: fetch the list again.
			yield return WaitForRequest(WWWDef.APIType.OrganizationIetmList, null);
		} else {
			ResUOItemList res = JsonUtil.Deserialize<ResUOItemList>(netManager.GetReponsJSON());
			// A missing afct counts as an empty list, which leaves no buttons and shows lblNoItem.
			listItem = res.afct ?? new List<ItemInfo>();
			UpdateItems();
		}
	}

	/// <summary>
	/// アイテムボタンを一覧に合わせて作り直す.
	/// </summary>
	private void UpdateItems()
	{
		// Destroys the old clones before the dictionary is cleared. The template is never a key,
		// so it survives.
		foreach (ClickableObj btn in dictItemBtns.Keys) Destroy(btn.gameObject);
		dictItemBtns.Clear();
		for (int i = 0; i < listItem.Count; i++) {
			UGUIMenuButton btn = Instantiate(btnItemBase);
			btn.transform.SetParent(btnItemBase.transform.parent);
			btn.transform.localScale = Vector3.one;
			// The template's position plus ItemGapY times the index, e.g. the third button (i 2)
			// sits 220 units lower.
			btn.transform.localPosition = btnItemBase.transform.localPosition + new Vector3(0, ItemGapY * i, 0);
			btn.Text = listItem[i].name + " x" + listItem[i].num;
			btn.IsEnable = listItem[i].num > 0;
			btn.onClick = OnClickItem;
			btn.CashGameObject.SetActive(true);
			dictItemBtns[btn] = listItem[i];
		}
		lblNoItem.enabled = listItem.Count == 0;
		FindLockClick();
	}
	#endregion // Method
}
