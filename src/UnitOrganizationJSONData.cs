/*
 * Data classes that hold the contents of unit organization replies. Wrapper classes carry one or
 * two unit objects, a unit carries lists of BattalionMember, and a member carries its equipment
 * lists, skills, affection data and a TotalPower. Many result classes pair a changed
 * BattalionMember with UpdateUnitPower values, each giving an index and a new TotalPower. Most
 * members are public get/set properties, while PvPUnitCheck, SkillLvUpStatus and LoveParam use
 * public fields, which matters to serializers that handle only one of the two. The only behavior
 * here is two key builders, one computed total and two dummy fillers.
 */
using System.Collections.Generic;

/// <summary>
/// unit and ownlist_chara share the BattalionUnit type. Any member that is never assigned keeps its
/// default, so lists stay null and integers stay zero.
/// </summary>
public class UnitOrganizationJSONData
{
    public BattalionUnit unit { get; set; }
    public int           tuto { get; set; }
    public BattalionUnit ownlist_chara { get; set; }
}

/// <summary>
/// member, dis_list and mat_list are three separate BattalionMember lists, and each may be null
/// when not filled, so callers must check before iterating. dis_param is a single member, not a
/// list.
/// </summary>
public class BattalionUnit
{
    public int                          act_num { get; set; }
    public int                          idx { get; set; }
    public string                       name { get; set; }
    public int                          state { get; set; }
    public int                          have_max { get; set; }
    public List<BattalionMember>        member { get; set; }
    public List<BattalionMember>        dis_list { get; set; }
    public int                          ext { get; set; }
    public int                          cut_sol { get; set; }
    public int                          cut_amr { get; set; }
    public int                          cut_fly { get; set; }
    public int                          cut_def { get; set; }
    public List<BattalionMember>        mat_list { get; set; }
    public BattalionMember              dis_param { get; set; }
    public TotalPower                   ptl { get; set; }
}

/// <summary>
/// total and rank are integers, while ch_val and ch_rate are held as strings, so any arithmetic on
/// those two needs parsing first.
/// </summary>
public class TotalPower
{
    public int      total { get; set; }
    public int      rank { get; set; }
    public string   ch_val { get; set; }
    public string   ch_rate { get; set; }
}

/// <summary>
/// Pairs an index with a TotalPower. It appears as unit_ptl and sl_unit_ptl in the result classes
/// below, singly or, in EquippedUnit, as lists.
/// </summary>
public class UpdateUnitPower
{
	public int			idx { get; set; }
    public TotalPower   ptl { get; set; }
}


//対人
public class PvPUnitOrganizationJSONData
{
    /// <summary>
    /// Same outer shape as UnitOrganizationJSONData, but unit and ownlist_chara use
    /// PvPBattalionUnit instead of BattalionUnit.
    /// </summary>
    public PvPBattalionUnit unit        { get; set; }
    public int              tuto        { get; set; }
    public PvPBattalionUnit ownlist_chara { get; set; }
}

/// <summary>
/// Holds every member of BattalionUnit in a different order, plus check, next_exp as a string and
/// skill as a SkillLvUpStatus. The two classes share no base type, so code that handles both must
/// read each one separately.
/// </summary>
public class PvPBattalionUnit
{ 
    public PvPUnitCheck         check { get; set; }
    public int                  act_num { get; set; }
    public int                  idx { get; set; }
    public string               name { get; set; }
    public int                  state { get; set; }
    public int                  have_max { get; set; }
    public List<BattalionMember> member { get; set; }
    public List<BattalionMember> dis_list { get; set; }
    public TotalPower           ptl { get; set; }
    public int                  ext { get; set; }
    public int                  cut_sol { get; set; }
    public int                  cut_amr { get; set; }
    public int                  cut_fly { get; set; }
    public int                  cut_def { get; set; }
    public List<BattalionMember> mat_list { get; set; }
    public string               next_exp { get; set; }
    public SkillLvUpStatus      skill { get; set; }
    public BattalionMember      dis_param { get; set; }
}

