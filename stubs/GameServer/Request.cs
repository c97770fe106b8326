// Stand-in for the game server: one request as the client sent it, kept in Server.Received for tests.
namespace GameServer
{
	public sealed class Request
	{
		/// <summary>API name from WWWDef.APIType (e.g. "PlayerMake"); null for asset bundles and unknown paths.</summary>
		public string Api { get; }

		/// <summary>Script path after "/api/" (e.g. "google/rte_player_make.php"), or the path after "/assetbundles/"; no query.</summary>
		public string Script { get; }

		/// <summary>Body text ("" for a GET).</summary>
		public string Body { get; }

		public Request(string api, string script, string body)
		{
			Api = api;
			Script = script;
			Body = body;
		}

		public override string ToString()
		{
			return (Api ?? Script) + " " + Body;
		}
	}
}
