public partial class Datatable
{
	/// <summary>
	/// Feeds each entry of the WorldBossSeason table to LoadWorldBossSeason, one row per key, in
	/// whatever order the dictionary's enumerator yields them. If a row throws, the loop stops
	/// there and the exception goes to the caller. Rows already handled stay stored, and the
	/// remaining rows are not read.
	/// </summary>
	public void LoadWorldBossSeasons(System.Collections.IDictionary dic)
	{
		// The non-generic enumerator lets any IDictionary be walked, whatever its key and value
		// types. A null dic throws here, before any row is touched.
		System.Collections.IDictionaryEnumerator enumerator = dic.GetEnumerator();
		while (enumerator.MoveNext())
		{
			// Key and Value are passed on as plain objects. The casts that give them shape happen
			// inside the per-row method.
			LoadWorldBossSeason(enumerator.Key, enumerator.Value);
		}
	}

	/// <summary>
	/// Builds one WorldBossSeason from a row whose key is the row ID as text and whose value is a
	/// dictionary mapping column name to text. Each numeric column is parsed with int.Parse. End,
	/// Start, RewardStart and RewardEnd are kept as the raw strings, with no parsing or checking.
	/// </summary>
	public void LoadWorldBossSeason(object key, object value)
	{
		// The key must be a string, or the cast throws InvalidCastException. int.Parse accepts
		// surrounding whitespace and a sign, so "7" and " 7 " both give 7. "7.0" throws
		// FormatException and "3000000000" throws OverflowException. No culture is passed, so the
		// current culture applies.
		int key2 = int.Parse((string)key);
		// The row value must itself be an IDictionary keyed by column name, or the cast throws.
		System.Collections.IDictionary dictionary = (System.Collections.IDictionary)value;
		WorldBossSeason worldBossSeason = new WorldBossSeason();
		// Text columns are copied as they are. A null column value stays null here, whereas the
		// int.Parse calls below throw ArgumentNullException on null.
		worldBossSeason.End = (string)dictionary["End"];
		// Fields are set one at a time, so a parse failure on a later column leaves this object
		// half filled. It is then dropped, because the store at the end is never reached.
		worldBossSeason.RewardBundleID = int.Parse((string)dictionary["RewardBundleID"]);
		worldBossSeason.RewardEnd = (string)dictionary["RewardEnd"];
		worldBossSeason.RewardStart = (string)dictionary["RewardStart"];
		// Season is a separate column from the row key parsed above. It is read on its own, and
		// nothing here checks that the two agree.
		worldBossSeason.Season = int.Parse((string)dictionary["Season"]);
		worldBossSeason.Start = (string)dictionary["Start"];
		worldBossSeason.WorldBossID = int.Parse((string)dictionary["WorldBossID"]);
		// The row is stored only after every column has parsed. Because it is assigned through the
		// indexer, a later row whose key parses to the same number replaces the earlier one. For
		// example, "5" and "05" both give 5.
		dtWorldBossSeason[key2] = worldBossSeason;
	}

	/// <summary>
	/// Same walk as LoadWorldBossSeasons, but for the WorldBossTotalReward table. A throwing row
	/// stops the loop, and the rows before it stay stored.
	/// </summary>
	public void LoadWorldBossTotalRewards(System.Collections.IDictionary dic)
	{
		System.Collections.IDictionaryEnumerator enumerator = dic.GetEnumerator();
		while (enumerator.MoveNext())
		{
			LoadWorldBossTotalReward(enumerator.Key, enumerator.Value);
		}
	}

