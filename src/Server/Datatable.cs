/*
 * Turns a two-level dictionary of string cells into typed records, filing each record under its
 * row key in a per-table collection on this partial class. For most tables, a plural loader walks
 * the outer dictionary and hands every entry to a single-row loader. That loader parses the row
 * key, casts the row to a column dictionary, fills a fresh record column by column, and then
 * stores it. Integers go through culture-sensitive int.Parse, fractions through float.Parse with
 * the invariant culture, and text is copied as is. A cast or parse failure throws and ends the
 * walk, leaving rows already handled in place.
 */
using System;
using System.Collections.Generic;

//NOTE : Generated code. Do not modify this file.
public partial class Datatable
{
	/// <summary>
	/// Handles one row and has no plural counterpart in this listing, so a caller must feed it
	/// entries one at a time; it follows the same parse-then-store steps as the other single-row
	/// loaders.
	/// </summary>
	public void LoadInscriptionSlot(object key, object value)
	{
		// The row key must be a string holding an integer: a boxed int fails the cast with
		// InvalidCastException, and "12a" fails with FormatException before anything is stored.
		int EK = int.Parse((string)key);
		// The row must itself be an IDictionary of column name to cell; columns not read below are
		// ignored, so extra columns in the source do no harm.
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		// A new record is made per call, so no field carries over from an earlier row, and it is
		// stored only after every column parsed, so one bad cell keeps the whole row out.
		InscriptionSlot data = new InscriptionSlot();
		// A missing column yields null from the non-generic IDictionary indexer, for Hashtable and
		// generic Dictionary alike, and int.Parse(null) then throws ArgumentNullException; every
		// numeric column listed must exist in each row.
		data.Key = int.Parse((string)table["Key"]);
		data.Lv = int.Parse((string)table["Lv"]);
		data.Price = int.Parse((string)table["Price"]);
		data.SlotNum = int.Parse((string)table["SlotNum"]);
		data.Time = int.Parse((string)table["Time"]);
		data.UnlockHeroLv = int.Parse((string)table["UnlockHeroLv"]);

		// Storing goes through the indexer rather than Add, so a repeated row key hands the slot
		// to whichever row comes later; the Key column parsed above plays no part in where the
		// record lands.
		dtInscriptionSlot[EK] = data;
	}

