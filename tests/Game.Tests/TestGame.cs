using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// The program as the Player joins it: the engine stand-in booted on a fresh save folder, the server
	/// stand-in started and pointed at by GAME_SERVER_URL, and a first scene loaded. One at a time.
	/// </summary>
	public sealed class TestGame : IDisposable
	{
		public readonly GameServer.Server Server;
		public readonly string DataDir;
		/// <summary>When the engine was booted: the server's clock runs on from it with the engine's simulated time, as the Player's does.</summary>
		private DateTime booted = DateTime.Now;

		public TestGame(string scene = "TitleView", string dataDir = null, bool serverUp = true)
		{
			DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
			Engine.Boot(DataDir);
			if (serverUp)
			{
				Server = GameServer.Server.Start(DataDir);
				Server.Clock = () => booted.AddSeconds(Time.realtimeSinceStartup);
				Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.BaseUrl);
			}
			else
			{
				// A loopback port that nothing listens on: the server is down.
				Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:9");
			}
			Engine.LoadScene(scene);
		}

		public string Screen => Engine.Screen();

		/// <summary>Quits and starts the program again on the same save folder and server.</summary>
		public void Restart()
		{
			Engine.Boot(DataDir);
			booted = DateTime.Now;
			Engine.LoadScene("TitleView");
		}

		public void Frames(int n) { Engine.RunFrames(n); }

		public void Click(string path) { Engine.Click(path); }

		public void Type(string path, string text) { Engine.Type(path, text); }

		public void Slide(string path, float value) { Engine.Slide(path, value); }

		/// <summary>Runs frames until the screen holds text (or the scene is named text); fails after seconds of game
		/// time, and not before ten seconds of real time (the bundle downloads run on a real thread).</summary>
		public string WaitFor(string text, float seconds = 30f)
		{
			System.Diagnostics.Stopwatch real = System.Diagnostics.Stopwatch.StartNew();
			for (float t = 0; t < seconds || real.Elapsed.TotalSeconds < RealSeconds; t += Engine.FrameStep)
			{
				string screen = Screen;
				if (screen.Contains(text) || Engine.SceneName == text) return screen;
				Engine.RunFrames(1);
			}
			throw new Xunit.Sdk.XunitException("Not on screen after " + seconds + " s: " + text + "\nScene " + Engine.SceneName + "\n" + Screen + "\nErrors:\n" + string.Join("\n", Engine.Errors));
		}

		const double RealSeconds = 10;

		/// <summary>Runs frames until done holds, for 20 s of game time and at least ten of real time.</summary>
		public bool FramesUntil(Func<bool> done)
		{
			System.Diagnostics.Stopwatch real = System.Diagnostics.Stopwatch.StartNew();
			for (int f = 0; !done(); f++)
			{
				if (f >= 600 && real.Elapsed.TotalSeconds >= RealSeconds) return false;
				Engine.RunFrames(1);
			}
			return true;
		}

		/// <summary>Clicks path again every half second until the screen holds text (a view takes clicks
		/// only once it is ready, and its downloads run on real time).</summary>
		public string ClickUntil(string path, string text, float seconds = 60f)
		{
			System.Diagnostics.Stopwatch real = System.Diagnostics.Stopwatch.StartNew();
			for (float t = 0; t < seconds || real.Elapsed.TotalSeconds < RealSeconds; t += 0.5f)
			{
				GameObject target = Engine.Find(path);
				if (target != null && target.activeInHierarchy) Engine.Click(path);
				Engine.Wait(0.5f);
				string screen = Screen;
				if (screen.Contains(text) || Engine.SceneName == text) return screen;
			}
			throw new Xunit.Sdk.XunitException("Not on screen after clicking " + path + ": " + text + "\nScene " + Engine.SceneName + "\n" + Screen + "\nErrors:\n" + string.Join("\n", Engine.Errors));
		}

		/// <summary>The hierarchy path of the first active object whose line on the screen contains text.</summary>
		public string PathOf(string text)
		{
			foreach (string line in Screen.Split('\n'))
			{
				if (line.Contains(text)) return line.Trim().Split(' ')[0];
			}
			throw new Xunit.Sdk.XunitException("No object with " + text + " on screen:\n" + Screen);
		}

		public void Dispose()
		{
			Engine.Reset();
			if (Server != null) Server.Stop();
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		}
	}
}
