/*
 * Models one owned core: its table row id, enchant, rank, evo, lock and equip state, and a keyed
 * set of stat options. Display values and costs are looked up in Datatable from those fields,
 * often using the next level (enchant + 1, evo + 1). GetEnableSelectFlag reports whether a core
 * may be picked in a given list as a bitmask: each failed condition sets its own bit, and 0 means
 * selectable. Targets passed by id are resolved through AccountDataStore, and a missing target
 * yields int.MaxValue.
 */
using System.Collections.Generic;
using UnityEngine;

public class GiantCoreStatData
{
    /// <summary>
    /// Copies id and lv into this instance and returns it, so new GiantCoreStatData().Clone(src)
    /// yields a separate copy of src.
    /// </summary>
    public GiantCoreStatData Clone(GiantCoreStatData data)
    {
        this.id = data.id;
        this.lv = data.lv;
        return this;
    }

    public int id;

    public float lv;
}

public class _GiantCoreData : GiantNetElement
{


    /// <summary>
    /// Parses the element key as the core id. A non-numeric key returns false and leaves idCore at
    /// 0, as int.TryParse does.
    /// </summary>
    protected override bool SetKey(object key)
    {
        return int.TryParse(key.ToString(), out this.idCore);
    }

    public int idCore;

    public int useHero;

    public int idDtCore;

    public int enchant;

    public int rank;

    public int evo;

    public float enchantBonusRate;

    /// <summary>
    /// Stat options keyed by slot index; several members below read them with indexes 0 through
    /// statCount - 1.
    /// </summary>
    public GiantDictionary<int, GiantCoreStatData> option = new GiantDictionary<int, GiantCoreStatData>();

    /// <summary>
    /// Only the value 1 reads as locked through isLock; any other value counts as unlocked.
    /// </summary>
    public int lockup;

    public int ver;

    public GiantCoreStatChangeInfo change = new GiantCoreStatChangeInfo();
}

public class GiantCoreData : _GiantCoreData
{
    /// <summary>
    /// Overwrites this instance from data and returns it. Options are rebuilt with fresh
    /// GiantCoreStatData objects, so the two cores never share stat entries. The change object is
    /// updated in place rather than replaced, and ver keeps the target's own value.
    /// </summary>
    public GiantCoreData Clone(GiantCoreData data)
    {
        this.idCore = data.idCore;
        this.useHero = data.useHero;
        this.idDtCore = data.idDtCore;
        this.enchant = data.enchant;
        this.rank = data.rank;
        this.evo = data.evo;
        this.enchantBonusRate = data.enchantBonusRate;
        this.lockup = data.lockup;
        this.option.Clear();
        foreach (KeyValuePair<int, GiantCoreStatData> keyValuePair in data.option)
        {
            this.option.Add(keyValuePair.Key, new GiantCoreStatData().Clone(keyValuePair.Value));
        }
        this.change.cnt = data.change.cnt;
        this.change.idx = data.change.idx;
        return this;
    }

    public Datatable.CharData dtCharData
    {
        get
        {
            // Goes through dtCoreData without a null check, so idDtCore must exist in dtCore
            // before this can return anything.
            if (!Datatable.Inst.dtCharData.ContainsKey(this.dtCoreData.CharID))
            {
                return null;
            }
            return Datatable.Inst.dtCharData[this.dtCoreData.CharID];
        }
    }

    public Datatable.Core dtCoreData
    {
        get
        {
            if (!Datatable.Inst.dtCore.ContainsKey(this.idDtCore))
            {
                return null;
            }
            return Datatable.Inst.dtCore[this.idDtCore];
        }
    }

    public int role
    {
        // Needs the character row to exist, since dtCharData returns null when it does not.
        get { return this.dtCharData.Role; }
    }

    public bool isLock
    {
        get { return this.lockup == 1; }
    }

    public bool isEquip
    {
        // Any nonzero useHero counts as equipped; the same value is passed on as the hero to
        // IsEnableCoreStatByHero.
        get { return this.useHero != 0; }
    }

    public bool isUniqueCore
    {
        get
        {
            return this.coreType == CORE_TYPE.UNIQUE;
        }
    }

