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
	// info, its auto exploration, and the area and star rules of AccountDataStore that the world map and
	// the panel rest on.
	[Collection("Player")]
	public class ExplorationTests
	{
		// A click on the world map's entry point of idArea: a region, or -1 the arena/duel portal.
		internal static void ClickWorldMap(GameWorld world, int idArea)
		{
			PlayerHost.Tap(Get<STButton>(Get<Dictionary<int, ExplorationEnterItem>>(WorldMapHandler.inst, "m_EnterAreaItems")[idArea], "m_EnterButton"));
			world.RunFrames(1);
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
		// The area's cleared extra boss is reset as the panel first shows it (until the next reset time), not again.
		[Fact]
		public void SearchingAnAreaDealsTheServersCards()
		{
			using (GameWorld world = GameWorld.StartToLobby(account => account["areas"]["1"]["exboss"] = JsonNode.Parse("{\"point\":0,\"clear\":1}")))
			{
				ExplorationMainPanel panel = Panel<ExplorationMainPanel>();
				PlayerHost.Tap(OpenAreaList(world));
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.ExplorationMain) && !PanelManager.inst.isShowingPanel);
				Assert.Equal(1, world.Server.Received.Count(p => (string)p["cmd"] == "searchArea" && (int)p["param"]["idSearch"] == 1));
				world.RunUntil(() => AccountDataStore.instance.areas[1].exboss.clear == 0 && AccountDataStore.instance.remainExtraBossResetTime > 0, 300);

				StageBattle.Card(world, 101);
				Get<ExplorationButtonItem>(panel, "m_ExplorationButtonItem").OnClickButton();
				world.RunUntil(() => panel.explorationCardItems.Count == 1);

				Assert.Equal(2, world.Server.Received.Count(p => (string)p["cmd"] == "searchArea"));
				Assert.Equal(1, AccountDataStore.instance.areas[1].count);
				Assert.IsType<ExplorationStageCardItem>(panel.explorationCardItems[0]);
				Assert.Equal(101, panel.explorationCardItems[0].epData.value);

				// Shown again from the area list: the boss was reset until the next day, nothing more is sent.
				int resets = world.Server.Received.Count(p => (string)p["cmd"] == "extraBossCountReset");
				PanelManager.inst.PopPanel();
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.AreaList) && !PanelManager.inst.isShowingPanel);
				PlayerHost.Tap(world.Find<AreaListItem>());
				world.RunUntil(() => world.Find<SystemCheckPopup>() != null);
				world.Find<SystemCheckPopup>().OnClickOKButton();	// the area's search goes on
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.ExplorationMain) && !PanelManager.inst.isShowingPanel);
				world.RunFrames(10);
				Assert.Equal(resets, world.Server.Received.Count(p => (string)p["cmd"] == "extraBossCountReset"));
			}
		}

		// The elixir the player holds is used from the panel's elixir slot and its item list, then cancelled.
		[Fact]
		public void ASearchBuffIsUsedAndCancelled()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				ExplorationMainPanel panel = Panel<ExplorationMainPanel>();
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

		// Area 1 dealt those cards (a search count of 10 opens its auto exploration), opened from the world map.
		static ExplorationMainPanel OpenArea(GameWorld world, string eps)
		{
			world.Server.Account["areas"]["1"] = JsonNode.Parse(("{'count':10,'eps':" + eps + "}").Replace('\'', '"'));
			ExplorationMainPanel panel = Panel<ExplorationMainPanel>();
			PlayerHost.Tap(OpenAreaList(world));
			world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.ExplorationMain) && !PanelManager.inst.isShowingPanel && !panel.isPlayingShowExplorationCardAnimation);
			return panel;
		}

		// The panel's auto exploration button, then the start popup's count.
		static AutoExplorationStartPopup AutoExplorationStart(GameWorld world, ExplorationMainPanel panel, int count)
		{
			panel.OnClickAutoExplorationButton();
			AutoExplorationStartPopup start = world.Find<AutoExplorationStartPopup>();
			start.OnValueChangedSearchCountSlider(count);
			return start;
		}

		// The start popup's count, then its start.
		static void StartAutoExploration(GameWorld world, ExplorationMainPanel panel, int count)
		{
			AutoExplorationStart(world, panel, count).OnClickStartBtn();
		}

		// The start popup's count (one search), then its settings popup.
		static AutoExplorationSettingPopup AutoExplorationSettings(GameWorld world, ExplorationMainPanel panel)
		{
			AutoExplorationStart(world, panel, 1).OnClickSettingBtn();
			return world.Find<AutoExplorationSettingPopup>();
		}

		static AutoExplorationResultPopup AutoExplorationResult(GameWorld world, int maxFrames = 3000)
		{
			world.RunUntil(() => !AutoExplorationManager.Inst.isPlaying, maxFrames);
			return world.Find<AutoExplorationResultPopup>();
		}

		static int Sent(GameWorld world, string cmd, int epNum)
		{
			return world.Server.Received.Count(p => (string)p["cmd"] == cmd && (int)p["param"]["epNum"] == epNum);
		}

		// Auto exploration with a count of 2: the gold and treasure cards dealt are taken, the stage card is fought
		// with the form marked for auto exploration and the game comes back to the panel; two searches, then the result.
		[Fact]
		public void AutoExplorationTakesAndFightsTheCardsAndSearchesTheSetCount()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				StageBattle.SaveForm(GameFormBattleType.Stage5, 3);
				GameFormData form = GameFormType.Deck5.GetNewGameFormData();
				form.idHeroes[0] = 1;
				form.idHeroes[1] = 2;
				DeviceSaveManager.Inst.SaveGameFormData(GameFormType.Deck5, form, 1, true);	// the deck setting panel's auto exploration mark
				ExplorationMainPanel panel = OpenArea(world, "{'0':{'category':30,'value':11,'quantity':100},'1':{'category':28,'value':201,'quantity':1},'2':{'category':1,'value':101}}");

				StartAutoExploration(world, panel, 2);
				world.RunUntil(() => PreGameHandler.Inst != null && PreGameHandler.Inst.gameState == GameState.Play);
				Assert.Equal(new[] { 1, 1, 0 }, new[] { Sent(world, "succEp", 0), Sent(world, "succEp", 1), Sent(world, "succEp", 2) });
				Assert.Equal(1, Sent(world, "startBattle", 2));
				world.Server.Account["areas"]["1"]["eps"]["2"]["failBattleCount"] = 1;	// the server counts the lost battle

				PlayerHost.realTime = false;
				AutoExplorationResultPopup result = AutoExplorationResult(world, 20000);
				PlayerHost.realTime = true;

				JsonObject sent = world.Server.Received.Single(p => (string)p["cmd"] == "failBattleEp");
				Assert.Equal(new[] { 1, 2, 0, 0, 0 }, sent["param"]["formation"]["saveDeck"].AsArray().Select(n => (int)n));
				Assert.True(PanelManager.IsShowCurrentPanel(PanelType.ExplorationMain));
				Assert.Equal(3, world.Server.Received.Count(p => (string)p["cmd"] == "searchArea"));	// the area's, then two
				Assert.Equal(1, Sent(world, "startBattle", 2));
				Assert.StartsWith("Auto exploration result info 2 2 ", Text(result, "m_InfoText"));
				Assert.EndsWith(" 0 1", Text(result, "m_InfoText"));
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.AUTO_EXPLORATION_RESULT_REASON_SEARCH_COUNT), Text(result, "m_ReasonText"));
			}
		}

		// The stop settings, picked on the settings popup's stop tab, which starts: an item of a rank to stop on (after
		// the other item card is taken), then (kept for the next start) a card kind to stop on (the gold card, named), then
		// a search the energy cannot pay (the stage card not played: no form marked for auto exploration, then the play tab).
		[Fact]
		public void AutoExplorationStopsOnTheItemTheCardAndTheCostSet()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				ExplorationMainPanel panel = OpenArea(world, "{'0':{'category':28,'value':201,'quantity':1},'1':{'category':28,'value':1001,'quantity':1}}");
				AutoExplorationSettingPopup settings = AutoExplorationSettings(world, panel);
				Get<CoreListFilterButtonItem[]>(settings, "m_StopItemButtons")[1].OnClickItem();
				Get<CoreListFilterButtonItem[]>(settings, "m_StopCardButtons")[(int)EP_CATEGORY.GOLD - 1].OnClickItem();
				settings.OnClickStartBtn();
				AutoExplorationResultPopup result = AutoExplorationResult(world);
				Assert.Equal(new[] { 1, 0 }, new[] { Sent(world, "succEp", 0), Sent(world, "succEp", 1) });
				Assert.Equal("Auto exploration result reason item Sword", Text(result, "m_ReasonText"));

				// The player takes the sword and searches again: a gold card and a stage card.
				result.Hide();
				panel.explorationCardItems[1].OnClickItem();
				world.RunUntil(() => panel.explorationCardItems[1].isClear);
				world.Server.Account["areas"]["1"]["eps"] = JsonNode.Parse("{'0':{'category':30,'value':11,'quantity':100,'clear':false},'1':{'category':1,'value':101,'clear':false}}".Replace('\'', '"'));
				Get<ExplorationButtonItem>(panel, "m_ExplorationButtonItem").OnClickButton();
				world.RunUntil(() => panel.explorationCardItems[0].epData.category == (int)EP_CATEGORY.GOLD && !panel.isPlayingShowExplorationCardAnimation);
				StartAutoExploration(world, panel, 1);
				result = AutoExplorationResult(world);
				Assert.Equal("Auto exploration result reason card Gold card", Text(result, "m_ReasonText"));

				// The player takes the gold (the answer brings the energy the server keeps: none). With the player's form in
				// slot 2 and none marked for auto exploration, the stage card is left as a card not played is; then, that form
				// marked, on the settings popup's play tab, the player plays no monster stage card.
				result.Hide();
				world.Server.Account["user"]["energyCount"] = 0;
				panel.explorationCardItems[0].OnClickItem();
				world.RunUntil(() => panel.explorationCardItems[0].isClear);
				GameFormData form = GameFormType.Deck5.GetNewGameFormData();
				DeviceSaveManager.Inst.SaveGameFormData(GameFormBattleType.Stage5, 0, form, 1);
				StartAutoExploration(world, panel, 1);
				result = AutoExplorationResult(world);
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.AUTO_EXPLORATION_RESULT_REASON_COST), Text(result, "m_ReasonText"));
				result.Hide();
				DeviceSaveManager.Inst.SaveGameFormData(GameFormType.Deck5, form, 1, true);
				settings = AutoExplorationSettings(world, panel);
				Get<TabButtonGroup>(settings, "m_TabButtonGroup").OnTouchTabButton(1);
				Assert.Equal(new[] { false, true }, Get<STScrollRect[]>(settings, "m_ScrollRects").Select(tab => tab.gameObject.activeSelf));
				Get<CoreListFilterButtonItem[]>(settings, "m_PlayMonsterStageButtons")[0].OnClickItem();
				settings.OnClickStartBtn();
				result = AutoExplorationResult(world);
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.AUTO_EXPLORATION_RESULT_REASON_COST), Text(result, "m_ReasonText"));

				Assert.Equal(2, world.Server.Received.Count(p => (string)p["cmd"] == "searchArea"));
				Assert.Equal(new[] { 2, 1 }, new[] { Sent(world, "succEp", 0), Sent(world, "succEp", 1) });
				Assert.DoesNotContain(world.Server.Received, p => (string)p["cmd"] == "startBattle");
			}
		}

		// The server refuses the gold card: the error is shown once and auto exploration stops on it.
		[Fact]
		public void AutoExplorationStopsOnACardTheServerRefuses()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				ExplorationMainPanel panel = OpenArea(world, "{'0':{'category':30,'value':11,'quantity':100}}");
				world.Server.SetReply("succEp", Replies.Reply("succEp", "'11009'", ""));

				StartAutoExploration(world, panel, 1);
				AutoExplorationResultPopup result = AutoExplorationResult(world);
				world.RunFrames(60);

				Assert.Equal(1, Sent(world, "succEp", 0));
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.AUTO_EXPLORATION_RESULT_REASON_SERVER_ERROR), Text(result, "m_ReasonText"));
				Assert.Equal(Datatable.Inst.GetServerErrorText("11009"), Get<Text>(world.Find<SystemOneButtonPopup>(), "m_BodyTexts").text);
			}
		}

		// Area 3, the last of region 1 (areas 1 and 2 cleared), whose boss stage has its star and no clear flag yet:
		// opened from the list, the panel shows the area's clear popup with its star table (grade 1's stages, the boss
		// apart); once it is closed (the flag saved), the whole region is cleared and the review popup follows, and the
		// lobby's hard mode opens the region's hard area.
		[Fact]
		public void TheLastAreaOfARegionClearedShowsItsClearPopupThenTheReviewPopup()
		{
			using (GameWorld world = GameWorld.StartToLobby(account =>
			{
				account["clientData"]["areaClearFlags"] = JsonNode.Parse("{\"1\":{},\"2\":{}}");
				account["areas"]["2"] = JsonNode.Parse("{\"count\":0,\"eps\":{}}");
				account["areas"]["3"] = JsonNode.Parse("{\"count\":0,\"eps\":{}}");
				account["stageLogs"]["3"] = JsonNode.Parse("{\"stage\":{\"303\":{\"stageStar\":1}}}");
				account["mainQuests"]["3"] = 0;	// main quest 3, not complete: stage 303, the stage cleared last
				account["clientData"]["idLastClearStage"] = 303;
			}))
			{
				// The main quest's answer carries its reward (MainQuest 3: 50 gems): the clear popup shows it, then the panel goes on.
				world.Server.SetReply("completeMainQuest", Replies.Reply("completeMainQuest", "null", "{'cmd':'update','param':{'mainQuests':{'3':null},'mainQuestLogs':[3]}},"
					+ "{'cmd':'reward','param':{'list':[{'type':'cash','id':12,'value':50}]}}"));
				OpenAreaList(world);
				PlayerHost.Tap(System.Array.Find(Object.FindObjectsOfType<AreaListItem>(), item => item.Search_Area == 3));
				world.RunUntil(() => world.Find<NewTargetPopup>() != null);	// the first search of the quest's area names its target
				world.Find<NewTargetPopup>().Hide();
				world.RunUntil(() => world.Find<TargetClearPopup>() != null);
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "completeMainQuest" && (int)p["param"]["idQuest"] == 3);
				Assert.Equal(12, world.Find<TargetClearPopup>().GetComponentsInChildren<RewardItemSlotItem>().Single().idItem);
				world.Find<TargetClearPopup>().Hide();
				world.RunUntil(() => world.Find<ClearAreaPopup>() != null);
				ClearAreaPopup clear = world.Find<ClearAreaPopup>();
				Assert.Equal(Datatable.Inst.GetAreaName(3), Text(clear, "m_AreaNameText"));
				Assert.Equal("11.1%", Text(clear, "m_AreaClearRatioText"));
				Assert.Equal("0 / 6", Get<Text>(clear.GetComponentsInChildren<AreaStageStarTableItem>().Single(), "m_StageStarText").text);

				clear.Hide();
				world.RunUntil(() => world.Find<ReviewPopup>() != null);
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "clientData" && p["param"]["clientData"]["areaClearFlags"]["3"] != null);

				// Back in the lobby, the hard mode shows: its button opens the hard region's area, which the region on the
				// world map lists and searches.
				world.Find<ReviewPopup>().Hide();
				PanelManager.inst.PopPanel();
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.AreaList) && !PanelManager.inst.isShowingPanel);
				PanelManager.inst.PopPanel();
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.LobbyMain) && !PanelManager.inst.isShowingPanel);
				LobbyMainPanel lobby = Panel<LobbyMainPanel>();
				GameObject hardButton = Get<LobbyMainPanel.DifficultyButton[]>(lobby, "m_DifficultyButtons")[1].m_ButtonObject;
				Assert.True(hardButton.activeSelf);
				world.Server.Account["areas"]["4"] = JsonNode.Parse("{\"count\":0,\"eps\":{}}");	// the open area that the server's answer brings
				PlayerHost.Tap(hardButton.GetComponent<STButton>());
				world.RunFrames(1);
				ExplorationEnterItem region = Get<Dictionary<int, ExplorationEnterItem>>(WorldMapHandler.inst, "m_EnterAreaItems")[1];
				world.RunUntil(() => !Get<GameObject>(region, "m_LockObject").activeSelf);
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "openArea" && (int)p["param"]["idSearch"] == 4);
				AreaListItem hard = OpenAreaList(world);
				Assert.Equal("Kingdom Border (Hard)", Text(Panel<AreaListPanel>(), "m_RegionNameText"));
				PlayerHost.Tap(hard);
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.ExplorationMain) && !PanelManager.inst.isShowingPanel);
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "searchArea" && (int)p["param"]["idSearch"] == 4);
			}
		}

		// Area 1's stages made a Hard one (101) and a Normal one (102): the star table lists the grades easiest first.
		[Fact]
		public void TheAreaListsInfoButtonShowsTheAreasMonsters()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				List<Datatable.StageData> stages = Datatable.Inst.dtStageDataGroups[1];
				try
				{
					stages[0].Grade = (int)StageGrade.Hard;
					stages[1].Grade = (int)StageGrade.Normal;
					ExplorationAreaMonsterInfoPanel info = Panel<ExplorationAreaMonsterInfoPanel>();
					OpenAreaList(world).OnClickInfo();
					world.RunUntil(() => !PanelManager.inst.isShowingPanel);

					Assert.True(PanelManager.IsShowCurrentPanel(PanelType.ExplorationMonsterInfo));
					Assert.Equal(Datatable.Inst.GetAreaName(1), Text(info, "m_AreaNameText"));
					Assert.Equal(3, info.GetComponentsInChildren<AreaMonsterCardItem>().Length);
					Assert.Equal(new[] { StageGrade.Normal, StageGrade.Hard }.Select(g => Datatable.Inst.GetUIText(UITextEnum.COMMON_STAGE_GRADE_E + (int)g)),
						info.GetComponentsInChildren<AreaStageStarTableItem>().Select(item => Get<Text>(item, "m_TitleText").text));
				}
				finally
				{
					stages[0].Grade = stages[1].Grade = (int)StageGrade.Easy;
				}
			}
		}

		// Area 2, open (area 1 cleared) but never played, has no stage log yet: its info button shows its monsters
		// with none of its main quest's target stages cleared (area 2: one, stage 203).
		[Fact]
		public void TheInfoOfAnAreaNeverPlayedShowsNoTargetCleared()
		{
			using (GameWorld world = GameWorld.StartToLobby(account =>
			{
				account["clientData"]["areaClearFlags"] = JsonNode.Parse("{\"1\":{}}");
				account["areas"]["2"] = JsonNode.Parse("{\"count\":0,\"eps\":{}}");
			}))
			{
				ExplorationAreaMonsterInfoPanel info = Panel<ExplorationAreaMonsterInfoPanel>();
				OpenAreaList(world);
				System.Array.Find(Object.FindObjectsOfType<AreaListItem>(), item => item.Search_Area == 2).OnClickInfo();
				world.RunUntil(() => !PanelManager.inst.isShowingPanel);

				Assert.True(PanelManager.IsShowCurrentPanel(PanelType.ExplorationMonsterInfo));
				Assert.Equal(Datatable.Inst.GetAreaName(2), Text(info, "m_AreaNameText"));
				Assert.EndsWith(" 0 / 1", Text(info, "m_TargetClearCount"));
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