public class PvPUnitCheckUpdate
{
    /// <summary>
    /// One reply of this shape carries a PvPUnitCheck together with a single UpdateUnitPower under
    /// the name sl_unit_ptl.
    /// </summary>
    public PvPUnitCheck         check { get; set; }
    public UpdateUnitPower		sl_unit_ptl { get; set; }
}

public class PvPUnitCheck
{
    /// <summary>
    /// Public fields rather than properties; msg is text and ng_num an integer, and nothing here
    /// attaches logic to either.
    /// </summary>
    public string   msg;
    public int      ng_num;
}

public class SkillLvUpStatus
{
    /// <summary>
    /// Public fields again. next_exp is a string while now_exp and add_exp are integers, so
    /// comparing them needs parsing. Skill_Do_Remodeled holds the same four values as properties.
    /// </summary>
    public int      add_exp;
    public int      lv;
    public string   next_exp;
    public int      now_exp;
}

public class Skill_Prm
{
    /// <summary>
    /// One element of the BattalionMember.skill array. Here lv, exp_cur and exp_nxt are all
    /// integers, unlike the string next_exp of SkillLvUpStatus.
    /// </summary>
    public string   title { get; set; }  // カテゴリ名
    public string   info { get; set; }
    public int      kind { get; set; }
    public int      val1 { get; set; }   // カテゴリ値
    public int      val2 { get; set; }   // 計算用
    public int      val3 { get; set; }
    public int      id { get; set; }
    public string   name { get; set; }
    public int      lv { get; set; }
    public int      exp_cur { get; set; }
    public int      exp_nxt { get; set; }
}

public class Skill_Do_Remodeled
{
    public int      add_exp { get; set; }
    public int      now_exp { get; set; }
    public string   next_exp { get; set; }
    public int      lv { get; set; }
}

/// <summary> 装備チェック </summary>
public class PvPEquippedUnit
{
    /// <summary>
    /// Holds a list of members, unlike the single-member results that follow.
    /// </summary>
    public List<BattalionMember>	mem { get; set; }
}

/// <summary> 改修 </summary>
public class ResDoRemodeledUnit
{
    /// <summary>
    /// Has the same four cut values as RemodeledUnit, plus next_exp and skill.
    /// </summary>
    public BattalionMember			mem { get; set; }
    public int						cut_sol { get; set; }
    public int						cut_amr { get; set; }
    public int						cut_fly { get; set; }
    public int						cut_def { get; set; }
    public string				    next_exp { get; set; }
    public SkillLvUpStatus			skill { get; set; }

}

/// <summary> rank昇格 </summary>
public class PvPPromotedUnit
{
    /// <summary>
    /// PvPPromotedUnit, PvPLvUpUnit and PvPPurgationUnit hold only a member. PromotedUnit and
    /// PurgationUnit add unit_ptl and sl_unit_ptl, while LvUpUnit keeps the member-only shape.
    /// </summary>
    public BattalionMember mem { get; set; }
}

/// <summary> レベルアップ </summary>
public class PvPLvUpUnit
{
    public BattalionMember mem { get; set; }
}

/// <summary> 散開 </summary>
public class PvPPurgationUnit
{
    public BattalionMember mem { get; set; }
}

//装備 ここから 
/// <summary> 装備変更 </summary>
public class ResCharaChange
{
    /// <summary>
    /// ResCharaChange and ResPVPDispersion each carry one UpdateUnitPower, named unit_ptl and
    /// sl_unit_ptl respectively.
    /// </summary>
    public UpdateUnitPower unit_ptl { get; set; }
}

/// <summary> 責任散開 </summary>
public class ResPVPDispersion
{
    public UpdateUnitPower sl_unit_ptl{ get; set; }
}

/// <summary>
/// Unlike the single-value results, both power members here are lists, so one reply can hold
/// several UpdateUnitPower entries. Either list may be null when absent.
/// </summary>
public class EquippedUnit
{
    public List<BattalionMember> mem { get; set; }
	public List<UpdateUnitPower> sl_unit_ptl { get; set; }
    public List<UpdateUnitPower> unit_ptl { get; set; }

}
//装備ここまで

