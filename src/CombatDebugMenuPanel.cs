/*
 * Combat debug popup. Show opens it, applies the default radio selections on first use and hides
 * the raid-only buttons outside raid mode. Update then polls the controls every frame. The two
 * radio groups write their selection into fields that other code reads through the public getters.
 * Each action button starts Hide and records an Action. When the hide animation ends,
 * FinishHideAnimation deactivates the panel and hands the recorded Action, as an int, to the
 * callback stored by Show.
 */
using UnityEngine;

using Quarotor.Foundation;
using Quarotor.Common.GUI;

public class CombatDebugMenuPanel : BasePopup {
	/// <summary>
	/// These integer values are what the Show callback receives, so any code that switches on that
	/// int depends on them; note that Close is 5 and ResetRaidTurn is 4.
	/// </summary>
	public enum Action{
		None 			= -1,
		ForceWin 		= 0,
		Weaker			= 1,
		CaptureRate  	= 2,
		ReDeploy  		= 3,
		Close			= 5,
		ResetRaidTurn	= 4,
		DefeatRaidBoss	= 6,
		PowerUp			= 7,
	}

	/// <summary>
	/// Update casts a radio button's TagNo straight to this enum, so the tags must be 0 for None, 1
	/// for Player and 2 for Enemy; CaptureRateIncrease uses the same scheme.
	/// </summary>
	public enum WeakeningOpt {
		None,
		Player,
		Enemy
	}

	public enum CaptureRateIncrease {
		None,
		Player,
		Enmey
	}

	/// <summary>
	/// Stays None until a button is clicked; when several are clicked in one frame the last one
	/// handled wins, so Close overrides the others.
	/// </summary>
	Action act = Action.None;

	CaptureRateIncrease debugCaptureRate;
		public CaptureRateIncrease DebugCaptureRate {
			get {
				return debugCaptureRate;
			}
		}

	WeakeningOpt debugWeakening;
		public WeakeningOpt DebugWeakening {
			get {
				return debugWeakening;
			}
		}

	/// <summary>
	/// Set by the ForceWin button; nothing in this class clears it, so it stays true for the rest
	/// of this component's life.
	/// </summary>
	bool forceWinCombat;
		public bool ForceWinCombat {
			get {
				return forceWinCombat;
			}
		}

	bool resetBossAttack;
		public bool ResetBossAttack {
			get {
				return resetBossAttack;
			}
		}
		

	Transform uiRoot;
	/// <summary>
	/// Root of every control lookup below; each getter finds its child by name once and caches it,
	/// so a renamed child throws on first access.
	/// </summary>
	Transform UiRoot {
		get {
			if(uiRoot == null) {
				uiRoot	=	transform.FindChild("imgPanelBack").FindChild("imgPanelFront");
			}
			return uiRoot;
		}
	}

	CombatDebugRadioButton weakeningOpts;
	CombatDebugRadioButton WeakeningOpts {
		get {
			if(weakeningOpts == null) {
				weakeningOpts	=	UiRoot.FindChild("EditWeakening").GetComponent<CombatDebugRadioButton>();
			}
			return weakeningOpts;
		}
	}

	CombatDebugRadioButton captureRateOpts;
	CombatDebugRadioButton CaptureRateOpts {
		get {
			if(captureRateOpts == null) {
				captureRateOpts	=	UiRoot.FindChild("EditCaptureRate").GetComponent<CombatDebugRadioButton>();
			}
			return captureRateOpts;
		}
	}

	UGUIMenuButton btnForceWin;
	UGUIMenuButton ButtonForceWin {
		get {
			if(btnForceWin == null) {
				btnForceWin	=	UiRoot.FindChild("btnForceWin").GetComponent<UGUIMenuButton>();
			}
			return btnForceWin;
		}
	}

	UGUIMenuButton btnReDeployEnemy;
	UGUIMenuButton ButtonReDeployEnemy {
		get {
			if(btnReDeployEnemy == null) {
				btnReDeployEnemy	=	UiRoot.FindChild("btnReDeployEnemy").GetComponent<UGUIMenuButton>();
			}
			return btnReDeployEnemy;
		}
	}

