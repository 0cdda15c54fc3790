using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace GameTests
{
	// J18 world boss: the last season's reward claimed in the lobby, and the season boss's rules.
	[Collection("Player")]
	public class WorldBossTests
	{
		// The account holds the finished season 1 with its reward not yet taken (shipped data:
		// season 1 is in its reward window, season 2 is on). Back in the lobby, the season
		// update asks the server for that reward.
		[Fact]
		public void BackInTheLobbyTheLastSeasonsRewardIsClaimed()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				// The reply names only cash and season 1's reward flag, and the update merges it
				// into the account.
				world.Server.SetReply("worldBossSeasonReward", Replies.Update("worldBossSeasonReward", "{'user':{'cash':400,'tCash':400,'worldBoss':{'1':{'reward':1}}}}"));

				// Reloading the lobby runs the season update that asks for the reward.
				BaseOperatorUnit.instance.LoadLevel_Async(PlaySceneType.Lobby);
				world.RunUntil(() => AccountDataStore.instance.user.worldBoss[1].reward == 1);

				Assert.Equal(400, AccountDataStore.instance.user.tCash);
				// damageMax 2000 comes from the account as it was before. The update keeps the
				// fields its reply does not name.
				Assert.Equal(2000, AccountDataStore.instance.user.worldBoss[1].damageMax);
				Assert.Equal(2, AccountDataStore.instance.worldBossSeasonInfo.idSeason);
				// the lobby's world boss widget counts down the running season (to 2099, more seconds than an int holds)
				long days = (AccountDataStore.instance.worldBossSeasonInfo.endDate - GiantHandler.Inst.serverTime) / 86400000;
				// 86400000 ms make a day, and the widget's text starts with the day count.
				Assert.StartsWith(days + "", PrefabWiring.Text(PrefabWiring.Get<TimeTextLinker>(world.Find<MainUIWorldBossItem>(), "m_TimeTextLinker"), "m_TimeText"));
			}
		}

		// A world boss card of the running season 2 (its boss's stage 901): the battle runs to its time limit
		// and the damage dealt goes to the server.
		[Fact]
		public void AWorldBossCardsBattleReportsItsDamage()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				// Card 2 of the world boss category starts season 2's boss.
				StageBattle.Start(world, 2, EP_CATEGORY.STAGE_WORLDBOSS);
				StageBattle.PlayToTheResult(world);

				JsonObject sent = world.Server.Received.Last(p => (string)p["cmd"] == "resultWorldBoss");
				Assert.Equal(1, (int)sent["param"]["idSearch"]);
				// The first three deck slots hold heroes 1 and 2 and one empty slot.
				Assert.Equal(new[] { 1, 2, 0 }, sent["param"]["formation"]["saveDeck"].AsArray().Take(3).Select(n => (int)n));
			}
		}

		// Which of a hero slot's or hero row's option icons show.
		static string Marks(Component item)
		{
			// One True or False for each option icon, in icon order.
			return string.Join(" ", PrefabWiring.Get<STImage[]>(item, "m_StatIcons").Select(icon => icon.gameObject.activeSelf));
		}

		// The season 2 boss bans hero 3's role: the formation panel's start refuses a form holding hero 3 and loads nothing.
		[Fact]
		public void AWorldBossFormWithABannedHeroDoesNotStart()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				// The saved world boss form holds heroes 1 and 3.
				StageBattle.SaveForm(GameFormBattleType.WorldBoss, 1, 3);
				GameFormEditPanel form = FormationTests.ShowCard(world, 2, EP_CATEGORY.STAGE_WORLDBOSS);
				// The boss's two options named; hero 1's slot shows the icon of option 1 (its role and group), hero 3's also
				// that of option 2, which bans its role.
				Assert.Equal(new[] { "Physical attack +<color=#FFFFFFFF>10%</color>", "Healers can't join" }, PrefabWiring.Get<WorldBossOptionItem[]>(world.Find<WorldBossInfoItem>(), "m_OptionItems").Select(option => PrefabWiring.Text(option, "m_Desc")));
				Assert.Equal(new[] { "True False", "True True" }, PrefabWiring.Get<System.Collections.Generic.List<GameFormEditCharListItem>>(form, "m_SlotItems").Take(2)
					.Select(slot => Marks(PrefabWiring.Get<GameCharListItem>(slot, "m_GameCharListItem"))));

				form.OnClickStartButton();

				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.COMMON_INCLUDE_DISABLE_HERO), PrefabWiring.SlideMessage());
				// Refused: the game stays in the lobby and saves no stage info.
				Assert.Equal(PlaySceneType.Lobby, BaseOperatorUnit.instance.sceneType);
				Assert.False(DeviceSaveManager.Inst.IsSavedInStageInfoData());

				// The slot's hero list marks its rows the same way.
				PrefabWiring.Get<System.Collections.Generic.List<GameFormEditCharListItem>>(form, "m_SlotItems")[0].OnClickButton();
				// The list rows are checked only once hero 3's row is shown.
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.DeckSetting) && HeroTests.ListItem(3) != null);
				Assert.Equal(new[] { "True False", "True True" }, new[] { 1, 3 }.Select(idHero => Marks(HeroTests.ListItem(idHero))));
			}
		}
	}

	// The season boss: its hp runs down with its season, and its options ban heroes by role.
	[Collection("Player")]
	public class WorldBossRuleTests
	{
		readonly AccountDataStore ads = Account.New();

		[Fact]
		public void SeasonBossHpRunsDownWithItsSeason()
		{
			long now = GiantHandler.Inst.serverTime;
			ads.worldBossSeasonInfo.idSeason = 2;
			ads.worldBossSeasonInfo.startDate = now - 3600000;
			ads.worldBossSeasonInfo.endDate = now + 3 * 3600000;

			// One hour of a four-hour season has gone, so 0.75 of the hp remains. Time passing
			// while the test runs brings it just under.
			Assert.InRange(ads.GetWorldBossData(2).hp, 0.74f, 0.75f);
			// Only the season held in worldBossSeasonInfo gives boss data.
			Assert.Null(ads.GetWorldBossData(1));

			GiantWorldBossData lastSeasons = new GiantWorldBossData();
			lastSeasons.SetSeason(1);
			// A past season's boss has 0 hp.
			Assert.Equal(0f, lastSeasons.hp);
		}

		// Shipped bosses: boss 1 (season 1) bans no one, boss 2 (season 2) bans role 5, hero 3's role.
		[Fact]
		public void HeroesOfABannedRoleAreNotReadyForTheBoss()
		{
			ads.heroes.UpdateValues(Account.J("{'1':{'idHero':1,'level':5,'rank':1,'evo':1},'2':{'idHero':2,'level':3,'rank':1,'evo':1},'3':{'idHero':3,'level':1,'rank':1,'evo':1}}"), true);
			// With no boss, all three heroes are ready.
			Assert.Equal(3, ads.GetEnableBattleHeroCount(null, false));

			ads.worldBossSeasonInfo.idSeason = 2;
			// The season 2 boss bans role 5, which leaves heroes 1 and 2.
			Assert.Equal(2, ads.GetEnableBattleHeroCount(ads.GetWorldBossData(2), false));

			ads.worldBossSeasonInfo.idSeason = 1;
			Assert.Equal(3, ads.GetEnableBattleHeroCount(ads.GetWorldBossData(1), false));
		}
	}
}
