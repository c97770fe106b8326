/*
 * Carries one jurisdiction area ID, set by SetInfo. A finished press writes that ID into the
 * AreaSelectView on the MainCamera object, sets its asstat to 1 and then calls Prepare. While
 * IsLock is true, OnClickUp returns before the base click handling runs.
 */
using UnityEngine;
using Quarotor.Common.GUI;

/// <summary>
/// 管轄地域ボタン（地図上・一覧）：押されると AreaSelectView にその管轄地域を選ばせる
/// </summary>
public class JurisdictionAreaBtn : UGUIMenuButton
{
	#region Field
	private int areaID;
	private bool isLock;
	#endregion

	#region Property
	/// <summary>
	/// チュートリアル中などのロック
	/// </summary>
	public bool IsLock
	{
		set {
			isLock = value;
			SetLock(value);
		}
	}
	#endregion

	/// <summary>
	/// 管轄地域IDを設定する
	/// </summary>
	public void SetInfo(int id)
	{
		areaID = id;
	}

	/// <summary>
	/// ボタンの有効・無効
	/// </summary>
	public void SetBtnEnabled(bool isEnabled)
	{
		IsEnable = isEnabled;
	}

	protected override void OnClickUp()
	{
		if (isLock) return;
		base.OnClickUp();
	}

	/// <summary>
	/// 選択決定：管轄地域IDを渡して遷移させる
	/// </summary>
	protected override void ActionDone()
	{
		AreaSelectView view = GameObject.Find("MainCamera").GetComponent<AreaSelectView>();
		if (view != null) {
			view.selJrsAreaID = areaID;
			view.asstat = 1;
		}
		Prepare();
	}
}
