// Stand-in for the game server: an HTTP server on 127.0.0.1 that the client reaches through
// GAME_SERVER_URL. "/api/<script>" answers the API that WWWDef names for <script> with the JSON in
// data/<ApiName>.json (an APIType member name; api_res {code 1, success} is added unless the file has its own),
// passed through a state handler when Handlers.cs has one for the API, with the player's materials (Materials.cs). An API with neither a data file
// nor a handler answers an error and is logged. "/assetbundles/<path>" answers a bundle: the file
// under data/bundles/ whose path ends the request path, the CRC list ("crc_list"), or an empty one.
// "/images/<name>" answers the file data/images/<name> (BundleLoadView's intro image list and its blank images).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	public sealed partial class Server : IDisposable
	{
		/// <summary>api_res.code of a success: WWWDef.ResponseCode.Succes, which WWWManager compares with.</summary>
		public const int Success = 1;
		/// <summary>WWWDef.ResponseCode.DB_Error: no data file for the API.</summary>
		public const int NoData = 91;
		/// <summary>WWWDef.ResponseCode.InvalidParameters.</summary>
		public const int InvalidParameters = 102;
		/// <summary>WWWDef.ResponseCode.Maintenance.</summary>
		public const int Maintenance = 3;

		/// <summary>Off (null) by default; a test sets the maintenance window ({"start", "end"}) and every API then answers it with code Maintenance.</summary>
		public volatile JsonObject MaintenanceWindow;

		/// <summary>Empty by default; a test sets an API's data here in place of its data file (a PVP result with a class up).</summary>
		public readonly ConcurrentDictionary<string, JsonObject> Answers = new ConcurrentDictionary<string, JsonObject>();

		/// <summary>The server's clock for repairs, makes and dispatches: the machine's by default; the Player and the
		/// tests set it to run with the engine's simulated time, so a run's wait passes on the server too.</summary>
		public volatile Func<DateTime> Clock = () => DateTime.Now;


		private readonly HttpListener listener;
		private readonly Thread thread;
		private readonly string dataDir;
		private readonly ScriptTable scripts;
		private readonly List<Request> received = new List<Request>();

		public string BaseUrl { get; }

		public IReadOnlyList<Request> Received
		{
			get
			{
				lock (received)
				{
					return received.ToArray();
				}
			}
		}

		private Server(HttpListener listener, string baseUrl, string stateDir)
		{
			LoadState(stateDir);
			string dir = Path.GetDirectoryName(typeof(Server).Assembly.Location);
			dataDir = Path.Combine(dir, "data");
			scripts = new ScriptTable(Path.Combine(dir, "WWWDef.cs"));
			this.listener = listener;
			BaseUrl = baseUrl;
			thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
			thread.Start();
		}

		/// <summary>Starts serving on a free loopback port, keeping its state in folder stateDir (none if null).</summary>
		public static Server Start(string stateDir = null)
		{
			for (int attempt = 0; ; attempt++)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();

				string baseUrl = "http://127.0.0.1:" + port;
				var listener = new HttpListener();
				listener.Prefixes.Add(baseUrl + "/");
				try
				{
					listener.Start();
					return new Server(listener, baseUrl, stateDir);
				}
				catch (HttpListenerException)
				{
					listener.Close();
					if (attempt >= 10)
					{
						throw;
					}
				}
			}
		}

		public void Stop()
		{
			if (listener.IsListening)
			{
				listener.Close();
				thread.Join();
			}
		}

		public void Dispose()
		{
			Stop();
		}

		private void Serve()
		{
			while (true)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = listener.GetContext();
				}
				catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
				{
					return;
				}
				try
				{
					Handle(ctx);
				}
				catch (Exception e)
				{
					Log("error answering " + ctx.Request.Url + ": " + e);
					ctx.Response.Abort();
				}
			}
		}

		private void Handle(HttpListenerContext ctx)
		{
			string body;
			using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).Trim();
			string[] parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
			string rest = parts.Length > 1 ? string.Join("/", parts, 1, parts.Length - 1) : string.Empty;

			if (parts.Length > 1 && parts[0] == "api")
			{
				List<string> apis = scripts.Find(rest);
				string api = apis == null ? null : Pick(apis);
				Record(api, rest, body);
				if (api == null)
				{
					Log("unknown API script " + rest);
					Reply(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("unknown script"));
					return;
				}
				JsonObject answer = Answer(api, body);
				SaveState();
				Reply(ctx, 200, "application/json", Encoding.UTF8.GetBytes(answer.ToJsonString()));
			}
			else if (parts.Length > 1 && parts[0] == "assetbundles")
			{
				Record(null, rest, body);
				Reply(ctx, 200, "application/octet-stream", Bundle(rest.ToLowerInvariant()));
			}
			else if (parts.Length > 1 && parts[0] == "images" && File.Exists(Path.Combine(dataDir, "images", rest)))
			{
				Record(null, path, body);
				Reply(ctx, 200, "application/octet-stream", File.ReadAllBytes(Path.Combine(dataDir, "images", rest)));
			}
			else
			{
				Record(null, path, body);
				Reply(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
			}
		}

		/// <summary>The answer of one API: refused, or its data file passed through its handler.</summary>
		private JsonObject Answer(string api, string body)
		{
			int refusal;
			if (Refused.TryGetValue(api, out refusal))
			{
				Log(api + " refused");
				return Error(refusal, "GameServer stand-in: " + api + " is refused");
			}

			JsonObject window = MaintenanceWindow;
			if (window != null)
			{
				JsonObject closed = (JsonObject)window.DeepClone();
				closed["api_res"] = new JsonObject { ["code"] = Maintenance, ["msg"] = "GameServer stand-in: maintenance" };
				return closed;
			}

			JsonObject env;
			try
			{
				env = body.Length == 0 ? new JsonObject() : JsonNode.Parse(body) as JsonObject;
			}
			catch (System.Text.Json.JsonException)
			{
				env = null;
			}
			if (env == null)
			{
				return Error(InvalidParameters, "request body is not a JSON object");
			}

			JsonObject data = Answers.TryGetValue(api, out JsonObject set) ? (JsonObject)set.DeepClone() : LoadData(api);
			Func<JsonObject, JsonObject, JsonObject> handler;
			JsonObject answer = Handlers.TryGetValue(api, out handler) ? handler(env, data) : data;
			if (answer == null)
			{
				Log("no data file data/" + api + ".json");
				return Error(NoData, "GameServer stand-in: no data for " + api);
			}
			ShowMat(answer);
			if (!answer.ContainsKey("api_res"))
			{
				answer["api_res"] = new JsonObject { ["code"] = Success, ["msg"] = string.Empty };
			}
			return answer;
		}

		/// <summary>Of the APIs sharing a script, the first with a data file or handler.</summary>
		private string Pick(List<string> apis)
		{
			foreach (string api in apis)
			{
				if (Handlers.ContainsKey(api) || Refused.ContainsKey(api) || File.Exists(DataPath(api)))
				{
					return api;
				}
			}
			return apis[0];
		}

		private string DataPath(string api)
		{
			return Path.Combine(dataDir, api + ".json");
		}

		private JsonObject LoadData(string api)
		{
			string file = DataPath(api);
			return File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)) as JsonObject : null;
		}

		private static JsonObject Error(int code, string msg)
		{
			return new JsonObject { ["api_res"] = new JsonObject { ["code"] = code, ["msg"] = msg } };
		}

		/// <summary>Bytes of a bundle: the CRC list, the data/bundles file ending the path, or an empty
		/// bundle, each framed as "UnityFS\0name\0content" (the client takes only data with that header
		/// for a bundle; the engine stand-in reads the content as the bundle's text).</summary>
		private byte[] Bundle(string path)
		{
			Dictionary<string, byte[]> files = BundleFiles();
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length; i++)
			{
				string name = string.Join("/", parts, i, parts.Length - i);
				if (name == "crc_list")
				{
					return Framed(name, CrcList(files));
				}
				byte[] bytes;
				if (files.TryGetValue(name, out bytes))
				{
					return Framed(name, bytes);
				}
				if (ListedNames(files).Contains(name))
				{
					return Framed(name, new byte[0]);
				}
			}
			return Framed("", new byte[0]);
		}

		private static byte[] Framed(string name, byte[] content)
		{
			byte[] head = Encoding.UTF8.GetBytes("UnityFS\0" + name + "\0");
			byte[] bytes = new byte[head.Length + content.Length];
			head.CopyTo(bytes, 0);
			content.CopyTo(bytes, head.Length);
			return bytes;
		}

		/// <summary>Files under data/bundles/, keyed by lower-case bundle name ("other/unitresidlist").</summary>
		private Dictionary<string, byte[]> BundleFiles()
		{
			var files = new Dictionary<string, byte[]>();
			string root = Path.Combine(dataDir, "bundles");
			if (Directory.Exists(root))
			{
				foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
				{
					files[Path.GetRelativePath(root, file).Replace('\\', '/').ToLowerInvariant()] = File.ReadAllBytes(file);
				}
			}
			return files;
		}

		/// <summary>
		/// The client's AbCrcList as JSON: every name in data/crc_list.txt ("#" starts a comment line)
		/// and data/bundles/, each with the CRC-32 of the bytes served for it.
		/// </summary>
		private byte[] CrcList(Dictionary<string, byte[]> files)
		{
			var assetNames = new JsonArray();
			var crcs = new JsonArray();
			foreach (string name in ListedNames(files))
			{
				byte[] bytes;
				assetNames.Add(name);
				crcs.Add(Crc32(Framed(name, files.TryGetValue(name, out bytes) ? bytes : new byte[0])));
			}
			return Encoding.UTF8.GetBytes(new JsonObject { ["assetNames"] = assetNames, ["crcs"] = crcs }.ToJsonString());
		}

		/// <summary>The bundles the CRC list names: data/crc_list.txt ("#" starts a comment line) and data/bundles/.</summary>
		private List<string> ListedNames(Dictionary<string, byte[]> files)
		{
			var names = new List<string>(files.Keys);
			string listFile = Path.Combine(dataDir, "crc_list.txt");
			if (File.Exists(listFile))
			{
				foreach (string line in File.ReadAllLines(listFile))
				{
					string name = line.Trim().TrimStart('/').ToLowerInvariant();
					if (name.Length > 0 && !name.StartsWith("#") && !names.Contains(name))
					{
						names.Add(name);
					}
				}
			}
			return names;
		}

		private static uint Crc32(byte[] bytes)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in bytes)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
				}
			}
			return ~crc;
		}

		private void Record(string api, string script, string body)
		{
			lock (received)
			{
				received.Add(new Request(api, script, body));
			}
		}

		private static void Reply(HttpListenerContext ctx, int status, string type, byte[] bytes)
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		private static void Log(string msg)
		{
			Console.Error.WriteLine("[GameServer] " + msg);
		}
	}
}
