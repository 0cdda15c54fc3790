/*
 * Builds the derived lookup indexes that the rest of the game queries, from the raw row tables
 * (the dt* dictionaries) that Datatable already holds. Each Parsing method first empties its
 * target index, then walks its source table once, grouping rows by one or two keys into lists or
 * nested dictionaries, and some sort each group afterwards. A few string columns are turned into
 * float lists with MiniJSON and AL.Util.CastValue. The public getters read these indexes and
 * return null, 0 or false when a key is absent, so each expects its matching Parsing method to
 * have run first. ParsingStageRewardItemGroup and ParsingStageDataEnemyLeader also read
 * dtStageData to map a stage to its StageData row.
 */
using System.Collections.Generic;
using System.Linq;

public partial class Datatable {
    /// <summary>
    /// Indexes dtAchieve by category: each value of ACHIEVE_CATEGORY gets the achieve entries whose
    /// Category equals its number, ordered ascending by SortingOrder (for example 3, 1, 2 becomes
    /// 1, 2, 3). Categories with no matching achieve get no entry at all, so lookups must expect a
    /// missing key rather than an empty list.
    /// </summary>
    private void ParsingAchieves()
    {
        dtCategoryAchieves.Clear();

        ACHIEVE_CATEGORY[] categorys = (ACHIEVE_CATEGORY[]) System.Enum.GetValues(typeof(ACHIEVE_CATEGORY));
        for (int i = 0; i < categorys.Length; ++i)
        {
            int categoryNum = (int)(categorys[i]);
            var achieveList = dtAchieve.Where(el => el.Value.Category == categoryNum).ToList();
            if (achieveList == null || achieveList.Count <= 0)
            {
                continue;
            }

            // List.Sort is not stable, so entries with equal SortingOrder may come out in either
            // order.
            achieveList.Sort((first, second) => first.Value.SortingOrder.CompareTo(second.Value.SortingOrder));
            dtCategoryAchieves.Add(categorys[i], achieveList);
        }
    }

    /// <summary>
    /// Time_0 and Time_1 hold comma-separated numbers with no brackets; wrapping them in brackets
    /// makes a JSON array, so "0.5,1.2" becomes "[0.5,1.2]" and then the list 0.5, 1.2 for that
    /// skill ID. A null or empty string leaves no entry for that ID in the matching dictionary.
    /// </summary>
    private void ParsingActiveSkill() {
        dtActiveSkillTimes0.Clear();
        dtActiveSkillTimes1.Clear();

        var dt = dtActiveSkill.GetEnumerator();
        // This list is only used to get the List<float> Type for CastValue; value is replaced by
        // each row's result, so every ID gets its own list.
        var value = new List<float>();
        var valueType = value.GetType();

        while(dt.MoveNext()) {
            var data = dt.Current.Value;
            if (!string.IsNullOrEmpty(data.Time_0)) {
                var dataContent = "[" + data.Time_0 + "]";
                var decodeContent = MiniJSON.Json.Deserialize(dataContent);
                // If CastValue's result is not a List<float>, the as cast yields null and null is
                // stored for this ID.
                value = AL.Util.CastValue(valueType, decodeContent) as List<float>;
                dtActiveSkillTimes0[data.ID] = value;
            }
            if (!string.IsNullOrEmpty(data.Time_1)) {
                var dataContent = "[" + data.Time_1 + "]";
                var decodeContent = MiniJSON.Json.Deserialize(dataContent);
                value = AL.Util.CastValue(valueType, decodeContent) as List<float>;
                dtActiveSkillTimes1[data.ID] = value;
            }
        }
    }

    /// <summary>
    /// Groups ActiveSkillFunction rows into one list per ActiveSkillID; within a list, rows keep
    /// the enumeration order of dtActiveSkillFunction.
    /// </summary>
    private void ParsingActiveSkillFunction() {
        ClearListValue<int, ActiveSkillFunction>(dtActiveSkillFunctionByID);
        
        var dt = dtActiveSkillFunction.GetEnumerator();
        while (dt.MoveNext()) {
            var data = dt.Current.Value;
            AddListValue<ActiveSkillFunction>(dtActiveSkillFunctionByID, data.ActiveSkillID, data);
        }
    }

    /// <summary>
    /// Several rows can share an ID; every AbnormalState of those rows is collected into that ID's
    /// list.
    /// </summary>
    private void ParsingImmuneAbnormal() {
        ClearListValue<int, int>(dtImmuneAbnormalList);

        var dt = dtImmuneAbnormal.GetEnumerator();
        while(dt.MoveNext()) {
            var data = dt.Current.Value;
            AddListValue<int>(dtImmuneAbnormalList, data.ID, data.AbnormalState);
        }
    }
    
