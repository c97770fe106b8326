/*
 * Drives the weapon-girl production screen. Prepare must run first: it binds each line's buttons
 * to their line position, starts the three material sliders and shows the limited tabs, then opens
 * a mode through ActionModeSelBtn, which picks normal or one limited production and fills the
 * panel and the recommended character. Lines, materials and points come from ivView's
 * wgMakeLineInfoData and investBaseInfoData. RefreshLines snapshots that data with the current
 * time, and Update counts the remaining seconds down from it every frame. Button handlers check
 * amounts locally, hand requests to ivView, and most end by unlocking clicks.
 */
using System.Collections.Generic;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 武器娘製造画面 (WeaponGirlMakeDisp). 製造ラインの状態表示、資材スライダー、
/// 通常・限定モードの切り替えと、各ボタンからの製造・受け取り・高速製造・リスト表示.
/// </summary>
public class WeaponGirlMake : MonoBehaviour
{
	#region const
	private const int MATERIAL_NUM = 3;						// 燃料・弾薬・鋼材
	/// <summary>
	/// Slider index i is also passed to OwnMaterial as the material type, so this order must match
	/// the INVEST_TYPE_* values.
	/// </summary>
	private static readonly string[] MaterialNames = { "fuel", "ammunition", "steel" };
	/// <summary>
	/// Indexed directly by a line's stat, so every stat the data can carry must be below six; the
	/// last two entries read the same as the third.
	/// </summary>
	private static readonly string[] LineStatStr = { "閉鎖中", "待機中", "製造中", "完成", "製造中", "製造中" };
	#endregion

	#region member
	private InvestigationView ivView;
	private WGmakePanel wgMakePanel;
	private Slider[] sliders = new Slider[MATERIAL_NUM];
	/// <summary>
	/// Last accepted amount per material, already rounded and capped at what is owned; StartMake
	/// sends these, not the slider values.
	/// </summary>
	private int[] investVal = new int[MATERIAL_NUM];
	private int spCharaIdx;						// 限定製造のおすすめ武器娘 (表示中)
	private WGMakeLineInfo shownInfo;			// 表示中の製造ライン情報
	private float responseTime;					// その表示時刻 (残り時間はここからの経過で減らす)

	/// <summary>
	/// 製造モード (IVResDefine.WG_MAKE_MODE_*).
	/// </summary>
	public int wgMakeMode { get; private set; }

	/// <summary>
	/// 表示中の限定製造 (通常モードでは null).
	/// </summary>
	public MakeArmsGacha SelectedGacha { get; private set; }

	/// <summary>
	/// 表示中の限定製造が10連のときその設定、そうでなければ null.
	/// </summary>
	public MakeArmsGacha Selected10Shot {
		// Also null in normal mode, because SelectedGacha is null there.
		get { return SelectedGacha != null && SelectedGacha.type == (int)IVResDefine.GachaType.Limited10Shot ? SelectedGacha : null; }
	}
	#endregion

