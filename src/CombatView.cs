using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Foundation;
using Quarotor.Common.Network;
using Quarotor.Common.Network.CombatResult;

/// <summary>
/// 戦闘画面. Builds both sides from the battle that the start answered (appData.sortieStartData),
/// or from the suspended battle in appData.combatGameData, runs it turn by turn, posts the result
/// by the battle's mode, keeps the answer in AppData and goes on to BattleResultView.
/// While the battle runs, combatGameData is saved after every turn with the suspend flag set, so
/// HomeView can offer to resume it or retreat from it after a restart.
/// </summary>
public class CombatView : BaseView
{
	#region 定義
	/// <summary> Place of the headquarters; the seventh entry of CombatSkillDef's position tables. </summary>
	public const int HQIdx = 7;
	/// <summary>
	/// The start data carries no attack values, so a unit's attack against every class is its level
	/// times this.
	/// </summary>
	public const int AtkPerLevel = 10;
	/// <summary> Seconds between two actions on the screen. </summary>
	const float ActionWait = 0.25f;
	#endregion

	#region member
	[SerializeField]
	private Transform transCanvas;			// ユニット表示の親
	[SerializeField]
	private Text lblTurn;					// ターン表示
	[SerializeField]
	private Text lblResult;					// 勝敗表示
	[SerializeField]
	private DamageParamData damageParam;	// ダメージ計算パラメータ

	private CombatDef.CombatMode combatMode;
	private Dictionary<CombatUnitObj, Text> unitLabels = new Dictionary<CombatUnitObj, Text>();

	/// <summary> Player side: the units by idx, then the headquarters. </summary>
	public List<CombatUnitObj> PlayerUnits { get; private set; }
	/// <summary> Enemy side: the units by idx, then the headquarters. </summary>
	public List<CombatUnitObj> EnemyUnits { get; private set; }
	/// <summary> True in the combat tutorial: no skills fire and nothing is saved. </summary>
	public bool TutorialFlag { get; private set; }
	#endregion

	private void Start()
	{
		StartCoroutine(BattleFlow());
	}

	#region 戦闘の流れ
	private IEnumerator BattleFlow()
	{
		LoadingView loadView = FindObjectOfType<LoadingView>();
		TutorialFlag = (appData.homeTutorialType == TutorialDef.HomeStartTutorial.Combat);
		CombatGameData game = appData.combatGameData;

		if (appData.savedata.isCombatSuspendFlag && game.playerUnitList.Count > 0) {
			// 中断データから再開
			combatMode = game.combatType;
			appData.sortieStartData = game.sortieStart;
		}
		else if (appData.sortieStartData != null && appData.sortieStartData.sallyUnit != null) {
			combatMode = (loadView != null) ? loadView.CallFromCombatType() : CombatDef.CombatMode.normal;
			SetGameData(appData.sortieStartData);
		}
		else {
			// 戦う相手がいない
			sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.Default, 0.1f);
			yield break;
		}
		appData.combatMode = combatMode;

		PlayerUnits = CreateUnits(game.playerUnitList, game.playerHQData, CombatUnitObj.Position.Player);
		EnemyUnits = CreateUnits(game.enemyUnitList, game.enemyHQData, CombatUnitObj.Position.Enemy);
		lblResult.text = string.Empty;
		DispTurn();
		SaveSuspend(true);

		if (loadView != null) {
			loadView.ToLoadEnd();
			while (!loadView.LoadStepFinished) {
				yield return null;
			}
			Destroy(loadView.gameObject);
		}
		soundManager.PlayBGM(GenAudioRes.BGMClips.Battle);

		// バフ・デバフスキルの演出
		CombatUnitObj[] players = PlayerUnits.ToArray();
		CombatUnitObj[] enemies = EnemyUnits.ToArray();
		foreach (CombatUnitObj unit in PlayerUnits.Concat(EnemyUnits)) {
			CombatSkillDef.PlayBuffTargetsEffect(unit, players, enemies, this);
		}

		yield return new WaitForSeconds(ActionWait);
		while (!IsDefeated(PlayerUnits) && !IsDefeated(EnemyUnits)) {
			game.turnCount++;
			DispTurn();
			yield return StartCoroutine(DoTurn());
			SaveSuspend(true);
		}

