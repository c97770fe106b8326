// Stand-in for the game server: the friend lists. data/FriendList.json holds the other
// players ("users", each as the client's FriendView.UserInfo) and the start of the relations: "friends",
// "unapproved" (requests to the player) and "applying" (the player's requests), as lists of pid. The
// server keeps one copy of them: FriendList answers the users of a list (param.mode 0 friends,
// 1 unapproved, 2 applying), FriendSearch the users in no list (mode 0: whose name holds param.kwd or
// whose pid is it; mode 1: all of them), FriendRequest adds param.other_pid to "applying",
// FriendApprove moves it from "unapproved" to "friends", FriendDelete takes it off every list.
// FriendDetail answers its data file. No game rules.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public sealed partial class Server
	{
		private static readonly string[] FriendLists = { "friends", "unapproved", "applying" };

		private JsonObject friendState;

		/// <summary>The friend handlers, keyed by API name.</summary>
		private Dictionary<string, Func<JsonObject, JsonObject, JsonObject>> FriendHandlers()
		{
			return new Dictionary<string, Func<JsonObject, JsonObject, JsonObject>>
			{
				{ "FriendList", FriendList },
				{ "FriendSearch", FriendSearch },
				{ "FriendRequest", (e, d) => FriendMove(e, null, "applying", "not a player") },
				{ "FriendApprove", (e, d) => FriendMove(e, "unapproved", "friends", "no such request") },
				{ "FriendDelete", (e, d) => FriendMove(e, "any", null, "not on a list") },
			};
		}

		/// <summary>The kept copy of data/FriendList.json.</summary>
		private JsonObject Friends
		{
			get { return friendState ??= LoadData("FriendList") ?? new JsonObject(); }
		}

		private JsonArray FriendIds(string list)
		{
			if (!(Friends[list] is JsonArray ids))
			{
				Friends[list] = ids = new JsonArray();
			}
			return ids;
		}

		private int FriendPid(JsonNode user)
		{
			return (int)user["pid"];
		}

		private bool InFriendList(string list, int pid)
		{
			return FriendIds(list).Any(n => (int)n == pid);
		}

		private IEnumerable<JsonNode> FriendUsers()
		{
			return Friends["users"] as JsonArray ?? new JsonArray();
		}

		private JsonArray FriendAnswer(IEnumerable<JsonNode> users)
		{
			return new JsonArray(users.Select(u => u.DeepClone()).ToArray());
		}

		private JsonObject FriendList(JsonObject env, JsonObject data)
		{
			int mode = Param(env)["mode"] is JsonValue v ? (int)v : 0;
			string list = FriendLists[Math.Clamp(mode, 0, 2)];
			return new JsonObject
			{
				["user"] = FriendAnswer(FriendUsers().Where(u => InFriendList(list, FriendPid(u)))),
				["friend_max"] = Friends["friend_max"]?.DeepClone() ?? 0,
				["friend_now"] = FriendIds("friends").Count,
				["request_num"] = FriendIds("unapproved").Count,
			};
		}

		private JsonObject FriendSearch(JsonObject env, JsonObject data)
		{
			bool random = Param(env)["mode"] is JsonValue v && (int)v == 1;
			string kwd = Str(Param(env), "kwd") ?? string.Empty;
			IEnumerable<JsonNode> found = FriendUsers()
				.Where(u => !FriendLists.Any(l => InFriendList(l, FriendPid(u))))
				.Where(u => random || (kwd.Length > 0 && (((string)u["name"]).Contains(kwd) || FriendPid(u).ToString() == kwd)));
			return new JsonObject { ["user"] = FriendAnswer(found) };
		}

		/// <summary>Takes param.other_pid off list from ("any": every list) and puts it on list to.</summary>
		private JsonObject FriendMove(JsonObject env, string from, string to, string refusal)
		{
			int pid = Param(env)["other_pid"] is JsonValue v ? (int)v : 0;
			bool known = from == null ? FriendUsers().Any(u => FriendPid(u) == pid) && !FriendLists.Any(l => InFriendList(l, pid))
				: FriendLists.Any(l => (from == "any" || from == l) && InFriendList(l, pid));
			if (!known)
			{
				return Error(InvalidParameters, refusal);
			}
			foreach (string l in FriendLists.Where(l => from == "any" || from == l))
			{
				JsonArray ids = FriendIds(l);
				foreach (JsonNode n in ids.Where(n => (int)n == pid).ToList())
				{
					ids.Remove(n);
				}
			}
			if (to != null)
			{
				FriendIds(to).Add(pid);
			}
			return new JsonObject();
		}
	}
}