/// <summary> 改修 </summary>
public class RemodeledUnit
{
    /// <summary>
    /// Holds the same member and cut values as ResDoRemodeledUnit, without next_exp and skill.
    /// </summary>
    public BattalionMember	mem { get; set; }
    public int				cut_sol { get; set; }
    public int				cut_amr { get; set; }
    public int				cut_fly { get; set; }
    public int				cut_def { get; set; }
}

/// <summary> rank昇格 </summary>
public class PromotedUnit
{
    /// <summary>
    /// PromotedUnit, PurgationUnit and UpdateMember share this exact shape: one member and two
    /// UpdateUnitPower values.
    /// </summary>
    public BattalionMember      mem { get; set; }
    public UpdateUnitPower		unit_ptl { get; set; }
    public UpdateUnitPower		sl_unit_ptl { get; set; }
}

/// <summary> レベルアップ </summary> 
public class LvUpUnit
{
    public BattalionMember mem { get; set; }
}
/// <summary> 散開 </summary> 
public class PurgationUnit
{
    public BattalionMember      mem { get; set; }
    public UpdateUnitPower		unit_ptl { get; set; }
    public UpdateUnitPower		sl_unit_ptl { get; set; }
}

/// <summary> ユニットのAfct：親愛度情報 </summary>
public class LoveParam
{
    /// <summary>
    /// Public fields like PvPUnitCheck. now and max are plain integers, and nothing here keeps now
    /// within max; BattalionMember.CreateDummy, for example, sets now to 333 and max to 1000.
    /// </summary>
    public string	eff;        // 親愛度ボーナスの説明
    public int		max;        // 次の段階に変化する
    public int		now;        // 現在値
}

public class ResUOItemList
{
    /// <summary>
    /// afct reuses the name of BattalionMember.afct but holds a list of ItemInfo, not a LoveParam.
    /// </summary>
    public List<ItemInfo>   afct { get; set; }
}

public class ItemInfo
{
    public int      type { get; set; }
    public string   name { get; set; }
    public int      num { get; set; }
    public int      iid { get; set; }
    public string   info { get; set; }
    public int      val { get; set; }
    public int      flg { get; set; }

    /// <summary>
    /// Joins type and iid with an underscore, so type 3 and iid 42 give "3_42". Two items with
    /// equal type and iid therefore get the same key.
    /// </summary>
    public string GetKey()
    {
        return string.Format("{0}_{1}", type, iid);
    }
}

public class ResUORingList
{
    public CheckInfo        check { get; set; }
    /// <summary>
    /// mrg_item holds RingInfo entries, which are also ItemInfo, so both GetKey and GetDispKey can
    /// be called on them.
    /// </summary>
    public List<RingInfo>   mrg_item { get; set; }
}

public class RingInfo : ItemInfo
{
    public int		disp_id { get; set; }
    public string	disp_name { get; set; }
    public int		need_num { get; set; }
    public string	msg { get; set; }

    /// <summary>
    /// Same format as GetKey, but with disp_id in place of iid: type 3 and disp_id 7 give "3_7". A
    /// RingInfo still inherits GetKey, so its two keys differ whenever disp_id and iid differ.
    /// </summary>
    public string GetDispKey()
    {
        return string.Format("{0}_{1}", type, disp_id);
    }
}

/// <summary> 更新時に送られてくるBattalionMember情報 </summary>
public class UpdateMember
{
    public BattalionMember      mem { get; set; }
    public UpdateUnitPower		unit_ptl { get; set; }
    public UpdateUnitPower		sl_unit_ptl { get; set; }
}

