// Stands in for Unity's engine: UnityEngine.Application, Screen and the device values the scripts read.
using System;
using System.IO;

namespace UnityEngine
{
	// The device language: the game finds it by name in its LanguageSupport table.
	public enum SystemLanguage
	{
		English,
	}

	public class Application
	{
		public static string persistentDataPath
		{
			get
			{
				string path = PlayerHost.persistentDataPath ?? Path.Combine(AppContext.BaseDirectory, "PersistentData");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
		}

		public static string version { get { return "1.0.0"; } }

		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		public static bool isEditor { get { return false; } }

		// Frames are run by the host at its own pace; the wish is kept.
		public static int targetFrameRate { get; set; } = -1;

		// A scene is in the build when the host registered its content.
		public static bool CanStreamedLevelBeLoaded(string levelName) { return PlayerHost.IsSceneRegistered(levelName); }

		// Nothing opens: the address is printed and kept (PlayerHost.openedUrls).
		public static void OpenURL(string url)
		{
			PlayerHost.openedUrls.Add(url);
			Debug.Log("OpenURL: " + url);
		}

		public static void Quit() { PlayerHost.quitRequested = true; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public class Screen
	{
		public static int width { get { return 720; } }

		public static int height { get { return 1280; } }

		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
}
