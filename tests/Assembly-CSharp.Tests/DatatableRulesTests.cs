/*
 * Checks the rules of the shipped data set. RulesData.Load starts a Global scene object and waits
 * for its initialized event, and DatatableRulesTests keeps the resulting Datatable in a field so
 * every test reads the same tables. The tests cover settings rows against typed fields, texts and
 * server errors, the chat filter, parsed skill times and positions, and the formulas for levels,
 * experience, stats, upgrade caps, extra battle cost, boss targets, enemy bonuses and season
 * times. Tests that change shared rows or settings put them back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace GameTests
{
	// The shipped data set (StreamingAssets/dt), loaded as the game does: Global.Start -> Datatable.Load.
	internal static class RulesData
	{
		public static Datatable Load()
		{
			// Loads only when no Global exists or its tables are not loaded, so later test classes
			// reuse the tables already in memory.
			if (Global.Inst == null || !Datatable.Inst.isLoaded)
			{
				PlayerHost.Reset();
				PlayerHost.realTime = true;                 // the tables are read on worker threads
				bool loaded = false;
				// isLoaded may still hold from a game run before: wait for this load (Global.Start) to end.
				PlayerHost.CreateSceneObject<Global>().evtGlobalInitialized += () => loaded = true;
				// Gives the load at most 300 host frames; if the event never fires, the assertion
				// below fails with a message instead of waiting forever.
				PlayerHost.RunUntil(() => loaded, 300);
				PlayerHost.realTime = false;
				Assert.True(loaded, "the shipped data set did not load");
			}
			return Datatable.Inst;
		}
	}

	// Datatable's loading, texts, word filters, queries and the DatatableExtensions formulas.
	[Collection("Player")]
	public class DatatableRulesTests
	{
		/// <summary>
		/// Every test instance calls Load, but once the tables are loaded it just returns
		/// Datatable.Inst.
		/// </summary>
		readonly Datatable dt = RulesData.Load();

		[Fact]
		public void EverySettingRowBecomesItsTypedField()
		{
			foreach (Datatable.SettingWorld row in dt.dtSettingWorld.Values)
			{
				// Each row's Key must name a public field of SettingData. Its Value is parsed by
				// Type with the invariant culture and must equal what the field holds; any other
				// type is compared as the raw string.
				FieldInfo field = typeof(Datatable.SettingData).GetField(row.Key);
				Assert.True(field != null, "no setting field named " + row.Key);
				object value = field.GetValue(dt.settingData);
				switch (row.Type)
				{
					case "int": Assert.Equal(int.Parse(row.Value, CultureInfo.InvariantCulture), value); break;
					case "float": Assert.Equal(float.Parse(row.Value, CultureInfo.InvariantCulture), value); break;
					default: Assert.Equal(row.Value, value); break;
				}
			}
		}

		[Fact]
		public void TextsComeFromTheLanguageTable()
		{
			Assert.Equal("Gold", dt.dtItemBase[11].Name);
			Assert.Equal("Core name format Kai", dt.GetUIText(UITextEnum.CORE_NAME_FORMAT, "Kai"));
			// An enum value with no row gives an empty string.
			Assert.Equal(string.Empty, dt.GetUIText((UITextEnum)(-1)));
		}

		[Fact]
		public void ServerErrorKeysPickTheirText()
		{
			Assert.Equal("Login failed.", dt.GetServerErrorText("12005"));
			// Text after a slash is ignored, so "12005/3" gives the same text as "12005".
			Assert.Equal("Login failed.", dt.GetServerErrorText("12005/3"));
			// An unlisted numeric code gets the general text with the code in parentheses; a
			// non-numeric key gets the unknown-error text.
			Assert.Equal("A server error occurred. (99999)", dt.GetServerErrorText("99999"));
			Assert.Equal("An unknown error occurred.", dt.GetServerErrorText("BAD_THING"));
		}

		[Fact]
		public void ChatFilterMatchesWholeWordsAndKoreanAcrossDelimiters()
		{
			// Whole words match regardless of case, but a word inside another word does not; the
			// Korean entry still matches with a dot between its letters.
			Assert.True(dt.CheckProhibitedChat("hello SHIT there"));
			Assert.False(dt.CheckProhibitedChat("shitake soup"));
			Assert.True(dt.CheckProhibitedChat("너 시.발"));
		}

		[Fact]
		public void SkillTimesAndPositionsParseFromTheirJsonText()
		{
			Assert.Equal(new List<float> { 0.3f }, dt.dtActiveSkillTimes0[1]);
			Assert.False(dt.dtActiveSkillTimes1.ContainsKey(1));    // empty column: no entry
			List<List<float>> melee = dt.dtReservedPos[1].MeleePositionsXYZ();
			Assert.Equal(3, melee.Count);
			Assert.Equal(new List<float> { 1f, 0f, -1f }, melee[2]);
		}

		[Fact]
		public void HeroLevelCapAndExpWithinTheLevel()
		{
			Assert.Equal(20, dt.GetHeroMaxLevel(1));
			Assert.Equal(30, dt.GetHeroMaxLevel(5));                 // HeroMaxLevel caps it

			// Exp is cumulative: level 3 starts at 300 and level 4 at 600, so 450 is 150 of 300
			// into the level, a rate of 0.5.
			Assert.True(dt.GetHeroExp(3, 450, out int cur, out int max));
			Assert.Equal(150, cur);                                  // 450 - Accum[3] 300
			Assert.Equal(300, max);                                  // Accum[4] 600 - 300
			Assert.Equal(0.5f, dt.GetCharExpRate(CHARACTER_TYPE.HERO, 450, 3));
			Assert.False(dt.GetHeroExp(30, 30000, out cur, out max));  // last level: no next row
			Assert.Equal(0f, dt.GetCharExpRate(CHARACTER_TYPE.HERO, 30000, 30));
		}

		[Fact]
		public void CoreStatValueGrowsWithEnchantAndRank()
		{
			Datatable.CoreStat stat = dt.dtCoreStat[1];   // Begin 100, Lv 10, LvAdd 1, Rank 20; factor 0.1
			Assert.Equal(100d, stat.GetStatValue(1, 0), 4);
			Assert.Equal(196.8d, stat.GetStatValue(3, 2), 4);   // (100 + 2*(10+2*1) + 2*20) * (1 + 0.1*2)
		}

		[Fact]
		public void InscriptionStatsFollowLevelAndEnchantSteps()
		{
			var data = new Datatable.InscriptionData { StatVal = 10 };   // power 0.1, 5 a level, bonus 0.2
			Assert.Equal(23f, data.GetMainStatValue(2, 3), 4);           // 10 * (2 + 3*0.1)
			Assert.Equal(40f, data.GetSubStatValue(50f, 4), 4);          // below one step: 1 - 0.2
		}

		[Fact]
		public void GuildBuildingCapIsTheLowerOfItsRowAndTheUpgradeTable()
		{
			// The upgrade table ends at level 5, so a row allowing 9 is capped at 5 while a row of
			// 3 stays 3.
			Assert.Equal(5, new Datatable.GuildBuilding { MaxUpgradeLevel = 9 }.GetMaxUpgradeLevel());
			Assert.Equal(3, new Datatable.GuildBuilding { MaxUpgradeLevel = 3 }.GetMaxUpgradeLevel());
		}

		[Fact]
		public void OneMoreBattleCashStepsWithGradeUpToTheLimit()
		{
			Datatable.Search_Area area = dt.dtSearch_Area[1];   // 10, 20 ... 60; OneMoreLimit 6
			// The costs step by 10 from 10 to 60: grade 2 with count 1 gives the third step, 30,
			// and grade 3 with count 5 runs past the end and keeps the last, 60. A count of 6
			// reaches OneMoreLimit and fails with cost 0.
			Assert.True(area.GetOneMoreCash(2, 1, out int cost));
			Assert.Equal(30, cost);
			Assert.True(area.GetOneMoreCash(3, 5, out cost));
			Assert.Equal(60, cost);                              // past the last column
			Assert.False(area.GetOneMoreCash(1, 6, out cost));
			Assert.Equal(0, cost);
		}

		[Fact]
		public void WorldBossOptionTargetsByRoleOrGroupAsItsMethodSays()
		{
			// With TargetMethod 0, a hero fits when its role or its group is listed, so group 7
			// alone is enough; TargetMethod 1 needs role 2 and group 7 together.
			var any = new Datatable.WorldBossOption { TargetMethod = 0, HeroBan = 1 };
			var both = new Datatable.WorldBossOption { TargetMethod = 1 };
			foreach (var option in new[] { any, both })
			{
				// The lists are stored under the option objects as keys and removed in finally, so
				// the shared tables are left as loaded.
				dt.dtWorldBossOptionRoles[option] = new List<int> { 2 };
				dt.dtWorldBossOptionGroups[option] = new List<int> { 7 };
			}
			try
			{
				Assert.True(any.IsFitTarget(3, 7));
				Assert.False(any.IsFitTarget(3, 1));
				Assert.True(both.IsFitTarget(2, 7));
				Assert.False(both.IsFitTarget(2, 1));
				Assert.True(any.IsHeroBan(2, 1));
				Assert.False(both.IsHeroBan(2, 7));             // HeroBan 0: never bans
			}
			finally
			{
				foreach (var option in new[] { any, both })
				{
					dt.dtWorldBossOptionRoles.Remove(option);
					dt.dtWorldBossOptionGroups.Remove(option);
				}
			}
		}

		[Fact]
		public void StageEnemyStatBonusIdMarksBosses()
		{
			// For the same arguments, a boss gets a bonus id one above the others, 211 against
			// 210, and an info for enemy 99 gives 0.
			Assert.Equal(211, dt.dtStageEnemiesInfo[1030].MonsterStatBonusID(2, 1));   // monster 4: boss role
			Assert.Equal(210, dt.dtStageEnemiesInfo[1010].MonsterStatBonusID(2, 1));
			Assert.Equal(0, new Datatable.StageEnemiesInfo { EnemyID = 99 }.MonsterStatBonusID(2, 1));
		}

		[Fact]
		public void GuildBattleSeasonTakesTheServerOffsetInHoursLikeOtherSeasons()
		{
			int offset = dt.settingData.ServerTimeOffsetHour;
			// The offset is changed on the shared settings object and restored in finally.
			dt.settingData.ServerTimeOffsetHour = 9;
			try
			{
				var gb = new Datatable.GBSeason { Start = "2024-01-01 09:00:00", End = "2024-01-08 09:00:00" };
				var pvp = new Datatable.PvpSeason { Start = gb.Start };
				// PvpSeason computes StartTime in OnLoaded, which gives the value the guild battle
				// begin time must match.
				pvp.OnLoaded();

				Assert.Equal(1704067200000L, pvp.StartTime);                 // 2024-01-01 00:00 UTC
				Assert.Equal(pvp.StartTime, gb.GetGBSeasonBeginTimeStamp());
				// The end lies 604,800,000 ms after the start, seven days, as in the start and end
				// texts.
				Assert.Equal(1704672000000L, gb.GetGBSeasonEndTimeStamp());
			}
			finally
			{
				dt.settingData.ServerTimeOffsetHour = offset;
			}
		}
	}
}