		bool isWin = IsDefeated(EnemyUnits);
		lblResult.text = isWin ? "勝利" : "敗北";
		yield return StartCoroutine(PostResult(isWin, CombatDef.CombatCloseReason.UnitsDestruction));
	}

	/// <summary>
	/// One turn: the turn skills, then the units of both sides act by idx, player first.
	/// </summary>
	private IEnumerator DoTurn()
	{
		foreach (CombatUnitObj unit in PlayerUnits.Concat(EnemyUnits)) {
			if (CombatSkillDef.IsTurnSkillJudgeAndEnchant(unit, this)) {
				CombatSkillDef.PlayUnitSkillNameAnim(unit, this);
				CombatUnitObj[] targets = CombatSkillDef.GetTurnSkillBuffTarget(unit, this);
				if (targets != null) {
					foreach (CombatUnitObj target in targets) {
						CombatSkillDef.CreateUnitBuffAnim(unit, target, this);
					}
				}
			}
		}

		List<CombatUnitObj> players = CombatSkillDef.GetOrderedControlUnits(PlayerUnits);
		List<CombatUnitObj> enemies = CombatSkillDef.GetOrderedControlUnits(EnemyUnits);
		for (int i = 0; i < System.Math.Max(players.Count, enemies.Count); i++) {
			foreach (CombatUnitObj attacker in new CombatUnitObj[] { i < players.Count ? players[i] : null, i < enemies.Count ? enemies[i] : null }) {
				if (attacker == null || !IsAlive(attacker)) {
					continue;
				}
				List<CombatUnitObj> targets = LivingUnits(attacker.position == CombatUnitObj.Position.Player ? EnemyUnits : PlayerUnits);
				if (targets.Count == 0) {
					yield break;
				}
				Attack(attacker, targets[Random.Range(0, targets.Count)]);
				yield return new WaitForSeconds(ActionWait);
			}
		}
	}

	/// <summary>
	/// An attack on one unit. A skill that fires on it (CombatSkillDef.IsAttackSkillJudge) weighs
	/// it by SPSkillFactor; the target's Mikiri makes it miss.
	/// </summary>
	private void Attack(CombatUnitObj attacker, CombatUnitObj target)
	{
		bool isSkill = CombatSkillDef.IsAttackSkillJudge(this, attacker, target);
		bool isEvade = isSkill && target.Data.IsSkillJudge;
		CombatSkillDef.SPSkillFactor factor = new CombatSkillDef.SPSkillFactor(isSkill && attacker.Data.IsSkillJudge ? attacker : null, target);
		if (isSkill) {
			CombatSkillDef.PlayUnitSkillNameAnim(isEvade ? target : attacker, this);
		}
		attacker.Data.IsSkillJudge = false;
		target.Data.IsSkillJudge = false;

		int damage = isEvade ? 0 : CalcDamage(damageParam, attacker, target, factor, Random.Range(damageParam.PowRandomDef, 1f));
		target.Data.currentHp = System.Math.Max(0, target.Data.currentHp - damage);
		target.Data.totalDamage += damage;
		target.Data.state = UnitDef.GetSafeCurrentStateWithOnlyHP(target.Data.currentHp, target.Data.maxHp);
		DispUnit(target);
	}

	/// <summary>
	/// Damage of one attack, at least 1: the attack against the target's class, weighed by the
	/// factor, to the power PowBaseAttak (times CriticalPow when the factor raises the hit, as a
	/// fired Shuuchuu does), less the target's defence: its maximum HP to the power PowDefaultDef,
	/// times randomRate (PowRandomDef to 1), divided by RatioRandomDef.
	/// </summary>
	public static int CalcDamage(DamageParamData param, CombatUnitObj attacker, CombatUnitObj target, CombatSkillDef.SPSkillFactor factor, float randomRate)
	{
		float atk = AttackTo(attacker.Data, target.Data.unitClass) * factor.attackerAtkWeight;
		float power = (float)System.Math.Pow(atk, param.PowBaseAttak);
		if (factor.attackerHitWeight > 1f) {
			power *= param.CriticalPow;
		}
		float def = (float)System.Math.Pow(target.Data.maxHp, param.PowDefaultDef) * randomRate / param.RatioRandomDef;
		return System.Math.Max(1, (int)(power - def));
	}

	/// <summary>
	/// The attacker's attack against a class: infantry (also mechanized ground), armor, or
	/// aviation (also mechanized flying).
	/// </summary>
	static int AttackTo(CombatUnitData data, UnitDef.UnitClass targetClass)
	{
		switch (targetClass) {
			case UnitDef.UnitClass.Armar:
				return data.atk_Armor;
			case UnitDef.UnitClass.Aviation:
			case UnitDef.UnitClass.MechanizedInfantryFlying:
				return data.atk_Aviation;
			default:
				return data.atk_Infantry;
		}
	}

	static bool IsAlive(CombatUnitObj unit)
	{
		return unit.Data.currentHp > 0 && unit.Data.state != UnitDef.UnitState.Crushed
			&& unit.Data.state != UnitDef.UnitState.Captured && unit.Data.state != UnitDef.UnitState.Evacuated;
	}

	/// <summary> Living units of a side that can be attacked (the headquarters is not). </summary>
	static List<CombatUnitObj> LivingUnits(List<CombatUnitObj> units)
	{
		return units.Where(u => u.Data.unitType == UnitDef.UnitType.Controllable && IsAlive(u)).ToList();
	}

	/// <summary> A side with no unit left loses. </summary>
	static bool IsDefeated(List<CombatUnitObj> units)
	{
		return LivingUnits(units).Count == 0;
	}
	#endregion

	#region 戦闘データ
	/// <summary>
	/// Fills combatGameData from the start data: the battle's token and sortie, both unit lists and
	/// headquarters, and the items taken into it.
	/// </summary>
	private void SetGameData(SortieStart start)
	{
		CombatGameData game = appData.combatGameData;
		game.Clear();
		game.combatType = combatMode;
		game.token = start.token;
		game.token_rbid = start.token_rbid;
		game.token_rbdid = start.token_rbdid;
		game.sortieid = start.sortieid;
		game.scout_type = start.scout_type;
		game.playerUnitName = start.sallyUnit.selectUnitName;
		game.playerHQData = HQData(start.sallyUnit.hq_life);
		game.playerUnitList = start.sallyUnit.member.Select(m => UnitData(m)).ToList();
		if (start.enemy_unit != null) {
			game.enemyUnitName = start.enemy_unit.selectUnitName;
			game.enemyLeader = start.enemy_unit.leader;
			game.enemyHQData = HQData(start.enemy_unit.hq_life);
			game.enemyUnitList = (start.enemy_unit.enemy ?? new List<UnitMember>()).Select(m => UnitData(m)).ToList();
		}
		if (start.boost != null) {
			game.boostItem = start.boost;
		}
		game.sortieStart = start;
	}

	static CombatUnitData UnitData(UnitMember member)
	{
		CombatUnitData data = new CombatUnitData();
		data.idx = member.idx;
		data.uniqueID = member.uid;
		data.unitName = member.nickname;
		data.nickName = member.nickname;
		data.unitType = UnitDef.UnitType.Controllable;
		data.unitClass = (UnitDef.UnitClass)member.cls;
		data.girlType = member.kind;
		data.state = (UnitDef.UnitState)member.state;
		data.currentHp = member.hp;
		data.maxHp = member.hp_max;
		data.atk_Infantry = data.atk_Armor = data.atk_Aviation = member.lv * AtkPerLevel;
		data.skill = member.skill;
		return data;
	}

	static CombatUnitData HQData(int life)
	{
		CombatUnitData data = new CombatUnitData();
		data.idx = HQIdx;
		data.unitType = UnitDef.UnitType.Headquarters;
		data.nickName = "司令部";
		data.currentHp = data.maxHp = life;
		return data;
	}

	/// <summary>
	/// The unit objects of a side, each with its label; the headquarters last. They share the data
	/// objects of combatGameData, so a saved game holds the battle as it stands.
	/// </summary>
	private List<CombatUnitObj> CreateUnits(List<CombatUnitData> units, CombatUnitData hq, CombatUnitObj.Position position)
	{
		List<CombatUnitObj> list = new List<CombatUnitObj>();
		foreach (CombatUnitData data in units.OrderBy(u => u.idx).Concat(new CombatUnitData[] { hq })) {
			GameObject go = new GameObject(position.ToString() + "Unit" + data.idx);
			go.transform.SetParent(transCanvas);
			CombatUnitObj unit = go.AddComponent<CombatUnitObj>();
			unit.position = position;
			unit.Data = data;
			unit.LeaderFlag = (data.idx == 1);
			Text label = Instantiate(Resources.Load<Text>("Prefabs/CombatView/UnitLabel"));
			label.transform.SetParent(go.transform);
			unitLabels[unit] = label;
			list.Add(unit);
			DispUnit(unit);
		}
		return list;
	}

	private void DispUnit(CombatUnitObj unit)
	{
		unitLabels[unit].text = string.Format("{0} 耐久{1}/{2}", unit.Data.nickName, unit.Data.currentHp, unit.Data.maxHp);
	}

	private void DispTurn()
	{
		lblTurn.text = "ターン" + appData.combatGameData.turnCount;
	}

	/// <summary>
	/// Saves the battle with the suspend flag (not in the tutorial, where AppData saves nothing).
	/// </summary>
	private void SaveSuspend(bool isSuspend)
	{
		appData.savedata.isCombatSuspendFlag = isSuspend && !TutorialFlag;
		appData.SaveCombatGamedata();
		appData.Save();
	}
	#endregion

	#region 戦果送信
	/// <summary>
	/// Posts the result in the mode's form, as HomeView's retreats do, keeps the answer in AppData
	/// and loads BattleResultView. If the post fails, the battle stays suspended and HomeView
	/// offers it again.
	/// </summary>
	private IEnumerator PostResult(bool isWin, CombatDef.CombatCloseReason closeReason)
	{
		CombatGameData game = appData.combatGameData;
		int res = isWin ? (int)CombatDef.PostResultType.Winner : 0;	// 0: 敗北
		List<CombatResultUnit> units = game.playerUnitList.Select(u => ResultUnit(u, new CombatResultUnit())).ToList();
		switch (combatMode) {
			case CombatDef.CombatMode.maneuver:
				PostManeuverResult mnv = new PostManeuverResult();
				mnv.tkn = game.token;
				mnv.res = res;
				mnv.dtl = (int)closeReason;
				mnv.opid = game.sortieid;
				mnv.unit = units;
				netManager.PostRequest(WWWDef.APIType.ManeuverResult, mnv);
				break;
			case CombatDef.CombatMode.pvp:
				PostPVPResult pvp = new PostPVPResult();
				pvp.tkn = game.token;
				pvp.res = res;
				pvp.dtl = (int)closeReason;
				pvp.sortieid = game.sortieid;
				pvp.cap = new List<CapturedUnit>();
				pvp.unit = units;
				pvp.hq_hp = game.playerHQData.currentHp;
				pvp.hq_maxhp = game.playerHQData.maxHp;
				pvp.turn = game.turnCount;
				netManager.PostRequest(WWWDef.APIType.PVPResult, pvp);
				break;
			case CombatDef.CombatMode.raid:
				PostRaidResult raid = new PostRaidResult();
				raid.rbid = game.token_rbid;
				raid.rbdid = game.token_rbdid;
				raid.res = res;
				raid.dtl = (int)closeReason;
				raid.cap = new List<CapturedUnit>();
				raid.unit = game.playerUnitList.Select(u => {
					CombatRaidResultUnit unit = (CombatRaidResultUnit)ResultUnit(u, new CombatRaidResultUnit());
					unit.hp_max = u.maxHp;
					return unit;
				}).ToList();
				raid.add = game.enemyHQData.totalDamage;
				netManager.PostRequest(WWWDef.APIType.RaidResult, raid);
				break;
			default:
				PostCombatResult param = new PostCombatResult();
				param.tkn = game.token;
				param.res = res;
				param.dtl = (int)closeReason;
				param.sortieid = game.sortieid;
				param.trg = (appData.sortieStartData != null) ? appData.sortieStartData.raid_trg : 0;
				param.cap = new List<CapturedUnit>();
				param.unit = units;
				param.item = new CombatItem();
				param.item.scout = (game.isUsedReconnaissance && !game.isSuccessReconnaissance) ? game.scout_type : 0;
				param.item.support = game.isUsedSupportBombing ? 1 : 0;
				if (game.boostItem != null && game.boostItem.Count > 0 && game.boostItem[0].useNum > 0) {
					BoostItem boost = new BoostItem();
					boost.type = game.boostItem[0].type;
					boost.id = game.boostItem[0].iid;
					boost.num = game.boostItem[0].useNum;
					param.boost = new List<BoostItem>() { boost };
				}
				netManager.PostRequest(WWWDef.APIType.CombatResult, param);
				break;
		}

		while (netManager.WWWState != WWWDef.WWWState.Finish) {
			yield return null;
		}
		if (netManager.Result != WWWDef.Result.Success) {
			netManager.InitParams();
			sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.Default, 0.1f);
			yield break;
		}
		StoreResult(netManager.GetReponsJSON(), isWin, closeReason);
		SaveSuspend(false);
		sceneLoader.LoadNextScene("BattleResultView", SceneLoader.SwitchType.Default, 0.1f);
	}

	/// <summary>
	/// A unit's HP and state for the result; a damage-control item whose effect is used up is
	/// reported as used, as HomeView's retreats do.
	/// </summary>
	static CombatResultUnit ResultUnit(CombatUnitData data, CombatResultUnit unit)
	{
		unit.idx = data.idx;
		unit.uid = data.uniqueID;
		unit.hp = data.currentHp;
		unit.state = (int)data.state;
		unit.dmg = data.totalDamage;
		if (data.items != null) {
			foreach (CombatItemData item in data.items) {
				if (item.kindType == CombatItemData.Kind.DamageControll && item.effectValue1 <= 0) {
					unit.used = item.uniqueID;
				}
			}
		}
		return unit;
	}

	/// <summary>
	/// Keeps the answer in AppData with what the client knows of the battle: the outcome, the mode,
	/// the opponent and the enemy's members.
	/// </summary>
	private void StoreResult(string json, bool isWin, CombatDef.CombatCloseReason closeReason)
	{
		SortieStart start = appData.sortieStartData;
		Enemy_Unit enemy = (start != null && start.enemy_unit != null) ? start.enemy_unit : new Enemy_Unit();
		List<Member> enemyMember = EnemyUnits.Where(u => u.Data.unitType == UnitDef.UnitType.Controllable).Select(u => {
			Member mem = new Member();
			UnitMember src = (enemy.enemy != null) ? enemy.enemy.FirstOrDefault(m => m.idx == u.Data.idx) : null;
			mem.idx = u.Data.idx;
			mem.nickName = u.Data.nickName;
			mem.state = u.Data.state;
			mem.kind = (UnitDef.UnitKind)(u.Data.girlType - 1);
			mem.imgID = (src != null) ? src.img : string.Empty;
			mem.start_lv = (src != null) ? src.lv : 0;
			mem.skill = u.Data.skill;
			return mem;
		}).ToList();

		switch (combatMode) {
			case CombatDef.CombatMode.pvp:
				ResPVPResult pvp = JsonUtil.Deserialize<ResPVPResult>(json);
				pvp.isWin = isWin;
				pvp.closeReason = closeReason;
				pvp.enemyMember = enemyMember;
				pvp.EnemyPlayerName = enemy.playerName;
				pvp.EnemYPlayerLv = enemy.playerLv;
				pvp.EnemyPlaeyerTitle = enemy.playerTitle;
				pvp.EnemyPlayerUnitName = enemy.selectUnitName;
				appData.pvpResultData = pvp;
				break;
			case CombatDef.CombatMode.raid:
				ResRaidResult raid = JsonUtil.Deserialize<ResRaidResult>(json);
				raid.isWin = isWin;
				raid.closeReason = closeReason;
				raid.combatMode = combatMode;
				appData.raidResultData = raid;
				break;
			default:
				ResCombatResult result = JsonUtil.Deserialize<ResCombatResult>(json);
				result.isWin = isWin;
				result.closeReason = closeReason;
				result.combatMode = combatMode;
				result.enemyMember = enemyMember;
				result.EnemyPlayerName = enemy.playerName;
				result.EnemYPlayerLv = enemy.playerLv;
				result.EnemyPlaeyerTitle = enemy.playerTitle;
				if (start != null) {
					result.gridChipType = start.selMapChipType;
					result.raidTrg = start.raid_trg;
				}
				appData.combatResultData = result;
				break;
		}
	}
	#endregion
}
