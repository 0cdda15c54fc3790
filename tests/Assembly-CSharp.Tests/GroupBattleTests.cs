using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J19 group battle boxes: the race boxes of the special shop, and the rules of when a box can start or open.
	[Collection("Player")]
	public class GroupBattleTests
	{
		static PurchaseRaceBoxItem Box(int idSlot)
		{
			// Single fails the test when no box, or more than one, carries the slot, so each slot
			// must be on exactly one box.
			return Object.FindObjectsOfType<PurchaseRaceBoxItem>().Single(item => Get<int>(item, "m_IDSlot") == idSlot);
		}

		// The shop opened on the group-battle boxes as the formation's race-box button opens it; the
		// player starts the graded box, the server starts its timer and no box can start while it runs.
		[Fact]
		public void StartingABoxStartsItsTimer()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				PanelManager.inst.PushPanel(PanelType.Purchase, false, PURCHASE_GROUP.SPECIAL, Datatable.Inst.settingData.PurchaseSubCategoryGroupBattle);
				// The group-battle category shows two race boxes; until they exist, Box would find
				// nothing.
				world.RunUntil(() => Object.FindObjectsOfType<PurchaseRaceBoxItem>().Length == 2);
				Assert.True(Get<STButton>(Box(0), "m_StartButton").gameObject.activeSelf);

				// Times are milliseconds on the game's server clock: 3 * 3600000 is a three-hour
				// timer.
				long start = GiantHandler.Inst.serverTime;
				world.Server.Account["groupBattleChest"]["0"]["startTime"] = start;
				world.Server.Account["groupBattleChest"]["0"]["endTime"] = start + 3 * 3600000L;
				Box(0).OnClickBtn_Start();
				// The start time arriving in the store shows the reply was applied before the
				// box's look is checked.
				world.RunUntil(() => AccountDataStore.instance.groupBattleChest[0].startTime == start);

				// The last start request must name slot 0, the box that was tapped.
				Assert.Equal(0, (int)world.Server.Received.Last(p => (string)p["cmd"] == "startGroupBattleChest")["param"]["idSlot"]);
				Assert.True(Get<GameObject>(Box(0), "m_GaugeObject").activeSelf);
				Assert.False(Get<GameObject>(Box(0), "m_NotStartObject").activeSelf);
				Assert.False(Get<STButton>(Box(0), "m_StartButton").gameObject.activeSelf);
			}
		}
	}

	// J19 group battle: a group battle card played to its end, its points reported to the server.
	[Collection("Player")]
	public class GroupBattleCardTests
	{
		// Area 1's card: group 1's heroes (GroupBattle rows) against the player's, who fights for group 1;
		// the form picked in the formation panel (no start request), which loads the pre-game scene.
		[Fact]
		public void AGroupBattleReportsItsPointsAtTheEnd()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				// The extra json puts the player in group 1 for area 1's card.
				GameFormEditPanel form = FormationTests.ShowCard(world, 1, EP_CATEGORY.GROUP_BATTLE, ",\"selectGroup\":1");
				Get<List<GameFormEditCharListItem>>(form, "m_SlotItems")[0].OnClickButton();
				FormationTests.PickHeroesAndGoBack(world, 1, 2);
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.GameFormEdit) && !PanelManager.inst.isShowingPanel);
				form.OnClickStartButton();
				world.RunUntil(() => PreGameHandler.Inst != null && PreGameHandler.Inst.gameState == GameState.Play);
				// Play waits until a group hero is in the scene, so the battle has both sides
				// before it runs to its result.
				world.RunUntil(() => Object.FindObjectsOfType<CharacterBase>().Any(c => c.charType == CHARACTER_TYPE.GROUP_HERO));
				StageBattle.PlayToTheResult(world);

				JsonObject sent = world.Server.Received.Last(p => (string)p["cmd"] == "resultGroupBattle");
				Assert.Equal(1, (int)sent["param"]["idSearch"]);
				Assert.Equal(0, (int)sent["param"]["epNum"]);
				// This run reports area 1's search, episode 0 and no group points.
				Assert.Equal(0, (int)sent["param"]["groupPoint"]);
			}
		}
	}

	// When group-battle boxes can start, are still to open, or can be taken (the shop tab's red dot).
	[Collection("Player")]
	public class GroupBattleChestRuleTests
	{
		readonly AccountDataStore ads = Account.New();

		void Chests(string json)
		{
			ads.groupBattleChest.UpdateValues(Account.J(json), true);
		}

		[Fact]
		public void WithNoBoxRunningAGradedBoxWaitsToStart()
		{
			// Box 0 has grade 0 and has never started. It can start, and it alone raises no red
			// dot.
			Chests("{'0':{'grade':0,'startTime':0,'endTime':0}}");
			Assert.True(ads.IsEnableStartGroupBattleChest());
			Assert.False(ads.IsNotiGroupBattleChest());

			Chests("{'0':{'grade':0,'startTime':0,'endTime':0},'1':{'grade':2,'startTime':0,'endTime':0}}");
			// Box 1 is graded and has not been started yet. It counts as not yet open and raises
			// the red dot, though nothing can be taken.
			Assert.True(ads.IsNotYetOpenGroupBattleChest());
			Assert.False(ads.IsEnableTakeGroupBattleChest());
			Assert.True(ads.IsNotiGroupBattleChest());
		}

		[Fact]
		public void ARunningBoxKeepsEveryBoxFromStarting()
		{
			long now = GiantHandler.Inst.serverTime;
			// Box 0 started a second ago and ends in an hour. While it runs, the graded box 1
			// can't start and no dot shows.
			Chests("{'0':{'grade':1,'startTime':" + (now - 1000) + ",'endTime':" + (now + 3600000) + "},'1':{'grade':2,'startTime':0,'endTime':0}}");

			Assert.False(ads.IsEnableStartGroupBattleChest());
			Assert.False(ads.IsNotYetOpenGroupBattleChest());
			Assert.False(ads.IsEnableTakeGroupBattleChest());
			Assert.False(ads.IsNotiGroupBattleChest());
		}

		[Fact]
		public void ABoxWhoseTimeIsUpCanBeTaken()
		{
			long now = GiantHandler.Inst.serverTime;
			// The box ended a second ago, so it is complete and can be taken, and the dot shows.
			Chests("{'0':{'grade':1,'startTime':" + (now - 3600000) + ",'endTime':" + (now - 1000) + "}}");

			Assert.True(ads.groupBattleChest[0].isComplete);
			Assert.True(ads.IsEnableTakeGroupBattleChest());
			Assert.True(ads.IsNotiGroupBattleChest());
		}
	}
}
