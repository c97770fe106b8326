/*
 * Builds the map and the list of jurisdiction areas from the jrsData of the AreaSelectView on the
 * MainCamera object. CreateMapOverall first calls AllInactiveAnimPlay on the map, then enables
 * each received area by its idx and id. CreateScrollView rebuilds the list on every call: it
 * destroys the earlier clones, hides the template and clones it once per area under the template's
 * parent. listAreaBtns keeps those clones for SetUsedJrsAreaBtn and for the next rebuild.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Common.GUI;

/// <summary>
/// 管轄地域選択表示クラス：日本地図のボタンと管轄地域一覧（出撃・派遣タブ）
/// </summary>
public class JurisdictionAreaSel : ASBaseView
{
	#region Field
	/// <summary>
	/// 日本地図（モニタ上の管轄地域ボタン）
	/// </summary>
	[SerializeField]
	ASAreaCtrl japanMapCtrl;

	/// <summary>
	/// 一覧のボタンのひな形
	/// </summary>
	[SerializeField]
	JurisdictionAreaBtn btnAreaBase;

	/// <summary>
	/// 出撃・派遣の切り替えタブ
	/// </summary>
	[SerializeField]
	ASExpeditionTabBtn expeditionTabBtn;

	/// <summary>
	/// 戻るボタンが押された
	/// </summary>
	public bool isPushConfBtn;

	private bool isSally = true;
	private List<JurisdictionAreaBtn> listAreaBtns = new List<JurisdictionAreaBtn>();
	#endregion

	#region Property
	/// <summary>
	/// 出撃タブ表示中か（falseなら派遣）
	/// </summary>
	public bool IsSally
	{
		get { return isSally; }
	}

	public ASAreaCtrl JapanMapCtrl
	{
		get { return japanMapCtrl; }
	}
	#endregion

	/// <summary>
	/// 地図上の管轄地域ボタンを解禁する
	/// </summary>
	public void CreateMapOverall()
	{
		Jurisdiction data = GameObject.Find("MainCamera").GetComponent<AreaSelectView>().jrsData;
		japanMapCtrl.AllInactiveAnimPlay();
		foreach (Jurisdiction.Area area in data.area) {
			japanMapCtrl.ChangeEnableArea(area.idx, area.id);
		}
	}

	/// <summary>
	/// 管轄地域一覧を作る
	/// </summary>
	/// <param name="isSallyTab">出撃タブならtrue、派遣タブならfalse</param>
	public void CreateScrollView(bool isSallyTab)
	{
		isSally = isSallyTab;
		// The label is the opposite of the current tab: isSallyTab true shows 派遣, and false shows
		// 出撃.
		expeditionTabBtn.Text = isSally ? "派遣" : "出撃";
		foreach (JurisdictionAreaBtn btn in listAreaBtns) {
			Destroy(btn.gameObject);
		}
		listAreaBtns.Clear();
		btnAreaBase.gameObject.SetActive(false);

		Jurisdiction data = GameObject.Find("MainCamera").GetComponent<AreaSelectView>().jrsData;
		foreach (Jurisdiction.Area area in data.area) {
			JurisdictionAreaBtn btn = Instantiate(btnAreaBase);
			btn.transform.SetParent(btnAreaBase.transform.parent);
			btn.transform.localScale = Vector3.one;
			btn.name = "area" + area.id;
			// Each button is cloned from the template after it was hidden, so it starts inactive
			// and is switched on here.
			btn.gameObject.SetActive(true);
			btn.SetInfo(area.id);
			btn.Text = area.name;
			listAreaBtns.Add(btn);
		}
	}

	/// <summary>
	/// 一覧のボタンを使用済み（押せない）にする
	/// </summary>
	public void SetUsedJrsAreaBtn(bool isUsed)
	{
		foreach (JurisdictionAreaBtn btn in listAreaBtns) {
			btn.IsUsed = isUsed;
		}
	}
}
