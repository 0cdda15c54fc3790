using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J03 exploration: from the world map's region to its area list, an area's search and its monster
	// info, and the area and star rules of AccountDataStore that the world map and the panel rest on.
	[Collection("Player")]
	public class ExplorationTests
	{
		// What the exploration panel's prefab holds and blank art leaves out: the card layout for one
		// card, the stage card prefab (a UI object), and the extra-boss gauge's image (deeper than blank art goes).
		static void ExplorationArt(ExplorationMainPanel panel)
		{
			ExplorationCardsItem cards = Get<ExplorationCardsItem>(panel, "m_ExplorationCardsItem");
			ExplorationStageCardItem card = PlayerHost.CreatePrefab<ExplorationStageCardItem>();
			card.gameObject.AddComponent<RectTransform>();
			Set(cards, "m_ExplorationStageCardPrefab", card.gameObject);
			RectTransform row = PlayerHost.CreateSceneObject<RectTransform>("Row0");
			row.SetParent(cards.transform, false);
			Get<List<RectTransform>>(cards, "m_LayoutGroupList").Add(row);
			Get<List<IntVector2>>(cards, "m_GridCountList").Add(new IntVector2(1, 1));
			STGauge gauge = Get<STGauge>(Get<ExtraBossGaugeItem>(Get<ExtraBossSearchInfoItem>(panel, "m_ExtraBossSearchInfoItem"), "m_ExtraBossGauge"), "m_Gauge");
			Set(gauge, "m_GaugeImage", PlayerHost.CreatePrefab<Image>("Gauge"));
		}

		// A click on the world map's entry point of idArea: a region, or -1 the arena/duel portal.
		internal static void ClickWorldMap(GameWorld world, int idArea)
		{
			Get<Dictionary<int, ExplorationEnterItem>>(WorldMapHandler.inst, "m_EnterAreaItems")[idArea].OnClickArea();
			world.RunUntil(() => !PanelManager.inst.isShowingPanel);
		}

		// Region 1 clicked on the world map: its area list, whose item prefab is its own button, grayed as a group.
		static AreaListItem OpenAreaList(GameWorld world)
		{
			AreaListItem prefab = PlayerHost.CreatePrefab<AreaListItem>();
			prefab.gameObject.AddComponent<STButton>();
			prefab.gameObject.AddComponent<STGrayScaleGroup>();
			Set(Panel<AreaListPanel>(), "m_ItemAreaListPrefab", prefab);
			ClickWorldMap(world, 1);
			Assert.True(PanelManager.IsShowCurrentPanel(PanelType.AreaList));
			return Object.FindObjectOfType<AreaListItem>();
		}

		// An open area clicked in the list is searched once and shown; the panel's button searches again.
		[Fact]
		public void SearchingAnAreaDealsTheServersCards()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				ExplorationMainPanel panel = Panel<ExplorationMainPanel>();
				ExplorationArt(panel);
				OpenAreaList(world).OnClickArea();
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.ExplorationMain) && !PanelManager.inst.isShowingPanel);
				Assert.Equal(1, world.Server.Received.Count(p => (string)p["cmd"] == "searchArea" && (int)p["param"]["idSearch"] == 1));

				StageBattle.Card(world, 101);
				Get<ExplorationButtonItem>(panel, "m_ExplorationButtonItem").OnClickButton();
				world.RunUntil(() => panel.explorationCardItems.Count == 1);

				Assert.Equal(2, world.Server.Received.Count(p => (string)p["cmd"] == "searchArea"));
				Assert.Equal(1, AccountDataStore.instance.areas[1].count);
				Assert.IsType<ExplorationStageCardItem>(panel.explorationCardItems[0]);
				Assert.Equal(101, panel.explorationCardItems[0].epData.value);
			}
		}

		// The info panel's prefabs: the monster list, the star table and its row.
		[Fact]
		public void TheAreaListsInfoButtonShowsTheAreasMonsters()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				ExplorationAreaMonsterInfoPanel info = Panel<ExplorationAreaMonsterInfoPanel>();
				Prefab<AreaMonsterList>(Get<STPrefabGenerator>(info, "m_AreaMonsterListPrefabGenerator"), "m_Prefab");
				AreaStageStarTable table = PlayerHost.CreatePrefab<AreaStageStarTable>();
				Prefab<AreaStageStarTableItem>(table, "m_AreaStageStarTableItemPrefab");
				Set(Get<STPrefabGenerator>(info, "m_AreaStageStarTablePrefabGenerator"), "m_Prefab", table.gameObject);

				OpenAreaList(world).OnClickInfo();
				world.RunUntil(() => !PanelManager.inst.isShowingPanel);

				Assert.True(PanelManager.IsShowCurrentPanel(PanelType.ExplorationMonsterInfo));
				Assert.Equal(Datatable.Inst.GetAreaName(1), Text(info, "m_AreaNameText"));
				Assert.Equal(3, info.GetComponentsInChildren<AreaMonsterCardItem>().Length);
			}
		}
	}

	// AccountDataStore's area rules over the shipped data set: region 1 holds areas 1-3 (each unlocked
	// by clearing the one before), area 1 has the stages 101 and 102 (grade 1) and the boss stage 103.
	[Collection("Player")]
	public class AreaRulesTests
	{
		readonly AccountDataStore ads = Account.New();

		[Fact]
		public void AnAreaUnlocksOnceTheAreaBeforeItIsClearedAndUntilItIsOpen()
		{
			Assert.False(ads.IsPossibleUnlockArea(2));
			ads.clientData.areaClearFlags[1] = new GiantNetElement();
			Assert.True(ads.IsPossibleUnlockArea(2));
			Assert.False(ads.IsPossibleUnlockArea(3));
			ads.areas.UpdateValues(Account.J("{'2':{'count':0}}"), false);
			Assert.False(ads.IsPossibleUnlockArea(2));
			Assert.False(ads.IsPossibleUnlockArea(99));
		}

		[Fact]
		public void StageStarsAddUpByGradeWithTheBossUnderGradeZero()
		{
			ads.stageLogs.UpdateValues(Account.J("{'1':{'stage':{'101':{'stageStar':3},'103':{'stageStar':2}}}}"), false);

			Assert.Equal(3, ads.GetStageStar(1, 101));
			Assert.Equal(-1, ads.GetStageStar(1, 102));
			Assert.Equal(new Dictionary<int, int> { { -1, 5 }, { 1, 3 }, { 0, 2 } }, ads.GetStageStarByGrade(1));
			Assert.Equal(new Dictionary<int, int> { { -1, 9 }, { 1, 6 }, { 0, 3 } }, ads.GetMaxStageStarByGrade(1));
			Assert.Equal(5, ads.GetGainStageStar(1));
			Assert.Equal(9, ads.GetMaxStageStar(1));
			Assert.Equal(0, ads.GetGainStageStar(2));
		}

		[Fact]
		public void AnAreaIsNewlyClearedWhenItsBossStageHasAStarAndNoClearFlag()
		{
			ads.stageLogs.UpdateValues(Account.J("{'1':{'stage':{'101':{'stageStar':3},'103':{'stageStar':0}}}}"), false);
			Assert.False(ads.IsClearArea(1));
			ads.stageLogs.UpdateValues(Account.J("{'1':{'stage':{'103':{'stageStar':1}}}}"), false);
			Assert.True(ads.IsClearArea(1));
			ads.clientData.areaClearFlags[1] = new GiantNetElement();
			Assert.False(ads.IsClearArea(1));
		}
	}
}
