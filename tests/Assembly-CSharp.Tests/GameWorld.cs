using System;
using System.IO;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using UnityPlayer;
using Xunit;

namespace GameTests
{
	// The whole game started as the program starts it (stubs/UnityPlayer): the stand-in server on a
	// free loopback port, the scenes of UnityPlayer.Scenes, splash -> title -> login -> lobby.
	// Tests that use it belong to the xunit collection "Player" (the engine's state is static).
	public sealed class GameWorld : IDisposable
	{
		/// <summary>
		/// This frame budget covers the whole start, splash to lobby.
		/// </summary>
		const int MaxStartFrames = 3000;

		readonly string m_PersistentDataPath;

		public readonly StandInServer Server;

		GameWorld()
		{
			// The static host state is cleared before the fresh folder is set, so no earlier
			// world's prefs are read.
			PlayerHost.Reset();
			m_PersistentDataPath = Path.Combine(Path.GetTempPath(), "GameWorld-" + Guid.NewGuid().ToString("N"));
			PlayerHost.persistentDataPath = m_PersistentDataPath;
			PlayerHost.realTime = true;

			// With port 0 a free port is taken at Start. The config is pointed at the server only
			// after that.
			Server = new StandInServer(0);
			Server.Start();
			Scenes.Register();
			Scenes.PointConfigAt(Server);
		}

		// account: what the test changes in the server's account before the login.
		public static GameWorld StartToLobby(Action<JsonObject> account = null)
		{
			GameWorld world = new GameWorld();
			// Account edits are made before the start, so the login already returns them.
			account?.Invoke(world.Server.Account);
			if (!Scenes.StartToLobby(MaxStartFrames))
			{
				// The message is built before Dispose, whose reset clears the loaded scenes and
				// errors. Dispose runs before Assert.Fail, because Fail throws and the caller
				// never gets the world to dispose.
				string message = "The start did not reach the lobby showing the account (scenes loaded: "
					+ string.Join(", ", PlayerHost.loadedScenes) + "; HUD: " + Scenes.DescribeHud() + ")"
					+ Errors();
				world.Dispose();
				Assert.Fail(message);
			}
			return world;
		}

		// The start, after setUp, until the title shows a popup (a refusal, a failure).
		public static GameWorld StartToPopup(Action<StandInServer> setUp)
		{
			GameWorld world = new GameWorld();
			setUp(world.Server);
			if (!Scenes.StartUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<SystemPopup>(), p => p.isShow), MaxStartFrames))
			{
				world.Dispose();
				Assert.Fail("The title showed no popup." + Errors());
			}
			return world;
		}

		// The start up to the title's game login, which the server refuses with that error code.
		public static GameWorld StartToRefusedLogin(string error)
		{
			return StartToPopup(server => server.SetReply("login", Replies.Reply("login", "'" + error + "'", "")));
		}

		// Runs frames until the condition holds; fails if it doesn't within maxFrames or scripts log errors.
		public void RunUntil(Func<bool> condition, int maxFrames = 3000)
		{
			bool met = PlayerHost.RunUntil(condition, maxFrames);
			// Script errors are reported first, whether or not the condition was met.
			if (PlayerHost.errors.Count > 0)
				throw new InvalidOperationException("Scripts logged errors while running frames." + Errors());
			if (!met)
				throw new TimeoutException("The condition was not met within " + maxFrames + " frames.");
		}

		public void RunFrames(int n)
		{
			PlayerHost.RunFrames(n);
		}

		// The button of the lobby's menu (the main panel's SummonShop, Hero, Inventory, Core, Post, Settings, Notice, HotTime, Community).
		public static STButton MenuButton(string name)
		{
			return UnityEngine.Object.FindObjectOfType<LobbyMainPanel>().transform.Find(name).GetComponent<STButton>();
		}

		// The live object of that type (active, in a loaded scene), or null.
		public T Find<T>() where T : UnityEngine.Object
		{
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		public void Dispose()
		{
			// Replies still on their way are taken in first: GiantHandler (a plain singleton) counts
			// the requests in flight, and the next world's game would wait on them forever.
			PlayerHost.RunUntil(() => !GiantHandler.Inst.isRequesting, 300);
			Server.Dispose();
			// The chat (a plain singleton too) takes its lost connection, so that the next world's game connects anew.
			PlayerHost.RunUntil(() => !ChatManager.Inst.IsConnected(), 300);
			PlayerHost.RunFrames(2);
			// The objects go as when the player quits (OnDisable, OnDestroy run), so that no static
			// registration of this game (popup managers, HUD callbacks...) outlives the test.
			PlayerHost.logToConsole = false;
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			{
				// Only roots are destroyed, which takes their children with them. Children already
				// destroyed show as null in the array and are skipped.
				if (t != null && t.parent == null)
					UnityEngine.Object.DestroyImmediate(t.gameObject);
			}
			// The reset runs after destruction, so OnDisable and OnDestroy still ran against this
			// world's host state.
			PlayerHost.Reset();
			if (Directory.Exists(m_PersistentDataPath))
				Directory.Delete(m_PersistentDataPath, true);
		}

		static string Errors()
		{
			return PlayerHost.errors.Count == 0 ? "" : "\n" + string.Join("\n", PlayerHost.errors);
		}
	}
}
