/*
 * Two classes test the battle statistics table. The first plays a stage to its result popup, opens
 * the detail view and checks the rows and the active column titles. The second instantiates the
 * statistics prefab on its own, with two rows per team, and checks sorting, the team filter and
 * how PreGameHandler.UpdateGameStat files its values. In both, a character index of 0 or more is
 * one of my heroes and a negative one is an enemy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J06 game statistics: the per-character table that the battle result opens.
	[Collection("Player")]
	public class StatisticsTests
	{
		[Fact]
		public void TheResultsDetailListsEveryHeroAndEnemyOfTheBattle()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				StageBattle.Start(world);
				GameResultPopup popup = StageBattle.PlayToTheResult(world);

				popup.OnClickDetailButton();
				// Two frames pass so the detail table is built before its rows are looked up.
				world.RunFrames(2);

				GameStatisticsContentItem[] rows = Object.FindObjectsOfType<GameStatisticsContentItem>();
				// My heroes 1 and 2, then stage 101's monsters in their placement order (characters 32 and 31).
				Assert.Equal(new[] { "0:1", "1:2", "-1:32", "-2:31" }, rows.Select(row => row.statData.characterIndex + ":" + row.statData.idCharData));
				Assert.All(rows, row => Assert.Equal("0", Get<List<STText>>(row, "m_ValueTextList")[0].text));
				// The first tab's columns, titled by their GameStatType.
				List<GameStatisticsTableColumnItem> titles = Get<List<GameStatisticsTableColumnItem>>(Object.FindObjectOfType<GameStatisticsTableColumn>(), "m_TitleItemList");
				// Only active title items count, so columns this tab hides are left out.
				Assert.Equal(new[] { "Damage", "Damage Taken", "Healing", "Healing Taken", "Normal Skills", "Fatal Skills", "Touch Skills", "Auto Skills", "Kills" },
					titles.Where(title => title.gameObject.activeSelf).Select(title => Text(title, "m_TitleText")));
			}
		}
	}

	// The statistics table's order and team filter, and how PreGameHandler.UpdateGameStat fills the data.
	[Collection("Player")]
	public class StatisticsRulesTests : System.IDisposable
	{
		readonly Datatable dt = RulesData.Load();
		readonly GameStatisticsItem m_Item;

		public StatisticsRulesTests()
		{
			// The statistics prefab as the host's art holds it.
			UnityPlayer.Scenes.Register();
			// PlayerHost.errors is checked right after setup and again in Dispose, so a wiring
			// error in the prefab, or an error logged during a test, fails it.
			GameStatisticsItem prefab = PlayerHost.CreatePrefab<GameStatisticsItem>();
			m_Item = Object.Instantiate(prefab);
			// Damage per character: mine are 0 → 50 and 1 → 80, enemies are -1 → 50 and -2 → 10,
			// which gives a tie at 50 across the teams.
			m_Item.SetData(new[] { Stat(0, 50), Stat(1, 80) }, new[] { Stat(-1, 50), Stat(-2, 10) });
			Assert.Empty(PlayerHost.errors);
		}

		public void Dispose()
		{
			Object.DestroyImmediate(m_Item.gameObject);
			Assert.Empty(PlayerHost.errors);
		}

		static GameStatData Stat(int characterIndex, long damage)
		{
			GameStatData stat = new GameStatData();
			// Only the character index varies; Damage is written straight into gameStats after
			// SetData.
			stat.SetData(characterIndex, 1, 1, 1, 1, 0, 0f);
			stat.gameStats[(int)GameStatType.Damage] = damage;
			return stat;
		}

		// The characters as the table lists them now.
		int[] Rows()
		{
			STScrollRectBase rows = Get<STScrollRectBase>(Get<GameStatisticsTable>(m_Item, "m_Table"), "m_ContentScrollRect");
			return Enumerable.Range(0, rows.count).Select(i => ((GameStatisticsContentItem)rows[i]).statData.characterIndex).ToArray();
		}

		[Fact]
		public void AColumnSortsUpThenDownWithTiesByTheHigherCharacterIndex()
		{
			// Title item 0 is the Damage column, the only stat that Stat fills.
			GameStatisticsTableColumnItem damage = Get<List<GameStatisticsTableColumnItem>>(Get<GameStatisticsTableColumn>(Get<GameStatisticsTable>(m_Item, "m_Table"), "m_GameStatisticsTableColumn"), "m_TitleItemList")[0];

			damage.OnClickButton();
			// Worked through: the first click orders damage 80, 50, 50, 10 and the second orders
			// it 10, 50, 50, 80. Both times the tie at 50 puts index 0 before -1.
			Assert.Equal(new[] { 1, 0, -1, -2 }, Rows());
			damage.OnClickButton();
			Assert.Equal(new[] { -2, 0, -1, 1 }, Rows());
		}

		[Fact]
		public void TheTeamFilterNeverHidesBothTeams()
		{
			STImage myTeam = Get<STImage>(m_Item, "m_MyTeamCheckImage");
			STImage enemy = Get<STImage>(m_Item, "m_enemyCheckImage");

			// Hiding my team leaves the enemies. A click that would then hide the enemies too is
			// ignored, and showing my team again lists all four rows in their data order.
			m_Item.OnClickFilterTeamButton(myTeam);
			Assert.Equal(new[] { -1, -2 }, Rows());
			Assert.Equal(dt.GetUIText(UITextEnum.BATTLE_STATISTICS_FILTER_ENEMY), Get<STText>(m_Item, "m_FilterStateText").text);
			m_Item.OnClickFilterTeamButton(enemy);
			Assert.Equal(new[] { -1, -2 }, Rows());
			m_Item.OnClickFilterTeamButton(myTeam);
			Assert.Equal(new[] { 0, 1, -1, -2 }, Rows());
			Assert.Equal(dt.GetUIText(UITextEnum.COMMON_ALL), Get<STText>(m_Item, "m_FilterStateText").text);
		}

		[Fact]
		public void ABattleCountsPositiveValuesOnTheSideOfTheCharacterIndex()
		{
			// An inactive object: the battle handler's methods without its scene life.
			GameObject handler = new GameObject("PreGameHandler");
			// Unity holds back Awake on an inactive object, so only the two arrays set below are
			// in place.
			handler.SetActive(false);
			PreGameHandler battle = handler.AddComponent<PreGameHandler>();
			Set(battle, "myStatDatas", new[] { Stat(0, 0), Stat(1, 0) });
			Set(battle, "enemyStatDatas", new[] { Stat(-1, 0), Stat(-2, 0) });

			battle.UpdateGameStat(1, GameStatType.Damage, 70);
			// A negative index -n goes to enemies[n - 1]: -2 lands in enemies[1], and enemies[0],
			// for -1, stays at 0.
			battle.UpdateGameStat(-2, GameStatType.Damaged, 70);
			battle.UpdateGameStat(0, GameStatType.Damage, 0);
			// For skill stats, the third argument is the skill type minus one, and the value is
			// filed under that skill's own stat. Normal, touch and PASSIVE_SKILL2 counts go to
			// NormalSkillCount, TouchSkillCount and AutoSkillCount, and fatal damage goes to
			// FatalSkillDamage. The MAX - 1 count reaches none of the five stats checked.
			battle.UpdateGameStat(0, GameStatType.NormalSkillCount, (int)SKILL_TYPE.NORMAL_SKILL - 1, 1);
			battle.UpdateGameStat(0, GameStatType.NormalSkillCount, (int)SKILL_TYPE.TOUCH_SKILL - 1, 1);
			battle.UpdateGameStat(0, GameStatType.NormalSkillCount, (int)SKILL_TYPE.PASSIVE_SKILL2 - 1, 1);
			battle.UpdateGameStat(0, GameStatType.NormalSkillDamage, (int)SKILL_TYPE.FATAL_SKILL - 1, 40);
			battle.UpdateGameStat(0, GameStatType.NormalSkillCount, (int)SKILL_TYPE.MAX - 1, 1);
			battle.GetAllGameStatDatas(out GameStatData[] mine, out GameStatData[] enemies);
			// The handler is destroyed before the asserts, so a failing assert does not leave it
			// in the scene.
			Object.DestroyImmediate(handler);

			Assert.Equal(70, mine[1].GetStat(GameStatType.Damage));
			Assert.Equal(70, enemies[1].GetStat(GameStatType.Damaged));
			Assert.Equal(0, enemies[0].GetStat(GameStatType.Damaged));
			Assert.Equal(new long[] { 0, 1, 1, 1, 0 }, new[] { GameStatType.Damage, GameStatType.NormalSkillCount, GameStatType.TouchSkillCount, GameStatType.AutoSkillCount, GameStatType.FatalSkillCount }.Select(mine[0].GetStat));
			Assert.Equal(40, mine[0].GetStat(GameStatType.FatalSkillDamage));
		}
	}
}
