using UnityEngine;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J15 hero PvP: the PvP panel's ranking, and the season windows that PvP, duel and world boss rest on.
	[Collection("Player")]
	public class PvpTests
	{
		[Fact]
		public void RankingTabShowsTheServersRankingAndMySeasonPoint()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				PvpDetailPanel panel = Panel<PvpDetailPanel>();
				Prefab<GameFormEditCharListItem>(Get<UIPvpDeckPageHandler>(panel, "m_PvpDeckHandler"), "m_GameFormEditCharListItemPrefab");
				UIPvpMyRankingInfoPageHandler myRanking = Get<UIPvpMyRankingInfoPageHandler>(panel, "m_MyRankingInfoHandler");
				Prefab<GameFormEditCharListItem>(myRanking, "m_GameFormEditCharListItemPrefab");
				Whole<PvpGradeItem>(myRanking, "m_PvpGradeItem");
				Whole<PvpGradeItem>(myRanking, "m_PvpBestGradeItem");
				Whole<PvpRankingHeroListItem>(Get<UIPvpRankingListPageHandler>(panel, "m_RankingListHandler"), "m_RankingListItemPrefab");

				PanelManager.inst.PushPanel(PanelType.PvpInfo, false, PvpMainTabType.PvpRanking);
				world.RunUntil(() => Object.FindObjectOfType<PvpRankingHeroListItem>() != null);

				Assert.Equal("Rival", Text(Object.FindObjectOfType<PvpRankingHeroListItem>(), "m_TextNickname"));
				Assert.Equal("1500", Text(myRanking, "m_TextPoint"));
			}
		}
	}
}
