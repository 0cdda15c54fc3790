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
		// The panel's list prefab holds one page object a tab (GiantTowerTabType), so does the panel.
		static void WireDetailPanel(BaseDetailPanel panel)
		{
			GiantAndTowerList list = PlayerHost.CreatePrefab<GiantAndTowerList>();
			Set(list, "m_TabPageObjs", new GameObject[] { new GameObject("GiantPage"), new GameObject("TowerPage") });
			Whole<TowerListItem>(Get<UITowerListHandler>(list, "m_TowerListHandler"), "m_CharListItemPrefab");
			Set(panel, "m_GiantAndTowerListPrefab", list.gameObject);
			Set(panel, "m_Objs_Page", new GameObject[] { new GameObject("Giant"), new GameObject("Tower") });
		}

		[Fact]
		public void LevelUpTheSelectedTower()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				BaseTests.GoToBase(world);
				BaseDetailPanel panel = Panel<BaseDetailPanel>();
				WireDetailPanel(panel);
				UIBaseDetailTowerPageHandler page = Get<UIBaseDetailTowerPageHandler>(panel, "m_TowerPageHandler");
				PanelManager.inst.PushPanel(PanelType.DetailGiantAndTower, false, GiantTowerTabType.Tower);
				world.RunUntil(() => page.currentItemID == 1);

				// The tower's level-up page with the item the list selected (the page handler's own
				// UpdateSubPage has no page index after Init); its three cost slots.
				TowerListItem tower = Get<TowerListItem>(page, "m_SelectedItem");
				UITowerSubPageHandler levelUp = PlayerHost.CreatePrefab<UITowerSubPageHandler>("TowerLevelUp");
				levelUp.transform.SetParent(page.transform, false);
				Items<UICostButtonLinker>(levelUp, "m_LevelUpCosts", 3);
				levelUp.SetData(tower);
				Assert.Equal(1000, Get<UICostButtonLinker[]>(levelUp, "m_LevelUpCosts")[0].GetCostValue);

				// The server's answer: level 2 for 1000 gold.
				world.Server.Account["towers"]["1"]["level"] = 2;
				world.Server.Account["user"]["gold"] = 4000;
				levelUp.OnClickBtn_LevelUp();

				world.RunUntil(() => tower.GetLevel() == 2);
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "levelUpTower" && (int)p["param"]["idTower"] == 1 && (int)p["param"]["isCash"] == 0);
				Assert.Equal(2, AccountDataStore.instance.towers[1].level);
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
				Assert.True(Tower(1, 1, true).IsCanUnlock());
				Assert.False(Tower(2, 1, true).IsCanUnlock());
				Assert.False(Tower(1, 1).IsCanUnlock());

				Assert.True(Tower(1, 1).isLevelUpNotification);
				Assert.False(Tower(1, 10).isLevelUpNotification);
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
				Assert.Equal(new[] { 4, 1, 3, 2 }, towers.ConvertAll(tower => tower.idTower).ToArray());
			}
		}
	}
}