    /// <summary>
    /// True only for unique cores in which every option's lv has reached StatMaxLevel for that stat
    /// in the unique-stat table. The loop reads option[0] through option[statCount - 1], so option
    /// keys must run contiguously from 0. A unique core with no options gives 0 &gt;= 0, which is
    /// true.
    /// </summary>
    public bool isUniqueCoreMaxStat
    {
        get
        {
            if (!this.isUniqueCore)
            {
                return false;
            }
            int num = 0;
            for (int i = 0; i < this.statCount; i++)
            {
                Datatable.CoreUniqueStat uniqueCoreStat = Datatable.Inst.GetUniqueCoreStat(this.idDtCore, this.option[i].id);
                if (this.option[i].lv >= uniqueCoreStat.StatMaxLevel)
                {
                    num++;
                }
            }
            return num >= this.statCount;
        }
    }

    public float uniqueSynthesisRate
    {
        get
        {
            // All four bonuses come from the synthesis row for the current evo, and that row must
            // exist.
            float enchantBonus = Datatable.Inst.dtCoreSynthesis[this.evo].EnchantBonus;
            float evoBonus = Datatable.Inst.dtCoreSynthesis[this.evo].EvoBonus;
            float rankBonus = Datatable.Inst.dtCoreSynthesis[this.evo].RankBonus;
            float uniqueBonus = Datatable.Inst.dtCoreSynthesis[this.evo].UniqueBonus;
            if (this.coreType == CORE_TYPE.UNIQUE)
            {
                // (rank - 1) * rankBonus + rankBonus equals rank * rankBonus. Example: evoBonus
                // 10, rankBonus 5, rank 3, enchantBonus 1 and enchant 2 give 10 + 15 + 2 = 27, and
                // unique cores add uniqueBonus on top.
                return evoBonus + (float)(this.rank - 1) * rankBonus + rankBonus + (float)enchant * enchantBonus + uniqueBonus;
            }
            return evoBonus + (float)(this.rank - 1) * rankBonus + rankBonus + (float)enchant * enchantBonus;
        }
    }

    public bool isSynthesisEvoEnough
    {
        get { return this.evo >= Datatable.Inst.settingData.CoreSynthesisEnableEvo; }
    }

    /// <summary>
    /// Casts the table's CoreType, so dtCoreData must resolve first.
    /// </summary>
    public CORE_TYPE coreType
    {
        get
        {
            return (CORE_TYPE)this.dtCoreData.CoreType;
        }
    }

    public string name
    {
        get
        {
            // Unique cores use the unique-table name when one exists. Every other case, including
            // a unique core missing from that table, falls back to the core row's name.
            if (this.coreType == CORE_TYPE.UNIQUE && Datatable.Inst.dtCoreUnique.ContainsKey(this.idDtCore))
            {
                return Datatable.Inst.dtCoreUnique[this.idDtCore].Name;
            }
            return this.dtCoreData.GetName();
        }
    }

    public int idHero
    {
        get
        {
            Datatable.Core dtCoreData = this.dtCoreData;
            // Returns a hero id only for rows whose CharType is 3; a missing row or any other type
            // gives 0.
            if (dtCoreData == null || dtCoreData.CharType != 3)
            {
                return 0;
            }
            return dtCoreData.CharTypeID;
        }
    }

    public string enchantBonusRateString
    {
        get
        {
            // Shows the rate as a percentage with up to three decimals, so 0.125 becomes 12.5 and
            // 0.1 becomes 10.
            return (this.enchantBonusRate * 100f).ToString("0.###");
        }
    }

    public string enchantString
    {
        get { return Giant.Util.GetCoreEnchantString(this.enchant); }
    }

    public string coreRankString
    {
        // Picks a text entry offset from COMMON_RANK_00 by rank, so rank 2 reads the entry two
        // places after it.
        get { return Datatable.Inst.GetUIText(UITextEnum.COMMON_RANK_00 + this.rank); }
    }

    public Color rankColor
    {
        get
        {
            // Rank 1 maps to ColorType.Rank1, rank 2 to the next colour, and so on.
            return GlobalDataStore.Inst.GetGameColor(ColorType.Rank1 + this.rank - 1);
        }
    }

    public string descStr
    {
        get { return Datatable.Inst.GetCoreDescStr(this.idDtCore); }
    }

