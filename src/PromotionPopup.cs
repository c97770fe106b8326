/*
 * Runs a promotion confirmation popup as a state machine advanced each frame. After Init gives it
 * the member, Update asks the server for the rank-up data and has the PromotionResourceManager on
 * the same object preload the cards and voice. It then fills in the costs and stat gains and waits
 * for Yes or No. Yes is enabled only when data arrived and the player holds enough fuel, ammo and
 * steel. A choice plays PromotionPopupOut, the animation event moves the phase on, and IsClose
 * turns true on the next Update.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

/// <summary>
/// 昇進の確認ポップアップ. 昇進に要る資材と上がる値をサーバーから取り, 昇進前後のカードを読んでから
/// YesかNoを待つ. 閉じる演出の後IsCloseが立ち, 持ち主(UnitDetailPopup)がSelectとPromotionRankDataを読む.
/// </summary>
public class PromotionPopup : BaseView
{
	#region Definition
	/// <summary>
	/// Update has no case for FinishAnimation or None: only the animation event leaves
	/// FinishAnimation, and None stops all work.
	/// </summary>
	public enum ViewPhase
	{
		None = -1,
		PopupIn,			// 出現演出
		LoadData,			// データ取得
		WaitData,			// データ応答待ち
		PreLoadImageData,	// 画像の事前取得
		PrepareData,		// 表示の準備
		PromotionPopup,		// 選択待ち
		Finish,				// 終了演出
		FinishAnimation,	// 終了演出中
		FinishWait,			// 終了処理待ち
	};

	/// <summary>
	/// 昇進情報の要求.
	/// </summary>
	private class RankupInfo
	{
		public int pid;		// プレイヤーID.
		public int ucid;	// 昇進する兵士のユニークID.
	}
	#endregion // Definition

	#region Member
	[SerializeField]
	private UGUIMenuButton btnPopupYes;		// ポップアップ処理-Yes
	[SerializeField]
	private UGUIMenuButton btnPopupNo;		// ポップアップ処理-No
	[SerializeField]
	private Text needFuelStr;				// 必要な燃料
	[SerializeField]
	private Text needBulletStr;				// 必要な弾薬
	[SerializeField]
	private Text needSteelStr;				// 必要な鋼材
	[SerializeField]
	private Text nextLvStr;					// 昇進できるレベル
	[SerializeField]
	private Text upParamStr;				// 上がる値
	[SerializeField]
	private Image cardImageBefore;			// 昇進前のカード
	[SerializeField]
	private Image cardImageAfter;			// 昇進後のカード

	/// <summary>
	/// Colour given to a cost the player cannot afford.
	/// </summary>
	private Color32 paramNotEnableColor = new Color32(255, 112, 68, 255);	// 足りない資材の色

	private ViewPhase currentViewPhase;
	private UODef.SelectedPopUpBtn select;
	private bool isClose;
	private bool isEnableYesBtn;
	private Animator animator;
	/// <summary>
	/// Must be set through Init before the LoadData phase, which reads its uid.
	/// </summary>
	private BattalionMember selectedUnit;	// 昇進する隊員
	/// <summary>
	/// Null until a successful reply has been read.
	/// </summary>
	private Rank_Prm promotionRankData;		// 昇進情報
	private UnitOrganizationBtnLockManager btnLockManager;
	private PromotionResourceManager promotionResources;
	#endregion // Member

	#region Property
	public UODef.SelectedPopUpBtn Select { get { return select; } }
	public bool IsClose { get { return isClose; } }
	public Rank_Prm PromotionRankData { get { return promotionRankData; } }

	private UnitOrganizationBtnLockManager BtnLockManager {
		get {
			// Looked up on this GameObject on first use and then cached; PromotionResources works
			// the same way.
			if (btnLockManager == null) btnLockManager = GetComponent<UnitOrganizationBtnLockManager>();
			return btnLockManager;
		}
	}

	private PromotionResourceManager PromotionResources {
		get {
			if (promotionResources == null) promotionResources = GetComponent<PromotionResourceManager>();
			return promotionResources;
		}
	}
	#endregion // Property

	#region Unity
	void Start()
	{
		UAEventSender.SendViewCallEvent(GetType().FullName);
		// The first Update moves from PopupIn straight to LoadData.
		currentViewPhase = ViewPhase.PopupIn;
		animator = GetComponent<Animator>();
	}

	void Update()
	{
		switch (currentViewPhase) {
		case ViewPhase.PopupIn:
			currentViewPhase = ViewPhase.LoadData;
			break;
		case ViewPhase.LoadData:
			GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>().ShowLoadCircle();
			// The player ID is sent as the constant 1, and ucid is the selected member's uid.
			netManager.PostRequest<RankupInfo>(WWWDef.APIType.OrganizationCharaRankup, new RankupInfo { pid = 1, ucid = selectedUnit.uid });
			currentViewPhase = ViewPhase.WaitData;
			break;
		case ViewPhase.WaitData:
			if (netManager.WWWState != WWWDef.WWWState.Finish) break;
			if (netManager.Result != WWWDef.Result.Success) {
				// Without the costs the promotion cannot be confirmed: close as No.
				GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>().HideLoadCircle();
				// All buttons are unlocked, not only the local ones, before the popup closes as
				// No.
				BtnLockManager.SetIsUsedUGUIBtnAll(false);
				PushPopupYesNo(UODef.SelectedPopUpBtn.No);
				break;
			}
			// Only rank_prm is kept from the reply.
			promotionRankData = JsonUtil.Deserialize<RankUpMember>(netManager.GetReponsJSON()).rank_prm;
			PromotionResources.StartPreloadAssetBundles(selectedUnit);
			currentViewPhase = ViewPhase.PreLoadImageData;
			break;
		case ViewPhase.PreLoadImageData:
			// IsPreloadFinished also stores the sprites and the voice, so it is polled each frame
			// until it returns true.
			if (PromotionResources.IsPreloadFinished(selectedUnit)) {
				currentViewPhase = ViewPhase.PrepareData;
			}
			break;
		case ViewPhase.PrepareData:
			GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>().HideLoadCircle();
			// Releases the local buttons locked by Init once the data and images are ready.
			BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
			MakePromotionInfoPanel();
			// isEnableYesBtn was just computed by MakePromotionInfoPanel.
			SetPopupYesEnable(isEnableYesBtn);
			currentViewPhase = ViewPhase.PromotionPopup;
			break;
		case ViewPhase.PromotionPopup:
			BtnLockManager.CheckIsBlink();
			// Yes is checked before No, so at most one choice is taken per frame.
			if (btnPopupYes.ClickAction()) {
				PushPopupYesNo(UODef.SelectedPopUpBtn.Yes);
			} else if (btnPopupNo.ClickAction()) {
				PushPopupYesNo(UODef.SelectedPopUpBtn.No);
			}
			break;
		case ViewPhase.Finish:
			// The phase moves on at once so the animation starts only once.
			animator.Play("PromotionPopupOut");
			currentViewPhase = ViewPhase.FinishAnimation;
			break;
		case ViewPhase.FinishWait:
			// The owner reads Select and PromotionRankData once this is true.
			isClose = true;
			currentViewPhase = ViewPhase.None;
			break;
		}
	}
	#endregion // Unity

	#region Method
	/// <summary>
	/// 昇進する隊員を受け取る. 読み込みが終わるまでボタンは押せない.
	/// </summary>
	public void Init(BattalionMember selUnit)
	{
		selectedUnit = selUnit;
		// Yes stays disabled and the local buttons stay locked until PrepareData.
		SetPopupYesEnable(false);
		BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
	}

	/// <summary>
	/// 資材と上がる値を表示. 資材が足りない時はYesを押せない.
	/// </summary>
	private void MakePromotionInfoPanel()
	{
		// Example: ful 100 with PlayerFuel "80" disables Yes even when ammo and steel are enough.
		isEnableYesBtn = promotionRankData != null;
		if (promotionRankData == null) return;
		MakeNeedParam(needFuelStr, promotionRankData.ful, mainFunction.PlayerFuel);
		MakeNeedParam(needBulletStr, promotionRankData.amm, mainFunction.PlayerAmmo);
		MakeNeedParam(needSteelStr, promotionRankData.stl, mainFunction.PlayerSteel);
		nextLvStr.text = promotionRankData.next.ToString();
		upParamStr.text = string.Format("耐久+{0} 対歩兵+{1} 対装甲+{2} 対航空+{3} 装甲+{4}",
			promotionRankData.up_life, promotionRankData.up_sol, promotionRankData.up_amr, promotionRankData.up_fly, promotionRankData.up_def);
		cardImageBefore.sprite = PromotionResources.GetCardSprite(selectedUnit.rank);
		// The after card uses rank + 1, the key under which IsPreloadFinished stored the second
		// bundle's sprite.
		cardImageAfter.sprite = PromotionResources.GetCardSprite(selectedUnit.rank + 1);
	}

	/// <summary>
	/// 必要数を書き, 持っている数が足りなければ色を変えてYesを押せなくする.
	/// </summary>
	private void MakeNeedParam(Text text, int need, string have)
	{
		int haveNum;
		// A held amount that does not parse counts as 0, so any positive cost then blocks Yes.
		if (!int.TryParse(have, out haveNum)) haveNum = 0;
		text.text = need.ToString();
		// Only a shortfall changes the colour and the flag; a cost equal to the amount held
		// passes.
		if (haveNum < need) {
			text.color = paramNotEnableColor;
			isEnableYesBtn = false;
		}
	}

	/// <summary>
	/// Yesボタンの有効・無効.
	/// </summary>
	public void SetPopupYesEnable(bool isEnable)
	{
		btnPopupYes.IsEnable = isEnable;
		// IsUsed is kept as the inverse of IsEnable.
		btnPopupYes.IsUsed = !isEnable;
	}

	/// <summary>
	/// ポップアップボタン押下処理.
	/// </summary>
	public void PushPopupYesNo(UODef.SelectedPopUpBtn sel)
	{
		select = sel;
		currentViewPhase = ViewPhase.Finish;
	}

	/// <summary>
	/// 終了演出終了(アニメーションイベント).
	/// </summary>
	public void AnimationEnd_PromotionPopupOut()
	{
		// Called by the animation event; the next Update raises IsClose.
		currentViewPhase = ViewPhase.FinishWait;
	}
	#endregion // Method
}
