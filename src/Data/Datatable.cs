/*
 * Turns tables delivered as nested dictionaries of strings into typed row objects and stores them
 * in the int-keyed dt tables of this partial class. Each plural Load method walks an outer
 * dictionary whose keys are row keys and whose values are per-row column dictionaries, and hands
 * each entry to its singular counterpart. A singular loader parses the row key to int, builds a
 * fresh row object, converts each named column with int.Parse or invariant-culture float.Parse,
 * copies text columns as they are, and only then writes the row into its table. A parse failure on
 * any column throws before that write, so a half-converted row is never stored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Collections;
using UnityEngine;

public partial class Datatable
{											

	/// <summary>
	/// Builds one CoreSelect row from a single outer entry. The key must be a string holding an
	/// integer, so "1001" becomes 1001. A boxed int or any other non-string key makes the (string)
	/// cast throw InvalidCastException.
	/// </summary>
	public void LoadCoreSelect(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		// The value must be castable to IDictionary, one column name per field; anything else
		// throws InvalidCastException before a row object is created.
		IDictionary data = (IDictionary)value;

        // The row is filed under the outer key, not under its ID column. A row with key "3" and ID
        // "7" is stored at 3, and nothing here compares the two.
        CoreSelect rData = new CoreSelect();
		// If the indexer returns null for a missing column, (string)null passes and int.Parse
		// throws ArgumentNullException. Text such as "" or "1.5" throws FormatException instead.
		rData.CoreID = int.Parse((string)data["CoreID"]);
		rData.Evo = int.Parse((string)data["Evo"]);
		rData.ID = int.Parse((string)data["ID"]);
		rData.Rank = int.Parse((string)data["Rank"]);
		rData.SelectID = int.Parse((string)data["SelectID"]);

		// 2. 자료 저장
		dtCoreSelect[rKey] = rData;
	}	
	/// <summary>
	/// Feeds each entry of the outer table to LoadCoreStat. The enumeration order of an IDictionary
	/// is not fixed, but that does not matter because each entry writes its own key. An exception
	/// from one row ends the loop, leaving rows already stored in place and later rows unloaded.
	/// </summary>
	public void LoadCoreStats(IDictionary dic)
	{
		// The outer dictionary must not be changed while this foreach runs, or its enumerator
		// throws InvalidOperationException.
		foreach (DictionaryEntry de in	dic) 
		{
			LoadCoreStat(de.Key, de.Value);
		}
	}

	/// <summary>
	/// Converts one stat row that mixes integer columns with float base and growth columns. Every
	/// column is required for the row to be stored.
	/// </summary>
	public void LoadCoreStat(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		IDictionary data = (IDictionary)value;

        CoreStat rData = new CoreStat();
		// Float columns are parsed with InvariantCulture, so "1.5" reads as 1.5 on any device.
		// Parsed with a culture that uses the period as a group separator, the same text could
		// come out as 15.
		rData.BeginVal = float.Parse((string)data["BeginVal"], CultureInfo.InvariantCulture);
		// Integer columns use int.Parse with the current culture. Plain digit strings such as "12"
		// or "-3" read the same everywhere, and values outside the int range throw
		// OverflowException.
		rData.ConditionContent = int.Parse((string)data["ConditionContent"]);
		rData.ConditionGroup = int.Parse((string)data["ConditionGroup"]);
		rData.ConditionRole = int.Parse((string)data["ConditionRole"]);
		rData.ID = int.Parse((string)data["ID"]);
		rData.RankAddVal = float.Parse((string)data["RankAddVal"], CultureInfo.InvariantCulture);
		rData.RankVal = float.Parse((string)data["RankVal"], CultureInfo.InvariantCulture);
		rData.Stat = int.Parse((string)data["Stat"]);
		rData.StatCal = int.Parse((string)data["StatCal"]);
		rData.StatLvAddVal = float.Parse((string)data["StatLvAddVal"], CultureInfo.InvariantCulture);
		rData.StatLvVal = float.Parse((string)data["StatLvVal"], CultureInfo.InvariantCulture);
		rData.StatType = int.Parse((string)data["StatType"]);

		// 2. 자료 저장
		dtCoreStat[rKey] = rData;
	}	
	/// <summary>
	/// Loops the outer table into LoadCoreStatChange, one call per entry.
	/// </summary>
	public void LoadCoreStatChanges(IDictionary dic)
	{
		foreach (DictionaryEntry de in	dic) 
		{
			LoadCoreStatChange(de.Key, de.Value);
		}
	}

	/// <summary>
	/// Builds a three-column row of integers: a cost item, its amount and an ID.
	/// </summary>
	public void LoadCoreStatChange(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		IDictionary data = (IDictionary)value;

        CoreStatChange rData = new CoreStatChange();
		rData.CostItemID = int.Parse((string)data["CostItemID"]);
		rData.CostItemVal = int.Parse((string)data["CostItemVal"]);
		rData.ID = int.Parse((string)data["ID"]);

		// 2. 자료 저장
		dtCoreStatChange[rKey] = rData;
	}	
	/// <summary>
	/// Loops the outer table into LoadCoreSummon, one call per entry.
	/// </summary>
	public void LoadCoreSummons(IDictionary dic)
	{
		foreach (DictionaryEntry de in	dic) 
		{
			LoadCoreSummon(de.Key, de.Value);
		}
	}

	/// <summary>
	/// Builds a row that links CoreID to SummonID, all three columns parsed as integers.
	/// </summary>
	public void LoadCoreSummon(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		IDictionary data = (IDictionary)value;

        CoreSummon rData = new CoreSummon();
		rData.CoreID = int.Parse((string)data["CoreID"]);
		rData.ID = int.Parse((string)data["ID"]);
		rData.SummonID = int.Parse((string)data["SummonID"]);

		// 2. 자료 저장
		dtCoreSummon[rKey] = rData;
	}	
	/// <summary>
	/// Loops the outer table into LoadCoreSynthesis, one call per entry.
	/// </summary>
	public void LoadCoreSynthesiss(IDictionary dic)
	{
		foreach (DictionaryEntry de in	dic) 
		{
			LoadCoreSynthesis(de.Key, de.Value);
		}
	}

	public void LoadCoreSynthesis(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		IDictionary data = (IDictionary)value;

        CoreSynthesis rData = new CoreSynthesis();
		// Cost is an integer, while the four bonus columns are floats read with InvariantCulture,
		// so "0.25" becomes 0.25f.
		rData.Cost = int.Parse((string)data["Cost"]);
		rData.EnchantBonus = float.Parse((string)data["EnchantBonus"], CultureInfo.InvariantCulture);
		rData.EvoBonus = float.Parse((string)data["EvoBonus"], CultureInfo.InvariantCulture);
		rData.ID = int.Parse((string)data["ID"]);
		rData.RankBonus = float.Parse((string)data["RankBonus"], CultureInfo.InvariantCulture);
		rData.UniqueBonus = float.Parse((string)data["UniqueBonus"], CultureInfo.InvariantCulture);

		// 2. 자료 저장
		dtCoreSynthesis[rKey] = rData;
	}	
	/// <summary>
	/// Loops the outer table into LoadCoreUnique, one call per entry.
	/// </summary>
	public void LoadCoreUniques(IDictionary dic)
	{
		foreach (DictionaryEntry de in	dic) 
		{
			LoadCoreUnique(de.Key, de.Value);
		}
	}

	public void LoadCoreUnique(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		IDictionary data = (IDictionary)value;

        CoreUnique rData = new CoreUnique();
		rData.DecomposeItemID = int.Parse((string)data["DecomposeItemID"]);
		// Icon is copied as raw text without conversion. A null from the indexer is stored as null
		// rather than throwing, unlike the numeric columns around it.
		rData.Icon = (string)data["Icon"];
		rData.ID = int.Parse((string)data["ID"]);
		rData.SmeltGold = int.Parse((string)data["SmeltGold"]);
		rData.SmeltItemID = int.Parse((string)data["SmeltItemID"]);
		rData.SmeltItemVal = int.Parse((string)data["SmeltItemVal"]);

		// 2. 자료 저장
		dtCoreUnique[rKey] = rData;
	}	
	/// <summary>
	/// Loops the outer table into LoadCoreUniqueStat, one call per entry.
	/// </summary>
	public void LoadCoreUniqueStats(IDictionary dic)
	{
		foreach (DictionaryEntry de in	dic) 
		{
			LoadCoreUniqueStat(de.Key, de.Value);
		}
	}

	public void LoadCoreUniqueStat(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		IDictionary data = (IDictionary)value;

        CoreUniqueStat rData = new CoreUniqueStat();
		rData.CoreID = int.Parse((string)data["CoreID"]);
		rData.CoreStatID = int.Parse((string)data["CoreStatID"]);
		rData.ID = int.Parse((string)data["ID"]);
		// The max and min level columns are parsed independently and stored as given, with no
		// relation between them enforced here.
		rData.StatMaxLevel = int.Parse((string)data["StatMaxLevel"]);
		rData.StatMinLevel = int.Parse((string)data["StatMinLevel"]);

		// 2. 자료 저장
		dtCoreUniqueStat[rKey] = rData;
	}	
	/// <summary>
	/// Loops the outer table into LoadCostumeData, one call per entry.
	/// </summary>
	public void LoadCostumeDatas(IDictionary dic)
	{
		foreach (DictionaryEntry de in	dic) 
		{
			LoadCostumeData(de.Key, de.Value);
		}
	}

	public void LoadCostumeData(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		IDictionary data = (IDictionary)value;

        CostumeData rData = new CostumeData();
		rData.CostumeID = int.Parse((string)data["CostumeID"]);
		// CostumeImage stays a plain string, the only non-numeric column in this row.
		rData.CostumeImage = (string)data["CostumeImage"];
		rData.GoodsID = int.Parse((string)data["GoodsID"]);
		rData.HeroID = int.Parse((string)data["HeroID"]);
		rData.Index = int.Parse((string)data["Index"]);
		// IsDefault is read as an integer, not a bool, so the cell must hold digits such as "0" or
		// "1". Text like "true" throws FormatException.
		rData.IsDefault = int.Parse((string)data["IsDefault"]);
		rData.ItemID = int.Parse((string)data["ItemID"]);

		// 2. 자료 저장
		dtCostumeData[rKey] = rData;
	}	
	/// <summary>
	/// Loops the outer table into LoadCPWeightRate, one call per entry.
	/// </summary>
	public void LoadCPWeightRates(IDictionary dic)
	{
		foreach (DictionaryEntry de in	dic) 
		{
			LoadCPWeightRate(de.Key, de.Value);
		}
	}

	public void LoadCPWeightRate(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		IDictionary data = (IDictionary)value;

        CPWeightRate rData = new CPWeightRate();
		rData.CharID = int.Parse((string)data["CharID"]);
		// FakeKey is parsed like any other integer column. The table index still comes from the
		// outer key.
		rData.FakeKey = int.Parse((string)data["FakeKey"]);
		rData.Role = int.Parse((string)data["Role"]);
		rData.Stat = int.Parse((string)data["Stat"]);
		rData.StatType = int.Parse((string)data["StatType"]);
		// WeightRate is the only float in this row and uses the invariant culture like the other
		// float columns.
		rData.WeightRate = float.Parse((string)data["WeightRate"], CultureInfo.InvariantCulture);

		// 2. 자료 저장
		dtCPWeightRate[rKey] = rData;
	}	
	/// <summary>
	/// Loops the outer table into LoadCraftExtract, one call per entry.
	/// </summary>
	public void LoadCraftExtracts(IDictionary dic)
	{
		foreach (DictionaryEntry de in	dic) 
		{
			LoadCraftExtract(de.Key, de.Value);
		}
	}

	public void LoadCraftExtract(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		IDictionary data = (IDictionary)value;

        CraftExtract rData = new CraftExtract();
		rData.HeroXP = int.Parse((string)data["HeroXP"]);
		rData.Price = int.Parse((string)data["Price"]);
		// The three product group columns are separate fields rather than an array, each looked up
		// by its own numbered column name.
		rData.Product_0_GroupID = int.Parse((string)data["Product_0_GroupID"]);
		rData.Product_1_GroupID = int.Parse((string)data["Product_1_GroupID"]);
		rData.Product_2_GroupID = int.Parse((string)data["Product_2_GroupID"]);
		rData.SearchIDMin_Hard = int.Parse((string)data["SearchIDMin_Hard"]);
		rData.SearchIDMin_Normal = int.Parse((string)data["SearchIDMin_Normal"]);
		rData.SourceItemID = int.Parse((string)data["SourceItemID"]);
		rData.Time = int.Parse((string)data["Time"]);
		rData.Type = int.Parse((string)data["Type"]);
		rData.UnlockLike = int.Parse((string)data["UnlockLike"]);
		rData.UnlockLv = int.Parse((string)data["UnlockLv"]);

		// 2. 자료 저장
		dtCraftExtract[rKey] = rData;
	}	
	/// <summary>
	/// Loops the outer table into LoadCraftItemGroup, one call per entry.
	/// </summary>
	public void LoadCraftItemGroups(IDictionary dic)
	{
		foreach (DictionaryEntry de in	dic) 
		{
			LoadCraftItemGroup(de.Key, de.Value);
		}
	}

	public void LoadCraftItemGroup(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		IDictionary data = (IDictionary)value;

        CraftItemGroup rData = new CraftItemGroup();
		rData.GroupID = int.Parse((string)data["GroupID"]);
		rData.ItemID = int.Parse((string)data["ItemID"]);
		// The Key column is kept on the row, while the table index comes from the outer key.
		rData.Key = int.Parse((string)data["Key"]);

		// 2. 자료 저장
		dtCraftItemGroup[rKey] = rData;
	}	
	/// <summary>
	/// Loops the outer table into LoadCraftMix, one call per entry.
	/// </summary>
	public void LoadCraftMixs(IDictionary dic)
	{
		foreach (DictionaryEntry de in	dic) 
		{
			LoadCraftMix(de.Key, de.Value);
		}
	}

	public void LoadCraftMix(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		IDictionary data = (IDictionary)value;

        CraftMix rData = new CraftMix();
		// Cost items come as six ID columns and six amount columns with suffixes _0 to _5, parsed
		// one by one. A blank cell in any of them stops the whole row.
		rData.CostItemID_0 = int.Parse((string)data["CostItemID_0"]);
		rData.CostItemID_1 = int.Parse((string)data["CostItemID_1"]);
		rData.CostItemID_2 = int.Parse((string)data["CostItemID_2"]);
		rData.CostItemID_3 = int.Parse((string)data["CostItemID_3"]);
		rData.CostItemID_4 = int.Parse((string)data["CostItemID_4"]);
		rData.CostItemID_5 = int.Parse((string)data["CostItemID_5"]);
		rData.CostItemVal_0 = int.Parse((string)data["CostItemVal_0"]);
		rData.CostItemVal_1 = int.Parse((string)data["CostItemVal_1"]);
		rData.CostItemVal_2 = int.Parse((string)data["CostItemVal_2"]);
		rData.CostItemVal_3 = int.Parse((string)data["CostItemVal_3"]);
		rData.CostItemVal_4 = int.Parse((string)data["CostItemVal_4"]);
		rData.CostItemVal_5 = int.Parse((string)data["CostItemVal_5"]);
		rData.HeroXP = int.Parse((string)data["HeroXP"]);
		rData.Price = int.Parse((string)data["Price"]);
		rData.SearchIDMin_Hard = int.Parse((string)data["SearchIDMin_Hard"]);
		rData.SearchIDMin_Normal = int.Parse((string)data["SearchIDMin_Normal"]);
		rData.TargetItemID = int.Parse((string)data["TargetItemID"]);
		rData.Time = int.Parse((string)data["Time"]);
		rData.Type = int.Parse((string)data["Type"]);
		rData.UnlockLike = int.Parse((string)data["UnlockLike"]);
		rData.UnlockLv = int.Parse((string)data["UnlockLv"]);

		// 2. 자료 저장
		dtCraftMix[rKey] = rData;
	}	
	/// <summary>
	/// Loops the outer table into LoadCRMPopup, one call per entry.
	/// </summary>
	public void LoadCRMPopups(IDictionary dic)
	{
		foreach (DictionaryEntry de in	dic) 
		{
			LoadCRMPopup(de.Key, de.Value);
		}
	}

	public void LoadCRMPopup(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		IDictionary data = (IDictionary)value;

        CRMPopup rData = new CRMPopup();
		rData.AppearType = int.Parse((string)data["AppearType"]);
		rData.Condition = int.Parse((string)data["Condition"]);
		rData.ID = int.Parse((string)data["ID"]);

		// 2. 자료 저장
		dtCRMPopup[rKey] = rData;
	}	
	/// <summary>
	/// Loops the outer table into LoadCRMPopupDetail, one call per entry.
	/// </summary>
	public void LoadCRMPopupDetails(IDictionary dic)
	{
		foreach (DictionaryEntry de in	dic) 
		{
			LoadCRMPopupDetail(de.Key, de.Value);
		}
	}

	public void LoadCRMPopupDetail(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		IDictionary data = (IDictionary)value;

        CRMPopupDetail rData = new CRMPopupDetail();
		rData.GoodsID0 = int.Parse((string)data["GoodsID0"]);
		rData.GoodsID1 = int.Parse((string)data["GoodsID1"]);
		// GoodsRes is copied as text, while the two goods IDs and the other columns are parsed as
		// integers.
		rData.GoodsRes = (string)data["GoodsRes"];
		rData.ID = int.Parse((string)data["ID"]);
		rData.LootBoxNotice = int.Parse((string)data["LootBoxNotice"]);
		rData.PopupID = int.Parse((string)data["PopupID"]);
		rData.Style = int.Parse((string)data["Style"]);

		// 2. 자료 저장
		dtCRMPopupDetail[rKey] = rData;
	}	
	/// <summary>
	/// Loops the outer table into LoadDeckSlot, one call per entry.
	/// </summary>
	public void LoadDeckSlots(IDictionary dic)
	{
		foreach (DictionaryEntry de in	dic) 
		{
			LoadDeckSlot(de.Key, de.Value);
		}
	}

	public void LoadDeckSlot(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		IDictionary data = (IDictionary)value;

        DeckSlot rData = new DeckSlot();
		rData.Battle10 = int.Parse((string)data["Battle10"]);
		rData.Battle5 = int.Parse((string)data["Battle5"]);
		rData.ID = int.Parse((string)data["ID"]);
		rData.Pvp = int.Parse((string)data["Pvp"]);

		// 2. 자료 저장
		dtDeckSlot[rKey] = rData;
	}	
	/// <summary>
	/// Loops the outer table into LoadDuelHeroBan, one call per entry.
	/// </summary>
	public void LoadDuelHeroBans(IDictionary dic)
	{
		foreach (DictionaryEntry de in	dic) 
		{
			LoadDuelHeroBan(de.Key, de.Value);
		}
	}

	public void LoadDuelHeroBan(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		IDictionary data = (IDictionary)value;

        DuelHeroBan rData = new DuelHeroBan();
		rData.BannedHeroID_0 = int.Parse((string)data["BannedHeroID_0"]);
		rData.BannedHeroID_1 = int.Parse((string)data["BannedHeroID_1"]);
		rData.BannedHeroID_2 = int.Parse((string)data["BannedHeroID_2"]);
		// The column is looked up with the spelling "GroupId", so the source data must use the
		// same name for the lookup to find it.
		rData.GroupId = int.Parse((string)data["GroupId"]);

		// 2. 자료 저장
		dtDuelHeroBan[rKey] = rData;
	}	
	/// <summary>
	/// Loops the outer table into LoadDuelRankReward, one call per entry.
	/// </summary>
	public void LoadDuelRankRewards(IDictionary dic)
	{
		foreach (DictionaryEntry de in	dic) 
		{
			LoadDuelRankReward(de.Key, de.Value);
		}
	}

	public void LoadDuelRankReward(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		IDictionary data = (IDictionary)value;

        DuelRankReward rData = new DuelRankReward();
		rData.ID = int.Parse((string)data["ID"]);
		rData.RankingNum = int.Parse((string)data["RankingNum"]);
		// RankingRate is the only float here, read with InvariantCulture. The three reward slots
		// follow as separate ID and amount columns.
		rData.RankingRate = float.Parse((string)data["RankingRate"], CultureInfo.InvariantCulture);
		rData.RewardGroup = int.Parse((string)data["RewardGroup"]);
		rData.RewardItemID_0 = int.Parse((string)data["RewardItemID_0"]);
		rData.RewardItemID_1 = int.Parse((string)data["RewardItemID_1"]);
		rData.RewardItemID_2 = int.Parse((string)data["RewardItemID_2"]);
		rData.RewardItemVal_0 = int.Parse((string)data["RewardItemVal_0"]);
		rData.RewardItemVal_1 = int.Parse((string)data["RewardItemVal_1"]);
		rData.RewardItemVal_2 = int.Parse((string)data["RewardItemVal_2"]);

		// 2. 자료 저장
		dtDuelRankReward[rKey] = rData;
	}	
	/// <summary>
	/// Loops the outer table into LoadDuelSeason, one call per entry.
	/// </summary>
	public void LoadDuelSeasons(IDictionary dic)
	{
		foreach (DictionaryEntry de in	dic) 
		{
			LoadDuelSeason(de.Key, de.Value);
		}
	}

	public void LoadDuelSeason(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		IDictionary data = (IDictionary)value;

        DuelSeason rData = new DuelSeason();
		// The season window columns stay as raw strings with no date parsing here, so whatever
		// format the source uses is kept unchanged.
		rData.End = (string)data["End"];
		rData.GroupBuff = int.Parse((string)data["GroupBuff"]);
		rData.HeroBanGroup = int.Parse((string)data["HeroBanGroup"]);
		rData.RewardEnd = (string)data["RewardEnd"];
		rData.RewardStart = (string)data["RewardStart"];
		rData.Season = int.Parse((string)data["Season"]);
		rData.Start = (string)data["Start"];

		// 2. 자료 저장
		dtDuelSeason[rKey] = rData;
	}	
	/// <summary>
	/// Loops the outer table into LoadDummyArena, one call per entry.
	/// </summary>
	public void LoadDummyArenas(IDictionary dic)
	{
		foreach (DictionaryEntry de in	dic) 
		{
			LoadDummyArena(de.Key, de.Value);
		}
	}

	public void LoadDummyArena(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		IDictionary data = (IDictionary)value;

        DummyArena rData = new DummyArena();
		// Data is stored as a single text blob with no conversion.
		rData.Data = (string)data["Data"];
		rData.Key = int.Parse((string)data["Key"]);

		// 2. 자료 저장
		dtDummyArena[rKey] = rData;
	}	
	/// <summary>
	/// Loops the outer table into LoadDummyDuel, one call per entry.
	/// </summary>
	public void LoadDummyDuels(IDictionary dic)
	{
		foreach (DictionaryEntry de in	dic) 
		{
			LoadDummyDuel(de.Key, de.Value);
		}
	}

	public void LoadDummyDuel(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		IDictionary data = (IDictionary)value;

        DummyDuel rData = new DummyDuel();
		rData.Data = (string)data["Data"];
		rData.DuelScore = int.Parse((string)data["DuelScore"]);
		rData.Key = int.Parse((string)data["Key"]);

		// 2. 자료 저장
		dtDummyDuel[rKey] = rData;
	}	
	/// <summary>
	/// Loops the outer table into LoadEquipTree, one call per entry.
	/// </summary>
	public void LoadEquipTrees(IDictionary dic)
	{
		foreach (DictionaryEntry de in	dic) 
		{
			LoadEquipTree(de.Key, de.Value);
		}
	}

	public void LoadEquipTree(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		IDictionary data = (IDictionary)value;

        EquipTree rData = new EquipTree();
		// Each base stat column is a required integer. One blank or fractional cell among these
		// many columns throws, and the row is not stored.
		rData.BaseDEF_MASTERY = int.Parse((string)data["BaseDEF_MASTERY"]);
		rData.BaseDEX = int.Parse((string)data["BaseDEX"]);
		rData.BaseDODGE = int.Parse((string)data["BaseDODGE"]);
		rData.BaseHIT_RATE = int.Parse((string)data["BaseHIT_RATE"]);
		rData.BaseIGNORE_MAGICAL_DEF = int.Parse((string)data["BaseIGNORE_MAGICAL_DEF"]);
		rData.BaseIGNORE_PHYSICAL_DEF = int.Parse((string)data["BaseIGNORE_PHYSICAL_DEF"]);
		rData.BaseINT = int.Parse((string)data["BaseINT"]);
		rData.BaseMAGICAL = int.Parse((string)data["BaseMAGICAL"]);
		rData.BaseMAGICAL_CRITICAL_CHANCE = int.Parse((string)data["BaseMAGICAL_CRITICAL_CHANCE"]);
		rData.BaseMAGICAL_CRITICAL_DAMAGE = int.Parse((string)data["BaseMAGICAL_CRITICAL_DAMAGE"]);
		rData.BaseMAGICAL_DEF = int.Parse((string)data["BaseMAGICAL_DEF"]);
		rData.BaseMAX_HP = int.Parse((string)data["BaseMAX_HP"]);
		rData.BasePHYSICAL = int.Parse((string)data["BasePHYSICAL"]);
		rData.BasePHYSICAL_CRITICAL_CHANCE = int.Parse((string)data["BasePHYSICAL_CRITICAL_CHANCE"]);
		rData.BasePHYSICAL_CRITICAL_DAMAGE = int.Parse((string)data["BasePHYSICAL_CRITICAL_DAMAGE"]);
		rData.BasePHYSICAL_DEF = int.Parse((string)data["BasePHYSICAL_DEF"]);
		rData.BaseSTR = int.Parse((string)data["BaseSTR"]);
		rData.BaseVAMPIRIC = int.Parse((string)data["BaseVAMPIRIC"]);
		rData.BaseVIT = int.Parse((string)data["BaseVIT"]);
		rData.ID = int.Parse((string)data["ID"]);
		rData.Item_0 = int.Parse((string)data["Item_0"]);
		rData.Item_1 = int.Parse((string)data["Item_1"]);
		rData.Item_2 = int.Parse((string)data["Item_2"]);
		rData.Item_3 = int.Parse((string)data["Item_3"]);
		rData.Item_4 = int.Parse((string)data["Item_4"]);
		rData.Item_5 = int.Parse((string)data["Item_5"]);
		rData.Rank = int.Parse((string)data["Rank"]);
		// Four rank-up bonus slots, numbered 0 to 3, each take an ID, a Type and a Val column.
		rData.RankUpBonus0ID = int.Parse((string)data["RankUpBonus0ID"]);
		rData.RankUpBonus0Type = int.Parse((string)data["RankUpBonus0Type"]);
		rData.RankUpBonus0Val = int.Parse((string)data["RankUpBonus0Val"]);
		rData.RankUpBonus1ID = int.Parse((string)data["RankUpBonus1ID"]);
		rData.RankUpBonus1Type = int.Parse((string)data["RankUpBonus1Type"]);
		rData.RankUpBonus1Val = int.Parse((string)data["RankUpBonus1Val"]);
		rData.RankUpBonus2ID = int.Parse((string)data["RankUpBonus2ID"]);
		rData.RankUpBonus2Type = int.Parse((string)data["RankUpBonus2Type"]);
		rData.RankUpBonus2Val = int.Parse((string)data["RankUpBonus2Val"]);
		rData.RankUpBonus3ID = int.Parse((string)data["RankUpBonus3ID"]);
		rData.RankUpBonus3Type = int.Parse((string)data["RankUpBonus3Type"]);
		rData.RankUpBonus3Val = int.Parse((string)data["RankUpBonus3Val"]);
		rData.TreeID = int.Parse((string)data["TreeID"]);

		// 2. 자료 저장
		dtEquipTree[rKey] = rData;
	}	
	/// <summary>
	/// Loops the outer table into LoadEventAction, one call per entry.
	/// </summary>
	public void LoadEventActions(IDictionary dic)
	{
		foreach (DictionaryEntry de in	dic) 
		{
			LoadEventAction(de.Key, de.Value);
		}
	}

	public void LoadEventAction(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		IDictionary data = (IDictionary)value;

        EventAction rData = new EventAction();
		rData.CharacterID = int.Parse((string)data["CharacterID"]);
		rData.CharacterType = int.Parse((string)data["CharacterType"]);
		rData.DialogType = int.Parse((string)data["DialogType"]);
		// The enter and exit action columns are kept as text, while the character, dialog and
		// event columns are integers.
		rData.EnterAction = (string)data["EnterAction"];
		rData.EventID = int.Parse((string)data["EventID"]);
		rData.ExitAction = (string)data["ExitAction"];
		rData.Key = int.Parse((string)data["Key"]);

		// 2. 자료 저장
		dtEventAction[rKey] = rData;
	}	
	/// <summary>
	/// Loops the outer table into LoadEventTrigger, one call per entry.
	/// </summary>
	public void LoadEventTriggers(IDictionary dic)
	{
		foreach (DictionaryEntry de in	dic) 
		{
			LoadEventTrigger(de.Key, de.Value);
		}
	}

	public void LoadEventTrigger(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		IDictionary data = (IDictionary)value;

        EventTrigger rData = new EventTrigger();
		rData.ForcedClearType = int.Parse((string)data["ForcedClearType"]);
		rData.ForcedClearVal1 = int.Parse((string)data["ForcedClearVal1"]);
		rData.ForcedClearVal2 = int.Parse((string)data["ForcedClearVal2"]);
		rData.ID = int.Parse((string)data["ID"]);
		// Two trigger slots and the forced-clear entry each hold a type plus two integer values.
		rData.Trigger0Type = int.Parse((string)data["Trigger0Type"]);
		rData.Trigger0Val1 = int.Parse((string)data["Trigger0Val1"]);
		rData.Trigger0Val2 = int.Parse((string)data["Trigger0Val2"]);
		rData.Trigger1Type = int.Parse((string)data["Trigger1Type"]);
		rData.Trigger1Val1 = int.Parse((string)data["Trigger1Val1"]);
		rData.Trigger1Val2 = int.Parse((string)data["Trigger1Val2"]);

		// 2. 자료 저장
		dtEventTrigger[rKey] = rData;
	}	
	/// <summary>
	/// Loops the outer table into LoadEvoStat, one call per entry.
	/// </summary>
	public void LoadEvoStats(IDictionary dic)
	{
		foreach (DictionaryEntry de in	dic) 
		{
			LoadEvoStat(de.Key, de.Value);
		}
	}

	public void LoadEvoStat(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		IDictionary data = (IDictionary)value;

        EvoStat rData = new EvoStat();
		rData.Evo = int.Parse((string)data["Evo"]);
		rData.FakeKey = int.Parse((string)data["FakeKey"]);
		rData.HeroID = int.Parse((string)data["HeroID"]);
		rData.StatID = int.Parse((string)data["StatID"]);
		rData.StatType = int.Parse((string)data["StatType"]);
		// StatVal is a float read with InvariantCulture, so "0.5" becomes 0.5f regardless of
		// device locale.
		rData.StatVal = float.Parse((string)data["StatVal"], CultureInfo.InvariantCulture);

		// 2. 자료 저장
		dtEvoStat[rKey] = rData;
	}	
	/// <summary>
	/// Loops the outer table into LoadExtraBoss, one call per entry.
	/// </summary>
	public void LoadExtraBosss(IDictionary dic)
	{
		foreach (DictionaryEntry de in	dic) 
		{
			LoadExtraBoss(de.Key, de.Value);
		}
	}

	public void LoadExtraBoss(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		IDictionary data = (IDictionary)value;

        ExtraBoss rData = new ExtraBoss();
		// Only these two columns are read from the row dictionary, and any other columns in it are
		// ignored.
		rData.BossPointGrade = int.Parse((string)data["BossPointGrade"]);
		rData.ClearEXBoss = int.Parse((string)data["ClearEXBoss"]);

		// 2. 자료 저장
		dtExtraBoss[rKey] = rData;
	}	
	/// <summary>
	/// Loops the outer table into LoadGather_Herb, one call per entry.
	/// </summary>
	public void LoadGather_Herbs(IDictionary dic)
	{
		foreach (DictionaryEntry de in	dic) 
		{
			LoadGather_Herb(de.Key, de.Value);
		}
	}

	public void LoadGather_Herb(object key, object value)
    {
		// 1. 자료 생성과 형변환 후 셋팅
		int 	rKey = int.Parse((string)key);
		IDictionary data = (IDictionary)value;

        Gather_Herb rData = new Gather_Herb();
		rData.Grade = int.Parse((string)data["Grade"]);
		rData.HeroXP = int.Parse((string)data["HeroXP"]);
		rData.ID = int.Parse((string)data["ID"]);
		// ImageRes is copied as text, and the remaining columns are integers.
		rData.ImageRes = (string)data["ImageRes"];
		rData.RewardItemID = int.Parse((string)data["RewardItemID"]);
		// The max and min reward amounts are parsed separately and stored as given.
		rData.RewardItemValMax = int.Parse((string)data["RewardItemValMax"]);
		rData.RewardItemValMin = int.Parse((string)data["RewardItemValMin"]);
		rData.SearchID = int.Parse((string)data["SearchID"]);
		rData.Time = int.Parse((string)data["Time"]);

		// 2. 자료 저장
		dtGather_Herb[rKey] = rData;
	}	
	/// <summary>
	/// Hands each key and row dictionary of the outer table to LoadGather_Tree, one call per entry,
	/// stopping at the first exception.
	/// </summary>
	public void LoadGather_Trees(IDictionary dic)
	{
		foreach (DictionaryEntry de in	dic) 
		{
			LoadGather_Tree(de.Key, de.Value);
		}
	}
}
