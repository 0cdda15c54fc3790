using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J04 team formation: picking heroes in the deck setting panel, which the game saves on the
	// device (where battles read it) and, for the PvP defence deck, sends to the server.
	[Collection("Player")]
	public class FormationTests
	{
		// Area 1's card (dealt by the server) pushed to the formation panel as ExplorationMainPanel.ShowGameFormEdit pushes it.
		internal static GameFormEditPanel ShowCard(GameWorld world, int value, EP_CATEGORY category, string more = "")
		{
			// The panel is looked up before the push, so callers hold the same instance the push
			// then shows.
			GameFormEditPanel panel = Panel<GameFormEditPanel>();
			// The card has to be dealt first: the push reads area 1's EP from AccountDataStore at
			// this moment.
			StageBattle.Search(world, value, category, more);
			PanelManager.inst.PushPanel(PanelType.GameFormEdit, false, AccountDataStore.instance.GetAreaEP(1, 0), Vector3.zero);
			// Callers get the panel only once no panel is still showing or hiding.
			world.RunUntil(Settled);
			return panel;
		}

		static bool Settled()
		{
			return !PanelManager.inst.isShowingPanel && !PanelManager.inst.isHidingPanel;
		}

		internal static void PickHeroesAndGoBack(GameWorld world, params int[] idHeroes)
		{
			// Hero items are clicked only once the deck setting panel is current and its
			// transition is over.
			world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.DeckSetting) && Settled());
			foreach (int idHero in idHeroes)
				HeroTests.ListItem(idHero).OnClickBtn_Touch();
			// Leaving the deck setting panel is what applies the picks. The callers then wait for
			// the panel underneath.
			PanelManager.inst.PopPanel();
		}

		[Fact]
		public void ThePvpDefenceDeckPickedGoesToTheServer()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				UIPvpDeckPageHandler page = Get<UIPvpDeckPageHandler>(Panel<PvpDetailPanel>(), "m_PvpDeckHandler");
				PanelManager.inst.PushPanel(PanelType.PvpInfo, false, PvpMainTabType.PvpDefenseDeck);
				world.RunUntil(() => page.gameObject.activeInHierarchy);

				page.OnClickSlotAction(0);
				// The server's stored deck is set before going back. The check on the account
				// below then shows that the local copy takes what the server keeps.
				world.Server.Account["user"]["pvpDeck"] = JsonNode.Parse("{\"0\":3,\"1\":2}");   // what the server keeps of it
				PickHeroesAndGoBack(world, 2, 3);
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.PvpInfo) && Settled());

				// Last, so that only the most recent setPvpDeck request is checked.
				JsonObject sent = world.Server.Received.Last(p => (string)p["cmd"] == "setPvpDeck");
				// The two picks are padded with zeros to five slots.
				Assert.Equal(new[] { 3, 2, 0, 0, 0 }, sent["param"]["deck"].AsArray().Select(n => (int)n));
				Assert.Equal(new[] { 3, 2 }, AccountDataStore.instance.user.pvpDeck.Values);
			}
		}

		// GameFormSettingListItem.OnClickEditBtn: a saved form edited from the formation list.
		[Fact]
		public void AFormEditedFromTheFormationListIsTheOneStageBattlesUse()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				DeckSettingPanel panel = Panel<DeckSettingPanel>();
				DeviceSaveManager.Inst.LoadGameFormData(GameFormType.Deck5, 0, out GameFormData form, out bool isAuto);
				PanelManager.inst.PushPanel(PanelType.DeckSetting, false, GameFormBattleType.None, GameFormType.Deck5, 0, form, isAuto, null);
				PickHeroesAndGoBack(world, 1, 2);
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.LobbyMain) && Settled());

				// The page showed the picked heroes' mean combat point (CombatPoint rows over their stats).
				Assert.NotEqual(Datatable.Inst.GetCombatPointString(0), Text(panel, "m_CombatPointText"));

				// In the panel's order (GiantHeroData.SortByProtect: protect, then the higher id, first).
				Assert.Equal(new[] { 2, 1, 0, 0, 0 }, DeviceSaveManager.Inst.LoadGameFormData(GameFormBattleType.Stage5)?.idHeroes);
			}
		}

		// GameFormEditPanel.OnClickGameFormSelectButton: the popup lists a saved form a DeckSlot row, numbered, the card's
		// form marked; the second form (its DeckSlot row unlocked by the shipped heroes) is picked and becomes the card's.
		[Fact]
		public void TheFormSelectPopupPicksASecondForm()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				GameFormEditPanel panel = ShowCard(world, 101, EP_CATEGORY.STAGE_MONSTER);
				panel.OnClickGameFormSelectButton();
				world.RunUntil(() => world.Find<GameFormSelectPopup>() != null);

				STScrollRect rows = Get<STScrollRect>(Get<GameFormSettingPageHandler>(world.Find<GameFormSelectPopup>(), "m_Handler"), "m_Deck5ScrollRect");
				// The list has one row per DeckSlot row.
				Assert.Equal(Datatable.Inst.dtDeckSlot.Count, rows.count);
				// Row numbers shown are 1-based.
				Assert.Equal("1", Text(rows[0], "m_GameFormNumberText"));
				// The first form is the card's at the start, so row 0 is marked.
				Assert.True(Get<GameObject>(rows[0], "m_SelectObject").activeSelf);

				((GameFormSettingListItem)rows[1]).OnClickItem();
				// The form index is 0-based, so the second row gives 1.
				Assert.Equal(1, Get<int>(panel, "m_GameFormIndex"));
			}
		}

		// GameFormEditPanel: a form without an elite hero does not start; a slot edits the card's form in the
		// deck setting panel, and the start sends the card kind's start request (a PvP card: startPvpHero), then
		// saves the card to play for the pre-game scene, which it loads.
		[Fact]
		public void TheFormPanelStartsAFormWithAnEliteHeroWithItsKindsRequest()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				GameFormEditPanel panel = ShowCard(world, 0, EP_CATEGORY.PVP_HERO_BATTLE);
				panel.OnClickStartButton();
				// The refused start only shows the slide message. The Single check below shows
				// that no startPvpHero was sent by it.
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.ARENA_SELECT_ELITE_HERO_MSG), SlideMessage());

				// The card's first slot opens the deck setting panel on the card's form.
				Get<List<GameFormEditCharListItem>>(panel, "m_SlotItems")[0].OnClickButton();
				PickHeroesAndGoBack(world, 2);
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.GameFormEdit) && Settled());
				panel.OnClickStartButton();
				world.RunUntil(() => PlayerHost.loadedScenes.Last() == SceneName.PreGame);

				Assert.DoesNotContain(world.Server.Received, p => (string)p["cmd"] == "startBattle");
				JsonObject sent = world.Server.Received.Single(p => (string)p["cmd"] == "startPvpHero");
				Assert.Equal(1, (int)sent["param"]["idSearch"]);
				Assert.Equal(0, (int)sent["param"]["epNum"]);
				InStageInfoData info = DeviceSaveManager.Inst.LoadInStageInfoData();
				Assert.Equal((int)InStageInfoType.Default, info.Type);
				Assert.Equal(1, info.SearchID);
				// The single pick fills the first slot, and the other four stay 0.
				Assert.Equal(new[] { 2, 0, 0, 0, 0 }, DeviceSaveManager.Inst.LoadGameFormData(GameFormBattleType.Pvp).idHeroes);
			}
		}
	}

	// DeviceSaveManager's formation store (encrypted prefs in the device folder) and the deck that
	// AccountDataStore resends with battle results only when it changed.
	[Collection("Player")]
	public class FormationRulesTests : System.IDisposable
	{
		/// <summary>
		/// Each test instance gets its own folder, so no test reads another's prefs.
		/// </summary>
		readonly string m_Folder = Path.Combine(Path.GetTempPath(), "FormationRules-" + System.Guid.NewGuid().ToString("N"));

		public FormationRulesTests()
		{
			Restart();
		}

		// The device store read again from the prefs file, as when the game starts.
		void Restart()
		{
			// The host is reset before the path is set, and Initialize runs last so it reads the
			// prefs file from this folder.
			PlayerHost.Reset();
			PlayerHost.persistentDataPath = m_Folder;
			DeviceSaveManager.Inst.Initialize();
		}

		public void Dispose()
		{
			PlayerHost.Reset();
			if (Directory.Exists(m_Folder))
				Directory.Delete(m_Folder, true);
		}

		static GameFormData Form(params int[] idHeroes)
		{
			// Auto skill is on for even ids, so empty slots (0) count as on. For example, Form(3,
			// 1, 0, 0, 0) gives false, false, true, true, true.
			return new GameFormData { idHeroes = idHeroes, isAutoSkillEnables = idHeroes.Select(id => id % 2 == 0).ToArray() };
		}

		[Fact]
		public void ABattleReadsTheFormChosenForItsKindAfterTheGameRestarts()
		{
			DeviceSaveManager.Inst.SaveGameFormData(GameFormBattleType.Stage5, 0, Form(3, 1, 0, 0, 0), 2);
			Restart();

			DeviceSaveManager.Inst.LoadGameFormData(GameFormBattleType.Stage5, out GameFormData form, out int index);
			Assert.Equal(2, index);
			Assert.Equal(new[] { 3, 1, 0, 0, 0 }, form.idHeroes);
			Assert.Equal(new[] { false, false, true, true, true }, form.isAutoSkillEnables);
			// The battle kind's form is the Deck5 list entry at the saved index 2.
			DeviceSaveManager.Inst.LoadGameFormData(GameFormType.Deck5, 2, out GameFormData listed, out bool isAuto);
			Assert.Equal(form.idHeroes, listed.idHeroes);
			// A battle kind never saved loads as null.
			Assert.Null(DeviceSaveManager.Inst.LoadGameFormData(GameFormBattleType.Stage10));
		}

		[Fact]
		public void AutoExplorationUsesTheFormMarkedForIt()
		{
			DeviceSaveManager.Inst.SaveGameFormData(GameFormType.Deck5, Form(1, 0, 0, 0, 0), 0, false);
			DeviceSaveManager.Inst.SaveGameFormData(GameFormType.Deck5, Form(2, 3, 0, 0, 0), 1, true);
			DeviceSaveManager.Inst.SaveGameFormData(GameFormType.Deck5, Form(3, 0, 0, 0, 0), 2, false);

			// Only the second form was saved with the auto flag, so it is the one picked.
			DeviceSaveManager.Inst.LoadGameFormAutoData(GameFormType.Deck5, out int index, out GameFormData form);
			Assert.Equal(1, index);
			Assert.Equal(new[] { 2, 3, 0, 0, 0 }, form.idHeroes);
		}

		[Fact]
		public void AGroupBattleFormIsEmptiedForAnotherGroup()
		{
			DeviceSaveManager.Inst.SaveGameFormData(GameFormBattleType.GroupBattle, 2, Form(1, 3, 0, 0, 0), 0);

			DeviceSaveManager.Inst.LoadGameFormData(GameFormBattleType.GroupBattle, 2, out GameFormData same, out int index, out bool isAuto);
			Assert.Equal(new[] { 1, 3, 0, 0, 0 }, same.idHeroes);
			// Any other group loads an empty five-slot form with every auto skill on.
			DeviceSaveManager.Inst.LoadGameFormData(GameFormBattleType.GroupBattle, 1, out GameFormData other, out index, out isAuto);
			Assert.Equal(new[] { 0, 0, 0, 0, 0 }, other.idHeroes);
			Assert.All(other.isAutoSkillEnables, Assert.True);
		}

		[Fact]
		public void ABattleResultCarriesTheDeckOnlyWhenItChanged()
		{
			AccountDataStore ads = new GameObject("AccountDataStore").AddComponent<AccountDataStore>();

			// Only the first count ids count: {1, 2, 3} with count 2 gives {1, 2}. The same prefix
			// again gives null, and a longer count gives a change. Order matters, and each deck
			// type keeps its own last deck.
			Assert.Equal(new[] { 1, 2 }, ads.ChangeSaveDeck(DECK_TYPE.MAIN, new[] { 1, 2, 3 }, 2));
			Assert.Null(ads.ChangeSaveDeck(DECK_TYPE.MAIN, new[] { 1, 2, 0 }, 2));
			Assert.Equal(new[] { 1, 2, 0 }, ads.ChangeSaveDeck(DECK_TYPE.MAIN, new[] { 1, 2, 0 }, 3));
			Assert.Equal(new[] { 2, 1 }, ads.ChangeSaveDeck(DECK_TYPE.MAIN, new[] { 2, 1 }, 2));
			Assert.Equal(new[] { 2, 1 }, ads.ChangeSaveDeck(DECK_TYPE.AUTO_MEMBER, new[] { 2, 1 }, 2));
		}
	}
}