#region ユニットパラメータ
/// <summary>
///unit引数の返してくるメンバーパラメータ
/// </summary>
public class BattalionMember
{
    /// <summary>
    /// The equipment lists, add_arms, arms_list, skill and skill_res may each be null when not
    /// filled, so callers must check them before use.
    /// </summary>
    public int									idx { get; set; }
    public int									uid { get; set; }
    public int									cid { get; set; }
    public string								name { get; set; }
    public string								nickname { get; set; }
    public string								img { get; set; }
    public string								voice { get; set; }
    public int									kind { get; set; }
    public int									cls { get; set; }
    public int									prop { get; set; }
    public int									lv { get; set; }
    public int									lv_rankup { get; set; }
    public int									rank { get; set; }
    public int									state { get; set; }
    public int									prt { get; set; }
    public int									unit_no { get; set; }
    public int									mem_no { get; set; }
    public int									hp_max { get; set; }
    public int									hp { get; set; }
    public LoveParam							afct { get; set; }
    public int									mrg { get; set; }
    public int									exp_max { get; set; }
    public int									exp { get; set; }
    public int									atk_sol { get; set; }
    public int									atk_amr { get; set; }
    public int									atk_fly { get; set; }
    public int									def { get; set; }
    public int									avo { get; set; }
    public int									luck { get; set; }
    public int									hit { get; set; }
    public int									move { get; set; }
    public int									quick { get; set; }
    public int									search { get; set; }
    public int									cost_fel { get; set; }
    public int									cost_amn { get; set; }
    public string								equip_slot { get; set; }
    public List<BattalionUnit_Equip_Arms>		equip_arms { get; set; }
    public List<BattalionUnit_Equip_Vehicle>    equip_vhc { get; set; }
    public List<BattalionUnit_Equip_Armored>    equip_arm { get; set; }
    public List<BattalionUnit_Equip_Item>       equip_itm { get; set; }
    public int                                  add_fel { get; set; }
    public int                                  add_amn { get; set; }
    public int                                  add_stl { get; set; }
    public List<Add_Arms>						add_arms { get; set; }
    public TotalPower                           ptl { get; set; }
    public int                                  add_sol { get; set; }
    public int                                  add_amr { get; set; }
    public int                                  add_fly { get; set; }
    public int                                  add_def { get; set; }
    public int                                  add_exp { get; set; }
    public Skill_Prm[]							skill { get; set; }
    public int                                  selected { get; set; }
    public int                                  striker { get; set; }
    public Skill_Do_Remodeled                   skill_res { get; set; }
    public int                                  mg_f { get; set; }
    public List<BattalionUnit_Equip_Arms>       arms_list { get; set; }

    // ローカル用変数
    public int total {
        // Reads straight through ptl, so ptl must be set before total is read. CreateDummy leaves
        // ptl unassigned, so a dummy's total throws until ptl is given.
        get {
            return ptl.total;
        }
    }

    // ローカル用変数
    public int type { get; set; }

    /// <summary> ダミーデータ生成 </summary>
    public void CreateDummy() {
        // Fills most members with fixed values. ptl and mrg are left at their defaults (null and
        // 0). Lists are new and empty, skill and skill_res are null, hp equals hp_max, and afct
        // gets a new LoveParam.
        idx = 1;
        uid = 23069;
        cid = 20025;
        name = "NAME_DUMMY";
        nickname = "NICKNAME_DUMMY";
        img = "bg_20001";
        voice = "bg_20001";
        kind = 1;
        cls = 5;
        prop = 0;
        lv = 99;
        lv_rankup = 0;
        rank = 0;
        state = 0;
        prt = 0;
        unit_no = 1;
        mem_no = 0;
        hp_max = 99;
        hp = 99;
        afct = new LoveParam();
        afct.eff = "DUMMY_EFF";
        afct.max = 1000;
        afct.now = 333;
        exp_max = 0;
        exp = 0;
        atk_sol = 0;
        atk_amr = 0;
        atk_fly = 0;
        def = 0;
        avo = 0;
        luck = 0;
        hit = 0;
        move = 0;
        quick = 0;
        search = 0;
        cost_fel = 0;
        cost_amn = 0;
        // equip_slot is one comma-separated string rather than a list, so reading its parts needs
        // splitting and parsing.
        equip_slot = "17,18,19,60,0,99";
        equip_arms = new List<BattalionUnit_Equip_Arms>();
        equip_vhc = new List<BattalionUnit_Equip_Vehicle>();
        equip_arm = new List<BattalionUnit_Equip_Armored>();
        equip_itm = new List<BattalionUnit_Equip_Item>();
        add_fel = 0;
        add_amn = 0;
        add_stl = 0;
        add_arms = new List<Add_Arms>();
        add_sol = 0;
        add_amr = 0;
        add_fly = 0;
        add_def = 0;
        add_exp = 0;
        skill = null;
        selected = 0;
        striker = 0;
        skill_res = null;
        mg_f = 0;
        arms_list = new List<BattalionUnit_Equip_Arms>();
        type = 0;
    }
}

