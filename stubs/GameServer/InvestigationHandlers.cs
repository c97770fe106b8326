// Stand-in for the game server's investigation scripts (rte_research_*, rte_weapongirl_*, rte_arms_*,
// rte_wgm_point_exchange_*): the values a request sets that the client reads back, kept per server
// instance. A make's answer is the next entry of its data file's "answers" list, in order (no odds). Materials
// bought with coins (VMPurchase*, by the sku of InvWeaponGirlLineInfo's purchase lists) add to InvResearchBaseInfo's items.
// A make spends the materials it puts in, a tree unlock its node's (Materials.cs). A make runs its line until
// an end time kept per line: InvWeaponGirlLineInfo and HomeInfo's "make" answer the time left from it, the line done once it is past.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public sealed partial class Server
	{
		/// <summary>Line idx → [stat, end time in Unix seconds] set by a make, a rapid make or a receive.</summary>
		private readonly Dictionary<int, long[]> invLines = new Dictionary<int, long[]>();
		/// <summary>Calls answered so far per API with an "answers" list.</summary>
		private readonly Dictionary<string, int> invAnswered = new Dictionary<string, int>();
		private readonly HashSet<int> invUnlocked = new HashSet<int>();
		private readonly HashSet<int> invDiscarded = new HashSet<int>();
		private int invTechLv;
		/// <summary>Item count (makeitem, makesp) → materials bought with coins.</summary>
		private readonly Dictionary<string, int> invBought = new Dictionary<string, int>();
		private int invPtSpent;

		private Dictionary<string, System.Func<JsonObject, JsonObject, JsonObject>> AddInvestigationHandlers(Dictionary<string, System.Func<JsonObject, JsonObject, JsonObject>> map)
		{
			map["InvResearchBaseInfo"] = InvBaseInfo;
			map["InvResearchTechLevelUpdate"] = (env, data) => { if (data != null) invTechLv = (int)data["lv"]; return data; };
			map["InvWeaponGirlLineInfo"] = InvLineInfo;
			map["InvWeaponGirlMake"] = Spending(InvMake);
			map["InvWeaponGirlMakeLimited"] = Spending(InvMake);
			map["InvWeaponGirlRapidMake"] = (env, data) => SetLine(env, data, 3, 0);
			map["InvWeaponGirlGet"] = (env, data) => InOrder("InvWeaponGirlGet", SetLine(env, data, 1, 0));
			map["InvWeaponGirlMake10Limited"] = (env, data) => InOrder("InvWeaponGirlMake10Limited", data);
			map["InvArmsMake"] = Spending((env, data) => InOrder("InvArmsMake", data));
			map["InvArmsMakeLimited"] = Spending((env, data) => InOrder("InvArmsMakeLimited", data));
			map["InvArmsDevTree"] = InvDevTree;
			map["InvArmsTreeUnlock"] = InvTreeUnlock;
			map["InvArmsOwnList"] = InvOwnList;
			map["InvArmsDestroy"] = InvDestroy;
			map["InvExchangeItem"] = (env, data) => { if (data != null) data["pt"] = (int)data["pt"] - invPtSpent; return data; };
			map["InvExchangeDo"] = InvExchangeDo;
			return map;
		}

		/// <summary>The tech level set and the materials bought with coins.</summary>
		private JsonObject InvBaseInfo(JsonObject env, JsonObject data)
		{
			if (data != null && invTechLv > 0)
			{
				data["lv"] = invTechLv;
			}
			if (data != null && data["item"] is JsonObject item)
			{
				foreach (KeyValuePair<string, int> bought in invBought)
				{
					item[bought.Key] = Int(item, bought.Key) + bought.Value;
				}
			}
			return data;
		}

		/// <summary>The make screen's material goods (InvWeaponGirlLineInfo's purchase_make, purchase_makesp) whose
		/// sku is sku, marked with the item count it adds to (makeitem, makesp); null when none.</summary>
		private JsonObject InvMaterialGoods(string sku)
		{
			JsonObject info = LoadData("InvWeaponGirlLineInfo");
			foreach (string list in new[] { "purchase_make", "purchase_makesp" })
			{
				foreach (JsonNode n in info?[list] as JsonArray ?? new JsonArray())
				{
					if (Str((JsonObject)n, "sku") == sku)
					{
						n["item"] = list == "purchase_make" ? "makeitem" : "makesp";
						return (JsonObject)n;
					}
				}
			}
			return null;
		}

		/// <summary>Gives a bought material goods (its details' counts) to the item count it is marked with.</summary>
		private bool InvMaterialBought(JsonObject goods)
		{
			string key = Str(goods, "item");
			if (key == null)
			{
				return false;
			}
			int n;
			invBought.TryGetValue(key, out n);
			foreach (JsonNode d in goods["dtl"] as JsonArray ?? new JsonArray())
			{
				n += System.Math.Max(1, Int((JsonObject)d, "num"));
			}
			invBought[key] = n;
			return true;
		}

		/// <summary>The data file's lines with the states that requests have set.</summary>
		private JsonObject InvLineInfo(JsonObject env, JsonObject data)
		{
			if (data != null && data["line"] is JsonArray lines)
			{
				foreach (JsonNode line in lines)
				{
					long[] set;
					if (invLines.TryGetValue((int)line["idx"], out set))
					{
						int remain = InvRemain(set);
						line["stat"] = set[0] == 2 && remain == 0 ? 3 : set[0];
						line["remain"] = remain;
					}
				}
			}
			return data;
		}

		/// <summary>A make runs the line for the data file's "remain" seconds.</summary>
		private JsonObject InvMake(JsonObject env, JsonObject data)
		{
			return SetLine(env, data, 2, data != null && data["remain"] != null ? (int)data["remain"] : 0);
		}

		private JsonObject SetLine(JsonObject env, JsonObject data, int stat, int remain)
		{
			invLines[Int(Param(env), "idx")] = new[] { stat, new System.DateTimeOffset(Clock()).ToUnixTimeSeconds() + remain };
			return data;
		}

		/// <summary>Seconds until the line's end time, 0 once it is past.</summary>
		private int InvRemain(long[] set)
		{
			return (int)System.Math.Max(0, set[1] - new System.DateTimeOffset(Clock()).ToUnixTimeSeconds());
		}

		/// <summary>The lines a make runs or has done as HomeInfo's "make" ({idx, remain, fin}).</summary>
		private void AddInvMakes(JsonObject home)
		{
			var list = new JsonArray();
			foreach (KeyValuePair<int, long[]> line in invLines.Where(l => l.Value[0] >= 2))
			{
				int remain = InvRemain(line.Value);
				list.Add(new JsonObject { ["idx"] = line.Key, ["remain"] = remain, ["fin"] = remain == 0 ? 1 : 0 });
			}
			home["make"] = list;
		}

		/// <summary>The next entry of data.answers (from the first again after the last).</summary>
		private JsonObject InOrder(string api, JsonObject data)
		{
			if (data == null || !(data["answers"] is JsonArray answers) || answers.Count == 0)
			{
				return data;
			}
			int n;
			invAnswered.TryGetValue(api, out n);
			invAnswered[api] = n + 1;
			return answers[n % answers.Count].DeepClone() as JsonObject;
		}

		/// <summary>Unlocked nodes are done (2); a node named by a done node's "next" becomes selectable (1).</summary>
		private JsonObject InvDevTree(JsonObject env, JsonObject data)
		{
			if (data == null || !(data["lists"] is JsonArray nodes))
			{
				return data;
			}
			var opened = new HashSet<int>();
			foreach (JsonNode node in nodes)
			{
				if (invUnlocked.Contains((int)node["id"]))
				{
					node["state"] = 2;
					opened.Add(node["next"] != null ? (int)node["next"] : 0);
				}
			}
			foreach (JsonNode node in nodes)
			{
				if (opened.Contains((int)node["id"]) && (int)node["state"] == 0)
				{
					node["state"] = 1;
				}
			}
			return data;
		}

		/// <summary>A make that first spends the materials it puts in (param.fuel, amm, steel); refused when short.</summary>
		private System.Func<JsonObject, JsonObject, JsonObject> Spending(System.Func<JsonObject, JsonObject, JsonObject> make)
		{
			return (env, data) => Spend(Int(Param(env), "fuel"), Int(Param(env), "amm"), Int(Param(env), "steel"))
				? make(env, data) : Error(InvalidParameters, "not enough materials");
		}

		/// <summary>Unlocks node param.id for its fuel, amm and steel in InvArmsDevTree's data.</summary>
		private JsonObject InvTreeUnlock(JsonObject env, JsonObject data)
		{
			int id = Int(Param(env), "id");
			JsonObject node = (LoadData("InvArmsDevTree")?["lists"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(n => Int(n, "id") == id);
			if (!invUnlocked.Contains(id) && node != null && !Spend(Int(node, "fuel"), Int(node, "amm"), Int(node, "steel")))
			{
				return Error(InvalidParameters, "cannot unlock");
			}
			invUnlocked.Add(id);
			return data;
		}

		/// <summary>The owned lists without what was discarded.</summary>
		private JsonObject InvOwnList(JsonObject env, JsonObject data)
		{
			if (data == null)
			{
				return null;
			}
			foreach (string key in new[] { "weapons", "vehicles", "tanks", "items" })
			{
				if (data[key] is JsonArray list)
				{
					for (int i = list.Count - 1; i >= 0; --i)
					{
						if (invDiscarded.Contains((int)list[i]["uid"]))
						{
							list.RemoveAt(i);
						}
					}
				}
			}
			return data;
		}

		/// <summary>Discards param.uids ("12,40,7").</summary>
		private JsonObject InvDestroy(JsonObject env, JsonObject data)
		{
			string uids = Str(Param(env), "uids") ?? string.Empty;
			foreach (string uid in uids.Split(','))
			{
				int u;
				if (int.TryParse(uid, out u))
				{
					invDiscarded.Add(u);
				}
			}
			return data;
		}

		/// <summary>Spends the exchanged item's points (its pt in InvExchangeItem's data times param.num).</summary>
		private JsonObject InvExchangeDo(JsonObject env, JsonObject data)
		{
			JsonObject items = LoadData("InvExchangeItem");
			int exid = Int(Param(env), "exid");
			if (items != null && items["lineup"] is JsonArray lineup)
			{
				foreach (JsonNode item in lineup)
				{
					if ((int)item["exid"] == exid)
					{
						invPtSpent += (int)item["pt"] * Int(Param(env), "num");
					}
				}
			}
			return data;
		}
	}
}
