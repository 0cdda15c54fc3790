using System;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J09 cores: the core panel's list and its sub pages.
	[Collection("Player")]
	public class CoreTests
	{
		static UICoreDetailPageHandler CorePage()
		{
			// The page is taken from the panel before the panel is shown, as the callers do.
			return Get<UICoreDetailPageHandler>(Panel<CoreDetailPanel>(), "m_CorePageHandler");
		}

		// The lobby menu's core button opens the panel; then the page's tab.
		static UICoreDetailPageHandler OpenCoreTab(GameWorld world, CoreDetailPageSubTabType tab)
		{
			UICoreDetailPageHandler page = CorePage();
			PlayerHost.Tap(GameWorld.MenuButton("Core"));
			// The tab is clicked only after the panel's transition ends.
			world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.Core) && !PanelManager.inst.isShowingPanel);
			page.OnClickBtn_Tab((int)tab);
			return page;
		}

		static CoreListItem ListItem(int idCore)
		{
			// Returns null when no shown item holds the core, so waiting for null means the core
			// has left the list. Empty items with no core data are skipped.
			return Array.Find(UnityEngine.Object.FindObjectsOfType<CoreListItem>(), item => item.coreData != null && item.coreData.idCore == idCore);
		}

		// The lobby menu's core button opens the panel on its info page with the list's first core; the core's enchant button opens
		// the enchant page with that core as the base, which a material enchants for gold (the result popup shows);
		// with too little gold left for the next, a rare material's warning opens the gold message; the evolution and synthesis
		// tabs show their pages; the sale tab sells a core.
		[Fact]
		public void MoveFromACoresInfoToEnchantAndSellOnTheSalePage()
		{
			// core 1 of evo 2 (the list's first, by evo), enchanted three times, with a stat (CoreStat 1, at level 1) that its
			// enchant raises; core 2 of evo 2, cores 3 and 4 of evo 3; 1000 gold
			using (GameWorld world = GameWorld.StartToLobby(account =>
			{
				JsonNode inventory = account["core"]["inventory"];
				// Option slot 0: stat id 1 at level 1.
				inventory["1"]["option"] = JsonNode.Parse("{\"0\":{\"id\":1,\"lv\":1}}");
				inventory["1"]["evo"] = 2;
				inventory["1"]["enchant"] = 3;
				inventory["2"]["evo"] = 2;
				inventory["3"]["evo"] = 3;
				// A JsonNode can have only one parent, so core 3 is cloned, not assigned. Core 4
				// is then evo 3 like core 3.
				inventory["4"] = inventory["3"].DeepClone();
				account["user"]["gold"] = 1000;
				account["user"]["tGold"] = 1000;
			}))
			{
				UICoreDetailPageHandler page = CorePage();
				PlayerHost.Tap(GameWorld.MenuButton("Core"));
				world.RunUntil(() => !PanelManager.inst.isShowingPanel && world.Find<CoreInfoForPopupItem>() != null);
				CoreInfoForPopupItem info = world.Find<CoreInfoForPopupItem>();
				int idCore = info.coreData.idCore;
				// The info page opens with the list's first core already selected.
				Assert.True(Get<GameObject>(ListItem(idCore), "m_InfoSelectObj").activeSelf);

				info.OnClickEnchantButton();
				world.RunUntil(() => !PanelManager.inst.isShowingPanel);
				Assert.Equal((int)CoreDetailPageSubTabType.Enchant, page.currentTabIndex);
				UICoreEnchantSubPage enchant = world.Find<UICoreEnchantSubPage>();
				Assert.Equal(idCore, Get<int>(enchant, "m_IDBaseCore"));

				// Core 3 as the material, one evolution up (CoreEnchantRate -1: sure to succeed), priced at the fourth enchant's
				// CoreCost (400 gold) times the base's evo, and a rare core (the page asks first); the server's answer: one success,
				// the base core one enchant up, the material gone, the gold taken.
				ListItem(3).OnClickItem();
				// 800 = 400 × the base's evo 2.
				Assert.Equal(800, Get<UICostButtonLinker>(enchant, "m_CostButton").GetCostValue);
				enchant.OnClickEnchantButton();
				// Button 0 accepts the rare core's warning. The request is sent only after it.
				world.Find<SystemTwoButtonPopup>().OnClickButton(0);
				world.RunUntil(() => world.Find<CoreEnchantResultPopup>() != null);
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "enchantCore" && (int)p["param"]["idCore"] == 1 && p["param"]["idMaterialCores"].ToJsonString() == "[3]");
				CoreEnchantResultPopup result = world.Find<CoreEnchantResultPopup>();
				Assert.Equal(AccountDataStore.instance.GetCoreData(1).name, Text(result, "m_CoreNameText"));
				Assert.Equal(4, AccountDataStore.instance.GetCoreData(1).enchant);
				// 1000 − 800 = 200.
				Assert.Equal(200, AccountDataStore.instance.user.tGold);
				// The popup's row of the material plays its success, then the popup ends: the stat changes and the result info show.
				world.RunUntil(() => Get<GameObject>(result, "m_ResultInfoObject").activeSelf);
				CoreEnchantResultListItem row = Assert.Single(UnityEngine.Object.FindObjectsOfType<CoreEnchantResultListItem>());
				Assert.Equal(3, row.GetComponentInChildren<CoreListItem>(false).coreData.idCore);
				// The rate shows 100% because CoreEnchantRate -1 always succeeds.
				Assert.Equal("100% " + Datatable.Inst.GetUIText(UITextEnum.CORE_ENCHANT_RESULT_SUCCESS), Text(row, "m_RateText") + " " + Text(row, "m_ResutText"));
				StatChangeInfoRawItem[] stats = Get<StatChangeInfoRawItem[]>(Get<StatChangeInfoItem>(result, "m_StatInfoItem"), "m_StatInfoRowItems");
				// Only the active rows count: one stat, 111 before and 124 after.
				Assert.Equal(new[] { "111 -> 124" }, Array.ConvertAll(Array.FindAll(stats, stat => stat.gameObject.activeSelf), stat => Text(stat, "m_BeforeText") + " -> " + Text(stat, "m_AfterText")));
				// The skip button is hidden once the effect has ended.
				Assert.False(Get<STButton>(result, "m_SkipButton").gameObject.activeSelf);
				result.OnClickHideButton();
				// The material's list item is gone once the popup has closed.
				world.RunUntil(() => ListItem(3) == null);

				// Core 4 as the next material, priced over the 200 gold left: the warning's OK opens the gold message (a popup of
				// the warning's prefab) and sends nothing.
				ListItem(4).OnClickItem();
				enchant.OnClickEnchantButton();
				// Accepting the warning leads to the gold message, not to a request.
				world.Find<SystemTwoButtonPopup>().OnClickButton(0);
				PopupUI lack = SystemPopupManager.Inst.GetPopup("notenoughgold");
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.COMMON_RESOURCE_LACK, Datatable.Inst.GetItemName(11)), Get<UnityEngine.UI.Text>(lack, "m_BodyTexts").text);
				// Still only the first enchant was sent.
				Assert.Single(world.Server.Received, p => (string)p["cmd"] == "enchantCore");

				// The evolution and synthesis tabs: their pages ask for a base core.
				page.OnClickBtn_Tab((int)CoreDetailPageSubTabType.NormalEvolution);
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.CORE_NORMAL_EVOLUTION_BASE_SELECT_DESC), Text(world.Find<UICoreEvolutionSubPage>(), "m_BaseSelectDescText"));
				page.OnClickBtn_Tab((int)CoreDetailPageSubTabType.Synthesis);
				Assert.True(Get<GameObject>(world.Find<UICoreSynthesisSubPage>(), "m_EmptyObject").activeSelf);

				page.OnClickBtn_Tab((int)CoreDetailPageSubTabType.Sale);
				world.RunUntil(() => ListItem(2) != null);
				ListItem(2).OnClickItem();
				UICoreSaleSubPage sale = world.Find<UICoreSaleSubPage>();
				// One core is selected.
				Assert.Contains(">1</color> / ", Text(sale, "m_CountText"));

				// The server's answer: the core is gone, its price paid.
				world.Server.Account["core"]["inventory"]["2"] = null;
				world.Server.Account["user"]["gold"] = 5010;
				sale.OnClickSaleButton();

				world.RunUntil(() => ListItem(2) == null);
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "saleCore" && p["param"]["idCores"].ToJsonString() == "[2]");
				Assert.False(AccountDataStore.instance.core.inventory.ContainsKey(2));
				Assert.Equal(5010, AccountDataStore.instance.user.gold);
				// Nothing is selected once the sold core is gone.
				Assert.Contains(">0</color> / ", Text(sale, "m_CountText"));
			}
		}

		// Two cores of evo 2 synthesized on the synthesis page (core 2 the base, core 3 the material): the server's new
		// core (not a unique one: no effect before it) shows in the evolution result popup.
		[Fact]
		public void ASynthesisShowsTheNewCoreInTheResultPopup()
		{
			using (GameWorld world = GameWorld.StartToLobby(account =>
			{
				account["core"]["inventory"]["2"]["evo"] = 2;
				account["core"]["inventory"]["3"]["evo"] = 2;
			}))
			{
				OpenCoreTab(world, CoreDetailPageSubTabType.Synthesis);
				world.RunUntil(() => ListItem(2) != null);
				ListItem(2).OnClickItem();
				ListItem(3).OnClickItem();

				// The reply removes cores 2 and 3, adds core 4 at evo 3, and rewards core 4.
				world.Server.SetReply("synthesizeCore", Replies.Reply("synthesizeCore", "null", "{'cmd':'update','param':{'core':{'inventory':{'2':null,'3':null,"
					+ "'4':{'idDtCore':1,'useHero':0,'enchant':0,'rank':1,'evo':3,'enchantBonusRate':0,'option':{},'lockup':0,'ver':1}}}}},"
					+ "{'cmd':'reward','param':{'list':[{'type':'core','id':4,'value':1}]}}"));
				world.Find<UICoreSynthesisSubPage>().OnClickSynthesisButton();
				// The popup is looked up only after the reply has been handled.
				world.RunUntil(() => world.Find<EvolutionResultPopup>() != null);

				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "synthesizeCore" && (int)p["param"]["idCore"] == 2 && (int)p["param"]["idMaterialCore"] == 3);
				EvolutionResultPopup result = world.Find<EvolutionResultPopup>();
				Assert.True(Get<GameObject>(result, "m_PopupObject").activeSelf);
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.CORE_RANDOM_SHYNTHESIS_COMPLETE_TITLE), Text(result, "m_TitleText"));
				Assert.Equal(4, Get<CoreListItem>(result, "m_CoreItem").coreData.idCore);
			}
		}

		// The info page shows a core's actions: the smelt for the unique core (core 3), whose popup shows what
		// smelting may give, not for a hero core.
		[Fact]
		public void TheSmeltButtonShowsForAUniqueCore()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				UICoreDetailPageHandler page = OpenCoreTab(world, CoreDetailPageSubTabType.Sale);
				page.OnClickBtn_Tab((int)CoreDetailPageSubTabType.Info);
				world.RunUntil(() => ListItem(3) != null);

				ListItem(3).OnClickItem();
				CoreInfoForPopupItem item = world.Find<CoreInfoForPopupItem>();
				Assert.Equal("Heart of the Giant", item.coreData.name);
				Assert.True(Get<STButton>(item, "m_SmeltButton").gameObject.activeSelf);
				item.OnClickSmeltButton();
				world.RunUntil(() => world.Find<CoreSmeltPopup>() != null);
				CoreSmeltPopup smelt = world.Find<CoreSmeltPopup>();
				Assert.Equal("111 ~ 300", Get<STText[]>(smelt, "m_ExpectStatText")[0].text);
				Assert.Equal("Smelting Stone", Text(smelt, "m_SmeltStoneCntText"));
				smelt.OnClickBtnClose();
				world.RunUntil(() => world.Find<CoreSmeltPopup>() == null);
				// Clicking core 2 refreshes the same info item, whose smelt button then hides.
				ListItem(2).OnClickItem();
				Assert.False(Get<STButton>(item, "m_SmeltButton").gameObject.activeSelf);
			}
		}

		// The list's sort button opens the sort popup: by evolution core 2 (evo 2) comes last, by core id second; the filter
		// popup shows only the cores of the evolution picked.
		[Fact]
		public void TheSortPopupSortsTheListByCoreID()
		{
			// Only core 2 is evo 2, so sorting by evolution puts it last.
			using (GameWorld world = GameWorld.StartToLobby(account => account["core"]["inventory"]["2"]["evo"] = 2))
			{
				PlayerHost.Tap(GameWorld.MenuButton("Core"));
				world.RunUntil(() => !PanelManager.inst.isShowingPanel && world.Find<CoreList>() != null);
				CoreList list = world.Find<CoreList>();
				Assert.Equal(new[] { 1, 3, 2 }, list.coreLists.ConvertAll(core => core.idCore).ToArray());

				Get<CoreSortTypeSelectItem>(list, "m_CoreSortTypeSelectItem").OnClick();
				world.RunUntil(() => world.Find<CoreSortTypePopup>() != null);
				// The popup's items are indexed by sort type.
				Get<CoreSortTypeSelectItem[]>(world.Find<CoreSortTypePopup>(), "m_SortTypeItems")[(int)CoreListSortType.IDCore].OnClick();

				// The new order applies at once, before the popup closes.
				Assert.Equal(new[] { 1, 2, 3 }, list.coreLists.ConvertAll(core => core.idCore).ToArray());
				world.RunUntil(() => world.Find<CoreSortTypePopup>() == null);

				// Its filter button opens the filter popup, whose evo 2 button, confirmed, leaves core 2 in the list.
				list.OnClickFilterButton();
				CoreFilterPopup filter = world.Find<CoreFilterPopup>();
				Get<CoreListFilterButtonItem[]>(filter, "m_EvoFilterButtons")[1].OnClickItem();
				filter.OnClickConfirmButton();
				Assert.Equal(new[] { 2 }, list.coreLists.ConvertAll(core => core.idCore).ToArray());
			}
		}

		// Core 1 evolved on the evolution page with core 3 (the same character and evo, both at the enchant cap) as the
		// material: the result popup shows once its effect ends.
		[Fact]
		public void ACoreEvolutionShowsItsResultPopup()
		{
			using (GameWorld world = GameWorld.StartToLobby(account =>
			{
				// Both cores are at the enchant cap of 10.
				account["core"]["inventory"]["1"]["enchant"] = 10;
				account["core"]["inventory"]["3"]["enchant"] = 10;
			}))
			{
				OpenCoreTab(world, CoreDetailPageSubTabType.NormalEvolution);
				world.RunUntil(() => ListItem(1) != null);
				ListItem(1).OnClickItem();
				ListItem(3).OnClickItem();

				// The server's answer: core 1 at evo 2, the material gone.
				world.Server.Account["core"]["inventory"]["1"]["evo"] = 2;
				world.Server.Account["core"]["inventory"]["3"] = null;
				world.Find<UICoreEvolutionSubPage>().OnClickEvolutionButton();
				// The popup exists before its effect ends, so the wait is for its inner object to
				// show.
				world.RunUntil(() => world.Find<EvolutionResultPopup>() != null && Get<GameObject>(world.Find<EvolutionResultPopup>(), "m_PopupObject").activeSelf);
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "normalEvoCore" && (int)p["param"]["idCore"] == 1 && (int)p["param"]["idMaterialCore"] == 3);
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.CORE_NORMAL_EVOLUTION_COMPLETE_TITLE), Text(world.Find<EvolutionResultPopup>(), "m_TitleText"));
			}
		}

		// ---- the rules the core lists rest on ----

		const int Equipped = 1 << 13, Locked = 1 << 14;

		static GiantCoreData Core(int evo, int rank, int enchant, bool isLocked, bool isEquipped)
		{
			// The id is always 50. Lock and equip are set as 1 or 0.
			return new GiantCoreData { idCore = 50, idDtCore = 1, evo = evo, rank = rank, enchant = enchant, lockup = isLocked ? 1 : 0, useHero = isEquipped ? 1 : 0 };
		}

		// What a core lacks to be picked in a list that judges the core itself (GiantCoreData.GetEnableSelectFlag).
		[Fact]
		public void SelectFlagsOfTheCoreItself()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				GiantCoreData lockedEquipped = Core(1, 1, 0, true, true);
				// The Sale list refuses both, and the flags are OR'd together.
				Assert.Equal(Locked | Equipped, lockedEquipped.GetEnableSelectFlag(CoreListType.Sale));
				// The Normal list refuses nothing, even a locked and equipped core.
				Assert.Equal(0, lockedEquipped.GetEnableSelectFlag(CoreListType.Normal));
				Assert.Equal(0, Core(1, 1, 0, false, false).GetEnableSelectFlag(CoreListType.Sale));

				// enchant base: not at the enchant cap (10); evolution base: at the cap, and not at both evo (3) and rank (5) caps
				Assert.Equal(0, Core(1, 1, 9, false, false).GetEnableSelectFlag(CoreListType.CoreEnchantBase));
				// At the cap of 10, a core cannot be an enchant base: flag 1 << 7.
				Assert.Equal(1 << 7, Core(1, 1, 10, false, false).GetEnableSelectFlag(CoreListType.CoreEnchantBase));
				// Below the cap, a core cannot be an evolution base: flag 1 << 9.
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
				// Core 2 is evo 1. A material of evo 2 against it gives flag 1 << 15.
				Assert.Equal(1 << 15, Core(2, 1, 0, false, false).GetEnableSelectFlag(CoreListType.CoreEnchantMaterial, false, 2));
				// Here the base is passed in directly: an evo 1 material against an evo 3 base
				// gives flag 1 << 16.
				Assert.Equal(1 << 16, Core(1, 1, 0, false, false).GetEnableEnchantMaterialFlag(Core(3, 1, 0, false, false)));

				// locked or equipped materials are refused, unless the caller leaves that check out
				Assert.Equal(Locked, Core(1, 1, 0, true, false).GetEnableSelectFlag(CoreListType.CoreEnchantMaterial, false, 2));
				// The second argument true leaves the lock and equip check out.
				Assert.Equal(0, Core(1, 1, 0, true, false).GetEnableSelectFlag(CoreListType.CoreEnchantMaterial, true, 2));

				// an evolution material has the base's evo, the enchant cap and (not being a "mighty" core) the base's character
				Assert.Equal((1 << 9) | (1 << 12), Core(1, 1, 0, false, false).GetEnableSelectFlag(CoreListType.CoreEvolutionMaterial, false, 2));
				// a random-evolution material: another evo than the base's, and this core is no such material in the data
				Assert.Equal((1 << 10) | (1 << 4), Core(2, 1, 10, false, false).GetEnableSelectFlag(CoreListType.CoreRandomEvolutionMaterial, false, 2));
				// A base id the account lacks (99) yields int.MaxValue.
				Assert.Equal(int.MaxValue, Core(1, 1, 0, false, false).GetEnableSelectFlag(CoreListType.CoreEnchantMaterial, false, 99));
			}
		}

		// A tap on a core of a list: an equipped or locked one is refused with its reason where the list forbids it.
		[Fact]
		public void ListItemRefusesEquippedAndLockedCores()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				// A fresh prefab instance, not placed in any list.
				CoreListItem item = PlayerHost.CreatePrefab<CoreListItem>();

				item.SetData(Core(1, 1, 0, false, true), CoreListType.Sale);
				Assert.False(item.CheckEnableClick());
				// Reason 13 matches the Equipped bit (1 << 13).
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.CORE_NOT_SELECT_REASON_13), SlideMessage());

				item.SetData(Core(1, 1, 0, true, false), CoreListType.CoreEnchantMaterial, 2);
				Assert.False(item.CheckEnableClick());
				// Reason 14 matches the Locked bit (1 << 14).
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.CORE_NOT_SELECT_REASON_14), SlideMessage());

				item.SetData(Core(1, 1, 0, true, true), CoreListType.CoreEnchantBase);
				// The enchant base list refuses neither a locked nor an equipped core.
				Assert.True(item.CheckEnableClick());
				item.SetData(null);
				// An item with no core cannot be clicked.
				Assert.False(item.CheckEnableClick());
			}
		}
	}
}
