using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace GameTests
{
	// J01 the start: splash, title (terms, guest sign-in, Sing and game login, touch to start), lobby;
	// the HUD shows the account of the stand-in server's account file.
	[Collection("Player")]
	public class StartTests
	{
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
