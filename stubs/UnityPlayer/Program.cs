// The host example: plays Unity's part (loads the first scene and runs frames) for the game's scripts.
using System;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityPlayer
{
	public static class Program
	{
		// Two minutes of frames at most.
		const int MaxFrames = 30 * 60 * 2;

		public static int Main(string[] args)
		{
			using (StandInServer server = new StandInServer(0))
			{
				server.Start();
				Console.WriteLine("UnityPlayer: stand-in server at " + server.Url);
				Scenes.Register();
				Scenes.PointConfigAt(server);
				PlayerHost.realTime = true;
				SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("UnityPlayer: scene " + scene.name + " loaded");

				if (!Scenes.StartToLobby(MaxFrames))
				{
					Console.WriteLine("UnityPlayer: the start did not reach the lobby showing the account (scenes loaded: "
						+ string.Join(", ", PlayerHost.loadedScenes) + "; errors logged: " + PlayerHost.errors.Count + ")");
					return 1;
				}
				Console.WriteLine("UnityPlayer: lobby HUD: " + Scenes.DescribeHud());
				return 0;
			}
		}
	}
}
