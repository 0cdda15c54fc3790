using System;
using UnityEngine;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J08 giants and towers: the base's giant and tower panel, its list and the tower's level-up page.
	[Collection("Player")]
	public class GiantTowerTests
	{
		/// <summary>
		/// Reads the level page's level label. The asserts compare it with the data table's
		/// COMMON_LEVEL text for the expected level, with 45 passed as the table's third argument.
		/// </summary>
		static string LevelText(UICharacterSubPageHandler levelPage)
		{
			return Get<UnityEngine.UI.Text>(levelPage, "m_LevelText").text;
		}

		// The base's giant building opens the panel on the giant page: the selected giant's level page at
		// once. Its level costs more dark ether than the player has: the cost popup pays the rest in cash.
		// The list's tower tab opens the tower page on its level page.
		[Fact]
		public void LevelUpAGiantAndATowerFromTheGiantBuilding()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				BaseTests.GoToBase(world);
				BaseDetailPanel panel = Panel<BaseDetailPanel>();
				BaseTests.TapBuilding(world, BUILDING.GIANTBUILDING, BaseNavigationButtonType.GiantTowerSetting);
				UIBaseDetailGiantPageHandler giantPage = Get<UIBaseDetailGiantPageHandler>(panel, "m_GiantPageHandler");
				// Giant 1 must be selected and no panel may still be showing. Only then is the
				// level page in the scene for Find to return.
				world.RunUntil(() => giantPage.currentItemID == 1 && !PanelManager.inst.isShowingPanel);

				UIGiantSubPageHandler giantLevel = world.Find<UIGiantSubPageHandler>();
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL, 1, 45), LevelText(giantLevel));
				// Its stat button opens the giant's stats: a row a parent and child stat, as the page's stat text shows them.
				giantLevel.OnClickBtn_Stat();
				world.RunUntil(() => world.Find<UICharacterStatHandler>() != null);
				HeroStatusInfoLinker[] rows = world.Find<UICharacterStatHandler>().GetComponentsInChildren<HeroStatusInfoLinker>();
				// The giant's stat page builds 11 rows, and each row must have filled its text.
				Assert.Equal(11, rows.Length);
				Assert.All(rows, row => Assert.NotEmpty(row.GetComponent<UnityEngine.UI.Text>().text));
				foreach (CHILD_STAT stat in new[] { CHILD_STAT.PHYSICAL, CHILD_STAT.MAGICAL, CHILD_STAT.MAX_HP })
				{
					// A row is picked by its stat type and stat number. The page's stat text wraps
					// each value as ">value</color>", so the row's text must sit inside it.
					HeroStatusInfoLinker row = Array.Find(rows, r => Get<STAT_TYPE>(r, "m_StatType") == STAT_TYPE.CHILD_STAT && Get<int>(r, "m_Stat") == (int)stat);
					Assert.Contains(">" + row.GetComponent<UnityEngine.UI.Text>().text + "</color>", Text(giantLevel, "m_StatText"));
				}
				// The server's answer: level 2, the dark ether spent.
				world.Server.Account["giants"]["1"]["level"] = 2;
				// The reply leaves no dark ether, so the HUD reaching "0" below shows that the
				// reply reached the player data.
				world.Server.Account["baseData"]["darkether"] = 0;
				giantLevel.OnClickBtn_LevelUp();
				// Button 0 of the cost popup pays the missing dark ether in cash, which is why the
				// request below carries isCash 1.
				world.Find<SystemTwoButtonCostRewardPopup>().OnClickButton(0);

				world.RunUntil(() => AccountDataStore.instance.giants[1].level == 2);
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "etherLevelUpGiant" && (int)p["param"]["idGiant"] == 1 && (int)p["param"]["isCash"] == 1);
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL, 2, 45), LevelText(giantLevel));
				// The base's HUD counts down to the dark ether left.
				PlayerDataCallbackLinker darkEther = Array.Find(UnityEngine.Object.FindObjectsOfType<PlayerDataCallbackLinker>(), hud => hud.name == "DarkEther");
				world.RunUntil(() => Text(darkEther, "m_Text") == "0");

				// The tower tab; its level page with the tower the list selected, level 2 for 1000 gold.
				UIBaseDetailTowerPageHandler towerPage = Get<UIBaseDetailTowerPageHandler>(panel, "m_TowerPageHandler");
				Get<GiantAndTowerList>(panel, "m_GiantAndTowerList").OnPressTab((int)GiantTowerTabType.Tower);
				world.RunUntil(() => towerPage.currentItemID == 1);
				UITowerSubPageHandler towerLevel = world.Find<UITowerSubPageHandler>();
				// The first cost button shows the level-up's gold cost.
				Assert.Equal(1000, Get<UICostButtonLinker[]>(towerLevel, "m_LevelUpCosts")[0].GetCostValue);
				world.Server.Account["towers"]["1"]["level"] = 2;
				// The reply's gold is what the store keeps, so 4000 is asserted at the end
				// whatever the cost.
				world.Server.Account["user"]["gold"] = 4000;
				towerLevel.OnClickBtn_LevelUp();

				world.RunUntil(() => AccountDataStore.instance.towers[1].level == 2);
				// Gold covers the tower's cost, so this level-up is sent with isCash 0.
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "levelUpTower" && (int)p["param"]["idTower"] == 1 && (int)p["param"]["isCash"] == 0);
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL, 2, 45), LevelText(towerLevel));
				Assert.Equal(4000, AccountDataStore.instance.user.gold);
			}
		}

		// ---- the tower rules of the list (GiantTowerData) ----

		static GiantTowerData Tower(int idTower, int level, bool isLocked = false)
		{
			return new GiantTowerData { idTower = idTower, level = level, isLocked = isLocked };
		}

		// A locked tower can be bought once the hall has its level and the gold is there; an owned one never.
		// The level-up mark wants the next level to exist (10 is the last) and its cost (gold 5000).
		[Fact]
		public void UnlockAndLevelUpNeedHallLevelAndCost()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				// Only tower 1's unlock level is within the hall's level; tower 2's is not, even
				// though both are locked.
				Assert.True(Tower(1, 1, true).IsCanUnlock());
				Assert.False(Tower(2, 1, true).IsCanUnlock());
				Assert.False(Tower(1, 1).IsCanUnlock());

				Assert.True(Tower(1, 1).isLevelUpNotification);
				Assert.False(Tower(1, 10).isLevelUpNotification);
				// 999 is under the 5000 gold cost, so the mark goes even with a next level left.
				AccountDataStore.instance.user.tGold = 999;
				Assert.False(Tower(1, 1).isLevelUpNotification);
			}
		}

		// The list's order: owned towers by level downwards then id, locked ones after.
		[Fact]
		public void SortPutsOwnedTowersByLevelBeforeLockedOnes()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				System.Collections.Generic.List<GiantTowerData> towers = new System.Collections.Generic.List<GiantTowerData> { Tower(2, 1, true), Tower(3, 2), Tower(4, 5), Tower(1, 2) };
				towers.Sort(GiantTowerData.Sort);
				// Tower 4 comes first at level 5. Towers 1 and 3 follow, both at level 2, by id
				// upwards. Locked tower 2 comes last, whatever its level.
				Assert.Equal(new[] { 4, 1, 3, 2 }, towers.ConvertAll(tower => tower.idTower).ToArray());
			}
		}
	}
}