    public int enchantCostIDItem
    {
        // This and the two evolution cost lookups below use the next level, so an enchant 3 core
        // reads the table entry for 4.
        get { return Datatable.Inst.GetCoreEnchantCostIDItem(this.enchant + 1); }
    }

    public int evolutionCostIDItem
    {
        get { return Datatable.Inst.GetCoreEvolutionCostIDItem(this.evo + 1); }
    }

    public int evolutuonCostValue
    {
        get { return Datatable.Inst.GetCoreEvolutionCostValue(this.evo + 1); }
    }

    public int statCount
    {
        get { return this.option.Count; }
    }

    public int salePrice
    {
        // Example: factor 10, evo 2, enchant 1 and rank 3 give 10 * 2 * (1 + 3) = 80. A core at
        // evo 0 sells for 0.
        get { return Datatable.Inst.settingData.CoreSalePriceFactor * this.evo * (enchant + this.rank); }
    }

    public string combatPointStr
    {
        get { return Datatable.Inst.GetCombatPointString(Giant.Util.GetCoreCombatPoint(this), false); }
    }

    /// <summary>
    /// Warns for any enchanted core, and for any core at or above the evo or rank warning
    /// thresholds.
    /// </summary>
    public bool isSaleWarning
    {
        get
        {
            if (this.enchant >= 1)
            {
                return true;
            }
            if (this.evo >= Datatable.Inst.settingData.CoreSaleWarningEvo)
            {
                return true;
            }
            if (this.rank >= Datatable.Inst.settingData.CoreSaleWarningRank)
            {
                return true;
            }
            return false;
        }
    }

    public bool isEnchantWarning
    {
        get
        {
            // Runs the same tests as isSaleWarning with the same thresholds, except that ENCHANT
            // type cores never warn.
            switch (this.coreType)
            {
                case CORE_TYPE.ENCHANT:
                    return false;
            }
            if (this.enchant >= 1)
            {
                return true;
            }
            if (this.evo >= Datatable.Inst.settingData.CoreSaleWarningEvo)
            {
                return true;
            }
            if (this.rank >= Datatable.Inst.settingData.CoreSaleWarningRank)
            {
                return true;
            }
            return false;
        }
    }

    public bool isEmptyStat
    {
        get { return this.statCount == 0; }
    }

    /// <summary>
    /// Returns null when the slot is empty or when its stat id is not in dtCoreStat.
    /// </summary>
    public Datatable.CoreStat dtCoreStat(int index)
    {
        if (!this.option.ContainsKey(index))
        {
            return null;
        }
        int id = this.option[index].id;
        if (!Datatable.Inst.dtCoreStat.ContainsKey(id))
        {
            return null;
        }
        return Datatable.Inst.dtCoreStat[id];
    }

    public bool IsEnableCoreStatByIndex(int index)
    {
        // Unequipped cores report every stat as enabled. Equipped ones need the stat row to accept
        // both the equipping hero and the content. In that case index must resolve to a stat row,
        // because the result is dereferenced.
        return !this.isEquip || (this.dtCoreStat(index).IsEnableCoreStatByHero(this.useHero) && this.dtCoreStat(index).IsEnableCoreStatByContent());
    }

    /// <summary>
    /// This and the next two getters read the stat row directly, so index must resolve to one.
    /// </summary>
    public int GetStatConditionGroup(int index)
    {
        return this.dtCoreStat(index).ConditionGroup;
    }

    public int GetStatConditionRole(int index)
    {
        return this.dtCoreStat(index).ConditionRole;
    }

    public int GetStatConditionContent(int index)
    {
        return this.dtCoreStat(index).ConditionContent;
    }

    public GiantCoreStatData GetCoreStatData(int index)
    {
        if (!this.option.ContainsKey(index))
        {
            return null;
        }
        return this.option[index];
    }

    public Datatable.CoreStat GetDTCoreStatByIndex(int index)
    {
        // An empty slot falls back to id 0, which then goes through the same table lookup.
        int id = ((this.GetCoreStatData(index) == null) ? 0 : this.GetCoreStatData(index).id);
        if (!Datatable.Inst.dtCoreStat.ContainsKey(id))
        {
            return null;
        }
        return Datatable.Inst.dtCoreStat[id];
    }

