// Stand-in for the game server: the sortie and dispatch state. The unit list answers the
// unit the request names (param.idx, counted from 1) out of the data file's "units", dispatched
// (state 2) while it is away; a dispatch (param.idx, param.did) is kept per player with its end time
// (the remain of the did's row of DispatchList.json) and shown in HomeInfo's "dispatch"; once its time
// is up, HomeInfo answers its result once in "dispatch_res" (the row's name, res and gain, the
// battalion's members and leader) and the battalion is free again.
// The area list answers tuto 1 during the combat tutorial (the area select's tutorial).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public sealed partial class Server
	{
		private sealed class Dispatching
		{
			public int Uno;
			public int Did;
			public DateTime End;
			/// <summary>What HomeInfo answers in dispatch_res once the time is up.</summary>
			public JsonObject Result;
		}

		private readonly Dictionary<string, List<Dispatching>> dispatches = new Dictionary<string, List<Dispatching>>();

		/// <summary>The data file with tuto 1 while the player is in the combat tutorial.</summary>
		private JsonObject SortieAllowList(JsonObject env, JsonObject data)
		{
			if (data != null && TutorialStage(Str(env, "pid")) == TutorialCombat)
			{
				data["tuto"] = 1;
			}
			return data;
		}

		/// <summary>The data file with "unit" set to units[param.idx - 1] (the first unit if none is named).</summary>
		private JsonObject SortieUnitList(JsonObject env, JsonObject data)
		{
			if (data == null)
			{
				return null;
			}
			JsonArray units = data["units"] as JsonArray;
			data.Remove("units");
			int idx = Int(Param(env), "idx");
			if (units != null && idx >= 1 && idx <= units.Count)
			{
				data["unit"] = units[idx - 1].DeepClone();
				if (Away(Str(env, "pid"), idx))
				{
					data["unit"]["state"] = 2;
				}
			}
			return data;
		}

		/// <summary>True while unit idx of the player is away on a dispatch.</summary>
		private bool Away(string pid, int idx)
		{
			List<Dispatching> list;
			return dispatches.TryGetValue(pid ?? string.Empty, out list) && list.Exists(d => d.Uno == idx && d.End > Clock());
		}

		/// <summary>Keeps the dispatch of unit param.idx to param.did for the did's row's "remain" seconds (else data's), with its result.</summary>
		private JsonObject DispatchDo(JsonObject env, JsonObject data)
		{
			JsonObject res = data ?? new JsonObject();
			string pid = Str(env, "pid") ?? string.Empty;
			JsonObject row = LoadData("DispatchList")?["list_dispatch"]?.AsArray().FirstOrDefault(r => Int((JsonObject)r, "did") == Int(Param(env), "did")) as JsonObject;
			JsonArray members = SortieUnitList(env, LoadData("CombatPlayerUnitList"))?["unit"]?["member"] as JsonArray ?? new JsonArray();
			if (row != null && row.ContainsKey("remain"))
			{
				res["remain"] = Int(row, "remain");
			}
			int remain = Int(res, "remain");
			List<Dispatching> list;
			if (!dispatches.TryGetValue(pid, out list))
			{
				dispatches[pid] = list = new List<Dispatching>();
			}
			list.RemoveAll(d => d.Uno == Int(Param(env), "idx"));
			JsonObject result = new JsonObject
			{
				["member"] = new JsonArray(members.Select(m => m["uid"].DeepClone()).ToArray()),
				["res"] = row?["res"]?.DeepClone(),
				["uno"] = Int(Param(env), "idx"),
				["remain"] = 0,
				["did"] = Int(Param(env), "did"),
				["gain"] = row?["gain"]?.DeepClone(),
				["name"] = row?["name"]?.DeepClone(),
				["leader"] = members.Count > 0 ? members[0]["voice"].DeepClone() : null,
				["mrg"] = members.Count > 0 ? members[0]["mrg"].DeepClone() : null,
			};
			list.Add(new Dispatching { Uno = Int(Param(env), "idx"), Did = Int(Param(env), "did"), End = Clock().AddSeconds(remain), Result = result });
			return res;
		}

		/// <summary>The player's dispatches as HomeInfo's "dispatch" ({uno, res, remain}); those whose time is up, once, as "dispatch_res".</summary>
		private void AddDispatches(string pid, JsonObject home)
		{
			List<Dispatching> list;
			if (home == null || pid == null || !dispatches.TryGetValue(pid, out list) || list.Count == 0)
			{
				return;
			}
			JsonArray array = new JsonArray();
			JsonArray results = new JsonArray();
			DateTime now = Clock();
			foreach (Dispatching d in list)
			{
				if (d.End <= now)
				{
					results.Add(d.Result.DeepClone());
					continue;
				}
				array.Add(new JsonObject { ["uno"] = d.Uno, ["res"] = 0, ["remain"] = (int)(d.End - now).TotalSeconds });
			}
			list.RemoveAll(d => d.End <= now);
			home["dispatch"] = array;
			if (results.Count > 0)
			{
				home["dispatch_res"] = results;
			}
		}

		/// <summary>An int field, also when sent as a string; 0 when absent.</summary>
		private static int Int(JsonObject o, string key)
		{
			int i;
			string s;
			if (o != null && o[key] is JsonValue v)
			{
				if (v.TryGetValue(out i)) return i;
				if (v.TryGetValue(out s) && int.TryParse(s, out i)) return i;
			}
			return 0;
		}
	}
}