	#region 準備
	/// <summary>
	/// 画面を組み立てて mode で表示する.
	/// </summary>
	public void Prepare(InvestigationView view, int mode)
	{
		ivView = view;
		UAEventSender.SendViewCallEvent(IVResDefine.KPI_IV_WG_MAKE);
		wgMakePanel = transform.FindChild("wgMakePanel").GetComponent<WGmakePanel>();
		wgMakePanel.IVView = view;

		// Binds each line's four buttons to the line's position i; LineParam later turns that
		// position into the server's idx.
		for (int i = 0; i < IVResDefine.WG_MAKE_LINE_MAX; ++i) {
			Transform line = transform.FindChild("line" + (i + 1));
			line.FindChild("btnStart").GetComponent<WGMakeStartBtn>().lineNum = i;
			line.FindChild("btnFast").GetComponent<WGMakeFastBtn>().lineNum = i;
			line.FindChild("btnComp").GetComponent<WGMakeCompBtn>().lineNum = i;
			line.FindChild("btnAdd").GetComponent<WGMakeAddLineBtn>().lineNum = i;
		}
		for (int i = 0; i < MATERIAL_NUM; ++i) {
			sliders[i] = transform.FindChild("material/" + MaterialNames[i]).GetComponent<Slider>();
			// Each slider starts at the minimum amount, and InputInvestVal then lowers it to what
			// is owned when less is held.
			sliders[i].value = IVResDefine.WG_INVEST_VAL_MIN;
			InputInvestVal(i);
		}
		Limited limited = ivView.wgMakeLineInfoData.limited;
		// With no limited data tabNum is 0, so the check below stops at i < tabNum before it reads
		// limited.flg.
		int tabNum = limited == null || limited.gacha == null ? 0 : limited.gacha.Length;
		for (int i = 0; i < 3; ++i) {
			GameObject tab = transform.FindChild("btnModeSpecial" + i).gameObject;
			tab.GetComponent<WGModeSpecialBtn>().SetTabIndex(i);
			tab.SetActive(i < tabNum && limited.flg == IVResDefine.WG_MAKE_LIMITED_OPEN);
		}

		// A requested limited mode is kept only when its offset from SPECIAL_SEL1 names an
		// existing gacha; with two gachas, offset 2 is not below 2, so normal mode opens.
		ActionModeSelBtn(IVResDefine.IsWgMakeModeLimited(mode) && mode - IVResDefine.WG_MAKE_MODE_SPECIAL_SEL1 < tabNum ? mode : IVResDefine.WG_MAKE_MODE_NORMAL);
	}
	#endregion

	#region ボタン
	/// <summary>
	/// 通常 / 限定製造の切り替え (WeaponGirlMakeMode の値).
	/// </summary>
	public void ActionModeSelBtn(int mode)
	{
		wgMakeMode = mode;
		// Cleared first, so normal mode keeps no gacha and the recommended index restarts at the
		// new gacha's first entry.
		SelectedGacha = null;
		spCharaIdx = 0;
		bool isLimited = IVResDefine.IsWgMakeModeLimited(mode);
		if (isLimited) {
			// Indexed by the mode's offset from SPECIAL_SEL1; callers must pass a limited mode
			// whose gacha exists.
			SelectedGacha = ivView.wgMakeLineInfoData.limited.gacha[mode - IVResDefine.WG_MAKE_MODE_SPECIAL_SEL1];
		}
		wgMakePanel.SetData(ivView.wgMakeLineInfoData);
		wgMakePanel.ChangeDisp(isLimited);
		transform.FindChild("lblMode").GetComponent<Text>().text = isLimited ? SelectedGacha.name : IVResDefine.IV_SCENE_NAME_WG_MAKE;
		transform.FindChild("spChara").gameObject.SetActive(isLimited);
		// 10連製造パネル (10連以外ならラインを表示してCheckLineAnimationが呼ばれる)
		wgMakePanel.Set10ShotPanel(isLimited ? (IVResDefine.GachaType)SelectedGacha.type : IVResDefine.GachaType.Normal,
			isLimited ? mode - IVResDefine.WG_MAKE_MODE_SPECIAL_SEL1 : 0);
		// Runs after SelectedGacha and spCharaIdx are set, since it reads both.
		SetSPChara();
		InvestigationView.UnlockAllClickable();
	}