	/// <summary>
	/// Each entry goes to LoadItemBase in the order the dictionary enumerates, which Hashtable does
	/// not fix. An empty dictionary stores nothing and leaves the table as it was. A failure on one
	/// row leaves earlier rows stored and later ones unread.
	/// </summary>
	public void LoadItemBases(System.Collections.IDictionary dic)
	{
		// Enumerating a non-generic IDictionary yields DictionaryEntry values, including when the
		// object behind it is a generic Dictionary, so Key and Value arrive as object and are cast
		// in the row loader.
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadItemBase(row.Key, row.Value);
	}
	public void LoadItemBase(object key, object value)
	{
		int EK = int.Parse((string)key);
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		ItemBase data = new ItemBase();
		// int.Parse uses the current culture with integer style, so "-3" and " 4 " load as -3 and
		// 4. "1,000" and "2.0" throw FormatException, and "3000000000" throws OverflowException.
		data.GoldForCraft = int.Parse((string)table["GoldForCraft"]);
		// Text cells are cast, not parsed, so a missing Icon column stores null instead of
		// throwing, unlike the numeric cells around it.
		data.Icon = (string)table["Icon"];
		// ID comes from the row, while the record is filed under EK from the outer key; the two
		// are never compared, so a row keyed "5" with ID "6" sits at 5.
		data.ID = int.Parse((string)table["ID"]);
		data.InstantPurchase = int.Parse((string)table["InstantPurchase"]);
		data.InvenHidden = int.Parse((string)table["InvenHidden"]);
		// Columns named with an Is prefix are still parsed as int, not bool, so a cell of "true"
		// throws FormatException while "1" loads as 1 and "2" as 2.
		data.IsFrame = int.Parse((string)table["IsFrame"]);
		data.IsTooltipAmount = int.Parse((string)table["IsTooltipAmount"]);
		data.Level = int.Parse((string)table["Level"]);
		data.MaterialID = int.Parse((string)table["MaterialID"]);
		data.MaterialNum = int.Parse((string)table["MaterialNum"]);
		data.MaterialSubID = int.Parse((string)table["MaterialSubID"]);
		data.MaterialSubNum = int.Parse((string)table["MaterialSubNum"]);
		data.PriceCash = int.Parse((string)table["PriceCash"]);
		data.PriceGold = int.Parse((string)table["PriceGold"]);
		data.Rank = int.Parse((string)table["Rank"]);
		data.SaleGold = int.Parse((string)table["SaleGold"]);
		// Each of the six stat slots, 0 to 5, takes three int columns, and all eighteen must be
		// present in every row even when a slot goes unused. For example, a row using one stat
		// still needs Stat_5_ID, Stat_5_Type and Stat_5_Val.
		data.Stat_0_ID = int.Parse((string)table["Stat_0_ID"]);
		data.Stat_0_Type = int.Parse((string)table["Stat_0_Type"]);
		data.Stat_0_Val = int.Parse((string)table["Stat_0_Val"]);
		data.Stat_1_ID = int.Parse((string)table["Stat_1_ID"]);
		data.Stat_1_Type = int.Parse((string)table["Stat_1_Type"]);
		data.Stat_1_Val = int.Parse((string)table["Stat_1_Val"]);
		data.Stat_2_ID = int.Parse((string)table["Stat_2_ID"]);
		data.Stat_2_Type = int.Parse((string)table["Stat_2_Type"]);
		data.Stat_2_Val = int.Parse((string)table["Stat_2_Val"]);
		data.Stat_3_ID = int.Parse((string)table["Stat_3_ID"]);
		data.Stat_3_Type = int.Parse((string)table["Stat_3_Type"]);
		data.Stat_3_Val = int.Parse((string)table["Stat_3_Val"]);
		data.Stat_4_ID = int.Parse((string)table["Stat_4_ID"]);
		data.Stat_4_Type = int.Parse((string)table["Stat_4_Type"]);
		data.Stat_4_Val = int.Parse((string)table["Stat_4_Val"]);
		data.Stat_5_ID = int.Parse((string)table["Stat_5_ID"]);
		data.Stat_5_Type = int.Parse((string)table["Stat_5_Type"]);
		data.Stat_5_Val = int.Parse((string)table["Stat_5_Val"]);
		data.Tier = int.Parse((string)table["Tier"]);
		data.Type = int.Parse((string)table["Type"]);
		data.Val0 = int.Parse((string)table["Val0"]);
		data.Val1 = int.Parse((string)table["Val1"]);

		dtItemBase[EK] = data;
	}

	public void LoadItemSelects(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadItemSelect(row.Key, row.Value);
	}
	public void LoadItemSelect(object key, object value)
	{
		// The stored position again comes from the outer key; the ItemID, Key and SelectID cells
		// below are copied into the record without any check against it.
		int EK = int.Parse((string)key);
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		ItemSelect data = new ItemSelect();
		data.ItemID = int.Parse((string)table["ItemID"]);
		data.Key = int.Parse((string)table["Key"]);
		data.SelectID = int.Parse((string)table["SelectID"]);

		dtItemSelect[EK] = data;
	}

	public void LoadLanguageSupports(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadLanguageSupport(row.Key, row.Value);
	}
	public void LoadLanguageSupport(object key, object value)
	{
		// This is the only loader here whose key stays a string, cast and used as is with no
		// parsing or trimming; a non-string key throws InvalidCastException.
		string EK = (string)key;
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		LanguageSupport data = new LanguageSupport();
		// Every column of this table is text, so a missing cell stores null and nothing in this
		// method can throw FormatException.
		data.Code = (string)table["Code"];
		data.Name = (string)table["Name"];
		data.SystemLanguage = (string)table["SystemLanguage"];

		dtLanguageSupport[EK] = data;
	}

