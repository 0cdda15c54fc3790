using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J03 exploration: searching an area from its exploration panel, and the area, star and fever
	// rules of AccountDataStore that the world map and the panel rest on.
	[Collection("Player")]
	public class ExplorationTests
	{
		// What the exploration panel's prefab holds and blank art leaves out: the card layout for one
		// card, the stage card prefab, and the extra-boss gauge's image (deeper than blank art goes).
		static void ExplorationArt(ExplorationMainPanel panel)
		{
			ExplorationCardsItem cards = Get<ExplorationCardsItem>(panel, "m_ExplorationCardsItem");
			Prefab<ExplorationStageCardItem>(cards, "m_ExplorationStageCardPrefab");
			Get<List<RectTransform>>(cards, "m_LayoutGroupList").Add(PlayerHost.CreatePrefab<RectTransform>("Row0"));
			Get<List<IntVector2>>(cards, "m_GridCountList").Add(new IntVector2(1, 1));
			STGauge gauge = Get<STGauge>(Get<ExtraBossGaugeItem>(Get<ExtraBossSearchInfoItem>(panel, "m_ExtraBossSearchInfoItem"), "m_ExtraBossGauge"), "m_Gauge");
			Set(gauge, "m_GaugeImage", PlayerHost.CreatePrefab<Image>("Gauge"));
		}

		[Fact]
		public void SearchingAnAreaDealsTheServersCards()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				world.Server.Account["areas"]["1"] = JsonNode.Parse("{\"count\":1,\"eps\":{\"0\":{\"category\":1,\"value\":101}}}");
				ExplorationMainPanel panel = Panel<ExplorationMainPanel>();
				ExplorationArt(panel);
				// As LobbyMainPanel.MoveExplorationMain opens an area (the world map's click handler is not in the code).
				PanelManager.inst.PushPanel(PanelType.ExplorationMain, false, 1, true, false, false);
				world.RunUntil(() => !PanelManager.inst.isShowingPanel);

				Get<ExplorationButtonItem>(panel, "m_ExplorationButtonItem").OnClickButton();
				world.RunUntil(() => panel.explorationCardItems.Count == 1);

				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "searchArea" && (int)p["param"]["idSearch"] == 1);
				Assert.Equal(1, AccountDataStore.instance.areas[1].count);
				Assert.IsType<ExplorationStageCardItem>(panel.explorationCardItems[0]);
				Assert.Equal(101, panel.explorationCardItems[0].epData.value);
			}
		}
	}
}
