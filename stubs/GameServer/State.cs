// Stand-in for the game server: its database. What requests set (every instance field of the
// handlers: players and names, sessions, tutorial stages, the open battle, reward boxes, read news,
// takeover codes...) is written after each API answer to GameServer.json in the folder the server
// was started on (the Player's --data folder), and read back when a server starts on that folder.
// Without a folder nothing is kept beyond the instance.
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public sealed partial class Server
	{
		/// <summary>Fields that are the server's machinery or a test's settings, not what requests set.</summary>
		private static readonly string[] NotKept = { "listener", "thread", "dataDir", "scripts", "received", "handlers", "homeSet", "MaintenanceWindow", "Answers", "Clock", "statePath" };

		private static readonly JsonSerializerOptions StateOptions = new JsonSerializerOptions { IncludeFields = true };

		/// <summary>The state file, or null when the server keeps nothing beyond the instance.</summary>
		private string statePath;

		/// <summary>Instance fields holding what requests set.</summary>
		private static FieldInfo[] KeptFields()
		{
			return Array.FindAll(typeof(Server).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic),
				f => Array.IndexOf(NotKept, f.Name) < 0 && !f.Name.Contains("<"));
		}

		/// <summary>Reads the state file of folder dir, if there is one, and keeps writing it there.</summary>
		private void LoadState(string dir)
		{
			if (dir == null)
			{
				return;
			}
			statePath = Path.Combine(dir, "GameServer.json");
			if (!File.Exists(statePath))
			{
				return;
			}
			JsonObject state = JsonNode.Parse(File.ReadAllText(statePath)) as JsonObject;
			foreach (FieldInfo f in KeptFields())
			{
				JsonNode value;
				if (state != null && state.TryGetPropertyValue(f.Name, out value))
				{
					f.SetValue(this, value == null ? null : value.Deserialize(f.FieldType, StateOptions));
				}
			}
		}

		private void SaveState()
		{
			if (statePath == null)
			{
				return;
			}
			var state = new JsonObject();
			foreach (FieldInfo f in KeptFields())
			{
				state[f.Name] = JsonSerializer.SerializeToNode(f.GetValue(this), f.FieldType, StateOptions);
			}
			File.WriteAllText(statePath, state.ToJsonString());
		}
	}
}