	public void LoadLevelDatas(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadLevelData(row.Key, row.Value);
	}
	public void LoadLevelData(object key, object value)
	{
		int EK = int.Parse((string)key);
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		LevelData data = new LevelData();
		data.Exp = int.Parse((string)table["Exp"]);
		// Level is read from the row and is not matched to EK, so the table's position and the
		// record's Level can disagree if the source data does.
		data.Level = int.Parse((string)table["Level"]);
		data.MaxDungeonToken = int.Parse((string)table["MaxDungeonToken"]);
		data.MaxEnergyCharge = int.Parse((string)table["MaxEnergyCharge"]);
		data.MaxEther = int.Parse((string)table["MaxEther"]);
		data.UnlockContents = int.Parse((string)table["UnlockContents"]);

		dtLevelData[EK] = data;
	}

	public void LoadMainQuests(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadMainQuest(row.Key, row.Value);
	}
	public void LoadMainQuest(object key, object value)
	{
		int EK = int.Parse((string)key);
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		MainQuest data = new MainQuest();
		data.ID = int.Parse((string)table["ID"]);
		data.ObjStageID = int.Parse((string)table["ObjStageID"]);
		data.RewardItemID_0 = int.Parse((string)table["RewardItemID_0"]);
		data.RewardItemID_1 = int.Parse((string)table["RewardItemID_1"]);
		data.RewardItemID_2 = int.Parse((string)table["RewardItemID_2"]);
		data.RewardItemID_3 = int.Parse((string)table["RewardItemID_3"]);
		data.RewardItemVal_0 = int.Parse((string)table["RewardItemVal_0"]);
		data.RewardItemVal_1 = int.Parse((string)table["RewardItemVal_1"]);
		data.RewardItemVal_2 = int.Parse((string)table["RewardItemVal_2"]);
		data.RewardItemVal_3 = int.Parse((string)table["RewardItemVal_3"]);
		data.SearchID = int.Parse((string)table["SearchID"]);

		dtMainQuest[EK] = data;
	}

	public void LoadMonsterDatas(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadMonsterData(row.Key, row.Value);
	}
	public void LoadMonsterData(object key, object value)
	{
		int EK = int.Parse((string)key);
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		MonsterData data = new MonsterData();
		data.CharID = int.Parse((string)table["CharID"]);
		data.ItemTreeID = int.Parse((string)table["ItemTreeID"]);
		data.MonsterID = int.Parse((string)table["MonsterID"]);
		// Fractional cells use the invariant culture, so "1.5" is read as 1.5 on any machine.
		// Under a culture such as German, where '.' groups thousands, the culture-sensitive call
		// would read the same text as 15.
		data.ScaleMultiplier = float.Parse((string)table["ScaleMultiplier"], System.Globalization.CultureInfo.InvariantCulture);
		data.SkillRankRate = float.Parse((string)table["SkillRankRate"], System.Globalization.CultureInfo.InvariantCulture);
		// StatDataID is parsed as int after two float cells, so "3.0" here throws FormatException
		// even though the same text loads fine one line above.
		data.StatDataID = int.Parse((string)table["StatDataID"]);

		dtMonsterData[EK] = data;
	}

	public void LoadMonsterStatBonuss(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadMonsterStatBonus(row.Key, row.Value);
	}
	public void LoadMonsterStatBonus(object key, object value)
	{
		int EK = int.Parse((string)key);
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		MonsterStatBonus data = new MonsterStatBonus();
		// Damage, Def and MaxHP are floats, while Grade, IsBoss, Key and SearchID are ints, so a
		// cell such as "2.5" is accepted for MaxHP but throws for Grade.
		data.Damage = float.Parse((string)table["Damage"], System.Globalization.CultureInfo.InvariantCulture);
		data.Def = float.Parse((string)table["Def"], System.Globalization.CultureInfo.InvariantCulture);
		data.Grade = int.Parse((string)table["Grade"]);
		data.IsBoss = int.Parse((string)table["IsBoss"]);
		data.Key = int.Parse((string)table["Key"]);
		data.MaxHP = float.Parse((string)table["MaxHP"], System.Globalization.CultureInfo.InvariantCulture);
		data.SearchID = int.Parse((string)table["SearchID"]);

		dtMonsterStatBonus[EK] = data;
	}

