using EnumExtensions;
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

		// The player's saved arena deck.
		static int[] SaveDeck(params int[] idHeroes)
		{
			GameFormData form = GameFormBattleType.Arena.GetNewGameFormData();
			idHeroes.CopyTo(form.idHeroes, 0);
			DeviceSaveManager.Inst.SaveGameFormData(GameFormBattleType.Arena, 0, form, 0);
			return form.idHeroes;
		}

		// The arena's start as ArenaSubPageMain does it: matching on the socket, and once the server
		// says "arenaJoined", the matching popup; the opponent's info then leads to the battle.
		[Fact]
		public void MatchingOnTheSocketFindsTheOpponentAndLoadsTheBattle()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				int[] deck = SaveDeck(1, 2);
				ArenaMatchingPopup popup = MatchingPopupPrefab();
				System.Action<string, System.Collections.IDictionary> onMatching = (cmd, param) =>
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
	}
}
