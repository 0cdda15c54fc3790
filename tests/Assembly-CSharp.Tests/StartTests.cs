using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace GameTests
{
	// The engine stand-in is one static player: tests that use it run one at a time.
	[Collection("Player")]
	public class StartTests
	{
		[Fact]
		public void SplashSceneAsksForTitle()
		{
			PlayerHost.Reset();
			UnityPlayer.Scenes.Register();

			PlayerHost.LoadScene(SceneName.Splash);
			bool asked = PlayerHost.RunUntil(() => PlayerHost.requestedScenes.Contains("0_Title"), 300);

			Assert.True(asked);
			Assert.Equal(new[] { "00_Splash", "0_Title" }, PlayerHost.requestedScenes);
			Assert.Empty(PlayerHost.errors);
		}

		// Splash, title (terms, guest sign-in, Sing and game login, touch to start), lobby: the HUD
		// shows the account of the stand-in server's account file.
		[Fact]
		public void StartReachesLobbyShowingAccount()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				JsonNode user = world.Server.Account["user"];

				Assert.Equal(new[] { SceneName.Splash, SceneName.Title, SceneName.Lobby }, PlayerHost.loadedScenes);
				Assert.Equal((string)user["nickname"], UnityPlayer.Scenes.HudText(PlayerDataFieldType.PlayerName));
				Assert.Equal(((int)user["level"]).ToString(), UnityPlayer.Scenes.HudText(PlayerDataFieldType.PlayerLv));
				Assert.Equal(((int)user["tCash"]).ToString("N0"), UnityPlayer.Scenes.HudText(PlayerDataFieldType.Cash));
				Assert.True(world.Find<LobbyMainPanel>() != null);
			}
		}
	}
}
