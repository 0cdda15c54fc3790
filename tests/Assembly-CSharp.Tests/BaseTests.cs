using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace GameTests
{
	// J12 the base (kingdom): the lobby's base button loads the base, the hall is upgraded from its popup, a plant's
	// button leads to its upgrade, defence and guild donation, the workshop to the work room, the laboratory's building
	// to its research; a request refused while the base is raided shows the raid popup; a raid card from the exploration
	// plays to its result.
	[Collection("Player")]
	public class BaseTests
	{
		// The lobby's base button: the base scene with its main panel.
		internal static void GoToBase(GameWorld world)
		{
			PlayerHost.Tap(world.Find<BaseButtonItem>().GetComponent<STButton>());
			// The scene loading, the panel being current and its show transition ending are all
			// awaited, so the buildings can be tapped right away.
			world.RunUntil(() => PlayerHost.loadedScenes.Contains(SceneName.Base)
				&& PanelManager.IsShowCurrentPanel(PanelType.BaseMain) && !PanelManager.inst.isShowingPanel);
		}

		// The hall's upgrade button, in the upgrade popup that the base's navigation opens for the hall.
		static void UpgradeHall(GameWorld world)
		{
			TapBuilding(world, BUILDING.HALL, BaseNavigationButtonType.Upgrade);
			world.Find<HallUpgradePopup>().OnClickBtnUpgrade();
		}

		// The hall's upgrade starts, its dark ether short (Hall 2: 100, the player has 80) paid in gems as the "resources
		// needed" popup prices it (BaseResourceCost: from 1 gem): its working icon shows over the hall until another panel covers the base.
		[Fact]
		public void HallUpgradeStartsFromTheBaseReachedByTheLobbyButton()
		{
			// 80 dark ether against the 100 that Hall 2 costs leaves 20 short.
			using (GameWorld world = GameWorld.StartToLobby(account => account["baseData"]["darkether"] = 80))
			{
				GoToBase(world);

				long end = GiantHandler.Inst.serverTime + 600000;
				// The reply is set before the click. Its end, 600000 ms (ten minutes) ahead, keeps
				// the upgrade running through the checks.
				world.Server.SetReply("upgradeHall", Replies.Update("upgradeHall", "{'hall':{'level':1,'upgradeTime':" + end + "}}"));
				UpgradeHall(world);
				SystemTwoButtonCostRewardPopup needed = world.Find<SystemTwoButtonCostRewardPopup>();
				// Only the active cost slots count. The one shown is the 20 short (100 - 80).
				Assert.Equal(new[] { "20" }, PrefabWiring.Get<UICostLinker[]>(needed, "m_ResourceCostLinker").Where(cost => cost.gameObject.activeSelf).Select(cost => PrefabWiring.Text(cost, "m_Text_Cost")));
				Assert.Equal(1, PrefabWiring.Get<UICostButtonLinker>(needed, "m_CostButtonItem").GetCostValue);
				// Button 0 pays the shortfall in gems, which the request marks with isCash 1.
				needed.OnClickButton(0);
				world.RunUntil(() => AccountDataStore.instance.hall.upgradeTime == end, 300);
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "upgradeHall" && (int)p["param"]["isCash"] == 1);

				Assert.False(AccountDataStore.instance.hall.IsComplete());
				Assert.NotNull(world.Find<BaseWorkingIconItem>());

				// Another panel covering the base must hide the working icon.
				TapBuilding(world, BUILDING.REFINERY, BaseNavigationButtonType.Defense);
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.DetailPlant) && !PanelManager.inst.isShowingPanel);
				Assert.Null(world.Find<BaseWorkingIconItem>());
			}
		}

		// A building's button on the base (a plant's, or another's).
		internal static void TapBuilding(GameWorld world, BUILDING idBuilding)
		{
			BaseBuildingItem building = System.Array.Find(Object.FindObjectsOfType<BaseBuildingItem>(), item => item.idBuilding == idBuilding);
			PlayerHost.Tap(PrefabWiring.Get<STButton>(building, "m_Btn"));
			// The frames let the navigation appear before its buttons are searched.
			world.RunFrames(10);
		}

		// A building's button, then the button of that type in the navigation that the base shows for it (Info, Upgrade,
		// GuildDonation, Save, Defense for a guild member; Craft, Laboratory, GiantTowerSetting).
		internal static void TapBuilding(GameWorld world, BUILDING idBuilding, BaseNavigationButtonType type)
		{
			TapBuilding(world, idBuilding);
			System.Array.Find(world.Find<BaseNavigatior>().GetComponentsInChildren<BaseNavigationButtonItem>(), button => PrefabWiring.Get<BaseNavigationButtonType>(button, "m_Type") == type).OnClickThisButton();
		}

		// At hall level 2, the refinery's button leads to its upgrade popup (its production slot at level 1, upgraded from
		// the slot's popup: its working icon shows), its defence (the tower slots, the third one waiting for hall level 3)
		// and the guild donation of dark ether.
		[Fact]
		public void APlantsButtonLeadsToItsUpgradeDefenceAndGuildDonation()
		{
			using (GameWorld world = GameWorld.StartToLobby(account => account["hall"]["level"] = 2))
			{
				GoToBase(world);

				TapBuilding(world, BUILDING.REFINERY, BaseNavigationButtonType.Upgrade);
				BaseSubPlantPopup upgrade = world.Find<BaseSubPlantPopup>();
				// Plant 3 is the refinery's plant data.
				Assert.Equal(AccountDataStore.instance.GetPlantData(3).name, PrefabWiring.Get<UnityEngine.UI.Text>(upgrade, "m_Text_PlantName").text);
				PlantSlotItem slot = PrefabWiring.Get<System.Collections.Generic.List<PlantSlotItem>>(upgrade, "m_ProductList")[0];
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL, 1), PrefabWiring.Get<UnityEngine.UI.Text>(slot, "m_Text_Level").text);

				// The server's answer to the slot's upgrade: upgrading from now.
				slot.OnClickBtn_Touch();
				// The server's account is changed before OK, so the reply carries the slot's
				// upgradeTime.
				world.Server.Account["plants"]["3"]["productSlot"]["0"]["upgradeTime"] = Account.Now;
				world.Find<BaseSubPlantSlotPopup>().OnClickBtn_Ok();
				world.RunUntil(() => AccountDataStore.instance.GetPlantData(3).productSlot[0].upgradeTime != 0);
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "upgradeProduction" && (int)p["param"]["idPlant"] == 3 && (int)p["param"]["slotIndex"] == 0);
				Assert.NotNull(world.Find<BaseWorkingIconItem>());

				TapBuilding(world, BUILDING.REFINERY, BaseNavigationButtonType.Defense);
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.DetailPlant) && !PanelManager.inst.isShowingPanel);
				UnityEngine.UI.Text[] hallLevels = PrefabWiring.Get<UnityEngine.UI.Text[]>(world.Find<BasePlantPanel>(), "m_Texts_TowerEnableHallLv");
				// At hall 2, the second tower slot is open (no hall level shown), while the third
				// still shows the hall level it waits for.
				Assert.False(hallLevels[1].gameObject.activeSelf);
				Assert.True(hallLevels[2].gameObject.activeSelf);
				// The base must be current again before the next building's navigation is tapped.
				PanelManager.inst.PopPanel();
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.BaseMain) && !PanelManager.inst.isShowingPanel);

				TapBuilding(world, BUILDING.REFINERY, BaseNavigationButtonType.GuildDonation);
				// The first donation (the dark ether the player has); once the server takes it, the refinery's effect plays
				// and the base's HUD counts down to the dark ether left.
				GuildDonationListItem donation = world.Find<GuildDonationListItem>();
				// The server's dark ether is set to 0 before the donation, so the HUD counts down
				// to "0" once the reply is applied.
				world.Server.Account["baseData"]["darkether"] = 0;
				donation.OnClickBtnItem();
				world.RunUntil(() => PrefabWiring.Get<STEffectGenerator[]>(donation, "m_EffectGenerator")[0].gameObject.activeSelf);
				world.RunUntil(() => UnityPlayer.Scenes.HudText(PlayerDataFieldType.DarkEther) == "0");
				// Index 0 is the first donation. isCash 0 means it is paid in dark ether, not
				// gems.
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "donateGuild" && (int)p["param"]["idItem"] == 21 && (int)p["param"]["index"] == 0 && (int)p["param"]["isCash"] == 0);
			}
		}

		// At hall level 3, the refinery's slot popup, shown for its production slot at its last level (no upgrade button)
		// and closed, then for its storage slot upgrading, shows the upgrade's instant complete button again.
		[Fact]
		public void ThePlantSlotPopupShowsAnUpgradesInstantCompleteAfterAMaxLevelSlot()
		{
			using (GameWorld world = GameWorld.StartToLobby(account =>
			{
				account["hall"]["level"] = 3;
				// The production slot stands at level 3, its last level, while the storage slot is
				// upgrading from now.
				account["plants"]["3"]["productSlot"]["0"]["level"] = 3;
				account["plants"]["3"]["storageSlot"]["0"]["upgradeTime"] = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			}))
			{
				GoToBase(world);
				TapBuilding(world, BUILDING.REFINERY, BaseNavigationButtonType.Upgrade);
				BaseSubPlantPopup upgrade = world.Find<BaseSubPlantPopup>();

				PrefabWiring.Get<List<PlantSlotItem>>(upgrade, "m_ProductList")[0].OnClickBtn_Touch();
				BaseSubPlantSlotPopup popup = world.Find<BaseSubPlantSlotPopup>();
				Assert.False(PrefabWiring.Get<GameObject>(popup, "m_Obj_Upgrade").activeSelf);
				popup.OnClickBtn_Close();
				// The same popup object is shown again, so the next check covers state left over
				// from the max-level slot.
				world.RunUntil(() => !popup.isShow);

				PrefabWiring.Get<List<PlantSlotItem>>(upgrade, "m_StorageList")[0].OnClickBtn_Touch();
				world.RunUntil(() => popup.isShow);
				Assert.True(PrefabWiring.Get<GameObject>(popup, "m_Obj_Upgrade").activeSelf);
			}
		}

		// The workshop's craft opens the work room with one slot a TransSlot row (the account's first one empty) and the
		// shipped recipe (dark ether and lumber to an Emblem Shard), which the player picks and starts in the empty slot:
		// it runs with its time, is done after its end time (one list update) and is taken by touching the slot.
		[Fact]
		public void TheWorkshopsCraftOpensTheWorkRoomAndStartsItsRecipe()
		{
			// Slot 1 is given status 1 with no recipe: the empty slot the craft goes into.
			using (GameWorld world = GameWorld.StartToLobby(account => account["baseData"]["workRoom"]["1"] = JsonNode.Parse("{\"status\":1,\"idTransmute\":0}")))
			{
				GoToBase(world);
				TapBuilding(world, BUILDING.WORKSHOP, BaseNavigationButtonType.Craft);
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.WorkRoom) && !PanelManager.inst.isShowingPanel);

				WorkRoomSlotItem[] slots = Object.FindObjectsOfType<WorkRoomSlotItem>();
				// One slot item is shown for each TransSlot row.
				Assert.Equal(Datatable.Inst.dtTransSlot.Count, slots.Length);
				Assert.True(PrefabWiring.Get<GameObject>(slots[0], "m_EmptyObject").activeSelf);
				WorkRoomRecipeListItem recipe = world.Find<WorkRoomRecipeListItem>();
				Assert.Equal(1, recipe.transmuteData.ID);
				Assert.Equal("Emblem Shard", Datatable.Inst.dtItemBase[recipe.transmuteData.TargetItemID].Name);

				recipe.OnClickRecipe();
				// The server's answer: the craft runs in slot 1 for three seconds.
				world.Server.Account["baseData"]["workRoom"]["1"] = JsonNode.Parse("{\"status\":2,\"idTransmute\":1,\"startTime\":" + Account.Now + ",\"endTime\":" + (Account.Now + 2900) + "}");
				world.Find<WorkRoomPanel>().OnClickStartButton();
				// Waiting for isRequesting to clear makes sure the reply has been applied before
				// the slot is read.
				world.RunUntil(() => world.Server.Received.Any(p => (string)p["cmd"] == "createWorkRoomSlotItem" && (int)p["param"]["idTransmute"] == 1) && !GiantHandler.Inst.isRequesting);
				Assert.True(PrefabWiring.Get<GameObject>(slots[0], "m_ProgressObject").activeSelf);
				Assert.StartsWith("2", PrefabWiring.Text(PrefabWiring.Get<TimeTextLinker>(slots[0], "m_RemainTimeTextLinker"), "m_TimeText"));
				Assert.True(PrefabWiring.Get<UICostLinker>(world.Find<WorkRoomPanel>(), "m_InstantlyCostLinker").gameObject.activeSelf);

				world.RunUntil(() => PrefabWiring.Get<GameObject>(slots[0], "m_CompleteObject").activeSelf, 300);
				// The extra frames make sure completion sends a single list update and not one per
				// frame.
				world.RunFrames(30);
				Assert.Equal(1, world.Server.Received.Count(p => (string)p["cmd"] == "updateWorkRoomSlotList"));
				slots[0].OnClickThisItem();
				world.RunUntil(() => world.Server.Received.Any(p => (string)p["cmd"] == "completeWorkRoomSlotItem" && (int)p["param"]["idSlot"] == 1));
			}
		}

		// The laboratory's button of its building: the panel lists the research of its first tab (no research running).
		[Fact]
		public void TheLaboratoryOpensFromItsBuildingWithItsResearch()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				GoToBase(world);

				TapBuilding(world, BUILDING.RESEARCH, BaseNavigationButtonType.Laboratory);
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.Laboratory) && !PanelManager.inst.isShowingPanel);

				List<LaboratoryListItem> listed = PrefabWiring.Get<List<LaboratoryListItem>>(PrefabWiring.Panel<LaboratoryPanel>(), "m_SlotList");
				Assert.Equal(new[] { 1 }, listed.Select(item => item.researchSkillData.ID));
				// Its row shows an icon a role that the research targets (ResearchSkill.TargetRole: all five), so does its popup,
				// whose owned hero list shows the heroes of those roles (all but hero 6, a tank too: all six), a row a hero.
				Assert.Equal(5, PrefabWiring.Get<UnityEngine.UI.Image[]>(listed[0], "m_TargetGroupObject").Count(icon => icon.gameObject.activeSelf));
				listed[0].OnClickButton();
				world.RunUntil(() => world.Find<LaboratoryUpgradePopup>() != null);
				Assert.Equal(5, PrefabWiring.Get<UnityEngine.UI.Image[]>(world.Find<LaboratoryUpgradePopup>(), "m_TargetGroupImage").Count(icon => icon.gameObject.activeSelf));
				world.Find<LaboratoryUpgradePopup>().OnClickBtn_ShowOwnedHeroList();
				world.RunUntil(() => world.Find<OwnedHeroListPopup>() != null);
				// Only rows holding an active hero item are counted.
				Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<OwnedHeroListItem>().Count(row => row.GetComponentInChildren<HeroListItem>(false) != null));
			}
		}

		// The base raided while the player was away (a looting log of the refinery): the base shows the raid alert with
		// the raider and the dark ether lost. A request refused while the base is raided shows the raid popup.
		[Fact]
		public void ARequestRefusedWhileTheBaseIsRaidedShowsTheRaidPopup()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				// The looting log is in the account before the base loads, so the alert shows when
				// the base is reached.
				world.Server.Account["lootingLogs"] = JsonNode.Parse("{\"1\":{\"enemyNickname\":\"Rival\",\"enemyLevel\":7,\"idPlant\":3,\"reward\":50}}");
				GoToBase(world);
				BaseBattleAlertPopup alert = world.Find<BaseBattleAlertPopup>();
				Assert.Equal("Rival", PrefabWiring.Get<UnityEngine.UI.Text[]>(alert, "m_TextEnemyName")[0].text);
				// Cost slots are indexed by RESOURCE minus 1. Dark ether's slot shows the loss.
				Assert.True(PrefabWiring.Get<UICostLinker[]>(alert, "m_CostLinker")[(int)RESOURCE.DARKETHER - 1].gameObject.activeSelf);
				alert.OnClickBtn_OK();

				// The error code goes in quotes as err, so the refusal comes from the server's
				// reply.
				world.Server.SetReply("upgradeHall", Replies.Reply("upgradeHall", "'" + ServerError.BASE_RAID_BATTLE_ING + "'", ""));
				UpgradeHall(world);
				world.RunUntil(() => world.Find<BaseLootingPopup>() != null && world.Find<BaseLootingPopup>().isShow);

				// The raid popup replaces the generic one-button error popup.
				Assert.DoesNotContain(Object.FindObjectsOfType<SystemOneButtonPopup>(), p => p.isShow);
			}
		}

		// A raid card of area 1 (another player's refinery, its giant and tower 1 in the plant's sockets), checked with
		// the server when clicked and started from the formation panel, whose raid info shows the tower: the raid runs
		// out its time on the server's clock, and the damage dealt goes to the server.
		[Fact]
		public void ABaseRaidCardPlaysToItsResult()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				string raid = ",'baseRaid':{'uidBaseRaid':5,'nickname':'Rival','level':5,'hallLevel':1,'raidStartTime':" + Account.Now
					+ ",'check':0,'giant':{'1':{'idGiant':1,'level':1}},'tower':{'1':{'idTower':1,'level':1}},'plant':{'3':{'idPlant':3,'giantSocket':1,'towerSocket':{'0':1}}}}";
				GameFormEditBaseRaidInfoItem raidInfo = PrefabWiring.Get<GameFormEditBaseRaidInfoItem>(PrefabWiring.Get<GameFormEditTabInfoItem>(PrefabWiring.Panel<GameFormEditPanel>(), "m_TabInfoItem"), "m_BaseRaidInfoItem");
				// The raid JSON is written with ' and turned to " before it is sent.
				StageBattle.Start(world, 0, EP_CATEGORY.PVP_BASE_BATTLE, raid.Replace('\'', '"'));
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "requestBaseRaid");
				Assert.Equal(1, PrefabWiring.Get<TowerListItem[]>(raidInfo, "m_TowerListItems")[0].GetID());
				// The server clock is set to the battle's end, so the raid runs out of time
				// instead of being played.
				GiantHandler.Inst.evtTime(Account.J("{'time':" + PreGameHandler.Inst.serverEndTime + "}"));
				StageBattle.PlayToTheResult(world);

				JsonObject sent = world.Server.Received.Last(p => (string)p["cmd"] == "resultBaseRaid");
				Assert.Equal(1, (int)sent["param"]["idSearch"]);
				// No damage was dealt before time ran out.
				Assert.Equal(0f, (float)sent["param"]["damageRate"]);
				// The saved deck has ten places: heroes 1 and 2 first, the rest 0.
				Assert.Equal(new[] { 1, 2, 0, 0, 0, 0, 0, 0, 0, 0 }, sent["param"]["formation"]["saveDeck"].AsArray().Select(n => (int)n));
			}
		}
	}

	// Replies of the game server, written with ' for ".
	internal static class Replies
	{
		// The reply to cmd: its error (null, or the error code in quotes) and its events.
		public static string Reply(string cmd, string err, string events)
		{
			// err is inserted as it is, so callers pass "null" or a code already in quotes.
			return ("{'type':'res','cmd':'" + cmd + "','err':" + err + ",'evt':[" + events + "]}").Replace('\'', '"');
		}

		// A reply that carries account parts (AccountDataStore field names).
		public static string Update(string cmd, string parts)
		{
			return Reply(cmd, "null", "{'cmd':'update','param':" + parts + "}");
		}
	}

	// An AccountDataStore over the shipped data set, filled as server replies fill it.
	internal static class Account
	{
		public static AccountDataStore New()
		{
			RulesData.Load();
			AccountDataStore store = PlayerHost.CreateSceneObject<AccountDataStore>();
			// Waits for the new store to become the instance before it is used.
			Assert.True(PlayerHost.RunUntil(() => AccountDataStore.instance == store, 10));
			return store;
		}

		// JSON written with ' for ", decoded as the network layer does.
		public static IDictionary J(string json) { return (IDictionary)AL.Util.JsonDecode(json.Replace('\'', '"')); }

		/// <summary>
		/// The server's clock, not the device's. Times in the past or future are built as offsets
		/// from it.
		/// </summary>
		public static long Now { get { return GiantHandler.Inst.serverTime; } }
	}

	// The base's rules: the hall's upgrade timer, plant production and storage, upgrades of plant
	// slots, looting losses, the hall's unlock list, revenge raids, research and work room completion.
	[Collection("Player")]
	public class BaseRuleTests
	{
		readonly AccountDataStore ads = Account.New();

		[Fact]
		public void HallUpgradeTimeLeftAndCompletionFollowTheServerClock()
		{
			GiantHallData hall = ads.hall;
			int updates = 0;
			// Counts calls, so each UpdateValues can be checked to notify exactly once.
			hall.m_UpdateDelegate = () => updates++;

			hall.UpdateValues(Account.J("{'level':1,'upgradeTime':0}"), false);
			Assert.Equal(1, updates);
			// With upgradeTime 0, no upgrade runs: nothing is left and nothing is complete. The
			// upgrade time is level 2's BuildTime.
			Assert.Equal(0, hall.GetUpgradeTimeLeft());
			Assert.False(hall.IsComplete());
			Assert.Equal(Datatable.Inst.dtHall[2].BuildTime, hall.GetUpgradeTime());

			hall.UpdateValues(Account.J("{'upgradeTime':" + (Account.Now + 60000) + "}"), false);
			// The range allows for the clock moving between setting and reading.
			Assert.InRange(hall.GetUpgradeTimeLeft(), 1, 60000);
			Assert.False(hall.IsComplete());

			hall.UpdateValues(Account.J("{'upgradeTime':" + (Account.Now - 1000) + "}"), false);
			Assert.True(hall.IsComplete());

			// At the last hall level there is no next level, so the upgrade time is 0.
			hall.UpdateValues(Account.J("{'level':" + Datatable.Inst.GetLastHallLevel() + ",'upgradeTime':0}"), false);
			Assert.Equal(0, hall.GetUpgradeTime());
		}

		[Fact]
		public void PlantProductionGrowsPerHourUpToTheSlotCapacity()
		{
			long twoHoursAgo = Account.Now - 2 * 3600000L;
			ads.baseData.UpdateValues(Account.J("{'darkether':100,'lumber':0,'cubic':0}"), false);
			// Both slots count toward capacity (2 × level 1's), but slot 1 has productTime 0 and
			// does not produce. Two hours at one slot's power gives 2 × ProductionPower.
			ads.plants.UpdateValues(Account.J("{'3':{'idPlant':3,'capacity':1000,'productSlot':{'0':{'level':1,'productTime':" + twoHoursAgo + "},'1':{'level':1,'productTime':0}},'storageSlot':{'0':{'level':1}}}}"), false);
			GiantPlantData plant = ads.plants[3];
			Datatable.PlantProduction level1 = Datatable.Inst.GetPlantProduction(BUILDING.REFINERY, 1);

			Assert.Equal(2 * level1.ProductionPower, plant.curProduction);
			Assert.Equal(2 * level1.Capacity, plant.productCapacity);
			Assert.Equal(level1.ProductionPower, plant.activeProductPower);
			// The plant's capacity of 1000 becomes the dark ether maximum. Lumber's stays 0 with
			// no lumber plant.
			Assert.Equal(1000, ads.baseData.maxDarkether);
			Assert.Equal(0, ads.baseData.maxLumber);
			Assert.False(plant.isStorageFull);

			// 10000 hours of production is capped at the slot capacity.
			plant.productSlot[0].productTime = Account.Now - 10000 * 3600000L;
			Assert.Equal(level1.Capacity, plant.curProduction);

			// Dark ether at the maximum of 1000 makes the storage full.
			ads.baseData.UpdateValues(Account.J("{'darkether':1000}"), false);
			Assert.True(plant.isStorageFull);
		}

		[Fact]
		public void PlantSlotUpgradeEndsAfterTheNextLevelsBuildTime()
		{
			long now = Account.Now;
			long started = now - 3600000L;
			// Plant 4 goes with the lumber mill. The storage slot upgrading from now ends at now +
			// level 2's storage build time × 1000 (seconds to ms).
			ads.plants.UpdateValues(Account.J("{'4':{'idPlant':4,'capacity':1000,'productSlot':{'0':{'level':1,'upgradeTime':0}},'storageSlot':{'0':{'level':1,'upgradeTime':" + now + "}}}}"), false);
			GiantPlantData plant = ads.plants[4];

			Assert.False(plant.isUpgradeComplete);
			Assert.Equal(now + Datatable.Inst.GetPlantStorageBuildTime(BUILDING.LUMBERMILL, 2) * 1000L, plant.upgradeEndTime);
			// A slot upgrading to level 2 counts, level 3 does not.
			Assert.True(ads.IsUpgradeToPlantSlotLevel(2));
			Assert.False(ads.IsUpgradeToPlantSlotLevel(3));

			// This production slot started an hour ago and is already past its end. The plant then
			// reports its end and completion, not the storage slot's later end.
			plant.productSlot.UpdateValues(Account.J("{'1':{'level':1,'upgradeTime':" + started + "}}"), false);
			Assert.Equal(started + Datatable.Inst.GetPlantProductionBuildTime(BUILDING.LUMBERMILL, 2) * 1000L, plant.upgradeEndTime);
			Assert.True(plant.isUpgradeComplete);
			Assert.Equal(PlantSlotType.Production, plant.curCompleteUpgradeInfo.plantSlotType);
			Assert.Equal(1, plant.curCompleteUpgradeInfo.slotIndex);
		}

		[Fact]
		public void LootingLossesAddUpPerResource()
		{
			// Two logs of plant 3 add up on dark ether: 50 + 25 = 75.
			ads.lootingLogs.UpdateValues(Account.J("{'11':{'idPlant':3,'reward':50},'12':{'idPlant':3,'reward':25}}"), true);

			PlantLostRewardData[] lost;
			ads.GetLootingReward(out lost);

			// There is one entry per resource, including those with nothing lost.
			Assert.Equal(3, lost.Length);
			Assert.Equal(75, lost[(int)RESOURCE.DARKETHER - 1].count);
			Assert.True(lost[(int)RESOURCE.DARKETHER - 1].lost);
			Assert.Equal(0, lost[(int)RESOURCE.LUMBER - 1].count);
			Assert.False(lost[(int)RESOURCE.LUMBER - 1].lost);
		}

		[Fact]
		public void HallUnlockListHoldsTheRowsOfThatLevel()
		{
			// Only the unlock rows of hall level 2 are returned, not those of every level up to
			// it.
			Assert.Equal(new[] { 1, 2 }, ads.GetBaseUnlockList(2).ConvertAll(row => row.ID).ToArray());   // row 3 is of level 3
		}

		[Fact]
		public void RevengeRaidIsValidOnlyForARaidInTheLogs()
		{
			// Nothing is valid without a revenge raid set.
			Assert.False(ads.IsVaildRevengeRaidInfo());

			ads.plantLogs.UpdateValues(Account.J("{'77':{'uidBaseRaid':77,'idPlant':3,'reward':10}}"), true);
			ads.baseData.UpdateValues(Account.J("{'revengeRaid':{'uidBaseRaid':77}}"), false);
			Assert.True(ads.IsVaildRevengeRaidInfo());

			// Raid 78 has no log, so it is not valid.
			ads.baseData.UpdateValues(Account.J("{'revengeRaid':{'uidBaseRaid':78}}"), false);
			Assert.False(ads.IsVaildRevengeRaidInfo());
		}

		[Fact]
		public void ResearchAndWorkRoomCompleteByStateOrEndTime()
		{
			Assert.False(ads.CheckCompleteResarch());
			ads.baseData.UpdateValues(Account.J("{'researchUpgrade':{'idResearchSkill':1,'level':1,'time':" + (Account.Now + 60000) + "}}"), false);
			Assert.False(ads.CheckCompleteResarch());
			ads.baseData.UpdateValues(Account.J("{'researchUpgrade':{'time':" + (Account.Now - 1) + "}}"), false);
			Assert.True(ads.CheckCompleteResarch());
			// Research id 0 means no research, even with its time past.
			ads.baseData.UpdateValues(Account.J("{'researchUpgrade':{'idResearchSkill':0}}"), false);
			Assert.False(ads.CheckCompleteResarch());

			ads.baseData.UpdateValues(Account.J("{'workRoom':{'1':{'status':2,'endTime':" + (Account.Now + 60000) + "}}}"), false);
			Assert.False(ads.CheckCompleteWorkRoom());
			Assert.False(ads.CheckNavigationNoti(BUILDING.WORKSHOP, BaseNavigationButtonType.Craft));
			// Status 3 is complete whatever its endTime. The Craft notification shows for the
			// workshop only.
			ads.baseData.UpdateValues(Account.J("{'workRoom':{'2':{'status':3,'endTime':0}}}"), false);
			Assert.True(ads.CheckCompleteWorkRoom());
			Assert.True(ads.CheckNavigationNoti(BUILDING.WORKSHOP, BaseNavigationButtonType.Craft));
			Assert.False(ads.CheckNavigationNoti(BUILDING.RESEARCH, BaseNavigationButtonType.Craft));
		}
	}
}
