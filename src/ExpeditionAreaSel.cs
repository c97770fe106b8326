/*
 * Builds the dispatch list from the AreaSelectView on MainCamera: each clone of the hidden
 * template button carries its dispatch id, and clicking it selects that dispatch, writes its name
 * into the info object and sets the view's asstat to 1. CreateExpeditionInfoObj replaces any
 * object named expeditionInfo and labels it with the jurisdiction area's name;
 * RenewExpeditionInfoMoveScene detaches it and keeps it across scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Quarotor.Common.GUI;

/// <summary>
/// 遠征地域選択表示クラス：遠征先一覧と選択中の遠征情報
/// </summary>
public class ExpeditionAreaSel : ASBaseView
{
	#region Field
	/// <summary>
	/// 一覧のボタンのひな形
	/// </summary>
	[SerializeField]
	UGUIMenuButton btnExpeditionBase;

	/// <summary>
	/// 遠征情報プレハブ（部隊選択画面まで持ち越す）
	/// </summary>
	[SerializeField]
	GameObject expeditionInfoPrefab;

	/// <summary>
	/// -1 until a dispatch is selected.
	/// </summary>
	private int selectedExpeditionID = -1;
	private GameObject expeditionInfoObj;
	private List<UGUIMenuButton> listExpeditionBtns = new List<UGUIMenuButton>();
	#endregion

	#region Property
	/// <summary>
	/// 選択中の遠征ID
	/// </summary>
	public int SelectedExpeditionID
	{
		get { return selectedExpeditionID; }
	}
	#endregion

	/// <summary>
	/// 遠征先一覧を作る
	/// </summary>
	public void CreateScrollView()
	{
		btnExpeditionBase.gameObject.SetActive(false);
		foreach (List_Dispatch dispatch in GameObject.Find("MainCamera").GetComponent<AreaSelectView>().dispatchData.list_dispatch) {
			UGUIMenuButton btn = Instantiate(btnExpeditionBase);
			btn.transform.SetParent(btnExpeditionBase.transform.parent);
			// SetParent keeps world scale by default, so the local scale is reset to one under the
			// list.
			btn.transform.localScale = Vector3.one;
			btn.gameObject.SetActive(true);
			btn.Text = dispatch.name;
			// Copied per button, so each click passes its own dispatch's id.
			int did = dispatch.did;
			btn.onClick = sender => OnClickExpedition(did);
			listExpeditionBtns.Add(btn);
		}
	}

	/// <summary>
	/// 遠征先一覧を消す
	/// </summary>
	public void DeleteScrollView()
	{
		foreach (UGUIMenuButton btn in listExpeditionBtns) {
			Destroy(btn.gameObject);
		}
		listExpeditionBtns.Clear();
	}

	/// <summary>
	/// 遠征情報表示を作る（管轄地域名）
	/// </summary>
	public void CreateExpeditionInfoObj(int jrsAreaID)
	{
		// Found by name, so an info object kept from an earlier scene is removed as well.
		GameObject old = GameObject.Find("expeditionInfo");
		if (old != null) Destroy(old);
		expeditionInfoObj = Instantiate(expeditionInfoPrefab);
		expeditionInfoObj.name = "expeditionInfo";
		expeditionInfoObj.transform.SetParent(transform);
		foreach (Jurisdiction.Area area in GameObject.Find("MainCamera").GetComponent<AreaSelectView>().jrsData.area) {
			// Every matching area sets the text, so with duplicate ids the last wins, and with
			// none the prefab's text stays.
			if (area.id == jrsAreaID) SetInfoText(area.name);
		}
	}

	/// <summary>
	/// 遠征先を選択状態にする
	/// </summary>
	public void SelectExpeditionNode(int did)
	{
		selectedExpeditionID = did;
		foreach (List_Dispatch dispatch in GameObject.Find("MainCamera").GetComponent<AreaSelectView>().dispatchData.list_dispatch) {
			if (dispatch.did == did) SetInfoText(dispatch.name);
		}
	}

	/// <summary>
	/// 遠征情報を部隊選択画面へ持ち越す（部隊選択画面が消す）
	/// </summary>
	public void RenewExpeditionInfoMoveScene()
	{
		if (expeditionInfoObj == null) return;
		// Detached first because DontDestroyOnLoad keeps only root objects.
		expeditionInfoObj.transform.SetParent(null);
		DontDestroyOnLoad(expeditionInfoObj);
	}

	/// <summary>
	/// 遠征先決定
	/// </summary>
	private void OnClickExpedition(int did)
	{
		SelectExpeditionNode(did);
		GameObject.Find("MainCamera").GetComponent<AreaSelectView>().asstat = 1;
	}

	private void SetInfoText(string str)
	{
		// Does nothing until CreateExpeditionInfoObj has made the object.
		if (expeditionInfoObj != null) expeditionInfoObj.GetComponent<Text>().text = str;
	}
}
