using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// A PvP battle (hero PvP, arena, duel) on the battle map, until it plays.
	internal static class PvpBattle
	{
		public static void Plays(GameWorld world)
		{
			world.RunUntil(() => PreGameHandler.Inst != null && PreGameHandler.Inst.gameState == GameState.Play);
			// The last scene loaded is the battle map, so the battle did not stay in the lobby's
			// scene.
			Assert.Equal("Game0001", PlayerHost.loadedScenes[PlayerHost.loadedScenes.Count - 1]);
		}
	}

	// J15 hero PvP: the PvP panel's ranking, its battle log and its rewards, and the season windows that PvP, duel and world boss rest on.
	[Collection("Player")]
	public class PvpTests
	{
		// A PvP card of area 1 (the rival's hero 1), started from the formation panel: the battle on the
		// PvP map runs to its time limit and the result goes to the server.
		[Fact]
		public void APvpCardsBattleLoadsItsMapAndReportsTheResult()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				StageBattle.SaveForm(GameFormBattleType.Pvp, 1, 2);
				GameFormEditPanel form = FormationTests.ShowCard(world, 0, EP_CATEGORY.PVP_HERO_BATTLE,
					",'pvp':{'uidUser':2,'nickname':'Rival','level':5,'hero':{'1':{'idHero':1,'level':5,'rank':1,'evo':1,'index':0}}}".Replace('\'', '"'));
				form.OnClickStartButton();
				PvpBattle.Plays(world);
				StageBattle.PlayToTheResult(world);

				JsonObject sent = world.Server.Received.Last(p => (string)p["cmd"] == "resultPvpHero");
				Assert.Equal(1, (int)sent["param"]["idSearch"]);
				// A battle that runs to its time limit is reported as a loss.
				Assert.False((bool)sent["param"]["isWin"]);
				Assert.Equal(new[] { 1, 2, 0, 0, 0 }, sent["param"]["formation"]["saveDeck"].AsArray().Select(n => (int)n));
			}
		}

		// The revenge on the defence log's battle that the rival won (log 12), from its row: asked of the server, its form
		// pushed; the revenge battle runs to its time limit and the result goes to the server.
		[Fact]
		public void ARevengeOnTheDefenceLogPlaysToItsResult()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				StageBattle.SaveForm(GameFormBattleType.Pvp, 1, 2);
				// The formation panel is taken now; the revenge flow shows this same panel, and
				// its start button is pressed later.
				GameFormEditPanel form = Panel<GameFormEditPanel>();
				PanelManager.inst.PushPanel(PanelType.PvpInfo, false, PvpMainTabType.PvpDefenseLog);
				world.RunUntil(() => Object.FindObjectOfType<PvpHistoryListItem>() != null);
				Object.FindObjectOfType<PvpHistoryListItem>().OnClickBtnRevenge();
				// Waiting for the panel switch to end keeps the start tap from landing
				// mid-transition.
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.GameFormEdit) && !PanelManager.inst.isShowingPanel);
				form.OnClickStartButton();
				PvpBattle.Plays(world);
				StageBattle.PlayToTheResult(world);

				// The revenge is asked for exactly once, with the log's id 12, and the result
				// names the same log.
				Assert.Equal(12, (long)world.Server.Received.Single(p => (string)p["cmd"] == "startRevengePvpHero")["param"]["uidPvpHeroLog"]);
				JsonObject sent = world.Server.Received.Last(p => (string)p["cmd"] == "resultRevengePvpHero");
				Assert.Equal(12, (long)sent["param"]["uidPvpHeroLog"]);
				Assert.False((bool)sent["param"]["isWin"]);
			}
		}

		[Fact]
		public void RankingDefenceLogAndRewardTabsShowTheServersRankingTheLoggedBattleAndTheRewards()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				PvpDetailPanel panel = Panel<PvpDetailPanel>();
				// The my-ranking handler is taken before the panel is shown so its point can be
				// read after the ranking loads.
				UIPvpMyRankingInfoPageHandler myRanking = Get<UIPvpMyRankingInfoPageHandler>(panel, "m_MyRankingInfoHandler");

				PanelManager.inst.PushPanel(PanelType.PvpInfo, false, PvpMainTabType.PvpRanking);
				world.RunUntil(() => Object.FindObjectOfType<PvpRankingHeroListItem>() != null);

				Assert.Equal("Rival", Text(Object.FindObjectOfType<PvpRankingHeroListItem>(), "m_TextNickname"));
				Assert.Equal("1500", Text(myRanking, "m_TextPoint"));

				// the row opens the rival's decks (the server's deckInfo: heroes 1, 2, 3 attack and defend)
				Object.FindObjectOfType<PvpRankingHeroListItem>().OnClickThisItem();
				world.RunUntil(() => world.Find<TargetUserDeckInfoPopup>() != null);
				TargetUserDeckInfoPopup decks = world.Find<TargetUserDeckInfoPopup>();
				Assert.Equal("Rival", Text(decks, "m_NickNameText"));
				// Six filled slots are the three attack heroes and the three defence heroes from
				// the server's deckInfo.
				Assert.Equal(6, decks.GetComponentsInChildren<GameFormEditCharListItem>(false).Count(slot => !Get<GameObject>(slot, "m_EmptyObj").activeSelf));
				decks.OnClickCloseButton();

				// the defence log the login brought: the attacker won, the player may take revenge
				Get<TabButtonGroup>(panel, "m_TabButtonGroup").OnTouchTabButton((int)PvpMainTabType.PvpDefenseLog);
				PvpHistoryListItem shown = Object.FindObjectOfType<PvpHistoryListItem>();
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.BATTLE_RESULT_DEFEAT), Text(shown, "m_TextResult"));
				// The loss in the logged battle shows as a point change of 15 with a minus sign.
				Assert.Equal("- 15", Text(shown, "m_TextPoint"));
				Assert.Equal("Rival", Text(Get<PvpHeroList>(shown, "m_HeroListAtk"), "m_TextNickname"));

				// the reward tab: a row a season rank with its gems (PvpWeeklyReward: 100 for the first), then a grade
				// with its gems and gold (PvpGrade, the highest first: 30 and 300)
				Get<TabButtonGroup>(panel, "m_TabButtonGroup").OnTouchTabButton((int)PvpMainTabType.PvpReward);
				Assert.Equal(new[] { "12 100" }, Rewards(panel.GetComponentsInChildren<PvpRewardItem>()[0]));
				Get<TabButtonGroup>(Get<UIPvpRewardPageHandler>(panel, "m_PvpRewardHandler"), "m_TabButtonGroup").OnTouchTabButton((int)PvpRewardTabType.RewardGrade);
				// Item 12 carries the gems and item 11 the gold, so the grade row shows 30 gems,
				// then 300 gold.
				Assert.Equal(new[] { "12 30", "11 300" }, Rewards(panel.GetComponentsInChildren<PvpRewardItem>()[0]));
			}
		}

		// Before area 2 (PvpDefenseEnableArea) opens, the panel's PvP button is grayed and refuses; once the area list
		// has opened it (area 1 cleared), the panel shown again, in the same lobby, lets the tap through.
		[Fact]
		public void ThePvpButtonWorksOnceItsAreaIsOpen()
		{
			// Only area 1 is cleared at login; area 2 is not open yet.
			using (GameWorld world = GameWorld.StartToLobby(account => account["clientData"]["areaClearFlags"] = JsonNode.Parse("{\"1\":{}}")))
			{
				PvpDetailPanel panel = Panel<PvpDetailPanel>();
				UIPvpDeckPageHandler deck = Get<UIPvpDeckPageHandler>(panel, "m_PvpDeckHandler");
				STButton button = Get<STButton[]>(panel, "m_pvpButtons")[0];
				PanelManager.inst.PushPanel(PanelType.PvpInfo, false, PvpMainTabType.PvpRanking);
				world.RunUntil(() => Object.FindObjectOfType<PvpRankingHeroListItem>() != null);
				Assert.True(Get<STGrayScaleGroup[]>(panel, "m_pvpGrayGroup")[0].active);
				PlayerHost.Tap(button);
				world.RunFrames(1);
				// A tap on the grayed button leaves the deck page hidden.
				Assert.False(deck.gameObject.activeSelf);
				PanelManager.inst.PopPanel();
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.LobbyMain) && !PanelManager.inst.isShowingPanel);

				// region 1's area list opens area 2 (the server's answer brings it)
				world.Server.Account["areas"]["2"] = JsonNode.Parse("{\"count\":0,\"eps\":{}}");
				ExplorationTests.ClickWorldMap(world, 1);
				world.RunUntil(() => AccountDataStore.instance.IsExistArea(2) && !PanelManager.inst.isRunAnimation);
				PanelManager.inst.PopPanel();
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.LobbyMain) && !PanelManager.inst.isShowingPanel);

				PanelManager.inst.PushPanel(PanelType.PvpInfo, false, PvpMainTabType.PvpRanking);
				// The second ranking request shows the panel was loaded again, so the gray state
				// is computed anew.
				world.RunUntil(() => world.Server.Received.Count(p => (string)p["cmd"] == "pvpHeroRanking") == 2 && Get<UIPvpRankingListPageHandler>(panel, "m_RankingListHandler").gameObject.activeSelf);
				Assert.False(Get<STGrayScaleGroup[]>(panel, "m_pvpGrayGroup")[0].active);
				PlayerHost.Tap(button);
				world.RunFrames(1);
				Assert.True(deck.gameObject.activeSelf);
			}
		}

		// The reward slots a row shows: the item and its count.
		static string[] Rewards(PvpRewardItem row)
		{
			// Each slot is rendered as its item id and the count text its default item shows.
			return row.GetComponentsInChildren<RewardItemSlotItem>().Select(slot => slot.idItem + " " + Text(slot.GetComponentInChildren<RewardDefaultItem>(false), "m_ItemCountText")).ToArray();
		}
	}

	// SeasonInfo's windows on the server clock, the season picked at login, the season reward
	// asked for only when owed, and the PvP grade of this season's point.
	[Collection("Player")]
	public class SeasonRuleTests
	{
		/// <summary>
		/// xUnit builds a new instance for every test, so each test gets its own fresh store.
		/// </summary>
		readonly AccountDataStore ads = Account.New();

		static SeasonInfo Season(SeasonInfoType type, long start, long end, long rewardStart = 0, long rewardEnd = 0)
		{
			return new SeasonInfo(type) { startDate = start, endDate = end, rewardStartDate = rewardStart, rewardEndDate = rewardEnd };
		}

		[Fact]
		public void SeasonRunsFromItsStartUntilJustBeforeItsEnd()
		{
			long t = Account.Now;
			// The start is inclusive and the end exclusive: a season from t is on at t, and one
			// ending at t is already over.
			Assert.True(Season(SeasonInfoType.Pvp, t, t + 60000).IsOnSeason());
			Assert.False(Season(SeasonInfoType.Pvp, t + 60000, t + 120000).IsOnSeason());
			Assert.False(Season(SeasonInfoType.Pvp, t - 60000, t).IsOnSeason());
		}

		[Fact]
		public void AfterTheEndTheResultsAreCheckedThenTheRewardWindowOpens()
		{
			long t = Account.Now;
			// Ended a minute ago with the reward window a minute away: the results are being
			// checked, and no reward is given yet.
			SeasonInfo checking = Season(SeasonInfoType.Pvp, t - 120000, t - 60000, t + 60000, t + 120000);
			Assert.True(checking.IsCheckingTime());
			Assert.False(checking.IsSeasonRewardTime());

			SeasonInfo rewarding = Season(SeasonInfoType.Pvp, t - 120000, t - 60000, t, t + 60000);
			Assert.False(rewarding.IsCheckingTime());
			Assert.True(rewarding.IsSeasonRewardTime());
		}

		// ArenaResetCalculateStart: 10 minutes in the shipped data set.
		[Fact]
		public void ArenaRewardTimeOutlastsTheSeasonByTheCalculationDelay()
		{
			long t = Account.Now;
			// Arena rewards stay open 10 minutes past the season end, so 5 minutes past is inside
			// and 11 is outside. PvP has no such delay.
			Assert.True(Season(SeasonInfoType.Arena, t - 3600000, t - 5 * 60000).IsRewardTime());
			Assert.False(Season(SeasonInfoType.Arena, t - 3600000, t - 11 * 60000).IsRewardTime());
			Assert.False(Season(SeasonInfoType.Pvp, t - 3600000, t - 5 * 60000).IsRewardTime());
		}

		[Fact]
		public void ANewSeasonNeedsAKnownNextSeasonThatHasBegun()
		{
			// idSeasonNext 0 means no next season is known, even with a start date in the past.
			SeasonInfo info = new SeasonInfo(SeasonInfoType.Pvp) { idSeasonNext = 0, startDateNext = Account.Now - 1000 };
			Assert.False(info.IsNewSeason());

			info.idSeasonNext = 2;
			Assert.True(info.IsNewSeason());

			info.startDateNext = Account.Now + 60000;
			Assert.False(info.IsNewSeason());
		}

		// Shipped world boss seasons: 1 is over and in its reward window, 2 is on.
		[Fact]
		public void LoginPicksTheRunningSeasonAndTheOneStillGivingRewards()
		{
			SeasonInfo info = new SeasonInfo(SeasonInfoType.WorldBoss);
			// The callback is empty; only the season fields the login picks are checked.
			info.UpdateLogin(() => { });

			Assert.Equal(2, info.idSeason);
			Assert.Equal(Datatable.Inst.dtWorldBossSeason[2].StartTime, info.startDate);
			Assert.Equal(Datatable.Inst.dtWorldBossSeason[2].EndTime, info.endDate);
			Assert.Equal(1, info.idSeasonPrev);
			Assert.Equal(0, info.idSeasonNext);
		}

		// Nothing owed: the callback comes at once (an asked reward calls back with the server's reply).
		[Fact]
		public void NoSeasonRewardIsAskedUnlessOneInItsRewardWindowIsUnclaimed()
		{
			// Season 1 is in its reward window but already rewarded, and season 2 is still
			// running, so nothing is owed.
			ads.user.UpdateValues(Account.J("{'worldBoss':{'1':{'reward':1},'2':{'reward':0}}}"), false);
			bool called = false;
			ads.worldBossSeasonInfo.ReceiveSeasonReward(() => called = true);

			// With no request sent, the callback runs before ReceiveSeasonReward returns.
			Assert.True(called);
		}

		// Shipped PvP grades: 1 from 0 points, 2 from 1000, 3 from 2000.
		[Fact]
		public void PvpGradeFollowsThisSeasonsPoint()
		{
			ads.pvpSeasonInfo.idSeason = 1;
			ads.user.UpdateValues(Account.J("{'pvpHero':{'1':{'point':1500}}}"), false);
			// 1500 points lie between 1000 and 2000, which is grade 2.
			Assert.Equal(2, ads.pvpSeasonInfo.grade);

			ads.pvpSeasonInfo.idSeason = 2;
			// The point is kept per season: season 2 has no entry, so it reads 0, which is grade
			// 1.
			Assert.Equal(0, ads.pvpSeasonInfo.point);
			Assert.Equal(1, ads.pvpSeasonInfo.grade);
		}
	}
}
