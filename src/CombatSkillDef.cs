/*
 * Holds the skill rules for combat units. It reads skill data from a unit's skill list, decides
 * during combat whether special skills fire, picks which units a buff or debuff reaches, and
 * spawns timed cut-in effect prefabs placed by fixed per-slot position tables. Most query helpers
 * first call IsUnitOwnAnySkills, which checks only the first skill entry's cls, and then read
 * skill[0]. Turn skills scale a unit's attack stats in place and record that they fired in
 * skill[0].val3 or turnSkillActivate, so later turns don't apply them again. Effects flow from
 * PlayBuffTargetsEffect through GetBuffTargetUnits and PlayUnitSkillBuffAnim to the Create*Anim
 * methods, each of which destroys its instance after three seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Foundation;
using System.Linq;

public class CombatSkillDef
{
#region *** 表示位置 ***//
	/// <summary>
	/// UI anchored positions for a cut-in's basePanel, indexed by the unit's Data.idx - 1, so idx
	/// must be 1 to 7. Entries 0 to 5 form a column stepping down 105 units per slot (215, 110, 5,
	/// …). The seventh entry is a separate spot.
	/// </summary>
	public static Vector2[] PlayerSkillNamePos = new Vector2[] {
		new Vector2( -440f, 215f ), new Vector2( -440f, 110f ), new Vector2( -440f, 5f ), new Vector2( -440f, -100f ),
		new Vector2( -440f, -205f ), new Vector2( -440f, -310f ), new Vector2( -400f, -30f )
	};

	/// <summary>
	/// Effect positions per slot in the same seven-entry layout. Rows step down 1.05 units,
	/// matching the 105-unit UI step. CreateUnitSkillNameAnim assigns these as world positions; the
	/// buff and debuff anims assign them as local positions.
	/// </summary>
	public static Vector3[] PlayerIconEffectPos = new Vector3[] {
		new Vector3( -5.9f, 2.25f, 0f ), new Vector3( -5.9f, 1.2f, 0f ), new Vector3( -5.9f, 0.15f, 0f ), new Vector3( -5.9f, -0.9f, 0f ),
		new Vector3( -5.9f, -1.95f, 0f ), new Vector3( -5.9f, -3f, 0f ), new Vector3( -2.92f, -0.6f, 0f )
	};

	/// <summary>
	/// Skill icon local positions per slot. They use the same rows as the effect table, in a column
	/// at x = -3.8, closer to centre than the effect column at -5.9.
	/// </summary>
	public static Vector3[] PlayerSkillIconPos = new Vector3[] {
		new Vector3( -3.8f, 2.25f, 0f ), new Vector3( -3.8f, 1.2f, 0f ), new Vector3( -3.8f, 0.15f, 0f ), new Vector3( -3.8f, -0.9f, 0f ),
		new Vector3( -3.8f, -1.95f, 0f ), new Vector3( -3.8f, -3f, 0f ), new Vector3( -2f, 0f, 0f )
	};

	/// <summary>
	/// Holds the same values as PlayerIconEffectPos, so a buff or debuff cut-in's Anim child lands
	/// on the same spot as its Effect child.
	/// </summary>
	public static Vector3[] PlayerSkillIconAnimPos = new Vector3[] {
		new Vector3( -5.9f, 2.25f, 0f ), new Vector3( -5.9f, 1.2f, 0f ), new Vector3( -5.9f, 0.15f, 0f ), new Vector3( -5.9f, -0.9f, 0f ),
		new Vector3( -5.9f, -1.95f, 0f ), new Vector3( -5.9f, -3f, 0f ), new Vector3( -2.92f, -0.6f, 0f )
	};

	/// <summary>
	/// Enemy-side counterpart of PlayerSkillNamePos: the same rows, shifted to x = 40, with the
	/// seventh entry at (0, -30).
	/// </summary>
	public static Vector2[] EnemySkillNamePos = new Vector2[] {
		new Vector2( 40f, 215f ), new Vector2( 40f, 110f ), new Vector2( 40f, 5f ), new Vector2( 40f, -100f ),
		new Vector2( 40f, -205f ), new Vector2( 40f, -310f ), new Vector2( 0f, -30f )
	};

	/// <summary>
	/// Mirror of PlayerIconEffectPos across x: every x value has its sign flipped and y is
	/// unchanged.
	/// </summary>
	public static Vector3[] EnemyIconEffectPos = new Vector3[] {
		new Vector3( 5.9f, 2.25f, 0f ), new Vector3( 5.9f, 1.2f, 0f ), new Vector3( 5.9f, 0.15f, 0f ), new Vector3( 5.9f, -0.9f, 0f ),
		new Vector3( 5.9f, -1.95f, 0f ), new Vector3( 5.9f, -3f, 0f ), new Vector3( 2.92f, -0.6f, 0f )
	};

	/// <summary>
	/// Mirror of PlayerSkillIconPos across x, used for enemy-side icons.
	/// </summary>
	public static Vector3[] EnemySkillIconPos = new Vector3[] {
		new Vector3( 3.8f, 2.25f, 0f ), new Vector3( 3.8f, 1.2f, 0f ), new Vector3( 3.8f, 0.15f, 0f ), new Vector3( 3.8f, -0.9f, 0f ),
		new Vector3( 3.8f, -1.95f, 0f ), new Vector3( 3.8f, -3f, 0f ), new Vector3( 2f, 0f, 0f )
	};

	/// <summary>
	/// Mirror of PlayerSkillIconAnimPos across x; it equals EnemyIconEffectPos entry for entry.
	/// </summary>
	public static Vector3[] EnemySkillIconAnimPos = new Vector3[] {
		new Vector3( 5.9f, 2.25f, 0f ), new Vector3( 5.9f, 1.2f, 0f ), new Vector3( 5.9f, 0.15f, 0f ), new Vector3( 5.9f, -0.9f, 0f ),
		new Vector3( 5.9f, -1.95f, 0f ), new Vector3( 5.9f, -3f, 0f ), new Vector3( 2.92f, -0.6f, 0f )
	};
#endregion