	/// <summary>
	/// Builds one WorldBossTotalReward from a row of text columns. RankingRate is the only column
	/// parsed as a float; every other column is parsed as an integer.
	/// </summary>
	public void LoadWorldBossTotalReward(object key, object value)
	{
		// Same key rule as in LoadWorldBossSeason: a string holding a whole number, parsed under
		// the current culture.
		int key2 = int.Parse((string)key);
		System.Collections.IDictionary dictionary = (System.Collections.IDictionary)value;
		WorldBossTotalReward worldBossTotalReward = new WorldBossTotalReward();
		// ID comes from the row's own column and is independent of the key parsed above. Nothing
		// here checks that the two agree.
		worldBossTotalReward.ID = int.Parse((string)dictionary["ID"]);
		worldBossTotalReward.RankingNum = int.Parse((string)dictionary["RankingNum"]);
		// RankingRate is parsed with the invariant culture, so "0.25" gives 0.25f whatever the
		// system's own decimal separator is. This is the only parse in these row loaders that
		// fixes its culture.
		worldBossTotalReward.RankingRate = float.Parse((string)dictionary["RankingRate"], System.Globalization.CultureInfo.InvariantCulture);
		worldBossTotalReward.RewardBundleID = int.Parse((string)dictionary["RewardBundleID"]);
		worldBossTotalReward.RewardGroup = int.Parse((string)dictionary["RewardGroup"]);
		// Each of the four RewardItem columns is required and must be a whole number. A missing or
		// fractional value throws, and the row is not stored.
		worldBossTotalReward.RewardItemID_0 = int.Parse((string)dictionary["RewardItemID_0"]);
		worldBossTotalReward.RewardItemID_1 = int.Parse((string)dictionary["RewardItemID_1"]);
		worldBossTotalReward.RewardItemVal_0 = int.Parse((string)dictionary["RewardItemVal_0"]);
		worldBossTotalReward.RewardItemVal_1 = int.Parse((string)dictionary["RewardItemVal_1"]);
		// As with seasons, the store happens last. A failed row leaves no partial entry, and a
		// repeated numeric key overwrites the earlier row.
		dtWorldBossTotalReward[key2] = worldBossTotalReward;
	}

	/// <summary>
	/// Runs the given action and catches any exception derived from System.Exception without
	/// logging or rethrowing it. The caller then carries on as though the action had finished.
	/// Whatever the action changed before it threw stays changed.
	/// </summary>
	public void UnsafeMethod(System.Action action)
	{
		try
		{
			// An exception thrown inside action ends the action at that point and is caught below.
			action();
		}
		catch (System.Exception)
		{
		}
	}