	UGUIMenuButton btnRaid;
	UGUIMenuButton ButtonRaid {
		get {
			if(btnRaid == null) {
				btnRaid	=	UiRoot.FindChild("btnRaid").GetComponent<UGUIMenuButton>();
			}
			return btnRaid;
		}
	}

	UGUIMenuButton btnDefeatRaidBoss;
	UGUIMenuButton ButtonDefeatRaidBoss {
		get {
			if(btnDefeatRaidBoss == null) {
				btnDefeatRaidBoss	=	UiRoot.FindChild("btnDefeatRaidBoss").GetComponent<UGUIMenuButton>();
			}
			return btnDefeatRaidBoss;
		}
	}

	UGUIMenuButton btnPowerUp;
	UGUIMenuButton ButtonPowerUp {
		get {
			if(btnPowerUp == null) {
				btnPowerUp	=	UiRoot.FindChild("btnPowerUp").GetComponent<UGUIMenuButton>();
			}
			return btnPowerUp;
		}
	}

	UGUIMenuButton btnClose;
	UGUIMenuButton ButtonClose {
		get {
			if(btnClose == null) {
				btnClose	=	UiRoot.FindChild("btnClose").GetComponent<UGUIMenuButton>();
			}
			return btnClose;
		}
	}


	/// <summary>
	/// 初期選択を設定済みか
	/// </summary>
	bool isPrepared;

	/// <summary>
	/// メニュー表示　入口
	/// </summary>
	public override void Show(BasePopup.PopupActCallBack callBack) {
		isLockScreen = true;

		this.gameObject.SetActive(true);
		GetComponentInsts();

		SetButtonDisp();

		PopUpActCallBack	=	callBack;
	}
		

	protected override void GetComponentInsts() {
		base.GetComponentInsts();

		if(!isPrepared) {

			// Selecting index 0 matches the None value both debug fields already hold, so the UI
			// and the fields agree before any click.
			CaptureRateOpts.SetActiceButton((int)CaptureRateIncrease.None);
			WeakeningOpts.SetActiceButton((int)WeakeningOpt.None);

			isPrepared	=	true;
		}
	}

	protected void SetButtonDisp() {
		// Raid buttons are only ever hidden here, never shown again; Update also skips polling
		// them outside raid mode.
		if(appData.combatGameData.combatType != CombatDef.CombatMode.raid) {
			ButtonRaid.gameObject.SetActive(false);
			ButtonDefeatRaidBoss.gameObject.SetActive(false);
			ButtonPowerUp.gameObject.SetActive(false);
		}
	}

	void Update() {
		if(WeakeningOpts.ActionClick()) {
			debugWeakening	=	(WeakeningOpt)weakeningOpts.CurrentButton.TagNo;
		}

		if(CaptureRateOpts.ActionClick()) {
			debugCaptureRate	=	(CaptureRateIncrease)captureRateOpts.CurrentButton.TagNo;
		}

		if(ButtonReDeployEnemy.ClickAction()) {

			Hide();
			act	=	Action.ReDeploy;
		}

		if(ButtonForceWin.ClickAction()) {
			Hide();
			forceWinCombat	=	true;
			act 			=	Action.ForceWin;
		}

		if(appData.combatGameData.combatType == CombatDef.CombatMode.raid) {

			if(ButtonRaid.ClickAction()) {
				Hide();
				act = Action.ResetRaidTurn;
			}

			if(ButtonDefeatRaidBoss.ClickAction()) {
				Hide();
				act = Action.DefeatRaidBoss;
			}

			if(ButtonPowerUp.ClickAction()) {
				Hide();
				act = Action.PowerUp;
			}
		}

		if(ButtonClose.ClickAction()) {
			act	= Action.Close;
			Hide();
		}
	}


	public override void FinishHideAnimation() {
		base.FinishHideAnimation();
		// Without a callback from Show the panel is neither deactivated nor reported; otherwise
		// ForceWin, for example, arrives as 0.
		if(PopUpActCallBack != null) {

			this.gameObject.SetActive(false);
			PopUpActCallBack((int)act);
		}
	}

}
