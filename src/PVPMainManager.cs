/*
 * Shows the PVP home data that PVPView holds in resPVPBase and turns each button press into a
 * change on PVPView. The battle button sets pvpstate, the popup buttons pass a mode to
 * DoPopupShow, and back calls DoBackView. Start wires the buttons and fills the labels once, and
 * UpdateData can be called again when the data changes. A press locks every button but back until
 * BtnUnlock releases them. WaitForLoadEnemyUnit is a coroutine that shows the rival from
 * resPVPBtlConf, loads its members' banner bundles and then sets pvpstep to 17.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;

/// <summary>
/// PVP メイン画面（PVPView が PVPMainRoot として生成する）。
/// ホーム情報（クラス、ポイント、メダル、兵団）を表示し、各ボタンで PVPView のモードを切り替える
/// </summary>
public class PVPMainManager : BaseView
{
	#region シリアライズ変数
	[Header("Player Info")]
	[SerializeField] private Text lblClassName;
	[SerializeField] private Text lblPoint;
	[SerializeField] private Text lblRanking;
	[SerializeField] private Text lblWinLose;
	[SerializeField] private Text lblCoinNum;
	[SerializeField] private Text lblBCNum;
	[SerializeField] private GameObject objCoin3D;

	[Header("Unit Info")]
	[SerializeField] private Text lblUnitName;
	[SerializeField] private Text lblUnitCheck;

	[Header("Rival Info")]
	[SerializeField] private Text lblRivalName;
	[SerializeField] private Text lblRivalLv;
	[SerializeField] private Text lblRivalUnitName;

	[Header("Buttons")]
	[SerializeField] private UGUIMenuButton btnBattle;
	[SerializeField] private UGUIMenuButton btnRanking;
	[SerializeField] private UGUIMenuButton btnRule;
	[SerializeField] private UGUIMenuButton btnItemEx;
	[SerializeField] private UGUIMenuButton btnBCRecovery;
	[SerializeField] private UGUIMenuButton btnStory;
	[SerializeField] private UGUIMenuButton btnRepair;
	[SerializeField] private UGUIMenuButton btnBack;
	#endregion

	#region 変数
	private PVPView refPVPView;
	/// <summary>
	/// The unit-check label while it shows an NG reason, null otherwise, so DestroyNGUnitPanel
	/// hides it only when it was shown.
	/// </summary>
	private GameObject ngUnitPanel;
	#endregion

	#region プロパティ
	/// <summary>
	/// Found on the object tagged MainCamera on first use and cached; the search runs again only
	/// while the cache is null, for example after that PVPView is destroyed.
	/// </summary>
	private PVPView pvpView {
		get {
			if (refPVPView == null) {
				refPVPView = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PVPView>();
			}
			return refPVPView;
		}
	}

	/// <summary>
	/// 所持チャレンジメダル数の表示
	/// </summary>
	public Text CoingNumTxt {
		get { return lblCoinNum; }
	}
	#endregion

	#region UnityMessage
	private void Start()
	{
		btnBattle.onClick = OnClickBattle;
		// Each popup button passes its own mode number to OnClickPopup.
		btnRanking.onClick = (sender) => { OnClickPopup(2); };
		btnRule.onClick = (sender) => { OnClickPopup(3); };
		btnItemEx.onClick = (sender) => { OnClickPopup(4); };
		btnBCRecovery.onClick = (sender) => { OnClickPopup(5); };
		btnStory.onClick = (sender) => { OnClickPopup(7); };
		btnRepair.onClick = (sender) => { OnClickPopup(8); };
		// Back calls Prepare on its own button, as BtnUnlock does for every menu button, before
		// PVPView goes back.
		btnBack.onClick = (sender) => { btnBack.Prepare(); pvpView.DoBackView(); };
		// Fills the labels from whatever PVPView already holds; if nothing is loaded yet,
		// UpdateData returns and a later call must fill them.
		UpdateData();
	}
	#endregion

	#region 表示
	/// <summary>
	/// PVPView が読み込んだホーム情報を表示する
	/// </summary>
	public void UpdateData()
	{
		ResPVPBase res = pvpView.resPVPBase;
		// With no data or no info block nothing changes, not even the battle button's state.
		if (res == null || res.info == null) {
			return;
		}
		lblClassName.text = res.info.name;
		// Example: point 12345 shows as 12,345pt.
		lblPoint.text = string.Format("{0:#,0}pt", res.info.point);
		lblRanking.text = string.Format("{0}位", res.info.ranking);
		// Losses are derived as total minus win; total 10 with win 6 shows 6勝4敗.
		lblWinLose.text = string.Format("{0}勝{1}敗", res.info.win, res.info.total - res.info.win);
		lblCoinNum.text = string.Format("×{0:#,0}", res.info.medal);
		if (res.life != null) {
			lblBCNum.text = string.Format("{0}/{1}", res.life.now, res.life.max);
		}
		// Battle starts enabled only when is_open is non-zero, and the checks below can only turn
		// it off within this call.
		bool isBattle = res.info.is_open != 0;
		if (res.unit != null) {
			lblUnitName.text = res.unit.name;
			// Clears any earlier NG reason before the new unit is checked, so a unit that now
			// passes does not keep the old message.
			DestroyNGUnitPanel();
			// A unit the server checked as unfit (ng_num above 0) shows its reason and cannot fight.
			if (res.unit.check != null && res.unit.check.ng_num > 0) {
				ngUnitPanel = lblUnitCheck.gameObject;
				lblUnitCheck.text = res.unit.check.msg;
				ngUnitPanel.SetActive(true);
				isBattle = false;
			}
		}
		// The stamina (life) must be left for a battle.
		if (res.life != null && res.life.now <= 0) {
			isBattle = false;
		}
		// Example: is_open 1, ng_num 0 and life.now 3 enable battle, while life.now 0 disables it.
		btnBattle.IsEnable = isBattle;
	}

	/// <summary>
	/// 出撃できない兵団の説明を消す
	/// </summary>
	public void DestroyNGUnitPanel()
	{
		if (ngUnitPanel != null) {
			ngUnitPanel.SetActive(false);
			ngUnitPanel = null;
		}
	}

	/// <summary>
	/// 3D のメダル表示（モーダルの手前に出ないよう隠す）
	/// </summary>
	public void ShowCoin3D(bool isShow)
	{
		objCoin3D.SetActive(isShow);
	}

	/// <summary>
	/// ポップアップを閉じたあと、ボタンを押せる状態に戻す
	/// </summary>
	public void BtnUnlock()
	{
		// The true argument includes inactive children, so buttons hidden at the moment are
		// unlocked too.
		foreach (ClickableObj obj in GetComponentsInChildren<ClickableObj>(true)) {
			obj.SetLock(false);
			UGUIMenuButton btn = obj as UGUIMenuButton;
			if (btn != null) {
				btn.Prepare();
			}
		}
	}
	#endregion

	#region 対戦相手
	/// <summary>
	/// 戦闘開始の応答にある対戦相手を表示し、その隊員画像を読み込んでから PVPView を遷移へ進める（pvpstep 17）
	/// </summary>
	public IEnumerator WaitForLoadEnemyUnit()
	{
		// Expects resPVPBtlConf, its rival, rival.unit and the member list to be set; none of them
		// is null-checked here.
		PVPRivalInfo rival = pvpView.resPVPBtlConf.rival;
		lblRivalName.text = rival.name;
		lblRivalLv.text = string.Format("Lv.{0}", rival.lv);
		lblRivalUnitName.text = rival.unit.name;

		// Paths are de-duplicated, so members that share an image request one bundle.
		List<string> bundles = new List<string>();
		foreach (UnitMember member in rival.unit.member) {
			string path = UnitDef.Get158BannerIconPath(UnitDef.UnitState.None, member.img);
			if (!bundles.Contains(path)) {
				bundles.Add(path);
			}
		}
		loadPanel.ShowUp(0.0f);
		bundleManager.LoadAssetBundles(bundles.ToArray(), true);
		ABDef.LoadState state;
		// Waits at least one frame, then polls each frame until the state is no longer Connecting;
		// any other state ends the wait.
		do {
			yield return null;
			state = bundleManager.UpdateLoadState();
		} while (state == ABDef.LoadState.Connecting);
		bundleManager.ReleaseLoaderList();
		loadPanel.Hide(0.0f);
		// PVPView's flow goes on from here, and only after the load wait has ended.
		pvpView.pvpstep = 17;
	}
	#endregion

	#region ボタン押下
	private void OnClickBattle(ClickableObj sender)
	{
		LockAllBtns();
		// PVPView step 13 waits for pvpstate 1 and then sends the battle start.
		pvpView.pvpstate = 1;
	}

	private void OnClickPopup(int mode)
	{
		LockAllBtns();
		pvpView.DoPopupShow(mode);
	}

	/// <summary>
	/// Every button but back, which stays usable: DoBackView closes whatever panel is open.
	/// </summary>
	private void LockAllBtns()
	{
		foreach (ClickableObj obj in GetComponentsInChildren<ClickableObj>(true)) {
			obj.SetLock(obj != btnBack);
		}
	}
	#endregion
}
