/*
 * Turns table data held as nested dictionaries of strings into typed records, stored in per-table
 * lookups on the shared Datatable instance. Most tables have a pair of methods: a plural walker
 * goes through a dictionary of row key to row object and hands each entry to a singular loader.
 * The loader parses the row key to an int, reads named fields out of the row dictionary, and
 * assigns the finished record into the matching dt field. Numeric cells arrive as strings and go
 * through int.Parse, or float.Parse with InvariantCulture for fractional columns, while text cells
 * are kept as given. A record is stored only after all its fields parse, so a failing cell throws
 * out of the walker and stops the walk, while rows already stored stay in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public partial class Datatable
{

	/// <summary>
	/// Takes a single row, with the key and value typed as object, so a caller walking an
	/// IDictionaryEnumerator can pass Key and Value straight through.
	/// </summary>
	public void LoadGather_Tree(object key, object value)
	{
		// The table key comes from the outer row key, not the ID field read below. int.Parse
		// accepts surrounding whitespace and leading zeros, so "007" and "7" both give 7. A
		// non-string key throws InvalidCastException, non-numeric text throws FormatException, and
		// text beyond int range throws OverflowException.
		var nKey = int.Parse((string)key);
		// The row must itself be a dictionary of field name to value, and each field is looked up
		// by its exact name.
		var json = (IDictionary)value;
		var info = new Gather_Tree();
		// Each numeric cell is cast to string before parsing. A null cell reaches int.Parse as
		// null and throws ArgumentNullException, which fails the whole row.
		info.Grade = int.Parse((string)json["Grade"]);
		info.HeroXP = int.Parse((string)json["HeroXP"]);
		info.ID = int.Parse((string)json["ID"]);
		// Text cells are copied as given without parsing, so a null value is stored as null rather
		// than failing the row.
		info.ImageRes = (string)json["ImageRes"];
		// Max and min are read independently, and nothing here checks that LumberMin stays at or
		// below LumberMax.
		info.LumberMax = int.Parse((string)json["LumberMax"]);
		info.LumberMin = int.Parse((string)json["LumberMin"]);
		info.SearchID = int.Parse((string)json["SearchID"]);
		info.Time = int.Parse((string)json["Time"]);
		// Assignment happens last, so a row whose cells fail to parse never reaches the table. A
		// later row with the same parsed key replaces the earlier record: for example, "01" loaded
		// after "1" overwrites it.
		dtGather_Tree[nKey] = info;
	}

	/// <summary>
	/// Walks each entry of the vein table and loads it. An empty dictionary leaves dtGather_Vein
	/// untouched, and rows load in the dictionary's own enumeration order.
	/// </summary>
	public void LoadGather_Veins(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		// MoveNext must return true before Key and Value are read. The loop has no catch, so the
		// first row that throws ends the walk, with earlier rows already stored.
		while(enumerator.MoveNext())
		{
			LoadGather_Vein(enumerator.Key, enumerator.Value);
		}
	}
	public void LoadGather_Vein(object key, object value)
	{
		var nKey = int.Parse((string)key);
		var json = (IDictionary)value;
		var info = new Gather_Vein();
		// Cubic amounts come as a separate max and min pair, each parsed on its own with no
		// ordering check between them.
		info.CubicMax = int.Parse((string)json["CubicMax"]);
		info.CubicMin = int.Parse((string)json["CubicMin"]);
		info.Grade = int.Parse((string)json["Grade"]);
		info.HeroXP = int.Parse((string)json["HeroXP"]);
		info.ID = int.Parse((string)json["ID"]);
		info.ImageRes = (string)json["ImageRes"];
		// RewardItemID is kept as a plain int and is not resolved against any other table here, so
		// this loader does not depend on load order between tables.
		info.RewardItemID = int.Parse((string)json["RewardItemID"]);
		info.RewardItemValMax = int.Parse((string)json["RewardItemValMax"]);
		info.RewardItemValMin = int.Parse((string)json["RewardItemValMin"]);
		info.SearchID = int.Parse((string)json["SearchID"]);
		info.Time = int.Parse((string)json["Time"]);
		// The record is keyed by the outer row key. The ID read above is stored on the record but
		// is never compared with nKey.
		dtGather_Vein[nKey] = info;
	}

	/// <summary>
	/// Same walk as the other table walkers, feeding each ranking row to LoadGBRanking.
	/// </summary>
	public void LoadGBRankings(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			LoadGBRanking(enumerator.Key, enumerator.Value);
		}
	}
	public void LoadGBRanking(object key, object value)
	{
		var nKey = int.Parse((string)key);
		var json = (IDictionary)value;
		var info = new GBRanking();
		info.Ranking = int.Parse((string)json["Ranking"]);
		// The two reward slots are flattened into numbered columns, with _0 and _1 suffixes,
		// instead of being held in an array.
		info.RewardItemID_0 = int.Parse((string)json["RewardItemID_0"]);
		info.RewardItemID_1 = int.Parse((string)json["RewardItemID_1"]);
		info.RewardItemVal_0 = int.Parse((string)json["RewardItemVal_0"]);
		info.RewardItemVal_1 = int.Parse((string)json["RewardItemVal_1"]);
		// As with every table here, a duplicate parsed key overwrites the earlier ranking entry.
		dtGBRanking[nKey] = info;
	}

	public void LoadGBResearchCosts(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			LoadGBResearchCost(enumerator.Key, enumerator.Value);
		}
	}
	public void LoadGBResearchCost(object key, object value)
	{
		var nKey = int.Parse((string)key);
		var json = (IDictionary)value;
		var info = new GBResearchCost();
		// Every cost column is parsed even if a row uses only some of them, so each one must hold
		// numeric text in every row.
		info.CostGuildCoinVal = int.Parse((string)json["CostGuildCoinVal"]);
		info.CostRes_Cubic = int.Parse((string)json["CostRes_Cubic"]);
		info.CostRes_Dark = int.Parse((string)json["CostRes_Dark"]);
		info.CostRes_Lumber = int.Parse((string)json["CostRes_Lumber"]);
		info.CostResVal = int.Parse((string)json["CostResVal"]);
		info.CostType = int.Parse((string)json["CostType"]);
		info.EnableGuildLevel = int.Parse((string)json["EnableGuildLevel"]);
		info.ID = int.Parse((string)json["ID"]);
		info.Level = int.Parse((string)json["Level"]);
		// Stored only after all nine columns parse successfully.
		dtGBResearchCost[nKey] = info;
	}

	public void LoadGBResearchSkills(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			LoadGBResearchSkill(enumerator.Key, enumerator.Value);
		}
	}
	public void LoadGBResearchSkill(object key, object value)
	{
		var nKey = int.Parse((string)key);
		var json = (IDictionary)value;
		var info = new GBResearchSkill();
		info.ID = int.Parse((string)json["ID"]);
		info.ResearchCostType = int.Parse((string)json["ResearchCostType"]);
		info.Stat = int.Parse((string)json["Stat"]);
		// StatAdd is fractional and parsed with InvariantCulture, so "0.5" gives 0.5f on any
		// device. A culture that uses a comma as its decimal mark would not read that text the
		// same way.
		info.StatAdd = float.Parse((string)json["StatAdd"], CultureInfo.InvariantCulture);
		info.StatCal = int.Parse((string)json["StatCal"]);
		info.StatDisplay = int.Parse((string)json["StatDisplay"]);
		info.StatType = int.Parse((string)json["StatType"]);
		// TargetRole stays as raw text. Any splitting or matching of its contents is not done at
		// load time.
		info.TargetRole = (string)json["TargetRole"];
		// The key is the outer row key, so two rows sharing an ID field but having different row
		// keys both stay in the table.
		dtGBResearchSkill[nKey] = info;
	}

	public void LoadGBSeasons(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			LoadGBSeason(enumerator.Key, enumerator.Value);
		}
	}
	/// <summary>
	/// Loads one season row. Only Season is numeric; the two bounds are kept as text.
	/// </summary>
	public void LoadGBSeason(object key, object value)
	{
		var nKey = int.Parse((string)key);
		var json = (IDictionary)value;
		var info = new GBSeason();
		// Start and End are kept as raw strings with no date parsing here, so a malformed value
		// loads without error and only surfaces wherever the string is later interpreted.
		info.End = (string)json["End"];
		info.Season = int.Parse((string)json["Season"]);
		info.Start = (string)json["Start"];
		dtGBSeason[nKey] = info;
	}

	public void LoadGiantDatas(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			LoadGiantData(enumerator.Key, enumerator.Value);
		}
	}
	public void LoadGiantData(object key, object value)
	{
		var nKey = int.Parse((string)key);
		var json = (IDictionary)value;
		var info = new GiantData();
		// Each column is an int reference to a row in some other table, parsed as a number only.
		// Nothing checks that the referenced row exists.
		info.BonusStatGroupID = int.Parse((string)json["BonusStatGroupID"]);
		info.CharID = int.Parse((string)json["CharID"]);
		info.GiantID = int.Parse((string)json["GiantID"]);
		info.ItemTreeID = int.Parse((string)json["ItemTreeID"]);
		info.StatDataID = int.Parse((string)json["StatDataID"]);
		dtGiantData[nKey] = info;
	}

	public void LoadGiantExps(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			LoadGiantExp(enumerator.Key, enumerator.Value);
		}
	}
	public void LoadGiantExp(object key, object value)
	{
		var nKey = int.Parse((string)key);
		var json = (IDictionary)value;
		var info = new GiantExp();
		// AccumExp must fit in an int: text above 2147483647 throws OverflowException and aborts
		// the walk.
		info.AccumExp = int.Parse((string)json["AccumExp"]);
		info.BattleEvo = int.Parse((string)json["BattleEvo"]);
		info.BattleLevel = int.Parse((string)json["BattleLevel"]);
		info.BattleRank = int.Parse((string)json["BattleRank"]);
		info.Level = int.Parse((string)json["Level"]);
		dtGiantExp[nKey] = info;
	}

	/// <summary>
	/// Walks each goods row in the dictionary's enumeration order.
	/// </summary>
	public void LoadGoodss(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			LoadGoods(enumerator.Key, enumerator.Value);
		}
	}
	public void LoadGoods(object key, object value)
	{
		var nKey = int.Parse((string)key);
		var json = (IDictionary)value;
		var info = new Goods();
		// Goods rows carry the widest set of columns in this file. All but three are required
		// integers, so one malformed cell in any of them drops the row and ends the remaining
		// walk.
		info.AmountDisplay = int.Parse((string)json["AmountDisplay"]);
		info.BuffEventID = int.Parse((string)json["BuffEventID"]);
		info.BuyCountInitType = int.Parse((string)json["BuyCountInitType"]);
		info.ByMail = int.Parse((string)json["ByMail"]);
		info.ByMailUnit = int.Parse((string)json["ByMailUnit"]);
		info.Category = int.Parse((string)json["Category"]);
		info.CostItemID = int.Parse((string)json["CostItemID"]);
		info.CostItemVal = int.Parse((string)json["CostItemVal"]);
		info.CostTicketID = int.Parse((string)json["CostTicketID"]);
		info.CostTicketVal = int.Parse((string)json["CostTicketVal"]);
		info.DailyDuration = int.Parse((string)json["DailyDuration"]);
		info.EffectCoreEvo = int.Parse((string)json["EffectCoreEvo"]);
		info.EffectCoreRank = int.Parse((string)json["EffectCoreRank"]);
		info.EffectIndex = int.Parse((string)json["EffectIndex"]);
		info.EffectItemTier = int.Parse((string)json["EffectItemTier"]);
		info.ID = int.Parse((string)json["ID"]);
		info.ImageRes = (string)json["ImageRes"];
		info.InappID = int.Parse((string)json["InappID"]);
		// Flag-like columns such as IsEquipSummon and IsVisible are stored as raw ints, not
		// converted to bool, so any integer value loads as written.
		info.IsEquipSummon = int.Parse((string)json["IsEquipSummon"]);
		info.IsExtinction = int.Parse((string)json["IsExtinction"]);
		info.IsVisible = int.Parse((string)json["IsVisible"]);
		info.KeepAfterMaxBuy = int.Parse((string)json["KeepAfterMaxBuy"]);
		info.MainQuestID = int.Parse((string)json["MainQuestID"]);
		info.MaxBuyCoolTime = int.Parse((string)json["MaxBuyCoolTime"]);
		info.MaxBuyCount = int.Parse((string)json["MaxBuyCount"]);
		info.Order = int.Parse((string)json["Order"]);
		info.ResultColCount = int.Parse((string)json["ResultColCount"]);
		info.ResultNoMerge = int.Parse((string)json["ResultNoMerge"]);
		// Sale start and end are kept as unparsed strings, in the same way as the season bounds.
		info.SaleEndDate = (string)json["SaleEndDate"];
		info.SaleStartDate = (string)json["SaleStartDate"];
		info.SubCategory = int.Parse((string)json["SubCategory"]);
		info.TagType = int.Parse((string)json["TagType"]);
		info.TriggerID = int.Parse((string)json["TriggerID"]);
		info.Type = int.Parse((string)json["Type"]);
		dtGoods[nKey] = info;
	}

	public void LoadGoodsDescs(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			LoadGoodsDesc(enumerator.Key, enumerator.Value);
		}
	}
	public void LoadGoodsDesc(object key, object value)
	{
		var nKey = int.Parse((string)key);
		var json = (IDictionary)value;
		var info = new GoodsDesc();
		info.GoodsID = int.Parse((string)json["GoodsID"]);
		info.GoodsRefID = int.Parse((string)json["GoodsRefID"]);
		info.ID = int.Parse((string)json["ID"]);
		info.IsFirstBonus = int.Parse((string)json["IsFirstBonus"]);
		info.IsMainItem = int.Parse((string)json["IsMainItem"]);
		info.IsPaid = int.Parse((string)json["IsPaid"]);
		info.ItemID = int.Parse((string)json["ItemID"]);
		info.ItemVal = int.Parse((string)json["ItemVal"]);
		info.ProvideType = int.Parse((string)json["ProvideType"]);
		// SummonRate is the only fractional column in this row and uses InvariantCulture, while
		// the integer columns above use the current culture.
		info.SummonRate = float.Parse((string)json["SummonRate"], CultureInfo.InvariantCulture);
		dtGoodsDesc[nKey] = info;
	}

	public void LoadGoodsGoals(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			LoadGoodsGoal(enumerator.Key, enumerator.Value);
		}
	}
	/// <summary>
	/// Loads one goal row. Its three item and value pairs are flattened into suffixed columns 0 to
	/// 2.
	/// </summary>
	public void LoadGoodsGoal(object key, object value)
	{
		var nKey = int.Parse((string)key);
		var json = (IDictionary)value;
		var info = new GoodsGoal();
		info.Condition = int.Parse((string)json["Condition"]);
		info.ConditionParam = int.Parse((string)json["ConditionParam"]);
		info.GoodsID = int.Parse((string)json["GoodsID"]);
		info.ID = int.Parse((string)json["ID"]);
		info.ItemID_0 = int.Parse((string)json["ItemID_0"]);
		info.ItemID_1 = int.Parse((string)json["ItemID_1"]);
		info.ItemID_2 = int.Parse((string)json["ItemID_2"]);
		info.ItemVal_0 = int.Parse((string)json["ItemVal_0"]);
		info.ItemVal_1 = int.Parse((string)json["ItemVal_1"]);
		info.ItemVal_2 = int.Parse((string)json["ItemVal_2"]);
		// Stored only once every one of the ten columns has parsed.
		dtGoodsGoal[nKey] = info;
	}

	public void LoadGroupBattles(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			LoadGroupBattle(enumerator.Key, enumerator.Value);
		}
	}
	public void LoadGroupBattle(object key, object value)
	{
		var nKey = int.Parse((string)key);
		var json = (IDictionary)value;
		var info = new GroupBattle();
		info.EnemyType = int.Parse((string)json["EnemyType"]);
		info.Evo = int.Parse((string)json["Evo"]);
		// FakeKey is parsed like any other int column, and the table is still indexed by the outer
		// row key.
		info.FakeKey = int.Parse((string)json["FakeKey"]);
		info.Group = int.Parse((string)json["Group"]);
		info.Level = int.Parse((string)json["Level"]);
		info.LimitBreak = int.Parse((string)json["LimitBreak"]);
		info.Point = int.Parse((string)json["Point"]);
		info.Rank = int.Parse((string)json["Rank"]);
		info.StartPos = int.Parse((string)json["StartPos"]);
		info.Time = int.Parse((string)json["Time"]);
		// A duplicate row key replaces the earlier battle entry.
		dtGroupBattle[nKey] = info;
	}

	public void LoadGroupBattleRewards(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			LoadGroupBattleReward(enumerator.Key, enumerator.Value);
		}
	}
	public void LoadGroupBattleReward(object key, object value)
	{
		var nKey = int.Parse((string)key);
		var json = (IDictionary)value;
		var info = new GroupBattleReward();
		info.Gold = int.Parse((string)json["Gold"]);
		info.Grade = int.Parse((string)json["Grade"]);
		// Max and Min are read separately, with no check that Min is not greater than Max.
		info.Max = int.Parse((string)json["Max"]);
		info.Min = int.Parse((string)json["Min"]);
		info.OpenTime = int.Parse((string)json["OpenTime"]);
		dtGroupBattleReward[nKey] = info;
	}

	public void LoadGuildBuildings(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			// Each guild building row goes through LoadGuildBuilding, which parses and stores it.
			LoadGuildBuilding(enumerator.Key, enumerator.Value);
		}
	}
	public void LoadGuildBuilding(object key, object value)
	{
		var nKey = int.Parse((string)key);
		var json = (IDictionary)value;
		var info = new GuildBuilding();
		info.EnableHallLv = int.Parse((string)json["EnableHallLv"]);
		info.ID = int.Parse((string)json["ID"]);
		info.MaxUpgradeLevel = int.Parse((string)json["MaxUpgradeLevel"]);
		// The three upgrade resources are separate int columns, each required and numeric.
		info.UpgradeRes_Cubic = int.Parse((string)json["UpgradeRes_Cubic"]);
		info.UpgradeRes_Dark = int.Parse((string)json["UpgradeRes_Dark"]);
		info.UpgradeRes_Lumber = int.Parse((string)json["UpgradeRes_Lumber"]);
		dtGuildBuilding[nKey] = info;
	}

	public void LoadGuildShops(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			LoadGuildShop(enumerator.Key, enumerator.Value);
		}
	}
	public void LoadGuildShop(object key, object value)
	{
		var nKey = int.Parse((string)key);
		var json = (IDictionary)value;
		var info = new GuildShop();
		info.CostItemID = int.Parse((string)json["CostItemID"]);
		info.CostItemVal = int.Parse((string)json["CostItemVal"]);
		info.GuildLv = int.Parse((string)json["GuildLv"]);
		info.ItemID = int.Parse((string)json["ItemID"]);
		// This Key field is read from the row and kept on the record, separate from nKey, which
		// alone indexes dtGuildShop.
		info.Key = int.Parse((string)json["Key"]);
		info.Num = int.Parse((string)json["Num"]);
		// NumAddPerGuildLv is fractional and uses InvariantCulture, so "1.5" loads as 1.5f
		// whatever the device locale.
		info.NumAddPerGuildLv = float.Parse((string)json["NumAddPerGuildLv"], CultureInfo.InvariantCulture);
		info.Season = int.Parse((string)json["Season"]);
		dtGuildShop[nKey] = info;
	}

	public void LoadGuildUpgrades(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			LoadGuildUpgrade(enumerator.Key, enumerator.Value);
		}
	}
	public void LoadGuildUpgrade(object key, object value)
	{
		var nKey = int.Parse((string)key);
		var json = (IDictionary)value;
		var info = new GuildUpgrade();
		info.BattleTowerSlot = int.Parse((string)json["BattleTowerSlot"]);
		info.BattleTowerUpCost = int.Parse((string)json["BattleTowerUpCost"]);
		info.HallUpCost = int.Parse((string)json["HallUpCost"]);
		info.Level = int.Parse((string)json["Level"]);
		info.MaxMember = int.Parse((string)json["MaxMember"]);
		// Storage capacity is a required int, so text beyond int range throws OverflowException.
		info.StorageCapacity = int.Parse((string)json["StorageCapacity"]);
		info.StorageEnableHallLevel = int.Parse((string)json["StorageEnableHallLevel"]);
		info.StorageUpCost = int.Parse((string)json["StorageUpCost"]);
		dtGuildUpgrade[nKey] = info;
	}

	public void LoadHalls(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			LoadHall(enumerator.Key, enumerator.Value);
		}
	}
	public void LoadHall(object key, object value)
	{
		var nKey = int.Parse((string)key);
		var json = (IDictionary)value;
		var info = new Hall();
		info.BuildTime = int.Parse((string)json["BuildTime"]);
		// Three cost slots, each an ID and value pair, are flattened into _0 to _2 columns.
		info.CostItemID_0 = int.Parse((string)json["CostItemID_0"]);
		info.CostItemID_1 = int.Parse((string)json["CostItemID_1"]);
		info.CostItemID_2 = int.Parse((string)json["CostItemID_2"]);
		info.CostItemVal_0 = int.Parse((string)json["CostItemVal_0"]);
		info.CostItemVal_1 = int.Parse((string)json["CostItemVal_1"]);
		info.CostItemVal_2 = int.Parse((string)json["CostItemVal_2"]);
		info.EnableMasterLevel = int.Parse((string)json["EnableMasterLevel"]);
		info.IsFreeComplete = int.Parse((string)json["IsFreeComplete"]);
		info.Level = int.Parse((string)json["Level"]);
		// StorageRaidRate is fractional and parsed with InvariantCulture, unlike the integer
		// columns around it.
		info.StorageRaidRate = float.Parse((string)json["StorageRaidRate"], CultureInfo.InvariantCulture);
		dtHall[nKey] = info;
	}

	public void LoadHelpGroups(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			LoadHelpGroup(enumerator.Key, enumerator.Value);
		}
	}
	public void LoadHelpGroup(object key, object value)
	{
		var nKey = int.Parse((string)key);
		var json = (IDictionary)value;
		var info = new HelpGroup();
		// A help group row carries only its ID, but the table is still keyed by the outer row key.
		info.ID = int.Parse((string)json["ID"]);
		dtHelpGroup[nKey] = info;
	}

	public void LoadHelpTexts(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			LoadHelpText(enumerator.Key, enumerator.Value);
		}
	}
	public void LoadHelpText(object key, object value)
	{
		var nKey = int.Parse((string)key);
		var json = (IDictionary)value;
		var info = new HelpText();
		info.GroupID = int.Parse((string)json["GroupID"]);
		// Key and GroupID are stored as plain ints, with no lookup into dtHelpGroup here, so help
		// text can load before or after its groups.
		info.Key = int.Parse((string)json["Key"]);
		dtHelpText[nKey] = info;
	}

	public void LoadHeroDatas(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			LoadHeroData(enumerator.Key, enumerator.Value);
		}
	}
	public void LoadHeroData(object key, object value)
	{
		var nKey = int.Parse((string)key);
		var json = (IDictionary)value;
		var info = new HeroData();
		info.BonusStatGroupID = int.Parse((string)json["BonusStatGroupID"]);
		info.CharID = int.Parse((string)json["CharID"]);
		info.HeroID = int.Parse((string)json["HeroID"]);
		info.HeroPieceItemID = int.Parse((string)json["HeroPieceItemID"]);
		info.InitEvoGrade = int.Parse((string)json["InitEvoGrade"]);
		// The three inscription slots are numbered columns, and each must hold numeric text.
		info.InscriptionID_0 = int.Parse((string)json["InscriptionID_0"]);
		info.InscriptionID_1 = int.Parse((string)json["InscriptionID_1"]);
		info.InscriptionID_2 = int.Parse((string)json["InscriptionID_2"]);
		info.ItemTreeID = int.Parse((string)json["ItemTreeID"]);
		info.ListState = int.Parse((string)json["ListState"]);
		info.MaxEvoGrade = int.Parse((string)json["MaxEvoGrade"]);
		info.StatDataID = int.Parse((string)json["StatDataID"]);
		dtHeroData[nKey] = info;
	}

	public void LoadHeroEvoUps(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			LoadHeroEvoUp(enumerator.Key, enumerator.Value);
		}
	}
	public void LoadHeroEvoUp(object key, object value)
	{
		var nKey = int.Parse((string)key);
		var json = (IDictionary)value;
		var info = new HeroEvoUp();
		info.EvoCostHeroPiece = int.Parse((string)json["EvoCostHeroPiece"]);
		info.EvoCostItemID = int.Parse((string)json["EvoCostItemID"]);
		info.EvoCostItemVal = int.Parse((string)json["EvoCostItemVal"]);
		info.HeroCoreSlot = int.Parse((string)json["HeroCoreSlot"]);
		// HeroEvoNext is stored as read, with no check that it names another loaded row.
		info.HeroEvoNext = int.Parse((string)json["HeroEvoNext"]);
		info.SummonAgainHeroPiece = int.Parse((string)json["SummonAgainHeroPiece"]);
		info.SummonCostHeroPiece = int.Parse((string)json["SummonCostHeroPiece"]);
		dtHeroEvoUp[nKey] = info;
	}

	public void LoadHeroExps(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			LoadHeroExp(enumerator.Key, enumerator.Value);
		}
	}
	public void LoadHeroExp(object key, object value)
	{
		var nKey = int.Parse((string)key);
		var json = (IDictionary)value;
		var info = new HeroExp();
		// AccumExp is an int, so values above 2147483647 fail the row with OverflowException.
		info.AccumExp = int.Parse((string)json["AccumExp"]);
		info.FitRank = int.Parse((string)json["FitRank"]);
		info.Level = int.Parse((string)json["Level"]);
		dtHeroExp[nKey] = info;
	}

	public void LoadHeroSelects(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			LoadHeroSelect(enumerator.Key, enumerator.Value);
		}
	}
	public void LoadHeroSelect(object key, object value)
	{
		var nKey = int.Parse((string)key);
		var json = (IDictionary)value;
		var info = new HeroSelect();
		// Evo, HeroID, ID and SelectID are each required integers, and this short row fails as a
		// whole on any bad one.
		info.Evo = int.Parse((string)json["Evo"]);
		info.HeroID = int.Parse((string)json["HeroID"]);
		info.ID = int.Parse((string)json["ID"]);
		info.SelectID = int.Parse((string)json["SelectID"]);
		dtHeroSelect[nKey] = info;
	}

	public void LoadImmuneAbnormals(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			LoadImmuneAbnormal(enumerator.Key, enumerator.Value);
		}
	}
	public void LoadImmuneAbnormal(object key, object value)
	{
		var nKey = int.Parse((string)key);
		var json = (IDictionary)value;
		var info = new ImmuneAbnormal();
		// Both AbnormalState and FakeKey are parsed as ints, and the record is indexed by nKey.
		info.AbnormalState = int.Parse((string)json["AbnormalState"]);
		info.FakeKey = int.Parse((string)json["FakeKey"]);
		info.ID = int.Parse((string)json["ID"]);
		dtImmuneAbnormal[nKey] = info;
	}

	public void LoadInapps(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			LoadInapp(enumerator.Key, enumerator.Value);
		}
	}
	public void LoadInapp(object key, object value)
	{
		var nKey = int.Parse((string)key);
		var json = (IDictionary)value;
		var info = new Inapp();
		info.ID = int.Parse((string)json["ID"]);
		// The store product identifiers and the price are text, so the price is kept exactly as
		// written, with no numeric parsing or currency handling here.
		info.ItemIDApple = (string)json["ItemIDApple"];
		info.ItemIDGoogle = (string)json["ItemIDGoogle"];
		info.Price = (string)json["Price"];
		// A later row with the same parsed key replaces the earlier in-app entry.
		dtInapp[nKey] = info;
	}

	public void LoadInscriptionDatas(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			LoadInscriptionData(enumerator.Key, enumerator.Value);
		}
	}
	public void LoadInscriptionData(object key, object value)
	{
		var nKey = int.Parse((string)key);
		var json = (IDictionary)value;
		var info = new InscriptionData();
		info.CostItemID_0 = int.Parse((string)json["CostItemID_0"]);
		info.CostItemID_1 = int.Parse((string)json["CostItemID_1"]);
		info.CostItemID_2 = int.Parse((string)json["CostItemID_2"]);
		// Cost values are named by two indices, three by five, giving fifteen columns, each parsed
		// on its own and each required.
		info.CostItemVal_0_0 = int.Parse((string)json["CostItemVal_0_0"]);
		info.CostItemVal_0_1 = int.Parse((string)json["CostItemVal_0_1"]);
		info.CostItemVal_0_2 = int.Parse((string)json["CostItemVal_0_2"]);
		info.CostItemVal_0_3 = int.Parse((string)json["CostItemVal_0_3"]);
		info.CostItemVal_0_4 = int.Parse((string)json["CostItemVal_0_4"]);
		info.CostItemVal_1_0 = int.Parse((string)json["CostItemVal_1_0"]);
		info.CostItemVal_1_1 = int.Parse((string)json["CostItemVal_1_1"]);
		info.CostItemVal_1_2 = int.Parse((string)json["CostItemVal_1_2"]);
		info.CostItemVal_1_3 = int.Parse((string)json["CostItemVal_1_3"]);
		info.CostItemVal_1_4 = int.Parse((string)json["CostItemVal_1_4"]);
		info.CostItemVal_2_0 = int.Parse((string)json["CostItemVal_2_0"]);
		info.CostItemVal_2_1 = int.Parse((string)json["CostItemVal_2_1"]);
		info.CostItemVal_2_2 = int.Parse((string)json["CostItemVal_2_2"]);
		info.CostItemVal_2_3 = int.Parse((string)json["CostItemVal_2_3"]);
		info.CostItemVal_2_4 = int.Parse((string)json["CostItemVal_2_4"]);
		info.ID = int.Parse((string)json["ID"]);
		info.ImageRes = (string)json["ImageRes"];
		// StatVal is parsed as an int here, unlike the float StatAdd in research skills, so
		// fractional text such as "1.5" throws FormatException.
		info.StatID = int.Parse((string)json["StatID"]);
		info.StatType = int.Parse((string)json["StatType"]);
		info.StatVal = int.Parse((string)json["StatVal"]);
		// All twenty-three columns must parse before the record reaches dtInscriptionData.
		dtInscriptionData[nKey] = info;
	}

	/// <summary>
	/// Walks the slot table the same way as the other walkers, passing each raw key and value to
	/// LoadInscriptionSlot for parsing and storage.
	/// </summary>
	public void LoadInscriptionSlots(IDictionary dic)
	{
		var enumerator = dic.GetEnumerator();
		while(enumerator.MoveNext())
		{
			LoadInscriptionSlot(enumerator.Key, enumerator.Value);
		}
	}
}