    public float GetStatOptionEnchantLv(int index)
    {
        return this.GetCoreStatData(index).lv;
    }

    public string GetStatNameStr(int index)
    {
        return this.GetDTCoreStatByIndex(index).GetStatName();
    }

    public string GetStatStr(int index)
    {
        // Needs index to be present in option and to resolve to a stat row.
        return this.GetDTCoreStatByIndex(index).GetStatValueString(this.rank, this.option[index].lv);
    }

    public string GetIncreaseStatStrByIndex(GiantCoreData beforeCoreData, int index)
    {
        // Compares the same index on this core and on beforeCoreData, and shows the absolute
        // difference with a leading plus sign.
        if (Datatable.isRateStat((STAT_TYPE)this.GetDTCoreStatByIndex(index).StatType, this.GetDTCoreStatByIndex(index).Stat))
        {
            // Rate stats are truncated to int and scaled by 0.1 before subtracting. For example,
            // 153.7 against 120.2 becomes 15.3 - 12.0, so 3.3 is formatted.
            return string.Format("+{0}", Datatable.GetResultStatValueString((STAT_TYPE)this.GetDTCoreStatByIndex(index).StatType, this.GetDTCoreStatByIndex(index).Stat, Mathf.Abs((int)this.GetStatValueByIndex(index) * 0.1f - (int)beforeCoreData.GetStatValueByIndex(index) * 0.1f)));
        }
        // Other stats subtract the truncated values, so 153.7 against 120.2 gives 33.
        return string.Format("+{0}", Datatable.GetResultStatValueString((STAT_TYPE)this.GetDTCoreStatByIndex(index).StatType, this.GetDTCoreStatByIndex(index).Stat, Mathf.Abs((int)this.GetStatValueByIndex(index) - (int)beforeCoreData.GetStatValueByIndex(index))));
    }

    public double GetStatValueByIndex(int index)
    {
        // The value depends on the core's rank and on the option's enchant level.
        return this.GetDTCoreStatByIndex(index).GetStatValue(this.rank, this.GetStatOptionEnchantLv(index));
    }

    public bool isMaxEnchant
    {
        get { return this.enchant >= Datatable.Inst.settingData.CoreMaxEnchantLevel; }
    }

    public bool isMaxEvo
    {
        get { return this.evo >= Datatable.Inst.settingData.CoreMaxEvo; }
    }

    public bool isMaxRank
    {
        get { return this.rank >= Datatable.Inst.settingData.CoreMaxRank; }
    }

