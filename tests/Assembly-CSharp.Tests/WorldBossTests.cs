using UnityEngine;
using Xunit;

namespace GameTests
{
	// J18 world boss: the last season's reward claimed in the lobby, and the season boss's rules.
	[Collection("Player")]
	public class WorldBossTests
	{
		// The account holds the finished season 1 with its reward not yet taken (shipped data:
		// season 1 is in its reward window, season 2 is on). Back in the lobby, the season
		// update asks the server for that reward.
		[Fact]
		public void BackInTheLobbyTheLastSeasonsRewardIsClaimed()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				world.Server.SetReply("worldBossSeasonReward", "{\"type\":\"res\",\"cmd\":\"worldBossSeasonReward\",\"err\":null,\"evt\":["
					+ "{\"cmd\":\"update\",\"param\":{\"user\":{\"cash\":400,\"tCash\":400,\"worldBoss\":{\"1\":{\"reward\":1}}}}}]}");

				BaseOperatorUnit.instance.LoadLevel_Async(PlaySceneType.Lobby);
				world.RunUntil(() => AccountDataStore.instance.user.worldBoss[1].reward == 1);

				Assert.Equal(400, AccountDataStore.instance.user.tCash);
				Assert.Equal(2000, AccountDataStore.instance.user.worldBoss[1].damageMax);
				Assert.Equal(2, AccountDataStore.instance.worldBossSeasonInfo.idSeason);
			}
		}
	}
}