	/// <summary>
	/// 製造ラインのボタン: Start / COMP_SELECTED / FAST / ADD / LIST.
	/// </summary>
	public void ActionSelBtn(int selBtn, int lineNum)
	{
		// Every case, including the refused fast production, reaches the unlock at the end.
		switch (selBtn) {
		case (int)WeaponGirlMakeMode.Start:
			StartMake(lineNum);
			break;
		case CircleMemberDef.WEAPON_GIRL_LINEUP.COMP_SELECTED:
			// Only this request has a callback: OnGetChara announces the character received.
			ivView.RequestWGMake<WGMakeChara10ShotResult>(WWWDef.APIType.InvWeaponGirlGet, LineParam(lineNum), OnGetChara);
			break;
		case CircleMemberDef.WEAPON_GIRL_LINEUP.FAST:
			// Refused locally when no rapid-production item is held, without asking the server.
			if (ivView.investBaseInfoData.item.rapidmake <= 0) {
				ivView.ShowMessage(IVResDefine.IV_SCENE_NAME_WG_MAKE, "高速製造材が足りません");
				break;
			}
			UAEventSender.SendViewCallEvent(IVResDefine.KPI_IV_POPUP_WG_MAKE_FAST);
			soundManager.PlaySE(Resources.Load<AudioClip>(IVResDefine.IvSeAssetNames[IVResDefine.IV_SE_USE_FAST_ITEM]));
			ivView.RequestWGMake<WGMakeLineInfo>(WWWDef.APIType.InvWeaponGirlRapidMake, LineParam(lineNum), null);
			break;
		case CircleMemberDef.WEAPON_GIRL_LINEUP.ADD:
			UAEventSender.SendViewCallEvent(IVResDefine.KPI_IV_POPUP_WG_MAKE_ADD_LINE);
			ivView.OpenAddMaterialPopup();
			break;
		case CircleMemberDef.WEAPON_GIRL_LINEUP.LIST:
			UAEventSender.SendViewCallEvent(IVResDefine.KPI_IV_POPUP_WG_MAKE_LIST);
			// A limited production lists its own lineup by gacha id; normal mode asks for the
			// general list with no parameters.
			if (SelectedGacha != null) {
				ivView.Run(ivView.ShowWGMakeList(WWWDef.APIType.InvWeaponGirlLimitedList, new Dictionary<string, object> { { "id", SelectedGacha.id } }));
			} else {
				ivView.Run(ivView.ShowWGMakeList(WWWDef.APIType.InvWeaponGirlList, null));
			}
			break;
		}
		InvestigationView.UnlockAllClickable();
	}

	/// <summary>
	/// 資材まわりのボタン (CircleMemberDef.WEAPON_GIRL_INVEST).
	/// </summary>
	public void AddMaterial(int kind)
	{
		switch (kind) {
		case CircleMemberDef.WEAPON_GIRL_INVEST.ADD_MATERIAL:
			ivView.OpenAddMaterialPopup();
			break;
		case CircleMemberDef.WEAPON_GIRL_INVEST.CHARA_DETAIL:
			// Null when no limited production is shown or it has no recommendations, so the detail
			// popup opens only for a shown character.
			WGMakeChara chara = SPChara;
			if (chara != null) {
				ivView.OpenCharaDetailPopup(chara.cid);
			}
			break;
		}
		InvestigationView.UnlockAllClickable();
	}

	/// <summary>
	/// スライダーの値を投入資材にする. 所持数を超える分は受け付けず所持数に戻す.
	/// </summary>
	public void InputInvestVal(int type)
	{
		int own = OwnMaterial(type);
		// Rounds the slider to the nearest whole amount: 30.6 plus 0.5 truncates to 31, and 30.4
		// to 30.
		int val = (int)(sliders[type].value + 0.5f);
		// Only the upper bound is applied here: with 20 owned and the slider at 30, 20 is kept
		// even below WG_INVEST_VAL_MIN, and StartMake then refuses it.
		if (val > own) {
			val = own;
			// The slider is moved back so it never shows more than is owned.
			sliders[type].value = val;
		}
		investVal[type] = val;
		sliders[type].transform.FindChild("num").GetComponent<Text>().text = val.ToString();
	}

	/// <summary>
	/// おすすめ武器娘の表示を前後に切り替える.
	/// </summary>
	public void SPCharaChangeBtn(bool isPrev)
	{
		// Unlocks before the early return, so a press with no recommendations still frees the
		// buttons.
		InvestigationView.UnlockAllClickable();
		if (SelectedGacha == null || SelectedGacha.recommend == null || SelectedGacha.recommend.Length == 0) {
			return;
		}
		int num = SelectedGacha.recommend.Length;
		// Stepping back adds num - 1, so the index never goes negative: with 3 entries, prev from
		// 0 gives (0 + 2) % 3 = 2, and next from 2 gives 0.
		spCharaIdx = (spCharaIdx + (isPrev ? num - 1 : 1)) % num;
		SetSPChara();
	}

	/// <summary>
	/// 製造ラインの表示を今のデータに合わせる.
	/// </summary>
	public void CheckLineAnimation()
	{
		RefreshLines();
	}
	#endregion

	#region 表示
	private void Update()
	{
		// Nothing is drawn until RefreshLines has stored a snapshot; after that the countdown is
		// redrawn every frame.
		if (shownInfo != null) {
			UpdateLines();
		}
	}