#region *** パブリックメソッド - CombatUnitObjからスキル情報取得 ***//
	// ユニット所持スキル有無
	public static bool IsUnitOwnAnySkills( CombatUnitObj unit ) {
		// A null or empty list means no skills. This guard also keeps the skill[0] read below from
		// throwing.
		if ( unit.Data.skill == null || unit.Data.skill.Count <= 0 ) {
			return false;
		}

		// Only the first entry's cls decides ownership. Later entries are never checked here, so a
		// unit whose first entry has any cls other than 1 counts as skill-less.
		if ( unit.Data.skill[0].cls != 1 ) {
			return false;
		}

		return true;
	}

	// ユニット所持スキル取得
	public static PvPSkill_Prm GetUnitSkill( CombatUnitObj unit ) {
		// Has no guard of its own. Callers must confirm IsUnitOwnAnySkills first, or a null or
		// empty skill list throws here.
		return unit.Data.skill[0];
	}

	// ユニット所持スペシャルスキル有無
	public static bool IsUnitOwnSpecialSkill( CombatUnitObj unit, Kind kind ) {
		// The cls gate on skill[0] applies first, even though the loop below then scans every
		// entry.
		if ( IsUnitOwnAnySkills( unit ) == false ) {
			return false;
		}

		// Matches the kind anywhere in the list by comparing raw ints. Example: entries with kinds
		// {1, 51} match Kind.Mikiri (51).
		foreach ( var skill in unit.Data.skill ) {
			if ( skill.kind == (int)kind ) {
				return true;
			}
		}

		return false;
	}

	// ゲームに出撃中のユニット群のスキル有無
	public static bool IsOwnSkillInUnits( List<CombatUnitObj> unitList, Kind kind ) {
		// The first unit in list order that has the kind wins. An empty list gives false.
		foreach ( var unit in unitList ) {
			if ( IsUnitOwnSpecialSkill( unit, kind ) ) {
				return true;
			}
		}

		return false;
	}

	// ゲームに出撃中のユニット群のスキル取得
	public static PvPSkill_Prm GetOwnSkillInUnits( List<CombatUnitObj> unitList, Kind kind ) {
		// Returns GetUnitSkill, which is skill[0]. That is the entry that matched only when the
		// requested kind sits at index 0 of that unit's list. Returns null when no unit matches.
		foreach ( var unit in unitList ) {
			if ( IsUnitOwnSpecialSkill( unit, kind ) ) {
				return GetUnitSkill( unit );
			}
		}

		return null;
	}

	// ユニット所持スキル名
	public static string GetUnitSkillName( CombatUnitObj unit ) {
		// A unit without skills gets fixed placeholder text instead of a title, so display code
		// never sees null here.
		if ( IsUnitOwnAnySkills( unit ) == false ) {
			return "スキル所持なし";
		}

		return GetUnitSkill( unit ).title;
	}

	// ユニット所持スキル説明
	public static string GetUnitSkillInfo( CombatUnitObj unit ) {
		// Same fallback pattern as GetUnitSkillName, using the info field.
		if ( IsUnitOwnAnySkills( unit ) == false ) {
			return "スキル所持なしの効果";
		}

		return GetUnitSkill( unit ).info;
	}

	// ユニット所持スキル種別
	public static Kind GetUnitSkillKind( CombatUnitObj unit ) {
		// Kind.None doubles as the no-skill result. The raw int is cast unchecked, so values
		// outside the enum pass through as unnamed Kind values.
		if ( IsUnitOwnAnySkills( unit ) == false ) {
			return Kind.None;
		}

		return (Kind)GetUnitSkill( unit ).kind;
	}

	// ユニット所持スキル効果型
	public static Type GetUnitSkillType( CombatUnitObj unit ) {
		// Falls back to Type.None. This makes IsOwnBuffSkill and IsOwnDebuffSkill false for units
		// without skills.
		if ( IsUnitOwnAnySkills( unit ) == false ) {
			return Type.None;
		}

		return (Type)GetUnitSkill( unit ).type;
	}

	// ユニット所持スキル対象
	public static Target GetUnitSkillTarget( CombatUnitObj unit ) {
		// Falls back to Target.None. The raw target int is cast unchecked.
		if ( IsUnitOwnAnySkills( unit ) == false ) {
			return Target.None;
		}

		return (Target)GetUnitSkill( unit ).target;
	}

	// ユニット所持スキル効果値
	public static int GetUnitSkillVal( CombatUnitObj unit, int no ) {
		// Returns -1 when the unit has no skills and 0 for any no other than 1, 2 or 3. Callers
		// comparing turn counts against these get fixed thresholds. Example: with no skill,
		// turnCount <= -1 is never true.
		if ( IsUnitOwnAnySkills( unit ) == false ) {
			return -1;
		}

		switch ( no ) {
			case 1:
				return GetUnitSkill( unit ).val1;
			case 2:
				return GetUnitSkill( unit ).val2;
			case 3:
				return GetUnitSkill( unit ).val3;
			default:
				return 0;
		}
	}

	// ユニット所持スキル有無 ( バフ効果 )
	public static bool IsOwnBuffSkill( CombatUnitObj unit ) {
		// False for units without skills, because GetUnitSkillType then returns Type.None.
		return GetUnitSkillType( unit ) == Type.Buff;
	}

	// ユニット所持スキル有無 ( デバフ効果 )
	public static bool IsOwnDebuffSkill( CombatUnitObj unit ) {
		return GetUnitSkillType( unit ) == Type.Debuff;
	}

	// 配列 戦闘拠点なし取得
	public static CombatUnitObj[] GetUnitsWithoutBase( CombatUnitObj[] units ) {
		// Null or empty input gives null, not an empty array, so callers must handle null.
		if ( units == null || units.Length <= 0 ) {
			return null;
		}

		// Keeps only Controllable units, which drops headquarters and any other unit type.
		return units.Where( cu => cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

	}

	// List 戦闘拠点なし取得
	public static List<CombatUnitObj> GetUnitsWithoutBase( List<CombatUnitObj> units ) {
		// List overload with the same rules: null or empty input gives null.
		if ( units == null || units.Count <= 0 ) {
			return null;
		}

		return units.Where( cu => cu.Data.unitType == UnitDef.UnitType.Controllable ).ToList();
	}

	/// <summary>
	/// Returns own-side controllable units sorted by ascending idx. There is no null check, unlike
	/// GetUnitsWithoutBase.
	/// </summary>
	public static List<CombatUnitObj> GetOrderedControlUnits( List<CombatUnitObj> units ) {
		var targetUnitsList = units.Where( unit => unit.Data.unitType == UnitDef.UnitType.Controllable ).OrderBy( unit => unit.Data.idx );

		return targetUnitsList.ToList<CombatUnitObj>();
	}

	// スキルが利用可能か否か
	public static bool IsAvailableSkill {
		get {
			// Skills apply only in pvp and raid combat modes. Every other mode makes
			// IsAttackSkillJudge return false before any skill check.
			var appData = SingletonMonoBehaviour<AppData>.Instance;
			return appData.combatGameData.combatType == CombatDef.CombatMode.pvp || appData.combatGameData.combatType == CombatDef.CombatMode.raid;
		}
	}
#endregion

#region *** パブリックメソッド - 戦闘中スキル判定 ***//
	// 攻撃に関わるスキル判定
	public static bool IsAttackSkillJudge( CombatView combatView, CombatUnitObj attackUnit, CombatUnitObj targetUnit ) {
		// Checks at most one skill per attack, in a fixed order: the target's Mikiri, then the
		// attacker's Konjou, then the attacker's Shuuchuu. The first one that fires sets
		// IsSkillJudge on its owner and returns true, so reordering the blocks changes which skill
		// wins.
		AppData appData = SingletonMonoBehaviour<AppData>.Instance;

		// Tutorial battles never trigger skills, regardless of combat mode.
		if ( combatView.TutorialFlag ) {
			return false;
		}
		if ( IsAvailableSkill == false ) {
			return false;
		}

		// 見切り判定
		if ( IsUnitOwnSpecialSkill( targetUnit, Kind.Mikiri ) ) {
			// The int overload of Random.Range excludes its maximum, so rand is 0 to 100
			// inclusive. With val2 = 30, the check below passes for 31 of 101 values.
			var rand = Random.Range( 0, 101 );

			// Active only through turn val1, inclusive. Example: val1 = 3 allows turns 1 to 3.
			if ( appData.combatGameData.turnCount <= GetUnitSkillVal( targetUnit, 1 ) ) {
				if ( rand <= GetUnitSkillVal( targetUnit, 2 ) ) {
					targetUnit.Data.IsSkillJudge = true;
					return true;
				}
			}
		}

		// 精鋭判定
		if ( IsUnitOwnSpecialSkill( attackUnit, Kind.Konjou ) ) {
			// skill[0].val3 is used as a fire-once counter. The increment below stops Konjou from
			// firing again for the rest of the battle.
			if ( attackUnit.Data.skill[0].val3 == 0 ) {
				// Compares the unit's state enum, as an int, with val1. The skill fires only while
				// the attacker is in exactly that state.
				if ( (int)attackUnit.Data.state == GetUnitSkillVal( attackUnit, 1 ) ) {
					attackUnit.Data.skill[0].val3++;
					attackUnit.Data.IsSkillJudge = true;
					return true;
				}
			}
		}
		// 集中判定
		if ( IsUnitOwnSpecialSkill( attackUnit, Kind.Shuuchuu ) ) {
			// The turn window val1 to val2 is inclusive at both ends. Example: 2 to 4 fires on
			// turns 2, 3 and 4. There is no once-only counter, so it fires on every attack inside
			// the window.
			if ( GetUnitSkillVal( attackUnit, 1 ) <= appData.combatGameData.turnCount
			     && appData.combatGameData.turnCount <= GetUnitSkillVal( attackUnit, 2 ) ) {
				attackUnit.Data.IsSkillJudge = true;
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Applies at most one turn skill per call, multiplying attack stats in place, and returns true
	/// when one fires. Skills already spent are skipped through skill[0].val3 or turnSkillActivate,
	/// so calling this every turn does not stack the bonus.
	/// </summary>
	public static bool IsTurnSkillJudgeAndEnchant( CombatUnitObj unit, CombatView combatView ) {
		AppData appData = SingletonMonoBehaviour<AppData>.Instance;

		// Units without skills are skipped before any skill[0] field is read.
		if ( IsUnitOwnAnySkills( unit ) == false ) {
			return false;
		}

		// Crushed or evacuated units cannot trigger turn skills.
		if (unit.Data.state == UnitDef.UnitState.Crushed ||
			 unit.Data.state == UnitDef.UnitState.Evacuated) {
			return false;
		}

		// 可倍將鼓判定
		if ( unit.Data.skill[0].val3 == 0 ) {
			if ( IsUnitOwnSpecialSkill( unit, Kind.KouhanKyouka ) ) {
				var turnCount = appData.combatGameData.turnCount;
				// Fires on the first call at or after turn val1. Example: val1 = 5 fires on turn
				// 5, or later if turn 5 was skipped.
				if ( turnCount >= GetUnitSkillVal( unit, 1 ) ) {
					unit.Data.skill[0].val3++;

					// With no target, SPSkillFactor gives attackerAtkWeight = 1 + 0.01 * val2 for
					// this kind. Example: val2 = 20 gives 1.2.
					var sp = new SPSkillFactor( unit, null );

					// The int cast truncates. Example: 157 * 1.2 = 188.4 becomes 188.
					unit.Data.atk_Armor = (int)( unit.Data.atk_Armor * sp.attackerAtkWeight );
					unit.Data.atk_Aviation = (int)( unit.Data.atk_Aviation * sp.attackerAtkWeight );
					unit.Data.atk_Infantry = (int)( unit.Data.atk_Infantry * sp.attackerAtkWeight );

					return true;
				}
			}
		}

		// Side Player takes `PlayerUnits`, anything else `EnemyUnits`. Despite its name, this
		// variable is the list for the unit's own side.
		var enemyUnits =  unit.position == CombatUnitObj.Position.Player ? combatView.PlayerUnits : combatView.EnemyUnits ;

		// 全隊可倍將鼓判定
		if ( unit.Data.skill[0].val3 == 0 ) {
			// Boosts every unit in the owner's side list, including the owner and any
			// non-controllable units, because no unitType filter is applied.
			if ( IsUnitOwnSpecialSkill( unit, Kind.KouhanKyoukaZentai ) ) {
				var turnCount = appData.combatGameData.turnCount;
				if ( turnCount >= GetUnitSkillVal( unit, 1 ) ) {
					unit.Data.skill[0].val3++;

					var sp = new SPSkillFactor( unit, null );

					// Each unit's three attack stats are scaled once, with the weight taken from
					// the skill owner's val2.
					foreach ( var cUnit in enemyUnits ) {
						cUnit.Data.atk_Armor = (int)( cUnit.Data.atk_Armor * sp.attackerAtkWeight );
						cUnit.Data.atk_Aviation = (int)( cUnit.Data.atk_Aviation * sp.attackerAtkWeight );
						cUnit.Data.atk_Infantry = (int)( cUnit.Data.atk_Infantry * sp.attackerAtkWeight );
					}

					return true;
				}
			}
		}
		
		// Guards the LINQ call below against a missing side list.
		if (enemyUnits != null) {
			// girlType - 1 == 0 is the same as girlType == 1. Only own-side units of that girlType
			// receive the following boosts.
			var pcUnits = enemyUnits.Where (cu => cu.Data.girlType - 1 == 0).ToList ();

			// （プレイヤー女体）隊可倍将鼓ペア効果
			if (unit.Data.skill[0].val3 == 0) {
				// Boosts only the girlType 1 units. The skill owner is boosted only if it is one
				// of them.
				if (IsUnitOwnSpecialSkill (unit, Kind.KouhanKyoukaKoguraSp)) {
					var turnCount = appData.combatGameData.turnCount;
					if (turnCount >= GetUnitSkillVal (unit, 1)) {
						unit.Data.skill[0].val3++;

						var sp = new SPSkillFactor (unit, null);

						foreach (var cUnit in pcUnits) {
							cUnit.Data.atk_Armor = (int)(cUnit.Data.atk_Armor * sp.attackerAtkWeight);
							cUnit.Data.atk_Aviation = (int)(cUnit.Data.atk_Aviation * sp.attackerAtkWeight);
							cUnit.Data.atk_Infantry = (int)(cUnit.Data.atk_Infantry * sp.attackerAtkWeight);
						}

						return true;
					}
				}
			}
		}
		
		// The pcUnits list is rebuilt from the same side list for this separate check.
		if (enemyUnits != null) {
			var pcUnits = enemyUnits.Where (cu => cu.Data.girlType - 1 == 0).ToList ();

			// （プレイヤー女体）隊可倍将鼓ペア効果
			if (!unit.Data.turnSkillActivate) {
				if (IsUnitOwnSpecialSkill (unit, Kind.KouhanKyoukaAsakaSp)) {
					var turnCount = appData.combatGameData.turnCount;
					if (turnCount >= GetUnitSkillVal (unit, 1)) {
						unit.Data.turnSkillActivate = true;

						// The owner's own boost comes from val2. Example: val2 = 30 gives 1.3, so
						// an attack of 100 becomes 130.
						var attackerAtkWeight = 1f + 0.01f * unit.Data.skill [0].val2;	// 攻撃強化
						unit.Data.atk_Armor = (int)(unit.Data.atk_Armor * attackerAtkWeight);
						unit.Data.atk_Aviation = (int)(unit.Data.atk_Aviation * attackerAtkWeight);
						unit.Data.atk_Infantry = (int)(unit.Data.atk_Infantry * attackerAtkWeight);

						// The boost for the other girlType 1 units comes from val3. Example: val3
						// = 10 gives 1.1.
						var allyAtkWeight = 1f + 0.01f * unit.Data.skill [0].val3;		// 友軍強化
						foreach (var cUnit in pcUnits) {
							// Skips the owner so it receives only the val2 boost, never both
							// multipliers.
							if (cUnit == unit) {
								continue;
							}
							cUnit.Data.atk_Armor = (int)(cUnit.Data.atk_Armor * allyAtkWeight);
							cUnit.Data.atk_Aviation = (int)(cUnit.Data.atk_Aviation * allyAtkWeight);
							cUnit.Data.atk_Infantry = (int)(cUnit.Data.atk_Infantry * allyAtkWeight);
						}

						return true;
					}
				}
			}
		}

		// No turn skill fired on this call.
		return false;
	}

	#endregion

#region *** パブリックメソッド - スキル効果対象者 ***//
	// ターンスキル判定で使われるスキル効果対象ユニット
	public static CombatUnitObj[] GetTurnSkillBuffTarget( CombatUnitObj unit,  CombatView combatView ) {
		// Returns the units a turn skill's effect is shown on, chosen by the kind of skill[0].
		// Units without skills and unlisted kinds return null.
		if ( IsUnitOwnAnySkills( unit ) == false ) {
			return null;
		}

		switch ( (Kind)unit.Data.skill[0].kind ) {
			case Kind.KouhanKyouka:
				return new CombatUnitObj[] { unit };

			case Kind.KouhanKyoukaZentai:
				// Both sides are sorted and filtered to controllable units by idx, and then the
				// owner's side is chosen.
				var playerUnits = GetOrderedControlUnits( combatView.PlayerUnits );
				var enemyUnits = GetOrderedControlUnits( combatView.EnemyUnits );
				// Player owners get the player list; any other position gets the enemy list.
				var targetUnits =  unit.position == CombatUnitObj.Position.Player ? playerUnits : enemyUnits ;
				var units = new CombatUnitObj[targetUnits.Count];
				units = targetUnits.ToArray();

				return units;

			case Kind.KouhanKyoukaKoguraSp:
			case Kind.KouhanKyoukaAsakaSp:
				// Picks girlType 1 units on each side, then takes the owner's side.
				var playerPCUnits = combatView.PlayerUnits.Where (cu => cu.Data.girlType - 1 == 0).ToList ();
				var enemyPCUnits = combatView.EnemyUnits.Where (cu => cu.Data.girlType - 1 == 0).ToList ();

				var pcUnits =  unit.position == CombatUnitObj.Position.Player ? playerPCUnits : enemyPCUnits ;
				CombatUnitObj[] spUnits = null;
				// An empty match gives null, not an empty array.
				if (pcUnits != null && pcUnits.Count > 0) {
					spUnits = pcUnits.ToArray ();
				}

				return spUnits;
		}

		return null;
	}
#endregion

#region *** パブリックメソッド - 各種エフェクト ***//
	// バフ対象者のスキルエフェクト再生
	public static void PlayBuffTargetsEffect( CombatUnitObj skillUnit, CombatUnitObj[] players, CombatUnitObj[] enemies, CombatView combatView ) {
		// Stops for units without skills before any target or type lookup.
		if ( IsUnitOwnAnySkills( skillUnit ) == false ) {
			return;
		}

		// Only Buff and Debuff types get target effects. Battle and None stop here.
		if ( IsOwnBuffSkill( skillUnit ) == false && IsOwnDebuffSkill( skillUnit ) == false ) {
			return;
		}
		CombatUnitObj[] buffTargetUnits = GetBuffTargetUnits( skillUnit, players, enemies );

		PlayUnitSkillBuffAnim( skillUnit, buffTargetUnits, combatView );
	}

	// バフをうけるユニット多配列取得
	static CombatUnitObj[] GetBuffTargetUnits( CombatUnitObj skillUnit, CombatUnitObj[] players, CombatUnitObj[] enemies ) {
		// For buffs, the Player* targets mean the owner's own side. A Player owner selects from
		// players and an Enemy owner selects the same filters from enemies.
		if ( IsOwnBuffSkill( skillUnit ) ) {
			var skillTarget = GetUnitSkillTarget( skillUnit );

			// プレイヤー側
			if ( skillUnit.position == CombatUnitObj.Position.Player ) {
				switch ( skillTarget ) {
					case Target.PlayerAll:
						// Controllable units only, so headquarters are excluded.
						return players.Where( cu => cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.PlayerLeader:
						// The leader is the unit with idx 1. No unitType filter is applied.
						return players.Where( cu => cu.Data.idx == 1 ).ToArray();

					case Target.PlayerSelf:
						return new CombatUnitObj[] { skillUnit };

					case Target.PlayerBase:
						// Controllable units with girlType 1.
						return players.Where( cu => cu.Data.girlType - 1 == 0 && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.PlayerWeapon:
						// Controllable units with girlType 2 (girlType - 1 == 1).
						return players.Where( cu => cu.Data.girlType - 1 == 1 && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.PlayerSol:
						// Infantry, ground mechanized and flying mechanized classes, controllable
						// only.
						return players.Where( cu => ( cu.Data.unitClass == UnitDef.UnitClass.Infantry ||
										cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryGround ||
										cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryFlying ) && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.PlayerAmr:
						return players.Where( cu => cu.Data.unitClass == UnitDef.UnitClass.Armar && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.PlayerFly:
						return players.Where( cu => cu.Data.unitClass == UnitDef.UnitClass.Aviation && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.PlayerHQ:
						// Every Headquarters unit on the side, without a class filter.
						return players.Where( cu => cu.Data.unitType == UnitDef.UnitType.Headquarters ).ToArray();

					case Target.PlayerAndHQAll:
						// Returns the caller's array itself, not a filtered copy, with all unit
						// types included.
						return players;

					case Target.PlayerSelfAndHQ:
						// Requires at least one Headquarters unit in players; with none, the [0]
						// index throws. Only the first HQ found is added after the owner.
						return new CombatUnitObj[] { skillUnit, players.Where( cu => cu.Data.unitType == UnitDef.UnitType.Headquarters ).ToArray()[0] };

					case Target.PlayerFlyAll:
						return players.Where( cu => ( cu.Data.unitClass == UnitDef.UnitClass.Aviation ||
										cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryFlying ) && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.PlayerGarrisonAndArmorWG:
						// girlType 1 units, plus girlType 2 units of the Armar class. No
						// Controllable filter is applied.
						return players.Where( cu => cu.Data.girlType - 1 == 0
										|| ( cu.Data.girlType - 1 == 1 && cu.Data.unitClass == UnitDef.UnitClass.Armar ) ).ToArray();

					case Target.PlayerGarrisonWithoutFlying:
						// girlType 1 units, excluding flying mechanized infantry. No Controllable
						// filter is applied.
						return players.Where( cu => cu.Data.girlType - 1 == 0 && !( cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryFlying ) ).ToArray();
				}
				// 敵側
			} else if ( skillUnit.position == CombatUnitObj.Position.Enemy ) {
				switch ( skillTarget ) {
					case Target.PlayerAll:
						return enemies.Where( cu => cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.PlayerLeader:
						return enemies.Where( cu => cu.Data.idx == 1 ).ToArray();

					case Target.PlayerSelf:
						return new CombatUnitObj[] { skillUnit };

					case Target.PlayerBase:
						return enemies.Where( cu => cu.Data.girlType - 1 == 0 && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.PlayerWeapon:
						return enemies.Where( cu => cu.Data.girlType - 1 == 1 && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.PlayerSol:
						return enemies.Where( cu => ( cu.Data.unitClass == UnitDef.UnitClass.Infantry ||
										cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryGround ||
										cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryFlying ) && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.PlayerAmr:
						return enemies.Where( cu => cu.Data.unitClass == UnitDef.UnitClass.Armar && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.PlayerFly:
						return enemies.Where( cu => cu.Data.unitClass == UnitDef.UnitClass.Aviation && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.PlayerHQ:
						return enemies.Where( cu => cu.Data.unitType == UnitDef.UnitType.Headquarters ).ToArray();

					case Target.PlayerAndHQAll:
						return enemies;

					case Target.PlayerSelfAndHQ:
						// As on the player side, this needs at least one Headquarters unit among
						// enemies, or the [0] index throws.
						return new CombatUnitObj[] { skillUnit, enemies.Where( cu => cu.Data.unitType == UnitDef.UnitType.Headquarters ).ToArray()[0] };

					case Target.PlayerFlyAll:
						return enemies.Where( cu => ( cu.Data.unitClass == UnitDef.UnitClass.Aviation ||
										cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryFlying ) && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.PlayerGarrisonAndArmorWG:
						return enemies.Where( cu => cu.Data.girlType - 1 == 0
										|| ( cu.Data.girlType - 1 == 1 && cu.Data.unitClass == UnitDef.UnitClass.Armar ) ).ToArray();

					case Target.PlayerGarrisonWithoutFlying:
						return enemies.Where( cu => cu.Data.girlType - 1 == 0 && !( cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryFlying ) ).ToArray();
				}
			}
		}

		// For debuffs, the Enemy* targets mean the side opposing the owner. A Player owner selects
		// from enemies and an Enemy owner selects from players.
		if ( IsOwnDebuffSkill( skillUnit ) ) {
			var skillTarget = GetUnitSkillTarget( skillUnit );
			// プレイヤー側
			if ( skillUnit.position == CombatUnitObj.Position.Player ) {
				switch ( skillTarget ) {
					case Target.EnemyAll:
						return enemies.Where( cu => cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.EnemyLeader:
						return enemies.Where( cu => cu.Data.idx == 1 ).ToArray();

					case Target.EnemySelf:
						// EnemySelf still returns the skill owner itself, not an opposing unit.
						return new CombatUnitObj[] { skillUnit };

					case Target.EnemyBase:
						return enemies.Where( cu => cu.Data.girlType - 1 == 0 && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.EnemyWeapon:
						return enemies.Where( cu => cu.Data.girlType - 1 == 1 && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.EnemySol:
						return enemies.Where( cu => ( cu.Data.unitClass == UnitDef.UnitClass.Infantry ||
										cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryGround ||
										cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryFlying ) && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.EnemyAmr:
						return enemies.Where( cu => cu.Data.unitClass == UnitDef.UnitClass.Armar && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.EnemyFly:
						return enemies.Where( cu => cu.Data.unitClass == UnitDef.UnitClass.Aviation && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.EnemyHQ:
						return enemies.Where( cu => cu.Data.unitType == UnitDef.UnitType.Headquarters ).ToArray();

					case Target.EnemyFlyAll:
						return enemies.Where( cu => ( cu.Data.unitClass == UnitDef.UnitClass.Aviation ||
										cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryFlying ) && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.EnemyMechanical:
						// Both mechanized infantry classes, ground and flying, controllable only.
						return enemies.Where( cu => ( cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryGround ||
										cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryFlying ) && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.EnemyWithoutLeader:
						// Every controllable unit except the leader at idx 1.
						return enemies.Where( cu => cu.Data.idx != 1 && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.EnemyLeaderAndSol:
						// The leader, or any girlType 1 unit. No Controllable filter is applied.
						return enemies.Where( cu =>  cu.Data.idx == 1 || cu.Data.girlType - 1 == 0 ).ToArray();

					default:
						break;
				}
				// 敵側
			} else if ( skillUnit.position == CombatUnitObj.Position.Enemy ) {
				// Re-reads the same target value already held in skillTarget.
				switch ( GetUnitSkillTarget( skillUnit ) ) {
					case Target.EnemyAll:
						return players.Where( cu => cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.EnemyLeader:
						return players.Where( cu => cu.Data.idx == 1 ).ToArray();

					case Target.EnemySelf:
						return new CombatUnitObj[] { skillUnit };

					case Target.EnemyBase:
						return players.Where( cu => cu.Data.girlType - 1 == 0 && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.EnemyWeapon:
						return players.Where( cu => cu.Data.girlType - 1 == 1 && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.EnemySol:
						return players.Where( cu => ( cu.Data.unitClass == UnitDef.UnitClass.Infantry ||
										cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryGround ||
										cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryFlying ) && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.EnemyAmr:
						return players.Where( cu => cu.Data.unitClass == UnitDef.UnitClass.Armar && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.EnemyFly:
						return players.Where( cu => cu.Data.unitClass == UnitDef.UnitClass.Aviation && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.EnemyHQ:
						return players.Where( cu => cu.Data.unitType == UnitDef.UnitType.Headquarters ).ToArray();

					case Target.EnemyFlyAll:
						return players.Where( cu => ( cu.Data.unitClass == UnitDef.UnitClass.Aviation ||
										cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryFlying ) && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.EnemyMechanical:
						return players.Where( cu => ( cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryGround ||
										cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryFlying ) && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.EnemyWithoutLeader:
						return players.Where( cu => cu.Data.idx != 1 && cu.Data.unitType == UnitDef.UnitType.Controllable ).ToArray();

					case Target.EnemyLeaderAndSol:
						return players.Where( cu =>  cu.Data.idx == 1 || cu.Data.girlType - 1 == 0 ).ToArray();
					default:
						break;
				}
			}
		}

		// Reached when a buff's target is not handled in its branch, or when no case matches.
		// PlayUnitSkillBuffAnim treats null as nothing to play.
		return null;
	}

	/// <summary>
	/// Splits on commas and parses each piece as an int. Example: "1,3,5" gives {1, 3, 5}. Any
	/// piece that is not an integer makes int.Parse throw.
	/// </summary>
	static int[] ConvertCSV( string csv ) {
		var targetNoStrings = csv.Split( ',' );
		if ( targetNoStrings == null || targetNoStrings.Length <= 0 ) {
			return null;
		}

		var targetNos = new List<int>();

		foreach ( var noString in targetNoStrings ) {
			var no = int.Parse( noString );
			targetNos.Add( no );
		}

		return targetNos.ToArray();
	}

	public static void PlayUnitSkillNameAnim( CombatUnitObj unit, CombatView combatView ) {
		// This guard covers the unguarded GetUnitSkill call inside CreateUnitSkillNameAnim.
		if ( IsUnitOwnAnySkills( unit ) == false ) {
			return;
		}

		CreateUnitSkillNameAnim( unit, combatView );
	}

	/// <summary>
	/// Spawns one cut-in per target, choosing the up or down prefab from the skill owner's type.
	/// Types other than Buff and Debuff spawn nothing.
	/// </summary>
	static void PlayUnitSkillBuffAnim( CombatUnitObj skillUnit, CombatUnitObj[] targetUnits, CombatView combatView ) {
		if ( targetUnits == null ) {
			return;
		}

		var type = GetUnitSkillType( skillUnit );

		if ( type == Type.Buff ) {
			foreach ( var target in targetUnits ) {
				CreateUnitBuffAnim( skillUnit, target, combatView );
			}
		} else if ( type == Type.Debuff ) {
			foreach ( var target in targetUnits ) {
				CreateUnitDebuffAnim( skillUnit, target, combatView );
			}
		}
	}

	/// <summary>
	/// Spawns the side-specific skill-name cut-in and places it at the owner's slot. Headquarters
	/// units never show one.
	/// </summary>
	public static void CreateUnitSkillNameAnim( CombatUnitObj unit, CombatView combatView ) {
		if ( unit.Data.unitType == UnitDef.UnitType.Headquarters ) {
			return;
		}

		GameObject go = null;
		if ( unit.position == CombatUnitObj.Position.Player ) {
			go = GameObject.Instantiate( Resources.Load<GameObject>( "Prefabs/CombatView/CharacterCutIn/PlayerSkillActivate" ) );
		}
		if ( unit.position == CombatUnitObj.Position.Enemy ) {
			go = GameObject.Instantiate( Resources.Load<GameObject>( "Prefabs/CombatView/CharacterCutIn/EnemySkillActivate" ) );
		}
		// Destruction is scheduled before setup, so the instance disappears after 3 seconds even
		// when combatView is null and it is left unparented.
		GameObject.Destroy( go, 3.0f );

		if ( combatView != null ) {
			// After parenting, scale and position are reset so the prefab sits at the view's
			// origin before its children are placed.
			go.transform.SetParent( combatView.transform );
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;

			var baseRectTran = go.transform.Find( "Canvas/basePanel" ).GetComponent<RectTransform>();

			var lblSkillName = go.transform.Find( "Canvas/basePanel/lblSkillName" ).GetComponent<Text>();
			// Reads skill[0] without a guard, so a caller must confirm the unit owns skills.
			lblSkillName.text = GetUnitSkill( unit ).title;

			if ( unit.position == CombatUnitObj.Position.Player ) {
				// idx - 1 indexes the seven-entry tables, so idx must be 1 to 7.
				baseRectTran.anchoredPosition = PlayerSkillNamePos[unit.Data.idx - 1];
				// Here the Effect child is set by world position, while the buff and debuff anims
				// set it as a local position.
				go.transform.Find( "Effect" ).transform.position = PlayerIconEffectPos[unit.Data.idx - 1];
			}

			if ( unit.position == CombatUnitObj.Position.Enemy ) {
				baseRectTran.anchoredPosition = EnemySkillNamePos[unit.Data.idx - 1];
				go.transform.Find( "Effect" ).transform.position = EnemyIconEffectPos[unit.Data.idx - 1];
			}
		}
	}

	/// <summary>
	/// Shows a buff cut-in at the target's slot, using the skill owner's icon. It does nothing for
	/// a null target or a Headquarters owner.
	/// </summary>
	public static void CreateUnitBuffAnim( CombatUnitObj skillUnit, CombatUnitObj targetUnit, CombatView combatView ) {
		if ( targetUnit == null ) {
			return;
		}

		if ( skillUnit.Data.unitType == UnitDef.UnitType.Headquarters ) {
			return;
		}

		var filePath = string.Empty;
		filePath = "Prefabs/CombatView/CharacterCutIn/SkillDetailUp";

		// Destruction after 3 seconds is scheduled whether or not combatView is given.
		GameObject go = GameObject.Instantiate( Resources.Load<GameObject>( filePath ) );
		GameObject.Destroy( go, 3.0f );

		if ( combatView != null ) {
			go.transform.SetParent( combatView.transform );
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;

			var baseRectTran = go.transform.Find( "Canvas/basePanel" ).GetComponent<RectTransform>();
			var skillIcon = go.transform.Find( "Skill_Icon" ).GetComponent<SpriteRenderer>();
			var Effect = go.transform.Find( "Effect" ).GetComponent<ParticleSystem>();
			var AnimObj = go.transform.Find( "Anim" ).gameObject;
			var lblSkillDetail = go.transform.Find( "Canvas/basePanel/lblSkillDetail" ).GetComponent<Text>();

			// Atk or Hp の部分に対象スキル名をいれる。
			lblSkillDetail.text = CombatSkillDef.GetUnitSkillInfo( skillUnit );
			// The label is shown empty: this assignment replaces the info text set on the line
			// above.
			lblSkillDetail.text = string.Empty;


			// The icon comes from the owner's skill kind and can be null for Kind.None.
			skillIcon.sprite = GetSkillIcon( skillUnit );

			// Placement follows the target's side and slot, not the skill owner's.
			if ( targetUnit.position == CombatUnitObj.Position.Player ) {
				baseRectTran.anchoredPosition = PlayerSkillNamePos[targetUnit.Data.idx - 1];
				Effect.transform.localPosition = PlayerIconEffectPos[targetUnit.Data.idx - 1];
				AnimObj.transform.localPosition = PlayerSkillIconAnimPos[targetUnit.Data.idx - 1];
				skillIcon.transform.localPosition = PlayerSkillIconPos[targetUnit.Data.idx - 1];
			}
			if ( targetUnit.position == CombatUnitObj.Position.Enemy ) {
				baseRectTran.anchoredPosition = EnemySkillNamePos[targetUnit.Data.idx - 1];
				Effect.transform.localPosition = EnemyIconEffectPos[targetUnit.Data.idx - 1];
				AnimObj.transform.localPosition = EnemySkillIconAnimPos[targetUnit.Data.idx - 1];
				skillIcon.transform.localPosition = EnemySkillIconPos[targetUnit.Data.idx - 1];
			}
		}
	}

	/// <summary>
	/// Builds the same up cut-in as CreateUnitBuffAnim, but always with the zenkaryoku icon and
	/// with no skill owner. For that reason there is no Headquarters check.
	/// </summary>
	public static void CreateRaidFinalTurnBuffAnim( CombatUnitObj targetUnit, CombatView combatView ) {
		if ( targetUnit == null ) {
			return;
		}

		var filePath = string.Empty;
		filePath = "Prefabs/CombatView/CharacterCutIn/SkillDetailUp";

		GameObject go = GameObject.Instantiate( Resources.Load<GameObject>( filePath ) );
		GameObject.Destroy( go, 3.0f );

		if ( combatView != null ) {
			go.transform.SetParent( combatView.transform );
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;

			var baseRectTran = go.transform.Find( "Canvas/basePanel" ).GetComponent<RectTransform>();
			var skillIcon = go.transform.Find( "Skill_Icon" ).GetComponent<SpriteRenderer>();
			var Effect = go.transform.Find( "Effect" ).GetComponent<ParticleSystem>();
			var AnimObj = go.transform.Find( "Anim" ).gameObject;
			var lblSkillDetail = go.transform.Find( "Canvas/basePanel/lblSkillDetail" ).GetComponent<Text>();

			lblSkillDetail.text = string.Empty;

			skillIcon.sprite = GetZenKaryokuIcon();

			if ( targetUnit.position == CombatUnitObj.Position.Player ) {
				baseRectTran.anchoredPosition = PlayerSkillNamePos[targetUnit.Data.idx - 1];
				Effect.transform.localPosition = PlayerIconEffectPos[targetUnit.Data.idx - 1];
				AnimObj.transform.localPosition = PlayerSkillIconAnimPos[targetUnit.Data.idx - 1];
				skillIcon.transform.localPosition = PlayerSkillIconPos[targetUnit.Data.idx - 1];
			}
			if ( targetUnit.position == CombatUnitObj.Position.Enemy ) {
				baseRectTran.anchoredPosition = EnemySkillNamePos[targetUnit.Data.idx - 1];
				Effect.transform.localPosition = EnemyIconEffectPos[targetUnit.Data.idx - 1];
				AnimObj.transform.localPosition = EnemySkillIconAnimPos[targetUnit.Data.idx - 1];
				skillIcon.transform.localPosition = EnemySkillIconPos[targetUnit.Data.idx - 1];
			}
		}
	}

	/// <summary>
	/// Counterpart of CreateUnitBuffAnim using the SkillDetailDown prefab. combatView defaults to
	/// null, in which case the instance stays unparented and unplaced.
	/// </summary>
	public static void CreateUnitDebuffAnim( CombatUnitObj skillUnit, CombatUnitObj targetUnit, CombatView combatView = null ) {
		if ( targetUnit == null ) {
			return;
		}

		if ( skillUnit.Data.unitType == UnitDef.UnitType.Headquarters ) {
			return;
		}

		var filePath = string.Empty;

		filePath = "Prefabs/CombatView/CharacterCutIn/SkillDetailDown";

		GameObject go = GameObject.Instantiate( Resources.Load<GameObject>( filePath ) );
		GameObject.Destroy( go, 3.0f );

		if ( combatView != null ) {
			go.transform.SetParent( combatView.transform );
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;

			var baseRectTran = go.transform.Find( "Canvas/basePanel" ).GetComponent<RectTransform>();
			var skillIcon = go.transform.Find( "Skill_Icon" ).GetComponent<SpriteRenderer>();
			var Effect = go.transform.Find( "Effect" ).GetComponent<ParticleSystem>();
			var AnimObj = go.transform.Find( "Anim" ).gameObject;
			var lblSkillDetail = go.transform.Find( "Canvas/basePanel/lblSkillDetail" ).GetComponent<Text>();

			// Atk or Hp の部分に対象スキル名をいれる。
			lblSkillDetail.text = CombatSkillDef.GetUnitSkillInfo( skillUnit );
			// As in the buff anim, this leaves the label empty in place of the info text.
			lblSkillDetail.text = string.Empty;

			skillIcon.sprite = GetSkillIcon( skillUnit );

			if ( targetUnit.position == CombatUnitObj.Position.Player ) {
				baseRectTran.anchoredPosition = PlayerSkillNamePos[targetUnit.Data.idx - 1];
				Effect.transform.localPosition = PlayerIconEffectPos[targetUnit.Data.idx - 1];
				AnimObj.transform.localPosition = PlayerSkillIconAnimPos[targetUnit.Data.idx - 1];
				skillIcon.transform.localPosition = PlayerSkillIconPos[targetUnit.Data.idx - 1];
			}
			if ( targetUnit.position == CombatUnitObj.Position.Enemy ) {
				baseRectTran.anchoredPosition = EnemySkillNamePos[targetUnit.Data.idx - 1];
				Effect.transform.localPosition = EnemyIconEffectPos[targetUnit.Data.idx - 1];
				AnimObj.transform.localPosition = EnemySkillIconAnimPos[targetUnit.Data.idx - 1];
				skillIcon.transform.localPosition = EnemySkillIconPos[targetUnit.Data.idx - 1];
			}
		}
	}

	// レイド対応 ターンスキル（全力将鼓）用のエフェクト
	public static void CreateRaidBossDebuffAnim( CombatView combatView ) {
		var filePath = string.Empty;

		filePath = "Prefabs/CombatView/CharacterCutIn/SkillDetailDown";

		GameObject go = GameObject.Instantiate( Resources.Load<GameObject>( filePath ) );
		GameObject.Destroy( go, 3.0f );

		// The UnityEngine.Object bool conversion is false for null and for destroyed objects, so a
		// destroyed view is also skipped.
		if ( (bool)combatView != false ) {
			go.transform.SetParent( combatView.transform );
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = new Vector3( 6.0f, 3.0f, 0 );

			var skillIcon = go.transform.Find( "Skill_Icon" ).GetComponent<SpriteRenderer>();
			var lblSkillDetail = go.transform.Find( "Canvas/basePanel/lblSkillDetail" ).GetComponent<Text>();

			// Atk or Hp の部分に対象スキル名をいれる。
			lblSkillDetail.text = string.Empty;

			skillIcon.sprite = GetZenKaryokuIcon();
			skillIcon.transform.localPosition = Vector3.left;
		}
	}

	/// <summary>
	/// Loads the sprite through Resources on every call.
	/// </summary>
	public static Sprite GetZenKaryokuIcon() {
		return Resources.Load<Sprite>( "Images/CombatView/Skill/zenkaryoku" );
	}

	/// <summary>
	/// Maps the owner's skill kind to a combat sprite. Kind.None, which includes units with no
	/// skills, gives null, and kinds without a case fall to the default sprite. Several kinds share
	/// one sprite.
	/// </summary>
	public static Sprite GetSkillIcon( CombatUnitObj unit ) {
		var skillKind = CombatSkillDef.GetUnitSkillKind( unit );
		switch ( skillKind ) {
			// 攻撃アップ
			case CombatSkillDef.Kind.None:
				return null;
			case CombatSkillDef.Kind.AtkAll:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/zenkaryoku" );
			case CombatSkillDef.Kind.AtkSol:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/taihoheikaryoku" );
			case CombatSkillDef.Kind.AtkAmr:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/taisoukoukaryoku" );
			case CombatSkillDef.Kind.AtkFly:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/taikoukuukaryoku" );
			case CombatSkillDef.Kind.Hp:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/taikyuu" );
			case CombatSkillDef.Kind.Def:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/soukou" );
			case CombatSkillDef.Kind.Cpt:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/rokaku" );
			case CombatSkillDef.Kind.Avo:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/kaihi" );
			case CombatSkillDef.Kind.Hit:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/meichuu" );
			case CombatSkillDef.Kind.Luk:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/kaihi" );
			case CombatSkillDef.Kind.Mikiri:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/soukou" );
			case CombatSkillDef.Kind.Saisei:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/taikyuu" );
			case CombatSkillDef.Kind.Shuuchuu:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/meichuu" );
			case CombatSkillDef.Kind.KouhanKyouka:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/zenkaryoku" );
			case CombatSkillDef.Kind.Konjou:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/zenkaryoku" );
			case CombatSkillDef.Kind.KouhanKyoukaZentai:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/zenkaryoku" );
			case CombatSkillDef.Kind.ZoukaSoukouKyouka:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/soukou" );
			case CombatSkillDef.Kind.Move:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/tosyou" );

			default:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/zenkaryoku" );
		}
	}

	/// <summary>
	/// Unlike GetSkillIcon, target changes the result here, but only for Hp. Luk, ZoukaSoukouKyouka
	/// and Hp aimed at PlayerHQ use skill-tree icons, and Move has no case, so it gets the default.
	/// </summary>
	public static Sprite GetSkillListIcon( CombatSkillDef.Kind kind, CombatSkillDef.Target target ) {
		switch ( kind ) {
			// 攻撃アップ
			case CombatSkillDef.Kind.None:
				return null;
			case CombatSkillDef.Kind.AtkAll:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/zenkaryoku" );
			case CombatSkillDef.Kind.AtkSol:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/taihoheikaryoku" );
			case CombatSkillDef.Kind.AtkAmr:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/taisoukoukaryoku" );
			case CombatSkillDef.Kind.AtkFly:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/taikoukuukaryoku" );
			case CombatSkillDef.Kind.Hp:
				if ( target == CombatSkillDef.Target.PlayerHQ ) {
					return Resources.Load<Sprite>( "Images/UnitOrganizationView/PvP/SkillTree/icon/icon_07" );
				} else {
					return Resources.Load<Sprite>( "Images/CombatView/Skill/taikyuu" );
				}
			case CombatSkillDef.Kind.Def:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/soukou" );
			case CombatSkillDef.Kind.Cpt:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/rokaku" );
			case CombatSkillDef.Kind.Avo:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/kaihi" );
			case CombatSkillDef.Kind.Hit:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/meichuu" );
			case CombatSkillDef.Kind.Luk:
				return Resources.Load<Sprite>( "Images/UnitOrganizationView/PvP/SkillTree/icon/icon_12" );
			case CombatSkillDef.Kind.Mikiri:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/soukou" );
			case CombatSkillDef.Kind.Saisei:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/taikyuu" );
			case CombatSkillDef.Kind.Shuuchuu:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/meichuu" );
			case CombatSkillDef.Kind.KouhanKyouka:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/zenkaryoku" );
			case CombatSkillDef.Kind.Konjou:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/zenkaryoku" );
			case CombatSkillDef.Kind.KouhanKyoukaZentai:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/zenkaryoku" );
			case CombatSkillDef.Kind.ZoukaSoukouKyouka:
				return Resources.Load<Sprite>( "Images/UnitOrganizationView/PvP/SkillTree/icon/icon_08" );

			default:
				return Resources.Load<Sprite>( "Images/CombatView/Skill/zenkaryoku" );
		}
	}
#endregion

#region *** 列挙型 - CombatUnitObjスキル定義 ***//
	/// <summary>
	/// Values match the raw int in each skill entry's kind field, which is compared as (int)kind.
	/// Values 1 to 10 are stat kinds and 51 and above are special kinds.
	/// </summary>
	public enum Kind {
		None = 0,
		AtkAll = 1, AtkSol = 2, AtkAmr = 3, AtkFly = 4,
		Hp = 5, Def = 6, Cpt = 7,
		Avo = 8, Hit = 9, Luk = 10,
		Mikiri = 51,
		Saisei = 52,
		Shuuchuu = 53,
		KouhanKyouka = 54,
		Konjou = 55,
		KouhanKyoukaZentai = 56,
		ZoukaSoukouKyouka = 57,
		Move = 58,
		KouhanKyoukaKoguraSp = 61,
		KouhanKyoukaAsakaSp = 62,
	};

	/// <summary>
	/// Values match the raw target int in each skill entry. GetBuffTargetUnits reads the Player*
	/// and Enemy* names relative to the skill owner's side. PlayerFlyAll is 21 and EnemyFlyAll is
	/// 20.
	/// </summary>
	public enum Target {
		None = 0,
		PlayerAll = 1,
		PlayerLeader = 2,
		PlayerSelf = 3,
		PlayerBase = 4,
		PlayerWeapon = 5,
		PlayerSol = 6,
		PlayerAmr = 7,
		PlayerFly = 8,
		PlayerHQ = 9,
		EnemyAll = 11,
		EnemyLeader = 12,
		EnemySelf = 13,
		EnemyBase = 14,
		EnemyWeapon = 15,
		EnemySol = 16,
		EnemyAmr = 17,
		EnemyFly = 18,
		EnemyHQ = 19,
		PlayerFlyAll = 21,
		EnemyFlyAll = 20,
		PlayerAndHQAll = 22,
		PlayerSelfAndHQ = 23,
		PlayerGarrisonWithoutFlying = 24,
		PlayerGarrisonAndArmorWG = 25,
		EnemyMechanical = 34,
		EnemyWithoutLeader = 35,
		EnemyLeaderAndSol = 38,
	}

	/// <summary>
	/// Only Buff and Debuff drive target effects in this class. Battle is not checked anywhere
	/// here.
	/// </summary>
	public enum Type {
		None = 0,
		Buff = 1,
		Debuff = 2,
		Battle = 3,
	}
	#endregion

#region *** SPスキルガチャパック向けパワーバランス変動 ***//
	/// <summary>
	/// ファクター プロパティ
	/// </summary>
	public class SPSkillFactor {
		// 攻撃側攻撃力ボーナス率
		public float attackerAtkWeight;

		// 攻撃側命中率ボーナス率
		public float attackerHitWeight;

		// 対象側攻撃力ボーナス率
		public float targetAtkWeight;

		// 対象側命中率ボーナス率
		public float targetHitWeight;

		/// <summary>
		/// 攻撃側ユニットと、対象側ユニットにSPスキルがあるかないか判定して最後にスキル効果値を返すコンストラクタ。
		/// </summary>
		/// <param name="attackUnit">攻撃ユニット</param>
		/// <param name="targetUnit">対象ユニット</param>
		public SPSkillFactor( CombatUnitObj attackUnit, CombatUnitObj targetUnit ) {
			// All four weights start at 1, a neutral multiplier, so a unit with no matching kind
			// leaves stats unchanged.
			attackerAtkWeight =
				attackerHitWeight =

					targetAtkWeight =
					targetHitWeight = 1f;

			if ( attackUnit != null ) {
				// The kind comes from the attacker's skill[0]. Most cases add val2 as a
				// percentage: val2 = 25 gives 1.25.
				switch ( CombatSkillDef.GetUnitSkillKind( attackUnit ) ) {
					// 敵値 - 命中 - 自身
					case Kind.Shuuchuu:
						// val3 is added without the 0.01 scale. Example: val3 = 5 makes
						// attackerHitWeight 6.
						attackerHitWeight += CombatSkillDef.GetUnitSkillVal( attackUnit, 3 );
						break;
					// 精鋭 - 攻撃 - 自身
					case Kind.Konjou:
						attackerAtkWeight += 0.01f * CombatSkillDef.GetUnitSkillVal( attackUnit, 2 );
						break;
					// 可倍将鼓 - 攻撃 - 自身
					case Kind.KouhanKyouka:
						attackerAtkWeight += 0.01f * CombatSkillDef.GetUnitSkillVal( attackUnit, 2 );
						break;
					// 全隊可倍将鼓 - 攻撃 - 自身
					case Kind.KouhanKyoukaZentai:
						attackerAtkWeight += 0.01f * CombatSkillDef.GetUnitSkillVal( attackUnit, 2 );
						break;
					// 全隊可倍将鼓 - 攻撃 - 自身
					case Kind.KouhanKyoukaKoguraSp:
						attackerAtkWeight += 0.01f * CombatSkillDef.GetUnitSkillVal( attackUnit, 2 );
						break;
					// This kind leaves the weight at 1; IsTurnSkillJudgeAndEnchant computes its
					// weights from val2 and val3 directly.
					case Kind.KouhanKyoukaAsakaSp:
						break;
				}
			}

			// Only Mikiri is checked for the target, and that case leaves attackerAtkWeight as it
			// was. targetAtkWeight and targetHitWeight stay at 1 in every path shown.
			if ( targetUnit != null ) {
				var cUnit = CombatSkillDef.GetUnitSkillKind( targetUnit );
				switch ( cUnit ) {
					// 見切り - 防御 - 敵
					case Kind.Mikiri:
						attackerAtkWeight = attackerAtkWeight;
						break;
				}
			}
		}
	}
	#endregion

}