    /// <summary>
    /// Groups BonusStatValue rows into one list per GroupID.
    /// </summary>
    private void ParsingBonusStatValues()
    {
        ClearListValue<int, BonusStatValue>(dtBonusStatGroupValues);

        var dt = dtBonusStatValue.GetEnumerator();
        while (dt.MoveNext())
        {
            var data = dt.Current.Value;
            AddListValue<BonusStatValue>(dtBonusStatGroupValues, data.GroupID, data);
        }
    }

    /// <summary>
    /// Appends a newly built BonusStatValue to the list for key; a value of zero or below adds
    /// nothing, so such stats never appear in dtBonusStatGroupValues.
    /// </summary>
    private void AddBonusStatGroupValues(int key, int statType, int stat, int value)
    {
        if (value <= 0)
        {
            return;
        }

        BonusStatValue data = new BonusStatValue();
        data.StatType = statType;
        data.Stat = stat;
        data.Value = value;

        AddListValue<BonusStatValue>(dtBonusStatGroupValues, key, data);
    }

    /// <summary>
    /// Unlike the ActiveSkill times, MeleePositions and RangePositions are deserialized as they
    /// stand, so they must already be nested JSON arrays such as "[[1,0,2],[3,0,4]]", giving two
    /// inner float lists. Both dictionaries are keyed by the row object itself, not by its ID.
    /// </summary>
    private void ParsingReservedPos() {
        dtReservedPos_MeleePositionsXYZ.Clear();
        dtReservedPos_RangePositionsXYZ.Clear();

        var dt = dtReservedPos.GetEnumerator();
        var value = new List<List<float>>();
        var valueType = value.GetType();

        while (dt.MoveNext()) {
            var data = dt.Current.Value;

            var decodeContent = MiniJSON.Json.Deserialize(data.MeleePositions);
            value = AL.Util.CastValue(valueType, decodeContent) as List<List<float>>;
            dtReservedPos_MeleePositionsXYZ[data] = value;

            var decodeContent2 = MiniJSON.Json.Deserialize(data.RangePositions);
            value = AL.Util.CastValue(valueType, decodeContent2) as List<List<float>>;
            dtReservedPos_RangePositionsXYZ[data] = value;
        }
    }

    /// <summary>
    /// Indexes EvoStat rows as HeroID, then Evo, then a list of rows. The first branch creates the
    /// hero's dictionary together with the evo's list, and the second creates only the list, so the
    /// Add below always has a list to append to.
    /// </summary>
    private void ParsingEvoStat() {
        ClearDictValue<int, int, List<EvoStat>>(dtEvoStatsByHeroEvo);

        var dt = dtEvoStat.GetEnumerator();
        while (dt.MoveNext()) {
            var data = dt.Current.Value;

            var idHero = data.HeroID;
            var evo = data.Evo;

            if (!dtEvoStatsByHeroEvo.ContainsKey(idHero)) {
                dtEvoStatsByHeroEvo.Add(idHero, new Dictionary<int, List<EvoStat>>());
                dtEvoStatsByHeroEvo[idHero].Add(evo, new List<EvoStat>());
            } else if (!dtEvoStatsByHeroEvo[idHero].ContainsKey(evo)) {
                dtEvoStatsByHeroEvo[idHero].Add(evo, new List<EvoStat>());
            }

            dtEvoStatsByHeroEvo[idHero][evo].Add(data);
        }
    }

    /// <summary>
    /// Returns the stored list itself, so changes a caller makes to it change the index; null when
    /// the hero or evo has no rows.
    /// </summary>
    public List<EvoStat> GetEvoStatList(int idHero, int evo) {
        if (!dtEvoStatsByHeroEvo.ContainsKey(idHero) || !dtEvoStatsByHeroEvo[idHero].ContainsKey(evo)) {
            return null;
        }
        return dtEvoStatsByHeroEvo[idHero][evo];
    }

    /// <summary>
    /// Counts the rows of GetEvoStatList without exposing the list; 0 stands for both "no entry"
    /// and "no rows".
    /// </summary>
    public int GetEvoStatCount(int idHero, int evo) {
        if (!dtEvoStatsByHeroEvo.ContainsKey(idHero) || !dtEvoStatsByHeroEvo[idHero].ContainsKey(evo)) {
            return 0;
        }
        return dtEvoStatsByHeroEvo[idHero][evo].Count;
    }

