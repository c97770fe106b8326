// The Player: stands in for the engine's player. It boots the engine stand-in (save folder from
// --data DIR), starts the server stand-in on a free loopback port and points the game at it
// (GAME_SERVER_URL), keeping the server's state in the save folder, loads the first scene
// (TitleView, or --scene NAME) and then runs the commands read one per line from standard input
// or --script FILE:
//   frames N | wait S | click PATH | type PATH TEXT | slide PATH VALUE | load NAME | screen | scene | quit
// (a PATH with blanks in "type" is written in double quotes; a same-named sibling after the first
// is NAME#2, NAME#3..., as screen prints it). Errors the game logs are printed
// to standard error as they happen; a frame's exception does not stop the run.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = "TitleView", data = null, script = null;
		for (int i = 0; i < args.Length; i++)
		{
			string value = i + 1 < args.Length ? args[i + 1] : null;
			switch (args[i])
			{
				case "--scene": scene = value; i++; break;
				case "--data": data = value; i++; break;
				case "--script": script = value; i++; break;
				default:
					Console.Error.WriteLine("usage: Player [--scene NAME] [--data DIR] [--script FILE]");
					return 2;
			}
		}

		bool quit = false;
		Application.quitting += () => quit = true;
		Engine.Boot(data);
		GameServer.Server server = GameServer.Server.Start(Application.persistentDataPath);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.BaseUrl);
		// The server's clock runs with the engine's simulated time from now on, so a wait passes there too.
		DateTime booted = DateTime.Now;
		server.Clock = () => booted.AddSeconds(Time.realtimeSinceStartup);
		try
		{
			Engine.LoadScene(scene);
			TextReader input = script != null ? new StreamReader(script) : Console.In;
			string line;
			while (!quit && (line = input.ReadLine()) != null)
			{
				if (!Run(line.Trim())) break;
			}
		}
		finally
		{
			server.Stop();
		}
		return 0;
	}

	/// <summary>Runs one command; false on quit.</summary>
	static bool Run(string line)
	{
		if (line.Length == 0 || line.StartsWith("#")) return true;
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		try
		{
			switch (command)
			{
				case "frames": Engine.RunFrames(int.Parse(rest, CultureInfo.InvariantCulture)); break;
				case "wait": Engine.Wait(float.Parse(rest, CultureInfo.InvariantCulture)); break;
				case "click": Engine.Click(rest); break;
				case "type":
					string path, text;
					if (rest.StartsWith("\""))
					{
						int end = rest.IndexOf('"', 1);
						path = rest.Substring(1, end - 1);
						text = rest.Substring(end + 1).TrimStart();
					}
					else
					{
						int cut = rest.IndexOf(' ');
						path = cut < 0 ? rest : rest.Substring(0, cut);
						text = cut < 0 ? "" : rest.Substring(cut + 1);
					}
					Engine.Type(path, text);
					break;
				case "slide":
					int at = rest.LastIndexOf(' ');
					if (at < 0) throw new FormatException("slide PATH VALUE");
					Engine.Slide(rest.Substring(0, at).Trim('"'), float.Parse(rest.Substring(at + 1), CultureInfo.InvariantCulture));
					break;
				case "load": Engine.LoadScene(rest); break;
				case "screen": Console.Write(Engine.Screen()); break;
				case "scene": Console.WriteLine(Engine.SceneName); break;
				case "quit": return false;
				default: Console.Error.WriteLine("unknown command: " + line); break;
			}
		}
		catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException)
		{
			Console.Error.WriteLine("error: " + e.Message);
		}
		return true;
	}
}
