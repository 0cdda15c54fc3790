using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J01 the start: splash, title (terms, guest sign-in, Sing and game login, touch to start), lobby;
	// the HUD shows the account of the stand-in server's account file. What the title shows when the
	// data can't be read or the login is refused.
	[Collection("Player")]
	public class StartTests
	{
		[Fact]
		public void StartReachesLobbyShowingAccount()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				JsonNode user = world.Server.Account["user"];

				// Splash, title and lobby load once each and in this order, with no reload on the
				// way.
				Assert.Equal(new[] { SceneName.Splash, SceneName.Title, SceneName.Lobby }, PlayerHost.loadedScenes);
				Assert.Equal((string)user["nickname"], UnityPlayer.Scenes.HudText(PlayerDataFieldType.PlayerName));
				Assert.Equal(((int)user["level"]).ToString(), UnityPlayer.Scenes.HudText(PlayerDataFieldType.PlayerLv));
				// "N0" adds group separators and no decimals, as the HUD shows cash.
				Assert.Equal(((int)user["tCash"]).ToString("N0"), UnityPlayer.Scenes.HudText(PlayerDataFieldType.Cash));
				Assert.True(world.Find<LobbyMainPanel>() != null);
			}
		}

		[Fact]
		public void ADataFileThatIsMissingEndsTheLoadWithAMessage()
		{
			// The start under the missing language may rewrite both settings, so both are saved
			// here and restored in finally.
			string language = DeviceSaveManager.Inst.gameSettingData.currentLanguage;
			string defaultLanguage = Global.cfg.GetString("defaultLanguage", "");
			try
			{
				using (GameWorld world = GameWorld.StartToPopup(server => Global.cfg.SetString("defaultLanguage", "xx")))   // no ml.xx.json ships
				{
					Assert.Equal("An unknown error occurred.", Get<Text>(ShownPopup(), "m_BodyTexts").text);   // a built-in text
					// The load stops at the error before any login is sent.
					Assert.Equal(0, Logins(world));
				}
			}
			finally
			{
				Global.cfg.SetString("defaultLanguage", defaultLanguage);
				DeviceSaveManager.Inst.gameSettingData.currentLanguage = language;
			}
		}

		static SystemOneButtonPopup ShownPopup() { return Object.FindObjectsOfType<SystemOneButtonPopup>().Single(p => p.isShow); }

		static int Logins(GameWorld world) { return world.Server.Received.Count(p => (string)p["cmd"] == "login"); }

		// A refused game login: a new version and a failed or overlapped login show the server's error text
		// and are not asked again (the download page and the end of the game; the start again); the rest are.
		[Fact]
		public void LoginErrorsThatARetryCannotCureAreNotRetried()
		{
			using (GameWorld world = GameWorld.StartToRefusedLogin(ServerError.INVALID_VERSION))
			{
				Assert.Equal(Datatable.Inst.GetServerErrorText(ServerError.INVALID_VERSION), Get<Text>(ShownPopup(), "m_BodyTexts").text);
				// Button 0 is the one-button popup's only button.
				ShownPopup().OnClickButton(0);
				world.RunFrames(2);
				// A version refusal ends the game, and the login is not sent again.
				Assert.True(PlayerHost.quitRequested);
				Assert.Equal(1, Logins(world));
			}
			using (GameWorld world = GameWorld.StartToRefusedLogin(ServerError.OVERLAP_LOGIN))
			{
				Assert.Equal(Datatable.Inst.GetServerErrorText(ServerError.OVERLAP_LOGIN), Get<Text>(ShownPopup(), "m_BodyTexts").text);
				ShownPopup().OnClickButton(0);
				// An overlapped login starts the game over from the splash, which is its second
				// load here.
				world.RunUntil(() => PlayerHost.loadedScenes.Count(scene => scene == SceneName.Splash) == 2);
				Assert.Equal(1, Logins(world));
				Assert.False(PlayerHost.quitRequested);
			}
			using (GameWorld world = GameWorld.StartToRefusedLogin(ServerError.IN_PROGRESS_ERROR))
			{
				// This error has no table text. The popup shows "error : " followed by the code.
				Assert.StartsWith("error : " + ServerError.IN_PROGRESS_ERROR, Get<Text>(ShownPopup(), "m_BodyTexts").text);
				ShownPopup().OnClickButton(0);
				// The retry sends a second login.
				world.RunUntil(() => Logins(world) == 2);
			}
		}
	}
}
