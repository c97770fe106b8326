/*
 * Back button: an enabled, unused press locks every clickable object before the base handling, and
 * when the action ends it calls DoBackView on the SallyUnitSelectView found on MainCamera and
 * re-arms itself.
 */
using UnityEngine;
using Quarotor.Common.GUI;

/// <summary>
/// 出撃部隊選択画面の戻るボタン：出撃地域選択に戻る
/// </summary>
public class SUSBackBtn : SpriteMenuButton
{
	/// <summary>
	/// ボタンを離したとき（オーバーライド）
	/// </summary>
	protected override void OnClickUp()
	{
		if (IsEnable == false || IsUsed == true) {
			return;
		}
		SetIsLockClickableObj(true);
		base.OnClickUp();
	}

	/// <summary>
	/// 演出終了：画面を戻す
	/// </summary>
	protected override void ActionDone()
	{
		SallyUnitSelectView view = GameObject.Find("MainCamera").GetComponent<SallyUnitSelectView>();
		if (view != null) {
			view.DoBackView();
		}
		Prepare();
	}
}
