// Stand-in for the game server: its routing table, read from the client's WWWDef.cs (copied beside
// this assembly). The client sends ScriptNames[(int)apiType], so index i of ScriptNames belongs to the
// APIType member whose value is i. Market folders ("google/") are added by ToMarketDir or
// RefreshMarketPath at run time; they are matched by dropping the first folder when the full path is
// not in the table.
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace GameServer
{
	internal sealed class ScriptTable
	{
		private readonly Dictionary<string, List<string>> apis = new Dictionary<string, List<string>>();

		public ScriptTable(string wwwDefPath)
		{
			string src = File.ReadAllText(wwwDefPath);
			string[] members = Block(src, "enum APIType").Split(',');
			string[] scripts = Block(src, "string[] ScriptNames").Split(',');

			int value = 0;
			var names = new Dictionary<int, List<string>>();
			foreach (string member in members)
			{
				Match m = Regex.Match(member.Trim(), @"^(\w+)\s*(?:=\s*(-?\d+))?$");
				if (!m.Success)
				{
					continue;
				}
				if (m.Groups[2].Success)
				{
					value = int.Parse(m.Groups[2].Value);
				}
				if (!names.ContainsKey(value))
				{
					names[value] = new List<string>();
				}
				names[value].Add(m.Groups[1].Value);
				value++;
			}

			for (int i = 0; i < scripts.Length; i++)
			{
				string path = string.Empty;
				foreach (Match lit in Regex.Matches(scripts[i], "\"([^\"]*)\""))
				{
					path += lit.Groups[1].Value;
				}
				path = path.Trim();
				if (path.Length == 0 || !names.ContainsKey(i))
				{
					continue;
				}
				if (!apis.ContainsKey(path))
				{
					apis[path] = new List<string>();
				}
				apis[path].AddRange(names[i]);
			}
		}

		/// <summary>API names for a script path (several when APIs share a script), or null.</summary>
		public List<string> Find(string script)
		{
			List<string> found;
			if (apis.TryGetValue(script, out found))
			{
				return found;
			}
			int slash = script.IndexOf('/');
			return slash >= 0 && apis.TryGetValue(script.Substring(slash + 1), out found) ? found : null;
		}

		/// <summary>Text between the first "{" after the marker and its closing "}", without // comments.</summary>
		private static string Block(string src, string marker)
		{
			int start = src.IndexOf('{', src.IndexOf(marker)) + 1;
			string block = src.Substring(start, src.IndexOf('}', start) - start);
			return Regex.Replace(block, "//[^\n]*", string.Empty);
		}
	}
}
