// Stand-in for the game server: the values the PVP and raid screens set and read back. The PVP
// medal balance starts at PVPItemExchangeList.json's "coin" and an exchange spends coin × num of the
// item (refused when the balance is short); PVPHome shows the same balance. A raid boss whose reward
// was taken leaves RaidHome's list, and a relief request (open) is kept on its boss. The maneuver
// unit list answers the unit param.idx of its data file's "units". No game rules.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public sealed partial class Server
	{
		/// <summary>Medals spent on exchanges so far.</summary>
		private int medalSpent;
		private readonly HashSet<int> raidRewardTaken = new HashSet<int>();
		private readonly Dictionary<int, int> raidRelief = new Dictionary<int, int>();

		private int MedalBalance()
		{
			JsonObject list = LoadData("PVPItemExchangeList");
			return (list != null ? Num(list, "coin") : 0) - medalSpent;
		}

		/// <summary>PVP home with the current medal balance.</summary>
		private JsonObject PVPHome(JsonObject env, JsonObject data)
		{
			if (data != null && data["info"] is JsonObject info)
			{
				info["medal"] = MedalBalance();
			}
			return data;
		}

		/// <summary>The exchange list with the current medal balance.</summary>
		private JsonObject PVPItemExchangeList(JsonObject env, JsonObject data)
		{
			if (data != null)
			{
				data["coin"] = MedalBalance();
			}
			return data;
		}

		/// <summary>Spends coin × param.num for the item param.exid, if the balance covers it.</summary>
		private JsonObject PVPItemExchangeDo(JsonObject env, JsonObject data)
		{
			JsonObject param = Param(env);
			JsonObject list = LoadData("PVPItemExchangeList");
			JsonObject item = (list?["list"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(i => Num(i, "exid") == Num(param, "exid"));
			int cost = item != null ? Num(item, "coin") * Num(param, "num") : 0;
			if (item == null || Num(param, "num") <= 0 || cost > MedalBalance())
			{
				return Error(InvalidParameters, "GameServer stand-in: exchange refused");
			}
			medalSpent += cost;
			JsonObject res = data ?? new JsonObject();
			res["coin"] = MedalBalance();
			return res;
		}

		/// <summary>The player's unit number param.idx (1-based) of the data file's units, as "unit".</summary>
		private JsonObject ManeuverPlayerUnitList(JsonObject env, JsonObject data)
		{
			if (data?["units"] is JsonArray units)
			{
				int idx = Math.Clamp(Num(Param(env), "idx"), 1, units.Count) - 1;
				data["unit"] = units[idx].DeepClone();
				data.Remove("units");
			}
			return data;
		}

		/// <summary>The raid bosses, without those whose reward was taken, with their relief state.</summary>
		private JsonObject RaidHome(JsonObject env, JsonObject data)
		{
			if (data?["boss"] is JsonArray bosses)
			{
				foreach (JsonObject boss in bosses.OfType<JsonObject>().ToList())
				{
					int id = Num(boss, "id");
					if (raidRewardTaken.Contains(id)) bosses.Remove(boss);
					else if (raidRelief.ContainsKey(id)) boss["open"] = raidRelief[id];
				}
			}
			return data;
		}

		/// <summary>Keeps param.open on the boss param.rbid.</summary>
		private JsonObject RaidRescue(JsonObject env, JsonObject data)
		{
			JsonObject param = Param(env);
			raidRelief[Num(param, "rbid")] = Num(param, "open");
			return data;
		}

		/// <summary>The reward of boss param.rbid; it is taken once, its mg_mat going to the materials.</summary>
		private JsonObject RaidGetReward(JsonObject env, JsonObject data)
		{
			if (!raidRewardTaken.Add(Num(Param(env), "rbid")))
			{
				return Error(InvalidParameters, "GameServer stand-in: reward already taken");
			}
			JsonObject got = data?["mg_mat"] as JsonObject;
			Spend(-Int(got, "fuel"), -Int(got, "amm"), -Int(got, "steel"));
			return data;
		}

		private static int Num(JsonObject o, string key)
		{
			int n;
			return o[key] is JsonValue v && v.TryGetValue(out n) ? n : 0;
		}
	}
}
