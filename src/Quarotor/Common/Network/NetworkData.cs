/*
 * Plain data holders with no behavior: root classes such as HomeDat, PBattalionRoot,
 * EBattalionRoot, RecordRoot and the result, takeover, serial-code and VM classes are built from
 * the smaller classes declared alongside them. Most members are auto-properties, but the three
 * limited-gacha classes, SerialCodeFinishRes, SerialCodeFinishStruct, the VM classes and
 * OrderData.num use public fields instead, which matters to any code that reflects over properties
 * only. No member has an initializer, so unset lists, arrays and nested objects are null and
 * numbers are zero. Several shapes are reused across roots: PlayerAbility appears in both HomeDat
 * and Enemy_Unit, UnitMember and BossMember in both Enemy_Unit and RaidEnemyInfo, and
 * LoginBonusItem in each login-bonus type.
 */
using System.Collections.Generic;

namespace Quarotor.Common.Network {
    /// <summary>
    /// Has fewer members than PostPVPResult: opid and a unit list, but no capture list, item or
    /// headquarters values.
    /// </summary>
    public class PostManeuverResult {
        public int tkn { get; set; }
        public int res { get; set; }
        public int dtl { get; set; }
        public int opid { get; set; }
        public List<CombatResultUnit> unit { get; set; }
    }

    /// <summary>
    /// hq_hp and hq_maxhp are independent ints, and nothing here keeps hq_hp within 0..hq_maxhp, so
    /// any such bound has to be applied by whoever fills them.
    /// </summary>
    public class PostPVPResult {
        public int tkn { get; set; }
        public int res { get; set; }
        public int dtl { get; set; }
        public int sortieid { get; set; }
        public List<CapturedUnit> cap { get; set; }
        public List<CombatResultUnit> unit { get; set; }
        public CombatItem item { get; set; }
        public int hq_hp { get; set; }
        public int hq_maxhp { get; set; }
        public int turn { get; set; }
        public int enemy_num { get; set; }
    }

    /// <summary>
    /// Unlike the other two Post*Result classes it has no tkn member, and its unit list uses
    /// CombatRaidResultUnit instead of CombatResultUnit.
    /// </summary>
    public class PostRaidResult {
        public int res { get; set; }
        public int dtl { get; set; }
        public List<CapturedUnit> cap { get; set; }
        public List<CombatRaidResultUnit> unit { get; set; }
        public int rbid { get; set; }
        public int rbdid { get; set; }
        /// <summary>
        /// The @ prefix is not part of the name: reflection and nameof both see this member as add.
        /// </summary>
        public int @add { get; set; }
    }

    public class PostBattleProgress {
        public List<CombatResultUnit> unit { get; set; }
        public CombatItem item { get; set; }
    }

    /// <summary>
    /// PostLimitedGachaList and PostLimitedGachaMake declare the same two public fields but are
    /// separate types, so an instance of one cannot be passed where the other is expected;
    /// PostLimited10ShotGachaMake keeps only gid.
    /// </summary>
    public class PostLimitedGachaList {
        public int idx;
        public int gid;
    }

    public class PostLimitedGachaMake {
        public int idx;
        public int gid;
    }

    public class PostLimited10ShotGachaMake {
        public int gid;
    }

    /// <summary>
    /// Has no members, so an instance carries nothing but its type.
    /// </summary>
    public class ReqRepairUnitsAll {
    }

    /// <summary>
    /// flg, flg_item and flg_mat are separate ints with no rule among them here, item_have is not
    /// checked against item_need, and mat is null unless assigned.
    /// </summary>
    public class ResRepairUnitsAll {
        public int flg { get; set; }
        public int flg_item { get; set; }
        public int flg_mat { get; set; }
        public int item_have { get; set; }
        public int item_need { get; set; }
        public Mat mat { get; set; }
    }

    public class SessionRes {
        public string gsid { get; set; }
    }

    public class PlayuerCheckRes {
        public string pid { get; set; }
        public int sel { get; set; }
        public int btl { get; set; }
        public string icd { get; set; }
    }

    /// <summary>
    /// Shares the api_res member name and Api_Res type with the takeover responses further down.
    /// </summary>
    public class PlayerMakeRes {
        public Api_Res api_res { get; set; }
        public string uid { get; set; }
        public string icd { get; set; }
    }

