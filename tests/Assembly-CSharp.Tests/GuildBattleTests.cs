using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests
{
	// J14 the guild battle: the guild base's attack button opens the battle on its attack page, which
	// lists the target guilds and shows the first one's defending giant; its attack starts the battle.
	[Collection("Player")]
	public class GuildBattleTests
	{
		[Fact]
		public void AttackPageShowsTheTargetGuildsDefender()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				GuildTests.GoToGuildBase(world);

				world.Find<GuildBasePanel>().OnClickBtnGuildAtk();
				world.RunUntil(() => AccountDataStore.instance.targetGuildBattleData.gid == "g2", 300);
				world.RunFrames(5);

				Assert.True(PanelManager.IsShowCurrentPanel(PanelType.GuildBattle));
				Assert.Contains(UnityEngine.Object.FindObjectsOfType<STText>(), text => text.text == "Rivals");
				Assert.Contains(UnityEngine.Object.FindObjectsOfType<STText>(), text => text.text == "Rival");

				// The attack on the living slot: its hero form, whose start loads the guild battle.
				GameFormEditPanel form = FormationTests.GameFormEditArt();
				StageBattle.SaveForm(GameFormBattleType.GuildBattle, 1, 2);
				world.Find<GuildBattleSubPageJoinEdit>().OnClickBtnFormEdit();
				world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.GameFormEdit) && !PanelManager.inst.isShowingPanel);
				form.OnClickStartButton();
				world.RunUntil(() => PlayerHost.loadedScenes.Last() == SceneName.PreGame);

				Assert.Equal((int)InStageInfoType.GuildBattle, DeviceSaveManager.Inst.LoadInStageInfoData().Type);
				Assert.Equal(1, AccountDataStore.instance.targetGuildBattleData.epData.value);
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
			GiantSlot none = battle.GetGiantSlotByUidUser(me + 7);
			Assert.Equal(0, none.uidUser);
			Assert.Equal(GiantSlotStatus.Empty, none.GetSlotStatus());
			Assert.True(battle.HasEmptyTowerSlot());
			Assert.False(battle.CheckRegisterMySelf());

			battle.UpdateValues(Account.J("{'giantSlot':{'2':{'uidUser':" + me + "}}}"), false);
			Assert.True(battle.CheckRegisterMySelf());
			battle.LoadGiantList();
			Assert.Equal(me, battle.saveGiantSlotDic[2]);
			Assert.Equal(me + 5, battle.saveGiantSlotDic[1]);
		}

		[Fact]
		public void BrokenGiantsAreKeptPerUser()
		{
			long me = GiantHandler.Inst.GetUidUser();
			ads.guildBattleData.UpdateValues(Account.J("{'brokenGiant':{'" + me + "':{'1':1700000000000},'" + (me + 1) + "':{'2':1700000000000}}}"), false);

			Assert.True(ads.guildBattleData.IsBrokenGiant(me, 1));
			Assert.False(ads.guildBattleData.IsBrokenGiant(me, 2));
			Assert.True(ads.IsBrokenGiant(1));
			Assert.False(ads.IsBrokenGiant(2));

			ads.guildBattleData.ClearData();
			Assert.False(ads.IsBrokenGiant(1));
		}

		[Fact]
		public void AttackOnASlotIsAGuildBattleEpisode()
		{
			ads.targetGuildBattleData.UpdateValues(Account.J("{'gid':'g2'}"), false);

			GiantEPData ep = ads.targetGuildBattleData.GetEpData(3);

			Assert.Equal(22, ep.category);
			Assert.Equal("g2", ep.gid);
			Assert.Equal(3, ep.value);
		}
	}
}
