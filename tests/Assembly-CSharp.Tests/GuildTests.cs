using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests
{
	// J13 the guild: the lobby's guild button loads the guild base, the guild hall and a storage are upgraded from their panels.
	[Collection("Player")]
	public class GuildTests
	{
		// The lobby's guild button: the guild base with its panel.
		internal static void GoToGuildBase(GameWorld world)
		{
			PlayerHost.Tap(world.Find<GuildButtonItem>().GetComponent<STButton>());
			// 300 is passed as RunUntil's second argument wherever the guild base or a building
			// panel is awaited in this file.
			world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.GuildBase) && !PanelManager.inst.isShowingPanel, 300);
		}

		// The guild base map's building: its panel.
		static void OpenBuilding(GameWorld world, GUILD_BUILDING id, PanelType panel)
		{
			// The building is picked by its guild building id, not by its place on the map.
			GuildBaseBuildingItem building = Array.Find(UnityEngine.Object.FindObjectsOfType<GuildBaseBuildingItem>(), item => item.idGuildBuilding == id);
			PlayerHost.Tap(PrefabWiring.Get<STButton>(building, "m_Btn"));
			world.RunUntil(() => PanelManager.IsShowCurrentPanel(panel) && !PanelManager.inst.isShowingPanel, 300);
		}

		[Fact]
		public void GuildBuildingUpgradesSpendTheStoredResources()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				GoToGuildBase(world);
				OpenBuilding(world, GUILD_BUILDING.GUILD_HALL, PanelType.GuildHall);

				// The reply raises the guild to level 2 and sets 3000 points in buildings 2, 3 and
				// 4.
				world.Server.SetReply("upgradeGuildBuilding", Replies.Update("upgradeGuildBuilding", "{'guildData':{'level':2,'building':{'2':{'point':3000},'3':{'point':3000},'4':{'point':3000}}}}"));
				world.Find<GuildHallPanel>().OnClickUpgrade();
				world.RunUntil(() => AccountDataStore.instance.guildData.level == 2, 300);
				// Fifteen frames let the HUD count up to the new value.
				world.RunFrames(15);

				Assert.Equal("3,000 K", UnityPlayer.Scenes.HudText(PlayerDataFieldType.GuildDarkEther));

				// the dark ether storage: 1,000 of each resource for its level 2
				PanelManager.inst.PopPanel();
				OpenBuilding(world, GUILD_BUILDING.STORAGE_DARK, PanelType.GuildStorage);
				GuildStoragePanel storage = world.Find<GuildStoragePanel>();
				// The dark ether storage at level 1 shows 10K. Level 2 shows 20K, and the next
				// level shows 30K.
				Assert.Equal("10K", PrefabWiring.Text(storage, "m_TextCurrentStorage"));
				world.Server.SetReply("upgradeGuildBuilding", Replies.Update("upgradeGuildBuilding", "{'guildData':{'building':{'2':{'level':2,'point':2000},'3':{'point':2000},'4':{'point':2000}}}}"));
				storage.OnClickUpgradeBtn();
				world.RunUntil(() => PrefabWiring.Text(storage, "m_TextCurrentStorage") == "20K", 300);

				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "upgradeGuildBuilding" && (int)p["param"]["idBuilding"] == 2);
				Assert.Equal("30K", PrefabWiring.Text(storage, "m_TextNextStorage"));
			}
		}

		// The guild laboratory lists the guild battle research: not yet learnt, its first level's cost offered to the
		// master, who upgrades it from its upgrade popup.
		[Fact]
		public void TheGuildLaboratoryListsItsResearchAndUpgradesIt()
		{
			// 100 guild coins are enough for the first level's coin cost.
			using (GameWorld world = GameWorld.StartToLobby(account => account["guildData"]["coin"] = 100))
			{
				GoToGuildBase(world);
				OpenBuilding(world, GUILD_BUILDING.GUILD_LABORATORY, PanelType.GuildLaboratory);

				GuildLaboratoryListItem research = world.Find<GuildLaboratoryListItem>();
				Assert.Equal("Siege Drill", PrefabWiring.Text(research, "m_NameText"));
				// Level 0: the research is not learnt yet.
				Assert.Equal("0", PrefabWiring.Text(research, "m_LevelText"));
				Assert.True(PrefabWiring.Get<GuildLaboratoryCostButtonItem>(research, "m_GBLaboratoryCostButtonItem").gameObject.activeSelf);

				// Its cost button opens the upgrade popup, whose cost button (1K dark ether, 100 guild coins) upgrades it.
				PrefabWiring.Get<GuildLaboratoryCostButtonItem>(research, "m_GBLaboratoryCostButtonItem").OnClickItem();
				GuildLaboratoryCostButtonItem cost = PrefabWiring.Get<GuildLaboratoryCostButtonItem>(world.Find<GuildLaboratoryUpgradePopup>(), "m_GuildLaboratoryCostButtonItem");
				Assert.Equal("1K", PrefabWiring.Text(cost, "m_ResCostValueText"));
				Assert.Equal("100", PrefabWiring.Text(cost, "m_GuildCoinCostValueText"));
				// The server's answer: research 1 at level 1, the guild coins spent.
				world.Server.Account["guildData"]["guildResearchSkill"]["1"] = 1;
				world.Server.Account["guildData"]["coin"] = 0;
				cost.OnClickItem();

				world.RunUntil(() => PrefabWiring.Text(research, "m_LevelText") == "1");
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "upgradeGBResearchSkill" && (int)p["param"]["idResearch"] == 1);
			}
		}

		// The guild's master opens the community popup from the lobby's menu: the guild's name opens its info, whose settings
		// popup sends the guild's new introduction and join method; the master exiles the other member from the tool box
		// of the member's row, then secedes, and the popups close.
		[Fact]
		public void AGuildMasterChangesTheGuildsSettingsExilesAMemberAndSecedesFromTheLobbysCommunity()
		{
			using (GameWorld world = GameWorld.StartToLobby(account =>
			{
				// Authority 0 makes the player the guild's master, who gets the settings and tool
				// box buttons.
				account["guildData"]["member"]["1"]["authority"] = 0;
				// Member 2 is the other member, with authority 3.
				account["guildData"]["member"]["2"] = System.Text.Json.Nodes.JsonNode.Parse("{\"uidUser\":2,\"nickname\":\"Rookie\",\"authority\":3,\"level\":2}");
			}))
			{
				PlayerHost.Tap(GameWorld.MenuButton("Community"));
				world.RunUntil(() => world.Find<CommunityPopup>() != null);
				CommunityPopup community = world.Find<CommunityPopup>();
				community.OnClickBtnGuildName();
				GuildInfoPopup info = world.Find<GuildInfoPopup>();
				Assert.Equal("Giants", PrefabWiring.Get<UnityEngine.UI.Text>(info, "m_TextGuildName").text);
				Assert.True(PrefabWiring.Get<GameObject>(info, "m_BtnSetting").activeSelf);

				info.OnClickBtn_GuildSetting();
				GuildSettingPopup setting = world.Find<GuildSettingPopup>();
				PrefabWiring.Get<UnityEngine.UI.InputField>(setting, "m_InputFieldIntroduction").text = "Giants welcome";
				// This moves the join method to 1, as the request shows.
				setting.OnClickBtn_JoinMethodRight();
				setting.OnClickBtn_Save();
				world.RunUntil(() => !setting.isShow);
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "changeGuildSetting" && (string)p["param"]["gid"] == "g1"
					&& (string)p["param"]["introduction"] == "Giants welcome" && (int)p["param"]["joinMethod"] == 1);

				// The member's row: the tool box offers the master to promote or exile the member.
				Array.Find(info.GetComponentsInChildren<GuildMemberItem>(), item => item.IDMember == 2).OnClickBtn_Item();
				GameObject[] tools = PrefabWiring.Get<GameObject[]>(info, "m_BtnToolBox");
				// Only the second and fourth tool buttons show for this member: promote and exile.
				Assert.Equal(new[] { false, true, false, true }, tools.Select(tool => tool.activeSelf));
				Assert.Equal("Guild authority promotion Guild authority elder", PrefabWiring.Get<UnityEngine.UI.Text[]>(info, "m_TextToolBox")[1].text);
				// The reply drops member 2, so the member count falls to 1.
				world.Server.Account["guildData"]["member"]["2"] = null;
				info.OnClickBtn_ExileMember();
				// Button 0 of the confirm popup goes ahead.
				world.Find<SystemTwoButtonPopup>().OnClickButton(0);
				world.RunUntil(() => AccountDataStore.instance.guildData.memberCount == 1);
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "exileMember" && (long)p["param"]["uidUser"] == 2);

				// The server's answer to the secession: no guild.
				world.Server.Account["guildData"] = new System.Text.Json.Nodes.JsonObject { ["_id"] = "" };
				info.OnClickBtn_Secede();
				world.Find<SystemTwoButtonPopup>().OnClickButton(0);
				world.RunUntil(() => !community.isShow && !info.isShow);
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "secedeGuild" && (string)p["param"]["gid"] == "g1");
				Assert.False(AccountDataStore.instance.IsOnGuildMembership());
			}
		}

		// A player without a guild: the base's guild building opens the community popup; its guild finder lists the
		// suggested guilds, a guild's info popup offers to join, and its join popup sends the request.
		[Fact]
		public void APlayerWithoutAGuildFindsOneFromTheBaseAndAsksToJoin()
		{
			// The player starts with no guild, so the base's guild building opens the community
			// popup, not the guild base.
			using (GameWorld world = GameWorld.StartToLobby(account => account["guildData"] = new System.Text.Json.Nodes.JsonObject { ["_id"] = "" }))
			{
				BaseTests.GoToBase(world);
				BaseTests.TapBuilding(world, BUILDING.GUILD_BASE);
				// The replies are set before the finder opens, because the finder and the info
				// popup each ask the server.
				world.Server.SetReply("suggestGuild", Replies.Update("suggestGuild", "{'suggestGuildInfoData':{'g2':{'_id':'g2','name':'Titans','level':3,'maxHeadCount':20,'joinMethod':0,'language':'en','memberCount':1}}}"));
				world.Server.SetReply("getGuildInfo", Replies.Update("getGuildInfo", "{'reviewGuildData':{'_id':'g2','name':'Titans','level':3,'maxHeadCount':20,'joinMethod':0,'member':{'5':{'uidUser':5,'authority':1,'nickname':'Boss','level':9}}}}"));
				world.Find<CommunityPopup>().OnOpenGuildFinderPopup();
				world.RunUntil(() => world.Find<GuildListItem>() != null);

				world.Find<GuildListItem>().OnClickItemList();
				world.RunUntil(() => world.Find<GuildInfoPopup>() != null);
				GuildInfoPopup info = world.Find<GuildInfoPopup>();
				Assert.Equal("Titans", PrefabWiring.Get<UnityEngine.UI.Text>(info, "m_TextGuildName").text);
				// Someone outside the guild sees the join button.
				Assert.True(PrefabWiring.Get<GameObject>(info, "m_BtnJoin").activeSelf);

				info.OnClickBtn_Join();
				world.Find<GuildJoinPopup>().OnClickBtn_Join();
				world.RunUntil(() => world.Server.Received.Any(p => (string)p["cmd"] == "signUpGuild" && (string)p["param"]["gid"] == "g2"));
			}
		}
	}

	// The guild's rules: building levels, points and storage capacity, the player's own member data,
	// leaving a guild, the research skills that count in a guild battle.
	[Collection("Player")]
	public class GuildRuleTests
	{
		readonly AccountDataStore ads = Account.New();

		[Fact]
		public void BuildingLevelsPointsAndStorageCapacityComeFromTheGuildsBuildings()
		{
			// Building 1 is at level 3. Building 2 is at level 2 with 1500 points. Other buildings
			// are missing.
			ads.guildData.UpdateValues(Account.J("{'_id':'g7','level':4,'building':{'1':{'level':3,'point':0},'2':{'level':2,'point':1500}}}"), false);
			GuildData guild = ads.guildData;

			Assert.Equal(3, guild.GetGuildBuildingLevel(GUILD_BUILDING.GUILD_HALL));
			// A building the guild doesn't have reads as level 0.
			Assert.Equal(0, guild.GetGuildBuildingLevel(GUILD_BUILDING.GUILD_SHOP));
			Assert.Equal(1500, guild.GetGuildBuildingPoint(GUILD_BUILDING.STORAGE_DARK));
			// The capacity comes from the upgrade table row for the storage's level, here 2; a
			// missing storage has 0.
			Assert.Equal(Datatable.Inst.dtGuildUpgrade[2].StorageCapacity, guild.GetStorageCapacity(GUILD_BUILDING.STORAGE_DARK));
			Assert.Equal(0, guild.GetStorageCapacity(GUILD_BUILDING.STORAGE_LUMBER));

			// the hall (1) is the guild's own level; the others are their buildings' levels
			Assert.Equal(4, ads.GetGuildBuildingLevel((int)GUILD_BUILDING.GUILD_HALL));
			Assert.Equal(2, ads.GetGuildBuildingLevel((int)GUILD_BUILDING.STORAGE_DARK));

			// each reply passes the storages on to the guild resources the HUD shows
			Assert.Equal(1500, PlayerDataStore.PlayerData.GuildDarkEther);
			Assert.Equal(Datatable.Inst.dtGuildUpgrade[2].StorageCapacity, PlayerDataStore.PlayerData.MaxGuildDarkEther);
		}

		[Fact]
		public void MembershipEndsWhenTheGuildIsCleared()
		{
			long me = GiantHandler.Inst.GetUidUser();
			// The player has authority 1, and the other member authority 3.
			ads.guildData.UpdateValues(Account.J("{'_id':'g7','member':{'" + me + "':{'uidUser':" + me + ",'authority':1},'" + (me + 1) + "':{'uidUser':" + (me + 1) + ",'authority':3}},'building':{'2':{'level':1,'point':500}}}"), false);

			Assert.True(ads.IsOnGuildMembership());
			Assert.Equal(1, ads.guildData.GetGuildMyMemberData().authority);
			Assert.Equal(3, ads.guildData.GetGuildMemberData(me + 1).authority);
			// A user who isn't a member gives null.
			Assert.Null(ads.guildData.GetGuildMemberData(me + 2));

			ads.guildData.ClearData();

			Assert.False(ads.IsOnGuildMembership());
			Assert.Null(ads.guildData.GetGuildMyMemberData());
			// Clearing the guild also zeroes the guild resources the HUD shows.
			Assert.Equal(0, PlayerDataStore.PlayerData.GuildDarkEther);
		}

		[Fact]
		public void AnAttackerUsesTheBattlesResearchSkills()
		{
			ads.guildData.UpdateValues(Account.J("{'_id':'g7','guildResearchSkill':{'1':2}}"), false);
			ads.guildBattleData.UpdateValues(Account.J("{'placement':0,'guildResearchSkill':{'1':5}}"), false);
			// With placement 0, the guild's own research levels count.
			Assert.Equal(2, ads.GetMyGuildResearchSkill()[1]);

			ads.guildBattleData.UpdateValues(Account.J("{'placement':1}"), false);
			// With placement 1, the battle's research levels count instead.
			Assert.Equal(5, ads.GetMyGuildResearchSkill()[1]);
		}
	}
}