/// <summary>
/// BattalionMemberが参照しているequip_armsの情報
/// </summary>
public class BattalionUnit_Equip_Arms
{
    /// <summary>
    /// Holds every member of BattalionUnit_Equip_Vehicle, BattalionUnit_Equip_Armored and
    /// BattalionUnit_Equip_Item as well as its own, under the same names and types.
    /// </summary>
    public int      idx { get; set; }
    public int      uid { get; set; }
    public int      wid { get; set; }
    public string   name { get; set; }
    public string   nickname { get; set; }
    public int      kind { get; set; }
    public int      range_short { get; set; }
    public int      range_long { get; set; }
    public int      hit { get; set; }
    public int      bullet { get; set; }
    public int      reload { get; set; }
    public int      add_exh_amn { get; set; }
    /// <summary>
    /// The three range_atk_ values are strings. CreateDummy fills them as comma-separated numbers
    /// such as "1, 2, 3, 4, 5", so they must be split and parsed before use.
    /// </summary>
    public string   range_atk_sol { get; set; }
    public string   range_atk_amr { get; set; }
    public string   range_atk_fly { get; set; }
    public int      eq_flg { get; set; }
    public int      eq_uid { get; set; }
    public string   eq_chr_img { get; set; }
    public int      eq_chr_unit { get; set; }
    public int      add_cost_amn { get; set; }
    public int      atk_sol_max { get; set; }
    public int      atk_amr_max { get; set; }
    public int      atk_fly_max { get; set; }
    public int      vid { get; set; }
    public int      cls { get; set; }
    public int      cost_fuel { get; set; }
    public int      move { get; set; }
    public int      add_def { get; set; }
    public int      add_avo { get; set; }
    public int      add_slot { get; set; }
    public int      se { get; set; }
    public int      aid { get; set; }
    public int      eff_kind { get; set; }
    public int      eff_val1 { get; set; }
    public int      eff_val2 { get; set; }
    public int      eff_val3 { get; set; }
    public int      vanish { get; set; }
    public int      rpa_stl { get; set; }
    public int      iid { get; set; }
    public string   img { get; set; }
    public string   info { get; set; }

    //--------------------
    // ローカル用
    //--------------------

    /// <summary>
    /// ダミーデータ生成
    /// </summary>
    public void CreateDummy()
    {
        // Unlike BattalionMember.CreateDummy, this sets every member of the class. eq_chr_img and
        // img are empty strings, and vid, aid and iid are 0.
        idx = 1;
        uid = 0;
        wid = 0;
        name = "DUMMY_ARMS";
        nickname = "DUMMY";
        kind = 1;
        range_short = 1;
        range_long = 5;
        hit = 99;
        bullet = 99;
        reload = 99;
        add_exh_amn = 1;
        range_atk_sol = "1, 2, 3, 4, 5";
        range_atk_amr = "1, 2, 3, 4, 5";
        range_atk_fly = "1, 2, 3, 4, 5";
        eq_flg = 1;
        eq_uid = 0;
        eq_chr_img = string.Empty;
        eq_chr_unit = 1;
        add_cost_amn = 999;
        atk_sol_max = 99;
        atk_amr_max = 99;
        atk_fly_max = 99;
        vid = 0;
        cls = 1;
        cost_fuel = 99;
        move = 99;
        add_def = 99;
        add_avo = 99;
        add_slot = 99;
        se = 99;
        aid = 0;
        eff_kind = 0;
        eff_val1 = 0;
        eff_val2 = 0;
        eff_val3 = 0;
        vanish = 0;
        rpa_stl = 0;
        iid = 0;
        img = string.Empty;
        info = "TEST";
    }
}


/// <summary>
/// 装備できる機体情報
/// </summary>
public class BattalionUnit_Equip_Vehicle
{
    public int      uid { get; set; }
    public int      vid { get; set; }
    public string   name { get; set; }
    public int      kind { get; set; }
    public int      cls { get; set; }
    public int      cost_fuel { get; set; }
    public int      move { get; set; }
    public int      add_def { get; set; }
    public int      add_avo { get; set; }
    public int      add_exh_amn { get; set; }
    public int      add_slot { get; set; }
    public int      eq_flg { get; set; }
    public int      eq_uid { get; set; }
    public string   info { get; set; }
}

