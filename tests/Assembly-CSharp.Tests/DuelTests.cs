using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J17 duel: the duel page's start (daily count, hero bans) and the matching popup that leads to the battle.
	[Collection("Player")]
	public class DuelTests
	{
		// The duel panel's main page as its prefab holds it, shown with the player's saved duel deck.
		static DuelSubPageMain ShowMainPage(params int[] idHeroes)
		{
			StageBattle.SaveForm(GameFormBattleType.Duel, idHeroes);
			DuelSubPageMain prefab = PlayerHost.CreatePrefab<DuelSubPageMain>();
			Prefab<GameFormEditCharListItem>(prefab, "m_GameFormEditCharSlotPrefab");
			Set(Child<STPrefabGenerator>(prefab, "m_DuelRulePrefabGenerator"), "m_Prefab", RuleItemPrefab().gameObject);
			DuelMatchingPopup popup = Get<DuelMatchingPopup>(prefab, "m_DuelMatchingPopup");
			Items<ArenaHeroInfoItem>(popup, "m_MyElites", 5);
			Items<ArenaHeroInfoItem>(popup, "m_EnemyElites", 5);
			return Object.Instantiate(prefab);
		}

		static DuelRuleItem RuleItemPrefab()
		{
			DuelRuleItem rule = PlayerHost.CreatePrefab<DuelRuleItem>();
			Items<STPrefabGenerator>(rule, "m_HeroBanItemPrefabGenerator", 3);
			foreach (STPrefabGenerator generator in Get<STPrefabGenerator[]>(rule, "m_HeroBanItemPrefabGenerator"))
				Prefab<HeroBanListItem>(generator, "m_Prefab");
			return rule;
		}

		// Nothing in the lobby opens DuelPanel (no PanelType, the portal's click goes nowhere): the test
		// joins at the panel's main page. The stand-in server answers with the account's duel opponent.
		[Fact]
		public void StartShowsTheMatchedOpponentThenLoadsTheBattle()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				DuelSubPageMain page = ShowMainPage(1, 2);
				Assert.Equal("3 / 5", Text(page, "m_StartButtonRemainText"));

				page.OnClickStartButton();
				world.RunUntil(() => PlayerHost.requestedScenes.Contains(SceneName.PreGame));

				JsonObject sent = world.Server.Received.Last(p => (string)p["cmd"] == "duelRequest");
				Assert.False((bool)sent["param"]["isCash"]);
				Assert.Equal(new[] { 1, 2, 0, 0, 0 }, sent["param"]["idHeroes"].AsArray().Select(n => (int)n));
				DuelMatchingPopup popup = GlobalPopupManager.Inst.GetComponentInChildren<DuelMatchingPopup>(true);
				Assert.Equal("Duelist", Text(popup, "m_EnemyName"));
				Assert.Equal("6", Text(popup, "m_EnemyLevel"));
			}
		}

		// Shipped duel season 1 bans hero 3 (DuelHeroBan group 1): a deck with it can't start.
		[Fact]
		public void ADeckWithABannedHeroCannotStart()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				DuelSubPageMain page = ShowMainPage(1, 3);
				page.OnClickStartButton();
				world.RunFrames(5);

				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.COMMON_INCLUDE_DISABLE_HERO), SlideMessage());
				Assert.Null(GlobalPopupManager.Inst.GetComponentInChildren<DuelMatchingPopup>(true));
				Assert.DoesNotContain(world.Server.Received, p => (string)p["cmd"] == "duelRequest");
			}
		}
	}
}
