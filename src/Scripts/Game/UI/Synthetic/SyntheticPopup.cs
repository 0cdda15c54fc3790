/*
 * Holds the batch filter for core synthesis as four bit masks, one per row type, where bit i
 * stands for the row's i-th option. Evo and rank use the core's value minus one as that index. The
 * IsEnable...BatchCoreList methods check a core against the masks for the sale list and the
 * enchant-material list, and a zero mask lets every core through. IsEnableFiterList with
 * isShowFilterUI true reads the same masks as checkbox states. jsonData serialises the whole
 * struct.
 */
using UnityEngine;

/// <summary>
/// 합성 일괄 필터 Struct
/// </summary>
public struct CoreBatchFilterFlag
{
    public int evoBatchFlag;
    public int rankBatchFlag;
    public int enchantBatchFlag;
    public int enchantPigEvoBatchFlag;

    public string jsonData { get { return AL.Util.JsonEncode2(this); } }

    public int GetRowBatchFlag(CoreBatchRowType type)
    {
        // Unknown row types give a mask of 0, which the filter treats as no filter.
        switch (type)
        {
            case CoreBatchRowType.Evo: return evoBatchFlag;
            case CoreBatchRowType.Rank: return rankBatchFlag;
            case CoreBatchRowType.Enchant: return enchantBatchFlag;
            case CoreBatchRowType.EnchantPigEvo: return enchantPigEvoBatchFlag;
        }
        return 0;
    }

    // 판매선택리스트에서
    public bool IsEnableSaleBatchCoreList(GiantCoreData saleCoreData)
    {
        if (saleCoreData.GetIsEnableSelect(CoreListType.Sale) == false)
        {
            return false;
        }

        // Evo 1 maps to bit 0, so a core of evo 3 passes when bit 2 (value 4) is set.
        if (IsEnableFiterList(CoreBatchRowType.Evo, saleCoreData.evo - 1, false) == false)
        {
            return false;
        }

        if (IsEnableFiterList(CoreBatchRowType.Rank, saleCoreData.rank - 1, false) == false)
        {
            return false;
        }

        if (IsEnaleEnchantFilterList(saleCoreData) == false)
        {
            return false;
        }


        return true;
    }

    // 강화선택리스트에서
    public bool IsEnableEnchantBatchCoreList(GiantCoreData baseCoreData, GiantCoreData materialCoreData)
    {
        // 동일 코어 체크
        if (baseCoreData.idCore == materialCoreData.idCore)
        {
            return false;
        }


        // 기본 이볼브 
        if (materialCoreData.GetIsEnableSelect(CoreListType.CoreEnchantMaterial, false, baseCoreData.idCore) == false)
        {
            return false;
        }

        // With any pig-evo bit set, the material must be an ENCHANT core, and only the
        // EnchantPigEvo row is checked while the evo, rank and enchant rows are ignored.
        if (enchantPigEvoBatchFlag == 0)
        {
            if(IsEnableFiterList(CoreBatchRowType.Evo, materialCoreData.evo - 1, false) == false)
            {
                return false;
            }

            if (IsEnableFiterList(CoreBatchRowType.Rank, materialCoreData.rank - 1, false) == false)
            {
                return false;
            }

            if (IsEnaleEnchantFilterList(materialCoreData) == false)
            {
                return false;
            }

        }
        else
        {
            if(materialCoreData.coreType != CORE_TYPE.ENCHANT)
            {
                return false;
            }

            if(IsEnableFiterList(CoreBatchRowType.EnchantPigEvo, materialCoreData.evo -1, false) == false)
            {
                return false;
            }
        }

        return true;
    }

    public bool IsEnableFiterList(CoreBatchRowType type, int index, bool isShowFilterUI)
    {
        var filterFlag = GetRowBatchFlag(type);

        // 필터 UI 상태
        if (isShowFilterUI)
        {
            // 전체 미체크 (UI)
            if (filterFlag == 0)
            {
                return false;
            }

            return (filterFlag & (1 << index)) != 0;
        }

        // 실제 필터 상태

        // 전체 미체크 (필터상태)
        if (filterFlag == 0)
        {
            return true;
        }

        // Example: evoBatchFlag 5 (binary 101) accepts indices 0 and 2, so evo 1 and 3 pass while
        // evo 2 fails.
        return (filterFlag & (1 << index)) != 0;
    }

    public CoreBatchFilterFlag ResetBatch()
    {
        // Leaves only the first evo and rank options checked and clears the enchant and pig-evo
        // rows. It returns a copy, since the struct is a value type.
        evoBatchFlag = 1;
        rankBatchFlag = 1;
        enchantBatchFlag = 0;
        enchantPigEvoBatchFlag = 0;

        return this;
    }

    private bool IsEnaleEnchantFilterList(GiantCoreData materialCoreData)
    {
        // Bit 0 selects unenchanted cores and bit 1 enchanted ones. With none or both set, every
        // core passes; with only bit 0 set, enchant must be 0; with only bit 1 set, enchant must
        // be above 0.
        bool checkNotUp = (enchantBatchFlag & 1) != 0;
        bool checkUp = (enchantBatchFlag & 2) != 0;
        

        if (enchantBatchFlag == 0 || (checkNotUp && checkUp))
        {
            return true;
        }
        else if (checkNotUp && (materialCoreData.enchant != 0)) // 강화 없이는 강화 재료로 사용불가
        {
            return false;
        }
        else if (checkUp && (materialCoreData.enchant <= 0)) // 강화로만
        {
            return false;
        }

        return true;
    }
}
