/*
 * Builds the maneuver unit selection screen from data held by the ManeuverView on the MainCamera
 * object: tabs for the player's units, the chosen unit's members, and the selected opponent's
 * members. Each Create method instantiates a prefab under this object and replaces its previous
 * instance, and DeleteDispUnit, also run on Close, destroys all three. Buttons report back by
 * writing mnvstat and selUnitID on that view, and the start button is enabled only when the shown
 * unit passes IsEnableManeuver.
 */
using UnityEngine;
using UnityEngine.UI;

using Quarotor.Common.Network;

/// <summary>
/// 演習 部隊選択画面（自部隊のタブと隊員、対戦相手の隊員を並べ、演習開始ボタンを制御する）
/// </summary>
public class OpponentUnitDisp : MNVBaseView
{
	#region 定義
	/// <summary>部隊の切り替えボタン（ManeuverUnitCell）</summary>
	public const int OPP_UNIT_BTN_SEL = 1;

	/// <summary>部隊タブの最大数</summary>
	private const int UNIT_TAB_MAX = 4;
	/// <summary>部隊の隊員枠の数</summary>
	private const int MEMBER_SLOT_MAX = 6;
	#endregion

	#region シリアライズ変数
	//部隊選択タブUIプレハブ
	public GameObject unitDispPrefab;
	//自部隊の隊員UIプレハブ
	public GameObject unitCharaGroupPrefab;
	//対戦相手の隊員UIプレハブ
	public GameObject opponentCharaGroupPrefab;
	//演習開始ボタン
	[SerializeField] private ManeuverStartBtn btnManeuverStart;
	#endregion

	#region 変数
	protected GameObject env;
	private ManeuverView refManueverView;

	private GameObject unitDispObj;
	private GameObject unitCharaGroupObj;
	private GameObject opponentCharaGroupObj;

	/// <summary>
	/// Set by PrepareDispUnit even before the tabs exist, but applied only to the tabs present at
	/// that call.
	/// </summary>
	private int selectedUnitID;
	#endregion

	#region プロパティ
	/// <summary>
	/// The view is looked up on the object named "MainCamera", as OpponentSelect does.
	/// </summary>
	private ManeuverView manueverView
	{
		get {
			// Searches again on each access while the view has not been found, and returns null
			// when MainCamera or its ManeuverView is absent.
			if (refManueverView == null) {
				env = GameObject.Find("MainCamera");
				if (env != null) {
					refManueverView = env.GetComponent<ManeuverView>();
				}
			}
			return refManueverView;
		}
	}
	#endregion

	#region 画面生成
	/// <summary>
	/// 部隊選択タブを生成し、持っている部隊数（act_num）を超えるタブを隠す
	/// </summary>
	public void CreateDispUnit()
	{
		// Removes all three generated objects, not only the tabs, so the member displays must be
		// rebuilt after this.
		DeleteDispUnit();
		unitDispObj = CreateUI(unitDispPrefab);
		for (int i = 0; i < UNIT_TAB_MAX; i++) {
			Transform tab = unitDispObj.transform.FindChild("unitTab" + (i + 1).ToString());
			// Each tab carries its zero-based index as the unit ID it selects.
			tab.GetComponent<ManeuverUnitCell>().maneuverUnitID = i;
			// With act_num 2, tabs 1 and 2 show and tabs 3 and 4 are hidden.
			tab.gameObject.SetActive(i < manueverView.mnvUnitInfoData.unit.act_num);
		}
	}

	/// <summary>
	/// 選択中の部隊のタブだけ押せなくする
	/// </summary>
	public void PrepareDispUnit(int selUnitID)
	{
		selectedUnitID = selUnitID;
		if (unitDispObj == null) {
			return;
		}
		// Bounded by both act_num and the tab count, so hidden tabs are not touched; with act_num
		// 3 and selUnitID 1, tabs 1 and 3 are enabled and tab 2 is locked.
		for (int i = 0; i < manueverView.mnvUnitInfoData.unit.act_num && i < UNIT_TAB_MAX; i++) {
			ManeuverUnitCell cell = unitDispObj.transform.FindChild("unitTab" + (i + 1).ToString()).GetComponent<ManeuverUnitCell>();
			// Both the button state and the component are switched, so the selected tab is
			// disabled as a button and its component stops updating.
			cell.IsEnable = (selectedUnitID != i);
			cell.enabled = (selectedUnitID != i);
		}
	}

