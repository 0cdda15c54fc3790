using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J17 duel: the duel panel from the world map's portal, its start (daily count, hero bans) and the matching popup that leads to the battle.
	[Collection("Player")]
	public class DuelTests
	{
		// The duel panel opened by the world map's portal (the account has opened it, and the arena's
		// season is over), on its main page.
		static DuelSubPageMain OpenDuel(GameWorld world, params int[] idHeroes)
		{
			// The form is saved before the page opens, so the page shows these heroes.
			StageBattle.SaveForm(GameFormBattleType.Duel, idHeroes);
			DuelSubPageMain page = (DuelSubPageMain)Get<DuelSubPageBase[]>(Panel<DuelPanel>(), "m_SubPages")[0];
			// -1 is the portal entry, not a region.
			ExplorationTests.ClickWorldMap(world, -1);
			world.RunUntil(() => page.isActiveAndEnabled);
			return page;
		}

		static void ArenaOver(JsonObject account)
		{
			account["clientData"]["isOpenArena"] = true;
			account["arenaSeasonInfo"]["endDate"] = 1700000000001;
		}

		// The stand-in server answers with the account's duel opponent; the battle on the duel's map runs
		// to its time limit and the result goes to the server.
		[Fact]
		public void StartShowsTheMatchedOpponentThenPlaysTheBattle()
		{
			using (GameWorld world = GameWorld.StartToLobby(ArenaOver))
			{
				DuelSubPageMain page = OpenDuel(world, 1, 2);
				Assert.Equal("3 / 5", Text(page, "m_StartButtonRemainText"));

				page.OnClickStartButton();
				PvpBattle.Plays(world);
				StageBattle.PlayToTheResult(world);

				JsonObject sent = world.Server.Received.Last(p => (string)p["cmd"] == "duelRequest");
				// The remain text shows starts left, and this start goes out with isCash false.
				Assert.False((bool)sent["param"]["isCash"]);
				// The two heroes are padded with zeros to five slots.
				Assert.Equal(new[] { 1, 2, 0, 0, 0 }, sent["param"]["idHeroes"].AsArray().Select(n => (int)n));
				DuelMatchingPopup popup = GlobalPopupManager.Inst.GetComponentInChildren<DuelMatchingPopup>(true);
				Assert.Equal("Duelist", Text(popup, "m_EnemyName"));
				Assert.Equal("6", Text(popup, "m_EnemyLevel"));
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "duelResult");
			}
		}

		// Shipped duel season 1 bans hero 3 (DuelHeroBan group 1), as the page's rule shows: a deck with it can't start;
		// a slot opens the deck setting, which shows the rule too.
		[Fact]
		public void ADeckWithABannedHeroCannotStart()
		{
			using (GameWorld world = GameWorld.StartToLobby(ArenaOver))
			{
				DuelSubPageMain page = OpenDuel(world, 1, 3);
				// Hero 3 is in the page's ban list before any start.
				Assert.Contains(page.GetComponentsInChildren<HeroBanListItem>(false), ban => Get<int>(ban, "m_idHero") == 3);
				page.OnClickStartButton();
				world.RunFrames(5);

				// The banned hero stops the start on the client: no matching popup and no
				// duelRequest.
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.COMMON_INCLUDE_DISABLE_HERO), SlideMessage());
				Assert.Null(GlobalPopupManager.Inst.GetComponentInChildren<DuelMatchingPopup>(true));
				Assert.DoesNotContain(world.Server.Received, p => (string)p["cmd"] == "duelRequest");

				Get<List<GameFormEditCharListItem>>(page, "m_Slots")[0].OnClickButton();
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.DeckSetting) && !PanelManager.inst.isShowingPanel);
				Assert.Contains(Panel<DeckSettingPanel>().GetComponentsInChildren<HeroBanListItem>(), ban => Get<int>(ban, "m_idHero") == 3);

				// The reward tab: a ranking a row, with its reward (DuelRankReward: gems).
				PanelManager.inst.PopPanel();
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.Duel) && !PanelManager.inst.isShowingPanel);
				Get<TabButtonGroup>(Panel<DuelPanel>(), "m_TabButtonGroup").OnTouchTabButton(2);
				STScrollRect rows = Get<STScrollRect>(world.Find<DuelSubPageReward>(), "m_ScrollRect");
				// Each row's slots give the item id when active and 0 when hidden: three rows,
				// each with item 12 alone.
				Assert.Equal(new[] { "12 0 0", "12 0 0", "12 0 0" }, Enumerable.Range(0, rows.count).Select(i => string.Join(" ", Get<RewardItemSlotItem[]>(rows[i], "m_RewardItemSlots").Select(slot => slot.gameObject.activeSelf ? slot.idItem : 0))));
			}
		}
	}
}
