using System;
using UnityEngine;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J09 cores: the core panel's list and its sub pages.
	[Collection("Player")]
	public class CoreTests
	{
		// The panel's page as its prefab holds it: the core list prefab and one sub page prefab a tab
		// (CoreDetailPageSubTabType): the info page shows a core's info item, the enchant page its
		// slots; the sale page's picked-core items show a core list item.
		static UICoreDetailPageHandler CorePage()
		{
			UICoreDetailPageHandler page = Get<UICoreDetailPageHandler>(Panel<CoreDetailPanel>(), "m_CorePageHandler");
			Prefab<CoreList>(page, "m_CoreListPrefab");
			UICoreInfoSubPageHandler info = PlayerHost.CreatePrefab<UICoreInfoSubPageHandler>();
			CoreInfoForPopupItem infoItem = PlayerHost.CreatePrefab<CoreInfoForPopupItem>();
			Prefab<CoreListItem>(infoItem, "m_CoreListItemPrefab");
			Prefab<CoreInfoItem>(Get<STPrefabGenerator>(infoItem, "m_CoreInfoPrefabGenerator"), "m_Prefab");
			Set(info, "m_InfoItemPrefab", infoItem.gameObject);
			UICoreEnchantSubPage enchant = PlayerHost.CreatePrefab<UICoreEnchantSubPage>();
			CoreSlotItem slot = PlayerHost.CreatePrefab<CoreSlotItem>();
			Prefab<CoreListItem>(Get<STPrefabGenerator>(slot, "m_CoreListItemGenerator"), "m_Prefab");
			Set(enchant, "m_CoreSlotItemPrefab", slot.gameObject);
			UICoreSaleSubPage sale = PlayerHost.CreatePrefab<UICoreSaleSubPage>();
			Prefab<CoreListItem>(Get<STPrefabGenerator>(Get<CoreSaleListItem>(sale, "m_SaleCoreItemPrefab"), "m_CoreListItemGenerator"), "m_Prefab");
			Set(page, "m_SubPageHandlers", new UICharacterSubPageHandler[5]);
			Set(page, "m_SubPagePrefabs", new GameObject[] { info.gameObject, enchant.gameObject, null, null, sale.gameObject });
			return page;
		}

		static CoreListItem ListItem(int idCore)
		{
			return Array.Find(UnityEngine.Object.FindObjectsOfType<CoreListItem>(), item => item.coreData != null && item.coreData.idCore == idCore);
		}

		// The panel opens on its info page with the list's first core; the core's enchant button opens
		// the enchant page with that core as the base; the sale tab sells a core.
		[Fact]
		public void MoveFromACoresInfoToEnchantAndSellOnTheSalePage()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				UICoreDetailPageHandler page = CorePage();
				PanelManager.inst.PushPanel(PanelType.Core);
				world.RunUntil(() => !PanelManager.inst.isShowingPanel && world.Find<CoreInfoForPopupItem>() != null);
				CoreInfoForPopupItem info = world.Find<CoreInfoForPopupItem>();
				int idCore = info.coreData.idCore;
				Assert.True(Get<GameObject>(ListItem(idCore), "m_InfoSelectObj").activeSelf);

				info.OnClickEnchantButton();
				world.RunUntil(() => !PanelManager.inst.isShowingPanel);
				Assert.Equal((int)CoreDetailPageSubTabType.Enchant, page.currentTabIndex);
				Assert.Equal(idCore, Get<int>(world.Find<UICoreEnchantSubPage>(), "m_IDBaseCore"));

				page.OnClickBtn_Tab((int)CoreDetailPageSubTabType.Sale);
				world.RunUntil(() => ListItem(2) != null);
				ListItem(2).OnClickItem();
				UICoreSaleSubPage sale = world.Find<UICoreSaleSubPage>();
				Assert.Contains(">1</color> / ", Text(sale, "m_CountText"));

				// The server's answer: the core is gone, its price paid.
				world.Server.Account["core"]["inventory"]["2"] = null;
				world.Server.Account["user"]["gold"] = 5010;
				sale.OnClickSaleButton();

				world.RunUntil(() => ListItem(2) == null);
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "saleCore" && p["param"]["idCores"].ToJsonString() == "[2]");
				Assert.False(AccountDataStore.instance.core.inventory.ContainsKey(2));
				Assert.Equal(5010, AccountDataStore.instance.user.gold);
				Assert.Contains(">0</color> / ", Text(sale, "m_CountText"));
			}
		}

		// The info page shows a core's actions: the smelt for the unique core (core 3), not for a hero core.
		[Fact]
		public void TheSmeltButtonShowsForAUniqueCore()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				UICoreDetailPageHandler page = CorePage();
				// The info page's prefab: its core info item, which shows the core with a core list item and a
				// core info item, and that one the core's stats with a stat list (one row a stat).
				UICoreInfoSubPageHandler info = PlayerHost.CreatePrefab<UICoreInfoSubPageHandler>();
				CoreInfoForPopupItem infoItem = PlayerHost.CreatePrefab<CoreInfoForPopupItem>();
				Prefab<CoreListItem>(infoItem, "m_CoreListItemPrefab");
				CoreInfoItem coreInfo = PlayerHost.CreatePrefab<CoreInfoItem>();
				StatNormalInfoItem stats = PlayerHost.CreatePrefab<StatNormalInfoItem>();
				Items<StatNormalInfoRawItem>(stats, "m_StatInfoRawItems", 1);
				Set(coreInfo, "m_StatInfoPrefab", stats.gameObject);
				Set(Get<STPrefabGenerator>(infoItem, "m_CoreInfoPrefabGenerator"), "m_Prefab", coreInfo.gameObject);
				Set(info, "m_InfoItemPrefab", infoItem.gameObject);
				Get<GameObject[]>(page, "m_SubPagePrefabs")[(int)CoreDetailPageSubTabType.Info] = info.gameObject;
				PanelManager.inst.PushPanel(PanelType.Core);
				world.RunUntil(() => !PanelManager.inst.isShowingPanel);
				page.OnClickBtn_Tab((int)CoreDetailPageSubTabType.Sale);
				page.OnClickBtn_Tab((int)CoreDetailPageSubTabType.Info);
				world.RunUntil(() => ListItem(3) != null);

				ListItem(3).OnClickItem();
				CoreInfoForPopupItem item = world.Find<CoreInfoForPopupItem>();
				Assert.Equal("Heart of the Giant", item.coreData.name);
				Assert.True(Get<STButton>(item, "m_SmeltButton").gameObject.activeSelf);
				ListItem(2).OnClickItem();
				Assert.False(Get<STButton>(item, "m_SmeltButton").gameObject.activeSelf);
			}
		}

		// ---- the rules the core lists rest on ----

		const int Equipped = 1 << 13, Locked = 1 << 14;

		static GiantCoreData Core(int evo, int rank, int enchant, bool isLocked, bool isEquipped)
		{
			return new GiantCoreData { idCore = 50, idDtCore = 1, evo = evo, rank = rank, enchant = enchant, lockup = isLocked ? 1 : 0, useHero = isEquipped ? 1 : 0 };
		}

		// What a core lacks to be picked in a list that judges the core itself (GiantCoreData.GetEnableSelectFlag).
		[Fact]
		public void SelectFlagsOfTheCoreItself()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				GiantCoreData lockedEquipped = Core(1, 1, 0, true, true);
				Assert.Equal(Locked | Equipped, lockedEquipped.GetEnableSelectFlag(CoreListType.Sale));
				Assert.Equal(0, lockedEquipped.GetEnableSelectFlag(CoreListType.Normal));
				Assert.Equal(0, Core(1, 1, 0, false, false).GetEnableSelectFlag(CoreListType.Sale));

				// enchant base: not at the enchant cap (10); evolution base: at the cap, and not at both evo (3) and rank (5) caps
				Assert.Equal(0, Core(1, 1, 9, false, false).GetEnableSelectFlag(CoreListType.CoreEnchantBase));
				Assert.Equal(1 << 7, Core(1, 1, 10, false, false).GetEnableSelectFlag(CoreListType.CoreEnchantBase));
				Assert.Equal(1 << 9, Core(1, 1, 9, false, false).GetEnableSelectFlag(CoreListType.CoreEvolutionBase));
				Assert.Equal(0, Core(3, 4, 10, false, false).GetEnableSelectFlag(CoreListType.CoreEvolutionBase));
				Assert.Equal(1 << 8, Core(3, 5, 10, false, false).GetEnableSelectFlag(CoreListType.CoreEvolutionBase));

				// synthesis base: evo 2 at least, and neither locked nor equipped
				Assert.Equal((1 << 17) | Equipped, Core(1, 1, 0, false, true).GetEnableSelectFlag(CoreListType.CoreSynthesisBase));
				Assert.Equal(0, Core(2, 1, 0, false, false).GetEnableSelectFlag(CoreListType.CoreSynthesisBase));
			}
		}

		// A material is judged against the base core of the list (the account's core 2: evo 1).
		[Fact]
		public void SelectFlagsOfAMaterialAgainstItsBase()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				Assert.Equal(0, Core(1, 1, 0, false, false).GetEnableSelectFlag(CoreListType.CoreEnchantMaterial, false, 2));
				Assert.Equal(1 << 15, Core(2, 1, 0, false, false).GetEnableSelectFlag(CoreListType.CoreEnchantMaterial, false, 2));
				Assert.Equal(1 << 16, Core(1, 1, 0, false, false).GetEnableEnchantMaterialFlag(Core(3, 1, 0, false, false)));

				// locked or equipped materials are refused, unless the caller leaves that check out
				Assert.Equal(Locked, Core(1, 1, 0, true, false).GetEnableSelectFlag(CoreListType.CoreEnchantMaterial, false, 2));
				Assert.Equal(0, Core(1, 1, 0, true, false).GetEnableSelectFlag(CoreListType.CoreEnchantMaterial, true, 2));

				// an evolution material has the base's evo, the enchant cap and (not being a "mighty" core) the base's character
				Assert.Equal((1 << 9) | (1 << 12), Core(1, 1, 0, false, false).GetEnableSelectFlag(CoreListType.CoreEvolutionMaterial, false, 2));
				// a random-evolution material: another evo than the base's, and this core is no such material in the data
				Assert.Equal((1 << 10) | (1 << 4), Core(2, 1, 10, false, false).GetEnableSelectFlag(CoreListType.CoreRandomEvolutionMaterial, false, 2));
				Assert.Equal(int.MaxValue, Core(1, 1, 0, false, false).GetEnableSelectFlag(CoreListType.CoreEnchantMaterial, false, 99));
			}
		}

		// A tap on a core of a list: an equipped or locked one is refused with its reason where the list forbids it.
		[Fact]
		public void ListItemRefusesEquippedAndLockedCores()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				CoreListItem item = PlayerHost.CreatePrefab<CoreListItem>();

				item.SetData(Core(1, 1, 0, false, true), CoreListType.Sale);
				Assert.False(item.CheckEnableClick());
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.CORE_NOT_SELECT_REASON_13), SlideMessage());

				item.SetData(Core(1, 1, 0, true, false), CoreListType.CoreEnchantMaterial, 2);
				Assert.False(item.CheckEnableClick());
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.CORE_NOT_SELECT_REASON_14), SlideMessage());

				item.SetData(Core(1, 1, 0, true, true), CoreListType.CoreEnchantBase);
				Assert.True(item.CheckEnableClick());
				item.SetData(null);
				Assert.False(item.CheckEnableClick());
			}
		}
	}
}
