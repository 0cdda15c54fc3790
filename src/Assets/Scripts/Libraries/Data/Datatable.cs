/*
 * Builds lookup indexes from loaded data tables and answers read-only queries against them. The
 * Make and Parsing methods empty a derived collection and then fill it again from a source
 * dictionary, grouping rows under a shared key and, in some cases, sorting each group. The public
 * getters read either those indexes or the raw tables such as dtSearch_Area, dtStageData,
 * dtGather_* and dtHeroData. When a key is missing, most getters pass a fallback value, their
 * method name and their arguments to ErrorObject and return its result. Getters that read an
 * index, such as GetRandomGroupHeroID reading dtGroupHeroID, only see what the matching Make
 * method last built, so that method has to run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Datatable
{
    /// <summary>
    /// Groups the duel rank reward rows from Inst's table by RewardGroup. The first row of a group
    /// builds the RankingRewardDataGroup. Each later row in the same group is passed to ApplyReward
    /// with its rank number and rate.
    /// </summary>
    private void ParsingDuelRankingRewardDataGroup()
    {
        // Emptied first so that a second run builds new groups instead of applying rewards again
        // onto groups left from the last run.
        duelRankingRewardDataGroup.Clear();
        foreach (DuelRankReward entry in Inst.dtDuelRankReward.Values)
        {
            if (!duelRankingRewardDataGroup.ContainsKey(entry.RewardGroup))
            {
                duelRankingRewardDataGroup.Add(entry.RewardGroup, new RankingRewardDataGroup(entry));
            }
            else
            {
                duelRankingRewardDataGroup[entry.RewardGroup].ApplyReward(entry.RankingNum, entry.RankingRate);
            }
        }
    }

    /// <summary>
    /// Maps each craft GroupID to the ItemIDs of its rows. Nothing removes repeats, so an ItemID
    /// that appears twice in a group is listed twice.
    /// </summary>
    private void MakeCraftItemGroupByGroupID()
    {
        ClearListValue(dtCraftItemGroupByGroupID);

        foreach (CraftItemGroup entry in dtCraftItemGroup.Values)
        {
            int group = entry.GroupID;

            if (dtCraftItemGroupByGroupID.ContainsKey(group))
            {
                dtCraftItemGroupByGroupID[group].Add(entry.ItemID);
            }
            else
            {
                dtCraftItemGroupByGroupID.Add(group, new List<int>() { entry.ItemID });
            }
        }

        // Sorts each group ascending, so the order does not depend on dictionary enumeration. For
        // example, items 7, 3, 5 enumerated in one group end up as 3, 5, 7.
        foreach (List<int> list in dtCraftItemGroupByGroupID.Values)
        {
            list.Sort();
        }
    }

    /// <summary>
    /// Maps each herb reward ItemID to the distinct SearchIDs where some herb gives that item. The
    /// IDs stay in enumeration order and are not sorted.
    /// </summary>
    private void MakeHerbGetSearchIDs()
    {
        dtHerbGetSearchIDs.Clear();

        foreach (var entry in dtGather_Herb)
        {
            Gather_Herb herb = entry.Value;
            int item = herb.RewardItemID;
            int search = herb.SearchID;

            // The first herb for an item creates the list holding its SearchID. Later herbs add
            // their SearchID only when it is not listed yet, so two herbs with the same item and
            // SearchID leave one entry.
            if (!dtHerbGetSearchIDs.ContainsKey(herb.RewardItemID))
            {
                dtHerbGetSearchIDs.Add(item, new List<int>());
                dtHerbGetSearchIDs[item].Add(search);
            }
            else if (!dtHerbGetSearchIDs[item].Contains(search))
            {
                dtHerbGetSearchIDs[item].Add(search);
            }
        }
    }

    /// <summary>
    /// Groups GroupBattle rows by Group and orders each group by Time, ascending.
    /// </summary>
    private void MakeSortedGroupBattle()
    {
        ClearListValue(dtSortedGroupBattle);

        foreach (var entry in dtGroupBattle)
        {
            GroupBattle gb = entry.Value;
            int group = gb.Group;
            if (!dtSortedGroupBattle.ContainsKey(group))
                dtSortedGroupBattle.Add(group, new List<GroupBattle>());

            dtSortedGroupBattle[group].Add(gb);
        }

        foreach (int group in new List<int>(dtSortedGroupBattle.Keys))
        {
            // List.Sort is not stable, so rows in one group with equal Time can come out in any
            // order.
            dtSortedGroupBattle[group].Sort((GroupBattle lhs, GroupBattle rhs) => { return lhs.Time.CompareTo(rhs.Time); });
        }
    }

    /// <summary>
    /// Builds a two-level index from Group to Role to hero IDs, which GetRandomGroupHeroID draws
    /// from.
    /// </summary>
    private void MakeGroupHeroID()
    {
        ClearDictValue(dtGroupHeroID);

        foreach (var entry in dtHeroData)
        {
            HeroData hero = entry.Value;

            // Heroes whose ListState is anything other than 1 are left out, so a random pick can
            // never return them.
            if (hero.ListState != 1) continue;

            // The lookup passes HeroID, not CharID, with CHARACTER_TYPE.HERO. A hero with no
            // CharData found is skipped.
            CharData cd = GetCharData(CHARACTER_TYPE.HERO, hero.HeroID);
            if (cd == null) continue;

            int group = cd.Group;
            int role = cd.Role;

            // Creates the inner dictionary and the role list on first sight. A list is created
            // only just before an ID is added to it, so lists built here are never empty.
            if (!dtGroupHeroID.ContainsKey(group))
            {
                dtGroupHeroID.Add(group, new Dictionary<int, List<int>>());
                dtGroupHeroID[group].Add(role, new List<int>());
            }
            else if (!dtGroupHeroID[group].ContainsKey(role))
            {
                dtGroupHeroID[group].Add(role, new List<int>());
            }

            dtGroupHeroID[group][role].Add(hero.HeroID);
        }
    }

    /// <summary>
    /// Picks one hero uniformly from the group and role list. If either key is missing, the
    /// fallback 0 goes through ErrorObject.
    /// </summary>
    public int GetRandomGroupHeroID(int group, int role)
    {
        if (!dtGroupHeroID.ContainsKey(group) || !dtGroupHeroID[group].ContainsKey(role))
        {
            return ErrorObject(0, "GetRandomGroupHeroID", group, role);
        }

        // The integer Random.Range excludes its upper bound. For a list [101, 205, 333], Range(0,
        // 3) yields index 0, 1 or 2.
        return dtGroupHeroID[group][role][UnityEngine.Random.Range(0, dtGroupHeroID[group][role].Count)];
    }

    /// <summary>
    /// Returns the Grade of the first row, in dictionary enumeration order, whose Min..Max range
    /// holds point. A negative Max means there is no upper limit. For example, with rows {0..99 →
    /// 1} and {100..-1 → 2}, point 150 skips the first row and gets grade 2. If ranges overlap,
    /// enumeration order decides. If nothing matches, ErrorObject gets 0.
    /// </summary>
    public int GetGroupBattleRewardGrade(int point)
    {
        foreach (int id in dtGroupBattleReward.Keys)
        {
            GroupBattleReward data = dtGroupBattleReward[id];
            if (point < data.Min) continue;
            if (data.Max < 0 || point <= data.Max)
            {
                return data.Grade;
            }
        }

        return ErrorObject(0, "GetGroupBattleRewardGrade", point);
    }

    /// <summary>
    /// Unlike the grade lookup, this one takes a row ID, not a point value, and reads the table
    /// through Inst.
    /// </summary>
    public int GetGroupBattleRewardGold(int id)
    {
        if (!Inst.dtGroupBattleReward.ContainsKey(id))
        {
            return ErrorObject(0, "GetGroupBattleRewardGold", id);
        }

        return Inst.dtGroupBattleReward[id].Gold;
    }

    /// <summary>
    /// Indexes every ParentDist row twice, once under its Parent and once under its Child, so
    /// relations can be found from either end.
    /// </summary>
    private void MakeParentDistSet()
    {
        ClearListValue(dtParentDistByParent);
        ClearListValue(dtParentDistByChild);
        foreach (int distID in dtParentDist.Keys)
        {
            ParentDist dist = dtParentDist[distID];
            AddListValue(dtParentDistByParent, dist.Parent, dist);
            AddListValue(dtParentDistByChild, dist.Child, dist);
        }
    }

    /// <summary>
    /// Maps each UNLOCK_CONTENTS value to the Level field of the first level row in enumeration
    /// that carries it. Later rows with the same value are ignored. For example, if levels 5 and 10
    /// both carry value X and 5 comes first, X maps to 5. No value is filtered out.
    /// </summary>
    private void MakeUnlockContentsData()
    {
        dtUnlockContentsData.Clear();
        foreach (int level in dtLevelData.Keys)
        {
            UNLOCK_CONTENTS unlockContents = (UNLOCK_CONTENTS)dtLevelData[level].UnlockContents;
            if (!dtUnlockContentsData.ContainsKey(unlockContents))
            {
                dtUnlockContentsData[unlockContents] = dtLevelData[level].Level;
            }
        }
    }

    /// <summary>
    /// Keeps a list of six dictionaries, one slot per buff type group. Each dictionary maps a buff
    /// Value to the buff element IDs that have it.
    /// </summary>
    private void MakeBuffElementIDsByStat()
    {
        // The six slots are created on the first call only. Later calls keep the slots and clear
        // what they hold.
        if (dtBuffElementIDsByBuffTypeAndValue.Count == 0)
        {
            for (int i = 0; i < 6; ++i)
            {
                dtBuffElementIDsByBuffTypeAndValue.Add(new Dictionary<int, List<int>>());
            }
        }
        else
        {
            for (int i = 0; i < dtBuffElementIDsByBuffTypeAndValue.Count; ++i)
            {
                ClearListValue(dtBuffElementIDsByBuffTypeAndValue[i]);
            }
        }

        foreach (var entry in dtBuffElement)
        {
            var elem = entry.Value;
            // The slot index is TypeGroup minus one, so TypeGroup 3 lands in slot 2. The five
            // listed BUFF_TYPE values must therefore lie between 1 and 6 to stay inside the list.
            var typeIdx = elem.TypeGroup - 1;
            int value = elem.Value;
            int ID = elem.ID;

            // Only HP, ATK, DEF, CRIT and SPD rows are indexed. Rows with any other type group are
            // skipped.
            switch ((BUFF_TYPE)elem.TypeGroup)
            {
                case BUFF_TYPE.HP:
                case BUFF_TYPE.ATK:
                case BUFF_TYPE.DEF:
                case BUFF_TYPE.CRIT:
                case BUFF_TYPE.SPD:
                    if (!dtBuffElementIDsByBuffTypeAndValue[typeIdx].ContainsKey(value))
                        dtBuffElementIDsByBuffTypeAndValue[typeIdx].Add(value, new List<int>());

                    dtBuffElementIDsByBuffTypeAndValue[typeIdx][value].Add(ID);
                    break;
            }
        }
    }

    /// <summary>
    /// Groups the core, hero and item select rows by SelectID. Core and hero rows add their ID, and
    /// item rows add their Key. Nothing here empties the three dictionaries, so each call adds
    /// every row again to lists that already exist.
    /// </summary>
    private void MakeSelectSummons()
    {
        foreach (var entry in dtCoreSelect)
        {
            if (!dtSelectSummonCoreDic.ContainsKey(entry.Value.SelectID))
                dtSelectSummonCoreDic.Add(entry.Value.SelectID, new List<int>());
            dtSelectSummonCoreDic[entry.Value.SelectID].Add(entry.Value.ID);
        }

        foreach (var entry in dtHeroSelect)
        {
            if (!dtSelectSummonHeroDic.ContainsKey(entry.Value.SelectID))
                dtSelectSummonHeroDic.Add(entry.Value.SelectID, new List<int>());
            dtSelectSummonHeroDic[entry.Value.SelectID].Add(entry.Value.ID);
        }

        foreach (var entry in dtItemSelect)
        {
            if (!dtSelectSummonItemDic.ContainsKey(entry.Value.SelectID))
                dtSelectSummonItemDic.Add(entry.Value.SelectID, new List<int>());
            dtSelectSummonItemDic[entry.Value.SelectID].Add(entry.Value.Key);
        }
    }

    /// <summary>
    /// Groups main quests by SearchID. Each entry pairs the quest's key with its ObjStageID, in
    /// dictionary enumeration order.
    /// </summary>
    private void MakeMainQuestStageIDGroup()
    {
        ClearListValue(mainQuestStageIDGroup);

        foreach (var entry in dtMainQuest)
        {
            int group = entry.Value.SearchID;

            if (!mainQuestStageIDGroup.ContainsKey(group))
                mainQuestStageIDGroup.Add(group, new List<MainQuestStageData>());

            var mainQuestStageData = new MainQuestStageData();
            mainQuestStageData.idMainQuest = entry.Key;
            mainQuestStageData.idStage = entry.Value.ObjStageID;
            mainQuestStageIDGroup[group].Add(mainQuestStageData);
        }
    }

    /// <summary>
    /// Builds a CostType → Level → row index. Dictionary.Add throws ArgumentException if two rows
    /// share both CostType and Level.
    /// </summary>
    private void MakeGBResearchCostByCostType()
    {
        ClearDictValue(dtGBResearchCostByCosttype);

        foreach (var entry in dtGBResearchCost)
        {
            var data = entry.Value;

            if (dtGBResearchCostByCosttype.ContainsKey(data.CostType))
                dtGBResearchCostByCosttype[data.CostType].Add(data.Level, data);

            else
                dtGBResearchCostByCosttype.Add(data.CostType, new Dictionary<int, GBResearchCost> { { data.Level, data } });
        }
    }

    /// <summary>
    /// Inclusive threshold. With GBMinHeroRank 3, rank 3 passes and rank 2 fails.
    /// </summary>
    public bool IsFitGuildBattleRank(int rank)
    {
        return rank >= settingData.GBMinHeroRank;
    }

    /// <summary>
    /// aniIndex 1 selects the second timing table. Every other value, including 0, 2 or -1, selects
    /// the first. For example, with timings [0.2, 0.5], hitIndex 1 returns 0.5, while hitIndex 2 or
    /// -1 sends 0f to ErrorObject.
    /// </summary>
    public float GetActiveSkillTime(int idActiveSkill, int aniIndex, int hitIndex)
    {
        var dtActiveSkillTimes = aniIndex == 1 ? dtActiveSkillTimes1 : dtActiveSkillTimes0;
        if (dtActiveSkillTimes.ContainsKey(idActiveSkill) && hitIndex >= 0
            && hitIndex < dtActiveSkillTimes[idActiveSkill].Count)
        {
            return dtActiveSkillTimes[idActiveSkill][hitIndex];
        }
        return ErrorObject(0f, "GetActiveSkillTime", idActiveSkill, aniIndex, hitIndex);
    }

    /// <summary>
    /// Returns one dialog text per action in the trigger's group, kept in the group's list order.
    /// An unknown trigger hands an empty array to ErrorObject.
    /// </summary>
    public string[] GetEventActionDialogTexts(int idEventTrigger)
    {
        if (!dtEventActionGroups.ContainsKey(idEventTrigger))
        {
            return ErrorObject(new string[0], "GetEventActionDialogText", idEventTrigger);
        }

        var actionDatas = dtEventActionGroups[idEventTrigger];
        var dataLen = actionDatas.Count;
        var dialogs = new string[dataLen];
        for (int i = 0; i < dialogs.Length; ++i)
        {
            dialogs[i] = actionDatas[i].DialogText;
        }
        return dialogs;
    }

    /// <summary>
    /// The dungeon counts as open once the account holds the area named by
    /// settingData.DungeonOpenArea.
    /// </summary>
    public bool IsDungeonOpen()
    {
        return AccountDataStore.instance.IsExistArea(settingData.DungeonOpenArea);
    }

    public string GetAreaName(int idSearch)
    {
        if (!dtSearch_Area.ContainsKey(idSearch))
        {
            return ErrorObject(string.Empty, "GetAreaName", idSearch);
        }
        return dtSearch_Area[idSearch].Name;
    }

    /// <summary>
    /// Both outputs are zeroed first, so an unknown id returns 0 and 0 without calling ErrorObject.
    /// The end floor is inclusive: StartFloor 11 with NumFloor 10 gives 11..20. NumFloor 0 gives an
    /// end one below the start.
    /// </summary>
    public void GetDungeonStartAndEndFloor(int idSearch, out int startFloor, out int endFloor)
    {
        startFloor = endFloor = 0;
        if (!dtSearch_Area.ContainsKey(idSearch))
        {
            return;
        }
        startFloor = dtSearch_Area[idSearch].StartFloor;
        endFloor = startFloor + dtSearch_Area[idSearch].NumFloor - 1;
    }

    /// <summary>
    /// Id 0 returns white at once, with no ErrorObject call. A known area gets the game colour for
    /// Normal or Hard. Any other difficulty falls through to white.
    /// </summary>
    public Color GetAreaColor(int idSearch)
    {
        if (idSearch == 0)
        {
            return Color.white;
        }

        if (!dtSearch_Area.ContainsKey(idSearch))
        {
            return ErrorObject(Color.white, "GetAreaColor", idSearch);
        }

        // The key was already checked above, so GetAreaDifficulty takes its normal path here.
        StageDifficulty diff = (StageDifficulty)GetAreaDifficulty(idSearch);

        switch (diff)
        {
            case StageDifficulty.Normal:
                return GlobalDataStore.Inst.GetGameColor(ColorType.AreaNormal);
            case StageDifficulty.Hard:
                return GlobalDataStore.Inst.GetGameColor(ColorType.AreaHard);
        }

        return Color.white;
    }

    public int GetIDArea(int idSearch)
    {
        if (!dtSearch_Area.ContainsKey(idSearch))
        {
            return ErrorObject(0, "GetIDArea", idSearch);
        }

        return dtSearch_Area[idSearch].Area;
    }

    public int GetIDDungeon(int idSearch)
    {
        if (!dtSearch_Area.ContainsKey(idSearch))
        {
            return ErrorObject(0, "GetIDDungeon", idSearch);
        }

        return dtSearch_Area[idSearch].DungeonID;
    }

    public int GetIDRegion(int idSearch)
    {
        if (!dtSearch_Area.ContainsKey(idSearch))
        {
            return ErrorObject(0, "GetIDRegion", idSearch);
        }

        return dtSearch_Area[idSearch].Region;
    }

    /// <summary>
    /// Compares the raw difficulty with 1 directly instead of going through StageDifficulty.
    /// </summary>
    public bool IsHardArea(int idSearchArea)
    {
        return GetAreaDifficulty(idSearchArea) == 1;
    }

    public int GetAreaDifficulty(int idSearch)
    {
        if (!dtSearch_Area.ContainsKey(idSearch))
        {
            return ErrorObject(0, "GetAreaDifficulty", idSearch);
        }

        return dtSearch_Area[idSearch].Difficulty;
    }

    /// <summary>
    /// Normal and Hard map to their lobby UI texts. Any other difficulty returns an empty string.
    /// </summary>
    public string GetAreaDifficultyText(int idSearch)
    {
        StageDifficulty diff = (StageDifficulty)GetAreaDifficulty(idSearch);

        switch (diff)
        {
            case StageDifficulty.Normal:
                return GetUIText(UITextEnum.LOBBY_MAIN_NORMAL);
            case StageDifficulty.Hard:
                return GetUIText(UITextEnum.LOBBY_MAIN_HARD);
        }

        return string.Empty;
    }

    public int GetAreaCost(int idSearch)
    {
        if (!dtSearch_Area.ContainsKey(idSearch))
        {
            return ErrorObject(99999999, "GetAreaCost", idSearch);
        }

        return dtSearch_Area[idSearch].SearchCostItemVal;
    }

    public int GetAreaCostItemID(int idSearch)
    {
        if (!dtSearch_Area.ContainsKey(idSearch))
        {
            return ErrorObject(99999999, "GetAreaCost", idSearch);
        }

        return dtSearch_Area[idSearch].SearchCostItemID;
    }

    /// <summary>
    /// Adds the search-cost elixir buff, when the account has one, to the event search-cost buff.
    /// For example, an elixir at 10 plus an event at 5 gives 15. With neither, the result is 0 plus
    /// the event value.
    /// </summary>
    private float GetAreaCostSalePercent()
    {
        var percent = 0f;
        if (AccountDataStore.instance.GetSearchBuffByType(SB_ELIXIR_TYPE.SEARCH_COST) != null)
        {
            percent = AccountDataStore.instance.GetSearchBuffByType(SB_ELIXIR_TYPE.SEARCH_COST).value;
        }
        percent += AccountDataStore.instance.GetBuffValue(BUFF_EVENT.SEARCH_COST);
        return percent;
    }

    public int GetAreaBossStage(int idSearch)
    {
        if (!dtSearch_Area.ContainsKey(idSearch))
        {
            return ErrorObject(0, "GetAreaBossStage", idSearch);
        }

        return dtSearch_Area[idSearch].BossStage;
    }

    /// <summary>
    /// An area allows the extra boss only when its pre-clear point cap MaxBossPoint_0 is above
    /// zero.
    /// </summary>
    public bool IsAbleExtraBossArea(int idSearch)
    {
        if (!dtSearch_Area.ContainsKey(idSearch))
        {
            return ErrorObject(false, "IsAbleExtraBossArea", idSearch);
        }

        return dtSearch_Area[idSearch].MaxBossPoint_0 > 0;
    }

    /// <summary>
    /// Uses MaxBossPoint_0 before the main quest is cleared and MaxBossPoint_1 after.
    /// </summary>
    public int GetMaxBossPoint(int idSearch, bool isMainQuestClear)
    {
        if (!dtSearch_Area.ContainsKey(idSearch))
        {
            return ErrorObject(0, "GetMaxBossPoint", idSearch);
        }

        if (!isMainQuestClear)
        {
            return dtSearch_Area[idSearch].MaxBossPoint_0;
        }

        return dtSearch_Area[idSearch].MaxBossPoint_1;
    }

    /// <summary>
    /// On a missing region or difficulty this returns 0 directly, without ErrorObject. The two
    /// methods below return null in the same way.
    /// </summary>
    public int GetIDSearchRegion(int idRegion, int difficulty)
    {
        if (!dtReverseSearchRegion.ContainsKey(idRegion) || !dtReverseSearchRegion[idRegion].ContainsKey(difficulty))
        {
            return 0;
        }

        return dtReverseSearchRegion[idRegion][difficulty].ID;
    }

    public Search_Region GetSearchRegionData(int idRegion, int difficulty)
    {
        if (!dtReverseSearchRegion.ContainsKey(idRegion) || !dtReverseSearchRegion[idRegion].ContainsKey(difficulty))
        {
            return null;
        }

        return dtReverseSearchRegion[idRegion][difficulty];
    }

    public List<int> GetIDSearchAreaList(int idRegion, int difficulty)
    {
        if (!dtReverseSearchRegionAreaList.ContainsKey(idRegion) || !dtReverseSearchRegionAreaList[idRegion].ContainsKey(difficulty))
        {
            return null;
        }

        // Returns the list stored in the index itself, so a caller who changes it changes what
        // later calls return.
        return dtReverseSearchRegionAreaList[idRegion][difficulty];
    }

    /// <summary>
    /// True if any area in any difficulty passes the unlock test below. It stops at the first
    /// match.
    /// </summary>
    public bool IsExistPossibleUnlockSearchArea()
    {
        foreach (Search_Area searchArea in dtSearch_Area.Values)
        {
            if (IsExistPossibleUnlockSearchArea(searchArea))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsExistPossibleUnlockSearchArea(int difficulty)
    {
        foreach (Search_Area searchArea in dtSearch_Area.Values)
        {
            if (searchArea.Difficulty != difficulty)
            {
                continue;
            }
            if (IsExistPossibleUnlockSearchArea(searchArea))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Region caps from settingData gate an area before the account is asked. Areas with DungeonID
    /// above 0 are checked against the dungeon cap. Other areas are checked against the Normal or
    /// Hard cap by difficulty, and any other difficulty skips the cap. For example, with
    /// OpenedRegionNormal 3, a Normal area in region 4 returns false without asking the account.
    /// </summary>
    private bool IsExistPossibleUnlockSearchArea(Search_Area data)
    {
        if (data.DungeonID > 0)
        {
            if (data.Region > settingData.OpenedRegionDungeon)
            {
                return false;
            }
        }
        else
        {
            switch ((StageDifficulty)data.Difficulty)
            {
                case StageDifficulty.Normal:
                    if (data.Region > settingData.OpenedRegionNormal)
                    {
                        return false;
                    }
                    break;
                case StageDifficulty.Hard:
                    if (data.Region > settingData.OpenedRegionHard)
                    {
                        return false;
                    }
                    break;
            }
        }

        return AccountDataStore.instance.IsPossibleUnlockArea(data.ID);
    }

    public int GetMaxNormalExplorationCard(int idSearch)
    {
        if (!dtSearch_Area.ContainsKey(idSearch))
        {
            return ErrorObject(0, "GetMaxNormalExplorationCard", idSearch);
        }

        return dtSearch_Area[idSearch].NumEP;
    }

    /// <summary>
    /// Each stage getter uses TryGetValue, so the row is found in a single lookup. When it is
    /// missing, the getter's fallback goes to ErrorObject.
    /// </summary>
    public int GetStageType(int idStage)
    {
        StageData stageData;
        if (!dtStageData.TryGetValue(idStage, out stageData))
        {
            return ErrorObject(0, "GetStageType", idStage);
        }

        return stageData.Type;
    }

    public int GetStageGrade(int idStage)
    {
        StageData stageData;
        if (!dtStageData.TryGetValue(idStage, out stageData))
        {
            return ErrorObject(0, "GetStageGrade", idStage);
        }

        return stageData.Grade;
    }

    public string GetStageEnemyFaceImage(int idStage)
    {
        StageData stageData;
        if (!dtStageData.TryGetValue(idStage, out stageData))
        {
            return ErrorObject(string.Empty, "GetStageEnemyFaceImage", idStage);
        }

        return stageData.EnemyFaceImage();
    }

    public string GetStageWorldBossImage(int idStage)
    {
        StageData stageData;
        if (!dtStageData.TryGetValue(idStage, out stageData))
        {
            return ErrorObject(string.Empty, "GetStageWorldBossImage", idStage);
        }

        return stageData.EnemyWorldBossImage();
    }

    public int GetStageEnemyLevel(int idStage)
    {
        StageData stageData;
        if (!dtStageData.TryGetValue(idStage, out stageData))
        {
            return ErrorObject(0, "GetStageEnemyLevel", idStage);
        }

        return stageData.EnemyLevel();
    }

    public int GetStageEnemySkillLevel(int idStage)
    {
        StageData stageData;
        if (!dtStageData.TryGetValue(idStage, out stageData))
        {
            return ErrorObject(0, "GetStageEnemySkillLevel", idStage);
        }

        return dtStageData[idStage].EnemySkillLevel();
    }

    public string GetStageEnemyName(int idStage)
    {
        StageData stageData;
        if (!dtStageData.TryGetValue(idStage, out stageData))
        {
            return ErrorObject(string.Empty, "GetStageEnemyName", idStage);
        }

        return stageData.EnemyName();
    }

    /// <summary>
    /// Scans every StageReward row and keeps the ones for idStage. Rows with a negative
    /// DisplayOnCard are always dropped. When isDisplayOnCard is set, only rows with DisplayOnCard
    /// 1 are kept. For example, rows at -1, 0 and 1 give just the 1 row for card display, and both
    /// 0 and 1 otherwise. The amount is ItemValMin.
    /// </summary>
    public List<GiantRewardData> GetStageRewards(int idStage, bool isDisplayOnCard)
    {
        List<GiantRewardData> result = new List<GiantRewardData>();

        foreach (StageReward stageReward in dtStageReward.Values)
        {
            if (stageReward.StageID == idStage)
            {
                if (stageReward.DisplayOnCard >= 0)
                {
                    if (!isDisplayOnCard || stageReward.DisplayOnCard == 1)
                    {
                        result.Add(new GiantRewardData("item", stageReward.ItemID, stageReward.ItemValMin));
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Boss and extra boss stages both count. The stage type comes from GetStageType, so an unknown
    /// stage is judged by whatever ErrorObject returns there.
    /// </summary>
    public bool GetIsBossStage(int idStage)
    {
        EP_CATEGORY getStageType = (EP_CATEGORY)GetStageType(idStage);
        return (getStageType == EP_CATEGORY.STAGE_BOSS || getStageType == EP_CATEGORY.STAGE_EXTRABOSS);
    }

    /// <summary>
    /// A herb has no name of its own here; the name of its reward item is used.
    /// </summary>
    public string GetGatherHerbName(int idHerb)
    {
        if (!dtGather_Herb.ContainsKey(idHerb))
        {
            return ErrorObject(string.Empty, "GetGatherHerbName", idHerb);
        }

        return GetItemName(dtGather_Herb[idHerb].RewardItemID);
    }

    public int GetGatherHerbGrade(int idHerb)
    {
        if (!dtGather_Herb.ContainsKey(idHerb))
        {
            return ErrorObject(0, "GetGatherHerbGrade", idHerb);
        }

        return dtGather_Herb[idHerb].Grade;
    }

    public string GetGatherHerbFaceImage(int idHerb)
    {
        if (!dtGather_Herb.ContainsKey(idHerb))
        {
            return ErrorObject(string.Empty, "GetGatherHerbFaceImage", idHerb);
        }

        return dtGather_Herb[idHerb].ImageRes;
    }

    public int GetGatherHerbCostTime(int idHerb)
    {
        if (!dtGather_Herb.ContainsKey(idHerb))
        {
            return ErrorObject(0, "GetGatherHerbCostTime", idHerb);
        }

        return dtGather_Herb[idHerb].Time;
    }

    public int GetGatherHerbGainXP(int idHerb)
    {
        if (!dtGather_Herb.ContainsKey(idHerb))
        {
            return ErrorObject(0, "GetGatherHerbGainXP", idHerb);
        }

        return dtGather_Herb[idHerb].HeroXP;
    }

    /// <summary>
    /// A known herb yields one reward of its RewardItemID at RewardItemValMin. For an unknown herb,
    /// the fallback handed to ErrorObject is null, not an empty list.
    /// </summary>
    public List<GiantRewardData> GetGatherHerbRewards(int idHerb)
    {
        if (!dtGather_Herb.ContainsKey(idHerb))
        {
            return ErrorObject<List<GiantRewardData>>(null, "GetGatherHerbRewards", idHerb);
        }

        return new List<GiantRewardData>()
        {
            new GiantRewardData("item", dtGather_Herb[idHerb].RewardItemID, dtGather_Herb[idHerb].RewardItemValMin)
        };
    }

    public string GetGatherVeinName(int idVein)
    {
        if (!dtGather_Vein.ContainsKey(idVein))
        {
            return ErrorObject(string.Empty, "GetGatherVeinName", idVein);
        }

        return dtGather_Vein[idVein].Name;
    }

    public int GetGatherVeinGrade(int idVein)
    {
        if (!dtGather_Vein.ContainsKey(idVein))
        {
            return ErrorObject(0, "GetGatherVeinGrade", idVein);
        }

        return dtGather_Vein[idVein].Grade;
    }

    public string GetGatherVeinFaceImage(int idVein)
    {
        if (!dtGather_Vein.ContainsKey(idVein))
        {
            return ErrorObject(string.Empty, "GetGatherVeinbFaceImage", idVein);
        }

        return dtGather_Vein[idVein].ImageRes;
    }

    public int GetGatherVeinCostTime(int idVein)
    {
        if (!dtGather_Vein.ContainsKey(idVein))
        {
            return ErrorObject(0, "GetGatherVeinbCostTime", idVein);
        }

        return dtGather_Vein[idVein].Time;
    }

    public int GetGatherVeinGainXP(int idVein)
    {
        if (!dtGather_Vein.ContainsKey(idVein))
        {
            return ErrorObject(0, "GetGatherVeinGainXP", idVein);
        }

        return dtGather_Vein[idVein].HeroXP;
    }

    public List<GiantRewardData> GetGatherVeinRewards(int idVein)
    {
        if (!dtGather_Vein.ContainsKey(idVein))
        {
            return ErrorObject<List<GiantRewardData>>(null, "GetGatherVeinRewards", idVein);
        }

        // A vein yields two rewards: its own reward item at RewardItemValMin, and item 23 at the
        // vein's CubicMin.
        return new List<GiantRewardData>()
        {
            new GiantRewardData("item", dtGather_Vein[idVein].RewardItemID, dtGather_Vein[idVein].RewardItemValMin),
            new GiantRewardData("item", 23, dtGather_Vein[idVein].CubicMin)
        };
    }

    public string GetGatherTreeName(int idTree)
    {
        if (!dtGather_Tree.ContainsKey(idTree))
        {
            return ErrorObject(string.Empty, "GetGatherTreeName", idTree);
        }

        return dtGather_Tree[idTree].Name;
    }

    public int GetGatherTreeGrade(int idTree)
    {
        if (!dtGather_Tree.ContainsKey(idTree))
        {
            return ErrorObject(0, "GetGatherTreeGrade", idTree);
        }

        return dtGather_Tree[idTree].Grade;
    }

    public string GetGatherTreeFaceImage(int idTree)
    {
        if (!dtGather_Tree.ContainsKey(idTree))
        {
            return ErrorObject(string.Empty, "GetGatherTreeFaceImage", idTree);
        }

        return dtGather_Tree[idTree].ImageRes;
    }

    public int GetGatherTreeCostTime(int idTree)
    {
        if (!dtGather_Tree.ContainsKey(idTree))
        {
            return ErrorObject(0, "GetGatherTreeCostTime", idTree);
        }

        return dtGather_Tree[idTree].Time;
    }

    public int GetGatherTreeGainXP(int idTree)
    {
        if (!dtGather_Tree.ContainsKey(idTree))
        {
            return ErrorObject(0, "GetGatherTreeGainXP", idTree);
        }

        return dtGather_Tree[idTree].HeroXP;
    }

    public List<GiantRewardData> GetGatherTreeRewards(int idTree)
    {
        if (!dtGather_Tree.ContainsKey(idTree))
        {
            return ErrorObject<List<GiantRewardData>>(null, "GetGatherTreeRewards", idTree);
        }

        // A tree yields one reward, item 22, at the tree's LumberMin.
        return new List<GiantRewardData>()
        {
            new GiantRewardData("item", 22, dtGather_Tree[idTree].LumberMin)
        };
    }

    /// <summary>
    /// Scales linearly with grade. For example, FeverCountPerLv 5 at grade 3 gives 15, and grade 0
    /// gives 0.
    /// </summary>
    public int GetFeverCount(int grade)
    {
        return settingData.FeverCountPerLv * grade;
    }

    public int GetTreasureChestGrade(int idTreasureChest)
    {
        if (!dtTreasureChest.ContainsKey(idTreasureChest))
        {
            return ErrorObject(0, "GetTreasureChestGrade", idTreasureChest);
        }

        return dtTreasureChest[idTreasureChest].Grade;
    }

    public string GetMonsterName(int idMonster)
    {
        if (!dtMonsterData.ContainsKey(idMonster))
        {
            return ErrorObject(string.Empty, "GetMonsterName", idMonster);
        }

        return dtMonsterData[idMonster].Name;
    }

    /// <summary>
    /// The face image comes through the monster's CharID, not its monster ID.
    /// </summary>
    public string GetMonsterFaceImage(int idMonster)
    {
        if (!dtMonsterData.ContainsKey(idMonster))
        {
            return ErrorObject(string.Empty, "GetMonsterFaceImage", idMonster);
        }

        return GetCharFaceImage(dtMonsterData[idMonster].CharID);
    }

    public int GetMonsterIDChar(int idMonster)
    {
        if (!dtMonsterData.ContainsKey(idMonster))
        {
            return ErrorObject(0, "GetMonsterIDChar", idMonster);
        }

        return dtMonsterData[idMonster].CharID;
    }

    public string GetHeroName(int idHero)
    {
        if (!dtHeroData.ContainsKey(idHero))
        {
            return ErrorObject(string.Empty, "GetHeroName", idHero);
        }

        return dtHeroData[idHero].Name;
    }

    public int GetHeroInitEvoGrade(int idHero)
    {
        if (!dtHeroData.ContainsKey(idHero))
        {
            return ErrorObject(0, "GetHeroInitEvoGrade", idHero);
        }

        return dtHeroData[idHero].InitEvoGrade;
    }

    /// <summary>
    /// Like the monster version, the image is resolved through the hero's CharID.
    /// </summary>
    public string GetHeroFaceImage(int idHero)
    {
        if (!dtHeroData.ContainsKey(idHero))
        {
            return ErrorObject(string.Empty, "GetHeroFaceImage", idHero);
        }

        return GetCharFaceImage(dtHeroData[idHero].CharID);
    }

    public int GetHeroIDChar(int idHero)
    {
        if (!dtHeroData.ContainsKey(idHero))
        {
            return ErrorObject(0, "GetHeroIDChar", idHero);
        }

        return dtHeroData[idHero].CharID;
    }
}