/// <summary>
/// 装備できる装甲情報
/// </summary>
public class BattalionUnit_Equip_Armored
{
    public int      uid { get; set; }
    public int      aid { get; set; }
    public string   name { get; set; }
    public int      cost_fuel { get; set; }
    public int      add_def { get; set; }
    public int      add_avo { get; set; }
    public int      eff_kind { get; set; }
    public int      eff_val1 { get; set; }
    public int      eff_val2 { get; set; }
    public int      eff_val3 { get; set; }
    public int      vanish { get; set; }
    public int      rpa_stl { get; set; }
    public int      eq_flg { get; set; }
    public int      eq_uid { get; set; }
    public int      idx { get; set; }
    public string   info { get; set; }
}

/// <summary>
/// BattalionUnit_EquipされているやつとBattalionUnit_Itemリストの戦術情報です
/// </summary>
public class BattalionUnit_Equip_Item
{
    public int      uid { get; set; }
    public int      iid { get; set; }
    public string   name { get; set; }
    public string   img { get; set; }
    public int      kind { get; set; }
    public int      eff_val1 { get; set; }
    public int      eff_val2 { get; set; }
    public int      eff_val3 { get; set; }
    public int      idx { get; set; }
    public string   info { get; set; }
}

/// <summary>
/// Element type of BattalionMember.add_arms. type and kind are separate integers with no link
/// between them here.
/// </summary>
public class Add_Arms
{
    public int      wid { get; set; }
    public string   name { get; set; }
    public string   img { get; set; }
    public int      type { get; set; }
    public int      kind { get; set; }
    public string   info { get; set; }
}
#endregion ユニットパラメータ

#region 改修／散開ウィンドウHTTPパラメータ
/// <summary>
/// ユニット改修ウィンドウ用HTTPパラメータ定義
/// </summary>
public class RankUpMember
{
    /// <summary>
    /// Wraps a single Rank_Prm under the name rank_prm.
    /// </summary>
    public Rank_Prm rank_prm { get; set; }
}

public class Rank_Prm
{
    /// <summary>
    /// All sixteen members are integers, so none needs parsing, unlike the string values in
    /// TotalPower.
    /// </summary>
    public int next { get; set; }
    public int up_lv { get; set; }
    public int amm { get; set; }
    public int ful { get; set; }
    public int stl { get; set; }
    public int up_life { get; set; }
    public int up_sol { get; set; }
    public int up_amr { get; set; }
    public int up_fly { get; set; }
    public int up_def { get; set; }
    public int up_hit { get; set; }
    public int up_avo { get; set; }
    public int up_srch { get; set; }
    public int up_luck { get; set; }
    public int up_move { get; set; }
    public int up_skill_lv { get; set; }
}

public class PurgationInfo
{
    /// <summary>
    /// mat and need_mat share the Materials type, so they can be compared member by member on amm,
    /// fuel and steel. itm holds its own have and need integers.
    /// </summary>
    public PurgationInfo_Itm itm { get; set; }
    public Materials mat { get; set; }
    public Materials need_mat { get; set; }
    public PurgationInfo_Img purgation { get; set; }
}

public class PurgationInfo_Itm
{
    public int have { get; set; }
    public int need { get; set; }
}

public class PurgationInfo_Img
{
    public string img { get; set; }
    public string voice { get; set; }
}

public class LatestMaterials
{
    /// <summary>
    /// Like UpdateMember, but with a Materials value in place of the member.
    /// </summary>
    public Materials                mat { get; set; }
    public UpdateUnitPower			unit_ptl { get; set; }
    public UpdateUnitPower			sl_unit_ptl { get; set; }
}

public class Materials
{
    /// <summary>
    /// Materials names its members fuel and steel, while Rank_Prm uses ful and stl, so any mapping
    /// between the two must be written out by hand.
    /// </summary>
    public int amm { get; set; }
    public int fuel { get; set; }
    public int steel { get; set; }
}

#endregion 改修／散開ウィンドウHTTPパラメータ