    /// <summary>
    /// Reads the singleton's dtCoreCost rather than this instance's. Returns false when there is no
    /// row for evo, and true when the row asks for no extra item (ID 0 or amount 0) or the account
    /// owns enough; for example, item 500 with amount 3 needs a count of at least 3, so a count of
    /// 2 gives false.
    /// </summary>
    public bool GetEvoSubMaterialEnable(int evo)
    {
        CoreCost data;
        if (!Inst.dtCoreCost.TryGetValue(evo, out data))
            return false;

        // Short-circuiting means GetItemCount is only called when both the item ID and the amount
        // are non-zero.
        return data.HeroEvoAddCostItemID == 0 || data.HeroEvoAddCostItemVal == 0 || (AccountDataStore.instance.GetItemCount(data.HeroEvoAddCostItemID) >= data.HeroEvoAddCostItemVal);
    }

    /// <summary>
    /// Indexes CoreStat rows as StatType, then Stat, then a list of rows, with the same two-level
    /// creation as ParsingEvoStat.
    /// </summary>
    private void ParsingCoreStat() {
        ClearDictValue<int, int, List<CoreStat>>(dtCoreStatsByKey);

        var dt = dtCoreStat.GetEnumerator();
        while (dt.MoveNext()) {
            var data = dt.Current.Value;

            var idType = data.StatType;
            var idStat = data.Stat;

            if (!dtCoreStatsByKey.ContainsKey(idType)) {
                dtCoreStatsByKey.Add(idType, new Dictionary<int, List<CoreStat>>());
                dtCoreStatsByKey[idType].Add(idStat, new List<CoreStat>());
            } else if (!dtCoreStatsByKey[idType].ContainsKey(idStat)) {
                dtCoreStatsByKey[idType].Add(idStat, new List<CoreStat>());
            }

            dtCoreStatsByKey[idType][idStat].Add(data);
        }
    }

    /// <summary>
    /// Indexes CoreUniqueStat rows as CoreID, then CoreStatID, then one row; Dictionary.Add throws
    /// if two rows share both IDs.
    /// </summary>
    private void ParsingCoreUniqueStat() {
        ClearDictValue<int, int, CoreUniqueStat>(dtCoreUniqueStatByCoreID);

        var dt = dtCoreUniqueStat.GetEnumerator();
        while (dt.MoveNext()) {
            var data = dt.Current.Value;
            if (!dtCoreUniqueStatByCoreID.ContainsKey(data.CoreID)) {
                dtCoreUniqueStatByCoreID.Add(data.CoreID, new Dictionary<int, CoreUniqueStat>());
            }
            dtCoreUniqueStatByCoreID[data.CoreID].Add(data.CoreStatID, data);
        }
    }

    /// <summary>
    /// Returns null unless both the core ID and the core stat ID are indexed.
    /// </summary>
    public CoreUniqueStat GetUniqueCoreStat(int idCore, int idCoreStat) {
        if (dtCoreUniqueStatByCoreID.ContainsKey(idCore) && dtCoreUniqueStatByCoreID[idCore].ContainsKey(idCoreStat)) {
            return dtCoreUniqueStatByCoreID[idCore][idCoreStat];
        }
        return null;
    }

    /// <summary>
    /// A pair is present only if ParsingCoreStat added at least one row for it, so true means the
    /// list exists and is non-empty.
    /// </summary>
    public bool IsExistCoreStatList(int statType, int stat) {
        if (!dtCoreStatsByKey.ContainsKey(statType) || !dtCoreStatsByKey[statType].ContainsKey(stat)) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Maps each TreeID to a Rank-to-ID dictionary; two rows with the same tree and rank make
    /// Dictionary.Add throw.
    /// </summary>
    private void ParsingEquipTree() {
        ClearDictValue<int, int, int>(dtEquipTreeIDs);

        var dt = dtEquipTree.GetEnumerator();
        while (dt.MoveNext())
        {
            var data = dt.Current.Value;
            var equipTreeId = data.TreeID;

            if (!dtEquipTreeIDs.ContainsKey(equipTreeId))
            {
                dtEquipTreeIDs.Add(equipTreeId, new Dictionary<int, int>());
            }
            dtEquipTreeIDs[equipTreeId].Add(data.Rank, data.ID);
        }
    }
    
    /// <summary>
    /// Groups CostumeData rows per HeroID, then orders each hero's costumes so that
    /// GetDefaultCostumeID scans them by Index.
    /// </summary>
    private void ParsingCostumeData()
    {
        ClearListValue<int, CostumeData>(dtHeroCostumeDatas);

        var dt = dtCostumeData.GetEnumerator();
        while (dt.MoveNext())
        {
            var data = dt.Current.Value;
            int idHero = data.HeroID;

            AddListValue<CostumeData>(dtHeroCostumeDatas, idHero, data);
        }

        SortHeroCostumeDatas();
    }

    private void SortHeroCostumeDatas()
    {
        var dt = dtHeroCostumeDatas.GetEnumerator();
        while (dt.MoveNext())
        {
            // Ascending by Index, so Index 2, 0, 1 becomes 0, 1, 2.
            dt.Current.Value.Sort((item1, item2) => item1.Index.CompareTo(item2.Index));
        }
    }

    public bool IsExistHeroCostumeData(int idHero)
    {
        // Needs more than one costume: a hero with a single costume row returns false.
        return dtHeroCostumeDatas.ContainsKey(idHero) && dtHeroCostumeDatas[idHero].Count > 1;
    }

    /// <summary>
    /// Returns the CostumeID of the first row flagged IsDefault == 1 in Index order, so if several
    /// are flagged the lowest Index wins; 0 when the hero has no costumes or none is flagged.
    /// </summary>
    public int GetDefaultCostumeID(int idHero)
    {
        if (!dtHeroCostumeDatas.ContainsKey(idHero))
        {
            return 0;
        }

        var enumerator = dtHeroCostumeDatas[idHero].GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.IsDefault == 1)
            {
                return enumerator.Current.CostumeID;
            }
        }

