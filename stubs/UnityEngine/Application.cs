// Stands in for Unity's engine: UnityEngine.Application, Screen and the device values the scripts read.
using System;
using System.IO;

namespace UnityEngine
{
	public enum SystemLanguage
	{
		Chinese,
		ChineseSimplified,
		ChineseTraditional,
		English,
		French,
		German,
		Indonesian,
		Italian,
		Japanese,
		Korean,
		Portuguese,
		Russian,
		Spanish,
		Thai,
		Vietnamese,
		Unknown,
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
			get { return PlayerHost.streamingAssetsPath ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
		}

		public static string version { get { return PlayerHost.version; } }

		public static SystemLanguage systemLanguage { get { return PlayerHost.systemLanguage; } }

		public static bool isEditor { get { return false; } }

		// Frames are run by the host at its own pace; the wish is kept.
		public static int targetFrameRate { get; set; } = -1;

		// A scene is in the build when the host registered its content.
		public static bool CanStreamedLevelBeLoaded(string levelName) { return PlayerHost.IsSceneRegistered(levelName); }

		// Nothing opens: the address is printed and kept for the host.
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
