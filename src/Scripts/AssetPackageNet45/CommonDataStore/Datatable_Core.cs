
public partial class Datatable
{
	/// <summary>
	/// Resolves a core to its character id and returns that character's face image from
	/// GetCharFaceImage. An unknown core id is handed to ErrorObject with an empty-string fallback,
	/// the method label and the id, and its result is returned in place of an image.
	/// </summary>
	public string GetCoreFace(int idCore)
	{
		if (dtCore.ContainsKey(idCore) == false) return ErrorObject(string.Empty, "GetCoreFace", idCore);

		return GetCharFaceImage(dtCore[idCore].CharID);
	}

	/// <summary>
	/// The core flag columns are stored as integers, and only the exact value 1 counts as enabled,
	/// so 0, 2 or -1 all read as false. The same check is used by each flag getter below.
	/// </summary>
	public bool IsEnableEquipCore(int idCore)
	{
		if (dtCore.ContainsKey(idCore) == false) return ErrorObject(false, "IsEnableEquipCore", idCore);

		return dtCore[idCore].IsCoreEquip == 1;
	}

	public bool IsEnableEnchantBaseCore(int idCore)
	{
		if (dtCore.ContainsKey(idCore) == false) return ErrorObject(false, "IsEnableEnchantBaseCore", idCore);

		return dtCore[idCore].IsEnchantBase == 1;
	}

	public bool IsEnableEnchantMaterialCore(int idCore)
	{
		if (dtCore.ContainsKey(idCore) == false) return ErrorObject(false, "IsEnableEnchantMaterialCore", idCore);

		return dtCore[idCore].IsEnchantMaterial == 1;
	}

	public bool IsEnableNormalEvolutionBaseCore(int idCore)
	{
		if (dtCore.ContainsKey(idCore) == false) return ErrorObject(false, "IsEnableNormalEvolutionBaseCore", idCore);

		return dtCore[idCore].IsEvoBase == 1;
	}

	public bool IsEnableNormalEvolutionMaterialCore(int idCore)
	{
		if (dtCore.ContainsKey(idCore) == false) return ErrorObject(false, "IsEnableNormalEvolutionMaterialCore", idCore);

		return dtCore[idCore].IsEvoMaterial == 1;
	}

	public bool IsEnableRandomEvolutionMaterialCore(int idCore)
	{
		if (dtCore.ContainsKey(idCore) == false) return ErrorObject(false, "IsEnableRandomEvolutionBaseCore", idCore);

		return dtCore[idCore].IsRandEvoMaterial == 1;
	}

	public bool IsEnableHeroEvolutionMaterial(int idCore)
	{
		if (dtCore.ContainsKey(idCore) == false) return ErrorObject(false, "IsEnableHeroEvolutionMaterial", idCore);

		return dtCore[idCore].IsHeroEvoMaterial == 1;
	}

	public bool IsMightHeroEvolutionMaterial(int idCore)
	{
		if (dtCore.ContainsKey(idCore) == false) return ErrorObject(false, "IsMightHeroEvolutionMaterial", idCore);

		return dtCore[idCore].IsHeroEvoMighty == 1;
	}

	public bool IsMightNormalEvolutionMaterial(int idCore)
	{
		if (dtCore.ContainsKey(idCore) == false) return ErrorObject(false, "IsMightNormalEvolutionMaterial", idCore);

		return dtCore[idCore].IsCoreEvoMighty == 1;
	}

	public int GetIDCoreDesc(int idCore)
	{
		if (dtCore.ContainsKey(idCore) == false) return ErrorObject(0, "GetDescID", idCore);

		return dtCore[idCore].DescID;
	}

	/// <summary>
	/// Core inventory rows are keyed by inventory level. Slot count, extension cost item and cost
	/// amount are all read from the same row, so callers should pass the same level to all three
	/// getters.
	/// </summary>
	public int GetCoreInvenMaxCount(int level)
	{
		if(dtCoreInven.ContainsKey(level) == false) return ErrorObject(0, "GetCoreInvenMaxCountByLevel", level);
		return dtCoreInven[level].SlotCount;
	}
	public int GetCoreInvenExtendIDCostItem(int level)
	{
		if(dtCoreInven.ContainsKey(level) == false) return ErrorObject(0, "GetCoreInvenExtendIDCostItemByLevel", level);
		return dtCoreInven[level].CostItemID;
	}
	public int GetCoreInvenExtendCostItemValue(int level)
	{
		if(dtCoreInven.ContainsKey(level) == false) return ErrorObject(0, "GetCoreInvenExtendCostItemValueByLevel", level);
		return dtCoreInven[level].CostItemVal;
	}

