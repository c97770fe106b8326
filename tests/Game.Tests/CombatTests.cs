/*
 * Checks the combat rules directly on hand-built units, then plays whole sorties through TestGame
 * as a player would. The rule tests build CombatUnitObj instances with Unit, whose attack against
 * every unit class is its level times CombatView.AtkPerLevel and whose one skill entry carries a
 * kind and three values. An inactive CombatView from IdleView serves as the view, and the tests
 * set the turn count and combat mode on AppData's combatGameData. The scene tests click, step
 * frames, read the screen print and inspect the requests the test server received. Suspended
 * restarts the program mid-battle so that resume and retreat can be tested.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The combat scene's rules (CombatSkillDef, DamageParamData) and its jobs.</summary>
	public class CombatTests
	{
		/// <summary>
		/// The skill list always holds exactly one entry, even for Kind.None, which gets cls 0
		/// while any real kind gets cls 1. Every unit gets idx 1 and starts at full HP.
		/// </summary>
		static CombatUnitObj Unit(int lv, int maxHp, CombatSkillDef.Kind kind = CombatSkillDef.Kind.None, int val1 = 0, int val2 = 0, int val3 = 0)
		{
			CombatUnitObj unit = new GameObject("unit").AddComponent<CombatUnitObj>();
			unit.Data = new CombatUnitData {
				idx = 1, unitType = UnitDef.UnitType.Controllable, unitClass = UnitDef.UnitClass.Infantry, girlType = 1,
				currentHp = maxHp, maxHp = maxHp,
				atk_Infantry = lv * CombatView.AtkPerLevel, atk_Armor = lv * CombatView.AtkPerLevel, atk_Aviation = lv * CombatView.AtkPerLevel,
				skill = new List<PvPSkill_Prm> { new PvPSkill_Prm { cls = kind == CombatSkillDef.Kind.None ? 0 : 1, kind = (int)kind, val1 = val1, val2 = val2, val3 = val3 } },
			};
			return unit;
		}

		[Fact]
		public void DamageFollowsDamageParamDataAndSkillWeights()
		{
			using (new TestGame("BlankScene"))
			{
				DamageParamData param = new DamageParamData();
				CombatUnitObj target = Unit(1, 100);
				// 50^0.7 = 15.46, less 100^0.7 * rate / 4 (6.28 at rate 1, 5.02 at 0.8).
				Assert.Equal(9, CombatView.CalcDamage(param, Unit(5, 100), target, new CombatSkillDef.SPSkillFactor(null, null), 1f));
				Assert.Equal(10, CombatView.CalcDamage(param, Unit(5, 100), target, new CombatSkillDef.SPSkillFactor(null, null), 0.8f));
				// Konjou's val2 15 weighs the attack 1.15: 57.5^0.7 = 17.12.
				CombatUnitObj konjou = Unit(5, 100, CombatSkillDef.Kind.Konjou, 0, 15);
				CombatSkillDef.SPSkillFactor factor = new CombatSkillDef.SPSkillFactor(konjou, target);
				Assert.Equal(1.15f, factor.attackerAtkWeight, 3);
				// 17.12 less 6.28 is 10.84, and the asserted damage is 10.
				Assert.Equal(10, CombatView.CalcDamage(param, konjou, target, factor, 1f));
				// Shuuchuu's val3 1 doubles the hit weight, and the focused attack is critical (x1.5).
				CombatUnitObj shuuchuu = Unit(5, 100, CombatSkillDef.Kind.Shuuchuu, 1, 5, 1);
				factor = new CombatSkillDef.SPSkillFactor(shuuchuu, target);
				Assert.Equal(2f, factor.attackerHitWeight);
				Assert.Equal(16, CombatView.CalcDamage(param, shuuchuu, target, factor, 1f));
				// A weak attacker still does 1.
				Assert.Equal(1, CombatView.CalcDamage(param, Unit(1, 100), Unit(1, 1000), new CombatSkillDef.SPSkillFactor(null, null), 1f));
			}
		}

		/// <summary>An inactive CombatView: its unit lists are empty (null) and it does not start a battle.</summary>
		static CombatView IdleView()
		{
			// Deactivated before AddComponent, so the view is never active while it holds the
			// component.
			GameObject go = new GameObject("CombatView");
			go.SetActive(false);
			return go.AddComponent<CombatView>();
		}

		[Fact]
		public void TurnSkillRaisesAttackOnceFromItsTurn()
		{
			using (new TestGame("BlankScene"))
			{
				// A fresh AppData per test; the skill checks below respond to the turnCount and
				// combatType set on its combatGameData.
				AppData appData = new GameObject("AppData").AddComponent<AppData>();
				CombatView view = IdleView();
				// val1 3 is the turn the skill first fires on, and val2 20 raises the attack by 20
				// percent: the level-5 attack of 50 becomes 50 × 1.2 = 60.
				CombatUnitObj unit = Unit(5, 100, CombatSkillDef.Kind.KouhanKyouka, 3, 20);
				appData.combatGameData.turnCount = 2;
				Assert.False(CombatSkillDef.IsTurnSkillJudgeAndEnchant(unit, view));
				appData.combatGameData.turnCount = 3;
				Assert.True(CombatSkillDef.IsTurnSkillJudgeAndEnchant(unit, view));
				Assert.Equal(60, unit.Data.atk_Infantry);
				// The buff targets only the unit itself.
				Assert.Equal(new[] { unit }, CombatSkillDef.GetTurnSkillBuffTarget(unit, view));
				appData.combatGameData.turnCount = 4;
				// At turn 4 the skill neither fires again nor stacks, so the attack stays 60.
				Assert.False(CombatSkillDef.IsTurnSkillJudgeAndEnchant(unit, view));
				Assert.Equal(60, unit.Data.atk_Infantry);
			}
		}

		[Fact]
		public void MikiriFiresOnlyInPvpOrRaidWithinItsTurns()
		{
			using (new TestGame("BlankScene"))
			{
				AppData appData = new GameObject("AppData").AddComponent<AppData>();
				CombatView view = IdleView();
				CombatUnitObj attacker = Unit(5, 100);
				CombatUnitObj target = Unit(5, 100, CombatSkillDef.Kind.Mikiri, 1, 100);
				appData.combatGameData.turnCount = 1;
				appData.combatGameData.combatType = CombatDef.CombatMode.normal;
				// In a normal battle Mikiri does not fire, even within its turn.
				Assert.False(CombatSkillDef.IsAttackSkillJudge(view, attacker, target));
				appData.combatGameData.combatType = CombatDef.CombatMode.pvp;
				Assert.True(CombatSkillDef.IsAttackSkillJudge(view, attacker, target));
				// A successful judge marks the target, and the flag is cleared before the turn-2
				// check so that check does not rest on the earlier result.
				Assert.True(target.Data.IsSkillJudge);
				appData.combatGameData.turnCount = 2;
				target.Data.IsSkillJudge = false;
				Assert.False(CombatSkillDef.IsAttackSkillJudge(view, attacker, target));
			}
		}

		/// <summary>
		/// As a player does: title, home, area select, the first sortie point, unit select (its battalion
		/// tab, if given), start; then the combat scene loads.
		/// </summary>
		static TestGame Sortie(string tab = null)
		{
			TestGame g = SortieTests.AreaSelect();
			SortieTests.ToUnitSelect(g);
			if (tab != null)
			{
				// The 60 frames give the tab switch time to settle before the start button is
				// pressed.
				g.Click(SortieTests.Path(g, tab));
				g.Frames(60);
			}
			g.ClickUntil(g.PathOf("battleStartBtn"), "CombatView");
			return g;
		}

		/// <summary>
		/// The result pages' forward button, a clone under the result view's canvas; each click
		/// moves on one page.
		/// </summary>
		const string Next = "BattleResultView/transCanvas/Button(Clone)";

		[Fact]
		public void SortieFightsToTheEndAndTheResultLeadsBack()
		{
			using (TestGame g = Sortie())
			{
				string screen = g.WaitFor("ミナ 耐久100/100");
				Assert.Contains("敵歩兵 耐久100/100", screen);
				g.WaitFor("BattleResultView", 300f);
				// Each unit's HP and state, as the battle left them.
				string posted = g.Server.Received.Last(r => r.Api == "CombatResult").Body;
				Assert.Contains("\"res\":1", posted);
				Assert.Matches("\"idx\":1,\"uid\":1001,\"hp\":\\d+,\"state\":\\d", posted);
				Assert.Matches("\"idx\":2,\"uid\":1002,\"hp\":\\d+,\"state\":\\d", posted);

				screen = g.WaitFor("ミナ Lv.5 EXP+60");
				Assert.Contains("勝利", screen);
				Assert.Contains("ユイ Lv.5 EXP+30", screen);
				// The pages come in order: resources (燃料), the captured unit, the event point
				// total of 150, then home.
				g.ClickUntil(Next, "燃料");
				g.ClickUntil(Next, "リンを鹵獲しました");
				g.ClickUntil(Next, "lblPossessionPoint \"150\"");
				g.ClickUntil(Next, "HomeView");
				// Finishing the result clears the suspend flag that the running battle set.
				Assert.False(AppData.Instance.savedata.isCombatSuspendFlag);
			}
		}

		[Fact]
		public void TheResultNamesTheSortiedBattalionsMembers()
		{
			using (TestGame g = Sortie("/unitTab2"))
			{
				// With the second battalion tab chosen, サキ is the MVP and ミナ, who fights when no
				// tab is chosen, is absent from the result.
				string screen = g.WaitFor("MVP サキ", 300f);
				Assert.Contains("サキ Lv.5 EXP+60", screen);
				Assert.DoesNotContain("ミナ", screen);
			}
		}

		/// <summary>A battle left at turn 2: the program stops and starts again, and home offers it.</summary>
		static TestGame Suspended()
		{
			TestGame g = Sortie();
			g.WaitFor("ターン2");
			// The flag is already set by turn 2, so after Restart the title's start button leads
			// to the 中断データ offer.
			Assert.True(AppData.Instance.savedata.isCombatSuspendFlag);
			g.Restart();
			g.ClickUntil("TitleView/mainCanvas/basePanel/btnGameStart", "中断データ");
			return g;
		}

		[Fact]
		public void ABattleLeftHalfWayResumesWhereItStood()
		{
			using (TestGame g = Suspended())
			{
				CombatGameData saved = AppData.Instance.combatGameData;
				// The expected HP text is built from the saved data, so the resumed screen must
				// show the HP the battle was left with.
				string mina = "ミナ 耐久" + saved.playerUnitList[0].currentHp + "/100";
				// Replace drops the lblMenu segment so the click lands on the button itself rather
				// than on its label.
				g.ClickUntil(g.PathOf("btnYes").Replace("/lblMenu", ""), "CombatView");
				string screen = g.WaitFor(mina);
				Assert.Contains("ターン" + saved.turnCount, screen);
				g.WaitFor("BattleResultView", 300f);
				Assert.Contains("\"res\":1", g.Server.Received.Last(r => r.Api == "CombatResult").Body);
				// The result has what the resumed battle kept: the event point page leads on, home.
				g.ClickUntil(Next, "lblPossessionPoint \"150\"");
				g.ClickUntil(Next, "HomeView");
			}
		}

		[Fact]
		public void ABattleLeftHalfWayIsRetreatedFrom()
		{
			using (TestGame g = Suspended())
			{
				g.Click(g.PathOf("btnNo").Replace("/lblMenu", ""));
				// Polls one frame at a time, up to 300 frames, for the retreat's CombatResult with
				// res 2.
				for (int f = 0; f < 300 && !g.Server.Received.Any(r => r.Api == "CombatResult" && r.Body.Contains("\"res\":2")); f++) g.Frames(1);
				Assert.Contains(g.Server.Received, r => r.Api == "CombatResult" && r.Body.Contains("\"res\":2") && r.Body.Contains("\"uid\":1001"));
				// After 60 more frames the suspend flag must be cleared and home must no longer
				// offer 中断データ.
				g.Frames(60);
				Assert.False(AppData.Instance.savedata.isCombatSuspendFlag);
				Assert.DoesNotContain("中断データ", g.Screen);
			}
		}
	}
}