	public void LoadNewbieAttends(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadNewbieAttend(row.Key, row.Value);
	}
	public void LoadNewbieAttend(object key, object value)
	{
		int EK = int.Parse((string)key);
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		NewbieAttend data = new NewbieAttend();
		data.Day = int.Parse((string)table["Day"]);
		data.ItemID = int.Parse((string)table["ItemID"]);
		data.ItemVal = int.Parse((string)table["ItemVal"]);

		dtNewbieAttend[EK] = data;
	}

	public void LoadNPCDatas(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadNPCData(row.Key, row.Value);
	}
	public void LoadNPCData(object key, object value)
	{
		int EK = int.Parse((string)key);
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		NPCData data = new NPCData();
		// All eighteen cells of this row are parsed as int, the dialog columns included, so each
		// must hold an integer and none may be blank or absent.
		data.CashValForScout = int.Parse((string)table["CashValForScout"]);
		data.CharID = int.Parse((string)table["CharID"]);
		data.CraftType_0 = int.Parse((string)table["CraftType_0"]);
		data.CraftType_1 = int.Parse((string)table["CraftType_1"]);
		data.DialogCraft00 = int.Parse((string)table["DialogCraft00"]);
		data.DialogCraft01 = int.Parse((string)table["DialogCraft01"]);
		data.DialogCraft10 = int.Parse((string)table["DialogCraft10"]);
		data.DialogCraft11 = int.Parse((string)table["DialogCraft11"]);
		data.DialogCraftBusy = int.Parse((string)table["DialogCraftBusy"]);
		data.DialogCraftStart = int.Parse((string)table["DialogCraftStart"]);
		data.DialogIntro = int.Parse((string)table["DialogIntro"]);
		data.DialogShopBuy = int.Parse((string)table["DialogShopBuy"]);
		data.DialogShopDefault = int.Parse((string)table["DialogShopDefault"]);
		data.DialogShopSoldout = int.Parse((string)table["DialogShopSoldout"]);
		data.ID = int.Parse((string)table["ID"]);
		data.LikeForAddSlot_0 = int.Parse((string)table["LikeForAddSlot_0"]);
		data.LikeForAddSlot_1 = int.Parse((string)table["LikeForAddSlot_1"]);
		data.LikeForScout = int.Parse((string)table["LikeForScout"]);

		dtNPCData[EK] = data;
	}

	public void LoadParentDists(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadParentDist(row.Key, row.Value);
	}
	public void LoadParentDist(object key, object value)
	{
		int EK = int.Parse((string)key);
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		ParentDist data = new ParentDist();
		data.Child = int.Parse((string)table["Child"]);
		data.FakeKey = int.Parse((string)table["FakeKey"]);
		data.Parent = int.Parse((string)table["Parent"]);
		// Value is the only fractional cell; Child, FakeKey and Parent must be whole numbers, so
		// "1.0" in Child throws while "1.0" in Value loads as 1.
		data.Value = float.Parse((string)table["Value"], System.Globalization.CultureInfo.InvariantCulture);

		dtParentDist[EK] = data;
	}

	public void LoadPassiveSkills(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadPassiveSkill(row.Key, row.Value);
	}
	public void LoadPassiveSkill(object key, object value)
	{
		int EK = int.Parse((string)key);
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		PassiveSkill data = new PassiveSkill();
		data.Icon = (string)table["Icon"];
		data.ID = int.Parse((string)table["ID"]);
		// For each of the two stat slots, the Base and Up cells are floats, while the ID and Type
		// cells are ints; mixing them up in the source makes the int cells throw on any decimal
		// point.
		data.Stat_0_Base = float.Parse((string)table["Stat_0_Base"], System.Globalization.CultureInfo.InvariantCulture);
		data.Stat_0_ID = int.Parse((string)table["Stat_0_ID"]);
		data.Stat_0_Type = int.Parse((string)table["Stat_0_Type"]);
		data.Stat_0_Up = float.Parse((string)table["Stat_0_Up"], System.Globalization.CultureInfo.InvariantCulture);
		data.Stat_1_Base = float.Parse((string)table["Stat_1_Base"], System.Globalization.CultureInfo.InvariantCulture);
		data.Stat_1_ID = int.Parse((string)table["Stat_1_ID"]);
		data.Stat_1_Type = int.Parse((string)table["Stat_1_Type"]);
		data.Stat_1_Up = float.Parse((string)table["Stat_1_Up"], System.Globalization.CultureInfo.InvariantCulture);

		dtPassiveSkill[EK] = data;
	}

