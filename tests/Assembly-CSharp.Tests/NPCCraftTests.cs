using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J11 NPC crafting: an NPC met in exploration, its mix list, a hero assigned to craft.
	[Collection("Player")]
	public class NPCCraftTests
	{
		// What the NPC panel's prefab holds and blank art leaves out: the hero list prefab; the mix and
		// extract items (list prefabs and the animated copies) whole, their cost linkers being deeper than blank art goes.
		static NPCPanel NPCPanelArt()
		{
			NPCPanel panel = Panel<NPCPanel>();
			Prefab<HeroList>(panel, "m_HeroListPrefab");
			NPCCraftListLinker list = Get<NPCCraftListLinker>(panel, "m_NPCCraftListLinker");
			Whole<NPCCraftMixListItem>(list, "m_NPCCraftMixItemPrefab");
			Whole<NPCCraftExtractListItem>(list, "m_NPCCraftExtractItemPrefab");
			NPCCraftInfoAnimationLinker animation = Get<NPCCraftInfoAnimationLinker>(panel, "m_NPCCraftInfoAnimationLinker");
			Replace<NPCCraftMixListItem>(animation, "m_MixItem");
			Replace<NPCCraftExtractListItem>(animation, "m_ExtractItem");
			return panel;
		}

		static void Replace<T>(Component owner, string field) where T : Component
		{
			UnityEngine.Object.DestroyImmediate(Get<T>(owner, field).gameObject);
			Child<T>(owner, field);
		}

		[Fact]
		public void AssignAHeroToMix()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				NPCPanel panel = NPCPanelArt();
				// The NPC card an exploration dealt (area 1, card 1: the alchemist, NPC 1), pushed as ExplorationMainPanel.ShowNPCPanel does.
				GiantEPData npcCard = new GiantEPData { idSearch = 1, epNum = 1, category = (int)EP_CATEGORY.NPC, value = 1 };
				PanelManager.inst.PushPanel(PanelType.NPC, false, npcCard);
				world.RunUntil(() => !PanelManager.inst.isShowingPanel);

				panel.OnClickCraftButton(0);
				world.RunUntil(() => world.Find<NPCCraftMixListItem>() != null);
				world.Find<NPCCraftMixListItem>().OnClickThis();
				world.RunUntil(() => HeroTests.ListItem(2) != null);
				HeroTests.ListItem(2).OnClickBtn_Touch();
				NPCCraftInfoLinker info = Get<NPCCraftInfoLinker>(panel, "m_NPCCraftInfoLinker");
				Assert.Equal(100, info.craftCost);

				// The server's answer: hero 2 works in the NPC's slot on the mix.
				world.Server.Account["npc"]["1"]["slot"]["0"]["idHero"] = 2;
				world.Server.Account["heroes"]["2"]["assign"] = JsonNode.Parse("{\"category\":2,\"idAssign\":4102,\"epType\":26,\"time\":1,\"idNPC\":1,\"count\":1}");
				info.OnClickAssignButton();

				world.RunUntil(() => AccountDataStore.instance.heroes[2].assign.isDispatch);
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "craftAssign" && (int)p["param"]["idHero"] == 2
					&& (int)p["param"]["idCraft"] == 4102 && (int)p["param"]["craftType"] == (int)CRAFT_TYPE.ALCHEMY_MIX && (int)p["param"]["count"] == 1);
				// The panel is back at the NPC's home, its only slot taken.
				world.RunFrames(1);
				panel.OnClickCraftButton(0);
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.COMMON_FULL_SLOT), SlideMessage());
			}
		}

		// A gather card (the herb patch 1) opens the formation panel on a hero list: the hero picked goes
		// out on it, and the card is done with that hero.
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
				Assert.Equal(600, AccountDataStore.instance.heroes[2].assign.gatherCostTime);
				GiantEPData card = AccountDataStore.instance.GetAreaEP(1, 0);
				Assert.True(card.clear);
				Assert.Equal(2, card.idHero);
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
				Assert.Equal(180, assign.gatherCostTime);
				Assert.Equal(15, assign.gatherGainXP);
				Assert.Equal(now + 180000, assign.completeTime);
				Assert.False(assign.isComplete);
				assign.time = now - 180000;
				Assert.True(assign.isComplete);

				GiantRewardData reward = Assert.Single(assign.rewards);
				Assert.Equal(4102, reward.id);
				Assert.Equal(3, reward.value);
				Assert.False(new GiantHeroAssignData().isDispatch);
			}
		}
	}
}
