// Stand-in for the game server: the values the home screen's requests set and read back.
// The reward box starts, per player, with RewardList.json's "rewards": RewardGet (param.present_id)
// hands one over and RewardGetAll all of them, and HomeInfo's "rct" counts what is left. A news item
// reported read (HiddenNews, param.nid) shows as read (nflg 0) in HomeInfo, the login bonuses of
// HomeInfo (lgin, cml, cml_extra, cml_rk, stamp) are given on a player's first HomeInfo only (later
// ones answer login 0). Each player's tutorial stage (HomeInfo's tuto, TutorialDef.HomeStartTutorial)
// is 1 (Combat) for a player PlayerMake makes, 3 (Repair) after the tutorial battle's CombatResult,
// 4 (Finish) once a repair is started (RepairDo), answered once, then 0; Mission (2) is skipped, its
// screen (OrderListView) has no code. PFTutorialFinish ends the tutorial (tuto 0). Event points start
// at EventPointExchangeList.json's "pt" and an exchange (EventPoineExchangeDo, param.exid and num)
// spends pt × num (refused when short). An event's story reported watched (EventAdvWatched, param.eid)
// is answered in HomeInfo's evnt with adv 0 from then on. Values a test sets with SetHome replace the
// data file's in HomeInfo (a set tuto is every player's stage). No game rules.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public sealed partial class Server
	{
		/// <summary>WWWDef.ResponseCode.NoReceiveReward: nothing of that ID in the box.</summary>
		private const int NoReceiveReward = 81;
		/// <summary>Tutorial stages (TutorialDef.HomeStartTutorial) that the stand-in answers.</summary>
		private const int TutorialNone = 0, TutorialCombat = 1, TutorialRepair = 3, TutorialFinish = 4;

		private readonly Dictionary<string, JsonArray> rewardBoxes = new Dictionary<string, JsonArray>();
		private readonly HashSet<string> newsRead = new HashSet<string>();
		private readonly HashSet<string> eventAdvWatched = new HashSet<string>();
		private readonly Dictionary<string, int> tutorialStage = new Dictionary<string, int>();
		private readonly HashSet<string> bonusGiven = new HashSet<string>();
		private readonly Dictionary<string, JsonNode> homeSet = new Dictionary<string, JsonNode>();
		private readonly Dictionary<int, int> eventExchanged = new Dictionary<int, int>();
		private int eventPointSpent;

		/// <summary>Sets a HomeInfo value in place of the data file's (a test's returning player: tuto 0...).</summary>
		public void SetHome(string key, JsonNode value)
		{
			lock (homeSet)
			{
				homeSet[key] = value;
			}
		}

		/// <summary>The player's tutorial stage: what a test set as HomeInfo's tuto, else the kept one (0 for a player not made here).</summary>
		private int TutorialStage(string pid)
		{
			int stage;
			lock (homeSet)
			{
				if (homeSet.TryGetValue("tuto", out JsonNode set))
				{
					return (int)set;
				}
			}
			return tutorialStage.TryGetValue(pid ?? string.Empty, out stage) ? stage : TutorialNone;
		}

		/// <summary>Moves the player's tutorial to stage to when it is at stage from.</summary>
		private void NextTutorialStage(string pid, int from, int to)
		{
			if (TutorialStage(pid) == from)
			{
				tutorialStage[pid ?? string.Empty] = to;
			}
		}

		/// <summary>HomeInfo's values kept here: the tutorial stage, what a test set, read news, the rewards left.</summary>
		private void AddHomeState(string pid, JsonObject home)
		{
			if (home == null)
			{
				return;
			}
			if (tutorialStage.ContainsKey(pid ?? string.Empty))
			{
				home["tuto"] = TutorialStage(pid);
				NextTutorialStage(pid, TutorialFinish, TutorialNone);
			}
			lock (homeSet)
			{
				foreach (KeyValuePair<string, JsonNode> set in homeSet)
				{
					home[set.Key] = set.Value == null ? null : set.Value.DeepClone();
				}
			}
			MarkRows(home["news"], "nid", newsRead, pid, "nflg");
			MarkRows(home["evnt"], "eid", eventAdvWatched, pid, "adv");
			bool given = !bonusGiven.Add(pid ?? string.Empty);
			foreach (string bonus in new string[] { "lgin", "cml", "cml_extra", "cml_rk", "stamp" })
			{
				if (given && home[bonus] is JsonObject info)
				{
					info["login"] = 0;
				}
			}
			home["rct"] = RewardBox(pid).Count;
		}

		/// <summary>Sets key to 0 in each row of list whose "pid/ID" (ID its idKey) is in done: read news, watched stories.</summary>
		private static void MarkRows(JsonNode list, string idKey, HashSet<string> done, string pid, string key)
		{
			if (list is JsonArray rows)
			{
				foreach (JsonNode item in rows)
				{
					if (item is JsonObject row && done.Contains((pid ?? string.Empty) + "/" + Num(row, idKey)))
					{
						row[key] = 0;
					}
				}
			}
		}

		/// <summary>The player's reward box, filled from RewardList.json on first use.</summary>
		private JsonArray RewardBox(string pid)
		{
			pid = pid ?? string.Empty;
			JsonArray box;
			if (!rewardBoxes.TryGetValue(pid, out box))
			{
				JsonObject list = LoadData("RewardList");
				box = list != null && list["rewards"] is JsonArray rewards ? (JsonArray)rewards.DeepClone() : new JsonArray();
				rewardBoxes[pid] = box;
			}
			return box;
		}

		/// <summary>The rewards in the player's box.</summary>
		private JsonObject RewardList(JsonObject env, JsonObject data)
		{
			JsonObject res = data ?? new JsonObject();
			res["rewards"] = RewardBox(Str(env, "pid")).DeepClone();
			return res;
		}

		/// <summary>Hands over the reward whose ID is param.present_id.</summary>
		private JsonObject RewardGet(JsonObject env, JsonObject data)
		{
			JsonArray box = RewardBox(Str(env, "pid"));
			int id = Num(Param(env), "present_id");
			foreach (JsonNode item in box)
			{
				if (Num((JsonObject)item, "present_id") == id || Num((JsonObject)item, "id") == id)
				{
					box.Remove(item);
					JsonObject res = data ?? new JsonObject();
					res["rewards"] = new JsonArray(item);
					return res;
				}
			}
			return Error(NoReceiveReward, "no such reward");
		}

		/// <summary>Hands over every reward in the box.</summary>
		private JsonObject RewardGetAll(JsonObject env, JsonObject data)
		{
			JsonArray box = RewardBox(Str(env, "pid"));
			JsonObject res = data ?? new JsonObject();
			res["rewards"] = box.DeepClone();
			box.Clear();
			return res;
		}

		/// <summary>Marks news param.nid read for the player.</summary>
		private JsonObject HiddenNews(JsonObject env, JsonObject data)
		{
			newsRead.Add((Str(env, "pid") ?? string.Empty) + "/" + Num(Param(env), "nid"));
			return data ?? new JsonObject();
		}

		/// <summary>Marks the story of event param.eid watched for the player.</summary>
		private JsonObject EventAdvWatched(JsonObject env, JsonObject data)
		{
			eventAdvWatched.Add((Str(env, "pid") ?? string.Empty) + "/" + Num(Param(env), "eid"));
			return data ?? new JsonObject();
		}

		private JsonObject PFTutorialFinish(JsonObject env, JsonObject data)
		{
			tutorialStage[Str(env, "pid") ?? string.Empty] = TutorialNone;
			return data ?? new JsonObject();
		}

		/// <summary>The war record with the player's name.</summary>
		private JsonObject RecordListInfo(JsonObject env, JsonObject data)
		{
			Player p = Find(Str(env, "pid"));
			if (data != null && p != null && data["result"] is JsonObject result)
			{
				result["name"] = p.Name;
			}
			return data;
		}

		/// <summary>The exchange lineup with the points left and each item's count so far.</summary>
		private JsonObject EventPointExchangeList(JsonObject env, JsonObject data)
		{
			if (data == null)
			{
				return null;
			}
			data["pt"] = Num(data, "pt") - eventPointSpent;
			if (data["lineup"] is JsonArray lineup)
			{
				foreach (JsonNode item in lineup)
				{
					int done;
					if (item is JsonObject row && eventExchanged.TryGetValue(Num(row, "exid"), out done))
					{
						row["now"] = Num(row, "now") + done;
					}
				}
			}
			return data;
		}

		/// <summary>Spends pt × param.num of the lineup item param.exid.</summary>
		private JsonObject EventPoineExchangeDo(JsonObject env, JsonObject data)
		{
			JsonObject list = EventPointExchangeList(env, LoadData("EventPointExchangeList"));
			int exid = Num(Param(env), "exid");
			int num = System.Math.Max(1, Num(Param(env), "num"));
			if (list != null && list["lineup"] is JsonArray lineup)
			{
				foreach (JsonNode item in lineup)
				{
					JsonObject row = (JsonObject)item;
					if (Num(row, "exid") == exid && Num(row, "pt") * num <= Num(list, "pt"))
					{
						eventPointSpent += Num(row, "pt") * num;
						int done;
						eventExchanged.TryGetValue(exid, out done);
						eventExchanged[exid] = done + num;
						return data ?? new JsonObject();
					}
				}
			}
			return Error(InvalidParameters, "not enough points");
		}
	}
}
