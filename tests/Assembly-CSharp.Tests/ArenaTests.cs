using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J16 arena: matching through the arena socket of the stand-in server, and the arena's rules.
	[Collection("Player")]
	public class ArenaTests
	{
		// The matching popup's prefab with its hero slots (5 elites, 3 supports a side).
		static ArenaMatchingPopup MatchingPopupPrefab()
		{
			ArenaMatchingPopup prefab = PlayerHost.CreatePrefab<ArenaMatchingPopup>();
			Items<ArenaHeroInfoItem>(prefab, "m_MyElites", 5);
			Items<ArenaSupportItem>(prefab, "m_MySupports", 3);
			Items<ArenaHeroInfoItem>(prefab, "m_EnemyElites", 5);
			Items<ArenaSupportItem>(prefab, "m_EnemySupports", 3);
			return prefab;
		}

		// The arena's start as ArenaSubPageMain does it (the page itself can't show: its OnEnable reads
		// ArenaSeasonInfo.GetArenaGradeByGradeGroup, null in the first commit): matching on the socket,
		// and once the server says "arenaJoined", the matching popup; the opponent's info then leads to the battle.
		[Fact]
		public void MatchingOnTheSocketFindsTheOpponentAndLoadsTheBattle()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				int[] deck = StageBattle.SaveForm(GameFormBattleType.Arena, 1, 2);
				ArenaMatchingPopup popup = MatchingPopupPrefab();
				Action<string, IDictionary> onMatching = (cmd, param) =>
				{
					if (cmd == "arenaJoined")
						GlobalPopupManager.Inst.ShowPopup(popup);
				};
				GiantHandler.Inst.onReceiveSocketMessageDelegate += onMatching;
				try
				{
					GiantHandler.Inst.doMatchingArena(deck, DECK_TYPE.ARENA, deck.Length);
					world.RunUntil(() => PlayerHost.requestedScenes.Contains(SceneName.PreGame));
				}
				finally
				{
					GiantHandler.Inst.onReceiveSocketMessageDelegate -= onMatching;
					GiantHandler.Inst.CloseArenaSocket();
					world.RunFrames(10);
				}

				GiantArenaData arena = AccountDataStore.instance.arena;
				Assert.False(arena.isBot);
				Assert.Equal(2, arena.uidUser);
				Assert.Equal("Rival", arena.epData.pvp.GetNickname());
				Assert.True(AccountDataStore.instance.clientData.arenaPlayedOnce);
			}
		}

		// No opponent within ArenaMatchingLimitTime: the popup asks the server for a bot (the account's
		// arenaBot names a DummyArena row) and goes to the battle against it. The server clock is moved
		// past the limit instead of waiting.
		[Fact]
		public void MatchingPastTheTimeLimitFallsBackToABot()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				StageBattle.SaveForm(GameFormBattleType.Arena, 1);
				GlobalPopupManager.Inst.ShowPopup(MatchingPopupPrefab());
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

	// Which of arena and duel the lobby's portal leads to.
	[Collection("Player")]
	public class ArenaRuleTests
	{
		readonly AccountDataStore ads = Account.New();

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