	/// <summary>
	/// ライン・資材・ポイントの表示を更新する.
	/// </summary>
	public void RefreshLines()
	{
		WGMakeLineInfo info = ivView.wgMakeLineInfoData;
		// The snapshot and its time are stored together, so each new response restarts the
		// countdown from its own remain values.
		shownInfo = info;
		responseTime = Time.time;
		UpdateLines();
		for (int i = 0; i < MATERIAL_NUM; ++i) {
			// Re-applies the owned-amount cap, since the new data may hold fewer materials than
			// the sliders show.
			InputInvestVal(i);
			sliders[i].transform.FindChild("own").GetComponent<Text>().text = OwnMaterial(i).ToString();
		}
		transform.FindChild("item/makesp").GetComponent<Text>().text = ivView.investBaseInfoData.item.makesp.ToString();
		transform.FindChild("item/rapidmake").GetComponent<Text>().text = ivView.investBaseInfoData.item.rapidmake.ToString();
		if (wgMakePanel != null) {
			// Passes the difference from the panel's PointNum along with the new total: a panel at
			// 40 and pt 55 give PointUp(15, 55).
			wgMakePanel.PointUp(info.pt - wgMakePanel.PointNum, info.pt);
		}
	}

	/// <summary>
	/// 製造ラインの表示. 残り時間は表示時からの経過で減らし、0 になったラインは完成にする.
	/// </summary>
	private void UpdateLines()
	{
		WGMakeLineInfo info = shownInfo;
		for (int i = 0; i < IVResDefine.WG_MAKE_LINE_MAX; ++i) {
			// Lines absent from the data, or all lines when line is null, are shown as closed.
			WGMakeLineInfo.Line data = info.line != null && i < info.line.Length ? info.line[i] : null;
			int stat = data == null ? IVResDefine.WG_MAKE_STAT_CLOSED : data.stat;
			bool isRunning = stat == IVResDefine.WG_MAKE_STAT_RUNNING || stat == IVResDefine.WG_MAKE_STAT_RUNNING_FAST || stat == IVResDefine.WG_MAKE_STAT_RUNNING_LIMITED;
			// Whole seconds elapsed are subtracted: remain 600 after 125.7 s gives 600 - 125 =
			// 475, shown as 00:07:55.
			int remain = isRunning ? data.remain - (int)(Time.time - responseTime) : 0;
			// A line that reaches zero shows as complete locally, before any new server data
			// arrives.
			if (isRunning && remain <= 0) {
				stat = IVResDefine.WG_MAKE_STAT_COMPLETE;
				isRunning = false;
			}
			Transform line = transform.FindChild("line" + (i + 1));
			string state = LineStatStr[stat];
			if (isRunning) {
				state += " 残り" + System.TimeSpan.FromSeconds(remain).ToString();
			}
			line.FindChild("lblState").GetComponent<Text>().text = state;
			// Each button is shown only in its own state: start when on standby, fast while
			// running, receive when complete, add when closed.
			line.FindChild("btnStart").gameObject.SetActive(stat == IVResDefine.WG_MAKE_STAT_STANDBY);
			line.FindChild("btnFast").gameObject.SetActive(isRunning);
			line.FindChild("btnComp").gameObject.SetActive(stat == IVResDefine.WG_MAKE_STAT_COMPLETE);
			line.FindChild("btnAdd").gameObject.SetActive(stat == IVResDefine.WG_MAKE_STAT_CLOSED);
		}
	}

	private WGMakeChara SPChara {
		// spCharaIdx stays in range because a mode change resets it to 0 and SPCharaChangeBtn
		// wraps it by the count.
		get { return SelectedGacha == null || SelectedGacha.recommend == null || SelectedGacha.recommend.Length == 0 ? null : SelectedGacha.recommend[spCharaIdx]; }
	}

	private void SetSPChara()
	{
		WGMakeChara chara = SPChara;
		if (chara == null) {
			return;
		}
		// おすすめ武器娘の画像は全限定製造を通した通し番号で並んでいる
		int flatIdx = spCharaIdx;
		// Adds the recommendation counts of the gachas before the selected one: 3 in the first
		// gacha and index 1 in the second give 4.
		foreach (MakeArmsGacha gacha in ivView.wgMakeLineInfoData.limited.gacha) {
			if (gacha == SelectedGacha) {
				break;
			}
			flatIdx += gacha.recommend.Length;
		}
		transform.FindChild("spChara/name").GetComponent<Text>().text = chara.name;
		transform.FindChild("spChara/SDimg").GetComponent<Image>().sprite = WGMakeSPCharaResManager.Instance.GetCharaSDSprite(flatIdx);
	}
	#endregion

