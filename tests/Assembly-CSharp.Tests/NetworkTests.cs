using System;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

namespace GameTests
{
	// The game's requests go to the stand-in server over loopback; a reply lands in
	// AccountDataStore before the request's success callback runs.
	[Collection("Player")]
	public class NetworkTests : IDisposable
	{
		public void Dispose()
		{
			if (PlayerHost.persistentDataPath != null && Directory.Exists(PlayerHost.persistentDataPath))
				Directory.Delete(PlayerHost.persistentDataPath, true);
			PlayerHost.realTime = false;
			PlayerHost.persistentDataPath = null;
		}

		static StandInServer StartServer()
		{
			PlayerHost.Reset();
			PlayerHost.persistentDataPath = Path.Combine(Path.GetTempPath(), "NetworkTests-" + Guid.NewGuid().ToString("N"));
			PlayerHost.realTime = true;

			var server = new StandInServer(0);
			server.Start();
			Global.cfg.SetString("serverURL", server.Url + "game");

			PlayerHost.CreateSceneObject<Global>();
			PlayerHost.CreateSceneObject<AccountDataStore>();
			Assert.True(PlayerHost.RunUntil(() => Global.Inst != null && AccountDataStore.instance != null, 10));
			return server;
		}

		[Fact]
		public void ReplyLandsInAccountDataStoreBeforeSuccess()
		{
			using (StandInServer server = StartServer())
			{
				server.Account["towers"]["1"]["level"] = 7;

				bool done = false;
				int levelAtSuccess = -1;
				GiantHandler.Inst.doLevelUpTower(1, 0).SetSuccessAction(() =>
				{
					levelAtSuccess = AccountDataStore.instance.towers[1].level;
					done = true;
				});

				Assert.True(GiantHandler.Inst.isRequesting);
				Assert.True(PlayerHost.RunUntil(() => done, 300));
				Assert.Equal(7, levelAtSuccess);
				Assert.False(GiantHandler.Inst.isRequesting);
			}
		}

		[Fact]
		public void LoginFillsAccount()
		{
			using (StandInServer server = StartServer())
			{
				bool singLoggedIn = false;
				SingPlatformHandler.Inst.setURL(server.Url + "sing");
				SingPlatformHandler.Inst.doSingLogin_guest(GiantHandler.Inst.privateData, null, () => singLoggedIn = true, (e) => { });
				Assert.True(PlayerHost.RunUntil(() => singLoggedIn, 300));
				Assert.Equal(1001, GiantHandler.Inst.privateData.uidSing);

				bool loggedIn = false;
				GiantHandler.Inst.doLogin().SetSuccessAction(() => loggedIn = true);
				Assert.True(PlayerHost.RunUntil(() => loggedIn, 300));

				Assert.Equal(1, GiantHandler.Inst.GetUidUser());
				Assert.Equal("Player", AccountDataStore.instance.user.nickname);
				Assert.Equal(3, AccountDataStore.instance.heroes.Count);
				Assert.Equal(2, AccountDataStore.instance.core.inventory.Count);
				Assert.Equal("g1", AccountDataStore.instance.guildData._id);
				Assert.Empty(PlayerHost.errors);
			}
		}

		[Fact]
		public void ErrorReplyRunsFailureAction()
		{
			using (StandInServer server = StartServer())
			{
				server.SetReply("levelUpTower", "{\"type\":\"res\",\"cmd\":\"levelUpTower\",\"err\":\"12345\",\"evt\":[]}");

				bool succeeded = false;
				object error = null;
				GiantHandler.Inst.doLevelUpTower(1, 0)
					.SetSuccessAction(() => succeeded = true)
					.SetFailureAction((e) => error = e);

				Assert.True(PlayerHost.RunUntil(() => error != null, 300));
				Assert.Equal("12345", error);
				Assert.False(succeeded);
			}
		}
	}
}