	/// <summary>
	/// 自部隊の隊員を表示し、演習開始ボタンの可否を決める
	/// </summary>
	public void CreateUnitInfo()
	{
		if (unitCharaGroupObj != null) {
			Destroy(unitCharaGroupObj);
		}
		unitCharaGroupObj = CreateUI(unitCharaGroupPrefab);
		SallyUnit unit = manueverView.mnvUnitInfoData.unit;
		unitCharaGroupObj.transform.FindChild("unitName").GetComponent<Text>().text = unit.selectUnitName;
		for (int i = 0; i < MEMBER_SLOT_MAX; i++) {
			Transform banner = unitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1).ToString());
			// Member idx is 1-based: slot i shows the member whose idx is i+1.
			UnitMember member = unit.member.Find((m) => { return m.idx == i + 1; });
			banner.gameObject.SetActive(member != null);
			if (member == null) {
				continue;
			}
			banner.FindChild("img").GetComponent<Image>().sprite = MNVUnitResManager.Instance.GetBannerSprite(member);
			banner.FindChild("charaName").GetComponent<Text>().text = member.nickname;
			banner.FindChild("lvNum").GetComponent<Text>().text = "Lv." + member.lv.ToString();
			// With hp 30 and hp_max 120 the gauge fills to 0.25; a zero hp_max gives an empty
			// gauge instead of dividing by zero.
			banner.FindChild("hpGauge/gaugeVal").GetComponent<Image>().fillAmount = (member.hp_max > 0) ? (float)member.hp / (float)member.hp_max : 0f;
		}
		// The start button follows the unit shown here, so switching units re-evaluates it.
		SetManeuverStartBtnEnable(IsEnableManeuver(unit));
	}

	/// <summary>
	/// 対戦相手（一覧で選んだプレイヤー）の隊員を表示する
	/// </summary>
	public void CreateOpponentUnitInfo()
	{
		if (opponentCharaGroupObj != null) {
			Destroy(opponentCharaGroupObj);
		}
		opponentCharaGroupObj = CreateUI(opponentCharaGroupPrefab);
		OpponentInfo opponent = manueverView.SelectPlayerData;
		opponentCharaGroupObj.transform.FindChild("playerName").GetComponent<Text>().text = opponent.pl_name;
		opponentCharaGroupObj.transform.FindChild("playerLv").GetComponent<Text>().text = string.Format("Lv.{0}", opponent.lv);
		opponentCharaGroupObj.transform.FindChild("unitName").GetComponent<Text>().text = opponent.uni_name;
		for (int i = 0; i < MEMBER_SLOT_MAX; i++) {
			Transform banner = opponentCharaGroupObj.transform.FindChild("charaBanner" + (i + 1).ToString());
			// A null member list leaves every opponent slot hidden.
			OpponentUnitMember member = (opponent.member == null) ? null : opponent.member.Find((m) => { return m.idx == i + 1; });
			banner.gameObject.SetActive(member != null);
			if (member == null) {
				continue;
			}
			banner.FindChild("img").GetComponent<Image>().sprite = MNVResManager.Instance.GetBannerSprite(member);
			banner.FindChild("charaName").GetComponent<Text>().text = member.name;
			banner.FindChild("hpGauge/gaugeVal").GetComponent<Image>().fillAmount = (member.max_hp > 0) ? (float)member.hp / (float)member.max_hp : 0f;
		}
	}

	/// <summary>
	/// 生成した画面を破棄する
	/// </summary>
	public void DeleteDispUnit()
	{
		if (unitDispObj != null) Destroy(unitDispObj);
		if (unitCharaGroupObj != null) Destroy(unitCharaGroupObj);
		if (opponentCharaGroupObj != null) Destroy(opponentCharaGroupObj);
		unitDispObj = null;
		unitCharaGroupObj = null;
		opponentCharaGroupObj = null;
	}
	#endregion

	#region 演習開始ボタン
	/// <summary>
	/// 部隊の読み込み中は演習開始を押せなくする
	/// </summary>
	public void DisableManeuverStartBtn()
	{
		SetManeuverStartBtnEnable(false);
	}

	private void SetManeuverStartBtnEnable(bool isEnable)
	{
		if (btnManeuverStart == null) {
			return;
		}
		btnManeuverStart.IsEnable = isEnable;
		btnManeuverStart.enabled = isEnable;
	}

	/// <summary>
	/// 演習に出せる部隊か：隊員がいて、派遣中（state 2）でなく、リーダー（idx 1）が大破（3）でなく、
	/// 修理中（6）の隊員がいないこと
	/// </summary>
	private bool IsEnableManeuver(SallyUnit unit)
	{
		// Any one of these refuses the unit: no unit, no members, or unit state 2.
		if (unit == null || unit.member == null || unit.member.Count == 0 || unit.state == 2) {
			return false;
		}
		UnitMember leader = unit.member.Find((m) => { return m.idx == 1; });
		// A unit with no member at idx 1 counts as having no leader and is refused.
		if (leader == null || leader.state == 3) {
			return false;
		}
		// A single member in state 6 refuses the whole unit.
		return !unit.member.Exists((m) => { return m.state == 6; });
	}
	#endregion

	#region ボタン押下
	/// <summary>
	/// 部隊選択画面のボタン押下：selBtn 1 は部隊の切り替え（selUnitID を選ぶ）、2 は演習開始
	/// </summary>
	public void ActionSelBtn(int selBtn, int selUnitID)
	{
		// Every press sets the view's state; the unit ID is written only for a unit switch, so a
		// start press keeps the last selection.
		manueverView.mnvstat = selBtn;
		if (selBtn == OPP_UNIT_BTN_SEL) {
			manueverView.selUnitID = selUnitID;
		}
	}
	#endregion

	#region MNVBaseView
	public override void Open()
	{
		base.Open();
	}

	public override void Close()
	{
		base.Close();
		// Base close runs first, then the generated objects are destroyed so reopening rebuilds
		// them.
		DeleteDispUnit();
	}
	#endregion

	private GameObject CreateUI(GameObject prefab)
	{
		GameObject obj = Instantiate(prefab);
		// Parented to this view with scale one and position zero so each prefab lays out relative
		// to the view.
		obj.transform.SetParent(transform);
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
		obj.SetActive(true);
		return obj;
	}
}
