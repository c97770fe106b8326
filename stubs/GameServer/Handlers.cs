// Stand-in for the game server: the few values it keeps per instance (players with their name, ICD and
// takeover code; issued session IDs) and the handlers that read or set them. A handler gets the
// request envelope {pid, pf, ver, gsid, sp, hcd, param} and the API's data file (null if none) and
// returns the answer. No game rules live here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace GameServer
{
	public sealed partial class Server
	{
		/// <summary>WWWDef.ResponseCode.PlayerMissing.</summary>
		public const int PlayerMissing = 11;
		/// <summary>WWWDef.ResponseCode.NGWord: the client shows its name error without a popup.</summary>
		public const int NGWord = 14;
		/// <summary>WWWDef.ResponseCode.FailureStartSession ("licence key does not match").</summary>
		public const int LicenceRefused = 101;
		/// <summary>WWWDef.ResponseCode.SerialCodeError: wrong takeover code or password.</summary>
		public const int SerialCodeError = 120;

		/// <summary>
		/// APIs refused whatever data/ holds: the licence is never granted, and no purchase is
		/// credited, since no paid receipt exists here.
		/// </summary>
		private static readonly Dictionary<string, int> Refused = new Dictionary<string, int>
		{
			{ "PurchaseLicense", LicenceRefused },
			{ "PurchaseUpdate", InvalidParameters },
			{ "PurchaseFinish", InvalidParameters },
		};

		private sealed class Player
		{
			public string Name;
			public string Icd;
			public string Hcd;
			public string Pwd;
		}

		private readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
		private int lastPlayer = 100000;
		private int lastSession;
		private Dictionary<string, Func<JsonObject, JsonObject, JsonObject>> handlers;

		private Dictionary<string, Func<JsonObject, JsonObject, JsonObject>> Handlers
		{
			get
			{
				return handlers ??= AddInvestigationHandlers(new Dictionary<string, Func<JsonObject, JsonObject, JsonObject>>
				{
					{ "PlayerCheck", PlayerCheck },
					OrganizationHandlers(),
					FriendHandlers(),
					{ "PlayerMake", PlayerMake },
					{ "SessionStart", SessionStart },
					{ "HomeInfo", HomeInfo },
					{ "CharaDictionaryDetail", CharaDictionaryDetail },
					{ "RepairInfo", RepairInfo },
					{ "RepairDo", RepairDo },
					{ "RepairRapid", RepairRapid },
					{ "RearrangeListInfo", RearrangeList },
					{ "RearrangeBuying", RearrangeBuying },
					{ "RearrangeExecute", RearrangeExecute },
					{ "ShopList", ShopList },
					{ "VMInfo", VMInfo },
					{ "VMPurchaseStart", VMPurchaseStart },
					{ "VMPurchaseUpdate", VMPurchaseUpdate },
					{ "VMPurchaseFinish", VMPurchaseFinish },
					{ "TakeoverStart", TakeoverStart },
					{ "TakeoverInput", TakeoverInput },
					{ "PFTakeoverInput", PFTakeoverInput },
					{ "PFTakeoverFinish", PFTakeoverFinish },
					{ "CombatPlayerUnitList", SortieUnitList },
					{ "TutorialCombatPlayerUnitList", SortieUnitList },
					{ "SortieAllowList", SortieAllowList },
					{ "DispatchDo", DispatchDo },
					{ "CombatStart", CombatStart },
					{ "CombatResult", CombatResult },
					{ "PVPHome", PVPHome },
					{ "PVPItemExchangeList", PVPItemExchangeList },
					{ "PVPItemExchangeDo", PVPItemExchangeDo },
					{ "ManeuverPlayerUnitList", ManeuverPlayerUnitList },
					{ "RaidHome", RaidHome },
					{ "RaidRescue", RaidRescue },
					{ "RaidGetReward", RaidGetReward },
					{ "RewardList", RewardList },
					{ "RewardGet", RewardGet },
					{ "RewardGetAll", RewardGetAll },
					{ "HiddenNews", HiddenNews },
					{ "EventAdvWatched", EventAdvWatched },
					{ "PFTutorialFinish", PFTutorialFinish },
					{ "RecordListInfo", RecordListInfo },
					{ "EventPointExchangeList", EventPointExchangeList },
					{ "EventPoineExchangeDo", EventPoineExchangeDo },
				});
			}
		}

		/// <summary>Answers the player ID and ICD when the envelope's pid exists, else an empty pid.</summary>
		private JsonObject PlayerCheck(JsonObject env, JsonObject data)
		{
			string pid = Str(env, "pid");
			Player p = Find(pid);
			JsonObject res = data ?? new JsonObject();
			res["pid"] = p != null ? pid : string.Empty;
			res["icd"] = p != null ? p.Icd : string.Empty;
			return res;
		}

		/// <summary>Makes a player with param.name unless it holds an NG word.</summary>
		private JsonObject PlayerMake(JsonObject env, JsonObject data)
		{
			string name = Str(Param(env), "name");
			if (string.IsNullOrEmpty(name))
			{
				return Error(InvalidParameters, "no name");
			}
			if (IsNG(name))
			{
				return Error(NGWord, "NG word in name");
			}
			string pid = (++lastPlayer).ToString();
			var p = new Player { Name = name, Icd = "IC" + pid };
			players[pid] = p;
			tutorialStage[pid] = TutorialCombat;
			JsonObject res = data ?? new JsonObject();
			res["uid"] = pid;
			res["icd"] = p.Icd;
			return res;
		}

		private JsonObject SessionStart(JsonObject env, JsonObject data)
		{
			JsonObject res = data ?? new JsonObject();
			res["gsid"] = "session" + (++lastSession);
			return res;
		}

		/// <summary>The data file with the player's name.</summary>
		private JsonObject HomeInfo(JsonObject env, JsonObject data)
		{
			Player p = Find(Str(env, "pid"));
			if (data != null && p != null)
			{
				data["name"] = p.Name;
			}
			AddDispatches(Str(env, "pid"), data);
			if (data != null)
			{
				data["tkn"] = openToken;
			}
			AddHomeMisc(data);
			AddHomeState(Str(env, "pid"), data);
			return data;
		}

		/// <summary>Issues a takeover code for the player, kept with param.pwd.</summary>
		private JsonObject TakeoverStart(JsonObject env, JsonObject data)
		{
			string pid = Str(env, "pid");
			Player p = Find(pid);
			if (p == null)
			{
				return Error(PlayerMissing, "no such player");
			}
			p.Hcd = "TK" + pid;
			p.Pwd = Str(Param(env), "pwd") ?? string.Empty;
			JsonObject res = data ?? new JsonObject();
			res["hcd"] = p.Hcd;
			return res;
		}

		private JsonObject TakeoverInput(JsonObject env, JsonObject data)
		{
			string pid = ByCode(env);
			if (pid == null)
			{
				return Error(SerialCodeError, "wrong code or password");
			}
			JsonObject res = data ?? new JsonObject();
			res["pid"] = pid;
			res["name"] = players[pid].Name;
			res["icd"] = players[pid].Icd;
			return res;
		}

		private JsonObject PFTakeoverInput(JsonObject env, JsonObject data)
		{
			string pid = ByCode(env);
			if (pid == null)
			{
				return Error(SerialCodeError, "wrong code or password");
			}
			JsonObject res = data ?? new JsonObject();
			res["name"] = players[pid].Name;
			res["okname"] = !IsNG(players[pid].Name);
			return res;
		}

		/// <summary>Answers the coded player's ID, renamed to param.name when one is given.</summary>
		private JsonObject PFTakeoverFinish(JsonObject env, JsonObject data)
		{
			string pid = ByCode(env);
			if (pid == null)
			{
				return Error(SerialCodeError, "wrong code or password");
			}
			string name = Str(Param(env), "name");
			if (!string.IsNullOrEmpty(name))
			{
				if (IsNG(name))
				{
					return Error(NGWord, "NG word in name");
				}
				players[pid].Name = name;
			}
			JsonObject res = data ?? new JsonObject();
			res["pid"] = pid;
			res["icd"] = players[pid].Icd;
			return res;
		}

		private Player Find(string pid)
		{
			Player p;
			return pid != null && players.TryGetValue(pid, out p) ? p : null;
		}

		/// <summary>The player whose takeover code and password are param.hcd and param.pwd, or null.</summary>
		private string ByCode(JsonObject env)
		{
			string hcd = Str(Param(env), "hcd");
			string pwd = Str(Param(env), "pwd") ?? string.Empty;
			foreach (KeyValuePair<string, Player> p in players)
			{
				if (hcd != null && p.Value.Hcd == hcd && p.Value.Pwd == pwd)
				{
					return p.Key;
				}
			}
			return null;
		}

		/// <summary>True when the name contains a word of data/ngwords.txt (one a line).</summary>
		private bool IsNG(string name)
		{
			string file = Path.Combine(dataDir, "ngwords.txt");
			if (File.Exists(file))
			{
				foreach (string line in File.ReadAllLines(file))
				{
					string word = line.Trim();
					if (word.Length > 0 && name.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)
					{
						return true;
					}
				}
			}
			return false;
		}

		private static JsonObject Param(JsonObject env)
		{
			return env["param"] as JsonObject ?? new JsonObject();
		}

		private static string Str(JsonObject o, string key)
		{
			string s;
			return o[key] is JsonValue v && v.TryGetValue(out s) ? s : null;
		}
	}
}