    /// <summary>
    /// The largest root class: it gathers the line lists (make, repair, dispatch, dispatch_res),
    /// materials, login-bonus objects, event and news lists, count/limit pairs, abilities, orders,
    /// and PvP and raid objects into one object, and each nested object or list stays null until
    /// assigned.
    /// </summary>
    public class HomeDat {
        public string name { get; set; }
        public int lv { get; set; }
        public string title { get; set; }
        public Leader leader { get; set; }
        public List<InvestigationLineInfo> make { get; set; }
        public List<RepairLineInfo> repair { get; set; }
        public List<DispatchInfo> dispatch { get; set; }
        public List<DispatchResult> dispatch_res { get; set; }
        public MaterialData mat { get; set; }
        public HomeFurnitures furnitures { get; set; }
        public int tuto { get; set; }
        public int rct { get; set; }
        public int tkn { get; set; }
        /// <summary>
        /// These rows use the nested NewsRowData type declared inside HMPopupScrollNews, not the
        /// NewsInfo class defined in this file.
        /// </summary>
        public List<HMPopupScrollNews.NewsRowData> news { get; set; }
        public LoginBonusInfo lgin { get; set; }
        /// <summary>
        /// cml, cml_extra and cml_rk all use TotalLoginBonusInfo, so any change to that class
        /// changes all three.
        /// </summary>
        public TotalLoginBonusInfo cml { get; set; }
        public TotalLoginBonusInfo cml_extra { get; set; }
        public TotalLoginBonusInfo cml_rk { get; set; }
        public LoginStampCardInfo stamp { get; set; }
        public MissionBingoInfo bng { get; set; }
        public List<EventInfo> evnt { get; set; }
        /// <summary>
        /// chara_num/chara_max and arms_num/arms_max are stored as pairs, and nothing here keeps
        /// the first of each pair at or below the second.
        /// </summary>
        public int chara_num { get; set; }
        public int chara_max { get; set; }
        public int arms_num { get; set; }
        public int arms_max { get; set; }
        public HomeAdventure adv { get; set; }
        public List<PlayerAbility> abl { get; set; }
        public string ebb { get; set; }
        public OrderData odr { get; set; }
        public HomePVPInfo pvp { get; set; }
        public HomeRaid raid { get; set; }
        public RaidAlarm alarm { get; set; }
    }

    public class Leader {
        public int uid { get; set; }
        public string name { get; set; }
        public string img { get; set; }
        public string voice { get; set; }
        public int state { get; set; }
        public int mrg { get; set; }
    }

    /// <summary>
    /// MaterialData and MagumaMaterial hold the same three ints in a different order; they are
    /// distinct types with no conversion between them, and the Mat type used elsewhere in this file
    /// is a third one.
    /// </summary>
    public class MaterialData {
        public int amm { get; set; }
        public int fuel { get; set; }
        public int steel { get; set; }
    }

    public class InvestigationLineInfo {
        public int idx { get; set; }
        public int remain { get; set; }
        public int fin { get; set; }
    }

    public class RepairLineInfo {
        public int idx { get; set; }
        public int remain { get; set; }
        public int uid { get; set; }
        public string res { get; set; }
    }

    public class DispatchInfo {
        public int uno { get; set; }
        public int res { get; set; }
        public int remain { get; set; }
    }

    public class HMOrderInfo {
        public int cmp { get; set; }
        public string name { get; set; }
        public int rate { get; set; }
        public int type { get; set; }
        public string detail { get; set; }
    }

    /// <summary>
    /// member is a List&lt;int&gt; of bare numbers, unlike the object lists elsewhere, and gain
    /// holds a DispatchGain whose two item slots are themselves different types.
    /// </summary>
    public class DispatchResult {
        public List<int> member { get; set; }
        public int res { get; set; }
        public int uno { get; set; }
        public int remain { get; set; }
        public int did { get; set; }
        public DispatchGain gain { get; set; }
        public string name { get; set; }
        public string leader { get; set; }
        public int mrg { get; set; }
    }

    public class DispatchGain {
        public int amm { get; set; }
        public int fuel { get; set; }
        public int steel { get; set; }
        public int exp { get; set; }
        public int coin { get; set; }
        /// <summary>
        /// Item_1 and Item_2 declare identical members but are unrelated types, so neither can be
        /// assigned to the other or handled through a shared base without conversion code.
        /// </summary>
        public Item_1 item_1 { get; set; }
        public Item_2 item_2 { get; set; }
    }

    public class HomeAdventure {
        /// <summary>
        /// The member's name is file; the @ only escapes the contextual keyword.
        /// </summary>
        public string @file { get; set; }
        public int flg { get; set; }
    }

