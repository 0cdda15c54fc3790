/*
 * Read-side queries over the loaded game tables held by this partial class. Each method checks the
 * relevant dictionary and returns a row field or a value derived from it. On a miss it falls back
 * to a default, either passed through ErrorObject or returned directly as null, 0, -1 or false.
 * Some lookups chain tables: a giant or NPC leads to a character row and then to a face image, and
 * any character type resolves to its CharData. Several methods assume level-keyed tables run from
 * 1 to Count, and progress rates are the fraction between the current and next threshold rows.
 * GetBuffElementIDs is the only method that writes to a table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public partial class Datatable
{
    public string GetGiantName(int idGiant)
    {
        if (!dtGiantData.ContainsKey(idGiant))
            return ErrorObject(string.Empty, "GetGiantName", idGiant);

        return dtGiantData[idGiant].Name;
    }

    /// <summary>
    /// Goes through the giant row's CharID, so a giant that exists but points at a missing
    /// character row still ends in GetCharFaceImage's empty-string fallback.
    /// </summary>
    public string GetGiantFaceImage(int idGiant)
    {
        if (!dtGiantData.ContainsKey(idGiant))
            return ErrorObject(string.Empty, "GetGiantFaceImage", idGiant);

        return GetCharFaceImage(dtGiantData[idGiant].CharID);
    }
    

	public int GetGiantIDChar(int idGiant)
	{
		if (!dtGiantData.ContainsKey(idGiant))
			return ErrorObject(0, "GetGiantIDChar", idGiant);

		return dtGiantData[idGiant].CharID;
	}

	/// <summary>
	/// Same two-step lookup as GetGiantFaceImage, going through the NPC row's CharID into the
	/// character table.
	/// </summary>
	public string GetNPCFaceImage(int idNPC)
    {
        if (!dtNPCData.ContainsKey(idNPC))
            return ErrorObject(string.Empty, "GetNPCFaceImage", idNPC);

        return GetCharFaceImage(dtNPCData[idNPC].CharID);
    }

	public int GetNPCIDChar(int idNPC)
	{
		if (!dtNPCData.ContainsKey(idNPC))
			return ErrorObject(0, "GetNPCIDChar", idNPC);

		return dtNPCData[idNPC].CharID;
	}

	public string GetCharFaceImage(int idChar)
	{
		if (!dtCharData.ContainsKey(idChar))
			return ErrorObject(string.Empty, "GetCharFaceImage", idChar);

		return dtCharData[idChar].FaceImage;
	}

	public string GetNPCName(int idNPC)
    {
        if (!dtNPCData.ContainsKey(idNPC))
            return ErrorObject(string.Empty, "GetNPCName", idNPC);

        return dtNPCData[idNPC].Name;
    }

    public string GetTitleName(int idNPC)
    {
        if (!dtNPCData.ContainsKey(idNPC))
            return ErrorObject(string.Empty, "GetTitleName", idNPC);

        return dtNPCData[idNPC].Title;
    }

    /// <summary>
    /// slotIndex is one-based here: 1 reads LikeForAddSlot_0 and 2 reads LikeForAddSlot_1. Any
    /// other index, including 0, returns 0 rather than going through ErrorObject.
    /// </summary>
    public int GetNPCAddSlotLikeValue(int idNPC, int slotIndex)
    {
        if (!dtNPCData.ContainsKey(idNPC))
            return ErrorObject(0, "GetNPCAddSlotLikeValue", idNPC);

        switch (slotIndex)
        {
            case 1:
                return dtNPCData[idNPC].LikeForAddSlot_0;
            case 2:
                return dtNPCData[idNPC].LikeForAddSlot_1;
            default:
                return 0;
        }
    }

    /// <summary>
    /// An NPC has two craft-type columns, and it counts as an inscription NPC if either one holds
    /// INSCRIPTION.
    /// </summary>
    public bool IsInscriptionNPC(int idNPC)
    {
        if (!dtNPCData.ContainsKey(idNPC))
            return ErrorObject(false, "IsInscriptionNPC", idNPC);

        var npcData = dtNPCData[idNPC];

        return npcData.CraftType_0 == (int)CRAFT_TYPE.INSCRIPTION || npcData.CraftType_1 == (int)CRAFT_TYPE.INSCRIPTION;
    }

    public int GetNPCCraftMixCostTime(int idMix)
    {
        if (!dtCraftMix.ContainsKey(idMix))
            return ErrorObject(0, "GetNPCCraftMixCostTime", idMix);

        return dtCraftMix[idMix].Time;
    }

    public int GetNPCCraftMixGainXP(int idMix)
    {
        if (!dtCraftMix.ContainsKey(idMix))
            return ErrorObject(0, "GetNPCCraftMixGainXP", idMix);

        return dtCraftMix[idMix].HeroXP;
    }

    /// <summary>
    /// Builds a fresh one-element list each call, rewarding the mix's TargetItemID with the
    /// caller's count. An unknown mix ID yields null, not an empty list.
    /// </summary>
    public List<GiantRewardData> GetNPCCraftMixRewards(int idMix, int count)
    {
        if (!dtCraftMix.ContainsKey(idMix))
            return ErrorObject<List<GiantRewardData>>(null, "GetNPCCraftMixRewards", idMix);

        return new List<GiantRewardData>()
        {
            new GiantRewardData("item", dtCraftMix[idMix].TargetItemID, count)
        };
    }

    public int GetNPCCraftExtractCostTime(int idExtract)
    {
        if (!dtCraftExtract.ContainsKey(idExtract))
            return ErrorObject(0, "GetNPCCraftExtractCostTime", idExtract);

        return dtCraftExtract[idExtract].Time;
    }

    public int GetNPCCraftExtractGainXP(int idExtract)
    {
        if (!dtCraftExtract.ContainsKey(idExtract))
            return ErrorObject(0, "GetNPCCraftExtractGainXP", idExtract);

        return dtCraftExtract[idExtract].HeroXP;
    }

    /// <summary>
    /// Mirrors the mix version, but the rewarded item is the extract row's SourceItemID.
    /// </summary>
    public List<GiantRewardData> GetNPCCraftExtractRewards(int idExtract, int count)
    {
        if (!dtCraftExtract.ContainsKey(idExtract))
            return ErrorObject<List<GiantRewardData>>(null, "GetNPCCraftExtractRewards", idExtract);

        return new List<GiantRewardData>()
        {
            new GiantRewardData("item", dtCraftExtract[idExtract].SourceItemID, count)
        };
    }

    /// <summary>
    /// Scans every slot row for the first one whose SlotNum and Lv both match, in dictionary
    /// enumeration order. idInscriptionSlot plays no part in the match and is only handed to
    /// ErrorObject when nothing matches.
    /// </summary>
    public int GetNPCInscriptionCostTime(int idInscriptionSlot, int slotIndex, int level)
    {
        var e = dtInscriptionSlot.GetEnumerator();

        while (e.MoveNext())
        {
            if (e.Current.Value.SlotNum == slotIndex)
            {
                if (e.Current.Value.Lv == level)
                {
                    return e.Current.Value.Time;
                }
            }
        }

        return ErrorObject(0, "GetNPCInscriptionCostTime", idInscriptionSlot);
    }

    /// <summary>
    /// The reward is typed "inscription" and carries the inscription data ID itself with a count of
    /// 0, unlike the craft rewards, which carry an item ID and a count.
    /// </summary>
    public List<GiantRewardData> GetNPCInscriptionRewards(int idInscriptionData)
    {
        if (!dtInscriptionData.ContainsKey(idInscriptionData))
            return ErrorObject<List<GiantRewardData>>(null, "GetNPCCraftExtractRewards", idInscriptionData);

        return new List<GiantRewardData>()
        {
            new GiantRewardData("inscription", idInscriptionData, 0)
        };
    }

    public string GetInscriptionName(int idInscription)
    {
        if (!dtInscriptionData.ContainsKey(idInscription))
            return ErrorObject(string.Empty, string.Empty, idInscription);

        return dtInscriptionData[idInscription].Name;
    }

    /// <summary>
    /// An unknown skill returns false directly, without going through ErrorObject. Otherwise it
    /// returns true as soon as any function row of the skill is RESURRECT.
    /// </summary>
    public bool IsResurrectSkill(int idSkill)
    {
        if (!dtActiveSkillFunctionByID.ContainsKey(idSkill))
            return false;

        var listFunc = dtActiveSkillFunctionByID[idSkill];

        for (int i = 0; i < listFunc.Count; ++i)
        {
            if (listFunc[i].Function == (int)RIKHTER_EFF.RESURRECT)
                return true;
        }

        return false;
    }

    /// <summary>
    /// There is no ContainsKey guard, so callers must pass a skill ID that has function rows. It
    /// returns the first row with a matching FuncIndex, or null if none matches.
    /// </summary>
    public Datatable.ActiveSkillFunction FindActiveSkillFunction(int idSkill, int funcIndex )
    {
        var listFunc = dtActiveSkillFunctionByID[idSkill];

        for (int i = 0; i < listFunc.Count; ++i)
        {
            if (listFunc[i].FuncIndex == funcIndex)
            {
                return listFunc[i];
            }
        }

        return null;
    }

    public int GetMaximumSupportHeroCountByStage(int idStage)
    {
        if (!dtStageData.ContainsKey(idStage))
            return ErrorObject(0, "GetMaxSupportHeroNumByStage", idStage);

        var stageData = dtStageData[idStage];

        return stageData.MaxSupportHeroNum();
    }

    /// <summary>
    /// All out values are reset before any check, so on a false return callers see null, 0, 0 and
    /// false. The result is also false when the stage exists but EnemyLeaderInfo() gives no leader.
    /// </summary>
    public bool GetStageEnemyLeaderInfo(int idStage, out Datatable.StageEnemiesInfo stageEnemyLeaderInfo, out int grade, out int level, out bool isBoss)
    {
        stageEnemyLeaderInfo = null;
        grade = level = 0;
        isBoss = false;

        if (!dtStageData.ContainsKey(idStage))
            return false;

        var stageData = dtStageData[idStage];

        stageEnemyLeaderInfo = stageData.EnemyLeaderInfo();

        if (stageEnemyLeaderInfo == null)
            return false;

        grade = stageData.Grade;
        level = stageEnemyLeaderInfo.Level();
        isBoss = stageData.IsBoss();

        return true;
    }

    /// <summary>
    /// Converts the zero-based slotIndex to the table's one-based slot key (slot 0 reads row 1). It
    /// returns -1 when either the building or the slot row is missing.
    /// </summary>
    public int GetPlantSlotUnlockLevel(BUILDING idBuilding, bool isProduction, int slotIndex)
    {
        int idSlot = slotIndex + 1;

        if (!dtPlantLimitByID.ContainsKey(idBuilding) || !dtPlantLimitByID[idBuilding].ContainsKey(idSlot))
            return ErrorObject(-1, "GetPlantSlotUnlockLevel");

        if (!isProduction)
        {
            // The storage and production flavours of a slot keep separate hall-level requirements
            // in the same row.
            return dtPlantLimitByID[idBuilding][idSlot].StorageEnableHallLevel;
        }
        else
        {
            return dtPlantLimitByID[idBuilding][idSlot].ProductionEnableHallLevel;
        }
    }
    
    public PlantProduction GetPlantProduction(BUILDING idBuilding, int level)
    {
        if (!dtPlantProductionByID.ContainsKey(idBuilding) || !dtPlantProductionByID[idBuilding].ContainsKey(level))
            return null;

        return dtPlantProductionByID[idBuilding][level];
    }

    /// <summary>
    /// Takes the row count as the top level, which holds only while levels are keyed 1..Count with
    /// no gaps. For example, five rows means level 5 is returned.
    /// </summary>
    public PlantProduction GetPlantProductionLast(BUILDING idBuilding)
    {
        if (!dtPlantProductionByID.ContainsKey(idBuilding))
            return null;

        int level = dtPlantProductionByID[idBuilding].Count;

        return dtPlantProductionByID[idBuilding][level];
    }

    /// <summary>
    /// Both outs start at 0 and stay 0 when the building or level row is missing, which is
    /// signalled by the false return.
    /// </summary>
    public bool GetPlantProductionAbility(BUILDING idBuilding, int level, out int productionPower, out int capacity)
    {
        productionPower = capacity = 0;

        PlantProduction production = GetPlantProduction(idBuilding, level);

        if (production == null)
            return false;

        productionPower = production.ProductionPower;
        capacity        = production.Capacity;
        return true;
    }

    public int GetPlantProductionBuildTime(BUILDING idBuilding, int level)
    {
        PlantProduction production = GetPlantProduction(idBuilding, level);

        if (production == null)
            return 0;

        return production.BuildTime;
    }

    public PlantStorage GetPlantStorage(BUILDING idBuilding, int level)
    {
        if (!dtPlantStorageByID.ContainsKey(idBuilding) || !dtPlantStorageByID[idBuilding].ContainsKey(level))
            return null;

        return dtPlantStorageByID[idBuilding][level];
    }

    /// <summary>
    /// Same Count-as-top-level rule as GetPlantProductionLast, applied to the storage table.
    /// </summary>
    public PlantStorage GetPlantStorageLast(BUILDING idBuilding)
    {
        if (!dtPlantStorageByID.ContainsKey(idBuilding))
            return null;

        int level = dtPlantStorageByID[idBuilding].Count;

        return dtPlantStorageByID[idBuilding][level];
    }

    public int GetPlantStorageBuildTime(BUILDING idBuilding, int level)
    {
        PlantStorage storage = GetPlantStorage(idBuilding, level);

        if (storage == null)
            return 0;

        return storage.BuildTime;
    }

    /// <summary>
    /// BUFF_TYPE values 1 to 5 map to slots 0 to 4 of the per-type table; anything outside that
    /// range returns null. A missing subType gets an empty list inserted and returned. That list is
    /// the stored instance, so anything the caller adds to it stays in the table.
    /// </summary>
    public List<int> GetBuffElementIDs(BUFF_TYPE buffType, int subType)
    {
        int plantBuffIndex = (int)buffType - 1;

        if (plantBuffIndex >= 0 && plantBuffIndex < 5)
        {
            if (!dtBuffElementIDsByBuffTypeAndValue[plantBuffIndex].ContainsKey(subType))
                dtBuffElementIDsByBuffTypeAndValue[plantBuffIndex].Add(subType, new List<int>());

            return dtBuffElementIDsByBuffTypeAndValue[plantBuffIndex][subType];
        }

        return null;
    }

    public string GetBuffElementText(int idBuffElement)
    {
        if (!dtBuffElement.ContainsKey(idBuffElement))
            return string.Empty;

        BuffElement buffElement = dtBuffElement[idBuffElement];

        // A TextSign of 0 returns the description unformatted. A positive sign wraps it in
        // COMMON_FMT_POINT, and a negative sign wraps it in COMMON_FMT_MINUS.
        if (buffElement.TextSign == 0)
            return buffElement.DescText();

        UITextEnum signTextEnum = buffElement.TextSign > 0 ? UITextEnum.COMMON_FMT_POINT : UITextEnum.COMMON_FMT_MINUS;

        return GetUIText(signTextEnum, buffElement.DescText());
    }

    /// <summary>
    /// Caps the level by evolution: each evolution step allows HeroMaxLevelPerEvo more levels,
    /// never exceeding HeroMaxLevel. With 10 per evo, evo 2 and a global cap of 60, the result is
    /// (2+1)*10 = 30. At evo 6 it would be 70, which is capped to 60.
    /// </summary>
    public int GetHeroMaxLevel(int evo)
    {
        int lvMax = (evo + 1) * settingData.HeroMaxLevelPerEvo;

        if (settingData.HeroMaxLevel > lvMax)
            return lvMax;
        else
            return settingData.HeroMaxLevel;
    }

    /// <summary>
    /// Compares lv against the row count, so it assumes each table's levels run 1..Count. Any other
    /// character type is never allowed to level.
    /// </summary>
    public bool IsPossibleLevelUp(CHARACTER_TYPE charType, int lv)
    {
        switch (charType)
        {
            case CHARACTER_TYPE.HERO:
                return dtHeroExp.Count >= lv;
            case CHARACTER_TYPE.GIANT:
                return dtGiantExp.Count >= lv;
            case CHARACTER_TYPE.TOWER:
                return dtTowerUpCost.Count >= lv;
        }

        return false;
    }

    /// <summary>
    /// Returns the accumulated exp stored on the row for lv. Only heroes and giants are handled,
    /// and every other type, like any lv above the row count, returns 0.
    /// </summary>
    public int GetRequireExp(CHARACTER_TYPE charType, int lv)
    {
        switch (charType)
        {
            case CHARACTER_TYPE.HERO:
                if (dtHeroExp.Count >= lv)
                    return dtHeroExp[lv].AccumExp;
                break;
            case CHARACTER_TYPE.GIANT:
                if (dtGiantExp.Count >= lv)
                    return dtGiantExp[lv].AccumExp;
                break;
        }

        return 0;
    }

    /// <summary>
    /// Gives progress within the current level as a 0..1 fraction. For a giant with AccumExp of 100
    /// at lv and 250 at lv+1, an exp of 160 gives (160-100)/(250-100) = 0.4. At the top level there
    /// is no lv+1 row, so the result is 0, not 1 as in GetMasterExpRate.
    /// </summary>
    public float GetCharExpRate(CHARACTER_TYPE charType, int exp, int lv)
    {
        int curLvExp, maxLvExp;

        switch (charType)
        {
            case CHARACTER_TYPE.HERO:
                if (GetHeroExp(lv, exp, out curLvExp, out maxLvExp) == false)
                    return 0f;
                return curLvExp / (float)maxLvExp;
            case CHARACTER_TYPE.GIANT:
                if (!dtGiantExp.ContainsKey(lv) || !dtGiantExp.ContainsKey(lv + 1))
                    return 0f;
                GiantExp giantCurLvExp    = dtGiantExp[lv];
                GiantExp giantNextLvExp   = dtGiantExp[lv + 1];
                return ((exp - giantCurLvExp.AccumExp) / (float)(giantNextLvExp.AccumExp - giantCurLvExp.AccumExp));
        }

        return 0f;
    }

    /// <summary>
    /// Reports exp already earned into level lv (curLvExp) and the span to the next level
    /// (maxLvExp). Both stay 0, with a false return, when lv or lv+1 has no row.
    /// </summary>
    public bool GetHeroExp(int lv, int exp, out int curLvExp, out int maxLvExp)
    {
        curLvExp = maxLvExp = 0;

        if (!dtHeroExp.ContainsKey(lv) || !dtHeroExp.ContainsKey(lv + 1))
            return false;

        HeroExp heroCurExpData = dtHeroExp[lv];
        HeroExp heroNextExpData = dtHeroExp[lv + 1];

        curLvExp = exp - heroCurExpData.AccumExp;
        maxLvExp = heroNextExpData.AccumExp - heroCurExpData.AccumExp;

        return true;
    }

    /// <summary>
    /// Linear scan over all cost rows for the first one with this cost type and level, or null if
    /// none matches.
    /// </summary>
    public ResearchCost GetResearchLevelUpCost(int lv, int costType)
    {
        var e = dtResearchCost.GetEnumerator();

        while (e.MoveNext())
        {
            var cost = e.Current.Value;

            if (cost.CostType == costType)
            {
                if (cost.Level == lv)
                {
                    return cost;
                }
            }
        }

        return null;
    }

	/// <summary>
	/// Returns the highest Level among rows of this cost type, or 0 when the type has no rows.
	/// </summary>
	public int GetResearchMaxLevel(int costType)
	{
		var level = 0;
		var e = dtResearchCost.GetEnumerator();

		while (e.MoveNext())
		{
			var cost = e.Current.Value;

			if (cost.CostType == costType)
			{
				if (cost.Level > level)
				{
					level = cost.Level;
				}
			}
		}

		return level;
	}

    /// <summary>
    /// The cost list comes from the private overload. When that fails, or the skill has no
    /// init-level row, upEvo and upRank stay 0.
    /// </summary>
    public void GetSkillLevelUpCost(int charSkillIndex, int lv, out int upEvo, out int upRank, out List<IntVector2> costList)
    {
        upEvo = upRank = 0;

        if (!GetSkillLevelUpCost(charSkillIndex, lv, out costList))
            return;

        if (!dtSkillInitLevel.ContainsKey(charSkillIndex))
            return;

        upEvo = dtSkillInitLevel[charSkillIndex].AcquireEvo;
        // Skills whose RefRank is 1 need a rank equal to the target level. All others need rank 1.
        upRank = dtSkillInitLevel[charSkillIndex].RefRank == 1 ? lv : 1;
    }

    /// <summary>
    /// On a miss, costList is whatever ErrorObject returns for a new empty list. On a hit it is the
    /// stored list itself, not a copy. An existing but empty list also returns false.
    /// </summary>
    private bool GetSkillLevelUpCost(int charSkillIndex, int lv, out List<IntVector2> costList)
    {
        if (!dtSkillHeroCostList.ContainsKey(charSkillIndex) || !dtSkillHeroCostList[charSkillIndex].ContainsKey(lv))
        {
            costList = ErrorObject(new List<IntVector2>(), "GetSkillLevelUpCost", charSkillIndex, lv);
            return false;
        }

        costList = dtSkillHeroCostList[charSkillIndex][lv];

        return costList.Count > 0;
    }

    /// <summary>
    /// A non-positive or unknown level gives 0, and the last defined level gives 1 (full bar).
    /// Otherwise it is the fraction of the way from this level's Exp to the next level's Exp.
    /// </summary>
    public float GetMasterExpRate(int exp, int lv)
    {
        if (lv <= 0 || !dtLevelData.ContainsKey(lv))
            return 0f;

        if (!dtLevelData.ContainsKey(lv + 1))
            return 1f;

        LevelData curLevelData  = dtLevelData[lv];
        LevelData nextLevelData = dtLevelData[lv + 1];

        return (exp - curLevelData.Exp) / (float)(nextLevelData.Exp - curLevelData.Exp);
    }

    /// <summary>
    /// Exp the current user has earned since reaching their level, measured against that level's
    /// Exp threshold. It is 0 when the level has no row.
    /// </summary>
    public int baseLevelExpCurrent
    {
        get
        {
            int lv = AccountDataStore.instance.user.level;

            if (!dtLevelData.ContainsKey(lv))
                return 0;

            return AccountDataStore.instance.user.exp - dtLevelData[lv].Exp;
        }
    }
    /// <summary>
    /// Exp still needed to reach the next level's threshold. At the top level there is no next row,
    /// so it reports 0.
    /// </summary>
    public int baseLevelRemainExp
    {
        get
        {
            int lv = AccountDataStore.instance.user.level + 1;

            if (!dtLevelData.ContainsKey(lv))
                return 0;

			return dtLevelData[lv].Exp - AccountDataStore.instance.user.exp;
		}
    }

	/// <summary>
	/// Returns the first scene row, in enumeration order, that matches both category and building,
	/// or null.
	/// </summary>
	public BattleSceneData GetBattleSceneData(int category, int idBuilding)
    {
        var e = dtBattleSceneData.GetEnumerator();

        while (e.MoveNext())
        {
            BattleSceneData battleSceneData = e.Current.Value;

            if (battleSceneData.Category == category && battleSceneData.BuildingID == idBuilding)
                return battleSceneData;
        }

        return null;
    }

    /// <summary>
    /// Assumes grades are keyed 1..Count with rising AccumPoint. With thresholds 0, 100 and 300, a
    /// point of 150 falls in [100,300) and gives grade 2. A point of 300 or more hits the top check
    /// and gives 3. A point below grade 1's threshold falls through to 1.
    /// </summary>
    public int GetPvpGradeByPoint(int point)
    {
        if (dtPvpGrade[dtPvpGrade.Count].AccumPoint <= point)
            return dtPvpGrade.Count;

        for (int i = 1; i < dtPvpGrade.Count; i++)
        {
            if (dtPvpGrade[i].AccumPoint <= point && point < dtPvpGrade[i + 1].AccumPoint)
                return i;
        }

        return 1;
    }

    /// <summary>
    /// The point is truncated to int only for choosing the grade. The fraction uses the float
    /// point, so 150.5 against thresholds 100 and 300 gives 0.2525.
    /// </summary>
    public float GetPvpGradeRate(float point)
    {
        int grade = GetPvpGradeByPoint((int)point);

        if (grade <= 0 || !dtPvpGrade.ContainsKey(grade))
            return 0f;

        if (!dtPvpGrade.ContainsKey(grade + 1))
            return 1f;

        PvpGrade curPvpGrade    = dtPvpGrade[grade];
        PvpGrade nextPvpGrade   = dtPvpGrade[grade + 1];

        return (point - curPvpGrade.AccumPoint) / (float)(nextPvpGrade.AccumPoint - curPvpGrade.AccumPoint);
    }

    /// <summary>
    /// Same fraction as the other overload, but it trusts the caller's grade instead of deriving
    /// it. A point outside that grade's range therefore gives a value below 0 or above 1.
    /// </summary>
    public float GetPvpGradeRate(float point, int grade)
    {
        if (grade <= 0 || !dtPvpGrade.ContainsKey(grade))
            return 0f;

        if (!dtPvpGrade.ContainsKey(grade + 1))
            return 1f;

        PvpGrade curPvpGrade = dtPvpGrade[grade];
        PvpGrade nextPvpGrade = dtPvpGrade[grade + 1];

        return (point - curPvpGrade.AccumPoint) / (float)(nextPvpGrade.AccumPoint - curPvpGrade.AccumPoint);
    }

    /// <summary>
    /// No battles yet means a free retry. Beyond the table's length the last row's price keeps
    /// applying: with 5 rows, battle 8 reads row 5.
    /// </summary>
    public int GetPvpRetryCost(bool isRevenge, int battleCount)
    {
        if (battleCount <= 0)
            return 0;

        int index = Mathf.Min(battleCount, dtPvpCost.Count);

        if (!isRevenge)
        {
            return dtPvpCost[index].SearchRetryGold;
        }
        else
        {
            return dtPvpCost[index].RevengeRetryGold;
        }
    }

    /// <summary>
    /// Content with no unlock entry reports as locked. Otherwise it is unlocked once the user's
    /// level reaches the required level.
    /// </summary>
    public bool IsUnlockContents(UNLOCK_CONTENTS contents)
    {
        if (!dtUnlockContentsData.ContainsKey(contents))
            return false;

        if (dtUnlockContentsData[contents] > AccountDataStore.instance.user.level)
            return false;
        return true;
    }

    /// <summary>
    /// Returns null when the content has no unlock entry, rather than an empty string.
    /// </summary>
    public string GetUnlockContentsLevelString(UNLOCK_CONTENTS contents)
    {
        if (dtUnlockContentsData.ContainsKey(contents))
            return GetUIText(UITextEnum.COMMON_UNLOCK_ENABLE_MASTER_LEVEL, dtUnlockContentsData[contents]);

        return null;
    }
    #region Char

    public int GetCharRole(int idCharData)
    {
        if (!dtCharData.ContainsKey(idCharData))
            return ErrorObject(0, "GetCharRole", idCharData);

        return dtCharData[idCharData].Role;
    }

    /// <summary>
    /// On a miss the int fallback 0 is converted to a float scale of 0.
    /// </summary>
    public float GetCharUIScale(int idCharData)
    {
        if (!dtCharData.ContainsKey(idCharData))
            return ErrorObject(0, "GetCharUIScale", idCharData);

        return dtCharData[idCharData].UIScale;
    }

    public float GetDialogCharUIScale(int idCharData)
    {
        if (!dtCharData.ContainsKey(idCharData))
            return ErrorObject(0, "GetDialogCharUIScale", idCharData);

        return dtCharData[idCharData].DialogScale;
    }

    /// <summary>
    /// A missing character falls back to Vector2.one, not to a zero offset.
    /// </summary>
    public Vector2 GetDialogOffset(int idCharData)
    {
        if (!dtCharData.ContainsKey(idCharData))
            return ErrorObject(Vector2.one, "GetDialogOffset", idCharData);

        Datatable.CharData charData = dtCharData[idCharData];

        return new Vector2(charData.DialogOffsetX, charData.DialogOffsetY);
    }

    /// <summary>
    /// Resolves the type-specific row to its CharID and then to the shared character row. BOSS and
    /// MONSTER both read the monster table, and COSTUME treats the item's Val0 as the character ID.
    /// Any miss along the way returns null.
    /// </summary>
    public CharData GetCharData(CHARACTER_TYPE charType, int idData)
    {
        int charDataID = 0;

        switch (charType)
        {
            case CHARACTER_TYPE.BOSS:
            case CHARACTER_TYPE.MONSTER:
                if (!dtMonsterData.ContainsKey(idData))
                    return null;

                charDataID = dtMonsterData[idData].CharID;
                break;

            case CHARACTER_TYPE.HERO:
                if (!dtHeroData.ContainsKey(idData))
                    return null;

                charDataID = dtHeroData[idData].CharID;
                break;

            case CHARACTER_TYPE.GIANT:
                if (!dtGiantData.ContainsKey(idData))
                    return null;

                charDataID = dtGiantData[idData].CharID;
                break;

            case CHARACTER_TYPE.TOWER:
                if (!dtTowerData.ContainsKey(idData))
                    return null;

                charDataID = dtTowerData[idData].CharID;
                break;

            case CHARACTER_TYPE.SUMMON:
                if (!dtSummonData.ContainsKey(idData))
                    return null;

                charDataID = dtSummonData[idData].CharID;
                break;

            case CHARACTER_TYPE.COSTUME:
                if (!dtItemBase.ContainsKey(idData))
                    return null;

                charDataID = dtItemBase[idData].Val0;
                break;

            default:
                return null;
        }

        if (dtCharData.ContainsKey(charDataID))
        {
            return dtCharData[charDataID];
        }

        return null;
    }

    /// <summary>
    /// Uses the same per-type resolution as GetCharData but without the COSTUME case. idCharData
    /// keeps the resolved ID even when the final check fails, and the return value says whether
    /// that character row exists.
    /// </summary>
    public bool GetCharInfo(CHARACTER_TYPE charType, int idData, out int idCharData)
    {
        idCharData = 0;

        switch (charType)
        {
            case CHARACTER_TYPE.BOSS:
            case CHARACTER_TYPE.MONSTER:
                if (!dtMonsterData.ContainsKey(idData))
                    return false;

                idCharData = dtMonsterData[idData].CharID;
                break;

            case CHARACTER_TYPE.HERO:
                if (!dtHeroData.ContainsKey(idData))
                    return false;

                idCharData = dtHeroData[idData].CharID;
                break;

            case CHARACTER_TYPE.GIANT:
                if (!dtGiantData.ContainsKey(idData))
                    return false;

                idCharData = dtGiantData[idData].CharID;
                break;

            case CHARACTER_TYPE.TOWER:
                if (!dtTowerData.ContainsKey(idData))
                    return false;

                idCharData = dtTowerData[idData].CharID;
                break;

            case CHARACTER_TYPE.SUMMON:
                if (!dtSummonData.ContainsKey(idData))
                    return false;

                idCharData = dtSummonData[idData].CharID;
                break;

            default:
                return false;
        }

        return dtCharData.ContainsKey(idCharData);
    }

    /// <summary>
    /// Reads the giant exp row for this level and returns its BattleRank, or 0 through ErrorObject
    /// when the level has no row.
    /// </summary>
    public int GetGiantSkillLevel(int level)
    {
        if (!Inst.dtGiantExp.TryGetValue(level, out var giantExp))
            return ErrorObject(0, "GetGiantSkillLevel", level);

        return Inst.dtGiantExp[level].BattleRank;
    }

    public int GetTowerSkillLevel(int level)
    {
        if (!Inst.dtTowerUpCost.TryGetValue(level, out var towerUpCost))
            return ErrorObject(0, "GetTowerSkillLevel", level);

        return Inst.dtTowerUpCost[level].BattleRank;
    }

    /// <summary>
    /// Both outputs stay empty when the character has no qualifying skill. The ID is tried as an
    /// active skill first and only then as a passive skill.
    /// </summary>
    public void GetSkillNameAndDesc(int idCharData, int skillLevel, bool isDanger, out string skillName, out string skillDesc)
    {
        skillName = string.Empty;
        skillDesc = string.Empty;

        int idFirstSkill = GetFirstSkillID(idCharData, isDanger);

        if (idFirstSkill < 0)
            return;

        if (dtActiveSkill.TryGetValue(idFirstSkill, out var activeSkill))
        {
            skillName   = activeSkill.SkillName();
            skillDesc   = Giant.Util.GetActiveSkillDesc(activeSkill, skillLevel);    
        }
        else if (dtPassiveSkill.TryGetValue(idFirstSkill, out var passiveSkill))
        {
            skillName   = passiveSkill.Name;
            skillDesc   = Giant.Util.GetPassiveSkillDesc(passiveSkill, skillLevel);
        }
    }

    /// <summary>
    /// Returns the first non-null entry in the skill set. With isDanger set, only entries whose
    /// IsDanger is positive qualify. -1 means no skill set or no qualifying entry.
    /// </summary>
    public int GetFirstSkillID(int idCharData, bool isDanger)
    {
        if (!dtCharSkillSets.TryGetValue(idCharData, out var charSkillSet))
            return -1;

        for (int i = 0; i < charSkillSet.Length; ++i)
        {
            if (charSkillSet[i] != null && (!isDanger || charSkillSet[i].IsDanger > 0))
                return charSkillSet[i].SkillID;
        }

        return -1;
    }

    /// <summary>
    /// There is no null check on the character lookup, so idSummon must resolve to a character row.
    /// The two magical summon roles map to MAGICAL and every other role maps to PHYSICAL.
    /// </summary>
    public CHILD_STAT GetSummonMainStat(int idSummon)
    {
        var summonData = GetCharData(CHARACTER_TYPE.SUMMON, idSummon);
        var role = (ROLE)summonData.Role;

        switch (role)
        {
            case ROLE.ROLE_SUMMON_MAGICAL:
            case ROLE.ROLE_SUMMON_MAGICAL_SUPPORT:
                return CHILD_STAT.MAGICAL;

            default:
                return CHILD_STAT.PHYSICAL;
        }
    }

    #endregion

    #region Item

    /// <summary>
    /// Filters evo-element items of the group and finds their highest Val1, then returns the first
    /// item holding it. The group must have at least one such item, because LINQ Max throws on an
    /// empty sequence. The final return 0 is reached only if no item matches the maximum.
    /// </summary>
    public int GetMaxEvoElementItem(int group)
    {
        var itemList = dtItemBase.Values.ToList().FindAll(item => item.Type == (int)ITEM_TYPE.EVO_ELEMENT && item.Val0 == group);
        int maxEvo  = itemList.Max(x => x.Val1);

        foreach (var item in itemList)
        {
            if (item.Val1 == maxEvo)
                return item.ID;
        }

        return 0;
    }

    /// <summary>
    /// When the ID has no item row but equals the SAPPHIRE type value, the COMMON_CORE UI text is
    /// used as its name instead of the error fallback.
    /// </summary>
    public string GetItemName(int idItem)
    {
        if (!dtItemBase.ContainsKey(idItem))
        {
            if (idItem == (int)ITEM_TYPE.SAPPHIRE)
                return Inst.GetUIText(UITextEnum.COMMON_CORE);

            return ErrorObject(string.Empty, "GetItemName", idItem);
        }

        return dtItemBase[idItem].Name;
    }

    public string GetItemDesc(int idItem)
    {
        if (!dtItemBase.ContainsKey(idItem))
            return ErrorObject(string.Empty, "GetItemDesc", idItem);

        return dtItemBase[idItem].Tooltip;
    }

    public bool GetItemIsFrame(int idItem)
    {
        if (!dtItemBase.ContainsKey(idItem))
            return ErrorObject(false, "GetItemIsFrame", idItem);

        return dtItemBase[idItem].IsFrame == 1;
    }

    public ITEM_TYPE GetItemType(int idItem)
    {
        if (!dtItemBase.ContainsKey(idItem))
            return ErrorObject(ITEM_TYPE.NONE, "GetItemType", idItem);

        return (ITEM_TYPE)dtItemBase[idItem].Type;
    }

    public int GetItemTier(int idItem)
    {
        if (!dtItemBase.ContainsKey(idItem))
            return ErrorObject(0, "GetItemTier", idItem);

        return dtItemBase[idItem].Tier;
    }

    /// <summary>
    /// Matches on Val0 and Val1 only, with no check of the item type. It returns the first such
    /// item in enumeration order, or null.
    /// </summary>
    public ItemBase GetEvoElementItem(int group, int evo)
    {
        var e = dtItemBase.GetEnumerator();

        while (e.MoveNext())
        {
            ItemBase itemBase = e.Current.Value;

            if (itemBase.Val0.Equals(group) && itemBase.Val1.Equals(evo))
                return itemBase;
        }

        return null;
    }

    /// <summary>
    /// Only evo materials whose Val1 lies in 100000000..199999999 yield a hero. The hero ID is
    /// taken from the lower digits with the last two dropped: 100123405 gives 123405 / 100 = 1234.
    /// Everything else gives 0.
    /// </summary>
    public int GetDecidedHeroIDByItem(int idItem)
    {
        if (!dtItemBase.ContainsKey(idItem))
            return ErrorObject(0, "GetDecidedHeroIDByItem", idItem);

        ItemBase itemBase = dtItemBase[idItem];

        if (itemBase.Type == (int)ITEM_TYPE.EVO_MATERIAL &&
            itemBase.Val1 / 100000000 == 1)
            return (itemBase.Val1 % 100000000) / 100;

        return 0;
    }

    public int GetItemVal0(int idItem)
    {
        if (!dtItemBase.ContainsKey(idItem))
            return ErrorObject(0, "GetItemVal0", idItem);

        return dtItemBase[idItem].Val0;
    }

    public int GetItemVal1(int idItem)
    {
        if (!dtItemBase.ContainsKey(idItem))
            return ErrorObject(0, "GetItemVal1", idItem);

        return dtItemBase[idItem].Val1;
    }

    public string GetItemIcon(int idItem)
    {
        if (!dtItemBase.ContainsKey(idItem))
            return ErrorObject(string.Empty, "GetItemIcon", idItem);

        return dtItemBase[idItem].Icon;
    }

    /// <summary>
    /// True for exactly the fourteen currency-like item types listed below. Other known items give
    /// false, and unknown IDs give ErrorObject's false.
    /// </summary>
    public bool IsSystemResource(int idItem)
    {
        if (!dtItemBase.ContainsKey(idItem))
            return ErrorObject(false, "IsSystemResource", idItem);

        switch((ITEM_TYPE)dtItemBase[idItem].Type)
        {
            case ITEM_TYPE.MASTER_EXP:
            case ITEM_TYPE.FEVER_STAR:
            case ITEM_TYPE.GOLD:
            case ITEM_TYPE.CASH:
            case ITEM_TYPE.ETHER:
            case ITEM_TYPE.DARKETHER:
            case ITEM_TYPE.LUMBER:
            case ITEM_TYPE.CUBIC:
            case ITEM_TYPE.ETHEREUM:
            case ITEM_TYPE.DUNGEON_TOKEN:
            case ITEM_TYPE.ARENA_CURRENCY:
            case ITEM_TYPE.GUILD_POINT:
            case ITEM_TYPE.GUILD_COIN:
            case ITEM_TYPE.ENERGY:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Negative IDs always show the mark without any table lookup, 0 never does, and positive IDs
    /// defer to IsSystemResource.
    /// </summary>
    public bool IsPlusMark(int idItem)
    {
        return idItem < 0 || (idItem > 0 && IsSystemResource(idItem));
    }

    /// <summary>
    /// Same check as GetItemIsFrame, passing a different label to ErrorObject.
    /// </summary>
    public bool IsShowItemFrame(int idItem)
    {
        if (!dtItemBase.ContainsKey(idItem))
            return ErrorObject(false, "IsShowFrame", idItem);

        return (dtItemBase[idItem].IsFrame == 1);
    }
    #endregion
}