	public void LoadPlantLimits(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadPlantLimit(row.Key, row.Value);
	}
	public void LoadPlantLimit(object key, object value)
	{
		int EK = int.Parse((string)key);
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		PlantLimit data = new PlantLimit();
		// BuildingID and ID are copied as read, with no check that they match other tables or EK;
		// the collection is keyed only by the outer row key.
		data.BuildingID = int.Parse((string)table["BuildingID"]);
		data.ID = int.Parse((string)table["ID"]);
		data.Limit = int.Parse((string)table["Limit"]);
		data.ProductionEnableHallLevel = int.Parse((string)table["ProductionEnableHallLevel"]);
		data.StorageEnableHallLevel = int.Parse((string)table["StorageEnableHallLevel"]);

		dtPlantLimit[EK] = data;
	}

	public void LoadPlantProductions(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadPlantProduction(row.Key, row.Value);
	}
	public void LoadPlantProduction(object key, object value)
	{
		int EK = int.Parse((string)key);
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		PlantProduction data = new PlantProduction();
		data.BuildingID = int.Parse((string)table["BuildingID"]);
		data.BuildTime = int.Parse((string)table["BuildTime"]);
		data.Capacity = int.Parse((string)table["Capacity"]);
		data.CostItemID = int.Parse((string)table["CostItemID"]);
		data.CostItemVal = int.Parse((string)table["CostItemVal"]);
		data.EnableHallLevel = int.Parse((string)table["EnableHallLevel"]);
		data.ID = int.Parse((string)table["ID"]);
		// IsFreeComplete is parsed as int like the other Is columns, so its allowed values are
		// whatever integers the source holds.
		data.IsFreeComplete = int.Parse((string)table["IsFreeComplete"]);
		data.Level = int.Parse((string)table["Level"]);
		data.ProductionPower = int.Parse((string)table["ProductionPower"]);

		dtPlantProduction[EK] = data;
	}

	public void LoadPlantStorages(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadPlantStorage(row.Key, row.Value);
	}
	public void LoadPlantStorage(object key, object value)
	{
		int EK = int.Parse((string)key);
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		PlantStorage data = new PlantStorage();
		data.BuildingID = int.Parse((string)table["BuildingID"]);
		data.BuildTime = int.Parse((string)table["BuildTime"]);
		data.Capacity = int.Parse((string)table["Capacity"]);
		// CapacityGap is read as its own cell, not computed from Capacity, so any link between the
		// two depends on the source data.
		data.CapacityGap = int.Parse((string)table["CapacityGap"]);
		data.CostItemID = int.Parse((string)table["CostItemID"]);
		data.CostItemVal = int.Parse((string)table["CostItemVal"]);
		data.EnableHallLevel = int.Parse((string)table["EnableHallLevel"]);
		data.ID = int.Parse((string)table["ID"]);
		data.IsFreeComplete = int.Parse((string)table["IsFreeComplete"]);
		data.Level = int.Parse((string)table["Level"]);

		dtPlantStorage[EK] = data;
	}