	#region 製造
	private void StartMake(int lineNum)
	{
		for (int i = 0; i < MATERIAL_NUM; ++i) {
			// Each amount must be at least the minimum and no more than is owned now; owned
			// amounts are read again because they may have changed since the slider was set.
			if (investVal[i] < IVResDefine.WG_INVEST_VAL_MIN || investVal[i] > OwnMaterial(i)) {
				ivView.ShowMessage(IVResDefine.IV_SCENE_NAME_WG_MAKE, "資材が足りません");
				return;
			}
		}
		Dictionary<string, object> param = LineParam(lineNum);
		param["fuel"] = investVal[IVResDefine.INVEST_TYPE_FUEL];
		param["amm"] = investVal[IVResDefine.INVEST_TYPE_AMMUNITION];
		param["steel"] = investVal[IVResDefine.INVEST_TYPE_STEEL];
		soundManager.PlaySE(Resources.Load<AudioClip>(IVResDefine.IvSeAssetNames[IVResDefine.IV_SE_RUN_LINE]));
		if (SelectedGacha != null) {
			// A limited production also needs need_item SP items, and its request carries the
			// gacha id on top of the line and the materials.
			if (ivView.investBaseInfoData.item.makesp < SelectedGacha.need_item) {
				ivView.ShowMessage(IVResDefine.IV_SCENE_NAME_WG_MAKE, "SP製造材が足りません");
				return;
			}
			param["id"] = SelectedGacha.id;
			ivView.RequestWGMake<WGMakeLineInfo>(WWWDef.APIType.InvWeaponGirlMakeLimited, param, null);
		} else {
			ivView.RequestWGMake<WGMakeLineInfo>(WWWDef.APIType.InvWeaponGirlMake, param, null);
		}
	}

	/// <summary>
	/// 完成した武器娘を受け取った.
	/// </summary>
	private void OnGetChara(WGMakeChara10ShotResult result)
	{
		// An empty or missing character list shows nothing.
		if (result.chara == null || result.chara.Length == 0) {
			return;
		}
		UAEventSender.SendViewCallEvent(IVResDefine.KPI_IV_GET_DELI);
		soundManager.PlayVoice(Resources.Load<AudioClip>(IVResDefine.IvOperatorVoiceAssetNames[IVResDefine.IV_OPERATOR_VOICE_WG_MAKE_COMP]));
		// Only the first character's name is shown, even when the result holds several.
		ivView.ShowMessage("武器娘獲得", result.chara[0].name + "を獲得しました！");
	}

	/// <summary>
	/// 10連製造の演出を始める.
	/// </summary>
	public void Start10ShotAnimation()
	{
		wgMakePanel.Start10ShotPanelAnimation();
	}

	private Dictionary<string, object> LineParam(int lineNum)
	{
		WGMakeLineInfo.Line[] lines = ivView.wgMakeLineInfoData.line;
		// Sends the server's idx for the line at that position; if the data has no such line, the
		// position itself is sent.
		return new Dictionary<string, object> { { "idx", lines != null && lineNum < lines.Length ? lines[lineNum].idx : lineNum } };
	}

	private int OwnMaterial(int type)
	{
		Materials mat = ivView.investBaseInfoData.mat;
		switch (type) {
		case IVResDefine.INVEST_TYPE_FUEL:			return mat.fuel;
		case IVResDefine.INVEST_TYPE_AMMUNITION:	return mat.amm;
		// Any type other than fuel or ammunition reads steel.
		default:									return mat.steel;
		}
	}

	private static Quarotor.Common.Audio.SoundManager soundManager {
		// Looks up the SoundManager singleton on each access instead of keeping it.
		get { return Quarotor.Foundation.SingletonMonoBehaviour<Quarotor.Common.Audio.SoundManager>.Instance; }
	}
	#endregion
}
