/*
 * Shows a yes/no check that lists the units used as material and reports which button closed it.
 * Init fills the labels, and Update steps through the phases. One frame after Start it takes
 * input, and a press stores the choice and moves to Finish. Finish plays the out animation once,
 * and the animation event then moves it to FinishWait, where IsClose turns true. The owner reads
 * Select after IsClose.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Quarotor.Common.GUI;

/// <summary>
/// 再建造の確認ポップアップ. 素材になる隊員を並べ, YesかNoが押されると閉じる演出の後IsCloseが立つ.
/// 持ち主(RemodelingPopup)がSelectを読んで破棄する.
/// </summary>
public class RemodelingCheckPopup : MonoBehaviour
{
	#region Definition
	/// <summary>
	/// 表示フェーズ
	/// </summary>
	public enum ViewPhase
	{
		/// <summary>
		/// Update has no case for None or FinishAnimation, so in those phases it only waits.
		/// </summary>
		None = -1,
		PopupIn = 0,			// ポップアップｲﾝ待ち
		RemodelingCheckPopup,	// ポップアップ表示
		Finish,					// ポップアウト開始
		FinishAnimation,		// ポップアウト中
		FinishWait				// ポップアウト終了
	};
	#endregion // Definition

	#region Member
	[SerializeField]
	private UGUIMenuButton btnPopupYes;			// ポップアップ用Yesボタン
	[SerializeField]
	private UGUIMenuButton btnPopupNo;			// ポップアップ用Noボタン
	[SerializeField]
	private Text materialNames;					// 素材になる隊員の名前
	[SerializeField]
	private Text materialNum;					// 素材の数

	private UnitOrganizationBtnLockManager btnLockManager;
	private ViewPhase currentViewPhase;			// 現在の表示フェーズ
	private UODef.SelectedPopUpBtn select;		// ポップアップで押されたボタン
	/// <summary>
	/// Set once and never reset, so the close signal stays up.
	/// </summary>
	private bool isClose;
	private Animator animator;
	#endregion // Member

	#region Property
	private UnitOrganizationBtnLockManager BtnLockManager {
		get {
			if (btnLockManager == null) {
				btnLockManager = GetComponent<UnitOrganizationBtnLockManager>();
			}
			return btnLockManager;
		}
	}

	public UODef.SelectedPopUpBtn Select {
		get { return select; }
	}

	public bool IsClose {
		get { return isClose; }
	}
	#endregion // Property

	#region Unity
	void Start()
	{
		UAEventSender.SendViewCallEvent(this.GetType().FullName);
		animator = GetComponent<Animator>();
		currentViewPhase = ViewPhase.PopupIn;
	}

	void Update()
	{
		switch (currentViewPhase) {
		case ViewPhase.PopupIn:
			currentViewPhase = ViewPhase.RemodelingCheckPopup;
			break;
		case ViewPhase.RemodelingCheckPopup:
			BtnLockManager.CheckIsBlink();
			// Yes is checked first, so it wins if both report a click in one frame.
			if (btnPopupYes.ClickAction()) {
				PushPopupYesNo(UODef.SelectedPopUpBtn.Yes);
			} else if (btnPopupNo.ClickAction()) {
				PushPopupYesNo(UODef.SelectedPopUpBtn.No);
			}
			break;
		case ViewPhase.Finish:
			animator.Play("RemodelingCheckPopupOut");
			currentViewPhase = ViewPhase.FinishAnimation;
			break;
		case ViewPhase.FinishWait:
			isClose = true;
			currentViewPhase = ViewPhase.None;
			break;
		}
	}
	#endregion // Unity

	#region Method
	/// <summary>
	/// 初期化. 素材になる隊員を表示する.
	/// </summary>
	public void Init(List<BattalionMember> materials)
	{
		List<string> names = new List<string>();
		foreach (BattalionMember mem in materials) {
			// One line per member, e.g. nickname A at level 12 gives "A Lv.12".
			names.Add(mem.nickname + " Lv." + mem.lv);
		}
		materialNames.text = string.Join("\n", names);
		materialNum.text = materials.Count.ToString();
	}

	/// <summary>
	/// ポップアップYES/Noボタンを押した時の処理
	/// </summary>
	public void PushPopupYesNo(UODef.SelectedPopUpBtn sel)
	{
		select = sel;
		currentViewPhase = ViewPhase.Finish;
	}

	/// <summary>
	/// ポップアウトアニメーション完了(アニメーションイベント)
	/// </summary>
	public void AnimationEnd_RemodelingCheckPopupOut()
	{
		// Update raises IsClose on the frame after this.
		currentViewPhase = ViewPhase.FinishWait;
	}
	#endregion // Method
}
