/*
 * Drives a popup that shows the supplies and up to two weapons of a selected unit, then waits for
 * a yes or no answer. Init fills the display from the unit. Update then steps a phase machine:
 * PopupIn goes straight to the shown phase, where both buttons are polled every frame. A press
 * stores the choice and moves to Finish, which plays the out animation every frame until
 * AnimationEnd_DischargeCheckPopupOut switches to FinishWait. In FinishWait IsClose becomes true,
 * to be read together with Select.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// 出撃制限チェックポップアップ
/// </summary>
public class DischargeCheckPopup : MonoBehaviour
{

	/// <summary>
	/// 画面遷移フェーズ遷移
	/// </summary>
	public enum ViewPhase
	{
		/// <summary>
		/// No code in this class enters None; Update does nothing in it.
		/// </summary>
		None = -1,
		PopupIn = 0,	// ポップアップｲﾝ待ち
		DischargeCheckPopup,// ポップアップ表示
		Finish,			// ポップアウト開始
		FinishWait		// ポップアウト待ち
	};

	[SerializeField]
	private UGUIMenuButton	btnPopupYes;					// ポップアップ用Yesボタン
	[SerializeField]
	private UGUIMenuButton	btnPopupNo;						// ポップアップ用Noボタン
	private UnitOrganizationBtnLockManager btnLockManager;

	[SerializeField]
	private Text fuelVal;						// 燃料
	[SerializeField]
	private Text SteelVal;						// 鋼材
	[SerializeField]
	private Text AmmunitionVal;					// 弾薬
	[SerializeField]
	private Image weponIcon1;					// 兵装アイコン1
	[SerializeField]
	private Image weponIcon2;					// 兵装アイコン2
	[SerializeField]
	private Text weponName1;					// 兵装名1
	[SerializeField]
	private Text weponName2;					// 兵装名2
	
	private ViewPhase currentViewPhase;			// 現在の表示フェーズ

	private UODef.SelectedPopUpBtn select;		// ポップアップで押されたボタン

	private bool isClose;

	private Animator animator;	//アニメーター
	private BattalionMember selectedUnit;		//選択中小隊

	/// <summary>
	/// Fetches the lock manager from the same object on first use and caches it.
	/// </summary>
	private UnitOrganizationBtnLockManager BtnLockManager {
		get{
			if(this.btnLockManager == null){
				this.btnLockManager = GetComponent<UnitOrganizationBtnLockManager>();
			}
			return this.btnLockManager;
		}
	}
	
	/// <summary>
	/// 表示フェーズを取得
	/// </summary>
	public ViewPhase CurrentViewPhase {
		get{ return currentViewPhase; }	
	}

	public UODef.SelectedPopUpBtn Select {
		get{ return select; }	
	}

	public bool IsClose {
		get{ return isClose; }
		set{ isClose = value; }	
	}

	// 初期化処理
	void Start()
	{
		UAEventSender.SendViewCallEvent(this.GetType().FullName);


		// Because Start sets this phase, the popup reaches the shown phase on its first Update.
		currentViewPhase = ViewPhase.PopupIn;

		animator = GetComponent<Animator>();
		IsClose = false;
	}

	void OnDestroy()
	{
		// Frees assets that are no longer referenced, such as the icon sprites loaded by
		// ReloadResultArea.
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="selUnit">Sel unit.</param>
	public void Init( BattalionMember selUnit ){
		// selUnit must not be null, because ReloadResultArea reads its fields directly.
		selectedUnit = selUnit;
		
		// 出撃条件リザルトエリアを更新
		ReloadResultArea();
	}

	// 毎フレーム行われる処理
	void Update()
	{

		switch (currentViewPhase) {

		// 何もしないフェーズ
		case ViewPhase.None:
			break;
			
		// ポップアップイン状態
		case ViewPhase.PopupIn:
			currentViewPhase = ViewPhase.DischargeCheckPopup;
			break;
				
			// ポップアップ表示状態
		case ViewPhase.DischargeCheckPopup:
			// ボタン管理クラスに問い合わせしてボタンがロックされていたら点滅を行わない
			this.BtnLockManager.CheckIsBlink();
			
			// Yes is checked first, so No is only polled in frames where Yes did not report a
			// click.
			if(btnPopupYes.ClickAction()) {
				// ポップアップ用Yesボタン処理
				PushPopupYesNo( UODef.SelectedPopUpBtn.Yes );
			} else if(btnPopupNo.ClickAction()) {
				// ポップアップ用Noボタン処理
				PushPopupYesNo( UODef.SelectedPopUpBtn.No );
			}
			break;
			
		// ポップアウト開始フェーズ
		case ViewPhase.Finish:
			// ポップアウトアニメーション開始
			animator.Play("DischargeCheckPopupOut");
			break;
			
		// ポップアウト待機フェーズ
		case ViewPhase.FinishWait:
			// IsClose stays true in this phase until it is reset through the setter.
			IsClose = true;
			break;
			
		}

	}

	/// <summary>
	/// ポップアップYES/Noボタンを押した時の処理
	/// </summary>
	/// <param name="sel">Sel.</param>
	public void PushPopupYesNo( UODef.SelectedPopUpBtn sel ){
		select = sel;
		
		currentViewPhase = ViewPhase.Finish;
}

	/// <summary>
	/// ポップアウトアニメーション完了
	/// </summary>
	public void AnimationEnd_DischargeCheckPopupOut()
	{
		// The only step out of Finish; without this call the popup stays in Finish and keeps
		// replaying the out animation.
		currentViewPhase = ViewPhase.FinishWait;
	}
	/**********************/
	/* 補給物資関係         */
	/**********************/	
	/// <summary>
	/// 出撃条件リザルトエリアを更新
	/// </summary>
	public void ReloadResultArea(){
		
		
		// The three supply amounts are shown as plain numbers.
		this.fuelVal.text = selectedUnit.add_fel.ToString();
		this.SteelVal.text = selectedUnit.add_stl.ToString();
		this.AmmunitionVal.text = selectedUnit.add_amn.ToString();
		
		// Both weapon slots are hidden first, so a slot without data stays hidden.
		this.weponIcon1.enabled = false;
		this.weponName1.enabled = false;
		this.weponIcon2.enabled = false;
		this.weponName2.enabled = false;
		
		int cnt = 0;
		if( selectedUnit.add_arms != null ) {
			foreach (Add_Arms equipData in selectedUnit.add_arms ) {
				
				// The first entry fills slot 1 and every later entry overwrites slot 2, so with
				// three or more entries slot 2 shows the last one.
				if( cnt == 0 ) {
					this.weponIcon1.enabled = true;
					this.weponIcon1.sprite = Resources.Load<Sprite>( WeaponDef.GetEquipIconPath( equipData.type , equipData.kind ) );
					this.weponName1.text = equipData.name;
					this.weponName1.enabled = true;
				} else {
					this.weponIcon2.enabled = true;
					this.weponIcon2.sprite = Resources.Load<Sprite>( WeaponDef.GetEquipIconPath( equipData.type , equipData.kind ) );
					this.weponName2.text = equipData.name;
					this.weponName2.enabled = true;
					
				}
				cnt ++;
			}
		}
		
		// Switches the material panel from its NotSelect state to the material info.
		this.transform.FindChild("popup/getMaterialPanel/NotSelect").gameObject.SetActive(false);
		this.transform.FindChild("popup/getMaterialPanel/materialInfo").gameObject.SetActive(true);
		
		
	}


}
