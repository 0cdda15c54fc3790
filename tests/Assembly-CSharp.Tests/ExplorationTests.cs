using System.Collections.Generic;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J03 exploration: searching an area from its exploration panel, and the area and star rules of
	// AccountDataStore that the world map and the panel rest on.
	[Collection("Player")]
	public class ExplorationTests
	{
		// What the exploration panel's prefab holds and blank art leaves out: the card layout for one
		// card, the card prefab of its kind (a UI object), and the extra-boss gauge's image (deeper than blank art goes).
		internal static void ExplorationArt<T>(ExplorationMainPanel panel, string cardPrefab) where T : ExplorationCardItem
		{
			ExplorationCardsItem cards = Get<ExplorationCardsItem>(panel, "m_ExplorationCardsItem");
			T card = PlayerHost.CreatePrefab<T>();
			card.gameObject.AddComponent<RectTransform>();
			Set(cards, cardPrefab, card.gameObject);
			RectTransform row = PlayerHost.CreateSceneObject<RectTransform>("Row0");
			row.SetParent(cards.transform, false);
			Get<List<RectTransform>>(cards, "m_LayoutGroupList").Add(row);
			Get<List<IntVector2>>(cards, "m_GridCountList").Add(new IntVector2(1, 1));
			STGauge gauge = Get<STGauge>(Get<ExtraBossGaugeItem>(Get<ExtraBossSearchInfoItem>(panel, "m_ExtraBossSearchInfoItem"), "m_ExtraBossGauge"), "m_Gauge");
			Set(gauge, "m_GaugeImage", PlayerHost.CreatePrefab<Image>("Gauge"));
		}

		[Fact]
		public void SearchingAnAreaDealsTheServersCards()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				StageBattle.Card(world, 101);
				ExplorationMainPanel panel = Panel<ExplorationMainPanel>();
				ExplorationArt<ExplorationStageCardItem>(panel, "m_ExplorationStageCardPrefab");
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

		// The elixir the player holds is used from the panel's elixir slot and its item list, then cancelled.
		[Fact]
		public void ASearchBuffIsUsedAndCancelled()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				ExplorationMainPanel panel = Panel<ExplorationMainPanel>();
				ExplorationArt<ExplorationStageCardItem>(panel, "m_ExplorationStageCardPrefab");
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
