/*
 * Drives a confirmation popup through phases that advance once per frame in Update. It waits one
 * frame after Start, then polls the Yes and No buttons, plays the out animation, and waits for an
 * animation event. Select holds the pressed button from the moment of the press. IsClose is raised
 * only after the out animation ends, so the owner should read Select once IsClose is true.
 */
using UnityEngine;
using Quarotor.Common.GUI;

/// <summary>
/// 陣取解散の確認ポップアップ. YesかNoが押されると閉じる演出の後IsCloseが立ち,
/// 持ち主(Organization)がSelectを読んで破棄する.
/// </summary>
public class BattalionDissolvePopup : MonoBehaviour
{
	#region Definition
	/// <summary>
	/// 表示フェーズ
	/// </summary>
	public enum ViewPhase
	{
		None = -1,
		PopupIn = 0,			// ポップアップｲﾝ待ち
		BattalionDissolvePopup,	// ポップアップ表示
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

	private UnitOrganizationBtnLockManager btnLockManager;
	private ViewPhase currentViewPhase;			// 現在の表示フェーズ
	private UODef.SelectedPopUpBtn select;		// ポップアップで押されたボタン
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
			currentViewPhase = ViewPhase.BattalionDissolvePopup;
			break;
		case ViewPhase.BattalionDissolvePopup:
			BtnLockManager.CheckIsBlink();
			// Yes is polled first, so it wins if both buttons report a click in the same frame.
			if (btnPopupYes.ClickAction()) {
				PushPopupYesNo(UODef.SelectedPopUpBtn.Yes);
			} else if (btnPopupNo.ClickAction()) {
				PushPopupYesNo(UODef.SelectedPopUpBtn.No);
			}
			break;
		case ViewPhase.Finish:
			animator.Play("BattalionDissolvePopupOut");
			currentViewPhase = ViewPhase.FinishAnimation;
			break;
		// After IsClose is set, the phase becomes None, which no case handles, so the popup does
		// nothing further.
		case ViewPhase.FinishWait:
			isClose = true;
			currentViewPhase = ViewPhase.None;
			break;
		}
	}
	#endregion // Unity

	#region Method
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
	public void AnimationEnd_BattalionDissolvePopupOut()
	{
		// Called from the out animation's event. Until this runs, the popup stays in
		// FinishAnimation and IsClose stays false.
		currentViewPhase = ViewPhase.FinishWait;
	}
	#endregion // Method
}
