using Xunit;

namespace GameTests
{
	// The game's requests go to the stand-in server over loopback; a reply lands in
	// AccountDataStore before the request's success callback runs (the callers read it there).
	[Collection("Player")]
	public class NetworkTests
	{
		[Fact]
		public void ReplyLandsInAccountDataStoreBeforeSuccess()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				world.Server.Account["towers"]["1"]["level"] = 7;

				int levelAtSuccess = -1;
				// levelAtSuccess stays -1 until the success action runs, and it is read from
				// AccountDataStore inside that action.
				GiantHandler.Inst.doLevelUpTower(1, 0).SetSuccessAction(() => levelAtSuccess = AccountDataStore.instance.towers[1].level);

				// The request is still pending right after the call; only running the world
				// delivers the reply.
				Assert.True(GiantHandler.Inst.isRequesting);
				world.RunUntil(() => levelAtSuccess != -1, 300);
				Assert.Equal(7, levelAtSuccess);
				Assert.False(GiantHandler.Inst.isRequesting);
			}
		}
	}
}
