using System.Collections.Generic;
using System.Text.Json.Nodes;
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
		// A click on the world map's entry point of idArea: a region, or -1 the arena/duel portal.
		internal static void ClickWorldMap(GameWorld world, int idArea)
		{
			Get<Dictionary<int, ExplorationEnterItem>>(WorldMapHandler.inst, "m_EnterAreaItems")[idArea].OnClickArea();
			world.RunUntil(() => !PanelManager.inst.isShowingPanel);
		}

		// Region 1 clicked on the world map: its area list.
		static AreaListItem OpenAreaList(GameWorld world)
		{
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

		// The elixir the player holds is used from the panel's elixir slot and its item list, then cancelled.
		[Fact]
		public void ASearchBuffIsUsedAndCancelled()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				ExplorationMainPanel panel = Panel<ExplorationMainPanel>();
				// The buff item list popup whole: its scroll list is deeper than blank art goes.
				Whole<SearchBuffItemListPopup>(Get<SearchBuffMainItem>(panel, "m_SearchBuffMainItemPrefab"), "m_SearchBuffItemListPopupPrefab");
				PanelManager.inst.PushPanel(PanelType.ExplorationMain, false, 1, true, false, false);
				world.RunUntil(() => !PanelManager.inst.isShowingPanel);
				SearchBuffTypeItem elixir = System.Array.Find(panel.GetComponentsInChildren<SearchBuffTypeItem>(true),
					item => Get<SEARCH_BUFF_TYPE>(item, "m_SearchBuffType") == SEARCH_BUFF_TYPE.SB_ELIXIR_TYPE);

				elixir.OnClickEmptyButton();
				world.RunUntil(() => world.Find<SearchBuffItemListItem>() != null);
				SearchBuffItemListPopup popup = world.Find<SearchBuffItemListPopup>();
				SearchBuffItemListItem listItem = world.Find<SearchBuffItemListItem>();
				Assert.Equal(5001, listItem.idItemBase);
				listItem.OnClickThis();
				Assert.Equal("Search cost -10%", Text(Get<SearchBuffInfoItem>(popup, "m_InfoItem"), "m_InfoText"));

				// The server's answer: the elixir is used up and its buff runs.
				world.Server.Account["items"]["5001"] = 0;
				world.Server.Account["searchBuff"]["1"] = JsonNode.Parse("{\"idItem\":5001,\"itemLevel\":1,\"type\":1,\"count\":10,\"value\":0.1}");
				popup.OnClickConfirm();
				world.RunUntil(() => AccountDataStore.instance.searchBuff.ContainsKey(1));
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "useItem" && (int)p["param"]["idItem"] == 5001);
				Assert.False(popup.isShow);
				Assert.True(Get<GameObject>(elixir, "m_ActiveObject").activeSelf);
				Assert.Equal("10", Text(elixir, "m_CountText"));

				world.Server.Account["searchBuff"]["1"] = null;
				elixir.OnClickCancelButton();
				world.Find<SystemTwoButtonPopup>().OnClickButton(0);
				world.RunUntil(() => !AccountDataStore.instance.searchBuff.ContainsKey(1));
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "searchBuffCancel" && (int)p["param"]["type"] == 1);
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
