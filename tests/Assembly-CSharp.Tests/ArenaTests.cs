using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J16 arena: the panel from the world map's portal, matching through the arena socket of the
	// stand-in server to the battle and its result, and the arena's rules.
	[Collection("Player")]
	public class ArenaTests
	{
		// The arena panel opened by the world map's portal (the account has opened it), on its main page.
		static ArenaSubPageMain OpenArena(GameWorld world)
		{
			ArenaPanel panel = Panel<ArenaPanel>();
			ArenaSubPageMain page = (ArenaSubPageMain)Get<ArenaSubPageBase[]>(panel, "m_Objects")[0];
			ExplorationTests.ClickWorldMap(world, -1);
			world.RunUntil(() => page.isActiveAndEnabled);
			return page;
		}

		static void OpenedArena(JsonObject account)
		{
			account["clientData"]["isOpenArena"] = true;
			account["user"]["arenaRanking"] = 3;
		}

		// The player's grade (the server's, 1), rank and the grade's daily reward caps;
		// the start matches on the socket and, once the server says "arenaJoined", shows the matching popup,
		// whose opponent's info leads to the battle. The form picked on the page: five heroes fill the elite
		// slots and the sixth is the supporter; one elite taken out leaves its place. In the battle the opponent's
		// heroes stand on the map as the enemy side's own characters, and the supporter's slot places it on the
		// player's side through the socket's arenaBattleInfo.
		[Fact]
		public void ThePortalsArenaShowsTheGradeAndMatchesOnTheSocket()
		{
			using (GameWorld world = GameWorld.StartToLobby(OpenedArena))
			{
				ArenaSubPageMain page = OpenArena(world);
				Get<List<GameFormEditCharListItem>>(page, "m_Slots")[0].OnClickButton();
				FormationTests.PickHeroesAndGoBack(world, 1, 2, 3, 4, 5, 6, 5);
				world.RunUntil(() => page.isActiveAndEnabled && !PanelManager.inst.isShowingPanel && !PanelManager.inst.isHidingPanel);
				Assert.Equal(new[] { 4, 3, 2, 1, 0, 6 }, DeviceSaveManager.Inst.LoadGameFormData(GameFormBattleType.Arena).idHeroes.Take(6));
				ArenaMyRankingItem myRanking = Get<ArenaMyRankingItem>(Panel<ArenaPanel>(), "m_ArenaMyRankingItem");
				Assert.Equal(Datatable.Inst.dtArenaGrade[1].Name, Text(myRanking, "m_GradeText"));
				Assert.Equal(Giant.Util.GetRankFormat(3), Text(myRanking, "m_RankingText"));
				Assert.Equal("0 / 10", Text(page, "m_DailyArenaCurrencyText"));
				Assert.Equal("0 / 1000", Text(page, "m_DailyGoldText"));

				try
				{
					page.OnClickStartButton();
					PvpBattle.Plays(world);
					GiantArenaData arena = AccountDataStore.instance.arena;
					Assert.False(arena.isBot);
					Assert.Equal(2, arena.uidUser);
					Assert.Equal("Rival", arena.epData.pvp.GetNickname());
					Assert.True(AccountDataStore.instance.clientData.arenaPlayedOnce);

					PreGameHandler game = PreGameHandler.Inst;
					List<CharacterBase> enemies = game.GetCharacterList(GameCharacterType.EnemyCharacter);
					List<CharacterBase> mine = game.GetCharacterList(GameCharacterType.MyCharacter);
					Assert.Equal(new[] { 1, 2 }, enemies.Select(c => c.idData));
					Assert.All(enemies, c => Assert.True(c.gameObject.activeSelf && c.gameCharType == GameCharacterType.EnemyCharacter));
					Assert.Empty(enemies.Intersect(mine));

					// The supporter, set up hidden until its slot places it, stays the game's: a later Pop of its model is another object.
					CharacterBase supporter = mine.Find(c => c.idData == 6);
					world.RunFrames(1);
					GameObject other = GameObjectPool.Pop(GameObjectPool.GetPrefab(supporter.charData.PrefabName));
					Assert.NotSame(supporter.gameObject, other);
					GameObjectPool.Push(other);

					Get<List<GameCharListItem>>(Get<PreGameUIHandler>(game, "uiHandler"), "arenaSupportSlots")[0].OnClickBtn_Touch();
					world.RunUntil(() => mine.Exists(c => c.idData == 6 && c.gameObject.activeSelf));
					Assert.All(enemies, c => Assert.Equal(GameCharacterType.EnemyCharacter, c.gameCharType));

					// The server clock moved past the battle's end instead of waiting: the result goes over the socket.
					GiantHandler.Inst.evtTime(new Hashtable { { "time", PreGameHandler.Inst.serverEndTime + 4000 } });
					StageBattle.PlayToTheResult(world);
					Assert.Equal("win", GiantHandler.Inst.recvArenaResult);   // no one fell, five heroes against two: CheckArenaFinish
				}
				finally
				{
					GiantHandler.Inst.CloseArenaSocket();
					world.RunFrames(10);
				}
			}
		}

		// The reward tab lists the grades of the season's grade group, the player's grade (the server's, 1) marked, with their rewards.
		[Fact]
		public void TheRewardTabListsTheGradeGroupsGradesWithThePlayersMarked()
		{
			using (GameWorld world = GameWorld.StartToLobby(OpenedArena))
			{
				OpenArena(world);
				Get<TabButtonGroup>(Panel<ArenaPanel>(), "m_TabButtonGroup").OnTouchTabButton(2);
				STScrollRect rows = Get<STScrollRect>(world.Find<ArenaSubPageReward>(), "m_ScrollRect");

				Assert.Equal(AccountDataStore.instance.arenaSeasonInfo.GetArenaGradeByGradeGroup().Select(g => g.Name), Enumerable.Range(0, rows.count).Select(i => Text(rows[i], "m_NameText")));
				Assert.Equal(new[] { false, false, true }, Enumerable.Range(0, rows.count).Select(i => Get<GameObject>(rows[i], "m_MyGradeObject").activeSelf));
				// Each grade's two season rewards (arena medals, and gems or gold).
				Assert.Equal(new[] { "93 12", "93 12", "93 11" }, Enumerable.Range(0, rows.count).Select(i => string.Join(" ", Get<RewardItemSlotItem[]>(rows[i], "m_RewardItems").Select(slot => slot.gameObject.activeSelf ? slot.idItem : 0))));
			}
		}

		// No opponent within ArenaMatchingLimitTime: the popup (the player's elite and supporter shown) asks the server
		// for a bot (the account's arenaBot names a DummyArena row) and goes to the battle against it. The server clock
		// is moved past the limit instead of waiting.
		[Fact]
		public void MatchingPastTheTimeLimitFallsBackToABot()
		{
			using (GameWorld world = GameWorld.StartToLobby(OpenedArena))
			{
				StageBattle.SaveForm(GameFormBattleType.Arena, 1, 0, 0, 0, 0, 2);
				ArenaMatchingPopup popup = GlobalPopupManager.Inst.ShowPopup(Get<ArenaMatchingPopup>(OpenArena(world), "m_ArenaMatchingPopup"));
				Assert.Equal(2, Get<int>(Get<ArenaSupportItem[]>(popup, "m_MySupports")[0].GetComponentInChildren<GameFormEditCharListItem>(false), "m_IDMyHero"));
				long limit = Datatable.Inst.settingData.ArenaMatchingLimitTime * 1000L;
				GiantHandler.Inst.evtTime(new Hashtable { { "time", GiantHandler.Inst.serverTime + limit + 1000 } });
				world.RunUntil(() => PlayerHost.requestedScenes.Contains(SceneName.PreGame));

				GiantArenaData arena = AccountDataStore.instance.arena;
				Assert.True(arena.isBot);
				Assert.Equal("Arena Bot", arena.epData.pvp.GetNickname());
			}
		}
	}

	// ArenaBattleHandler: what happens in a real-time arena battle is queued by server time and played
	// in that order once the clock reaches it (the battle's handler has no finish time yet).
	[Collection("Player")]
	public class ArenaBattleHandlerTests
	{
		readonly ArenaBattleHandler handler = ArenaBattleHandler.Inst;
		readonly List<int> played = new List<int>();

		public ArenaBattleHandlerTests()
		{
			PlayerHost.Reset();
			PlayerHost.CreateSceneObject<PreGameHandler>();
			handler.Init();
		}

		[Fact]
		public void QueuedActionsPlayInTimeOrderOnceTheirTimeComes()
		{
			handler.AddBattleData(300, null, () => played.Add(300));
			handler.AddBattleData(100, null, () => played.Add(100));
			handler.AddBattleData(200, null, () => played.Add(200));

			handler.UpdateData(250);
			Assert.Equal(new[] { 100, 200 }, played);
			Assert.Equal(200, handler.GetResultTime());

			handler.UpdateData(300);
			Assert.Equal(new[] { 100, 200, 300 }, played);
		}

		[Fact]
		public void ADeadCharactersCheckedActionsAreDropped()
		{
			CharacterBase dead = PlayerHost.CreatePrefab<CharacterBase>("dead");
			CharacterBase alive = PlayerHost.CreatePrefab<CharacterBase>("alive");
			handler.AddBattleData(100, dead, () => played.Add(1), true);
			handler.AddBattleData(110, dead, () => played.Add(2));
			handler.AddBattleData(120, alive, () => played.Add(3), true);

			handler.DieCharacter(dead);
			handler.UpdateData(200);

			Assert.Equal(new[] { 2, 3 }, played);
		}
	}

	// Which of arena and duel the lobby's portal leads to, and the season's grades.
	[Collection("Player")]
	public class ArenaRuleTests
	{
		readonly AccountDataStore ads = Account.New();

		// Shipped grade group 1: grade 1 from 0 points, 2 from 1000, 3 from 2000 within the top 10.
		[Fact]
		public void GradeFollowsThePointsAndTheTopGradeTheRankingToo()
		{
			ArenaSeasonInfo season = ads.arenaSeasonInfo;
			season.gradeGroup = 1;
			Assert.Equal(new[] { 3, 2, 1 }, season.GetArenaGradeByGradeGroup().Select(g => g.Grade));

			Assert.Equal(1, season.GetGrade(999, 1));
			Assert.Equal(2, season.GetGrade(1000, 50));
			Assert.Equal(2, season.GetGrade(2500, 11));
			Assert.Equal(3, season.GetGrade(2500, 10));

			Assert.Equal(0.5f, season.GetGradeRate(1500, 2));
			Assert.Equal(0.25f, season.GetGradeRate(250, 1));
			Assert.Equal(1f, season.GetGradeRate(2500, 3));
		}

		static void SetRunning(SeasonInfo season, bool running)
		{
			long now = GiantHandler.Inst.serverTime;
			season.startDate = now - 3600000;
			season.endDate = running ? now + 3600000 : now - 60000;
		}

		[Fact]
		public void PortalLeadsToTheArenaWhileItsSeasonRunsElseToARunningDuel()
		{
			SetRunning(ads.arenaSeasonInfo, true);
			SetRunning(ads.duelSeasonInfo, true);
			Assert.Equal(ARENADUEL_TYPE.ARENA, ads.GetArenaDuelType());

			SetRunning(ads.arenaSeasonInfo, false);
			Assert.Equal(ARENADUEL_TYPE.DUEL, ads.GetArenaDuelType());

			SetRunning(ads.duelSeasonInfo, false);
			Assert.Equal(ARENADUEL_TYPE.ARENA, ads.GetArenaDuelType());
		}
	}
}