        return 0;
    }

    /// <summary>
    /// Files each EventTrigger row under each of its two trigger types when that type is above 0. A
    /// row with two different types appears in two lists, and a row with the same type in both
    /// slots appears twice in one list.
    /// </summary>
    private void ParsingEventTriggerGroups()
    {
        ClearListValue<EVENT_TRIGGER, EventTrigger>(dtEventTriggerGroups);

        var dt = dtEventTrigger.GetEnumerator();
        while (dt.MoveNext())
        {
            var data = dt.Current.Value;

            if (data.Trigger0Type > 0)
            {
                AddEventTriggerGroups((EVENT_TRIGGER)data.Trigger0Type, data);
            }

            if (data.Trigger1Type > 0)
            {
                AddEventTriggerGroups((EVENT_TRIGGER)data.Trigger1Type, data);
            }
        }
    }

    /// <summary>
    /// Creates the list for a trigger type on first use, then appends.
    /// </summary>
    private void AddEventTriggerGroups(EVENT_TRIGGER type, EventTrigger data)
    {
        if (!dtEventTriggerGroups.ContainsKey(type))
        {
            dtEventTriggerGroups[type] = new List<EventTrigger>();
        }
        dtEventTriggerGroups[type].Add(data);
    }

    /// <summary>
    /// Groups EventAction rows per EventID, then orders each group ascending by Key.
    /// </summary>
    private void ParsingEventActionGroups()
    {
        ClearListValue<int, EventAction>(dtEventActionGroups);

        var dt = dtEventAction.GetEnumerator();
        while (dt.MoveNext())
        {
            var data = dt.Current.Value;

            if (!dtEventActionGroups.ContainsKey(data.EventID))
            {
                dtEventActionGroups[data.EventID] = new List<EventAction>();
            }
            
            dtEventActionGroups[data.EventID].Add(data);
        }

        SortEventActionGroups();
    }

    private void SortEventActionGroups()
    {
        var dt = dtEventActionGroups.GetEnumerator();
        while (dt.MoveNext())
        {
            dt.Current.Value.Sort((item1, item2) => item1.Key.CompareTo(item2.Key));
        }
    }

    /// <summary>
    /// Gives each CharID a fixed array of 10 SkillSet slots. Type is 1-based, so a row with Type 3
    /// goes to index 2. A later row with the same character and Type overwrites the earlier one,
    /// and slots with no row stay null.
    /// </summary>
    private void ParsingSkillSet()
    {
        dtCharSkillSets.Clear();

        var dt = dtSkillSet.GetEnumerator();
        int countOfSkill = 10;

        while (dt.MoveNext())
        {
            var data = dt.Current.Value;
            var idChar = data.CharID;

            if (!dtCharSkillSets.ContainsKey(idChar))
            {
                dtCharSkillSets.Add(idChar, new SkillSet[countOfSkill]);
            }

            // A Type of 0 or above 10 falls outside the array and throws IndexOutOfRangeException.
            dtCharSkillSets[idChar][data.Type - 1] = data;
        }
    }

    /// <summary>
    /// Indexes skill costs as SkillIndex, then Level, then a list of (item ID, amount) pairs taken
    /// from the row's three cost slots. Only slots with a positive item ID are added, so
    /// CostItemID_0 = 100 with value 5 and CostItemID_1 = 0 give the single pair (100, 5). A row
    /// with no costs still leaves an empty list for its level.
    /// </summary>
    private void ParsingSkillHeroCost()
    {
        ClearDictValue<int, int, List<IntVector2>>(dtSkillHeroCostList);

        var dt = dtSkillHeroCost.GetEnumerator();
        while(dt.MoveNext())
        {
            var data = dt.Current.Value;
            var skillIndex = data.SkillIndex;
            var level = data.Level;

            if (!dtSkillHeroCostList.ContainsKey(skillIndex))
            {
                dtSkillHeroCostList.Add(skillIndex, new Dictionary<int, List<IntVector2>>());
                dtSkillHeroCostList[skillIndex].Add(level, new List<IntVector2>());
            }
            else if (!dtSkillHeroCostList[skillIndex].ContainsKey(level))
            {
                dtSkillHeroCostList[skillIndex].Add(level, new List<IntVector2>());
            }

            if (data.CostItemID_0 > 0)
            {
                dtSkillHeroCostList[skillIndex][level].Add(new IntVector2(data.CostItemID_0, data.CostItemVal_0));
            }
            if (data.CostItemID_1 > 0)
            {
                dtSkillHeroCostList[skillIndex][level].Add(new IntVector2(data.CostItemID_1, data.CostItemVal_1));
            }
            if (data.CostItemID_2 > 0)
            {
                dtSkillHeroCostList[skillIndex][level].Add(new IntVector2(data.CostItemID_2, data.CostItemVal_2));
            }
        }

        // dtGroupHeroID is emptied here, and nothing in this method fills it again.
        ClearDictValue<int, int, List<int>>(dtGroupHeroID);
    }

    /// <summary>
    /// Maps each Area to a Difficulty-to-ID dictionary. The indexer assignment means a later row
    /// with the same area and difficulty replaces the earlier ID instead of throwing.
    /// </summary>
    private void ParsingReverseSearchArea()
    {
        ClearDictValue<int, int, int>(dtReverseSearchArea);

        var dt = dtSearch_Area.GetEnumerator();
        while (dt.MoveNext())
        {
            var data = dt.Current.Value;
            int idArea = data.Area;
            int difficulty = data.Difficulty;

            if (!dtReverseSearchArea.ContainsKey(idArea))
            {
                dtReverseSearchArea[idArea] = new Dictionary<int, int>();
            }

            dtReverseSearchArea[idArea][difficulty] = data.ID;
        }
    }
    
    /// <summary>
    /// Groups stages by ValidArea, leaving out HERO_ASSIST and WORLD_BOSS stages, then orders each
    /// area's stages ascending by StageID.
    /// </summary>
    private void ParsingStageDataGroups()
    {
        ClearListValue<int, StageData>(dtStageDataGroups);

        var dt = dtStageData.GetEnumerator();
        while (dt.MoveNext())
        {
            var data = dt.Current.Value;
            if (data.Type != (int)STAGE_MODE.HERO_ASSIST && data.Type != (int)STAGE_MODE.WORLD_BOSS)
            {
                AddListValue<StageData>(dtStageDataGroups, data.ValidArea, data);
            }
        }

        var areaStageList = dtStageDataGroups.GetEnumerator();
        while (areaStageList.MoveNext())
        {
            if (areaStageList.Current.Value != null)
            {
                if (areaStageList.Current.Value.Count > 0)
                {
                    areaStageList.Current.Value.Sort(SortStageData);
                }
            }
        }
    }

    private int SortStageData(StageData stageData1, StageData stageData2)
    {
        return stageData1.StageID.CompareTo(stageData2.StageID);
    }
    
    /// <summary>
    /// For each reward row, finds the area through the stage's ValidArea and collects distinct
    /// positive item IDs per area. Rows whose stage is missing from dtStageData are skipped. Unlike
    /// ParsingStageDataGroups, no stage type is filtered out. Each area's list is then sorted with
    /// SortStageRewardItem.
    /// </summary>
    private void ParsingStageRewardItemGroup()
    {
        ClearListValue<int, int>(dtStageRewardItemGroup);

        var dt = dtStageReward.GetEnumerator();
        while (dt.MoveNext())
        {
            var data = dt.Current.Value;
            var stageId = data.StageID;

            StageData stageData;
            if (dtStageData.TryGetValue(stageId, out stageData))
            {
                var idArea = stageData.ValidArea;
            
                if (!dtStageRewardItemGroup.ContainsKey(idArea))
                {
                    dtStageRewardItemGroup[idArea] = new List<int>();
                }

                AddStageRewardItem(data.ItemID, dtStageRewardItemGroup[idArea]);
            }
        }

        var enumerator = dtStageRewardItemGroup.GetEnumerator();
        while (enumerator.MoveNext())
        {
            enumerator.Current.Value.Sort(SortStageRewardItem);
        }
    }

    /// <summary>
    /// Skips non-positive IDs and IDs already listed; Contains scans the list, so each insert costs
    /// time in proportion to the list's length.
    /// </summary>
    private void AddStageRewardItem(int idItem, List<int> rewardItemList)
    {
        if (idItem <= 0)
        {
            return;
        }

        if (!rewardItemList.Contains(idItem))
        {
            rewardItemList.Add(idItem);
        }
    }

    /// <summary>
    /// Orders by item tier, highest first, then by item ID, highest first. For example, tiers 3 and
    /// 5 put the tier 5 item first; with equal tiers, IDs 10 and 20 put 20 first.
    /// </summary>
    private int SortStageRewardItem(int lhs, int rhs)
    {
        var lhsTier = GetItemTier(lhs);
        var rhsTier = GetItemTier(rhs);

        if (lhsTier != rhsTier)
        {
            return rhsTier.CompareTo(lhsTier);
        }

        return rhs.CompareTo(lhs);
    }

    /// <summary>
    /// Builds two indexes per StageID: every StageEnemiesInfo row, and the distinct positive
    /// RandomGroup values in first-seen order.
    /// </summary>
    private void ParsingStageEnemiesInfo()
    {
        ClearListValue<int, StageEnemiesInfo>(dtStageEnemies);
        ClearListValue<int, int>(dtStageEnemiesRandomGroupIDs);

        var dt = dtStageEnemiesInfo.GetEnumerator();
        while (dt.MoveNext())
        {
            var stageEnemiesInfo = dt.Current.Value;
            var stageId = stageEnemiesInfo.StageID;
            
            AddListValue<StageEnemiesInfo>(dtStageEnemies, stageId, stageEnemiesInfo);

            if (stageEnemiesInfo.RandomGroup > 0)
            {
                // Short-circuiting covers a stage with no list yet; the Contains check keeps each
                // group ID at most once per stage.
                if (!dtStageEnemiesRandomGroupIDs.ContainsKey(stageId) || !dtStageEnemiesRandomGroupIDs[stageId].Contains(stageEnemiesInfo.RandomGroup))
                {
                    AddListValue<int>(dtStageEnemiesRandomGroupIDs, stageId, stageEnemiesInfo.RandomGroup);
                }
            }
        }
    }

    /// <summary>
    /// Finds leader enemies (Leader == 1) for stages present in dtStageData. A row with RandomGroup
    /// 0 becomes the stage's fixed leader, and otherwise it becomes the leader of that random
    /// group; in both cases a later row replaces an earlier one. Both indexes are keyed by the
    /// StageData row object.
    /// </summary>
    private void ParsingStageDataEnemyLeader()
    {
        dtStageData_EnemyLeader.Clear();
        var groupDictionary = dtStageData_EnemyRandomLeader.GetEnumerator();
        while (groupDictionary.MoveNext())
        {
            // Each inner dictionary is emptied before the outer one is cleared.
            groupDictionary.Current.Value.Clear();
        }
        dtStageData_EnemyRandomLeader.Clear();

        var enemiesInfoEnumerator = dtStageEnemiesInfo.GetEnumerator();

        while (enemiesInfoEnumerator.MoveNext())
        {
            var stageId = enemiesInfoEnumerator.Current.Value.StageID;

            if (dtStageData.ContainsKey(stageId))
            {
                if (enemiesInfoEnumerator.Current.Value.Leader == 1)
                {
                    var stageData = dtStageData[stageId];

                    if (enemiesInfoEnumerator.Current.Value.RandomGroup != 0)
                    {
                        if (!dtStageData_EnemyRandomLeader.ContainsKey(stageData))
                        {
                            dtStageData_EnemyRandomLeader.Add(stageData, new Dictionary<int, StageEnemiesInfo>());
                        }

                        dtStageData_EnemyRandomLeader[stageData][enemiesInfoEnumerator.Current.Value.RandomGroup] = enemiesInfoEnumerator.Current.Value;
                    }
                    else
                    {
                        dtStageData_EnemyLeader[stageData] = enemiesInfoEnumerator.Current.Value;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Groups GoodsDesc rows per GoodsID, then orders each group with SortGoodsDesc.
    /// </summary>
    public void ParsingGoodsDesc()
    {
        ClearListValue<int, GoodsDesc>(dtGoodsDescGroup);

        var dt = dtGoodsDesc.GetEnumerator();
        while (dt.MoveNext())
        {
            var data = dt.Current.Value;
            var idGoods = data.GoodsID;

            AddListValue<GoodsDesc>(dtGoodsDescGroup, idGoods, data);
        }

        var goodsDescGroup = dtGoodsDescGroup.GetEnumerator();
        while (goodsDescGroup.MoveNext())
        {
            goodsDescGroup.Current.Value.Sort(SortGoodsDesc);
        }
    }

    /// <summary>
    /// Places rows with the larger IsMainItem first. Among those, it places first the item whose
    /// hero has the higher initial evo grade; items that resolve to no hero count as grade 0. Ties
    /// then go ascending by row ID. For example, two main items with grades 5 and 3 put the grade 5
    /// one first.
    /// </summary>
    private int SortGoodsDesc(GoodsDesc lhs, GoodsDesc rhs)
    {
        if (lhs.IsMainItem != rhs.IsMainItem)
        {
            return rhs.IsMainItem.CompareTo(lhs.IsMainItem);
        }

        var lhsHeroID = (lhs.ItemID > 0) ? GetDecidedHeroIDByItem(lhs.ItemID) : 0;
        var rhsHeroID = (rhs.ItemID > 0) ? GetDecidedHeroIDByItem(rhs.ItemID) : 0;

        var lhsHeroEvo = (lhsHeroID > 0) ? GetHeroInitEvoGrade(lhsHeroID) : 0;
        var rhsHeroEvo = (rhsHeroID > 0) ? GetHeroInitEvoGrade(rhsHeroID) : 0;

        if (lhsHeroEvo != rhsHeroEvo)
        {
            return rhsHeroEvo.CompareTo(lhsHeroEvo);
        }

        return lhs.ID.CompareTo(rhs.ID);
    }

    /// <summary>
    /// Builds a two-way map between building ID and the resource its ResourceItemID converts to;
    /// buildings with ResourceItemID 0 are skipped. Two buildings that convert to the same resource
    /// make the first Add throw.
    /// </summary>
    private void ParsingBaseBuilding()
    {
        dtResourceToIDBuilding.Clear();
        dtIDBuildingToResource.Clear();

        var baseBuildingEnumerator = dtBaseBuilding.GetEnumerator();

        while (baseBuildingEnumerator.MoveNext())
        {
            BaseBuilding data = baseBuildingEnumerator.Current.Value;

            if (data.ResourceItemID != 0)
            {
                RESOURCE resourceType = SpecialItemID.ConvertToResource(data.ResourceItemID);
                dtResourceToIDBuilding.Add(resourceType, data.ID);
                dtIDBuildingToResource.Add(data.ID, resourceType);
            }
        }
    }
    
    /// <summary>
    /// Indexes PlantLimit rows per building (BuildingID cast to BUILDING), then by Limit; a
    /// repeated building and limit pair throws on Add.
    /// </summary>
    private void ParsingPlantLimit()
    {
        ClearDictValue<BUILDING, int, PlantLimit>(dtPlantLimitByID);

        var dt = dtPlantLimit.GetEnumerator();
        while (dt.MoveNext())
        {
            var data = dt.Current.Value;
            BUILDING idBuilding = (BUILDING)data.BuildingID;
            if (!dtPlantLimitByID.ContainsKey(idBuilding))
            {
                dtPlantLimitByID.Add(idBuilding, new Dictionary<int, PlantLimit>());
            }
            dtPlantLimitByID[idBuilding].Add(data.Limit, data);
        }
    }

    /// <summary>
    /// Same layout as ParsingPlantLimit, keyed by Level; a repeated building and level pair throws.
    /// </summary>
    private void ParsingPlantProduction()
    {
        ClearDictValue<BUILDING, int, PlantProduction>(dtPlantProductionByID);

        var dt = dtPlantProduction.GetEnumerator();
        while (dt.MoveNext())
        {
            var data = dt.Current.Value;
            BUILDING idBuilding = (BUILDING)data.BuildingID;
            if (!dtPlantProductionByID.ContainsKey(idBuilding))
            {
                dtPlantProductionByID.Add(idBuilding, new Dictionary<int, PlantProduction>());
            }
            dtPlantProductionByID[idBuilding].Add(data.Level, data);
        }
    }

    /// <summary>
    /// Same layout again for storage rows, keyed by building, then by Level.
    /// </summary>
    private void ParsingPlantStorage()
    {
        ClearDictValue<BUILDING, int, PlantStorage>(dtPlantStorageByID);

        var dt = dtPlantStorage.GetEnumerator();
        while (dt.MoveNext())
        {
            var data = dt.Current.Value;
            BUILDING idBuilding = (BUILDING)data.BuildingID;
            if (!dtPlantStorageByID.ContainsKey(idBuilding))
            {
                dtPlantStorageByID.Add(idBuilding, new Dictionary<int, PlantStorage>());
            }
            dtPlantStorageByID[idBuilding].Add(data.Level, data);
        }
    }

    /// <summary>
    /// For each research skill row, stores the target role list and the target group list parsed by
    /// GetTargetStringToList, keyed by the row object.
    /// </summary>
    private void ParsingResearchSkill()
    {
        ClearListValue<ResearchSkill, int>(dtResearchSkillRoles);
        ClearListValue<ResearchSkill, int>(dtResearchSkillGroups);

        var dt = dtResearchSkill.GetEnumerator();
        while (dt.MoveNext())
        {
            var data = dt.Current.Value;

            dtResearchSkillRoles[data] = GetTargetStringToList(data.TargetRole);
            dtResearchSkillGroups[data] = GetTargetStringToList(data.TargetGroup);
        }
    }

    /// <summary>
    /// Same as ParsingResearchSkill, but these rows only have a target role list.
    /// </summary>
    private void ParsingGBResearchSkill()
    {
        ClearListValue<GBResearchSkill, int>(dtGBResearchSkillRoles);

        var dt = dtGBResearchSkill.GetEnumerator();
        while (dt.MoveNext())
        {
            var data = dt.Current.Value;

            dtGBResearchSkillRoles[data] = GetTargetStringToList(data.TargetRole);
        }
    }

    /// <summary>
    /// Stores the target role and group lists of each world boss option row, keyed by the row
    /// object.
    /// </summary>
    private void ParsingWorldBossOption()
    {
        ClearListValue<WorldBossOption, int>(dtWorldBossOptionRoles);
        ClearListValue<WorldBossOption, int>(dtWorldBossOptionGroups);

        var dt = dtWorldBossOption.GetEnumerator();
        while(dt.MoveNext())
        {
            var data = dt.Current.Value;

            dtWorldBossOptionRoles[data] = GetTargetStringToList(data.TargetRole);
            dtWorldBossOptionGroups[data] = GetTargetStringToList(data.TargetGroup);
        }
    }

    /// <summary>
    /// Collects up to two options per world boss, ID1 first and then ID2, straight from the
    /// dtWorldBossOption table; an ID that is not in the table is skipped, so the list can be
    /// empty.
    /// </summary>
    private void ParsingWorldBoss()
    {
        ClearListValue<WorldBoss, WorldBossOption>(dtWorldBossOptions);

        var dt = dtWorldBoss.GetEnumerator();
        while (dt.MoveNext())
        {
            var data = dt.Current.Value;
            List<WorldBossOption> options = new List<WorldBossOption>();
            WorldBossOption option;

            if (dtWorldBossOption.TryGetValue(data.WorldBossOption_ID1, out option))
            {
                options.Add(option);
            }

            if (dtWorldBossOption.TryGetValue(data.WorldBossOption_ID2, out option))
            {
                options.Add(option);
            }

            dtWorldBossOptions[data] = options;
        }   
    }

    /// <summary>
    /// Builds two indexes from the singleton's world boss reward tables: RewardBundleID, then
    /// RewardGroup, then one RankingRewardDataGroup. The first row of a bundle and group pair
    /// constructs the group from that row; each later row for the same pair passes its RankingNum
    /// and RankingRate to ApplyReward. The best-reward table below is indexed the same way.
    /// </summary>
    private void ParsingWorldBossRewardDataGroup()
    {
        worldBossTotalRewardDataGroup.Clear();
        int rewardBundleID, rewardGroup;

        var totalRewardEnumerator = Datatable.Inst.dtWorldBossTotalReward.GetEnumerator();
        while (totalRewardEnumerator.MoveNext())
        {
            var totalReward = totalRewardEnumerator.Current.Value;
            rewardBundleID = totalReward.RewardBundleID;
            rewardGroup = totalReward.RewardGroup;

            if (!worldBossTotalRewardDataGroup.ContainsKey(rewardBundleID))
            {
                worldBossTotalRewardDataGroup.Add(rewardBundleID, new Dictionary<int, RankingRewardDataGroup>());
            }

            if (!worldBossTotalRewardDataGroup[rewardBundleID].ContainsKey(rewardGroup))
            {
                worldBossTotalRewardDataGroup[rewardBundleID].Add(rewardGroup, new RankingRewardDataGroup(totalReward));
            }
            else
            {
                worldBossTotalRewardDataGroup[rewardBundleID][rewardGroup].ApplyReward(totalReward.RankingNum, totalReward.RankingRate);
            }
        }

        worldBossBestRewardDataGroup.Clear();

        var bestRewardEnumerator = Datatable.Inst.dtWorldBossBestReward.GetEnumerator();
        while (bestRewardEnumerator.MoveNext())
        {
            var bestReward = bestRewardEnumerator.Current.Value;
            rewardBundleID = bestReward.RewardBundleID;
            rewardGroup = bestReward.RewardGroup;

            if (!worldBossBestRewardDataGroup.ContainsKey(rewardBundleID))
            {
                worldBossBestRewardDataGroup.Add(rewardBundleID, new Dictionary<int, RankingRewardDataGroup>());
            }

            if (!worldBossBestRewardDataGroup[rewardBundleID].ContainsKey(rewardGroup))
            {
                worldBossBestRewardDataGroup[rewardBundleID].Add(rewardGroup, new RankingRewardDataGroup(bestReward));
            }
            else
            {
                worldBossBestRewardDataGroup[rewardBundleID][rewardGroup].ApplyReward(bestReward.RankingNum, bestReward.RankingRate);
            }
        }
    }
}
