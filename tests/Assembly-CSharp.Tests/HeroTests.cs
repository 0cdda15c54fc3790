using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J07 hero growth: the hero panel's list, a hero's detail and its sub pages.
	[Collection("Player")]
	public class HeroTests
	{
		// The lobby menu's hero panel and hero 1 picked from its list: the page shows hero 1's info.
		static UIHeroDetailPageHandler HeroInfo(GameWorld world)
		{
			// The handler is fetched before the hero button is tapped, so the wait below can poll
			// its page index once the list item is touched.
			UIHeroDetailPageHandler page = Get<UIHeroDetailPageHandler>(Panel<HeroDetailPanel>(), "m_HeroPageHandler");
			PlayerHost.Tap(GameWorld.MenuButton("Hero"));
			// The list is built after the panel opens, so the item is polled for rather than
			// looked up right after the tap.
			world.RunUntil(() => ListItem(1) != null);
			ListItem(1).OnClickBtn_Touch();
			world.RunUntil(() => page.currentPageIndex == (int)UIHeroDetailPageHandler.SubPageType.Info);
			return page;
		}

		// The live hero list item of that hero, or null.
		internal static HeroListItem ListItem(int idHero)
		{
			// FindObjectsOfType returns only active objects, so this is null until the list is
			// built and for a hero the list does not show.
			return Array.Find(UnityEngine.Object.FindObjectsOfType<HeroListItem>(), item => item.GetID() == idHero);
		}

		// Hero 1 (20 pieces, two evolution stones) one level up on the level page, one evolution on the evolution page.
		[Fact]
		public void LevelUpAndEvolutionOnTheirPages()
		{
			using (GameWorld world = GameWorld.StartToLobby(account =>
			{
				account["items"]["3001"] = 20;
				account["items"]["4001"] = 2;
			}))
			{
				UIHeroDetailPageHandler page = HeroInfo(world);
				// The info page names the hero's stats.
				Assert.StartsWith("STR : ", Text(world.Find<UIHeroInfoSubPageHandler>(), "m_ParentStatText"));
				Assert.Contains("Max HP : ", Text(world.Find<UIHeroInfoSubPageHandler>(), "m_MainStatText"));
				Get<UIHeroMainHandler>(page, "m_HeroMainHandler").OnClickBtn_OpenPage((int)UIHeroDetailPageHandler.SubPageType.Level);
				UIHeroLevelSubPageHandler level = world.Find<UIHeroLevelSubPageHandler>();
				// Only the tail is compared, so the label before the level and cap can change
				// freely.
				Assert.EndsWith(" 5 / 20", Text(level, "m_LevelText"));

				// The server's answer to one level for 500 ether (accumulated exp 1000 -> 1500).
				world.Server.Account["heroes"]["1"]["level"] = 6;
				world.Server.Account["heroes"]["1"]["exp"] = 1500;
				world.Server.Account["user"]["ether"] = 500;
				level.OnClickLevelUpBtn();

				// The reply is applied over later frames, so the text is polled rather than read
				// right after the click.
				world.RunUntil(() => Text(level, "m_LevelText").EndsWith(" 6 / 20"));
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "etherLevelUpHero" && (int)p["param"]["idHero"] == 1 && (int)p["param"]["addLevel"] == 1);
				Assert.Equal(6, AccountDataStore.instance.heroes[1].level);
				Assert.Equal(500, AccountDataStore.instance.user.ether);

				// The evolution page: hero 1's pieces against what its next evolution costs.
				Get<UIHeroMainHandler>(page, "m_HeroMainHandler").OnClickBtn_OpenPage((int)UIHeroDetailPageHandler.SubPageType.Evo);
				UIHeroEvoSubPageHandler evo = world.Find<UIHeroEvoSubPageHandler>();
				// Pieces held against the next evolution's cost: 20 held, 20 needed.
				Assert.Equal("20 / 20", Text(evo, "m_HeroPieceCountText"));

				// The server's answer: evo 2, the pieces and stones spent; the result popup shows once its effect ends.
				world.Server.Account["heroes"]["1"]["evo"] = 2;
				world.Server.Account["items"]["3001"] = 0;
				world.Server.Account["items"]["4001"] = 0;
				evo.OnClickEvoBtn();
				// The popup component exists before its effect ends; only the active popup object
				// marks the result as shown.
				world.RunUntil(() => world.Find<EvolutionResultPopup>() != null && Get<GameObject>(world.Find<EvolutionResultPopup>(), "m_PopupObject").activeSelf);
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "evoHero" && (int)p["param"]["idHero"] == 1);
				Assert.Equal(2, AccountDataStore.instance.heroes[1].evo);

				// It shows the four parent stats (STR, DEX, INT, VIT) before and after, one star before and two after.
				EvolutionResultPopup result = world.Find<EvolutionResultPopup>();
				StatChangeInfoRawItem[] rows = Get<StatChangeInfoRawItem[]>(Get<StatChangeInfoItem>(result, "m_HeroStatInfoItem"), "m_StatInfoRowItems");
				// Inactive rows are left out, so only the four parent stats count; each grows by
				// 14 here, e.g. 34 + 14 = 48.
				Assert.Equal(new[] { "34 -> 48", "29 -> 43", "24 -> 38", "39 -> 53" }, Array.ConvertAll(Array.FindAll(rows, row => row.gameObject.activeSelf), row => Text(row, "m_BeforeText") + " -> " + Text(row, "m_AfterText")));
				Assert.Equal(new[] { true, false, false }, Array.ConvertAll(Get<GameObject[]>(Get<EvoStarItem>(result, "m_BeforeEvoStarItem"), "m_StarImages"), star => star.activeSelf));
				Assert.Equal(new[] { true, true, false }, Array.ConvertAll(Get<GameObject[]>(Get<EvoStarItem>(result, "m_AfterEvoStarItem"), "m_StarImages"), star => star.activeSelf));
			}
		}

		// The icon of a skill (its SkillSet row) on the hero's page.
		static SkillIconItem SkillIcon(int key)
		{
			// Keys are SkillSet rows: row 1 is the hero's skill, while the fatal skill's row 102
			// keeps its level under skill 2 in the account.
			return Array.Find(UnityEngine.Object.FindObjectsOfType<SkillIconItem>(), icon => Get<int>(icon, "m_Key") == key);
		}

		// Hero 1's skill goes from level 1 to 2 on the skill page (500 gold and an emblem); its fatal skill's page
		// names it, with its level and description, and levels it up too.
		[Fact]
		public void ASkillLevelsUpOnTheSkillPage()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				HeroInfo(world);
				SkillIcon(1).OnClickBtn();
				UIHeroSkillSubPageHandler skill = world.Find<UIHeroSkillSubPageHandler>();
				Assert.True(Get<UICostButtonLinker>(skill, "m_CostButton").IsEnoughCost);

				// The server's answer: level 2, its cost paid.
				world.Server.Account["heroes"]["1"]["skill"]["1"] = 2;
				// 5000 gold less the 500 the level costs.
				world.Server.Account["user"]["gold"] = 4500;
				world.Server.Account["items"]["4101"] = 3;
				skill.OnClickSkillUpBtn();

				world.RunUntil(() => AccountDataStore.instance.heroes[1].skill[1] == 2);
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "skillUpHero" && (int)p["param"]["idHero"] == 1 && (int)p["param"]["idSkill"] == 1);
				// Level 2 is the last, so the cost button is hidden rather than disabled.
				Assert.False(Get<UICostButtonLinker>(skill, "m_CostButton").gameObject.activeSelf);   // no level 3

				SkillIcon(102).OnClickBtn();
				Assert.Equal("Fatal Blow", Text(skill, "m_NameText"));
				Assert.Equal("Lv.1", Text(skill, "m_LevelText"));
				Assert.EndsWith("A mighty blow on up to three enemies.", Text(skill, "m_DescText"));
				// The server's answer to its level up (the same cost): level 2.
				world.Server.Account["heroes"]["1"]["skill"]["2"] = 2;
				skill.OnClickSkillUpBtn();
				world.RunUntil(() => AccountDataStore.instance.heroes[1].skill[2] == 2);
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "skillUpHero" && (int)p["param"]["idSkill"] == 2);
			}
		}

		// Hero 1's missing shield is crafted on the item page from two irons and 100 gold.
		[Fact]
		public void AnItemIsCraftedOnTheItemPage()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				UIHeroDetailPageHandler page = HeroInfo(world);
				UIHeroMainHandler main = Get<UIHeroMainHandler>(page, "m_HeroMainHandler");
				main.OnClickBtn_ItemSlot(1);
				UIHeroItemSubPageHandler itemPage = world.Find<UIHeroItemSubPageHandler>();
				Assert.True(Get<GameObject>(Get<EquipItemLinker[]>(main, "m_EquipItemLinkers")[1], "m_SelectObj").activeSelf);
				// Mark index 1 is the CanProduce state; exactly one mark is on.
				Assert.Equal(new[] { false, true, false }, Array.ConvertAll(Get<GameObject[]>(Get<EquipItemLinker[]>(main, "m_EquipItemLinkers")[1], "m_ItemStateObjs"), mark => mark.activeSelf));	// CanProduce
				Assert.True(Get<UICostButtonLinker>(itemPage, "m_CraftCostButton").gameObject.activeSelf);

				// The server's answer: the shield made, the irons and the gold spent.
				world.Server.Account["items"]["1002"] = 1;
				world.Server.Account["items"]["2001"] = 0;
				// 5000 gold less the 100 the craft costs.
				world.Server.Account["user"]["gold"] = 4900;
				itemPage.OnClickCraftBtn();

				world.RunUntil(() => AccountDataStore.instance.GetItemCount(1002) == 1);
				// The array is compared as JSON text, so field order and spacing must match
				// exactly.
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "craftItem" && p["param"]["craftItems"].ToJsonString() == "[{\"idItem\":1002,\"count\":1}]");
				Assert.Equal("Shield x1", SlideMessage());

				// Equipped (the server's answer: the shield in slot 1, gone from the items): its stat floats up as a label.
				world.Server.Account["heroes"]["1"]["item"]["1"] = 1002;
				world.Server.Account["items"]["1002"] = 0;
				itemPage.OnClickEquipBtn();
				world.RunUntil(() => world.Find<ShowLabelLinker>() != null);
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "equipItem" && (int)p["param"]["idHero"] == 1);
				Assert.Equal("VIT <color=cyan>+5</color>", Text(world.Find<ShowLabelLinker>(), "m_Text"));
			}
		}

		// The hero list's filter popup: the tank role picked and applied leaves the tanks in the list (heroes 1 and 6);
		// its sort buttons sort what is left.
		[Fact]
		public void TheHeroListFiltersByRole()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				PlayerHost.Tap(GameWorld.MenuButton("Hero"));
				world.RunUntil(() => ListItem(1) != null);
				HeroFilterHandler filter = world.Find<HeroFilterHandler>();
				filter.OnClickBtn_Filter();
				world.RunUntil(() => world.Find<HeroFilterPopup>() != null);
				HeroFilterPopup popup = world.Find<HeroFilterPopup>();
				Get<CoreListFilterButtonItem[]>(popup, "m_RoleButtons")[(int)ROLE.TANK].OnClickItem();
				popup.OnClickApplyButton();

				// The order FindObjectsOfType returns is not defined, so the ids are sorted before
				// comparing.
				Assert.Equal(new[] { 1, 6 }, Array.ConvertAll(UnityEngine.Object.FindObjectsOfType<HeroListItem>(), item => item.GetID()).OrderBy(id => id));
				Assert.False(Get<GameObject>(filter, "m_EmptyObj").activeSelf);

				// Sorted by level, which its sort button shows, downwards; the filter stays.
				HeroList list = world.Find<HeroList>();
				list.OnClickBtn_SortByLevel();
				SortButtonGroup sort = Get<SortButtonGroup>(list, "m_SortButtonGroup");
				// Index 1 of each array is the level button; the same index marks it as
				// descending.
				Assert.Equal(new[] { false, true, false }, Get<GameObject[]>(sort, "m_SelectObjects").Select(mark => mark.activeSelf));
				Assert.Equal(new[] { false, true, false }, Get<GameObject[]>(sort, "m_DescendingObjects").Select(mark => mark.activeSelf));
				Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<HeroListItem>().Length);
			}
		}

		// ---- the hero list's order (GiantHeroData comparators) ----

		static GiantHeroData Hero(int idHero, int level, int evo, int rank = 1, bool isLocked = false)
		{
			return new GiantHeroData { idHero = idHero, level = level, evo = evo, rank = rank, isLocked = isLocked };
		}

		/// <summary>
		/// Sorts a copy; List.Sort is unstable, so these orders hold only because the comparators
		/// break every tie by id.
		/// </summary>
		static int[] Order(Comparison<GiantHeroData> comparison, params GiantHeroData[] heroes)
		{
			List<GiantHeroData> list = new List<GiantHeroData>(heroes);
			list.Sort(comparison);
			return list.ConvertAll(hero => hero.idHero).ToArray();
		}

		// Owned heroes before locked ones; the chosen value up or down, then level and evo downwards, then the id.
		[Fact]
		public void SortByChosenValueKeepsLockedHeroesLast()
		{
			// The comparators read account data (item counts for locked heroes), so the world is
			// started though no panel is used.
			using (GameWorld world = GameWorld.StartToLobby())
			{
				GiantHeroData[] heroes = { Hero(1, 5, 1, 1, true), Hero(2, 7, 1), Hero(3, 7, 2), Hero(4, 3, 3), Hero(5, 7, 2) };
				// Levels 7, 7, 7, 3: heroes 3 and 5 (evo 2) before 2, 3 before 5 by id; locked
				// hero 1 is last though its level 5 would come earlier.
				Assert.Equal(new[] { 3, 5, 2, 4, 1 }, Order(GiantHeroData.SortLevelDescending, heroes));
				// Only the chosen value turns upwards: the level-7 heroes keep evo downwards (3,
				// 5, then 2).
				Assert.Equal(new[] { 4, 3, 5, 2, 1 }, Order(GiantHeroData.SortLevelAscending, heroes));
				Assert.Equal(new[] { 4, 3, 5, 2, 1 }, Order(GiantHeroData.SortEvoDescending, heroes));
				// Evo 1, 2, 2, 3, with the level-7 tie between 3 and 5 broken by id.
				Assert.Equal(new[] { 2, 3, 5, 4, 1 }, Order(GiantHeroData.SortEvoAscending, heroes));
			}
		}

		// The list's default order: level, rank, evo downwards, then (role and) the id;
		// among locked heroes the one that can be summoned now comes first.
		[Fact]
		public void DefaultSortAndSummonableLockedHeroes()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				// Level 6 wins; between the level-5 heroes, rank 2 beats rank 1.
				Assert.Equal(new[] { 3, 2, 1 }, Order(GiantHeroData.Sort, Hero(1, 5, 1), Hero(2, 5, 1, 2), Hero(3, 6, 1)));
				Assert.Equal(new[] { 2, 1 }, Order(GiantHeroData.Sort, Hero(1, 5, 1), Hero(2, 5, 2)));
				// Equal heroes fall back to the id upwards, whatever order they come in.
				Assert.Equal(new[] { 1, 2 }, Order(GiantHeroData.Sort, Hero(2, 5, 1), Hero(1, 5, 1)));

				// hero 3's pieces and the evo stone for a summon (HeroEvoUp 1: 30 pieces, one stone)
				AccountDataStore.instance.items[3003] = 30;
				AccountDataStore.instance.items[4001] = 1;
				Assert.Equal(new[] { 3, 2 }, Order(GiantHeroData.SortLevelDescending, Hero(2, 1, 1, 1, true), Hero(3, 1, 1, 1, true)));
				AccountDataStore.instance.items[3003] = 29;
				Assert.Equal(new[] { 2, 3 }, Order(GiantHeroData.SortLevelDescending, Hero(2, 1, 1, 1, true), Hero(3, 1, 1, 1, true)));
			}
		}
	}
}