    /// <summary>
    /// Returns the first nonzero ConditionRole among the options in enumeration order, skipping ids
    /// not in dtCoreStat. Returns 0 when no option has one.
    /// </summary>
    private int statRole
    {
        get
        {
            foreach (GiantCoreStatData giantCoreStatData in this.option.Values)
            {
                if (Datatable.Inst.dtCoreStat.ContainsKey(giantCoreStatData.id))
                {
                    int conditionRole = Datatable.Inst.dtCoreStat[giantCoreStatData.id].ConditionRole;
                    if (conditionRole != 0)
                    {
                        return conditionRole;
                    }
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// Works like statRole, but returns 1 when no option carries a group.
    /// </summary>
    private int statGroup
    {
        get
        {
            foreach (GiantCoreStatData giantCoreStatData in this.option.Values)
            {
                if (Datatable.Inst.dtCoreStat.ContainsKey(giantCoreStatData.id))
                {
                    int conditionGroup = Datatable.Inst.dtCoreStat[giantCoreStatData.id].ConditionGroup;
                    if (conditionGroup != 0)
                    {
                        return conditionGroup;
                    }
                }
            }
            return 1;
        }
    }

    public bool isEnableFilterFlag(CoreFilterFlag flag)
    {
        // Every filter row must accept this core. The indexes are offset: group by 2; role, evo
        // and rank by 1; and lock is 0 or 1. A core with no group or role condition passes -1 for
        // those rows, for example statGroup 1 gives 1 - 2.
        return flag.IsEnableFiterList(CoreFilterRowType.Group, this.statGroup - 2, false) && flag.IsEnableFiterList(CoreFilterRowType.Role, this.statRole - 1, false) && flag.IsEnableFiterList(CoreFilterRowType.Evo, this.evo - 1, false) && flag.IsEnableFiterList(CoreFilterRowType.Rank, this.rank - 1, false) && flag.IsEnableFiterList(CoreFilterRowType.Lock, (!this.isLock) ? 0 : 1, false);
    }

    public bool IsDecomposition()
    {
        // Needs both the evo threshold and a table row whose IsDecompose is 1.
        return this.evo >= Datatable.Inst.settingData.CoreDecomposeEnableEvo && this.dtCoreData.IsDecompose == 1;
    }

    public bool GetIsEnableSelect(CoreListType type)
    {
        return this.GetEnableSelectFlag(type) == 0;
    }

    public bool GetIsEnableSelect(CoreListType type, bool isUnCheckLockEquip, int idTarget)
    {
        return this.GetEnableSelectFlag(type, isUnCheckLockEquip, idTarget) == 0;
    }

    /// <summary>
    /// Matches only when evo, rank and enchant are exactly equal and the core's character row id
    /// equals idChar.
    /// </summary>
    public bool FindConditionCore(int idChar, int evo, int rank, int enchant)
    {
        return this.evo == evo && this.rank == rank && this.enchant == enchant && this.dtCharData.ID == idChar;
    }

    public int GetEnableSelectFlag(CoreListType type)
    {
        return this.GetEnableSelectFlag(type, false, 0);
    }

    public int GetEnableSelectFlag(CoreListType type, bool isUnCheckLockEquip, int idTarget)
    {
        // isUnCheckLockEquip skips the lock and equip bits. Without it,
        // GetEnableSelectLockEquipFlag adds those bits only for the list types it names.
        int num = (!isUnCheckLockEquip) ? this.GetEnableSelectLockEquipFlag(type) : 0;
        switch (type)
        {
            case CoreListType.Sale:
                return num | this.enableSaleFlag;
            case CoreListType.EquipList:
                return num | this.enableEquipFlag;
            case CoreListType.CoreEnchantBase:
                return num | this.enableEnchantBaseFlag;
            case CoreListType.CoreSynthesisBase:
                return num | this.enableSynthesisBaseFlag;
            case CoreListType.CoreEnchantMaterial:
                // In these material lists idTarget is the base core id, except in
                // HeroEvolutionMaterial, where it is a hero id.
                return num | this.GetEnableEnchantMaterialFlag(idTarget);
            case CoreListType.HeroEvolutionMaterial:
                return num | this.GetEnableHeroEvolutionMaterialFlag(idTarget);
            case CoreListType.CoreEvolutionBase:
                return num | this.enableNormalEvolutionBaseFlag;
            case CoreListType.CoreRandomEvolutionBase:
                return num | this.enableRandomEvolutionBaseFlag;
            case CoreListType.CoreEvolutionMaterial:
                return num | this.GetEnableNormalEvolutionMaterialFlag(idTarget);
            case CoreListType.CoreRandomEvolutionMaterial:
                return num | this.GetEnableCoreRandomEvolutionMaterialFlag(idTarget);
            case CoreListType.CoreSynthesisMaterial:
                return num | this.GetEnableCoreSynthesisMaterialFlag(idTarget);
            case CoreListType.CoreSmelt:
                return num | this.enableSmeltFlag;
            case CoreListType.CoreDecomposition:
                return num | this.enableDecompositionFlag;
            default:
                // List types not handled here return 0, so the core counts as selectable and any
                // lock or equip bits are dropped.
                return 0;
        }
    }

    public int GetEnableSelectLockEquipFlag(CoreListType type)
    {
        switch (type)
        {
            case CoreListType.HeroEvolutionMaterial:
            case CoreListType.CoreEnchantMaterial:
            case CoreListType.CoreEvolutionMaterial:
            // CoreRandomEvolutionBase also receives the lock and equip bits, alongside the
            // material lists.
            case CoreListType.CoreRandomEvolutionBase:
            case CoreListType.CoreRandomEvolutionMaterial:
                return this.enableUseMaterialFlag;
            default:
                return 0;
        }
    }

    public bool IsSameRewardIcon(GiantCoreData coreData)
    {
        // Compares the table core plus evo, rank and enchant only; options, lock and equip state
        // are ignored.
        return this.idDtCore == coreData.idDtCore && this.evo == coreData.evo && this.rank == coreData.rank && this.enchant == coreData.enchant;
    }

    /// <summary>
    /// A locked core and an equipped core each set their own bit, so a core that is both returns
    /// both bits.
    /// </summary>
    private int enableSaleFlag
    {
        get
        {
            int num = 0;
            if (this.isLock)
            {
                num |= 16384;
            }
            if (this.isEquip)
            {
                num |= 8192;
            }
            return num;
        }
    }

    private int enableEquipFlag
    {
        get
        {
            int num = 0;
            if (!Datatable.Inst.IsEnableEquipCore(this.idDtCore))
            {
                num |= 2;
            }
            return num;
        }
    }

    private int enableSmeltFlag
    {
        get
        {
            int num = 0;
            if (!this.isUniqueCore)
            {
                num |= 262144;
            }
            return num;
        }
    }

    private int enableDecompositionFlag
    {
        get
        {
            int num = 0;
            if (!this.isUniqueCore)
            {
                num |= 524288;
            }
            return num;
        }
    }

    private int enableEnchantBaseFlag
    {
        get
        {
            int num = 0;
            if (this.isMaxEnchant)
            {
                num |= 128;
            }
            if (!Datatable.Inst.IsEnableEnchantBaseCore(this.idDtCore))
            {
                num |= 32;
            }
            return num;
        }
    }

    private int enableSynthesisBaseFlag
    {
        get
        {
            int num = 0;
            if (!this.isSynthesisEvoEnough)
            {
                num |= 131072;
            }
            if (this.isLock)
            {
                num |= 16384;
            }
            if (this.isEquip)
            {
                num |= 8192;
            }
            if (this.dtCoreData.IsSynthesis != 1)
            {
                num |= 1048576;
            }
            return num;
        }
    }

    public int GetEnableEnchantMaterialFlag(int idBaseCore)
    {
        // A base core that cannot be found returns int.MaxValue, which sets every bit so the
        // material is never selectable.
        if (AccountDataStore.instance.GetCoreData(idBaseCore) == null)
        {
            return int.MaxValue;
        }
        return this.GetEnableEnchantMaterialFlag(AccountDataStore.instance.GetCoreData(idBaseCore));
    }

    public int GetEnableEnchantMaterialFlag(GiantCoreData baseCoreData)
    {
        // num is the base's evo minus the material's evo. Example: base evo 5 and material evo 3
        // give 2, which is flagged when the setting is 2 or less. A material with a higher evo
        // than the base gives a negative num and sets its own bit.
        int num = baseCoreData.evo - this.evo;
        int num2 = 0;
        if (num < 0)
        {
            num2 |= 32768;
        }
        if (num >= Datatable.Inst.settingData.CoreNotAllowedGradeDiffOnEnchant)
        {
            num2 |= 65536;
        }
        if (!Datatable.Inst.IsEnableEnchantMaterialCore(this.idDtCore))
        {
            num2 |= 64;
        }
        return num2;
    }

    private int enableNormalEvolutionBaseFlag
    {
        get
        {
            int num = 0;
            // The max-level bit is set only when both evo and rank are at their maximum. Enchant
            // must already be at its maximum for the core to serve as a base.
            if (this.isMaxEvo && this.isMaxRank)
            {
                num |= 256;
            }
            if (!this.isMaxEnchant)
            {
                num |= 512;
            }
            if (!Datatable.Inst.IsEnableNormalEvolutionBaseCore(this.idDtCore))
            {
                num |= 4;
            }
            return num;
        }
    }

    private int enableRandomEvolutionBaseFlag
    {
        get
        {
            int num = 0;
            if (!this.isMaxEnchant)
            {
                num |= 512;
            }
            // Checks eligibility with IsEnableRandomEvolutionMaterialCore on this core's table id.
            if (!Datatable.Inst.IsEnableRandomEvolutionMaterialCore(this.idDtCore))
            {
                num |= 16;
            }
            return num;
        }
    }

    private int enableUseMaterialFlag
    {
        get
        {
            int num = 0;
            if (this.isLock)
            {
                num |= 16384;
            }
            if (this.isEquip)
            {
                num |= 8192;
            }
            return num;
        }
    }

    private int GetEnableHeroEvolutionMaterialFlag(int idTarget)
    {
        // Unlike the core-material checks, this one returns at the first failing condition, in the
        // order evo, table permission, then character.
        if (!AccountDataStore.instance.heroes.ContainsKey(idTarget))
        {
            return int.MaxValue;
        }
        GiantHeroData heroData = AccountDataStore.instance.GetHeroData(idTarget);
        int num = 0;
        if (!this.IsSameEvo(heroData))
        {
            return num | 1024;
        }
        if (!Datatable.Inst.IsEnableHeroEvolutionMaterial(this.idDtCore))
        {
            return num | 8;
        }
        // When IsMightHeroEvolutionMaterial is false for this core, the core must share the hero's
        // character.
        if (!Datatable.Inst.IsMightHeroEvolutionMaterial(this.idDtCore) && !this.IsSameChar(heroData))
        {
            return num | 2048;
        }
        return num;
    }

    private int GetEnableNormalEvolutionMaterialFlag(int idTarget)
    {
        if (AccountDataStore.instance.GetCoreData(idTarget) == null)
        {
            return int.MaxValue;
        }
        GiantCoreData coreData = AccountDataStore.instance.GetCoreData(idTarget);
        int num = 0;
        // Each failing condition adds its own bit, so several reasons can be reported at once.
        if (!this.IsSameEvo(coreData))
        {
            num |= 1024;
        }
        if (!this.isMaxEnchant)
        {
            num |= 512;
        }
        // A character match is required only when IsMightNormalEvolutionMaterial is false for this
        // core.
        if (!Datatable.Inst.IsMightNormalEvolutionMaterial(this.idDtCore) && !this.IsSameChar(coreData))
        {
            num |= 4096;
        }
        if (!Datatable.Inst.IsEnableNormalEvolutionMaterialCore(this.idDtCore))
        {
            num |= 8;
        }
        return num;
    }

    private int GetEnableCoreRandomEvolutionMaterialFlag(int idTarget)
    {
        if (AccountDataStore.instance.GetCoreData(idTarget) == null)
        {
            return int.MaxValue;
        }
        GiantCoreData coreData = AccountDataStore.instance.GetCoreData(idTarget);
        int num = 0;
        if (!this.IsSameEvo(coreData))
        {
            num |= 1024;
        }
        if (!this.isMaxEnchant)
        {
            num |= 512;
        }
        if (!Datatable.Inst.IsEnableRandomEvolutionMaterialCore(this.idDtCore))
        {
            num |= 16;
        }
        return num;
    }

    private int GetEnableCoreSynthesisMaterialFlag(int idTarget)
    {
        if (AccountDataStore.instance.GetCoreData(idTarget) == null)
        {
            return int.MaxValue;
        }
        GiantCoreData coreData = AccountDataStore.instance.GetCoreData(idTarget);
        int num = 0;
        // Besides matching the target's evo, the material must pass the same evo-threshold, lock,
        // equip and table checks as a synthesis base.
        if (!this.IsSameEvo(coreData))
        {
            num |= 1024;
        }
        if (!this.isSynthesisEvoEnough)
        {
            num |= 131072;
        }
        if (this.isLock)
        {
            num |= 16384;
        }
        if (this.isEquip)
        {
            num |= 8192;
        }
        if (this.dtCoreData.IsSynthesis != 1)
        {
            num |= 1048576;
        }
        return num;
    }

    private bool IsSameEvo(GiantHeroData heroData)
    {
        return this.evo == heroData.evo;
    }

    private bool IsSameEvo(GiantCoreData coreData)
    {
        return this.evo == coreData.evo;
    }

    private bool IsSameChar(GiantHeroData heroData)
    {
        // Both overloads need dtCoreData to resolve; the core overload also needs it to resolve on
        // the other core.
        return this.dtCoreData.CharID == heroData.idCharData;
    }

    private bool IsSameChar(GiantCoreData coreData)
    {
        return this.dtCoreData.CharID == coreData.dtCoreData.CharID;
    }


}
