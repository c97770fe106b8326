// Stand-in for the game server: the player's materials (the header's fuel, ammo and steel). One set,
// starting at HomeInfo.json's "mat": every answer that carries the header ("mat", RepairInfo's
// "repair_info.mat") shows it, and the requests that spend or add materials change it. No game rules.
using System.Text.Json.Nodes;

namespace GameServer
{
	public sealed partial class Server
	{
		private JsonObject mat;

		/// <summary>The player's materials, from HomeInfo.json's "mat" on first use.</summary>
		private JsonObject Mat()
		{
			return mat ??= LoadData("HomeInfo")?["mat"]?.DeepClone() as JsonObject ?? new JsonObject { ["amm"] = 0, ["fuel"] = 0, ["steel"] = 0 };
		}

		/// <summary>Takes the amounts off the materials (negative amounts add); false, with nothing
		/// taken, when one is short.</summary>
		private bool Spend(int fuel, int amm, int steel)
		{
			JsonObject m = Mat();
			if (Int(m, "fuel") < fuel || Int(m, "amm") < amm || Int(m, "steel") < steel)
			{
				return false;
			}
			m["fuel"] = Int(m, "fuel") - fuel;
			m["amm"] = Int(m, "amm") - amm;
			m["steel"] = Int(m, "steel") - steel;
			return true;
		}

		/// <summary>Puts the materials into the answer's header values.</summary>
		private void ShowMat(JsonObject answer)
		{
			if (answer["mat"] is JsonObject)
			{
				answer["mat"] = Mat().DeepClone();
			}
			if (answer["repair_info"] is JsonObject info && info["mat"] is JsonObject)
			{
				info["mat"] = Mat().DeepClone();
			}
		}
	}
}
