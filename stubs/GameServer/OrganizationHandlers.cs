// Stand-in for the game server: the unit organization state. data/OrganizationState.json
// holds the start: the characters ("chars", each drawn over "template"), the equipment ("arms", worn
// by eq_uid in slot idx), the PvP battalion's name and the fixed answers (rank-up costs, purgation
// needs, remodel caps, a unit's total power). Each request reads or changes that one copy: a member
// placed (unit_no/mem_no, PvP: selected), a character discharged or used as material, an item worn,
// a rank raised, an item used, a character awakened once (its own image and voice + "e", the item spent, mg_f no longer 2).
// Materials a request spends or adds change the player's (Materials.cs).
// No game rules live here: no stat is computed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>Lets a handler table take a whole group of handlers as one element.</summary>
	internal static class HandlerTableExtensions
	{
		public static void Add(this Dictionary<string, Func<JsonObject, JsonObject, JsonObject>> table,
			IEnumerable<KeyValuePair<string, Func<JsonObject, JsonObject, JsonObject>>> group)
		{
			foreach (var h in group)
			{
				table[h.Key] = h.Value;
			}
		}
	}

	public sealed partial class Server
	{
		private JsonObject org;

		/// <summary>The organization handlers, keyed by API name. The discharge list leaves out the
		/// protected characters (prt).</summary>
		private Dictionary<string, Func<JsonObject, JsonObject, JsonObject>> OrganizationHandlers()
		{
			return new Dictionary<string, Func<JsonObject, JsonObject, JsonObject>>
			{
				{ "OrganizationUnitInfo", (e, d) => UnitAnswer(Int(Param(e), "idx")) },
				{ "OrganizationUnitMemberChangeList", (e, d) => OwnList() },
				{ "OrganizationCharaList", (e, d) => OwnList() },
				{ "PvPOrganizationUnitMemberChangeList", (e, d) => OwnList() },
				{ "OrganizationUnitMemberDo", (e, d) => { Place(Param(e), false); return new JsonObject { ["unit_ptl"] = UnitPtl(Int(Param(e), "uidx")) }; } },
				{ "PvPOrganizationUnitMemberDo", (e, d) => { Place(Param(e), true); return new JsonObject { ["check"] = Check(), ["sl_unit_ptl"] = UnitPtl(1) }; } },
				{ "OrganizationUnitDisband", OrgDisband },
				{ "PvPOrganizationUnitDisband", (e, d) => { foreach (JsonObject c in Chars) c["selected"] = 0; return new JsonObject { ["sl_unit_ptl"] = UnitPtl(1) }; } },
				{ "PvPOrganizationUnitInfo", (e, d) => PvPUnitAnswer() },
				{ "PvPChangeBattalionName", PvPChangeName },
				{ "OrganizationCharaEquipList", OrgEquipList },
				{ "OrganizationCharaEquipDo", OrgEquipDo },
				{ "OrganizationCharaDischargeList", (e, d) => new JsonObject { ["have_max"] = Int(Org, "have_max"), ["dis_list"] = Members(Chars.OfType<JsonObject>().Where(c => Int(c, "prt") == 0)) } },
				{ "OrganizationCharaDischargeOne", OrgDischargeOne },
				{ "OrganizationCharaDischargeDo", OrgDischargeDo },
				{ "OrganizationCharaCustomList", OrgCustomList },
				{ "OrganizationCharaCustomDo", OrgCustomDo },
				{ "OrganizationCharaRankup", (e, d) => new JsonObject { ["rank_prm"] = Org["rank_prm"].DeepClone() } },
				{ "OrganizationCharaRankupDo", OrgRankupDo },
				{ "OrganizationCharaPurgation", OrgPurgation },
				{ "OrganizationCharaPurgationDo", OrgPurgationDo },
				{ "OrganizationCharaProtect", OrgProtect },
				{ "OrganizationIetmList", (e, d) => new JsonObject { ["afct"] = Items(d).DeepClone() } },
				{ "OrganizationUseItem", OrgUseItem },
				{ "CharacterInfo", OrgCharacterInfo },
				{ "EquipmentInfo", OrgEquipmentInfo },
			};
		}

		private JsonObject Org
		{
			get { return org ??= LoadData("OrganizationState") ?? new JsonObject(); }
		}

		private JsonArray Chars
		{
			get { return Org["chars"] as JsonArray ?? (JsonArray)(Org["chars"] = new JsonArray()); }
		}

		private JsonArray Arms
		{
			get { return Org["arms"] as JsonArray ?? (JsonArray)(Org["arms"] = new JsonArray()); }
		}

		private JsonObject Char(int uid)
		{
			return Chars.OfType<JsonObject>().FirstOrDefault(c => Int(c, "uid") == uid);
		}

		/// <summary>The character as the client reads it (BattalionMember): the template, its own
		/// fields, the arms it wears, and idx = the slot it shows in.</summary>
		private JsonObject Member(JsonObject c, int idx)
		{
			JsonObject m = Org["template"] is JsonObject t ? (JsonObject)t.DeepClone() : new JsonObject();
			foreach (var kv in c)
			{
				m[kv.Key] = kv.Value?.DeepClone();
			}
			if (Str(m, "name") == null) m["name"] = Str(c, "nickname");
			m["idx"] = idx;
			JsonArray worn = new JsonArray();
			foreach (JsonObject a in Arms.OfType<JsonObject>().Where(a => Int(a, "eq_uid") == Int(c, "uid")))
			{
				worn.Add(Arm(a));
			}
			m["equip_arms"] = worn;
			return m;
		}

		private JsonArray Members(IEnumerable<JsonNode> chars)
		{
			return new JsonArray(chars.OfType<JsonObject>().Select(c => (JsonNode)Member(c, 0)).ToArray());
		}

		private JsonObject Arm(JsonObject a)
		{
			JsonObject r = (JsonObject)a.DeepClone();
			r["eq_flg"] = Int(a, "eq_uid") != 0 ? 1 : 0;
			JsonObject owner = Char(Int(a, "eq_uid"));
			r["eq_chr_img"] = owner != null ? Str(owner, "img") : string.Empty;
			r["eq_chr_unit"] = owner != null ? Int(owner, "unit_no") : 0;
			return r;
		}

		private JsonObject UnitPtl(int idx)
		{
			return new JsonObject { ["idx"] = idx, ["ptl"] = Org["ptl"]?.DeepClone() };
		}

		private static JsonObject Check()
		{
			return new JsonObject { ["msg"] = string.Empty, ["ng_num"] = 0 };
		}

		private JsonObject OwnList()
		{
			return new JsonObject { ["ownlist_chara"] = new JsonObject { ["have_max"] = Int(Org, "have_max"), ["member"] = Members(Chars) } };
		}

		/// <summary>Battalion idx (1-4): the characters with unit_no idx, each at its mem_no.</summary>
		private JsonObject UnitAnswer(int idx)
		{
			if (idx < 1) idx = 1;
			JsonArray member = new JsonArray();
			foreach (JsonObject c in Chars.OfType<JsonObject>().Where(c => Int(c, "unit_no") == idx))
			{
				member.Add(Member(c, Int(c, "mem_no")));
			}
			return new JsonObject
			{
				["unit"] = new JsonObject
				{
					["act_num"] = Int(Org, "act_num"), ["idx"] = idx, ["name"] = "第" + idx + "部隊", ["state"] = 1,
					["have_max"] = Int(Org, "have_max"), ["member"] = member, ["ptl"] = Org["ptl"]?.DeepClone(),
				},
				["tuto"] = 0,
			};
		}

		private JsonObject PvPUnitAnswer()
		{
			JsonArray member = new JsonArray();
			foreach (JsonObject c in Chars.OfType<JsonObject>().Where(c => Int(c, "selected") > 0))
			{
				member.Add(Member(c, Int(c, "selected")));
			}
			JsonObject res = UnitAnswer(1);
			JsonObject unit = (JsonObject)res["unit"];
			unit["check"] = Check();
			unit["act_num"] = 1;
			unit["name"] = Str(Org, "pvp_name") ?? string.Empty;
			unit["member"] = member;
			unit["next_exp"] = "100";
			unit["skill"] = new JsonObject { ["add_exp"] = 0, ["lv"] = 1, ["next_exp"] = "100", ["now_exp"] = 0 };
			return res;
		}

		/// <summary>Puts ecid into slot midx of battalion uidx (PvP: of the PvP battalion) in place of
		/// bcid; ecid 0 only takes bcid out. A character moved from another slot leaves it, and bcid
		/// takes that slot when both were in the same battalion.</summary>
		private void Place(JsonObject p, bool pvp)
		{
			int uidx = Int(p, "uidx"), midx = Int(p, "midx");
			JsonObject before = Char(Int(p, "bcid"));
			JsonObject after = Char(Int(p, "ecid"));
			int oldUnit = after == null ? 0 : pvp ? (Int(after, "selected") > 0 ? 1 : 0) : Int(after, "unit_no");
			int oldSlot = after == null ? 0 : pvp ? Int(after, "selected") : Int(after, "mem_no");
			if (before != null)
			{
				bool swap = after != null && oldUnit == (pvp ? 1 : uidx) && oldSlot > 0;
				SetSlot(before, pvp, swap ? oldUnit : 0, swap ? oldSlot : 0);
			}
			if (after != null)
			{
				SetSlot(after, pvp, pvp ? 1 : uidx, midx);
			}
		}

		private static void SetSlot(JsonObject c, bool pvp, int unit, int slot)
		{
			if (pvp)
			{
				c["selected"] = slot;
				return;
			}
			c["unit_no"] = unit;
			c["mem_no"] = slot;
		}

		/// <summary>Empties battalion uidx; the first battalion keeps its first member.</summary>
		private JsonObject OrgDisband(JsonObject env, JsonObject data)
		{
			int uidx = Int(Param(env), "uidx");
			foreach (JsonObject c in Chars.OfType<JsonObject>().Where(c => Int(c, "unit_no") == uidx))
			{
				if (uidx != 1 || Int(c, "mem_no") != 1) SetSlot(c, false, 0, 0);
			}
			return new JsonObject { ["unit_ptl"] = UnitPtl(uidx) };
		}

		private JsonObject PvPChangeName(JsonObject env, JsonObject data)
		{
			string name = (Str(Param(env), "name") ?? string.Empty).Trim();
			if (name.Length == 0)
			{
				return Error(InvalidParameters, "empty battalion name");
			}
			if (IsNG(name))
			{
				return Error(NGWord, "NG word in name");
			}
			Org["pvp_name"] = name;
			return new JsonObject { ["name"] = name };
		}

		/// <summary>The arms of slot type param.slot, answered in a BattalionMember's arms_list.</summary>
		private JsonObject OrgEquipList(JsonObject env, JsonObject data)
		{
			int slot = Int(Param(env), "slot");
			JsonArray list = new JsonArray();
			foreach (JsonObject a in Arms.OfType<JsonObject>().Where(a => Int(a, "type") == slot))
			{
				list.Add(Arm(a));
			}
			return new JsonObject { ["type"] = slot, ["arms_list"] = list };
		}

		/// <summary>Takes off what ucid wears in slot idx, then puts arm eaid there (eaid 0: nothing).
		/// An arm worn by another character is taken from it; that character is answered second.</summary>
		private JsonObject OrgEquipDo(JsonObject env, JsonObject data)
		{
			JsonObject p = Param(env);
			int ucid = Int(p, "ucid"), idx = Int(p, "idx"), eaid = Int(p, "eaid");
			JsonObject c = Char(ucid);
			if (c == null)
			{
				return Error(InvalidParameters, "no such character");
			}
			foreach (JsonObject a in Arms.OfType<JsonObject>().Where(a => Int(a, "eq_uid") == ucid && Int(a, "idx") == idx))
			{
				a["eq_uid"] = 0;
				a["idx"] = 0;
			}
			JsonArray mem = new JsonArray();
			JsonObject arm = Arms.OfType<JsonObject>().FirstOrDefault(a => Int(a, "uid") == eaid);
			JsonObject robbed = null;
			if (arm != null)
			{
				robbed = Char(Int(arm, "eq_uid"));
				arm["eq_uid"] = ucid;
				arm["idx"] = idx;
			}
			mem.Add(Member(c, 0));
			if (robbed != null && robbed != c) mem.Add(Member(robbed, 0));
			return new JsonObject
			{
				["mem"] = mem,
				["unit_ptl"] = new JsonArray(UnitPtl(Math.Max(1, Int(c, "unit_no")))),
				["sl_unit_ptl"] = new JsonArray(UnitPtl(1)),
			};
		}

		private JsonObject OrgDischargeOne(JsonObject env, JsonObject data)
		{
			int cid = Int(Param(env), "cid");
			JsonObject c = Chars.OfType<JsonObject>().FirstOrDefault(x => Int(x, "cid") == cid);
			JsonObject m = c != null ? Member(c, 0) : new JsonObject();
			JsonObject dis = new JsonObject
			{
				["add_fel"] = Int(m, "add_fel"),
				["add_amn"] = Int(m, "add_amn"),
				["add_stl"] = Int(m, "add_stl"),
				["add_arms"] = new JsonArray(),
			};
			return new JsonObject { ["dis_param"] = dis };
		}

		/// <summary>Removes the characters param.cids (uids, one or comma-separated) and takes off
		/// what they wore; their add_fel/add_amn/add_stl go to the materials.</summary>
		private JsonObject OrgDischargeDo(JsonObject env, JsonObject data)
		{
			foreach (int uid in Uids(Param(env), "cids"))
			{
				JsonObject c = Char(uid);
				if (c == null || Int(c, "prt") != 0) continue;
				JsonObject m = Member(c, 0);
				Spend(-Int(m, "add_fel"), -Int(m, "add_amn"), -Int(m, "add_stl"));
				Remove(c);
			}
			return new JsonObject { ["mat"] = Mat().DeepClone(), ["unit_ptl"] = UnitPtl(1), ["sl_unit_ptl"] = UnitPtl(1) };
		}

		private void Remove(JsonObject c)
		{
			foreach (JsonObject a in Arms.OfType<JsonObject>().Where(a => Int(a, "eq_uid") == Int(c, "uid")))
			{
				a["eq_uid"] = 0;
				a["idx"] = 0;
			}
			Chars.Remove(c);
		}

		private static IEnumerable<int> Uids(JsonObject p, string key)
		{
			string s = Str(p, key);
			if (s == null)
			{
				return new[] { Int(p, key) };
			}
			return s.Split(',').Select(x => { int i; return int.TryParse(x.Trim(), out i) ? i : 0; });
		}

		/// <summary>The remodel caps and the materials: every character but the one remodelled
		/// (param.cid holds its uid) and the battalions' members.</summary>
		private JsonObject OrgCustomList(JsonObject env, JsonObject data)
		{
			int uid = Int(Param(env), "cid");
			JsonObject res = Org["custom"] is JsonObject cu ? (JsonObject)cu.DeepClone() : new JsonObject();
			res["mat_list"] = Members(Chars.OfType<JsonObject>().Where(c => Int(c, "uid") != uid && Int(c, "unit_no") == 0 && Int(c, "selected") == 0 && Int(c, "prt") == 0));
			return res;
		}

		/// <summary>Removes the materials param.cids; answers the remodelled character unchanged
		/// with the caps.</summary>
		private JsonObject OrgCustomDo(JsonObject env, JsonObject data)
		{
			JsonObject p = Param(env);
			JsonObject c = Char(Int(p, "ucid"));
			if (c == null)
			{
				return Error(InvalidParameters, "no such character");
			}
			foreach (int uid in Uids(p, "cids"))
			{
				JsonObject m = Char(uid);
				if (m != null && m != c) Remove(m);
			}
			JsonObject res = Org["custom"] is JsonObject cu ? (JsonObject)cu.DeepClone() : new JsonObject();
			res.Remove("ext");
			res["mem"] = Member(c, 0);
			return res;
		}

		/// <summary>Raises the rank by one and spends the rank_prm costs.</summary>
		private JsonObject OrgRankupDo(JsonObject env, JsonObject data)
		{
			JsonObject c = Char(Int(Param(env), "ucid"));
			JsonObject prm = Org["rank_prm"] as JsonObject ?? new JsonObject();
			if (c == null || !Spend(Int(prm, "ful"), Int(prm, "amm"), Int(prm, "stl")))
			{
				return Error(InvalidParameters, "cannot rank up");
			}
			c["rank"] = Int(c, "rank") + 1;
			return new JsonObject { ["mem"] = Member(c, 0), ["unit_ptl"] = UnitPtl(Math.Max(1, Int(c, "unit_no"))), ["sl_unit_ptl"] = UnitPtl(1) };
		}

		/// <summary>The purgation needs, the player's materials and the awakened image and voice of
		/// the character param.ucid.</summary>
		private JsonObject OrgPurgation(JsonObject env, JsonObject data)
		{
			JsonObject res = Org["purgation"] is JsonObject pu ? (JsonObject)pu.DeepClone() : new JsonObject();
			res["mat"] = Mat().DeepClone();
			res["purgation"] = Awakened(Char(Int(Param(env), "ucid")));
			return res;
		}

		/// <summary>The character's awakened image and voice: its own with "e" added.</summary>
		private static JsonObject Awakened(JsonObject c)
		{
			return c == null ? null : new JsonObject { ["img"] = Str(c, "img") + "e", ["voice"] = Str(c, "voice") + "e" };
		}

		/// <summary>Spends need_mat and the item (itm.need of itm.have) and gives the character its
		/// awakened image and voice; awakened, it can't be awakened again (mg_f 1).</summary>
		private JsonObject OrgPurgationDo(JsonObject env, JsonObject data)
		{
			JsonObject c = Char(Int(Param(env), "ucid"));
			JsonObject pu = Org["purgation"] as JsonObject ?? new JsonObject();
			JsonObject need = pu["need_mat"] as JsonObject ?? new JsonObject();
			JsonObject itm = pu["itm"] as JsonObject ?? new JsonObject();
			if (c == null || Int(itm, "have") < Int(itm, "need") || !Spend(Int(need, "fuel"), Int(need, "amm"), Int(need, "steel")))
			{
				return Error(InvalidParameters, "cannot purgate");
			}
			itm["have"] = Int(itm, "have") - Int(itm, "need");
			JsonObject img = Awakened(c);
			c["img"] = Str(img, "img");
			c["voice"] = Str(img, "voice");
			c["mg_f"] = 1;
			return new JsonObject { ["mem"] = Member(c, 0), ["unit_ptl"] = UnitPtl(Math.Max(1, Int(c, "unit_no"))), ["sl_unit_ptl"] = UnitPtl(1) };
		}

		private JsonObject OrgProtect(JsonObject env, JsonObject data)
		{
			JsonObject c = Char(Int(Param(env), "uid"));
			if (c == null)
			{
				return Error(InvalidParameters, "no such character");
			}
			c["prt"] = Int(c, "prt") != 0 ? 0 : 1;
			return new JsonObject { ["prt"] = Int(c, "prt") };
		}

		/// <summary>The items, kept from the first OrganizationIetmList data file read.</summary>
		private JsonArray Items(JsonObject data)
		{
			if (!(Org["items"] is JsonArray))
			{
				Org["items"] = (data?["afct"] as JsonArray)?.DeepClone() ?? (LoadData("OrganizationIetmList")?["afct"] as JsonArray)?.DeepClone() ?? new JsonArray();
			}
			return (JsonArray)Org["items"];
		}

		/// <summary>Uses one item param.iid on character param.ucid: the item's count goes down and
		/// its val is added to the character's afct.now.</summary>
		private JsonObject OrgUseItem(JsonObject env, JsonObject data)
		{
			JsonObject p = Param(env);
			JsonObject c = Char(Int(p, "ucid"));
			JsonObject item = Items(null).OfType<JsonObject>().FirstOrDefault(i => Int(i, "iid") == Int(p, "iid") && Int(i, "num") > 0);
			if (c == null || item == null)
			{
				return Error(InvalidParameters, "no such item");
			}
			item["num"] = Int(item, "num") - 1;
			JsonObject afct = c["afct"] as JsonObject ?? (Org["template"]?["afct"]?.DeepClone() as JsonObject) ?? new JsonObject();
			afct["now"] = Int(afct, "now") + Int(item, "val");
			c["afct"] = afct;
			return new JsonObject { ["mem"] = Member(c, 0), ["unit_ptl"] = UnitPtl(Math.Max(1, Int(c, "unit_no"))), ["sl_unit_ptl"] = UnitPtl(1) };
		}

		private JsonObject OrgCharacterInfo(JsonObject env, JsonObject data)
		{
			int cid = Int(Param(env), "cid");
			JsonObject c = Chars.OfType<JsonObject>().FirstOrDefault(x => Int(x, "cid") == cid);
			return c == null ? Error(InvalidParameters, "no such character") : new JsonObject { ["info"] = Member(c, 0) };
		}

		private JsonObject OrgEquipmentInfo(JsonObject env, JsonObject data)
		{
			JsonObject p = Param(env);
			JsonObject a = Arms.OfType<JsonObject>().FirstOrDefault(x => Int(x, "wid") == Int(p, "eid") || Int(x, "uid") == Int(p, "eid"));
			return a == null ? Error(InvalidParameters, "no such equipment") : new JsonObject { ["info"] = Arm(a), ["type"] = Int(a, "type") };
		}
	}
}
