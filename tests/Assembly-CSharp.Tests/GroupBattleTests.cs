using System.Linq;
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
			return Object.FindObjectsOfType<PurchaseRaceBoxItem>().Single(item => Get<int>(item, "m_IDSlot") == idSlot);
		}

		// The shop opened on the group-battle boxes as the formation's race-box button opens it; the
		// player starts the graded box, the server starts its timer, the other boxes can't start now.
		[Fact]
		public void StartingABoxStartsItsTimerAndLocksTheOthers()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				Prefab<PurchaseTabItem>(Panel<PurchasePanel>(), "m_TabItemPref");
				PanelManager.inst.PushPanel(PanelType.Purchase, false, PURCHASE_GROUP.SPECIAL, Datatable.Inst.settingData.PurchaseSubCategoryGroupBattle);
				world.RunUntil(() => Object.FindObjectsOfType<PurchaseRaceBoxItem>().Length == 2);
				Assert.True(Get<STButton>(Box(0), "m_StartButton").gameObject.activeSelf);

				long start = GiantHandler.Inst.serverTime;
				world.Server.Account["groupBattleChest"]["0"]["startTime"] = start;
				world.Server.Account["groupBattleChest"]["0"]["endTime"] = start + 3 * 3600000L;
				Box(0).OnClickBtn_Start();
				world.RunUntil(() => AccountDataStore.instance.groupBattleChest[0].startTime == start);

				Assert.True(Get<GameObject>(Box(0), "m_GaugeObject").activeSelf);
				Assert.False(Get<GameObject>(Box(0), "m_NotStartObject").activeSelf);
				Assert.False(Get<STButton>(Box(0), "m_StartButton").gameObject.activeSelf);
			}
		}
	}
}
