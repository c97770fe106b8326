/*
 * Plain data holders for the outcome of a finished combat: ResCombatResult, ResPVPResult and
 * ResRaidResult are the top-level records, and the other classes are nested pieces they reference,
 * such as Member rows, Player progress, Cap_id pairs and point breakdowns. None of the classes has
 * a constructor, initializer or method, so each reference-typed member, including every List,
 * starts as null and every int as zero until a caller assigns it. The three result types repeat
 * members with the same names and types (isWin, closeReason, member, rwd) but share no base class,
 * so code handling all three must treat each one separately.
 */
using System.Collections.Generic;

namespace Quarotor.Common.Network.CombatResult {
    /// <summary>
    /// Holds both the player's side (member, player, win_exp) and the opposing side (enemyMember
    /// plus the Enemy* members), and both lists use the same Member type.
    /// </summary>
    public class ResCombatResult {
        public bool isWin { get; set; }
        public CombatDef.CombatCloseReason closeReason { get; set; }
        public CombatDef.CombatMode combatMode { get; set; }
        public string EnemyPlayerName { get; set; }
        public int EnemYPlayerLv { get; set; }
        public string EnemyPlaeyerTitle { get; set; }
        public int gridChipType { get; set; }
        public int raidTrg { get; set; }
        public List<Member> enemyMember { get; set; }
        public int win_exp { get; set; }
        public Player player { get; set; }
        public int drop_id { get; set; }
        public string drop_name { get; set; }
        public string drop_img { get; set; }
        public string drop_voice { get; set; }
        public int drop_kind { get; set; }
        /// <summary>
        /// Because this is a list, one result may hold zero, one or many before/after pairs; if it
        /// was never assigned it is null rather than empty, so check for null before iterating.
        /// </summary>
        public List<Cap_id> cap_id { get; set; }
        public Liberate liberate { get; set; }
        public List<Member> member { get; set; }
        public ReidBossApper raid { get; set; }
        public List<RewardItem> rwd { get; set; }
        public EventPoint pt { get; set; }
        public int is_adv { get; set; }
    }

    /// <summary>
    /// total, win, rate and bonus are separate ints with no rule linking them, so nothing here
    /// computes total from the others and readers take each value as assigned.
    /// </summary>
    public class EventPoint {
        public int flg { get; set; }
        public int total { get; set; }
        public int win { get; set; }
        public int rate { get; set; }
        public int bonus { get; set; }
        public List<EvPtDetail> dtl { get; set; }
        public string charaCid { get; set; }
    }

    public class EvPtDetail {
        public string img { get; set; }
        public string name { get; set; }
        public int kind { get; set; }
        public int pt { get; set; }
    }

    public class ReidBossApper {
        public int state { get; set; }
        public int lv { get; set; }
        public string name { get; set; }
        public string img { get; set; }
        public string voice { get; set; }
    }

    public class Player {
        public int lv { get; set; }
        public int start_p { get; set; }
        public int gain_p { get; set; }
    }

    public class Cap_id {
        public int before_id { get; set; }
        public string before_img { get; set; }
        public int after_id { get; set; }
        public string after_name { get; set; }
        public string after_img { get; set; }
        public string after_voice { get; set; }
    }

    public class Liberate {
        public int state { get; set; }
        public int sortie_id { get; set; }
        public string sortie_name { get; set; }
        public int pref_id { get; set; }
        public string pref_name { get; set; }
    }

    /// <summary>
    /// One unit row shared by allies and enemies in every result type in this file; state and kind
    /// use UnitDef enums, while the other numbers are plain ints with no range enforced here.
    /// </summary>
    public class Member {
        public int idx { get; set; }
        public int hp_p { get; set; }
        public int start_p { get; set; }
        public int gain_p { get; set; }
        public int start_lv { get; set; }
        public int mvp { get; set; }
        public List<PvPSkill_Prm> skill { get; set; }
        public UnitDef.UnitState state { get; set; }
        public UnitDef.UnitKind kind { get; set; }
        public string nickName { get; set; }
        public string imgID { get; set; }
        public string voiceID { get; set; }
        public int exp { get; set; }
        public int mrg { get; set; }
    }

    /// <summary>
    /// The PvP counterpart of ResCombatResult: it has no drop, capture or liberate members and adds
    /// leader, a ClassResult under result and a GetPoint under point.
    /// </summary>
    public class ResPVPResult {
        public bool isWin { get; set; }
        public List<Member> member { get; set; }
        public List<Member> enemyMember { get; set; }
        public string EnemyPlayerName { get; set; }
        public int EnemYPlayerLv { get; set; }
        public string EnemyPlaeyerTitle { get; set; }
        public string EnemyPlayerUnitName { get; set; }
        public CombatDef.CombatCloseReason closeReason { get; set; }
        public int gridChipType { get; set; }
        public int leader { get; set; }
        public ClassResult result { get; set; }
        public GetPoint point { get; set; }
        public List<RewardItem> rwd { get; set; }
    }

    /// <summary>
    /// Here raid is a RaidInfo, a different type from the ReidBossApper that ResCombatResult also
    /// names raid, so the two members cannot be swapped.
    /// </summary>
    public class ResRaidResult {
        public int win_exp { get; set; }
        public Player player { get; set; }
        public List<Cap_id> cap_id { get; set; }
        public List<Member> member { get; set; }
        public bool isWin { get; set; }
        public CombatDef.CombatCloseReason closeReason { get; set; }
        public CombatDef.CombatMode combatMode { get; set; }
        public List<RewardItem> rwd { get; set; }
        public RaidInfo raid { get; set; }
    }

    public class RaidInfo {
        public RaidBossInfo boss_info { get; set; }
        public int dmg { get; set; }
        public int dmg_total { get; set; }
        public string discoverer { get; set; }
        public int relation { get; set; }
        public ResRaidReward rwd { get; set; }
    }

    public class RaidBossInfo {
        public int lv { get; set; }
        public string name { get; set; }
        public string img { get; set; }
        public string voice { get; set; }
    }

    /// <summary>
    /// is_up is held as an int, not a bool, and this class does not restrict it to any set of
    /// values.
    /// </summary>
    public class ClassResult {
        public int cls_now { get; set; }
        public int cls_next { get; set; }
        public int is_up { get; set; }
    }

    /// <summary>
    /// total sits beside win, bonus, entry and dtl, and no code here ties it to their sum.
    /// </summary>
    public class GetPoint {
        public int win { get; set; }
        public int bonus { get; set; }
        public int entry { get; set; }
        public List<DetailPoint> dtl { get; set; }
        public int total { get; set; }
    }

    public class DetailPoint {
        public string name { get; set; }
        public int pt { get; set; }
    }
}