    /// <summary>
    /// HomePVPInfo and HomeRaid both use CostInfo for life.
    /// </summary>
    public class HomePVPInfo {
        public PVPOpen info { get; set; }
        public CostInfo life { get; set; }
        public CoolTime cool { get; set; }
    }

    public class HomeRaid {
        public CostInfo life { get; set; }
        public int rescue { get; set; }
    }

    /// <summary>
    /// is_open is an int, not a bool, and this class places no limit on its value.
    /// </summary>
    public class PVPOpen {
        public int is_open { get; set; }
    }

    public class PlayerAbility {
        public string info { get; set; }
        public int kind { get; set; }
        public int lv { get; set; }
        public string name { get; set; }
        public int target { get; set; }
        public int type { get; set; }
    }

    public class Item_1 {
        public int id { get; set; }
        public int type { get; set; }
        public int num { get; set; }
        public int rate { get; set; }
        public string name { get; set; }
    }

    public class Item_2 {
        public int id { get; set; }
        public int type { get; set; }
        public int num { get; set; }
        public int rate { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// EBattalionRoot and PBattalionRoot each wrap a single object: enemy_unit (an Enemy_Unit)
    /// here, and unit (a Battalion) there.
    /// </summary>
    public class EBattalionRoot {
        public Enemy_Unit enemy_unit { get; set; }
    }

    /// <summary>
    /// enemy and boss have the same names and types as in RaidEnemyInfo, but the two classes share
    /// no base type.
    /// </summary>
    public class Enemy_Unit {
        public string playerName { get; set; }
        public int playerLv { get; set; }
        public string playerTitle { get; set; }
        public int leader { get; set; }
        public int hq_life { get; set; }
        public int hq_def { get; set; }
        public string selectUnitName { get; set; }
        public List<PlayerAbility> abl { get; set; }
        public List<UnitMember> enemy { get; set; }
        public BossMember boss { get; set; }
    }

    public class RaidEnemyInfo {
        public BossMember boss { get; set; }
        public List<UnitMember> enemy { get; set; }
        public int leader { get; set; }
    }

    public class PBattalionRoot {
        public Battalion unit { get; set; }
    }

    public class Battalion {
        public int idx { get; set; }
        public string name { get; set; }
        public int act_num { get; set; }
        public int state { get; set; }
        public int hq_life { get; set; }
        public int hq_def { get; set; }
        public List<Unit> member { get; set; }
    }

    /// <summary>
    /// A flat unit record whose stats are plain ints with no range checks; hp sits beside hp_max
    /// and exp beside exp_max, and nothing here keeps the first of each pair at or below the
    /// second.
    /// </summary>
    public class Unit {
        public int idx { get; set; }
        public int uid { get; set; }
        public int cid { get; set; }
        public string name { get; set; }
        public string nickname { get; set; }
        public string img { get; set; }
        public int kind { get; set; }
        public int cls { get; set; }
        public int prop { get; set; }
        public int lv { get; set; }
        public int lv_rankup { get; set; }
        public int unit_no { get; set; }
        public int hp_max { get; set; }
        public int hp { get; set; }
        public int rank { get; set; }
        public int exp { get; set; }
        public int exp_max { get; set; }
        public int state { get; set; }
        public int prt { get; set; }
        public int atk_sol { get; set; }
        public int atk_amr { get; set; }
        public int atk_fly { get; set; }
        public int def { get; set; }
        public int avo { get; set; }
        public int luck { get; set; }
        public int hit { get; set; }
        public int move { get; set; }
        public int quick { get; set; }
        public int search { get; set; }
        public int cost_fel { get; set; }
        public int cost_amn { get; set; }
        public int cap { get; set; }
        public int dep { get; set; }
        public int act { get; set; }
        public int se { get; set; }
        public List<Equip_Arms> equip_arms { get; set; }
    }

    /// <summary>
    /// Adds max and useNum to its base class, and nothing here keeps useNum within 0..max.
    /// </summary>
    public class UseItemInfo : ItemInfo {
        public int max { get; set; }
        public int useNum { get; set; }
    }

    public class RaidAlarm {
        public int @var { get; set; }
        public int per { get; set; }
        public int encount { get; set; }
    }

    public class ResRaidReward {
        public MagumaMaterial mg_mat { get; set; }
        public List<RewardItem> rwd { get; set; }
    }

    public class MagumaMaterial {
        public int fuel { get; set; }
        public int amm { get; set; }
        public int steel { get; set; }
    }

    /// <summary>
    /// The attack ranges are held in three strings beside the int maxima, and any format in those
    /// strings is neither parsed nor checked here.
    /// </summary>
    public class Equip_Arms {
        public int idx { get; set; }
        public int uid { get; set; }
        public int wid { get; set; }
        public string name { get; set; }
        public string nickname { get; set; }
        public int kind { get; set; }
        public int range_short { get; set; }
        public int range_long { get; set; }
        public int hit { get; set; }
        public int bullet { get; set; }
        public int reload { get; set; }
        public int add_cost_amn { get; set; }
        public int add_exh_amn { get; set; }
        public string range_atk_sol { get; set; }
        public string range_atk_amr { get; set; }
        public string range_atk_fly { get; set; }
        public int atk_sol_max { get; set; }
        public int atk_amr_max { get; set; }
        public int atk_fly_max { get; set; }
        public int se { get; set; }
    }

    public class RecordRoot {
        public RecordInfo result { get; set; }
    }

    /// <summary>
    /// Counters come in total/win pairs, and expecition_total and expedition_win are spelled
    /// differently, so code that addresses members by name must use each spelling exactly. start_dt
    /// and login_dt are plain strings, so no date parsing happens in this class.
    /// </summary>
    public class RecordInfo {
        public int id { get; set; }
        public int platform { get; set; }
        public string platform_id { get; set; }
        public string name { get; set; }
        public int lv { get; set; }
        public int exp { get; set; }
        public int tech_lv { get; set; }
        public int own_max_char { get; set; }
        public int own_max_arms { get; set; }
        public int chara_count { get; set; }
        public int arms_count { get; set; }
        public int unit_count { get; set; }
        public int dev_count { get; set; }
        public int rep_count { get; set; }
        public int adjutant { get; set; }
        public int sortie_total { get; set; }
        public int sortie_win { get; set; }
        public int maneuvers_total { get; set; }
        public int maneuvers_win { get; set; }
        public int expecition_total { get; set; }
        public int expedition_win { get; set; }
        public int coin { get; set; }
        public string start_dt { get; set; }
        public string login_dt { get; set; }
        public int mat_max { get; set; }
        public int fuel_value { get; set; }
        public int ammunit_value { get; set; }
        public int steel_value { get; set; }
        public int mat_gain { get; set; }
        public int title_id { get; set; }
        public string title_name { get; set; }
        public int title_min_lv { get; set; }
        public int title_max_lv { get; set; }
        public int pl_lv { get; set; }
        public int pl_lv_exp { get; set; }
        public int pl_lv_max_mat { get; set; }
        public int pl_lv_life { get; set; }
    }

    public class NewsInfo {
        public int link { get; set; }
        public int nid { get; set; }
        public string url { get; set; }
        public string title { get; set; }
        public int type { get; set; }
    }

    /// <summary>
    /// start and end are strings, and no ordering between them is checked here.
    /// </summary>
    public class EventInfo {
        public int eid { get; set; }
        public string name { get; set; }
        public string info { get; set; }
        public string start { get; set; }
        public string end { get; set; }
        public string url { get; set; }
        public string work { get; set; }
        public int adv { get; set; }
    }

    /// <summary>
    /// EventReviveConfirmInfo and EventReviveDoneInfo both pair a Mat with a status object, but the
    /// status types differ: EventReviveStatus has uid, sta, amm, fel and stl, while
    /// EventReviveDoneStatus has only cid, name and img.
    /// </summary>
    public class EventReviveConfirmInfo {
        public Mat mat { get; set; }
        public EventReviveStatus chr_sta { get; set; }
    }

    public class EventReviveStatus {
        public int uid { get; set; }
        public int sta { get; set; }
        public string name { get; set; }
        public int amm { get; set; }
        public int fel { get; set; }
        public int stl { get; set; }
        public string img { get; set; }
    }

    public class EventRanking {
        public int cid { get; set; }
        public string name { get; set; }
        public string img { get; set; }
        public int rank { get; set; }
        public int rankpoint { get; set; }
    }

    public class EventRankingPoint {
        public int rankpoint { get; set; }
    }

    public class EventReviveDoneInfo {
        public Mat mat { get; set; }
        public EventReviveDoneStatus chr_info { get; set; }
    }

    public class EventReviveDoneStatus {
        public int cid { get; set; }
        public string name { get; set; }
        public string img { get; set; }
    }

    public class LoginBonusInfo {
        public int login { get; set; }
        public string title { get; set; }
        public List<LoginBonusItem> items { get; set; }
    }

    /// <summary>
    /// nums is a single string, not a list, and items and next are separate LoginBonusItem lists;
    /// now_cnt is not bounded by max_cnt here.
    /// </summary>
    public class TotalLoginBonusInfo {
        public int login { get; set; }
        public string title { get; set; }
        public int max_cnt { get; set; }
        public int now_cnt { get; set; }
        public string type { get; set; }
        public string nums { get; set; }
        public List<LoginBonusItem> items { get; set; }
        public List<LoginBonusItem> next { get; set; }
        public string msg { get; set; }
        public string msg_next { get; set; }
    }

    /// <summary>
    /// cmp is a string here but an int in HMOrderInfo, so the same name does not mean the same
    /// type.
    /// </summary>
    public class LoginStampCardInfo {
        public int login { get; set; }
        public int card { get; set; }
        public string cmp { get; set; }
        public List<LoginBonusItem> items { get; set; }
        public int now_cnt { get; set; }
        public int run_cnt { get; set; }
        public string type { get; set; }
    }

    public class MissionBingoInfo {
        public int flg { get; set; }
        public int id { get; set; }
        public int num { get; set; }
    }

    /// <summary>
    /// num is a public field while info is a property, so reflection over properties alone will
    /// miss num.
    /// </summary>
    public class OrderData {
        public int num;
        public List<HMOrderInfo> info { get; set; }
    }

    public class LoginBonusItem {
        public int kind { get; set; }
        public int detail { get; set; }
        public int num { get; set; }
        public string name { get; set; }
    }

    public class TakeoverStartRes {
        public Api_Res api_res { get; set; }
        public string hcd { get; set; }
    }

    public class TakeoverInputRes {
        public Api_Res api_res { get; set; }
        public string pid { get; set; }
        public string name { get; set; }
        public int lv { get; set; }
        public string icd { get; set; }
    }

    public class TakeoverFinishRes {
        public Api_Res api_res { get; set; }
        public int sel { get; set; }
        public int btl { get; set; }
    }

    public class PFTakeoverInputRes {
        public Api_Res api_res { get; set; }
        public string name { get; set; }
        public int lv { get; set; }
        public bool okname { get; set; }
    }

    public class PFTakeoverFinishRes {
        public Api_Res api_res { get; set; }
        public int sel { get; set; }
        public int btl { get; set; }
        public string pid { get; set; }
        public string icd { get; set; }
    }

    public class SerialCodeInputRes {
        public string ser { get; set; }
    }

    /// <summary>
    /// rewards is an array, so its length is fixed once created, and it is null until assigned;
    /// both it and every member of SerialCodeFinishStruct are public fields.
    /// </summary>
    public class SerialCodeFinishRes {
        public SerialCodeFinishStruct[] rewards;
    }

    public class SerialCodeFinishStruct {
        public int t_present_id;
        public int p_id;
        public int id;
        public int kind;
        public int num;
        public string title;
        public int detail;
        public string content;
    }

    /// <summary>
    /// ser is an array rather than a List, so its length is fixed once assigned.
    /// </summary>
    public class ResponseEventSerialCodeList {
        public EventSerialCodeStat[] ser { get; set; }
        public string info { get; set; }
        public string caution { get; set; }
    }

    public class EventSerialCodeStat {
        public int idx { get; set; }
        public string title { get; set; }
        public string code { get; set; }
        public int flg { get; set; }
    }

    /// <summary>
    /// vm_now, vm_paid and vm_free are separate fields, and nothing here keeps vm_now equal to the
    /// sum of the other two.
    /// </summary>
    public class VMOwnRes {
        public int vm_now;
        public int vm_paid;
        public int vm_free;
        public VMLimit limit;
    }

    /// <summary>
    /// reset is a string, and now and limit are independent ints with no check that now stays at or
    /// below limit.
    /// </summary>
    public class VMLimit {
        public int now;
        public int limit;
        public string reset;
        public int chk_register;
        public int chk_limit;
    }

    public class VMList {
        public List<VMDataRow> vmoney;
    }

    /// <summary>
    /// All plain public fields; price and max are ints with no range enforced.
    /// </summary>
    public class VMDataRow {
        public string sku;
        public int price;
        public string name;
        public string info;
        public int max;
    }
}
