/*
 * Lists the prefectures of one jurisdiction area taken from AreaSelectView.jrsData on MainCamera.
 * CreateJrsAreaGroup picks the area, destroys the previous buttons and hides the template.
 * CreateScrollView then clones the template once per prefecture. A click hands the prefecture ID
 * to AreaSelectView and sets its asstat to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Quarotor.Common.GUI;

/// <summary>
/// 都道府県選択表示クラス：選んだ管轄地域の都道府県一覧
/// </summary>
public class PrefecturesAreaSel : ASBaseView
{
	#region Field
	/// <summary>
	/// 一覧のボタンのひな形
	/// </summary>
	[SerializeField]
	UGUIMenuButton btnPrefBase;

	/// <summary>
	/// 拡大表示中の管轄地域名
	/// </summary>
	[SerializeField]
	Text lblAreaName;

	/// <summary>
	/// 戻るボタンが押された
	/// </summary>
	public bool isPushConfBtn;

	/// <summary>
	/// Set by either Create call; it is null when no area has the ID, and then CreateScrollView
	/// does nothing.
	/// </summary>
	private Jurisdiction.Area selArea;
	private List<UGUIMenuButton> listPrefBtns = new List<UGUIMenuButton>();
	#endregion

	/// <summary>
	/// 管轄地域の拡大演出：選んだ管轄地域名を出す
	/// </summary>
	public void CreateMapMagnificationEff(int jrsAreaID)
	{
		selArea = FindArea(jrsAreaID);
		lblAreaName.text = selArea == null ? string.Empty : selArea.name;
	}

	/// <summary>
	/// 管轄地域の都道府県グループを作る（一覧は CreateScrollView で出す）
	/// </summary>
	public void CreateJrsAreaGroup(int jrsAreaID)
	{
		selArea = FindArea(jrsAreaID);
		foreach (UGUIMenuButton btn in listPrefBtns) {
			Destroy(btn.gameObject);
		}
		listPrefBtns.Clear();
		// The template stays hidden; each clone is activated on its own.
		btnPrefBase.gameObject.SetActive(false);
	}

	/// <summary>
	/// 都道府県一覧を作る
	/// </summary>
	public void CreateScrollView()
	{
		if (selArea == null) return;
		foreach (Pref pref in selArea.pref) {
			UGUIMenuButton btn = Instantiate(btnPrefBase);
			btn.transform.SetParent(btnPrefBase.transform.parent);
			btn.transform.localScale = Vector3.one;
			btn.name = "pref" + pref.id;
			btn.gameObject.SetActive(true);
			btn.Text = pref.name;
			// A per-button copy of the ID for the click handler.
			int prefID = pref.id;
			btn.onClick = sender => OnClickPref(prefID);
			listPrefBtns.Add(btn);
		}
	}

	/// <summary>
	/// 都道府県決定
	/// </summary>
	private void OnClickPref(int prefID)
	{
		AreaSelectView view = GameObject.Find("MainCamera").GetComponent<AreaSelectView>();
		view.selPrefectureID = prefID;
		view.asstat = 1;
	}

	private Jurisdiction.Area FindArea(int jrsAreaID)
	{
		// Linear search; the first area with a matching ID wins.
		foreach (Jurisdiction.Area area in GameObject.Find("MainCamera").GetComponent<AreaSelectView>().jrsData.area) {
			if (area.id == jrsAreaID) return area;
		}
		return null;
	}
}
