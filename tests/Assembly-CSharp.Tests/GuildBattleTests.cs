using System;
using System.Linq;
using System.Text.Json.Nodes;
using STExtensions;
using UnityEngine;
using Xunit;

namespace GameTests
{
	// J14 the guild battle: the lobby's guild battle widget opens the battle in the guild base on its
	// attack page, which lists the target guilds and shows the first one's defending giant; its attack
	// starts the battle; its history, the enemy guild's card, the battle tower's upgrade and the defence slots.
	[Collection("Player")]
	public class GuildBattleTests
	{
		// The lobby's guild battle widget: the guild battle in the guild base, on its attack page.
		static GuildBattlePanel GoToGuildBattle(GameWorld world)
		{
			// GetComponentInChildren with false skips inactive children, so the tap goes to the
			// widget's active button.
			PlayerHost.Tap(world.Find<MainUIGuildBattleItem>().GetComponentInChildren<STButton>(false));
			// The panel must be current, done showing, and have no request in flight before its
			// pages are read.
			world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.GuildBattle) && !PanelManager.inst.isShowingPanel && !GiantHandler.Inst.isRequesting);
			// Five more frames run before the panel is handed back to callers that read its pages
			// at once.
			world.RunFrames(5);
			return world.Find<GuildBattlePanel>();
		}

		// The attack page's form button, heroes 1 and 2 saved for the guild battle: the formation panel.
		static GameFormEditPanel AttackForm(GameWorld world)
		{
			GoToGuildBattle(world);
			// The form is saved before the form button, so the formation panel opens with heroes 1
			// and 2.
			StageBattle.SaveForm(GameFormBattleType.GuildBattle, 1, 2);
			world.Find<GuildBattleSubPageJoinEdit>().OnClickBtnFormEdit();
			world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.GameFormEdit) && !PanelManager.inst.isShowingPanel);
			return PrefabWiring.Panel<GameFormEditPanel>();
		}

		static void Tab(GuildBattlePanel panel, int index)
		{
			// The index is the tab group's order; 2 is the upgrade page as used below.
			PrefabWiring.Get<TabButtonGroup>(panel, "m_TabButtonGroup").OnTouchTabButton(index);
		}

		[Fact]
		public void AttackPageShowsTheTargetGuildsDefenderAndTheHistoryTheAttacks()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				GuildBattlePanel panel = GoToGuildBattle(world);

				// The attack page shows the first target guild's name and its defending member's
				// nickname.
				Assert.Contains(UnityEngine.Object.FindObjectsOfType<STText>(), text => text.text == "Rivals");
				Assert.Contains(UnityEngine.Object.FindObjectsOfType<STText>(), text => text.text == "Rival");

				// The log is set before the history button because the popup shows the server's
				// reply to it.
				world.Server.Account["guildBattleAttackLogs"] = JsonNode.Parse("[{\"_id\":\"l1\",\"nickname\":\"Rival\",\"enemyGuildName\":\"Rivals\",\"idGiant\":1,\"giantLevel\":1,\"maxHp\":1000,\"nowHp\":400,\"damage\":600,\"coin\":30}]");
				panel.OnClickBtnHistory();
				world.RunUntil(() => world.Find<GuildBattleLogListItem>() != null);
				// The row shows the log's damage, and its attack object marks it as the player's
				// own attack.
				Assert.Equal("600", PrefabWiring.Text(world.Find<GuildBattleLogListItem>(), "m_DamageText"));
				Assert.True(PrefabWiring.Get<GameObject>(world.Find<GuildBattleLogListItem>(), "m_AttackObj").activeSelf);
				// Its perfect wins' tab: the guild beaten, a giant each.
				world.Server.Account["guildBattleFullyLogs"] = JsonNode.Parse("[{\"level\":2,\"name\":\"Rivals\",\"actionTime\":1,\"giant\":[{\"idGiant\":1,\"level\":3},{\"idGiant\":1,\"level\":2}]}]");
				// The popup is closed and opened again so the new reply carries the perfect-win
				// log.
				world.Find<GuildBattleLogPopup>().OnClickClose();
				panel.OnClickBtnHistory();
				world.RunUntil(() => world.Find<GuildBattleLogPopup>() != null && !GiantHandler.Inst.isRequesting);
				// Tab 2 of the history popup lists the perfect wins.
				PrefabWiring.Get<TabButtonGroup>(world.Find<GuildBattleLogPopup>(), "m_TabButtonGroup").OnTouchTabButton(2);
				GuildPerfectWinLogListItem perfectWin = world.Find<GuildPerfectWinLogListItem>();
				Assert.Equal("Rivals", PrefabWiring.Text(perfectWin.GetComponentInChildren<NameLevelInfoItem>(false), "m_NameText"));
				// One giant item for each of the log's two giants, even when both are giant 1.
				Assert.Equal(2, perfectWin.GetComponentsInChildren<GameGiantListItem>(false).Length);

				// The target guild's defence log: a row a guild that attacked it.
				world.Find<GuildBattleLogPopup>().OnClickClose();
				// The second row is the player's own guild, which attacked its target too.
				world.Server.Account["guildBattleDefenseLogs"] = JsonNode.Parse("[{\"_id\":\"d1\",\"nickname\":\"Raider\",\"gid\":\"g3\",\"guildName\":\"Raiders\",\"guildLevel\":3,\"idGiant\":1,\"damage\":200},"
					+ "{\"_id\":\"d2\",\"nickname\":\"Player\",\"gid\":\"g1\",\"guildName\":\"Giants\",\"guildLevel\":1,\"idGiant\":1,\"damage\":100}]");
				world.Find<GuildEnemyInfoSubPage>().OnClickBtnHistory();
				world.RunUntil(() => world.Find<GuildDefenseLogListItem>() != null);
				GuildDefenseLogPopup defenceLog = world.Find<GuildDefenseLogPopup>();
				// Each row shows the guild's level, then its name, in the server's order.
				Assert.Equal(new[] { "3 Raiders", "1 Giants" }, defenceLog.GetComponentsInChildren<NameLevelInfoItem>(false).Select(item => PrefabWiring.Text(item, "m_LevelText") + " " + PrefabWiring.Text(item, "m_NameText")));
				// With rows present, the empty placeholder stays hidden.
				Assert.False(PrefabWiring.Get<GameObject>(defenceLog, "m_EmptyObject").activeSelf);
			}
		}

		// The ranking button shows the server's guild battle ranking, a row a guild with its level and its master.
		[Fact]
		public void TheRankingListsTheServersGuildsWithTheirMasters()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				GuildBattlePanel panel = GoToGuildBattle(world);
				world.Server.Account["guildBattleRankingData"] = JsonNode.Parse("{\"completed\":0,\"idSeason\":1,\"guildBattleRanking\":[{\"rank\":1,\"gLevel\":2,\"gName\":\"Rivals\",\"uLevel\":5,\"uName\":\"Rival\",\"coin\":30,\"attack\":1,\"defense\":0,\"members\":1}]}");
				panel.OnClickBtnGuildRaking();
				world.RunUntil(() => world.Find<GuildBattleRankingListItem>() != null);

				GuildBattleRankingListItem row = world.Find<GuildBattleRankingListItem>();
				Assert.Equal("1", PrefabWiring.Text(row, "m_RankingText"));
				// A row holds the guild's level and name, then its master's level and name.
				Assert.Equal(new[] { "2 Rivals", "5 Rival" }, row.GetComponentsInChildren<NameLevelInfoItem>(false).Select(item => PrefabWiring.Text(item, "m_LevelText") + " " + PrefabWiring.Text(item, "m_NameText")));
			}
		}

		// The attack on the living slot (its giant with tower 1 at level 2): its hero form shows the slot's tower, and its
		// start loads the guild battle; the battle runs to its time limit and the damage on the slot's giant goes to the server.
		// Its result shows the guild battle item, which the same result popup hides for a later stage battle.
		[Fact]
		public void TheAttackOnASlotStartsTheGuildBattle()
		{
			// Target slot 1 holds tower 1 at level 2, which the formation panel's tower item
			// shows.
			using (GameWorld world = GameWorld.StartToLobby(account => account["targetGuildBattleData"]["giantSlot"]["1"]["tower"] = JsonNode.Parse("{\"1\":{\"idTower\":1,\"level\":2}}")))
			{
				GameFormEditPanel form = AttackForm(world);
				// The tower's level comes through COMMON_LEVEL_NOSIZE with 2.
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL_NOSIZE, 2), PrefabWiring.Text(world.Find<GameTowerListItem>(), "m_TextLevel"));
				form.OnClickStartButton();
				PvpBattle.Plays(world);
				GameResultPopup popup = StageBattle.PlayToTheResult(world);

				// The stage kept on the device is typed as a guild battle.
				Assert.Equal((int)InStageInfoType.GuildBattle, DeviceSaveManager.Inst.LoadInStageInfoData().Type);
				JsonObject sent = world.Server.Received.Last(p => (string)p["cmd"] == "resultGuildBattle");
				// Value 1 is the attacked slot, like the episode's value from GetEpData in the
				// rule tests.
				Assert.Equal(1, (int)sent["param"]["value"]);
				// The saved deck starts with heroes 1 and 2, then an empty place as 0.
				Assert.Equal(new[] { 1, 2, 0 }, sent["param"]["formation"]["saveDeck"].AsArray().Take(3).Select(n => (int)n));
				Assert.True(PrefabWiring.Get<GuildBattleResultItem>(popup, "m_GuildBattleResultItem").gameObject.activeSelf);

				// Back in the guild base and, by its back button, in the lobby: a stage battle's result, in the same popup, shows no guild battle item.
				popup.OnClickReturnButton();
				// Return must reload the guild base and bring its battle panel back before Escape
				// can act as its back button.
				world.RunUntil(() => BaseOperatorUnit.instance.sceneType == PlaySceneType.GuildBase && BaseOperatorUnit.instance.IsLoaded()
					&& PanelManager.IsShowCurrentPanel(PanelType.GuildBattle) && !PanelManager.inst.isShowingPanel);
				// Escape acts as the back button: from the guild battle it goes to the guild base,
				// then to the lobby.
				PlayerHost.PressKey(KeyCode.Escape);
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.GuildBase) && !PanelManager.inst.isShowingPanel);
				PlayerHost.PressKey(KeyCode.Escape);
				world.RunUntil(() => PlayerHost.loadedScenes.Last() == SceneName.Lobby && BaseOperatorUnit.instance.IsLoaded());
				StageBattle.Start(world);
				// The stage battle reuses the same result popup object, so the guild battle item
				// must be hidden again for it.
				Assert.Same(popup, StageBattle.PlayToTheResult(world));
				Assert.False(PrefabWiring.Get<GuildBattleResultItem>(popup, "m_GuildBattleResultItem").gameObject.activeSelf);
			}
		}

		// Hero 2, broken in a guild battle an hour ago, is not taken: the attack's start refuses the form and loads nothing.
		[Fact]
		public void AnAttackFormWithABrokenHeroDoesNotStart()
		{
			// brokenTime is in milliseconds. An hour ago, hero 2 still counts as broken.
			using (GameWorld world = GameWorld.StartToLobby(account => account["heroes"]["2"]["brokenTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - 3600000))
			{
				GameFormEditPanel form = AttackForm(world);

				form.OnClickStartButton();

				// The refusal shows as a slide message; the scene stays in the guild base and no
				// stage is saved on the device.
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.COMMON_INCLUDE_DISABLE_HERO), PrefabWiring.SlideMessage());
				Assert.Equal(PlaySceneType.GuildBase, BaseOperatorUnit.instance.sceneType);
				Assert.False(DeviceSaveManager.Inst.IsSavedInStageInfoData());
			}
		}

		// The battle tower is upgraded off season only (the shipped guild battle season runs from 2024).
		[Fact]
		public void TheBattleTowerIsUpgradedOffSeason()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				Tab(GoToGuildBattle(world), 2);   // the upgrade page
				GuildBattleSubPageUpgrade page = world.Find<GuildBattleSubPageUpgrade>();
				// The battle tower's current and next member counts, levels 1 and 2.
				Assert.Equal("1", PrefabWiring.Text(page, "m_TextCurrentMemberCount"));
				Assert.Equal("2", PrefabWiring.Text(page, "m_TextNextMemberCount"));

				page.OnClickUpgrade();
				// During the season, the click only shows this message and sends nothing.
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_CANNOT_UPGRADE_ON_GUILD_BATTLE), PrefabWiring.SlideMessage());

				// The server clock is set to a time off season, so the next click sends the
				// upgrade.
				GiantHandler.Inst.evtTime(Account.J("{'time':1700000000000}"));
				// The reply raises building 7, the battle tower, to level 2. The page then shows 2
				// members.
				world.Server.SetReply("upgradeGuildBuilding", Replies.Update("upgradeGuildBuilding", "{'guildData':{'building':{'7':{'level':2}}}}"));
				page.OnClickUpgrade();
				world.RunUntil(() => PrefabWiring.Text(page, "m_TextCurrentMemberCount") == "2");
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "upgradeGuildBuilding" && (int)p["param"]["idBuilding"] == 7);
			}
		}

		// Before the guild is placed in the battle, a click on an empty defence slot opens the defence setting for it: a
		// giant's row shows the giant's info, whose select button picks it for the slot, sent as the setting closes.
		[Fact]
		public void AnEmptyDefenceSlotOpensTheDefenceSetting()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				// Placement 0 is before the guild is placed, the only time an empty slot opens the
				// setting.
				world.Server.Account["guildBattleData"]["placement"] = 0;
				Tab(GoToGuildBattle(world), (int)GuildBattleTabType.GuildBattle);
				world.RunUntil(() => world.Find<GuildBattleGiantSlotListItem>() != null);

				// Slots are found by their shown index, here slot 3.
				Array.Find(UnityEngine.Object.FindObjectsOfType<GuildBattleGiantSlotListItem>(), slot => PrefabWiring.Text(slot, "m_IndexText") == "3").OnClickSlot();
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.GuildBattleDefenseSetting) && !PanelManager.inst.isShowingPanel);

				world.Find<GuildBattleDefenseSettingPanel>().GetComponentInChildren<GiantListItem>(false).OnClickBtn_Touch();
				GiantAndTowerInfoItem info = world.Find<GiantAndTowerInfoItem>();
				Assert.True(PrefabWiring.Get<GameObject>(info, "m_ButtonObject").activeSelf);
				info.OnClickSelectButton();
				// The setting is sent only when its panel is popped, not when the giant is
				// selected.
				PanelManager.inst.PopPanel();
				world.RunUntil(() => world.Server.Received.Any(p => (string)p["cmd"] == "setGiantInSlot"));
				JsonObject sent = world.Server.Received.Single(p => (string)p["cmd"] == "setGiantInSlot");
				// The slot's index and the chosen giant's id.
				Assert.Equal(new[] { 3, 1 }, new[] { (int)sent["param"]["slotIndex"], (int)sent["param"]["idGiant"] });
			}
		}

		// The admin's edit of the defence order, two giants placed: a slot selected and the order saved, the next edit's
		// first tap selects its slot, and swaps nothing with the slot selected before the save.
		[Fact]
		public void SavingTheDefenceOrderLeavesNoSlotSelected()
		{
			using (GameWorld world = GameWorld.StartToLobby(account =>
			{
				account["guildBattleData"]["placement"] = 0;
				account["guildBattleData"]["giantSlot"]["1"] = JsonNode.Parse("{\"idGiant\":1,\"level\":1,\"hp\":1000,\"maxHp\":1000,\"uidUser\":1,\"nickname\":\"Player\"}");
				account["guildBattleData"]["giantSlot"]["2"] = JsonNode.Parse("{\"idGiant\":1,\"level\":1,\"hp\":1000,\"maxHp\":1000,\"uidUser\":5,\"nickname\":\"Ally\"}");
			}))
			{
				Tab(GoToGuildBattle(world), (int)GuildBattleTabType.GuildBattle);
				world.RunUntil(() => world.Find<GuildBattleGiantSlotListItem>() != null);
				GuildBattleSubPageFormation page = world.Find<GuildBattleSubPageFormation>();
				Func<string, GuildBattleGiantSlotListItem> slot = index => Array.Find(UnityEngine.Object.FindObjectsOfType<GuildBattleGiantSlotListItem>(), item => PrefabWiring.Text(item, "m_IndexText") == index);

				// The first modify press starts the edit; the second saves the order with
				// modifyGiantOrderInSlot.
				page.OnClickBtnModify();
				slot("1").OnClickSlot();
				Assert.True(PrefabWiring.Get<GameObject>(slot("1"), "m_SelectObj").activeSelf);
				page.OnClickBtnModify();
				// The save request must have gone and returned before the next edit starts.
				world.RunUntil(() => world.Server.Received.Any(p => (string)p["cmd"] == "modifyGiantOrderInSlot") && !GiantHandler.Inst.isRequesting);

				page.OnClickBtnModify();
				slot("2").OnClickSlot();
				// Slot 1 still holds user 1 and slot 2 user 5, so the tap swapped nothing.
				Assert.Equal(new long[] { 1, 5 }, new[] { 1, 2 }.Select(index => AccountDataStore.instance.guildBattleData.saveGiantSlotDic[index]));
				Assert.Equal(new[] { "Player", "Ally" }, new[] { "1", "2" }.Select(index => PrefabWiring.Text(slot(index), "m_NicknameText")));
				// Only the slot tapped in the new edit is selected.
				Assert.Equal(new[] { false, true }, new[] { "1", "2" }.Select(index => PrefabWiring.Get<GameObject>(slot(index), "m_SelectObj").activeSelf));
			}
		}

		// An enemy guild's card dealt by a search opens its target panel with the guild's defender.
		[Fact]
		public void AnEnemyGuildCardOpensItsTargetPanel()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				// Area 1 deals one category-20 card for guild g2.
				world.Server.Account["areas"]["1"] = JsonNode.Parse("{\"count\":1,\"eps\":{\"0\":{\"category\":20,\"gid\":\"g2\",\"name\":\"Rivals\",\"level\":2}}}");
				ExplorationMainPanel exploration = PrefabWiring.Panel<ExplorationMainPanel>();
				PanelManager.inst.PushPanel(PanelType.ExplorationMain, false, 1, true, false, false);
				world.RunUntil(() => !PanelManager.inst.isShowingPanel);
				PrefabWiring.Get<ExplorationButtonItem>(exploration, "m_ExplorationButtonItem").OnClickButton();
				// The click waits for the card's tween to end.
				world.RunUntil(() => exploration.explorationCardItems.Count == 1 && !exploration.explorationCardItems[0].rectTransformRef.IsDOAnimation());

				exploration.explorationCardItems[0].OnClickItem();
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.GuildTarget) && !PanelManager.inst.isShowingPanel);

				// The detail request carries the card's gid.
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "getTargetGuildDetailInfo" && (string)p["param"]["gid"] == "g2");
				GuildTargetPanel target = world.Find<GuildTargetPanel>();
				Assert.Equal("Rivals", PrefabWiring.Text(target, "m_GuildNameText"));
				Assert.Contains(target.GetComponentsInChildren<STText>(false), text => text.text == "Rival");
			}
		}
	}

	// The guild battle's rules: slots by status, a member's slot, broken giants, the attack's battle data.
	[Collection("Player")]
	public class GuildBattleRuleTests
	{
		readonly AccountDataStore ads = Account.New();

		[Fact]
		public void SlotsCountByStatus()
		{
			// A slot with a giant and status 0 is alive. Status 0 without a giant is empty.
			// Statuses 1 and 2 both count as defeat. Two slots hold a giant.
			ads.guildBattleData.UpdateValues(Account.J("{'giantSlot':{'1':{'idGiant':1,'status':0},'2':{'idGiant':0,'status':0},'3':{'idGiant':1,'status':1},'4':{'idGiant':0,'status':2}}}"), false);
			GuildBattleData battle = ads.guildBattleData;

			Assert.Equal(1, battle.GetSlotStatusCount(GiantSlotStatus.Alive));
			Assert.Equal(1, battle.GetSlotStatusCount(GiantSlotStatus.Empty));
			Assert.Equal(2, battle.GetSlotStatusCount(GiantSlotStatus.Defeat));
			Assert.Equal(2, battle.GetGiantCount());
		}

		[Fact]
		public void AMembersSlotIsFoundByUserElseAnEmptySlot()
		{
			long me = GiantHandler.Inst.GetUidUser();
			ads.guildBattleData.UpdateValues(Account.J("{'giantSlot':{'1':{'idGiant':1,'uidUser':" + (me + 5) + ",'tower':{'1':{'idTower':1,'level':1}}},'2':{'idGiant':1,'uidUser':" + (me + 6) + ",'tower':{'1':{'idTower':0}}}}}"), false);
			GuildBattleData battle = ads.guildBattleData;

			Assert.Same(battle.giantSlot[2], battle.GetGiantSlotByUidUser(me + 6));
			// An unknown user gets an empty slot with uidUser 0, never null.
			GiantSlot none = battle.GetGiantSlotByUidUser(me + 7);
			Assert.Equal(0, none.uidUser);
			Assert.Equal(GiantSlotStatus.Empty, none.GetSlotStatus());
			// Slot 2's tower has idTower 0, so the battle has an empty tower slot.
			Assert.True(battle.HasEmptyTowerSlot());
			// No slot is the player's yet.
			Assert.False(battle.CheckRegisterMySelf());

			// The update changes only slot 2's user; its giant and tower stay.
			battle.UpdateValues(Account.J("{'giantSlot':{'2':{'uidUser':" + me + "}}}"), false);
			Assert.True(battle.CheckRegisterMySelf());
			battle.LoadGiantList();
			Assert.Equal(me, battle.saveGiantSlotDic[2]);
			// LoadGiantList maps each slot index to its user, including slots the player does not
			// hold.
			Assert.Equal(me + 5, battle.saveGiantSlotDic[1]);
		}

		[Fact]
		public void BrokenGiantsAreKeptPerUser()
		{
			long me = GiantHandler.Inst.GetUidUser();
			// Broken giants are kept under the user id, then the giant id.
			ads.guildBattleData.UpdateValues(Account.J("{'brokenGiant':{'" + me + "':{'1':1700000000000},'" + (me + 1) + "':{'2':1700000000000}}}"), false);

			Assert.True(ads.guildBattleData.IsBrokenGiant(me, 1));
			Assert.False(ads.guildBattleData.IsBrokenGiant(me, 2));
			// The store's check uses the player's own user, so the other user's giant 2 does not
			// count.
			Assert.True(ads.IsBrokenGiant(1));
			Assert.False(ads.IsBrokenGiant(2));

			// ClearData drops the broken list with the rest.
			ads.guildBattleData.ClearData();
			Assert.False(ads.IsBrokenGiant(1));
		}

		[Fact]
		public void AttackOnASlotIsAGuildBattleEpisode()
		{
			ads.targetGuildBattleData.UpdateValues(Account.J("{'gid':'g2'}"), false);

			GiantEPData ep = ads.targetGuildBattleData.GetEpData(3);

			// An attack on a slot is a category-22 episode on the target guild's gid, with the
			// slot number as its value.
			Assert.Equal(22, ep.category);
			Assert.Equal("g2", ep.gid);
			Assert.Equal(3, ep.value);
		}
	}
}
