// Stand-in for the game server: what it keeps of a battle. CombatStart opens the battle of its data
// file's token, which HomeInfo then reports (tkn) so that the client can offer to resume it, and keeps
// the members of the battalion that sorties (param.idx of the unit list the client was given); a
// result closes it. The tutorial battle's result moves the player's tutorial to Repair and, won, hands
// over the first captured unit (drop_*), which the result's tutorial text tells of. The result
// answers the data file as the posted battle came out: on a loss (res other than 1) nothing is won,
// and the members are those posted, in their posted state, named as the sortied battalion's members
// of the same place (name, images, level, marriage).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public sealed partial class Server
	{
		/// <summary>Token of the battle started and not yet ended; 0 when none.</summary>
		private int openToken;
		/// <summary>Members of the battalion that sortied in the open battle, as the unit list answered them.</summary>
		private JsonArray openMembers;

		private JsonObject CombatStart(JsonObject env, JsonObject data)
		{
			if (data != null && data["token"] is JsonValue v && v.TryGetValue(out int token))
			{
				openToken = token;
			}
			string list = TutorialStage(Str(env, "pid")) == TutorialCombat ? "TutorialCombatPlayerUnitList" : "CombatPlayerUnitList";
			openMembers = SortieUnitList(env, LoadData(list))?["unit"]?["member"] as JsonArray;
			return data;
		}

		private JsonObject CombatResult(JsonObject env, JsonObject data)
		{
			openToken = 0;
			bool tutorial = TutorialStage(Str(env, "pid")) == TutorialCombat;
			NextTutorialStage(Str(env, "pid"), TutorialCombat, TutorialRepair);
			if (data == null)
			{
				return null;
			}
			if (tutorial && data["cap_id"] is JsonArray caps && caps.Count > 0)
			{
				data["drop_id"] = caps[0]["after_id"].DeepClone();
				data["drop_name"] = caps[0]["after_name"].DeepClone();
				data["drop_img"] = caps[0]["after_img"].DeepClone();
				data["drop_voice"] = caps[0]["after_voice"].DeepClone();
			}
			JsonObject param = Param(env);
			if (!(param["res"] is JsonValue res && res.TryGetValue(out int r) && r == 1))
			{
				data["win_exp"] = 0;
				data["drop_id"] = 0;
				data["rwd"] = new JsonArray();
				data["cap_id"] = new JsonArray();
				data["liberate"] = new JsonObject { ["state"] = 0, ["sortie_id"] = 0, ["sortie_name"] = "", ["pref_id"] = 0, ["pref_name"] = "" };
				if (data["pt"] is JsonObject pt)
				{
					pt["flg"] = 0;
				}
			}
			var states = new Dictionary<int, int>();
			if (param["unit"] is JsonArray units)
			{
				foreach (JsonNode u in units)
				{
					states[(int)u["idx"]] = (int)u["state"];
				}
			}
			var members = new JsonArray();
			if (data["member"] is JsonArray all)
			{
				foreach (JsonNode m in all)
				{
					int idx = (int)m["idx"];
					if (states.ContainsKey(idx))
					{
						JsonNode copy = m.DeepClone();
						copy["state"] = states[idx];
						JsonNode own = openMembers?.FirstOrDefault(o => (int)o["idx"] == idx);
						if (own != null)
						{
							copy["nickName"] = own["nickname"].DeepClone();
							copy["imgID"] = own["img"].DeepClone();
							copy["voiceID"] = own["voice"].DeepClone();
							copy["start_lv"] = own["lv"].DeepClone();
							copy["mrg"] = own["mrg"].DeepClone();
						}
						members.Add(copy);
					}
				}
			}
			data["member"] = members;
			return data;
		}
	}
}