	public void LoadPurchaseCategorys(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadPurchaseCategory(row.Key, row.Value);
	}
	public void LoadPurchaseCategory(object key, object value)
	{
		int EK = int.Parse((string)key);
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		PurchaseCategory data = new PurchaseCategory();
		// Icon is text and tolerates a missing column, while ID, IsVisible, LootBoxNotice, Order
		// and Width are ints and will throw if absent.
		data.Icon = (string)table["Icon"];
		data.ID = int.Parse((string)table["ID"]);
		data.IsVisible = int.Parse((string)table["IsVisible"]);
		data.LootBoxNotice = int.Parse((string)table["LootBoxNotice"]);
		data.Order = int.Parse((string)table["Order"]);
		data.Width = int.Parse((string)table["Width"]);

		dtPurchaseCategory[EK] = data;
	}

	public void LoadPurchaseHitCategorys(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadPurchaseHitCategory(row.Key, row.Value);
	}
	public void LoadPurchaseHitCategory(object key, object value)
	{
		int EK = int.Parse((string)key);
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		PurchaseHitCategory data = new PurchaseHitCategory();
		data.GoodsID = int.Parse((string)table["GoodsID"]);
		data.Key = int.Parse((string)table["Key"]);

		dtPurchaseHitCategory[EK] = data;
	}

	public void LoadPurchaseSubCategorys(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadPurchaseSubCategory(row.Key, row.Value);
	}
	public void LoadPurchaseSubCategory(object key, object value)
	{
		int EK = int.Parse((string)key);
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		PurchaseSubCategory data = new PurchaseSubCategory();
		data.CategoryID = int.Parse((string)table["CategoryID"]);
		data.IsVisible = int.Parse((string)table["IsVisible"]);
		data.Key = int.Parse((string)table["Key"]);
		data.LootBoxNotice = int.Parse((string)table["LootBoxNotice"]);
		data.Width = int.Parse((string)table["Width"]);

		dtPurchaseSubCategory[EK] = data;
	}

	public void LoadPushLeftUsers(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadPushLeftUser(row.Key, row.Value);
	}
	public void LoadPushLeftUser(object key, object value)
	{
		int EK = int.Parse((string)key);
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		PushLeftUser data = new PushLeftUser();
		data.Key = int.Parse((string)table["Key"]);
		data.Seconds = int.Parse((string)table["Seconds"]);

		dtPushLeftUser[EK] = data;
	}

	public void LoadPushMsgs(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadPushMsg(row.Key, row.Value);
	}
	public void LoadPushMsg(object key, object value)
	{
		int EK = int.Parse((string)key);
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		PushMsg data = new PushMsg();
		// Only ID is read, so a row with any other columns loads, but a row lacking ID throws
		// ArgumentNullException.
		data.ID = int.Parse((string)table["ID"]);

		dtPushMsg[EK] = data;
	}

	public void LoadPvpCosts(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadPvpCost(row.Key, row.Value);
	}
	public void LoadPvpCost(object key, object value)
	{
		int EK = int.Parse((string)key);
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		PvpCost data = new PvpCost();
		data.Count = int.Parse((string)table["Count"]);
		data.RevengeRetryGold = int.Parse((string)table["RevengeRetryGold"]);
		data.SearchRetryGold = int.Parse((string)table["SearchRetryGold"]);

		dtPvpCost[EK] = data;
	}

	public void LoadPvpGrades(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadPvpGrade(row.Key, row.Value);
	}
	public void LoadPvpGrade(object key, object value)
	{
		int EK = int.Parse((string)key);
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		PvpGrade data = new PvpGrade();
		data.AccumPoint = int.Parse((string)table["AccumPoint"]);
		data.Cash = int.Parse((string)table["Cash"]);
		data.Class = int.Parse((string)table["Class"]);
		data.Gold = int.Parse((string)table["Gold"]);
		data.Grade = int.Parse((string)table["Grade"]);
		data.InnerGrade = int.Parse((string)table["InnerGrade"]);

		dtPvpGrade[EK] = data;
	}