	/// <summary>
	/// Loads a fixed list of named tables from dict, in the order written below, wrapping each
	/// table's load on its own in UnsafeMethod. When a table throws, because its entry is absent,
	/// of the wrong type or holds a bad row, only that table is cut short. The next table is still
	/// attempted, so one broken table does not stop the others. The method gives no signal of which
	/// tables failed.
	/// </summary>
	public void UnsafeLoadDatatable(System.Collections.IDictionary dict)
	{
		// Each table gets its own lambda, which captures dict, so a failure stays confined to that
		// one table.
		UnsafeMethod(() =>
		{
			// The lookup in dict happens inside the guarded lambda. Whether the entry is absent or
			// is not an IDictionary, any exception from fetching, casting or loading it is
			// absorbed by UnsafeMethod and does not abort the whole load.
			LoadAchieves((System.Collections.IDictionary)dict["Achieve"]);
		});
		UnsafeMethod(() =>
		{
			LoadAchievementOSs((System.Collections.IDictionary)dict["AchievementOS"]);
		});
		UnsafeMethod(() =>
		{
			LoadActiveSkills((System.Collections.IDictionary)dict["ActiveSkill"]);
		});
		UnsafeMethod(() =>
		{
			LoadActiveSkillFunctions((System.Collections.IDictionary)dict["ActiveSkillFunction"]);
		});
		UnsafeMethod(() =>
		{
			LoadArenaGrades((System.Collections.IDictionary)dict["ArenaGrade"]);
		});
		UnsafeMethod(() =>
		{
			LoadBaseBuildings((System.Collections.IDictionary)dict["BaseBuilding"]);
		});
		UnsafeMethod(() =>
		{
			LoadBaseResourceCosts((System.Collections.IDictionary)dict["BaseResourceCost"]);
		});
		UnsafeMethod(() =>
		{
			LoadBaseUnlocks((System.Collections.IDictionary)dict["BaseUnlock"]);
		});
		UnsafeMethod(() =>
		{
			LoadBattleSceneDatas((System.Collections.IDictionary)dict["BattleSceneData"]);
		});
		UnsafeMethod(() =>
		{
			LoadBattleSpeeds((System.Collections.IDictionary)dict["BattleSpeed"]);
		});
		UnsafeMethod(() =>
		{
			LoadBonusAggros((System.Collections.IDictionary)dict["BonusAggro"]);
		});
		UnsafeMethod(() =>
		{
			LoadBonusStatValues((System.Collections.IDictionary)dict["BonusStatValue"]);
		});
		UnsafeMethod(() =>
		{
			LoadBuffs((System.Collections.IDictionary)dict["Buff"]);
		});
		UnsafeMethod(() =>
		{
			LoadBuffElements((System.Collections.IDictionary)dict["BuffElement"]);
		});
		UnsafeMethod(() =>
		{
			LoadBuffEvents((System.Collections.IDictionary)dict["BuffEvent"]);
		});
		UnsafeMethod(() =>
		{
			LoadCharDatas((System.Collections.IDictionary)dict["CharData"]);
		});
		UnsafeMethod(() =>
		{
			LoadChatInputLimits((System.Collections.IDictionary)dict["ChatInputLimit"]);
		});
		UnsafeMethod(() =>
		{
			LoadCombatPoints((System.Collections.IDictionary)dict["CombatPoint"]);
		});
		UnsafeMethod(() =>
		{
			LoadCores((System.Collections.IDictionary)dict["Core"]);
		});
		UnsafeMethod(() =>
		{
			LoadCoreCosts((System.Collections.IDictionary)dict["CoreCost"]);
		});
		UnsafeMethod(() =>
		{
			LoadCoreDecomposes((System.Collections.IDictionary)dict["CoreDecompose"]);
		});
		UnsafeMethod(() =>
		{
			LoadCoreDescs((System.Collections.IDictionary)dict["CoreDesc"]);
		});
		UnsafeMethod(() =>
		{
			LoadCoreEnchantRates((System.Collections.IDictionary)dict["CoreEnchantRate"]);
		});
		UnsafeMethod(() =>
		{
			LoadCoreEvos((System.Collections.IDictionary)dict["CoreEvo"]);
		});
		UnsafeMethod(() =>
		{
			LoadCoreInvens((System.Collections.IDictionary)dict["CoreInven"]);
		});
		UnsafeMethod(() =>
		{
			LoadCoreSelects((System.Collections.IDictionary)dict["CoreSelect"]);
		});
		UnsafeMethod(() =>
		{
			LoadCoreStats((System.Collections.IDictionary)dict["CoreStat"]);
		});
		UnsafeMethod(() =>
		{
			LoadCoreStatChanges((System.Collections.IDictionary)dict["CoreStatChange"]);
		});
		UnsafeMethod(() =>
		{
			LoadCoreSummons((System.Collections.IDictionary)dict["CoreSummon"]);
		});
		UnsafeMethod(() =>
		{
			LoadCoreSynthesiss((System.Collections.IDictionary)dict["CoreSynthesis"]);
		});
		UnsafeMethod(() =>
		{
			LoadCoreUniques((System.Collections.IDictionary)dict["CoreUnique"]);
		});
		UnsafeMethod(() =>
		{
			LoadCoreUniqueStats((System.Collections.IDictionary)dict["CoreUniqueStat"]);
		});
		UnsafeMethod(() =>
		{
			LoadCostumeDatas((System.Collections.IDictionary)dict["CostumeData"]);
		});
		UnsafeMethod(() =>
		{
			LoadCPWeightRates((System.Collections.IDictionary)dict["CPWeightRate"]);
		});
		UnsafeMethod(() =>
		{
			LoadCraftExtracts((System.Collections.IDictionary)dict["CraftExtract"]);
		});
		UnsafeMethod(() =>
		{
			LoadCraftItemGroups((System.Collections.IDictionary)dict["CraftItemGroup"]);
		});
		UnsafeMethod(() =>
		{
			LoadCraftMixs((System.Collections.IDictionary)dict["CraftMix"]);
		});
		UnsafeMethod(() =>
		{
			LoadCRMPopups((System.Collections.IDictionary)dict["CRMPopup"]);
		});
		UnsafeMethod(() =>
		{
			LoadCRMPopupDetails((System.Collections.IDictionary)dict["CRMPopupDetail"]);
		});
		UnsafeMethod(() =>
		{
			LoadDeckSlots((System.Collections.IDictionary)dict["DeckSlot"]);
		});
		UnsafeMethod(() =>
		{
			LoadDuelHeroBans((System.Collections.IDictionary)dict["DuelHeroBan"]);
		});
		UnsafeMethod(() =>
		{
			LoadDuelRankRewards((System.Collections.IDictionary)dict["DuelRankReward"]);
		});
		UnsafeMethod(() =>
		{
			LoadDuelSeasons((System.Collections.IDictionary)dict["DuelSeason"]);
		});
		UnsafeMethod(() =>
		{
			LoadDummyArenas((System.Collections.IDictionary)dict["DummyArena"]);
		});
		UnsafeMethod(() =>
		{
			LoadDummyDuels((System.Collections.IDictionary)dict["DummyDuel"]);
		});
		UnsafeMethod(() =>
		{
			LoadEquipTrees((System.Collections.IDictionary)dict["EquipTree"]);
		});
		UnsafeMethod(() =>
		{
			LoadEventActions((System.Collections.IDictionary)dict["EventAction"]);
		});
		UnsafeMethod(() =>
		{
			LoadEventTriggers((System.Collections.IDictionary)dict["EventTrigger"]);
		});
		UnsafeMethod(() =>
		{
			LoadEvoStats((System.Collections.IDictionary)dict["EvoStat"]);
		});
		UnsafeMethod(() =>
		{
			LoadExtraBosss((System.Collections.IDictionary)dict["ExtraBoss"]);
		});
		UnsafeMethod(() =>
		{
			LoadGather_Herbs((System.Collections.IDictionary)dict["Gather_Herb"]);
		});
		UnsafeMethod(() =>
		{
			LoadGather_Trees((System.Collections.IDictionary)dict["Gather_Tree"]);
		});
		UnsafeMethod(() =>
		{
			LoadGather_Veins((System.Collections.IDictionary)dict["Gather_Vein"]);
		});
		UnsafeMethod(() =>
		{
			LoadGBRankings((System.Collections.IDictionary)dict["GBRanking"]);
		});
		UnsafeMethod(() =>
		{
			LoadGBResearchCosts((System.Collections.IDictionary)dict["GBResearchCost"]);
		});
		UnsafeMethod(() =>
		{
			LoadGBResearchSkills((System.Collections.IDictionary)dict["GBResearchSkill"]);
		});
		UnsafeMethod(() =>
		{
			LoadGBSeasons((System.Collections.IDictionary)dict["GBSeason"]);
		});
		UnsafeMethod(() =>
		{
			LoadGiantDatas((System.Collections.IDictionary)dict["GiantData"]);
		});
		UnsafeMethod(() =>
		{
			LoadGiantExps((System.Collections.IDictionary)dict["GiantExp"]);
		});
		UnsafeMethod(() =>
		{
			LoadGoodss((System.Collections.IDictionary)dict["Goods"]);
		});
		UnsafeMethod(() =>
		{
			LoadGoodsDescs((System.Collections.IDictionary)dict["GoodsDesc"]);
		});
		UnsafeMethod(() =>
		{
			LoadGoodsGoals((System.Collections.IDictionary)dict["GoodsGoal"]);
		});
		UnsafeMethod(() =>
		{
			LoadGroupBattles((System.Collections.IDictionary)dict["GroupBattle"]);
		});
		UnsafeMethod(() =>
		{
			LoadGroupBattleRewards((System.Collections.IDictionary)dict["GroupBattleReward"]);
		});
		UnsafeMethod(() =>
		{
			LoadGuildBuildings((System.Collections.IDictionary)dict["GuildBuilding"]);
		});
		UnsafeMethod(() =>
		{
			LoadGuildShops((System.Collections.IDictionary)dict["GuildShop"]);
		});
		UnsafeMethod(() =>
		{
			LoadGuildUpgrades((System.Collections.IDictionary)dict["GuildUpgrade"]);
		});
		UnsafeMethod(() =>
		{
			LoadHalls((System.Collections.IDictionary)dict["Hall"]);
		});
		UnsafeMethod(() =>
		{
			LoadHelpGroups((System.Collections.IDictionary)dict["HelpGroup"]);
		});
		UnsafeMethod(() =>
		{
			LoadHelpTexts((System.Collections.IDictionary)dict["HelpText"]);
		});
		UnsafeMethod(() =>
		{
			LoadHeroDatas((System.Collections.IDictionary)dict["HeroData"]);
		});
		UnsafeMethod(() =>
		{
			LoadHeroEvoUps((System.Collections.IDictionary)dict["HeroEvoUp"]);
		});
		UnsafeMethod(() =>
		{
			LoadHeroExps((System.Collections.IDictionary)dict["HeroExp"]);
		});
		UnsafeMethod(() =>
		{
			LoadHeroSelects((System.Collections.IDictionary)dict["HeroSelect"]);
		});
		UnsafeMethod(() =>
		{
			LoadImmuneAbnormals((System.Collections.IDictionary)dict["ImmuneAbnormal"]);
		});
		UnsafeMethod(() =>
		{
			LoadInapps((System.Collections.IDictionary)dict["Inapp"]);
		});
		UnsafeMethod(() =>
		{
			LoadInscriptionDatas((System.Collections.IDictionary)dict["InscriptionData"]);
		});
		UnsafeMethod(() =>
		{
			LoadInscriptionSlots((System.Collections.IDictionary)dict["InscriptionSlot"]);
		});
		UnsafeMethod(() =>
		{
			LoadItemBases((System.Collections.IDictionary)dict["ItemBase"]);
		});
		UnsafeMethod(() =>
		{
			LoadItemSelects((System.Collections.IDictionary)dict["ItemSelect"]);
		});
		UnsafeMethod(() =>
		{
			LoadLanguageSupports((System.Collections.IDictionary)dict["LanguageSupport"]);
		});
		UnsafeMethod(() =>
		{
			LoadLevelDatas((System.Collections.IDictionary)dict["LevelData"]);
		});
		UnsafeMethod(() =>
		{
			LoadMainQuests((System.Collections.IDictionary)dict["MainQuest"]);
		});
		UnsafeMethod(() =>
		{
			LoadMonsterDatas((System.Collections.IDictionary)dict["MonsterData"]);
		});
		UnsafeMethod(() =>
		{
			LoadMonsterStatBonuss((System.Collections.IDictionary)dict["MonsterStatBonus"]);
		});
		UnsafeMethod(() =>
		{
			LoadNewbieAttends((System.Collections.IDictionary)dict["NewbieAttend"]);
		});
		UnsafeMethod(() =>
		{
			LoadNPCDatas((System.Collections.IDictionary)dict["NPCData"]);
		});
		UnsafeMethod(() =>
		{
			LoadParentDists((System.Collections.IDictionary)dict["ParentDist"]);
		});
		UnsafeMethod(() =>
		{
			LoadPassiveSkills((System.Collections.IDictionary)dict["PassiveSkill"]);
		});
		UnsafeMethod(() =>
		{
			LoadPlantLimits((System.Collections.IDictionary)dict["PlantLimit"]);
		});
		UnsafeMethod(() =>
		{
			LoadPlantProductions((System.Collections.IDictionary)dict["PlantProduction"]);
		});
		UnsafeMethod(() =>
		{
			LoadPlantStorages((System.Collections.IDictionary)dict["PlantStorage"]);
		});
		UnsafeMethod(() =>
		{
			LoadPurchaseCategorys((System.Collections.IDictionary)dict["PurchaseCategory"]);
		});
		UnsafeMethod(() =>
		{
			LoadPurchaseHitCategorys((System.Collections.IDictionary)dict["PurchaseHitCategory"]);
		});
		UnsafeMethod(() =>
		{
			LoadPurchaseSubCategorys((System.Collections.IDictionary)dict["PurchaseSubCategory"]);
		});
		UnsafeMethod(() =>
		{
			LoadPushLeftUsers((System.Collections.IDictionary)dict["PushLeftUser"]);
		});
		UnsafeMethod(() =>
		{
			LoadPushMsgs((System.Collections.IDictionary)dict["PushMsg"]);
		});
		UnsafeMethod(() =>
		{
			LoadPvpCosts((System.Collections.IDictionary)dict["PvpCost"]);
		});
		UnsafeMethod(() =>
		{
			LoadPvpGrades((System.Collections.IDictionary)dict["PvpGrade"]);
		});
		UnsafeMethod(() =>
		{
			LoadPvpSeasons((System.Collections.IDictionary)dict["PvpSeason"]);
		});
		UnsafeMethod(() =>
		{
			LoadPvpWeeklyRewards((System.Collections.IDictionary)dict["PvpWeeklyReward"]);
		});
		UnsafeMethod(() =>
		{
			LoadResearchCosts((System.Collections.IDictionary)dict["ResearchCost"]);
		});
		UnsafeMethod(() =>
		{
			LoadResearchSkills((System.Collections.IDictionary)dict["ResearchSkill"]);
		});
		UnsafeMethod(() =>
		{
			LoadReservedPoss((System.Collections.IDictionary)dict["ReservedPos"]);
		});
		UnsafeMethod(() =>
		{
			LoadSearch_Areas((System.Collections.IDictionary)dict["Search_Area"]);
		});
		UnsafeMethod(() =>
		{
			LoadSearch_Regions((System.Collections.IDictionary)dict["Search_Region"]);
		});
		UnsafeMethod(() =>
		{
			LoadSearchBuffs((System.Collections.IDictionary)dict["SearchBuff"]);
		});
		UnsafeMethod(() =>
		{
			LoadServerErrorTexts((System.Collections.IDictionary)dict["ServerErrorText"]);
		});
		UnsafeMethod(() =>
		{
			LoadSettingWorlds((System.Collections.IDictionary)dict["SettingWorld"]);
		});
		UnsafeMethod(() =>
		{
			LoadSkillHeroCosts((System.Collections.IDictionary)dict["SkillHeroCost"]);
		});
		UnsafeMethod(() =>
		{
			LoadSkillInitLevels((System.Collections.IDictionary)dict["SkillInitLevel"]);
		});
		UnsafeMethod(() =>
		{
			LoadSkillSets((System.Collections.IDictionary)dict["SkillSet"]);
		});
		UnsafeMethod(() =>
		{
			LoadStageDatas((System.Collections.IDictionary)dict["StageData"]);
		});
		UnsafeMethod(() =>
		{
			LoadStageEnemiesInfos((System.Collections.IDictionary)dict["StageEnemiesInfo"]);
		});
		UnsafeMethod(() =>
		{
			LoadStageRewards((System.Collections.IDictionary)dict["StageReward"]);
		});
		UnsafeMethod(() =>
		{
			LoadStatDatas((System.Collections.IDictionary)dict["StatData"]);
		});
		UnsafeMethod(() =>
		{
			LoadSummonDatas((System.Collections.IDictionary)dict["SummonData"]);
		});
		UnsafeMethod(() =>
		{
			LoadSummonShops((System.Collections.IDictionary)dict["SummonShop"]);
		});
		UnsafeMethod(() =>
		{
			LoadSummonShopCategorys((System.Collections.IDictionary)dict["SummonShopCategory"]);
		});
		UnsafeMethod(() =>
		{
			LoadTips((System.Collections.IDictionary)dict["Tip"]);
		});
		UnsafeMethod(() =>
		{
			LoadTowerDatas((System.Collections.IDictionary)dict["TowerData"]);
		});
		UnsafeMethod(() =>
		{
			LoadTowerUpCosts((System.Collections.IDictionary)dict["TowerUpCost"]);
		});
		UnsafeMethod(() =>
		{
			LoadTransmutes((System.Collections.IDictionary)dict["Transmute"]);
		});
		UnsafeMethod(() =>
		{
			LoadTransSlots((System.Collections.IDictionary)dict["TransSlot"]);
		});
		UnsafeMethod(() =>
		{
			LoadTreasureChests((System.Collections.IDictionary)dict["TreasureChest"]);
		});
		UnsafeMethod(() =>
		{
			LoadUITexts((System.Collections.IDictionary)dict["UIText"]);
		});
		UnsafeMethod(() =>
		{
			LoadWebEvents((System.Collections.IDictionary)dict["WebEvent"]);
		});
		UnsafeMethod(() =>
		{
			LoadWorldBosss((System.Collections.IDictionary)dict["WorldBoss"]);
		});
		UnsafeMethod(() =>
		{
			LoadWorldBossBaseRewards((System.Collections.IDictionary)dict["WorldBossBaseReward"]);
		});
		UnsafeMethod(() =>
		{
			LoadWorldBossBestRewards((System.Collections.IDictionary)dict["WorldBossBestReward"]);
		});
		UnsafeMethod(() =>
		{
			LoadWorldBossOptions((System.Collections.IDictionary)dict["WorldBossOption"]);
		});
		UnsafeMethod(() =>
		{
			LoadWorldBossRages((System.Collections.IDictionary)dict["WorldBossRage"]);
		});
		UnsafeMethod(() =>
		{
			// If this entry comes back null, the GetEnumerator call in LoadWorldBossSeasons throws
			// and UnsafeMethod swallows it, leaving dtWorldBossSeason untouched. If a bad row
			// throws partway through instead, the rows before it remain loaded.
			LoadWorldBossSeasons((System.Collections.IDictionary)dict["WorldBossSeason"]);
		});
		UnsafeMethod(() =>
		{
			// Last table in the sequence. A failure here, as anywhere in the list, is swallowed,
			// so the method returns normally with no sign of which tables loaded fully.
			LoadWorldBossTotalRewards((System.Collections.IDictionary)dict["WorldBossTotalReward"]);
		});
	}
}
