using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J11 NPC crafting: an NPC met in exploration, its mix, extract and inscription, a hero assigned to
	// craft (listed by the lobby's assign button); the wandering merchant; the gather info panel.
	[Collection("Player")]
	public class NPCCraftTests
	{
		[Fact]
		public void AssignAHeroToMix()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				NPCPanel panel = Panel<NPCPanel>();
				// The NPC card an exploration dealt (area 1, card 1: the alchemist, NPC 1), pushed as ExplorationMainPanel.ShowNPCPanel does.
				GiantEPData npcCard = new GiantEPData { idSearch = 1, epNum = 1, category = (int)EP_CATEGORY.NPC, value = 1 };
				// The card goes as the panel's data; the NPC comes from its value.
				PanelManager.inst.PushPanel(PanelType.NPC, false, npcCard);
				// Pushing animates, so the checks wait until the panel is shown.
				world.RunUntil(() => !PanelManager.inst.isShowingPanel);
				// Its craft button marks the mix; its work slots: one, the others locked.
				Assert.Equal(new[] { false, true, false, false, false }, Get<GameObject[]>(Get<NPCCraftButton>(panel, "m_Craft0Button"), "m_CraftTypeObjects").Select(mark => mark.activeSelf));
				// Only the first work slot is open; the other two show their lock.
				Assert.Equal(new[] { false, true, true }, Get<NPCAssignHeroInfoLinker[]>(Get<NPCSlotItem>(panel, "m_NPCSlotItem"), "m_NPCAssignHeroInfoLinker").Select(slot => Get<GameObject>(slot, "m_LockObj").activeSelf));

				panel.OnClickCraftButton(0);
				world.RunUntil(() => world.Find<NPCCraftMixListItem>() != null);
				world.Find<NPCCraftMixListItem>().OnClickThis();
				world.RunUntil(() => HeroTests.ListItem(2) != null);
				HeroTests.ListItem(2).OnClickBtn_Touch();
				NPCCraftInfoLinker info = Get<NPCCraftInfoLinker>(panel, "m_NPCCraftInfoLinker");
				Assert.Equal(100, info.craftCost);

				// The server's answer: hero 2 works in the NPC's slot on the mix.
				world.Server.Account["npc"]["1"]["slot"]["0"]["idHero"] = 2;
				// The server's answer is set before the click, since the fake server replies with
				// its account as it stands.
				world.Server.Account["heroes"]["2"]["assign"] = JsonNode.Parse("{\"category\":2,\"idAssign\":4102,\"epType\":26,\"time\":1,\"idNPC\":1,\"count\":1}");
				info.OnClickAssignButton();

				world.RunUntil(() => AccountDataStore.instance.heroes[2].assign.isDispatch);
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "craftAssign" && (int)p["param"]["idHero"] == 2
					&& (int)p["param"]["idCraft"] == 4102 && (int)p["param"]["craftType"] == (int)CRAFT_TYPE.ALCHEMY_MIX && (int)p["param"]["count"] == 1);
				// The panel is back at the NPC's home, its only slot taken.
				world.RunFrames(1);
				panel.OnClickCraftButton(0);
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.COMMON_FULL_SLOT), SlideMessage());

				// Back in the lobby, its assign button lists the working hero, at the NPC named by its title.
				PanelManager.inst.PopPanel();
				// Both conditions are needed: the lobby can be current while the transition is
				// still running.
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.LobbyMain) && !PanelManager.inst.isShowingPanel);
				PlayerHost.Tap(Get<STButton>(world.Find<AssignButtonLinker>(), "m_AssignInfoButton"));
				world.RunUntil(() => world.Find<GatherListItem>() != null);
				Assert.Equal("Wandering Alchemist", Text(world.Find<GatherListItem>(), "m_GatherNameText"));
			}
		}

		// The scribe (NPC 2, two slots): its inscription picked and left by the back key, hero 2 is assigned to extract a
		// sword, then hero 1's first inscription is assigned from its inscription slots; the extract, done, is taken from its slot.
		[Fact]
		public void AssignAnExtractAndAnInscription()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				NPCPanel panel = Panel<NPCPanel>();
				GiantEPData npcCard = new GiantEPData { idSearch = 1, epNum = 1, category = (int)EP_CATEGORY.NPC, value = 2 };
				PanelManager.inst.PushPanel(PanelType.NPC, false, npcCard);
				world.RunUntil(() => !PanelManager.inst.isShowingPanel);
				NPCCraftInfoLinker info = Get<NPCCraftInfoLinker>(panel, "m_NPCCraftInfoLinker");
				panel.OnClickCraftButton(0);
				// The back key is pressed only once the list is up and input is no longer blocked,
				// so it lands on the list.
				world.RunUntil(() => HeroTests.ListItem(1) != null && !InputBlocker.inst.isBlock);
				PlayerHost.PressKey(KeyCode.Escape);
				world.RunUntil(() => Get<GameObject>(panel, "m_ButtonObject").activeSelf && !InputBlocker.inst.isBlock);

				panel.OnClickCraftButton(1);
				world.RunUntil(() => world.Find<NPCCraftExtractListItem>() != null);
				// The scribe's extract list offers the sword, item 1001.
				Assert.Equal(1001, world.Find<NPCCraftExtractListItem>().extractId);
				world.Find<NPCCraftExtractListItem>().OnClickThis();
				world.RunUntil(() => HeroTests.ListItem(2) != null && !InputBlocker.inst.isBlock);
				HeroTests.ListItem(2).OnClickBtn_Touch();
				Assert.Equal(100, info.craftCost);
				world.Server.Account["npc"]["2"]["slot"]["0"]["idHero"] = 2;
				world.Server.Account["heroes"]["2"]["assign"] = JsonNode.Parse("{\"category\":3,\"idAssign\":1001,\"epType\":26,\"time\":1,\"idNPC\":2,\"count\":1}");
				info.OnClickAssignButton();
				world.RunUntil(() => AccountDataStore.instance.heroes[2].assign.isDispatch);
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "craftAssign" && (int)p["param"]["idHero"] == 2
					&& (int)p["param"]["idCraft"] == 1001 && (int)p["param"]["craftType"] == (int)CRAFT_TYPE.ALCHEMY_EXTRACT);

				world.RunFrames(1);
				panel.OnClickCraftButton(0);
				world.RunUntil(() => HeroTests.ListItem(1) != null);
				HeroTests.ListItem(1).OnClickBtn_Touch();
				world.RunUntil(() => world.Find<NPCCraftInscriptionItem>() != null);
				world.Find<NPCCraftInscriptionItem>().OnClickThisButton();
				// The inscription costs 500, against 100 for the extract.
				Assert.Equal(500, info.craftCost);
				world.Server.Account["npc"]["2"]["slot"]["1"]["idHero"] = 1;
				world.Server.Account["heroes"]["1"]["assign"] = JsonNode.Parse("{\"category\":1,\"idAssign\":1,\"epType\":26,\"time\":1,\"idNPC\":2,\"slotNum\":0,\"level\":1}");
				info.OnClickAssignButton();
				world.RunUntil(() => AccountDataStore.instance.heroes[1].assign.isDispatch);
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "inscriptionAssign" && (int)p["param"]["idHero"] == 1
					&& (int)p["param"]["slotIndex"] == 0 && (int)p["param"]["craftType"] == (int)CRAFT_TYPE.INSCRIPTION);
				// Inscription level 1 takes 600 seconds.
				Assert.Equal(600, AccountDataStore.instance.heroes[1].assign.gatherCostTime);

				// Hero 2's extract is done: its slot, touched, takes it (the server's answer: the hero and the slot free).
				world.RunFrames(1);
				// Slot 0 holds hero 2's extract; its start time of 1 is long past, so it shows as
				// complete.
				NPCAssignHeroInfoLinker extract = Get<NPCAssignHeroInfoLinker[]>(Get<NPCSlotItem>(panel, "m_NPCSlotItem"), "m_NPCAssignHeroInfoLinker")[0];
				Assert.True(Get<GameObject>(extract, "m_CompleteObj").activeSelf);
				world.Server.Account["npc"]["2"]["slot"]["0"]["idHero"] = 0;
				// A time of 0 is an assignment with no dispatch, as a default one has.
				world.Server.Account["heroes"]["2"]["assign"] = JsonNode.Parse("{\"time\":0}");
				extract.OnClickAssignSlot();
				world.RunUntil(() => !AccountDataStore.instance.heroes[2].assign.isDispatch);
				// Completion sends the heroes as an array of ids.
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "completeAssign" && p["param"]["idHeroes"].ToJsonString() == "[2]");
				Assert.False(Get<GameObject>(extract, "m_AssignObj").activeSelf);
				Assert.True(Get<GameObject>(extract, "m_EmptyObj").activeSelf);
			}
		}

		// The alchemist's shop on area 1's NPC card: one emblem (3,000 gold) is within the player's 5,000
		// gold, both are not, and the game says so without a request.
		[Fact]
		public void AMerchantBuyNeedsEnoughGold()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				NPCPanel panel = Panel<NPCPanel>();
				// Merchant slot 0 offers two emblems (item 4101) on area 1's only card.
				world.Server.Account["areas"]["1"] = JsonNode.Parse("{\"count\":1,\"eps\":{\"0\":{\"category\":26,\"value\":1,\"merchant\":{\"0\":{\"idItem\":4101,\"num\":2}}}}}");
				bool searched = false;
				// The area is searched so the client holds the card before the panel is pushed
				// with it.
				GiantHandler.Inst.doSearchArea(1).SetSuccessAction(() => searched = true);
				world.RunUntil(() => searched);
				PanelManager.inst.PushPanel(PanelType.NPC, false, AccountDataStore.instance.areas[1].eps[0]);
				world.RunUntil(() => !PanelManager.inst.isShowingPanel);

				panel.OnClickShop();
				world.RunUntil(() => world.Find<MerchantSlotItem>() != null);
				world.Find<MerchantSlotItem>().OnClickBtn_Touch();
				MerchantBuyItemPopup buy = world.Find<MerchantBuyItemPopup>();
				// Both emblems cost 2 × 3000 = 6000, over the 5000 gold held, so the lack is
				// caught before any request.
				buy.OnClickAllBuyButton();
				Assert.True(SystemPopupManager.Inst.GetPopup("notenoughgold").isShow);
				Assert.DoesNotContain(world.Server.Received, p => (string)p["cmd"] == "buyEpMerchant");

				world.Server.Account["areas"]["1"]["eps"]["0"]["merchant"]["0"]["num"] = 1;
				// 5000 gold less one emblem's 3000.
				world.Server.Account["user"]["gold"] = 2000;
				buy.OnClickBuyButton();
				world.RunUntil(() => AccountDataStore.instance.user.gold == 2000);
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "buyEpMerchant" && (int)p["param"]["idMerchantItem"] == 0 && (int)p["param"]["count"] == 1);
			}
		}

		// The gather info panel (the lobby's assign button pushes it) lists the heroes out gathering, each
		// at its spot: the herb named by its reward, the vein and the tree by their own names.
		[Fact]
		public void TheGatherInfoPanelListsTheGatherSpots()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				GatherInfoPanel panel = Panel<GatherInfoPanel>();
				// The heroes a gather card each dispatched, as the server's update carries them.
				long now = GiantHandler.Inst.serverTime;
				// Times now - 2, now - 1 and now put each hero just out on its gather spot.
				GiantHandler.Inst.evtUpdate(Account.J("{'gather':{'1':1,'2':1,'3':1},'heroes':{"
					+ "'1':{'assign':{'epType':23,'idAssign':1,'time':" + (now - 2) + "}},"
					+ "'2':{'assign':{'epType':24,'idAssign':1,'time':" + (now - 1) + "}},"
					+ "'3':{'assign':{'epType':25,'idAssign':1,'time':" + now + "}}}}"));

				PanelManager.inst.PushPanel(PanelType.Gather, false);
				world.RunUntil(() => !PanelManager.inst.isShowingPanel);

				Assert.Equal("Butler", Text(Get<NPCCharacterInfoLinker>(panel, "m_NPCCharacterInfo"), "m_NameText"));
				GatherListItem[] spots = panel.GetComponentsInChildren<GatherListItem>();
				Assert.Equal(new[] { "Emblem Shard", "Iron Vein", "Old Oak" }, System.Array.ConvertAll(spots, spot => Text(spot, "m_GatherNameText")));
				// Each spot lists the hero that gathers there.
				Assert.Equal(new[] { 1, 2, 3 }, System.Array.ConvertAll(spots, spot => spot.idHero));
			}
		}

		// A gather card (the herb patch 1) opens the formation panel on a hero list: the hero picked goes
		// out on it, and the card is done with that hero; the lobby's assign button lists the hero gathering.
		[Fact]
		public void AGatherCardDispatchesTheHeroPicked()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				GameFormEditPanel panel = FormationTests.ShowCard(world, 1, EP_CATEGORY.GATHER_HERB);
				HeroTests.ListItem(2).OnClickBtn_Touch();
				panel.OnClickStartButton();
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.LobbyMain) && !PanelManager.inst.isShowingPanel);

				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "gatherAssign" && (int)p["param"]["idHero"] == 2
					&& (int)p["param"]["idSearch"] == 1 && (int)p["param"]["epNum"] == 0);
				Assert.True(AccountDataStore.instance.heroes[2].isGatherDispatch);
				// A herb gather takes 600 seconds.
				Assert.Equal(600, AccountDataStore.instance.heroes[2].assign.gatherCostTime);
				GiantEPData card = AccountDataStore.instance.GetAreaEP(1, 0);
				Assert.True(card.clear);
				Assert.Equal(2, card.idHero);

				PlayerHost.Tap(Get<STButton>(world.Find<AssignButtonLinker>(), "m_AssignInfoButton"));
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.Gather) && !PanelManager.inst.isShowingPanel);
				Assert.Equal(new[] { 2 }, System.Array.ConvertAll(Panel<GatherInfoPanel>().GetComponentsInChildren<GatherListItem>(), spot => spot.idHero));
			}
		}

		// An NPC mix assignment (GiantHeroAssignData): its time and experience grow with the count, it ends
		// the mix's time after it began, and it brings the mixed item.
		[Fact]
		public void MixAssignmentTimeExperienceAndReward()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				long now = GiantHandler.Inst.serverTime;
				GiantHeroAssignData assign = new GiantHeroAssignData { epType = (int)EP_CATEGORY.NPC, category = (int)CRAFT_TYPE.ALCHEMY_MIX, idAssign = 4102, idNPC = 1, count = 3, time = now };
				Assert.True(assign.isDispatch);
				// Grows with the count: 180 seconds for three items (60 each), 15 experience (5
				// each).
				Assert.Equal(180, assign.gatherCostTime);
				Assert.Equal(15, assign.gatherGainXP);
				// The start time is in milliseconds: 180 s × 1000 = 180000 after it.
				Assert.Equal(now + 180000, assign.completeTime);
				Assert.False(assign.isComplete);
				// Exactly at the end time it counts as complete.
				assign.time = now - 180000;
				Assert.True(assign.isComplete);

				// One reward: the mixed item, as many as the count.
				GiantRewardData reward = Assert.Single(assign.rewards);
				Assert.Equal(4102, reward.id);
				Assert.Equal(3, reward.value);
				Assert.False(new GiantHeroAssignData().isDispatch);
			}
		}
	}
}