	public void LoadPvpSeasons(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadPvpSeason(row.Key, row.Value);
	}
	public void LoadPvpSeason(object key, object value)
	{
		int EK = int.Parse((string)key);
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		PvpSeason data = new PvpSeason();
		// Start, End, RewardStart and RewardEnd are kept as raw text with no date parsing, so a
		// malformed value loads without error; only Season must be an integer.
		data.End = (string)table["End"];
		data.RewardEnd = (string)table["RewardEnd"];
		data.RewardStart = (string)table["RewardStart"];
		data.Season = int.Parse((string)table["Season"]);
		data.Start = (string)table["Start"];

		dtPvpSeason[EK] = data;
	}

	public void LoadPvpWeeklyRewards(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadPvpWeeklyReward(row.Key, row.Value);
	}
	public void LoadPvpWeeklyReward(object key, object value)
	{
		int EK = int.Parse((string)key);
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		PvpWeeklyReward data = new PvpWeeklyReward();
		data.Cash = int.Parse((string)table["Cash"]);
		data.MedalImage = int.Parse((string)table["MedalImage"]);
		data.Ranking = int.Parse((string)table["Ranking"]);
		data.RewardGroup = int.Parse((string)table["RewardGroup"]);

		dtPvpWeeklyReward[EK] = data;
	}

	public void LoadResearchCosts(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadResearchCost(row.Key, row.Value);
	}
	public void LoadResearchCost(object key, object value)
	{
		int EK = int.Parse((string)key);
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		ResearchCost data = new ResearchCost();
		data.CostItemID = int.Parse((string)table["CostItemID"]);
		data.CostItemVal = int.Parse((string)table["CostItemVal"]);
		data.CostType = int.Parse((string)table["CostType"]);
		data.EnableHallLevel = int.Parse((string)table["EnableHallLevel"]);
		data.ID = int.Parse((string)table["ID"]);
		data.IsFreeComplete = int.Parse((string)table["IsFreeComplete"]);
		data.Level = int.Parse((string)table["Level"]);
		data.UpgradeTime = int.Parse((string)table["UpgradeTime"]);

		dtResearchCost[EK] = data;
	}

	public void LoadResearchSkills(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadResearchSkill(row.Key, row.Value);
	}
	public void LoadResearchSkill(object key, object value)
	{
		int EK = int.Parse((string)key);
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		ResearchSkill data = new ResearchSkill();
		data.GroupID = int.Parse((string)table["GroupID"]);
		data.ID = int.Parse((string)table["ID"]);
		data.ResearchCostType = int.Parse((string)table["ResearchCostType"]);
		data.Stat1 = int.Parse((string)table["Stat1"]);
		data.Stat2 = int.Parse((string)table["Stat2"]);
		data.StatAdd = float.Parse((string)table["StatAdd"], System.Globalization.CultureInfo.InvariantCulture);
		data.StatCal = int.Parse((string)table["StatCal"]);
		data.StatDisplay = int.Parse((string)table["StatDisplay"]);
		data.StatType = int.Parse((string)table["StatType"]);
		// TargetGroup and TargetRole are stored as unparsed text, while the StatAdd float and the
		// other int cells before them are checked by their parse calls.
		data.TargetGroup = (string)table["TargetGroup"];
		data.TargetRole = (string)table["TargetRole"];

		dtResearchSkill[EK] = data;
	}

	public void LoadReservedPoss(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadReservedPos(row.Key, row.Value);
	}
	public void LoadReservedPos(object key, object value)
	{
		int EK = int.Parse((string)key);
		System.Collections.IDictionary table = (System.Collections.IDictionary)value;

		ReservedPos data = new ReservedPos();
		// The position lists are stored as single strings without being split or parsed, so their
		// inner format is left to whoever reads the record.
		data.MeleePositions = (string)table["MeleePositions"];
		data.PosID = int.Parse((string)table["PosID"]);
		data.RangePositions = (string)table["RangePositions"];

		dtReservedPos[EK] = data;
	}

	/// <summary>
	/// Hands each entry to LoadSearch_Area in enumeration order, stopping at the first row that
	/// throws, just as the other plural loaders do.
	/// </summary>
	public void LoadSearch_Areas(System.Collections.IDictionary dic)
	{
		foreach(System.Collections.DictionaryEntry row in dic)
			LoadSearch_Area(row.Key, row.Value);
	}
}
