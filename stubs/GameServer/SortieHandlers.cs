// Stand-in for the game server: the sortie and dispatch state (issue 6). The unit list answers the
// unit the request names (param.idx, counted from 1) out of the data file's "units"; a dispatch
// (param.idx, param.did) is kept per player with its end time and shown in HomeInfo's "dispatch".
// The area list answers tuto 1 during the combat tutorial (the area select's tutorial).
using System;
using System.Collections.Generic;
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
			}
			return data;
		}

		/// <summary>Keeps the dispatch of unit param.idx to param.did for data's "remain" seconds.</summary>
		private JsonObject DispatchDo(JsonObject env, JsonObject data)
		{
			JsonObject res = data ?? new JsonObject();
			string pid = Str(env, "pid") ?? string.Empty;
			int remain = Int(res, "remain");
			List<Dispatching> list;
			if (!dispatches.TryGetValue(pid, out list))
			{
				dispatches[pid] = list = new List<Dispatching>();
			}
			list.RemoveAll(d => d.Uno == Int(Param(env), "idx"));
			list.Add(new Dispatching { Uno = Int(Param(env), "idx"), Did = Int(Param(env), "did"), End = DateTime.UtcNow.AddSeconds(remain) });
			return res;
		}

		/// <summary>The player's dispatches as HomeInfo's "dispatch" ({uno, res, remain}).</summary>
		private void AddDispatches(string pid, JsonObject home)
		{
			List<Dispatching> list;
			if (home == null || pid == null || !dispatches.TryGetValue(pid, out list) || list.Count == 0)
			{
				return;
			}
			JsonArray array = new JsonArray();
			foreach (Dispatching d in list)
			{
				int remain = Math.Max(0, (int)(d.End - DateTime.UtcNow).TotalSeconds);
				array.Add(new JsonObject { ["uno"] = d.Uno, ["res"] = 0, ["remain"] = remain });
			}
			home["dispatch"] = array;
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
