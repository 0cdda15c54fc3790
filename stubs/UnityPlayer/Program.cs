// The host example: plays Unity's part (loads the first scene and runs frames) for the game's scripts.
using System;
using UnityEngine;

namespace UnityPlayer
{
	public static class Program
	{
		public const string FirstScene = "00_Splash";

		// Ten minutes of frames at most.
		const int MaxFrames = 30 * 60 * 10;

		// The content of each scene in the build: its root objects, with blank art.
		public static void RegisterScenes()
		{
			PlayerHost.RegisterScene(FirstScene, () => PlayerHost.CreateSceneObject<SplashSceneHandler>());
		}

		public static int Main(string[] args)
		{
			RegisterScenes();
			PlayerHost.sceneRequested += name => Console.WriteLine("UnityPlayer: the game asks for scene " + name);
			PlayerHost.realTime = true;
			PlayerHost.LoadScene(FirstScene);
			PlayerHost.RunUntil(() => PlayerHost.missingScenes.Count > 0, MaxFrames);
			if (PlayerHost.missingScenes.Count > 0)
				Console.WriteLine("UnityPlayer: scene " + PlayerHost.missingScenes[0] + " is not in this build yet; stopping.");
			return PlayerHost.errors.Count == 0 ? 0 : 1;
		}
	}
}
