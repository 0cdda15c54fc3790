/*
 * Each test builds a StatCalculator over hand-made rows under ID 990 and checks the stats, HP bars
 * or combat point it reports against numbers worked out from those rows. The constructor saves the
 * settings and the two tables it clears, then installs a stat row, five parent-to-child
 * distributions and hero and monster rows. Dispose puts all of that back and removes every row a
 * test may add. xUnit makes a new instance for each test, so this setup and teardown wrap every
 * test.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace GameTests
{
	// StatCalculator's formulas on small hand-made rows put beside the shipped tables
	// (StatData 990, ParentDist, HeroData 990, MonsterData 990), taken out again after each test.
	[Collection("Player")]
	public class StatCalculatorTests : IDisposable
	{
		const int ID = 990;
		/// <summary>
		/// The tests write into this table's dictionaries and settings. The Player collection keeps
		/// xUnit from running them alongside the other classes in that collection.
		/// </summary>
		readonly Datatable dt = RulesData.Load();
		readonly Dictionary<int, List<Datatable.ParentDist>> m_ParentDists;
		readonly Dictionary<int, Datatable.CombatPoint> m_CombatPoints;
		readonly float m_EvoUp;
		readonly int m_HpBoost;

		public StatCalculatorTests()
		{
			m_EvoUp = dt.settingData.EvoUpStatMultiplier;
			m_HpBoost = dt.settingData.GBGiantHpBoost;
			// These are copies, not references: the constructor clears dtParentDistByChild next,
			// and the combat point test clears dtCombatPoint, so Dispose needs the copies to
			// refill them.
			m_ParentDists = new Dictionary<int, List<Datatable.ParentDist>>(dt.dtParentDistByChild);
			m_CombatPoints = new Dictionary<int, Datatable.CombatPoint>(dt.dtCombatPoint);

			dt.settingData.EvoUpStatMultiplier = 0.5f;
			// Growth per step is Str 20 + 2n, Dex 15 + n, Int 10 + 0.0333n and Vit 25 + 3n; the
			// tests below take n = 10.
			dt.dtStatData[ID] = new Datatable.StatData { StrBase = 20, StrUp = 2, DexBase = 15, DexUp = 1, IntBase = 10, IntUp = 0.0333f, VitBase = 25, VitUp = 3 };
			dt.dtParentDistByChild.Clear();
			// Each child stat sums its parents times their values. PHYSICAL takes both Str and
			// Dex, and the negative PHYSICAL_DEF row tests the clamp at zero.
			Dist(PARENT_STAT.VIT, CHILD_STAT.MAX_HP, 10.25f);
			Dist(PARENT_STAT.STR, CHILD_STAT.PHYSICAL, 1.5f);
			Dist(PARENT_STAT.DEX, CHILD_STAT.PHYSICAL, 0.5f);
			Dist(PARENT_STAT.STR, CHILD_STAT.PHYSICAL_DEF, -0.2f);
			Dist(PARENT_STAT.DEX, CHILD_STAT.PHYSICAL_CRITICAL_CHANCE, 0.01f);
			dt.dtHeroData[ID] = new Datatable.HeroData { HeroID = ID, CharID = 1, StatDataID = ID };
			dt.dtMonsterData[ID] = new Datatable.MonsterData { MonsterID = ID, CharID = 1, StatDataID = ID, SkillRankRate = 1f };
		}

		public void Dispose()
		{
			dt.settingData.EvoUpStatMultiplier = m_EvoUp;
			dt.settingData.GBGiantHpBoost = m_HpBoost;
			// Restore clears the table before refilling it, so the rows Dist added are dropped
			// rather than merged with the saved ones.
			Restore(dt.dtParentDistByChild, m_ParentDists);
			Restore(dt.dtCombatPoint, m_CombatPoints);
			dt.dtStatData.Remove(ID);
			dt.dtHeroData.Remove(ID);
			dt.dtMonsterData.Remove(ID);
			dt.dtBonusStatGroupValues.Remove(ID);
			dt.dtBonusStatGroupValues.Remove(ID + 1);
			dt.dtMonsterStatBonus.Remove(ID);
		}

		static void Restore<TValue>(Dictionary<int, TValue> table, Dictionary<int, TValue> saved)
		{
			table.Clear();
			foreach (var pair in saved)
				table.Add(pair.Key, pair.Value);
		}

		void Dist(PARENT_STAT parent, CHILD_STAT child, float value)
		{
			// Rows are grouped by child stat, so a second parent for the same child joins its list
			// instead of replacing it.
			if (!dt.dtParentDistByChild.ContainsKey((int)child))
				dt.dtParentDistByChild[(int)child] = new List<Datatable.ParentDist>();
			dt.dtParentDistByChild[(int)child].Add(new Datatable.ParentDist { Parent = (int)parent, Child = (int)child, Value = value });
		}

		static StatCalculator Summon(int bonusGroup = 0)
		{
			var calc = new StatCalculator();
			// This uses level 10 and evo 2, as the hero and enemy tests do, so every test shares
			// the 563.75 HP base. bonusGroup picks a dtBonusStatGroupValues row, and 0 picks none
			// of the rows this file adds.
			calc.SetData(new Datatable.SummonData { CharID = 1, StatDataID = ID, BonusStatGroupID = bonusGroup }, 10, 2, 1, null, null);
			calc.CalculateStat(true);
			return calc;
		}

		static double Child(StatCalculator calc, CHILD_STAT stat) { return calc.childStats[(int)stat]; }

		[Fact]
		public void ParentStatsGrowWithLevelAndEvoAndDistributeToChildStats()
		{
			StatCalculator calc = Summon();   // level 10 x evo 2 x 0.5 = 10 steps of each Up

			// Worked through: Str is 20 + 10×2 = 40, Dex is 15 + 10 = 25, Int is 10 + 0.333 =
			// 10.333, expected as 10.33, and Vit is 25 + 30 = 55. Index 0 holds 0.
			Assert.Equal(new[] { 0d, 40d, 25d, 10.33d, 55d }, calc.parentStats);
			Assert.Equal(563d, Child(calc, CHILD_STAT.MAX_HP));             // 563.75 floored
			Assert.Equal(72.5d, Child(calc, CHILD_STAT.PHYSICAL));          // 40*1.5 + 25*0.5
			Assert.Equal(0d, Child(calc, CHILD_STAT.PHYSICAL_DEF));         // -8 clamped at 0
			Assert.Equal(0.25d, Child(calc, CHILD_STAT.PHYSICAL_CRITICAL_CHANCE));
		}

		[Fact]
		public void HeroStatMultiplierScalesHpAttackAndDefenceOnly()
		{
			var hero = new GiantHeroData { idHero = ID, level = 10, evo = 2, rank = 1 };
			var calc = new StatCalculator();
			// The last argument, 2f, is the multiplier. HP and PHYSICAL double, while the crit
			// chance stays at the plain summon's 0.25.
			calc.SetData(hero, null, null, null, 0, 2f);
			calc.CalculateStat(true);

			Assert.Equal(1127d, Child(calc, CHILD_STAT.MAX_HP));            // 563.75 * 2 floored
			Assert.Equal(145d, Child(calc, CHILD_STAT.PHYSICAL));
			Assert.Equal(0.25d, Child(calc, CHILD_STAT.PHYSICAL_CRITICAL_CHANCE));
		}

		[Fact]
		public void EnemyRatesOfStageAndMonsterBonusAddUp()
		{
			dt.dtMonsterStatBonus[ID] = new Datatable.MonsterStatBonus { MaxHP = 0.5f };
			var enemy = new Datatable.StageEnemiesInfo { EnemyID = ID, AdjustLevel = 10, AdjustEvo = 2, AdjustRank = 1, MaxHP = 1f, Damage = 0.5f };
			var calc = new StatCalculator();
			calc.SetData(enemy, dt.dtMonsterData[ID], ID);
			calc.CalculateStat(true);

			Assert.Equal(1409d, Child(calc, CHILD_STAT.MAX_HP));            // 563.75 * (1 + 1 + 0.5)
			Assert.Equal(108.75d, Child(calc, CHILD_STAT.PHYSICAL));        // 72.5 * 1.5
		}

		[Fact]
		public void AnimSpeedAndSkillCooltimeStayWithinTheirBounds()
		{
			// StatType 3 pairs with an INDEPENDENT_STAT in Stat, just as the combat point rows
			// below pair 1 with a parent stat and 2 with a child stat. Group 990 pushes both stats
			// high and group 991 pushes them low.
			dt.dtBonusStatGroupValues[ID] = new List<Datatable.BonusStatValue> {
				new Datatable.BonusStatValue { StatType = 3, Stat = (int)INDEPENDENT_STAT.ANIM_SPEED, Value = 5000 },
				new Datatable.BonusStatValue { StatType = 3, Stat = (int)INDEPENDENT_STAT.SKILL_HASTE, Value = 1500 } };
			dt.dtBonusStatGroupValues[ID + 1] = new List<Datatable.BonusStatValue> {
				new Datatable.BonusStatValue { StatType = 3, Stat = (int)INDEPENDENT_STAT.ANIM_SPEED, Value = -5000 },
				new Datatable.BonusStatValue { StatType = 3, Stat = (int)INDEPENDENT_STAT.SKILL_HASTE, Value = -900 } };

			StatCalculator fast = Summon(ID);
			StatCalculator slow = Summon(ID + 1);

			// ANIM_SPEED 5000 is held at 2000 but -5000 only at -500, so the two bounds are not
			// symmetric.
			Assert.Equal(2000d, fast.independentStats[(int)INDEPENDENT_STAT.ANIM_SPEED]);
			Assert.Equal(-500d, slow.independentStats[(int)INDEPENDENT_STAT.ANIM_SPEED]);
			Assert.Equal(2f, fast.cooltimeStat(SKILL_TYPE.NORMAL_SKILL));    // 2.5 capped
			Assert.Equal(0.3f, slow.cooltimeStat(SKILL_TYPE.ACTIVE_SKILL2)); // 0.1 raised
			Assert.Equal(0f, fast.cooltimeStat(SKILL_TYPE.FATAL_SKILL));
		}

		[Fact]
		public void GuildGiantCarriesTheHpBoostIntoMaxHpAndHpBars()
		{
			// With a boost of 3 and a guild dictionary passed, maxHP is three times MAX_HP;
			// without the dictionary, maxHP equals MAX_HP.
			dt.settingData.GBGiantHpBoost = 3;
			var giant = new GiantGiantData { idGiant = 1, level = 1 };
			var own = new StatCalculator();
			own.SetData(giant, null);
			own.CalculateStat(true);
			var guild = new StatCalculator();
			guild.SetData(giant, null, new GiantDictionary<int, int>());
			guild.CalculateStat(true);

			double hp = Child(guild, CHILD_STAT.MAX_HP);
			Assert.True(hp > 0);
			Assert.Equal((long)hp, own.maxHP);
			Assert.Equal((long)(hp * 3), guild.maxHP);

			// An HP of 2.5 × MAX_HP spread over three bars lands on the third bar, half full. A
			// negative HP gives the first bar, empty.
			guild.GetHPInfo((long)(hp * 2.5), out int bars, out float percent);
			Assert.Equal(3, bars);
			Assert.InRange(percent, 0.49f, 0.51f);
			guild.GetHPInfo(-10, out bars, out percent);
			Assert.Equal(1, bars);
			Assert.Equal(0f, percent);
		}

		[Fact]
		public void CombatPointWeighsEachStatByItsRow()
		{
			// The table is cleared so that only these two rows weigh in. The float 0.1f is not
			// exact, hence the comparison to three decimals.
			dt.dtCombatPoint.Clear();
			dt.dtCombatPoint[1] = new Datatable.CombatPoint { StatType = 2, Stat = (int)CHILD_STAT.MAX_HP, Multiplier = 0.1f };
			dt.dtCombatPoint[2] = new Datatable.CombatPoint { StatType = 1, Stat = (int)PARENT_STAT.STR, Multiplier = 2f };

			Assert.Equal(136.3d, Summon().GetCombatPoint(), 3);                // 563*0.1 + 40*2
		}
	}
}
