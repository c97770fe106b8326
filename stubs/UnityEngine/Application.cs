// Stand-in for Unity's UnityEngine.Application, Screen, Resolution, SystemInfo and
// QualitySettings: the device the player runs on. The screen is a fixed 1280x720.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string dataPath;

		/// <summary>Raised by Quit; the runner stops its frames on it.</summary>
		public static event Action quitting;

		/// <summary>The save folder (PlayerPrefs live in it). The runner sets it (--data DIR);
		/// unset, it is a folder under the system's temp folder.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
				{
					dataPath = Path.Combine(Path.GetTempPath(), "GameStandIn", "data");
				}
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set { dataPath = value; }
		}

		public static string temporaryCachePath
		{
			get
			{
				string path = Path.Combine(persistentDataPath, "cache");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }
		public static string bundleIdentifier { get { return "com.standin.game"; } }
		public static string productName { get { return "Game"; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }

		/// <summary>Only loopback is reached; for the game the network is there.</summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		/// <summary>No browser here: does nothing.</summary>
		public static void OpenURL(string url) { }

		public static void Quit()
		{
			if (quitting != null)
			{
				quitting();
			}
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
		public static int sleepTimeout { get; set; }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "StandIn"; } }
		public static string graphicsDeviceName { get { return "Null Device"; } }
		public static Rendering.GraphicsDeviceType graphicsDeviceType { get { return Rendering.GraphicsDeviceType.Null; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string processorType { get { return "StandIn CPU"; } }
		public static int systemMemorySize { get { return 2048; } }
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
	}
}