	/// <summary>
	/// Scales the base enchant cost by evolution and rank: base * evo^EvoFactor * (1 + RankFactor *
	/// (rank - 1)). Example: base 100, evo 2 with factor 2 gives 4, rank 3 with factor 0.5 gives 2,
	/// so the cost is 800. Rank 1 leaves the base unscaled. The power is computed in float before
	/// converting to decimal, and the final int cast truncates any fraction.
	/// </summary>
	public int GetCoreEnchantCostValue(int enchant, int evo, int rank)
	{
		if (dtCoreCost.ContainsKey(enchant) == false) return ErrorObject(0, "GetEnchantCostValue", enchant);

		decimal evoVal = (decimal)UnityEngine.Mathf.Pow((float)evo, (float)settingData.CoreEnchantCostEvoFactor);
		decimal rankVal = decimal.One + ((decimal)settingData.CoreEnchantCostRankFactor * (rank - decimal.One));

		return (int)(dtCoreCost[enchant].CoreEnchantCostItemVal * evoVal * rankVal);
	}

	/// <summary>
	/// dtCoreCost is shared. Enchant getters key it by enchant level, and evolution getters key it
	/// by evolution level.
	/// </summary>
	public int GetCoreEnchantCostIDItem(int enchant)
	{
		if (dtCoreCost.ContainsKey(enchant) == false) return ErrorObject(0, "GetEnchantCostValue", enchant);

		return dtCoreCost[enchant].CoreEnchantCostItemID;
	}

	public int GetCoreEvolutionCostValue(int evo)
	{
		if (dtCoreCost.ContainsKey(evo) == false) return ErrorObject(0, "GetEnchantEvoValue", evo);

		return dtCoreCost[evo].CoreEvoCostItemVal;
	}

	public int GetCoreEvolutionCostIDItem(int evo)
	{
		if (dtCoreCost.ContainsKey(evo) == false) return ErrorObject(0, "GetEnchantEvoIDItem", evo);

		return dtCoreCost[evo].CoreEvoCostItemID;
	}

	/// <summary>
	/// Rows are keyed by a difference value, and the rate is read as stored. A missing row takes a
	/// fallback of 0.
	/// </summary>
	public float GetCoreEnchantSuccessRate(int diff)
	{
		if (dtCoreEnchantRate.ContainsKey(diff) == false) return ErrorObject(0, "GetSuccessRate", diff);

		return dtCoreEnchantRate[diff].SuccessRate;
	}

	public float GetCoreEnchantBonusRate(int diff)
	{
		if (dtCoreEnchantRate.ContainsKey(diff) == false) return ErrorObject(0, "GetBonusRate", diff);

		return dtCoreEnchantRate[diff].BonusRate;
	}

	/// <summary>
	/// Multiplies the rate by 100 and uses default float formatting, so 0.35 gives "35%" with no
	/// limit on decimals.
	/// </summary>
	public string GetCoreEnchantSuccessRateStr(int diff)
	{
		return AL.Util.StringFormat("{0}%", GetCoreEnchantSuccessRate(diff) * 100);
	}

	/// <summary>
	/// Unlike the success string, the "0.###" format caps the output at three decimals and drops
	/// trailing zeros. For example, 0.5 gives "50%" and 0.123456 gives "12.346%".
	/// </summary>
	public string GetCoreEnchantBonusRateStr(int diff)
	{
		return AL.Util.StringFormat("{0}%", (GetCoreEnchantBonusRate(diff) * 100).ToString("0.###"));
	}

	/// <summary>
	/// Resolves the text in two lookups: the core's DescID first, then the text row for that id.
	/// When the core is missing, the id returned by GetIDCoreDesc for fallback 0 is still looked up
	/// here.
	/// </summary>
	public string GetCoreDescStr(int idCore)
	{
		int idDesc = GetIDCoreDesc(idCore);
		if (dtCoreDesc.ContainsKey(idDesc) == false) return ErrorObject(string.Empty, "GetCoreDescStr", idCore);

		return dtCoreDesc[idDesc].Text;
	}
}
