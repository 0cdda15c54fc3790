/*
 * Computes a battle unit's stats from data tables and per-unit inputs and stores them in three
 * arrays: parent stats, child stats derived from the parents, and independent stats. Every setup
 * method (hero, giant, tower, monster, summon, group battle, item, core) goes through one private
 * SetData, which resets per-unit state, rebuilds the evo stat list and looks up the character,
 * stat and bonus group rows. Fields specific to one overload are set only after that call, because
 * the call clears them. CalculateStat must then run with parents first, because child stats read
 * the stored parent values. Each stat is a base plus flat bonuses, then a final pass that adds
 * flat modifiers, applies one summed rate and adds buff elements.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class StatCalculator
{
    // 부모 기본 스탯에 필요한 데이터
    public int lv { get; private set; }
    /// <summary>
    /// Evolution grade. Only SetEvo writes it, and SetEvo also rebuilds evoStats, so changing it
    /// through SetEvo keeps the two in step.
    /// </summary>
    public int evo { get; private set; }
    public int rank { get; private set; }
    /// <summary>
    /// Costume whose linked item's stats CalcBonusStat adds. The private SetData resets it to 0, so
    /// only the hero overload sets it, after that call.
    /// </summary>
    private int idCostume;
    private int role;
    private int group;
    /// <summary>
    /// Adds to exactly one stat type and id in the final pass. It is null for units without one,
    /// and IsFitStatBySearchBuff then returns false.
    /// </summary>
    private GiantSearchBuff searchBuff;
    private Datatable.StatData statData;
    private List<Datatable.BonusStatValue> bonusStatGroupValues;
    private GiantDictionary<int, GiantHeroInscriptionData> inscriptions;
    private GiantDictionary<int, int> researchSkills;
    private GiantDictionary<int, int> guildResearchSkills;
    /// <summary>
    /// Item ids per slot. CalcBonusStat reads the map by keys 0 through Count - 1, one item id per
    /// key.
    /// </summary>
    private GiantDictionary<int, int> items;
    /// <summary>
    /// Three skill level sources that GetSkillLv checks in order: skillLvs by skill id, then
    /// skillLvList by slot index, then this fixed level for every slot.
    /// </summary>
    private int skillLv;
    private GiantDictionary<int, int> skillLvs;
    private List<int> skillLvList;

    // 부모, 자식 스탯 추가 데이터
    private Datatable.EquipTree prevEquipTree;

    /// <summary>
    /// Only the hero SetData sets this, when its multiplier is not exactly 1. CalcChildStat then
    /// scales MAX_HP and the four attack and defence child stats by statMultiplier.
    /// </summary>
    public bool isStatMultiply { get; private set; }
    public float statMultiplier { get; private set; }

    // 강화 스킬, 패시브 스킬
    private Datatable.SkillSet[] skillSets;

    // stage enemies 배율 데이터
    private Datatable.StageEnemiesInfo stageEnemiesInfo;

    // monster stat bonus 배율 데이터
    private Datatable.MonsterStatBonus monsterStatBonus;

    // 이벤트 버프 데이터
    public Dictionary<int, float> buffEvents { get; private set; }
    /// <summary>
    /// Event rows found in dtBuffEvent for the keys of buffEvents, rebuilt on every private
    /// SetData. Keys with no row are dropped, and each row's value is read back from buffEvents by
    /// the row's ID.
    /// </summary>
    private List<Datatable.BuffEvent> buffEventList = new List<Datatable.BuffEvent>();

    // 버프 요소
    private Dictionary<int, List<BuffElementData>> buffElementDatas;

    // WB 효과
    private List<Datatable.WorldBossOption> worldBossOptions;

    // 아이템 직접 스탯 계산
    private int idItem;

    // 길드 기간토마스 여부
    private bool isGuildGiant;

    // 코어 스탯 데이터
    private List<GiantCoreData> coreDatas = new List<GiantCoreData>();

    // 진화 스탯 데이터
    private List<Datatable.EvoStat> evoStats = new List<Datatable.EvoStat>();

    /// <summary>
    /// Last results of CalcParentStat, CalcChildStat and CalcIndependentStat, indexed by enum
    /// value. SetData does not clear them, so they keep old values until the next calculation.
    /// </summary>
    public double[] parentStats = new double[5];
    public double[] childStats = new double[8];
    public double[] independentStats = new double[27];

    /// <summary>
    /// Displayed max HP is the stored MAX_HP times the GB_MAX_HP_MULTIPLIER stat, with the
    /// multiplier floored at 1 and the product truncated to long. MAX_HP 1000 with multiplier 3
    /// gives 3000; a multiplier of 0 still gives 1000.
    /// </summary>
    public long maxHP
    {
        get { return (long)(childStats[(int)CHILD_STAT.MAX_HP] * Math.Max(1d, independentStats[(int)INDEPENDENT_STAT.GB_MAX_HP_MULTIPLIER])); }
    }

    // statType은 child stat에서만 따라 이외에는 index를 찾을 수 없다.
    public int statIndex(CHILD_STAT stat, DAMAGE_TYPE damageType)
    {
        // Maps a physical child stat to its magical counterpart by damage type; for example,
        // PHYSICAL_DEF with MAGICAL_DAMAGE gives the MAGICAL_DEF index. A magical enum passed as
        // stat, any other stat, or an unhandled damage type returns -1.
        switch (stat)
        {
            case CHILD_STAT.PHYSICAL:
                switch (damageType)
                {
                    case DAMAGE_TYPE.PHYSICAL_DAMAGE: return (int)CHILD_STAT.PHYSICAL;
                    case DAMAGE_TYPE.MAGICAL_DAMAGE: return (int)CHILD_STAT.MAGICAL;
                    default: break;
                }
                break;
            case CHILD_STAT.PHYSICAL_DEF:
                switch (damageType)
                {
                    case DAMAGE_TYPE.PHYSICAL_DAMAGE: return (int)CHILD_STAT.PHYSICAL_DEF;
                    case DAMAGE_TYPE.MAGICAL_DAMAGE: return (int)CHILD_STAT.MAGICAL_DEF;
                    default: break;
                }
                break;
            case CHILD_STAT.PHYSICAL_CRITICAL_CHANCE:
                switch (damageType)
                {
                    case DAMAGE_TYPE.PHYSICAL_DAMAGE: return (int)CHILD_STAT.PHYSICAL_CRITICAL_CHANCE;
                    case DAMAGE_TYPE.MAGICAL_DAMAGE: return (int)CHILD_STAT.MAGICAL_CRITICAL_CHANCE;
                    default: break;
                }
                break;
            default: break;
        }
        return -1;
    }

    // statType은 independent stat에서만 따라 이외에는 index를 찾을 수 없다.
    public int statIndex(INDEPENDENT_STAT stat, DAMAGE_TYPE damageType)
    {
        // Same mapping for the four independent stats that have physical and magical variants;
        // only the physical enum value is accepted as stat, and anything else gives -1.
        switch (stat)
        {
            case INDEPENDENT_STAT.PHYSICAL_CRITICAL_DAMAGE:
                switch (damageType)
                {
                    case DAMAGE_TYPE.PHYSICAL_DAMAGE: return (int)INDEPENDENT_STAT.PHYSICAL_CRITICAL_DAMAGE;
                    case DAMAGE_TYPE.MAGICAL_DAMAGE: return (int)INDEPENDENT_STAT.MAGICAL_CRITICAL_DAMAGE;
                    default: break;
                }
                break;
            case INDEPENDENT_STAT.IGNORE_PHYSICAL_DEF:
                switch (damageType)
                {
                    case DAMAGE_TYPE.PHYSICAL_DAMAGE: return (int)INDEPENDENT_STAT.IGNORE_PHYSICAL_DEF;
                    case DAMAGE_TYPE.MAGICAL_DAMAGE: return (int)INDEPENDENT_STAT.IGNORE_MAGICAL_DEF;
                    default: break;
                }
                break;
            case INDEPENDENT_STAT.PHYSICAL_DAMAGED_AMPLIFY:
                switch (damageType)
                {
                    case DAMAGE_TYPE.PHYSICAL_DAMAGE: return (int)INDEPENDENT_STAT.PHYSICAL_DAMAGED_AMPLIFY;
                    case DAMAGE_TYPE.MAGICAL_DAMAGE: return (int)INDEPENDENT_STAT.MAGICAL_DAMAGED_AMPLIFY;
                    default: break;
                }
                break;
            case INDEPENDENT_STAT.PHYSICAL_DAMAGE_AMPLIFY:
                switch (damageType)
                {
                    case DAMAGE_TYPE.PHYSICAL_DAMAGE: return (int)INDEPENDENT_STAT.PHYSICAL_DAMAGE_AMPLIFY;
                    case DAMAGE_TYPE.MAGICAL_DAMAGE: return (int)INDEPENDENT_STAT.MAGICAL_DAMAGE_AMPLIFY;
                    default: break;
                }
                break;
            default: break;
        }
        return -1;
    }

    /// <summary>
    /// Returns 0 when statIndex gives -1, so an unsupported stat or damage type reads as zero
    /// instead of failing on a negative index.
    /// </summary>
    public double childStat(CHILD_STAT stat, DAMAGE_TYPE damageType)
    {
        int index = statIndex(stat, damageType);
        if (index >= 0)
            return childStats[index];
        else
            return 0;
    }

    public double independentStat(INDEPENDENT_STAT stat, DAMAGE_TYPE damageType)
    {
        int index = statIndex(stat, damageType);
        if (index >= 0)
            return independentStats[index];
        else
            return 0;
    }

    /// <summary>
    /// Float views of the stored values, with no recalculation. They index the arrays directly, so
    /// the enum value must lie within the array length.
    /// </summary>
    public float parentStatF(PARENT_STAT stat)
    {
        return (float)parentStats[(int)stat];
    }

    public float childStatF(CHILD_STAT stat)
    {
        return (float)childStats[(int)stat];
    }


    public float independentStatF(INDEPENDENT_STAT stat)
    {
        return (float)independentStats[(int)stat];
    }

    /// <summary>
    /// Narrowing the stored double to float keeps only about seven significant digits, so very
    /// large HP values lose their lower digits here.
    /// </summary>
    public float childStatF(CHILD_STAT stat, DAMAGE_TYPE damageType)
    {
        int index = statIndex(stat, damageType);
        if (index >= 0)
            return (float)childStats[index];
        else
            return 0;
    }

    public float independentStatF(INDEPENDENT_STAT stat, DAMAGE_TYPE damageType)
    {
        int index = statIndex(stat, damageType);
        if (index >= 0)
            return (float)independentStats[index];
        else
            return 0;
    }

    /// <summary>
    /// Cooldown factor for a skill type: SKILL_HASTE and the type's own cooldown stat are read in
    /// thousandths, multiplied, then clamped to 0.3..2.0. Haste 200 with AUTO_COOLTIME 100 gives
    /// 1.2 × 1.1 = 1.32; haste -900 with 0 gives 0.1, clamped to 0.3. Unlisted skill types return
    /// 0.
    /// </summary>
    public float cooltimeStat(SKILL_TYPE skillType)
    {
        INDEPENDENT_STAT stat = INDEPENDENT_STAT.ENDINDEX;
        switch (skillType)
        {
            case SKILL_TYPE.NORMAL_SKILL:
                stat = INDEPENDENT_STAT.NORMAL_COOLTIME;
                break;
            case SKILL_TYPE.TOUCH_SKILL:
                stat = INDEPENDENT_STAT.TOUCH_COOLTIME;
                break;
            case SKILL_TYPE.ACTIVE_SKILL1:
            case SKILL_TYPE.ACTIVE_SKILL2:
            case SKILL_TYPE.ACTIVE_SKILL3:
            case SKILL_TYPE.ACTIVE_SKILL4:
                stat = INDEPENDENT_STAT.AUTO_COOLTIME;
                break;
            default: return 0;
        }
        return Mathf.Clamp((1 + (float)independentStats[(int)INDEPENDENT_STAT.SKILL_HASTE] * 0.001f) * (1 + (float)independentStats[(int)stat] * 0.001f), 0.3f, 2.0f);
    }

    /// <summary>
    /// Hero setup passes level, evo, rank and the hero's own inscriptions, items and skill levels
    /// to the private SetData. It then sets the multiplier, world boss options, costume and cores,
    /// which must come after that call because it resets them and clears coreDatas.
    /// </summary>
    public void SetData(GiantHeroData heroData, GiantSearchBuff searchBuff,
     GiantDictionary<int, GiantCoreData> coreInventory, GiantDictionary<int, int> researchSkills,
     int idCostume, float statMultiplier = 1.0f, Dictionary<int, float> buffEvents = null,
     Dictionary<int, List<BuffElementData>> buffElementDatas = null, List<Datatable.WorldBossOption> worldBossOptions = null)
    {
        Datatable.HeroData heroDatatable = Datatable.Inst.dtHeroData[heroData.idHero];

        SetData(heroData.level, heroData.evo, heroData.rank,
            heroDatatable.HeroID, heroDatatable.CharID, heroDatatable.StatDataID, heroDatatable.BonusStatGroupID,
            inscriptions: heroData.inscription,
            searchBuff: searchBuff,
            researchSkills: researchSkills,
            items: heroData.item,
            skillLvs: heroData.skill,
            prevEquipTree: heroData.prevEquipTree,
            buffEvents: buffEvents,
            buffElementDatas: buffElementDatas
        );
        // Any value other than exactly 1 turns on scaling in CalcChildStat, including 0, which
        // zeroes MAX_HP and the attack and defence stats.
        this.isStatMultiply = statMultiplier != 1;
        this.statMultiplier = statMultiplier;
        this.worldBossOptions = worldBossOptions;
        this.idCostume = idCostume;

        if (coreInventory != null)
        {
            // Only core ids above 0 that exist in coreInventory are added. An id that appears in
            // two slots is added twice.
            foreach (int idCore in heroData.core.Values)
            {
                if (idCore > 0 && coreInventory.ContainsKey(idCore))
                {
                    coreDatas.Add(coreInventory[idCore]);
                }
            }
        }
    }
    /// <summary>
    /// Fresh hero preview at level 1, the table's initial evo grade and rank 1, with no
    /// inscriptions, items, research, buffs or equipment tree. Passive skills add nothing because
    /// every skill level resolves to the default fixed level 0.
    /// </summary>
    public void SetNewHeroData(GiantHeroData heroData)
    {
        Datatable.HeroData heroDatatable = Datatable.Inst.dtHeroData[heroData.idHero];
        SetData(1, heroDatatable.InitEvoGrade, 1,
            heroDatatable.HeroID, heroDatatable.CharID, heroDatatable.StatDataID, heroDatatable.BonusStatGroupID);
    }

    /// <summary>
    /// Giant setup from its current exp row: battle level, evo and rank come from giantExp, and
    /// rank is also the fixed skill level. idHeroData 0 means evo stats are looked up under id 0. A
    /// non-null guildResearchSkills marks a guild giant afterwards, which adds GBGiantHpBoost to
    /// GB_MAX_HP_MULTIPLIER.
    /// </summary>
    public void SetData(GiantGiantData giantData, GiantDictionary<int, int> researchSkills,
    GiantDictionary<int, int> guildResearchSkills = null, Dictionary<int, List<BuffElementData>> buffElementDatas = null)
    {
        Datatable.GiantData giantDatatable = Datatable.Inst.dtGiantData[giantData.idGiant];
        Datatable.GiantExp giantExpDatatable = giantData.giantExp;

        SetData(giantExpDatatable.BattleLevel, giantExpDatatable.BattleEvo, giantExpDatatable.BattleRank,
            0, giantDatatable.CharID, giantDatatable.StatDataID, giantDatatable.BonusStatGroupID, giantExpDatatable.BattleRank,
            researchSkills: researchSkills,
            guildResearchSkills: guildResearchSkills,
            prevEquipTree: giantDatatable.PrevEquipTree(giantExpDatatable.BattleRank),
            buffElementDatas: buffElementDatas);

        if (guildResearchSkills != null)
            this.isGuildGiant = true;
    }
    /// <summary>
    /// Same as the previous overload, except the exp row comes from dtGiantExp at the slot's level.
    /// </summary>
    public void SetData(GiantSlot giantSlot, GiantDictionary<int, int> researchSkills, GiantDictionary<int, int> guildResearchSkills, Dictionary<int, List<BuffElementData>> buffElementDatas = null)
    {
        Datatable.GiantData giantDatatable = Datatable.Inst.dtGiantData[giantSlot.idGiant];
        Datatable.GiantExp giantExpDatatable = Datatable.Inst.dtGiantExp[giantSlot.level];

        SetData(giantExpDatatable.BattleLevel, giantExpDatatable.BattleEvo, giantExpDatatable.BattleRank,
            0, giantDatatable.CharID, giantDatatable.StatDataID, giantDatatable.BonusStatGroupID, giantExpDatatable.BattleRank,
            researchSkills: researchSkills,
            guildResearchSkills: guildResearchSkills,
            prevEquipTree: giantDatatable.PrevEquipTree(giantExpDatatable.BattleRank),
            buffElementDatas: buffElementDatas);

        if (guildResearchSkills != null)
            this.isGuildGiant = true;
    }
    /// <summary>
    /// Fresh giant preview from dtGiantExp row 1, with no research, guild research or buff
    /// elements.
    /// </summary>
    public void SetNewGiantData(int idGiant)
    {
        Datatable.GiantData giantDatatable = Datatable.Inst.dtGiantData[idGiant];
        Datatable.GiantExp giantExpDatatable = Datatable.Inst.dtGiantExp[1];
        SetData(giantExpDatatable.BattleLevel, giantExpDatatable.BattleEvo, giantExpDatatable.BattleRank,
            0, giantDatatable.CharID, giantDatatable.StatDataID, giantDatatable.BonusStatGroupID, giantExpDatatable.BattleRank,
            prevEquipTree: giantDatatable.PrevEquipTree(giantExpDatatable.BattleRank));
    }
    /// <summary>
    /// Tower setup: battle level, evo and rank come from the upgrade cost row, bonus stat group 0
    /// is used, and rank is the fixed skill level.
    /// </summary>
    public void SetData(GiantTowerData towerData, Dictionary<int, List<BuffElementData>> buffElementDatas = null)
    {
        Datatable.TowerData towerDatatable = Datatable.Inst.dtTowerData[towerData.idTower];
        Datatable.TowerUpCost towerCostDatatable = towerData.towerUpCost;

        SetData(towerCostDatatable.BattleLevel, towerCostDatatable.BattleEvo, towerCostDatatable.BattleRank,
            0, towerDatatable.CharID, towerDatatable.StatDataID, 0, towerCostDatatable.BattleRank,
            prevEquipTree: towerDatatable.PrevEquipTree(towerCostDatatable.BattleRank),
            buffElementDatas: buffElementDatas);
    }
    /// <summary>
    /// Guild tower counterpart of the previous overload, identical except that buffElementDatas has
    /// no default.
    /// </summary>
    public void SetData(GuildTowerData towerData, Dictionary<int, List<BuffElementData>> buffElementDatas)
    {
        Datatable.TowerData towerDatatable = Datatable.Inst.dtTowerData[towerData.idTower];
        Datatable.TowerUpCost towerCostDatatable = towerData.towerUpCost;

        SetData(towerCostDatatable.BattleLevel, towerCostDatatable.BattleEvo, towerCostDatatable.BattleRank,
            0, towerDatatable.CharID, towerDatatable.StatDataID, 0, towerCostDatatable.BattleRank,
            prevEquipTree: towerDatatable.PrevEquipTree(towerCostDatatable.BattleRank),
            buffElementDatas: buffElementDatas);
    }
    /// <summary>
    /// Monster setup: level, evo, rank and equipment tree come from the stage enemy row. That row
    /// and the monster stat bonus id are kept so the final pass can add their MAX_HP, damage and
    /// defence rates.
    /// </summary>
    public void SetData(Datatable.StageEnemiesInfo stageEnemiesInfo, Datatable.MonsterData monsterData, int idMonsterStatBonus,
        Dictionary<int, List<BuffElementData>> buffElementDatas = null)
    {
        stageEnemiesInfo.LevelEvoRank(out int lv, out int evo, out int rank, out Datatable.EquipTree equipTree);
        // Skill level is rank scaled by SkillRankRate, truncated, with a minimum of 1. Rate 0.5 at
        // rank 5 gives 2; at rank 1 it gives 0, which is raised to 1.
        int skillLv = Math.Max((int)(monsterData.SkillRankRate * rank), 1);
        SetData(lv, evo, rank,
            0, monsterData.CharID, monsterData.StatDataID, 0, skillLv,
            prevEquipTree: equipTree,
            buffElementDatas: buffElementDatas,
            stageEnemiesInfo: stageEnemiesInfo,
            idMonsterStatBonus: idMonsterStatBonus);
    }

    /// <summary>
    /// Summon setup. Skill levels come from skillLvList indexed by skill slot, so entries from
    /// index 7 on are the passive levels.
    /// </summary>
    public void SetData(Datatable.SummonData summonData, int lv, int evo, int rank, List<int> skillLvList, 
        Dictionary<int, List<BuffElementData>> buffElementDatas)
    {
        SetData(lv, evo, rank,
            0, summonData.CharID, summonData.StatDataID, summonData.BonusStatGroupID, skillLvList: skillLvList,
            prevEquipTree: summonData.PrevEquipTree(rank),
            buffElementDatas: buffElementDatas);
    }

    /// <summary>
    /// Group battle hero: level, evo and rank come from the battle row, skill level equals rank,
    /// and the equipment tree is taken at position rank - 1 of the hero's item tree.
    /// </summary>
    public void SetData(Datatable.GroupBattle groupBattle, int idHero, Dictionary<int, List<BuffElementData>> buffElementDatas)
    {
        Datatable.HeroData heroDatatable = Datatable.Inst.dtHeroData[idHero];
        SetData(groupBattle.Level, groupBattle.Evo, groupBattle.Rank,
            idHero, heroDatatable.CharID, heroDatatable.StatDataID, heroDatatable.BonusStatGroupID, skillLv: groupBattle.Rank,
            prevEquipTree: Datatable.Inst.GetEquipTree(heroDatatable.ItemTreeID, groupBattle.Rank - 1),
            buffElementDatas: buffElementDatas
            );
    }
    /// <summary>
    /// Zeroes the unit through the private SetData, then sets idItem afterwards because that call
    /// resets it. CalculateStat then adds this item's stat columns to an otherwise empty unit.
    /// </summary>
    public void SetItemData(int idItem)
    {
        SetData(0, 0, 0, 0, 0, 0, 0);
        this.idItem = idItem;
    }

    /// <summary>
    /// coreDatas is cleared by SetData, so the core is added after it. Such a core goes through the
    /// core branch of CalcStatByLast, where an unequipped core has no hero or content check.
    /// </summary>
    public void SetCoreData(GiantCoreData coreData)
    {
        SetData(0, 0, 0, 0, 0, 0, 0);
        coreDatas.Add(coreData);
    }

    /// <summary>
    /// Shared setup. It stores the inputs, resets the per-overload extras (item, costume,
    /// multiplier, guild flag, world boss options, cores) to defaults, resolves the monster bonus
    /// and event buff rows, then rebuilds evo stats and character data. It computes no stats;
    /// callers must run CalculateStat afterwards.
    /// </summary>
    private void SetData(int lv, int evo, int rank, int idHeroData, int idCharData, int idStatData,  int idBonusStatGroup, 
        int skillLv = 0, GiantDictionary<int, GiantHeroInscriptionData> inscriptions = null, GiantSearchBuff searchBuff = null, 
        GiantDictionary<int, int> researchSkills = null, GiantDictionary<int, int> guildResearchSkills = null, 
        GiantDictionary<int, int> items = null, GiantDictionary<int, int> skillLvs = null, List<int> skillLvList = null, 
        Datatable.EquipTree prevEquipTree = null, 
        Dictionary<int, float> buffEvents = null, Dictionary<int, List<BuffElementData>> buffElementDatas = null, 
        Datatable.StageEnemiesInfo stageEnemiesInfo = null, int idMonsterStatBonus = 0)
    {
        this.lv = lv;
        this.rank = rank;

        // 장비, 보석 탐색 등, 해당 되지 않는 영웅은 null
        this.inscriptions = inscriptions;
        // 강화석 탐색, 해당 되지 않는 영웅은 null
        this.searchBuff = searchBuff;
        // 영웅, 기간토마스의 연구소, 해당하지 않는 경우는 null
        this.researchSkills = researchSkills;
        // 길드 기간토마스의 길드 연구, 해당하지 않는 경우는 null
        this.guildResearchSkills = guildResearchSkills;
        // 영웅 아이템, 해당하지 않을 경우 null
        this.items = items;
        // 고정 스킬 레벨, 해당하지 않는 경우는 0
        this.skillLv = skillLv;
        // 현재 스킬 레벨 정보, 해당하지 않을 경우 null
        this.skillLvs = skillLvs;
        // 서머너 스킬 레벨 목록, 해당하지 않을 경우 null
        this.skillLvList = skillLvList;
        // 장비 트리, 없을 경우 null
        this.prevEquipTree = prevEquipTree;
        // 이벤트 버프, 없을 경우 null
        this.buffEvents = buffEvents;
        // 몬스터, 타워, 기간토마스, 영웅 데이터, 없을 경우 null
        this.buffElementDatas = buffElementDatas;





        // 개별 설정 값 초기화
        idItem = 0;
        idCostume = 0;
        isStatMultiply = false;
        statMultiplier = 1.0f;
        isGuildGiant = false;
        worldBossOptions = null;


        // 몬스터의 stageEnemiesInfo 데이터, 정해진 값만 증가
        this.stageEnemiesInfo = stageEnemiesInfo;
        // 몬스터의 추가 스탯 계산, 정해진 값만 증가
        if (idMonsterStatBonus > 0)
            Datatable.Inst.dtMonsterStatBonus.TryGetValue(idMonsterStatBonus, out this.monsterStatBonus);
        else
            this.monsterStatBonus = null;

        // Cleared first so rows from a previous setup do not linger. Ids absent from dtBuffEvent
        // are skipped here but stay in buffEvents.
        buffEventList.Clear();
        if (buffEvents != null)
        {
            foreach(int e in buffEvents.Keys)
            {
                if(Datatable.Inst.dtBuffEvent.TryGetValue(e, out Datatable.BuffEvent buffEvent))
                {
                    buffEventList.Add(buffEvent);
                }
            }
        }
        
        // Cleared here, so any cores must be added only after this method returns.
        coreDatas.Clear();

        // Hero overloads pass the hero id; the other overloads pass 0.
        SetEvo(evo, idHeroData);
        SetSubData(idCharData, idStatData, idBonusStatGroup);
    }

    private void SetSubData(int idCharData, int idStatData, int idBonusStatGroup)
    {
        // When the character id is unknown, role, group, stat data, bonus group and skill sets are
        // all cleared. CalcParentStat then skips the base formula and passives add nothing. Role
        // and group feed the research and world boss target checks.
        if (Datatable.Inst.dtCharData.ContainsKey(idCharData))
        {
            Datatable.CharData charDatatable = Datatable.Inst.dtCharData[idCharData];
            role = charDatatable.Role;
            group = charDatatable.Group;
            statData = Datatable.Inst.dtStatData[idStatData];
            bonusStatGroupValues = Datatable.Inst.dtBonusStatGroupValues.ContainsKey(idBonusStatGroup) ? Datatable.Inst.dtBonusStatGroupValues[idBonusStatGroup] : null;
            skillSets = Datatable.Inst.dtCharSkillSets.ContainsKey(idCharData) ? Datatable.Inst.dtCharSkillSets[idCharData] : null;
        }
        else
        {
            role = 0;
            group = 0;
            statData = null;
            bonusStatGroupValues = null;
            skillSets = null;
        }
    }

    /// <summary>
    /// Collects the evo stat rows of every grade from 1 to evo, so grade 3 holds the rows of grades
    /// 1, 2 and 3. Evo 0 or below, or an id with no table entry, leaves the list empty.
    /// </summary>
    private void SetEvo(int evo, int idHeroData)
    {
        this.evo = evo;
        evoStats.Clear();
        if (Datatable.Inst.dtEvoStatsByHeroEvo.TryGetValue(idHeroData, out var dictionary))
        {
            for (int i = 1; i <= evo; i++)
            {
                if (dictionary.TryGetValue(i, out List<Datatable.EvoStat> list))
                {
                    evoStats.AddRange(list);
                }
            }
        }
    }

    /// <summary>
    /// Builds evo preview texts. It computes each parent stat and each stat listed for nextEvo at
    /// the current evo, switches to evo + delta and computes them again, then restores the evo
    /// list. isBeforeData decides which pass fills beforeValues; isLocked shows '-' in beforeValues
    /// and isMaxEvo shows '-' in afterValues. The stat arrays still hold the evo + delta values
    /// afterwards.
    /// </summary>
    public void GetHeroEvoStatTexts(int idHeroData, bool isBeforeData, bool isLocked, bool isMaxEvo, int delta, 
        out List<string> statNames, out List<string> beforeValues, out List<string> afterValues)
    {
        statNames = new List<string>();
        beforeValues = new List<string>();
        afterValues = new List<string>();


        int currentEvo = evo;
        // nextEvo only chooses which evo stat rows are listed; with delta 0 or less it stays at
        // the current evo, while SetEvo below still uses evo + delta.
        int nextEvo = delta > 0 ? evo + delta : evo;
        List<Datatable.EvoStat> evoStatList = Datatable.Inst.GetEvoStatList(idHeroData, nextEvo);

        // 진화 전
        STAT_TYPE statType = STAT_TYPE.PARENT_STAT;
        int stat = (int)PARENT_STAT.STR;
        for (; stat < parentStats.Length; stat++)
        {
            // CalculateStatMini recomputes just this stat from the current evoStats. statNames is
            // filled only in this first pass, one name per value pair.
            CalculateStatMini(statType, stat);
            statNames.Add(Datatable.GetStatNameString(statType, stat));

            if(isBeforeData)
                beforeValues.Add(isLocked ? "-" : GetStatValueString(statType, stat, false, out double _));
            else
                afterValues.Add(isMaxEvo ? "-" : GetStatValueString(statType, stat, false, out double _));
        }
        if(evoStatList != null)
        {

            for (int i = 0; i < evoStatList.Count; i++)
            {
                statType = (STAT_TYPE)evoStatList[i].StatType;
                stat = evoStatList[i].StatID;
                CalculateStatMini(statType, stat);
                statNames.Add(Datatable.GetStatNameString(statType, stat));

                if (isBeforeData)
                    beforeValues.Add(isLocked ? "-" : GetStatValueString(statType, stat, false, out double _));
                else
                    afterValues.Add(isMaxEvo ? "-" : GetStatValueString(statType, stat, false, out double _));
            }
        }

        // 진화 후
        SetEvo(evo + delta, idHeroData);
        // Second pass over the same stats in the same order, with evoStats rebuilt for evo +
        // delta, so the values line up by index with statNames.
        statType = STAT_TYPE.PARENT_STAT;
        stat = (int)PARENT_STAT.STR;
        for (; stat < parentStats.Length; stat++)
        {
            CalculateStatMini(statType, stat);
            if(isBeforeData)
                afterValues.Add(isMaxEvo ? "-" : GetStatValueString(statType, stat, false, out double _));
            else
                beforeValues.Add(isLocked ? "-" : GetStatValueString(statType, stat, false, out double _));
        }
        if (evoStatList != null)
        {
            for (int i = 0; i < evoStatList.Count; i++)
            {
                statType = (STAT_TYPE)evoStatList[i].StatType;
                stat = evoStatList[i].StatID;
                CalculateStatMini(statType, stat);

                if (isBeforeData)
                    afterValues.Add(isMaxEvo ? "-" : GetStatValueString(statType, stat, false, out double _));
                else
                    beforeValues.Add(isLocked ? "-" : GetStatValueString(statType, stat, false, out double _));
            }
        }

        // 기본 evo로 되돌리기
        SetEvo(currentEvo, idHeroData);
    }

    /// <summary>
    /// Combat point is the sum over every dtCombatPoint row of the addressed stat times its
    /// Multiplier. Rows for MAX_HP × 0.1 and PHYSICAL × 2, with values 5000 and 300, give 1100.
    /// Rows of any other stat type are skipped, and the stored arrays are read unless isCalcStat
    /// forces CalculateStat first.
    /// </summary>
    public double GetCombatPoint(bool isCalcStat = false)
    {
        if (isCalcStat)
            CalculateStat(true);

        double combatPoint = 0;
        foreach (var item in Datatable.Inst.dtCombatPoint)
        {
            Datatable.CombatPoint combat = item.Value;
            int stat = combat.Stat;
            double rate = combat.Multiplier;

            switch ((STAT_TYPE)combat.StatType)
            {
                case STAT_TYPE.PARENT_STAT: combatPoint += parentStats[stat] * rate; break;
                case STAT_TYPE.CHILD_STAT: combatPoint += childStats[stat] * rate; break;
                case STAT_TYPE.INDEPENDENT_STAT: combatPoint += independentStats[stat] * rate; break;
                default: break;
            }
        }
        return combatPoint;
    }
    /// <summary>
    /// Same sum, always recalculated first, with each term also scaled by the weight rate looked up
    /// for the hero's role, character and that stat.
    /// </summary>
    public double GetCombatWeightPoint(GiantHeroData heroData)
    {
        CalculateStat(true);

        double combatPoint = 0;
        foreach (var item in Datatable.Inst.dtCombatPoint)
        {
            Datatable.CombatPoint combat = item.Value;
            int stat = combat.Stat;
            double rate = combat.Multiplier;

            float weightRate = Datatable.Inst.GetCpWeightRate(heroData.role, heroData.idCharData, combat.StatType, stat);
            switch ((STAT_TYPE)combat.StatType)
            {
                case STAT_TYPE.PARENT_STAT: combatPoint += parentStats[stat] * rate * weightRate; break;
                case STAT_TYPE.CHILD_STAT: combatPoint += childStats[stat] * rate * weightRate; break;
                case STAT_TYPE.INDEPENDENT_STAT: combatPoint += independentStats[stat] * rate * weightRate; break;
                default: break;
            }

        }
        return combatPoint;
    }

    // 전투력은 MaxHP의 배율을 반영한 최댓값 기준이다.
    public int GetGBMaxHPMultiplier()
    {
        // Truncates the stored multiplier stat to int; unlike maxHP, it does not floor the value
        // at 1.
        return (int)independentStats[(int)INDEPENDENT_STAT.GB_MAX_HP_MULTIPLIER];
    }

    // 전투 중에는 MaxHP의 배율을 반영하지 않고 계산하지만, UI에서 체력을 보여줄 때는 배율을 반영해야한다.
    public void GetHPInfo(long hp, out int multiplier, out float hpPercent)
    {
        // Splits a current HP into bars of the unmultiplied MAX_HP. multiplier is the number of
        // bars needed, at least 1, and hpPercent is the fill of the top bar. With MAX_HP 1000, hp
        // 2500 gives 3 and 0.5, hp 3000 gives 3 and 1.0, and hp 0 or below gives 1 and 0.
        double hpStat = childStats[(int)CHILD_STAT.MAX_HP];
        hp = Math.Max(hp, 0);
        multiplier = Math.Max((int)Math.Ceiling((double)hp / hpStat), 1);
        hpPercent = (float)((hp - hpStat * (multiplier - 1)) / hpStat);
    }
    public void SetMaxHP(long maxHP)
    {
        // Inverse of maxHP: stores the total divided by the multiplier stat (floored at 1) as
        // MAX_HP, so 3000 with multiplier 3 stores 1000. Only childStats changes, and the next
        // CalculateStat overwrites it.
        double multiplier = maxHP / Math.Max(1d, independentStats[(int)INDEPENDENT_STAT.GB_MAX_HP_MULTIPLIER]);
        this.childStats[(int)CHILD_STAT.MAX_HP] = multiplier;
    }

    // stat 계산
    public void CalculateStat(bool isCalcIndependentStat = true)
    {
        // Order matters: child stats read parentStats through CalcParentDist, so parents are
        // computed first. Independent stats depend on neither; passing false skips them and keeps
        // their previous values.
        for (PARENT_STAT stat = PARENT_STAT.STR; stat < PARENT_STAT.ENDINDEX; stat++)
        {
            CalcParentStat(stat);
        }

        for (CHILD_STAT stat = CHILD_STAT.MAX_HP; stat < CHILD_STAT.ENDINDEX; stat++)
        {
            CalcChildStat(stat);
        }

        if (isCalcIndependentStat)
        {
            for (INDEPENDENT_STAT stat = INDEPENDENT_STAT.ANIM_SPEED; stat < INDEPENDENT_STAT.ENDINDEX; stat++)
            {
                CalcIndependentStat(stat);
            }
        }
    }
    // 위젯을 갱신할 때, 해당 값만 계산하는 mini 버전
    public void CalculateStatMini(STAT_TYPE statType, int stat)
    {
        switch (statType)
        {
            case STAT_TYPE.PARENT_STAT: CalcParentStat((PARENT_STAT)stat); break;
            // A child stat needs current parents, so all parent stats are refreshed before it.
            // Parent and independent stats are computed alone.
            case STAT_TYPE.CHILD_STAT:
                for (PARENT_STAT parentStat = PARENT_STAT.STR; parentStat < PARENT_STAT.ENDINDEX; parentStat++)
                {
                    CalcParentStat(parentStat);
                }
                CalcChildStat((CHILD_STAT)stat);
                break;
            case STAT_TYPE.INDEPENDENT_STAT: CalcIndependentStat((INDEPENDENT_STAT)stat); break;
            default: break;
        }
    }

    // 부모 스탯 계산
    public double CalcParentStat(PARENT_STAT stat)
    {
        int statIndex = (int)stat;
        double statValue = 0;

        // Without stat data, as for items and cores, the base is 0 and only bonuses and the final
        // pass count.
        if (statData != null)
            statValue = CalcStatData(stat);
        statValue = statValue + CalcBonusStat((int)STAT_TYPE.PARENT_STAT, statIndex);
        CalcStatByLast((int)STAT_TYPE.PARENT_STAT, statIndex, BUFF_TYPE.PARENT_STAT, ref statValue);

        // Math.Round with two digits rounds midpoints to even, so 1.125 becomes 1.12.
        statValue = Math.Round(statValue, 2);
        parentStats[statIndex] = statValue;
        return statValue;
    }

    // 자식 스탯 계산
    public double CalcChildStat(CHILD_STAT stat)
    {
        int statIndex = (int)stat;

        // Starts from the weighted sum of the stored parent stats, then adds flat bonuses and runs
        // the final pass.
        double statValue = CalcParentDist(stat);
        statValue = statValue + CalcBonusStat((int)STAT_TYPE.CHILD_STAT, statIndex);
        CalcStatByLast((int)STAT_TYPE.CHILD_STAT, statIndex, BUFF_TYPE.CHILD_STAT, ref statValue);

        switch (stat)
        {
            case CHILD_STAT.MAX_HP:
                // MAX_HP is scaled by the hero multiplier after the final pass and then floored,
                // so 1234.7 × 1.5 = 1852.05 becomes 1852.
                if (this.isStatMultiply)
                    statValue *= this.statMultiplier;

                statValue = Math.Floor(statValue);
                break;
            case CHILD_STAT.PHYSICAL:
                //UnitBattleControl 에서 100% 확률로 1 이상의 대미지를 주기 때문에 0 이상으로 값을 제한한다.
            case CHILD_STAT.PHYSICAL_DEF:
            case CHILD_STAT.MAGICAL:
            case CHILD_STAT.MAGICAL_DEF:
                // Attack and defence stats get the same multiplier; the two critical chance stats
                // match no case and are stored unchanged.
                if (this.isStatMultiply)
                    statValue *= this.statMultiplier;

                // Negative results from MINUS or RATE_MINUS modifiers end at 0 here.
                statValue = Math.Max(0, statValue);
                break;
        }

        statValue = Math.Round(statValue, 2);
        childStats[statIndex] = statValue;
        return statValue;
    }

    // 독립 스탯 계산
    public double CalcIndependentStat(INDEPENDENT_STAT stat)
    {
        int statIndex = (int)stat;

        // An independent stat has no base formula: it is just its flat bonuses plus the final
        // pass.
        double statValue = CalcBonusStat((int)STAT_TYPE.INDEPENDENT_STAT, statIndex);
        CalcStatByLast((int)STAT_TYPE.INDEPENDENT_STAT, statIndex, BUFF_TYPE.INDEPENDENT_STAT, ref statValue);

        switch (stat)
        {
            case INDEPENDENT_STAT.ANIM_SPEED:
                // Clamped to the range -500..2000, so 2500 becomes 2000.
                statValue = Math.Max(Math.Min(statValue, 2000), -500);
                break;
            case INDEPENDENT_STAT.GB_MAX_HP_MULTIPLIER:
                // Guild giants add the settings boost before the floor at 0, so a negative sum
                // from modifiers still ends at 0.
                if (isGuildGiant)
                    statValue += Datatable.Inst.settingData.GBGiantHpBoost;
                statValue = Math.Max(statValue, 0);
                break;
        }

        statValue = Math.Round(statValue, 2);
        independentStats[statIndex] = statValue;
        return statValue;
    }

    // 부모 스탯 : 부모 스탯 기본값 + 레벨 × 진화 × 진화당 부모 스탯 증폭 계수 × 부모 스탯 계수
    private double CalcStatData(PARENT_STAT stat)
    {
        // With lv 10, evo 2 and EvoUpStatMultiplier 0.5 this is 10, so StrBase 50 with StrUp 3
        // gives 80. Lv or evo 0 leaves only the base, and stats other than the four return 0.
        double calcValue = (lv) * (evo) * Datatable.Inst.settingData.EvoUpStatMultiplier;

        switch (stat)
        {
            case PARENT_STAT.STR: return statData.StrBase + calcValue * statData.StrUp;
            case PARENT_STAT.DEX: return statData.DexBase + calcValue * statData.DexUp;
            case PARENT_STAT.INT: return statData.IntBase + calcValue * statData.IntUp;
            case PARENT_STAT.VIT: return statData.VitBase + calcValue * statData.VitUp;
        }

        return 0;
    }

    // 자식 스탯 : SUM(부모 스탯 × 부모→자식 스탯 분배율)
    private double CalcParentDist(CHILD_STAT stat)
    {
        double statValue = 0;
        int childIndex = (int)stat;
        // A child with no distribution rows gets 0. Rows STR × 2 and VIT × 1, with STR 100 and VIT
        // 50, give 250. Rows whose parent index is outside parentStats are skipped.
        if (!Datatable.Inst.dtParentDistByChild.ContainsKey(childIndex))
            return statValue;

        for (int i = 0; i < Datatable.Inst.dtParentDistByChild[childIndex].Count; i++)
        {
            Datatable.ParentDist parentDist = Datatable.Inst.dtParentDistByChild[childIndex][i];
            if (parentDist.Parent < parentStats.Length)
                statValue += parentStats[parentDist.Parent] * parentDist.Value;
        }

        return statValue;
    }

    // 테이블에 저장된 보너스에 따온 스탯
    private double CalcBonusStat(int statType, int stat)
    {
        // Sums every flat source for one stat. These additions all happen before any rate in
        // CalcStatByLast, and null sources are skipped.
        double statValue = 0;
        
        // 능력치 차수에 추가되는 수치 
        if (bonusStatGroupValues != null)
            CalcBonusStatGroupValues(statType, stat, ref statValue);

        // 기간토마스 장비 - 장비 레벨에 따른 스탯
        if (prevEquipTree != null)
            CalcPrevEquipTree(statType, stat, ref statValue);


        // 장비, 보석, 의상 추가 능력치 UBase 스탯 증폭
        if (items != null)
        {
            // Each slot's id goes through CalcItem, which ignores ids of 0 or below and ids
            // missing from dtItemBase.
            for (int i = 0; i < items.Count; i++)
                CalcItem(items[i], statType, stat, ref statValue);
        }
        // The item set by SetItemData; it is 0 for every other unit, so nothing is added for them.
        CalcItem(idItem, statType, stat, ref statValue);

        // A costume counts only when dtCostumeData has its id; its linked item's stats are then
        // added like any other item.
        if (Datatable.Inst.dtCostumeData.ContainsKey(idCostume))
        {
            int idCostumeItem = Datatable.Inst.dtCostumeData[idCostume].ItemID;
            CalcItem(idCostumeItem, statType, stat, ref statValue);
        }

        // 패시브 스킬
        if (skillSets != null)
            CalcPassiveSkill(statType, stat, ref statValue);

        // 각인 스탯
        if (inscriptions != null)
            CalcInscription(statType, stat, ref statValue);

        // 진화 스탯
        CalcEvoStat(statType, stat, ref statValue);

        return statValue;
    }
    private void CalcBonusStatGroupValues(int statType, int stat, ref double statValue)
    {
        // Adds every row that matches both type and id, so several matching rows stack.
        for (int i = 0; i < bonusStatGroupValues.Count; i++)
        {
            if (bonusStatGroupValues[i].StatType == statType
                && bonusStatGroupValues[i].Stat == stat)
            {
                statValue += bonusStatGroupValues[i].Value;
            }
        }
    }

    private void CalcPrevEquipTree(int statType, int stat, ref double statValue)
    {
        // Adds flat Base values for the listed stats only; any other stat gets nothing from the
        // equipment tree.
        switch ((STAT_TYPE)statType)
        {
            case STAT_TYPE.PARENT_STAT:
                switch ((PARENT_STAT)stat)
                {
                    case PARENT_STAT.STR: statValue += prevEquipTree.BaseSTR; break;
                    case PARENT_STAT.DEX: statValue += prevEquipTree.BaseDEX; break;
                    case PARENT_STAT.INT: statValue += prevEquipTree.BaseINT; break;
                    case PARENT_STAT.VIT: statValue += prevEquipTree.BaseVIT; break;
                    default: break;
                }
                break;
            case STAT_TYPE.CHILD_STAT:
                switch ((CHILD_STAT)stat)
                {
                    case CHILD_STAT.MAX_HP: statValue += prevEquipTree.BaseMAX_HP; break;
                    case CHILD_STAT.PHYSICAL: statValue += prevEquipTree.BasePHYSICAL; break;
                    case CHILD_STAT.PHYSICAL_DEF: statValue += prevEquipTree.BasePHYSICAL_DEF; break;
                    case CHILD_STAT.PHYSICAL_CRITICAL_CHANCE: statValue += prevEquipTree.BasePHYSICAL_CRITICAL_CHANCE; break;
                    case CHILD_STAT.MAGICAL: statValue += prevEquipTree.BaseMAGICAL; break;
                    case CHILD_STAT.MAGICAL_DEF: statValue += prevEquipTree.BaseMAGICAL_DEF; break;
                    case CHILD_STAT.MAGICAL_CRITICAL_CHANCE: statValue += prevEquipTree.BaseMAGICAL_CRITICAL_CHANCE; break;
                    default: break;
                }
                break;
            case STAT_TYPE.INDEPENDENT_STAT:
                switch ((INDEPENDENT_STAT)stat)
                {
                    case INDEPENDENT_STAT.PHYSICAL_CRITICAL_DAMAGE: statValue += prevEquipTree.BasePHYSICAL_CRITICAL_DAMAGE; break;
                    case INDEPENDENT_STAT.MAGICAL_CRITICAL_DAMAGE: statValue += prevEquipTree.BaseMAGICAL_CRITICAL_DAMAGE; break;
                    case INDEPENDENT_STAT.HIT_RATE: statValue += prevEquipTree.BaseHIT_RATE; break;
                    case INDEPENDENT_STAT.DODGE: statValue += prevEquipTree.BaseDODGE; break;

                    case INDEPENDENT_STAT.IGNORE_PHYSICAL_DEF: statValue += prevEquipTree.BaseIGNORE_PHYSICAL_DEF; break;
                    case INDEPENDENT_STAT.IGNORE_MAGICAL_DEF: statValue += prevEquipTree.BaseIGNORE_MAGICAL_DEF; break;
                    case INDEPENDENT_STAT.VAMPIRIC: statValue += prevEquipTree.BaseVAMPIRIC; break;
                    case INDEPENDENT_STAT.DEF_MASTERY: statValue += prevEquipTree.BaseDEF_MASTERY; break;
                    default: break;
                }
                break;
            default: break;
        }
    }

    private void CalcItem(int idItem, int statType, int stat, ref double statValue)
    {
        // An item has six fixed stat slots, and each slot whose type and id match adds its value.
        // An item naming the same stat twice adds both values.
        if (idItem <= 0 || !Datatable.Inst.dtItemBase.ContainsKey(idItem))
            return;
        Datatable.ItemBase item = Datatable.Inst.dtItemBase[idItem];
        if (item.Stat_0_Type == statType && item.Stat_0_ID == stat)
            statValue += item.Stat_0_Val;
        if (item.Stat_1_Type == statType && item.Stat_1_ID == stat)
            statValue += item.Stat_1_Val;
        if (item.Stat_2_Type == statType && item.Stat_2_ID == stat)
            statValue += item.Stat_2_Val;
        if (item.Stat_3_Type == statType && item.Stat_3_ID == stat)
            statValue += item.Stat_3_Val;
        if (item.Stat_4_Type == statType && item.Stat_4_ID == stat)
            statValue += item.Stat_4_Val;
        if (item.Stat_5_Type == statType && item.Stat_5_ID == stat)
            statValue += item.Stat_5_Val;
    }
    private void CalcPassiveSkill(int statType, int stat, ref double _statValue)
    {
        // 패시브 스킬은 7번 슬롯부터 시작한다.
        for (int skillSlot = 7; skillSlot < skillSets.Length; skillSlot++)
        {
            if (skillSets[skillSlot] != null)
            {
                int idSkill = skillSets[skillSlot].SkillID;

                // Level comes from GetSkillLv with the slot as the index. Level 0 skips the skill.
                int skillLv = GetSkillLv(skillSlot, idSkill);
                if (skillLv > 0 && Datatable.Inst.dtPassiveSkill.ContainsKey(idSkill))
                {
                    Datatable.PassiveSkill skillData = Datatable.Inst.dtPassiveSkill[idSkill];
                    // Each passive has two stat slots, each worth Base + (level - 1) × Up. Level 3
                    // with Base 10 and Up 2 adds 14; level 1 adds only Base.
                    if (skillData.Stat_0_Type == statType && skillData.Stat_0_ID == stat)
                        _statValue += skillData.Stat_0_Base + (skillLv - 1) * skillData.Stat_0_Up;
                    if (skillData.Stat_1_Type == statType && skillData.Stat_1_ID == stat)
                        _statValue += skillData.Stat_1_Base + (skillLv - 1) * skillData.Stat_1_Up;
                }

            }
        }
    }
    private void CalcInscription(int statType, int stat, ref double _statValue)
    {
        // Each inscription adds its main stat by level and enchant, and each option id adds its
        // sub stat using the option's stored value and the same enchant.
        foreach (GiantHeroInscriptionData inscriptionData in inscriptions.Values)
        {
            Datatable.InscriptionData additionalData = Datatable.Inst.dtInscriptionData[inscriptionData.idInscription];
            if (additionalData.StatType == statType && additionalData.StatID == stat)
                _statValue += additionalData.GetMainStatValue(inscriptionData.level, inscriptionData.enchant);

            foreach (int idOption in inscriptionData.option.Keys)
            {
                additionalData = Datatable.Inst.dtInscriptionData[idOption];
                if (additionalData.StatType == statType && additionalData.StatID == stat)
                    _statValue += additionalData.GetSubStatValue(inscriptionData.option[idOption], inscriptionData.enchant);
            }
        }
    }

    private void CalcEvoStat(int statType, int stat, ref double _statValue)
    {
        // Adds every collected evo row for this stat, so rows from several grades accumulate.
        for (int i = 0; i < evoStats.Count; i++)
        {
            if (evoStats[i].StatType == statType && evoStats[i].StatID == stat)
                _statValue += evoStats[i].StatVal;
        }
    }
    
    // 버프 요소, 조건에 맞는 데이터만 적용
    private void CalcBuffElement(BUFF_TYPE buffType, int stat, ref double _statValue)
    {
        // Element ids for this buff type and stat come from the table. Every BuffElementData
        // stored under each id adds its param, so two entries with param 5 add 10.
        List<int> ids = Datatable.Inst.GetBuffElementIDs(buffType, stat);
        if (ids == null)
            return;

        for (int i = 0; i < ids.Count; i++)
        {
            if (buffElementDatas.ContainsKey(ids[i]))
            {
                List<BuffElementData> dataList = buffElementDatas[ids[i]];
                for (int j = 0; j < dataList.Count; j++)
                {
                    _statValue += dataList[j].param;
                }
            }
        }
    }

    // 최종으로 연산되는 스탯
    private void CalcStatByLast(int statType, int stat, BUFF_TYPE buffType, ref double statValue)
    {
        // Final pass shared by all stat kinds. PLUS and MINUS change statValue at once, while rate
        // modifiers only sum into rate, which is applied once after all sources; buff elements are
        // then added unscaled. Value 100 with PLUS 20, RATE_PLUS 0.1 and RATE_PLUS 0.2 gives 120 ×
        // 1.3 = 156, and a buff element of 5 makes 161.
        bool isRate = false;
        double rate = 0;

        // 개별 적의 스탯 배율
        CalcStageEnemiesInfo(statType, stat, ref isRate, ref rate);

        // 몬스터 종합 스탯 배율
        CalcMonsterStatBonus(statType, stat, ref isRate, ref rate);

        // 강화석 탐색, 해당되지 않으면 null 체크 후 통과
        if (IsFitStatBySearchBuff(statType, stat))
            CalcStatByCalculateType((CALCULATE_TYPE)searchBuff.searchBuff.StatOperator, searchBuff.value, ref statValue, ref isRate, ref rate);

        // 이벤트 버프, 없으면 넘어감
        for (int i = 0; i < buffEventList.Count; i++)
        {
            Datatable.BuffEvent buffEvent = buffEventList[i];
            // Only event rows for this stat apply, with the value stored in buffEvents under the
            // row's ID.
            if (buffEvent.StatType == statType && buffEvent.StatID == stat)
            {
                CalcStatByCalculateType((CALCULATE_TYPE)buffEvent.StatOperator, buffEvents[buffEvent.ID], ref statValue, ref isRate, ref rate);
            }
        }

        // 연구소 효과
        if (researchSkills != null)
        {
            foreach (var researchPair in researchSkills)
            {
                int idSkill = researchPair.Key;
                if (Datatable.Inst.dtResearchSkill.ContainsKey(idSkill))
                {
                    Datatable.ResearchSkill researchSkillData = Datatable.Inst.dtResearchSkill[idSkill];
                    // A research skill applies when its stat type matches, either of its two stat
                    // ids matches, and its target fits this unit's role and group.
                    if (researchSkillData.StatType != statType 
                        || (researchSkillData.Stat1 != stat && researchSkillData.Stat2 != stat)
                        || !researchSkillData.IsFitTarget(role, group))
                        continue;

                    // 연구소 스킬 레벨 × 연구소 스탯 증가량
                    double researchSkillPlus = researchSkillData.StatAdd * researchPair.Value;
                    // StatAdd 0.02 at research level 5 gives 0.1, a 10% rate under RATE_PLUS or a
                    // flat 0.1 under PLUS.
                    CalcStatByCalculateType((CALCULATE_TYPE)researchSkillData.StatCal, researchSkillPlus, ref statValue, ref isRate, ref rate);
                }
            }
        }

        // 길드 연구소 효과
        if (guildResearchSkills != null)
        {
            foreach (var researchPair in guildResearchSkills)
            {
                int idSkill = researchPair.Key;
                if (Datatable.Inst.dtGBResearchSkill.ContainsKey(idSkill))
                {
                    Datatable.GBResearchSkill researchSkillData = Datatable.Inst.dtGBResearchSkill[idSkill];
                    // Guild research names a single stat and checks only the role.
                    if (researchSkillData.StatType != statType 
                        || researchSkillData.Stat != stat 
                        || !researchSkillData.IsFitTarget(role))
                        continue;

                    // 연구소 스킬 레벨 × 연구소 스탯 증가량
                    double researchSkillPlus = researchSkillData.StatAdd * researchPair.Value;
                    CalcStatByCalculateType((CALCULATE_TYPE)researchSkillData.StatCal, researchSkillPlus, ref statValue, ref isRate, ref rate);
                }
            }
        }

        // 월드보스, 해당되지 않으면 넘어감
        if (worldBossOptions != null && worldBossOptions.Count > 0)
        {
            for (int i = 0; i < worldBossOptions.Count; i++)
            {
                Datatable.WorldBossOption worldBossOption = worldBossOptions[i];
                // Options with a nonzero HeroBan change no stats. The others apply when the type,
                // either stat id and the role and group target match.
                if (worldBossOption.HeroBan == 0 && worldBossOption.StatType == statType
                    && (worldBossOption.Stat1 == stat || worldBossOption.Stat2 == stat)
                    && worldBossOption.IsFitTarget(role, group))
                {
                    CalcStatByCalculateType((CALCULATE_TYPE)worldBossOption.StatCal, worldBossOption.StatAdd, ref statValue, ref isRate, ref rate);
                }
            }
        }

        // 코어 스탯의 경우 재정의, 장착 중인 코어는 영웅과 콘텐츠 조건에 맞는 스탯만 적용한다.
        // 장착 중이 아닌 코어는 조건 없이 적용한다.
        if (coreDatas.Count > 0 && Datatable.Inst.IsExistCoreStatList(statType, stat))
        {
            List<Datatable.CoreStat> coreStatDatas = Datatable.Inst.dtCoreStatsByKey[statType][stat];
            
            for (int i = 0; i < coreDatas.Count; i++)
            {
                GiantCoreData coreData = coreDatas[i];
                for (int j = 0, statCount = coreData.statCount; j < statCount; j++)
                {
                    int idCoreStat = coreData.option[j].id;
                    // An option applies only when its core stat id is among the rows for this stat
                    // type and id; statCount limits how many option entries are read.
                    int findIndex = coreStatDatas.FindIndex(item => item.ID == idCoreStat);
                    if (findIndex >= 0)
                    {
                        Datatable.CoreStat coreStat = Datatable.Inst.dtCoreStat[idCoreStat];

                        // && binds tighter than ||, so an unequipped core always applies, while an
                        // equipped one needs both the hero check and the content check.
                        if (!coreData.isEquip || coreStat.IsEnableCoreStatByHero(coreData.useHero)
                            && coreStat.IsEnableCoreStatByContent())
                        {
                            // Value comes from the core's rank and the option's level, then goes
                            // through the same PLUS, MINUS and rate handling as the other sources.
                            double statValOfStat = coreStatDatas[findIndex].GetStatValue(coreData.rank, coreData.option[j].lv);
                            CalcStatByCalculateType(
                            (CALCULATE_TYPE)coreStatDatas[findIndex].StatCal,
                            statValOfStat,
                            ref statValue, ref isRate, ref rate);
                        }
                    }
                }
            }
        }

        // 모든 계산이 끝나고 나서 rate 계산을 한다.
        if (isRate)
            statValue *= 1 + rate;

        // buffElements의 경우, 최종에서 다시 buffValue 계산 후 더하기.(임의로 결정된 값이라 별도의 계산을 하지 않음)
        if (buffElementDatas != null && buffElementDatas.Count > 0)
        {
            CalcBuffElement(buffType, stat, ref statValue);
        }
    }

    // 스테이지 enemies info 추가 계산
    private void CalcStageEnemiesInfo(int statType, int stat, ref bool isRate, ref double rate)
    {
        // Monster-only child stat rates from the stage enemy row: MaxHP for MAX_HP, Damage for
        // both attack stats, Def for both defences. They add into the shared rate, so Damage 0.5
        // plus a monster bonus Damage 0.2 gives × 1.7.
        if (stageEnemiesInfo == null)
            return;

        if (statType == (int)STAT_TYPE.CHILD_STAT)
        {
            switch ((CHILD_STAT)stat)
            {
                case CHILD_STAT.MAX_HP:
                    isRate = true;
                    rate += stageEnemiesInfo.MaxHP;
                    break;
                case CHILD_STAT.PHYSICAL:
                case CHILD_STAT.MAGICAL:
                    isRate = true;
                    rate += stageEnemiesInfo.Damage;
                    break;
                case CHILD_STAT.PHYSICAL_DEF:
                case CHILD_STAT.MAGICAL_DEF:
                    isRate = true;
                    rate += stageEnemiesInfo.Def;
                    break;
                default:
                    break;
            }
        }
    }

    // 몬스터 stat bonus 계산
    private void CalcMonsterStatBonus(int statType, int stat, ref bool isRate, ref double rate)
    {
        // Same three child stat rates from the monster stat bonus row, which is null when the id
        // was 0 or not found.
        if (monsterStatBonus == null)
            return;

        if (statType == (int)STAT_TYPE.CHILD_STAT)
        {
            switch ((CHILD_STAT)stat)
            {
                case CHILD_STAT.MAX_HP:
                    isRate = true;
                    rate += monsterStatBonus.MaxHP;
                    break;
                case CHILD_STAT.PHYSICAL:
                case CHILD_STAT.MAGICAL:
                    isRate = true;
                    rate += monsterStatBonus.Damage;
                    break;
                case CHILD_STAT.PHYSICAL_DEF:
                case CHILD_STAT.MAGICAL_DEF:
                    isRate = true;
                    rate += monsterStatBonus.Def;
                    break;
                default:
                    break;
            }
        }
    }

    private bool IsFitStatBySearchBuff(int statType, int stat)
    {
        if (searchBuff == null)
            return false;

        // Applies only when the search buff's stat type and stat id both match.
        return searchBuff.statType == statType && searchBuff.stat == stat;
    }

    // 연산 타입에 따라 값을 더하거나 배율을 누적한다.
    private void CalcStatByCalculateType(CALCULATE_TYPE calculateType, double value, ref double statValue, ref bool isRate, ref double rate)
    {
        // Rates add linearly: RATE_PLUS 0.3 with RATE_MINUS 0.1 nets 0.2, which is × 1.2 at the
        // end. Unknown operators are ignored.
        switch (calculateType)
        {
            case CALCULATE_TYPE.PLUS: statValue += value; break;
            case CALCULATE_TYPE.MINUS: statValue -= value; break;
            case CALCULATE_TYPE.RATE_PLUS:
                isRate = true;
                rate += value;
                break;
            case CALCULATE_TYPE.RATE_MINUS:
                isRate = true;
                rate -= value;
                break;
            default: break;
        }
    }

    // 현재 스킬 레벨 얻기
    private int GetSkillLv(int index, int idSkill)
    {
        // skillLvs wins whenever it is present and gives 0 for a skill it lacks. skillLvList is
        // read by slot index and gives 0 past its end. Otherwise every slot uses the fixed
        // skillLv.
        if (skillLvs != null)
        {
            if (skillLvs.ContainsKey(idSkill) == false)
                return 0;

            return skillLvs[idSkill];
        }
        else if (skillLvList != null)
        {
            if (index >= skillLvList.Count)
                return 0;

            return skillLvList[index];
        }
        return skillLv;
    }

    public double GetStatValue(STAT_TYPE statType, int stat)
    {
        switch (statType)
        {
            case STAT_TYPE.PARENT_STAT:
                // Ids at or below NONE, or past the array's end, give 0 instead of failing.
                if (stat > (int)PARENT_STAT.NONE && stat < parentStats.Length)
                    return parentStats[(int)stat];
                break;
            case STAT_TYPE.CHILD_STAT:
                if (stat > (int)CHILD_STAT.NONE && stat < childStats.Length)
                    return childStats[(int)stat];
                break;
            case STAT_TYPE.INDEPENDENT_STAT:
                if (stat > (int)INDEPENDENT_STAT.NONE && stat < independentStats.Length)
                    return independentStats[(int)stat];
                break;
            default: break;
        }
        return 0;
    }

    public string GetStatValueString(STAT_TYPE statType, int stat, bool withPlusMark = false)
    {
        return GetStatValueString(statType, stat, withPlusMark, out double _);
    }
    public string GetStatValueString(STAT_TYPE statType, int stat, bool withPlusMark, out double statValue)
    {
        statValue = GetStatValue(statType, stat);
        // The formatter receives the raw value and may write back an adjusted value through
        // statValue.
        return Datatable.GetStatValueString(statType, stat, withPlusMark, statValue, out statValue);
    }
    public string GetStatString(STAT_TYPE statType, int stat, out double statValue, string format)
    {
        statValue = GetStatValue(statType, stat);
        // Same as above, with a caller-supplied format string passed to the table formatter.
        return Datatable.GetStatString(statType, stat, statValue, out statValue, false, format);
    }
}
