/*
 * Holds game data tables as keyed dictionaries and fills them from rows that arrive as
 * string-valued dictionaries. Localized text and the prohibited chat and nickname lists use string
 * keys. Text lookups fall back to an empty string, and the prohibited lists store keys with null
 * values, so only membership matters. The other tables use paired loaders: the plural one walks an
 * IDictionary of rows and passes each key and value to the singular one. The singular loader
 * parses the row key to int, converts each named column with int.Parse, invariant-culture
 * float.Parse, bool.Parse or a plain string cast, and stores the record under the parsed key.
 * Loaders may run in any order and repeated keys overwrite earlier records; a bad row throws out
 * of the loader after earlier rows have already been stored.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;

public partial class Datatable
{
	const string DATATABLE_NAME = "dtdatas";

	protected bool _isLoaded = false;
	protected bool _failure = false;

	bool _isUpdatedDT = false;
	public string currentLanguage;

	#region GetML

	/// <summary>
	/// Looks up localized text by its full key. A key that was never loaded returns an empty string
	/// instead of throwing, so a caller cannot tell a missing entry from text that was loaded as
	/// empty. The method is virtual, and the three-argument overload calls through it, so an
	/// override also changes what that overload returns.
	/// </summary>
	public virtual string GetML(string key)
	{
		return dtML.ContainsKey(key) ? dtML[key] : "";
	}

	/// <summary>
	/// Builds the full text key as simple type name, key and id joined by dots. For example, type
	/// Buff with key "Name" and id "3" gives "Buff.Name.3". Type.Name omits the namespace, so two
	/// types with the same simple name in different namespaces resolve to the same text.
	/// </summary>
	public string GetML(Type type, string key, string id)
	{
		return GetML(string.Format("{0}.{1}.{2}", type.Name, key, id));
	}

	/// <summary>
	/// Stores one localized text row. The key must be a string, and the value must be a
	/// Dictionary&lt;string, string&gt; with a "Text" entry. Only that entry is kept; any other
	/// columns in the row are dropped.
	/// </summary>
	public void LoadML(object key, object value)
	{
		// The as cast yields null for any other value type, and the next line then throws a
		// NullReferenceException. A row with no "Text" entry throws KeyNotFoundException from the
		// dictionary indexer.
		var data = value as Dictionary<string, string>;
		var text = data["Text"];

		// Assigning through the indexer means a repeated key replaces the earlier text rather than
		// throwing, so the last row loaded for a key wins.
		dtML[(string)key] = text;
	}

	#endregion

	#region ProhibitedChatKo

	/// <summary>
	/// Membership is an exact whole-key match on the stored dictionary. A word only matches if it
	/// was loaded as exactly that key; this method does no substring or pattern search.
	/// </summary>
	public bool IsExistProhibitedChatKo(string key)
	{
		return dtProhibitedChatKo.ContainsKey(key);
	}

	/// <summary>
	/// The dictionary serves as a set: the key is all that is stored and the null value is never
	/// read. Loading the same word twice is harmless because the indexer overwrites the entry.
	/// </summary>
	public void LoadProhibitedChatKo(object key, object value)
	{
		dtProhibitedChatKo[(string)key] = null;
	}

	#endregion

	#region ProhibitedChatAll

	/// <summary>
	/// Same exact-key membership test as the Korean chat list, but against the list loaded by
	/// LoadProhibitedChatAll.
	/// </summary>
	public bool IsExistProhibitedChatAll(string key)
	{
		return dtProhibitedChatAll.ContainsKey(key);
	}

	/// <summary>
	/// Each call adds one word to the set read by IsExistProhibitedChatAll; a non-string key throws
	/// InvalidCastException.
	/// </summary>
	public void LoadProhibitedChatAll(object key, object value)
	{
		dtProhibitedChatAll[(string)key] = null;
	}

	#endregion

	#region ProhibitedNickKo

	/// <summary>
	/// Checks a candidate nickname against the words loaded by LoadProhibitedNickKo, as a whole-key
	/// match.
	/// </summary>
	public bool IsExistProhibitedNickKo(string key)
	{
		return dtProhibitedNickKo.ContainsKey(key);
	}

	/// <summary>
	/// Registers one nickname word with a null placeholder value; repeats are absorbed.
	/// </summary>
	public void LoadProhibitedNickKo(object key, object value)
	{
		dtProhibitedNickKo[(string)key] = null;
	}

	#endregion

	#region ProhibitedNickAll

	/// <summary>
	/// Whole-key membership test against the set filled by LoadProhibitedNickAll.
	/// </summary>
	public bool IsExistProhibitedNickAll(string key)
	{
		return dtProhibitedNickAll.ContainsKey(key);
	}

	/// <summary>
	/// Adds one word to the nickname set shared by all languages; the value argument is ignored.
	/// </summary>
	public void LoadProhibitedNickAll(object key, object value)
	{
		dtProhibitedNickAll[(string)key] = null;
	}

	#endregion

	#region ProhibitedNickSpecial

	/// <summary>
	/// Registers a key in dtProhibitedNickSpecial with a null value, so later reads can only use
	/// membership.
	/// </summary>
	public void LoadProhibitedNickSpecial(object key, object value)
	{
		dtProhibitedNickSpecial[(string)key] = null;
	}

	#endregion

	#region Achieve

	/// <summary>
	/// Feeds every row of an Achieve table to LoadAchieve. An empty dictionary leaves dtAchieve
	/// unchanged, and rows are applied in the dictionary's own enumeration order.
	/// </summary>
	public void LoadAchieves(IDictionary dic)
	{
		// IDictionary.GetEnumerator returns an IDictionaryEnumerator, which exposes Key and Value
		// directly, so each row needs no DictionaryEntry unboxing.
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadAchieve(enu.Key, enu.Value);
		}
	}

	public void LoadAchieve(object key, object value)
	{
		// The row key becomes the table key. It must be a string holding an int: an empty string
		// throws FormatException, and "2147483648" throws OverflowException.
		var intKey = int.Parse((string)key);
		// Each row value must itself be a dictionary of column name to string; any other value
		// type throws InvalidCastException.
		var dicValue = (IDictionary)value;

		// The record is built completely before it is stored. A failing column therefore leaves
		// any earlier record under the same key in place.
		var data = new Achieve();
		// A missing column reads as null through IDictionary indexers such as Hashtable's.
		// int.Parse(null) then throws ArgumentNullException and aborts the whole row.
		data.AchieveIDForUnlock = int.Parse((string)dicValue["AchieveIDForUnlock"]);
		data.AchievementThumb = (string)dicValue["AchievementThumb"];
		data.Category = int.Parse((string)dicValue["Category"]);
		data.ClearVal = int.Parse((string)dicValue["ClearVal"]);
		data.ConditionParam_0 = int.Parse((string)dicValue["ConditionParam_0"]);
		data.ConditionParam_1 = int.Parse((string)dicValue["ConditionParam_1"]);
		data.ConditionType = int.Parse((string)dicValue["ConditionType"]);
		// The ID column is parsed separately from the row key, and nothing here checks that the
		// two agree; lookups in dtAchieve use the row key.
		data.ID = int.Parse((string)dicValue["ID"]);
		data.IsResetDaily = int.Parse((string)dicValue["IsResetDaily"]);
		data.IsResetWeekly = int.Parse((string)dicValue["IsResetWeekly"]);
		data.RwdItemID_0 = int.Parse((string)dicValue["RwdItemID_0"]);
		data.RwdItemID_1 = int.Parse((string)dicValue["RwdItemID_1"]);
		data.RwdItemValue_0 = int.Parse((string)dicValue["RwdItemValue_0"]);
		data.RwdItemValue_1 = int.Parse((string)dicValue["RwdItemValue_1"]);
		data.SortingOrder = int.Parse((string)dicValue["SortingOrder"]);
		
		// Keys are compared after parsing, so rows "7" and "07" both land on 7. Whichever the
		// enumeration reaches last replaces the other.
		dtAchieve[intKey] = data;
	}

	#endregion Achieve

	#region AchievementOS

	/// <summary>
	/// Passes each AchievementOS row in order to LoadAchievementOS. A row that throws stops the
	/// walk, and rows stored before it stay in the table.
	/// </summary>
	public void LoadAchievementOSs(IDictionary dic)
	{
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadAchievementOS(enu.Key, enu.Value);
		}
	}

	public void LoadAchievementOS(object key, object value)
	{
		var intKey = int.Parse((string)key);
		var dicValue = (IDictionary)value;

		var data = new AchievementOS();
		// Code is kept as the raw string, so a missing Code column stores null instead of
		// throwing.
		data.Code = (string)dicValue["Code"];
		data.ID = int.Parse((string)dicValue["ID"]);
		data.Param = int.Parse((string)dicValue["Param"]);
		
		dtAchievementOS[intKey] = data;
	}

	#endregion AchievementOS

	#region ActiveSkill

	/// <summary>
	/// Walks the ActiveSkill rows. This table has the widest mix of column types in the document:
	/// int, float and plain string.
	/// </summary>
	public void LoadActiveSkills(IDictionary dic)
	{
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadActiveSkill(enu.Key, enu.Value);
		}
	}

	public void LoadActiveSkill(object key, object value)
	{
		var intKey = int.Parse((string)key);
		var dicValue = (IDictionary)value;

		var data = new ActiveSkill();
		data.ActiveStart = int.Parse((string)dicValue["ActiveStart"]);
		data.AggroAdd = int.Parse((string)dicValue["AggroAdd"]);
		// Float columns are parsed in the invariant culture, so "1.5" means one and a half even on
		// a machine whose locale uses a comma decimal separator.
		data.AggroRate = float.Parse((string)dicValue["AggroRate"], CultureInfo.InvariantCulture);
		data.Auto = int.Parse((string)dicValue["Auto"]);
		data.Condition = int.Parse((string)dicValue["Condition"]);
		data.ConVal = int.Parse((string)dicValue["ConVal"]);
		// CoolTime and ReuseTime stay as floats, so fractional values such as "0.5" are kept
		// rather than rejected as int.Parse would reject them.
		data.CoolTime = float.Parse((string)dicValue["CoolTime"], CultureInfo.InvariantCulture);
		data.Count = int.Parse((string)dicValue["Count"]);
		data.DamageType = int.Parse((string)dicValue["DamageType"]);
		data.DescAfterSkillLv = int.Parse((string)dicValue["DescAfterSkillLv"]);
		data.Icon = (string)dicValue["Icon"];
		data.ID = int.Parse((string)dicValue["ID"]);
		data.IsNoticed = int.Parse((string)dicValue["IsNoticed"]);
		data.IsSpell = int.Parse((string)dicValue["IsSpell"]);
		data.MoveType = int.Parse((string)dicValue["MoveType"]);
		data.Objective = int.Parse((string)dicValue["Objective"]);
		data.Priority = int.Parse((string)dicValue["Priority"]);
		data.Projectile = int.Parse((string)dicValue["Projectile"]);
		data.Range = float.Parse((string)dicValue["Range"], CultureInfo.InvariantCulture);
		data.ReuseTime = float.Parse((string)dicValue["ReuseTime"], CultureInfo.InvariantCulture);
		// Time_0 and Time_1 are stored as strings without parsing, so their format is not checked
		// here.
		data.Time_0 = (string)dicValue["Time_0"];
		data.Time_1 = (string)dicValue["Time_1"];
		data.UseType = int.Parse((string)dicValue["UseType"]);
		data.Voice_Skill = (string)dicValue["Voice_Skill"];
		
		dtActiveSkill[intKey] = data;
	}

	#endregion ActiveSkill

	#region ActiveSkillFunction

	/// <summary>
	/// Loads ActiveSkillFunction rows, each keyed by its own row key; the ActiveSkillID column
	/// inside is stored but not looked up.
	/// </summary>
	public void LoadActiveSkillFunctions(IDictionary dic)
	{
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadActiveSkillFunction(enu.Key, enu.Value);
		}
	}

	public void LoadActiveSkillFunction(object key, object value)
	{
		var intKey = int.Parse((string)key);
		var dicValue = (IDictionary)value;

		var data = new ActiveSkillFunction();
		data.ActiveSkillID = int.Parse((string)dicValue["ActiveSkillID"]);
		data.BuffID = int.Parse((string)dicValue["BuffID"]);
		data.EffectSubjectNum = int.Parse((string)dicValue["EffectSubjectNum"]);
		data.FuncIndex = int.Parse((string)dicValue["FuncIndex"]);
		data.FuncMaxLv = int.Parse((string)dicValue["FuncMaxLv"]);
		data.FuncMinLv = int.Parse((string)dicValue["FuncMinLv"]);
		data.Function = int.Parse((string)dicValue["Function"]);
		data.Key = int.Parse((string)dicValue["Key"]);
		// Param1 to Param4 are all parsed as floats, so an integer-looking "3" becomes 3.0f, while
		// an empty cell throws FormatException.
		data.Param1 = float.Parse((string)dicValue["Param1"], CultureInfo.InvariantCulture);
		data.Param2 = float.Parse((string)dicValue["Param2"], CultureInfo.InvariantCulture);
		data.Param3 = float.Parse((string)dicValue["Param3"], CultureInfo.InvariantCulture);
		data.Param4 = float.Parse((string)dicValue["Param4"], CultureInfo.InvariantCulture);
		data.SummonID = int.Parse((string)dicValue["SummonID"]);
		data.TargetArea = float.Parse((string)dicValue["TargetArea"], CultureInfo.InvariantCulture);
		data.TargetNum = int.Parse((string)dicValue["TargetNum"]);
		data.TargetType = int.Parse((string)dicValue["TargetType"]);
		
		dtActiveSkillFunction[intKey] = data;
	}

	#endregion ActiveSkillFunction

	#region ArenaGrade

	/// <summary>
	/// Walks ArenaGrade rows into dtArenaGrade.
	/// </summary>
	public void LoadArenaGrades(IDictionary dic)
	{
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadArenaGrade(enu.Key, enu.Value);
		}
	}

	public void LoadArenaGrade(object key, object value)
	{
		var intKey = int.Parse((string)key);
		var dicValue = (IDictionary)value;

		var data = new ArenaGrade();
		data.ConditionPoint = int.Parse((string)dicValue["ConditionPoint"]);
		data.ConditionRanking = int.Parse((string)dicValue["ConditionRanking"]);
		data.DailyMaxCurrency = int.Parse((string)dicValue["DailyMaxCurrency"]);
		data.DailyMaxGold = int.Parse((string)dicValue["DailyMaxGold"]);
		data.Grade = int.Parse((string)dicValue["Grade"]);
		data.GradeGroup = int.Parse((string)dicValue["GradeGroup"]);
		// Key is a column separate from the row key, and the two are not compared.
		data.Key = int.Parse((string)dicValue["Key"]);
		data.Rank = int.Parse((string)dicValue["Rank"]);
		data.SeasonRewardItemID_0 = int.Parse((string)dicValue["SeasonRewardItemID_0"]);
		data.SeasonRewardItemID_1 = int.Parse((string)dicValue["SeasonRewardItemID_1"]);
		data.SeasonRewardItemVal_0 = int.Parse((string)dicValue["SeasonRewardItemVal_0"]);
		data.SeasonRewardItemVal_1 = int.Parse((string)dicValue["SeasonRewardItemVal_1"]);
		data.SubRank = int.Parse((string)dicValue["SubRank"]);
		
		dtArenaGrade[intKey] = data;
	}

	#endregion ArenaGrade

	#region BaseBuilding

	/// <summary>
	/// Loads BaseBuilding rows, whose columns are all integers apart from the row key conversion.
	/// </summary>
	public void LoadBaseBuildings(IDictionary dic)
	{
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadBaseBuilding(enu.Key, enu.Value);
		}
	}

	public void LoadBaseBuilding(object key, object value)
	{
		var intKey = int.Parse((string)key);
		var dicValue = (IDictionary)value;

		var data = new BaseBuilding();
		data.EnableHallLevel = int.Parse((string)dicValue["EnableHallLevel"]);
		data.ID = int.Parse((string)dicValue["ID"]);
		data.PlantInitCapacity = int.Parse((string)dicValue["PlantInitCapacity"]);
		data.PlantInitResource = int.Parse((string)dicValue["PlantInitResource"]);
		data.ResourceItemID = int.Parse((string)dicValue["ResourceItemID"]);
		data.TowerEnableHallLevel_0 = int.Parse((string)dicValue["TowerEnableHallLevel_0"]);
		data.TowerEnableHallLevel_1 = int.Parse((string)dicValue["TowerEnableHallLevel_1"]);
		data.TowerEnableHallLevel_2 = int.Parse((string)dicValue["TowerEnableHallLevel_2"]);
		
		dtBaseBuilding[intKey] = data;
	}

	#endregion BaseBuilding

	#region BaseResourceCost

	/// <summary>
	/// Each BaseResourceCost row carries begin and end values for cash and resource, all parsed as
	/// int.
	/// </summary>
	public void LoadBaseResourceCosts(IDictionary dic)
	{
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadBaseResourceCost(enu.Key, enu.Value);
		}
	}

	public void LoadBaseResourceCost(object key, object value)
	{
		var intKey = int.Parse((string)key);
		var dicValue = (IDictionary)value;

		var data = new BaseResourceCost();
		data.BeginCash = int.Parse((string)dicValue["BeginCash"]);
		data.BeginResource = int.Parse((string)dicValue["BeginResource"]);
		data.EndCash = int.Parse((string)dicValue["EndCash"]);
		data.EndResource = int.Parse((string)dicValue["EndResource"]);
		data.Key = int.Parse((string)dicValue["Key"]);
		
		dtBaseResourceCost[intKey] = data;
	}

	#endregion BaseResourceCost

	#region BaseUnlock

	/// <summary>
	/// Fills dtBaseUnlock from its rows in enumeration order.
	/// </summary>
	public void LoadBaseUnlocks(IDictionary dic)
	{
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadBaseUnlock(enu.Key, enu.Value);
		}
	}

	public void LoadBaseUnlock(object key, object value)
	{
		var intKey = int.Parse((string)key);
		var dicValue = (IDictionary)value;

		var data = new BaseUnlock();
		data.BuildingID = int.Parse((string)dicValue["BuildingID"]);
		data.ID = int.Parse((string)dicValue["ID"]);
		data.Level = int.Parse((string)dicValue["Level"]);
		data.Type = int.Parse((string)dicValue["Type"]);
		data.Val = int.Parse((string)dicValue["Val"]);
		
		dtBaseUnlock[intKey] = data;
	}

	#endregion BaseUnlock

	#region BattleSceneData

	/// <summary>
	/// Loads BattleSceneData rows; every column is an int.
	/// </summary>
	public void LoadBattleSceneDatas(IDictionary dic)
	{
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadBattleSceneData(enu.Key, enu.Value);
		}
	}

	public void LoadBattleSceneData(object key, object value)
	{
		var intKey = int.Parse((string)key);
		var dicValue = (IDictionary)value;

		var data = new BattleSceneData();
		data.BuildingID = int.Parse((string)dicValue["BuildingID"]);
		data.Category = int.Parse((string)dicValue["Category"]);
		// FakeKey is just another int column here; the table is still keyed by the parsed row key.
		data.FakeKey = int.Parse((string)dicValue["FakeKey"]);
		data.Scene = int.Parse((string)dicValue["Scene"]);
		data.StageHelperIndex = int.Parse((string)dicValue["StageHelperIndex"]);
		
		dtBattleSceneData[intKey] = data;
	}

	#endregion BattleSceneData

	#region BattleSpeed

	/// <summary>
	/// Loads the BattleSpeed table of ID and Speed pairs.
	/// </summary>
	public void LoadBattleSpeeds(IDictionary dic)
	{
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadBattleSpeed(enu.Key, enu.Value);
		}
	}

	public void LoadBattleSpeed(object key, object value)
	{
		var intKey = int.Parse((string)key);
		var dicValue = (IDictionary)value;

		var data = new BattleSpeed();
		data.ID = int.Parse((string)dicValue["ID"]);
		// Speed uses the invariant culture, matching every other float column in this loader set.
		data.Speed = float.Parse((string)dicValue["Speed"], CultureInfo.InvariantCulture);
		
		dtBattleSpeed[intKey] = data;
	}

	#endregion BattleSpeed

	#region BonusAggro

	/// <summary>
	/// Loads BonusAggro rows pairing an int Aggro with a float Param.
	/// </summary>
	public void LoadBonusAggros(IDictionary dic)
	{
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadBonusAggro(enu.Key, enu.Value);
		}
	}

	public void LoadBonusAggro(object key, object value)
	{
		var intKey = int.Parse((string)key);
		var dicValue = (IDictionary)value;

		var data = new BonusAggro();
		data.Aggro = int.Parse((string)dicValue["Aggro"]);
		data.Param = float.Parse((string)dicValue["Param"], CultureInfo.InvariantCulture);
		
		dtBonusAggro[intKey] = data;
	}

	#endregion BonusAggro

	#region BonusStatValue

	/// <summary>
	/// Walks BonusStatValue rows into dtBonusStatValue.
	/// </summary>
	public void LoadBonusStatValues(IDictionary dic)
	{
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadBonusStatValue(enu.Key, enu.Value);
		}
	}

	public void LoadBonusStatValue(object key, object value)
	{
		var intKey = int.Parse((string)key);
		var dicValue = (IDictionary)value;

		var data = new BonusStatValue();
		data.FakeKey = int.Parse((string)dicValue["FakeKey"]);
		data.GroupID = int.Parse((string)dicValue["GroupID"]);
		data.Stat = int.Parse((string)dicValue["Stat"]);
		data.StatType = int.Parse((string)dicValue["StatType"]);
		// Value is a float here, while the BuffElement loader parses its Value column as int.
		data.Value = float.Parse((string)dicValue["Value"], CultureInfo.InvariantCulture);
		
		dtBonusStatValue[intKey] = data;
	}

	#endregion BonusStatValue

	#region Buff

	/// <summary>
	/// Loads Buff rows, which mix float, int, bool and string columns.
	/// </summary>
	public void LoadBuffs(IDictionary dic)
	{
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadBuff(enu.Key, enu.Value);
		}
	}

	public void LoadBuff(object key, object value)
	{
		var intKey = int.Parse((string)key);
		var dicValue = (IDictionary)value;

		var data = new Buff();
		// Duration accepts fractional values through the invariant-culture float parse.
		data.Duration = float.Parse((string)dicValue["Duration"], CultureInfo.InvariantCulture);
		data.ElementID1 = int.Parse((string)dicValue["ElementID1"]);
		data.ElementID2 = int.Parse((string)dicValue["ElementID2"]);
		data.EndEffect1 = (string)dicValue["EndEffect1"];
		data.EndEffect2 = (string)dicValue["EndEffect2"];
		data.Icon = (string)dicValue["Icon"];
		data.ID = int.Parse((string)dicValue["ID"]);
		// bool.Parse accepts "True" or "false" in any letter case, with surrounding whitespace,
		// but throws FormatException on "1" or "0".
		data.IsDispelled = bool.Parse((string)dicValue["IsDispelled"]);
		data.IsSymbol = bool.Parse((string)dicValue["IsSymbol"]);
		data.Layer1 = int.Parse((string)dicValue["Layer1"]);
		data.Layer2 = int.Parse((string)dicValue["Layer2"]);
		// Effect and texture names are copied as strings, so an empty cell stays an empty string
		// and is not converted.
		data.LoopEffect1 = (string)dicValue["LoopEffect1"];
		data.LoopEffect2 = (string)dicValue["LoopEffect2"];
		data.MaxStack = int.Parse((string)dicValue["MaxStack"]);
		data.StartEffect1 = (string)dicValue["StartEffect1"];
		data.StartEffect2 = (string)dicValue["StartEffect2"];
		data.Texture = (string)dicValue["Texture"];
		
		dtBuff[intKey] = data;
	}

	#endregion Buff

	#region BuffElement

	/// <summary>
	/// Loads BuffElement rows; every column is parsed as int.
	/// </summary>
	public void LoadBuffElements(IDictionary dic)
	{
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadBuffElement(enu.Key, enu.Value);
		}
	}

	public void LoadBuffElement(object key, object value)
	{
		var intKey = int.Parse((string)key);
		var dicValue = (IDictionary)value;

		var data = new BuffElement();
		data.ID = int.Parse((string)dicValue["ID"]);
		data.Sign = int.Parse((string)dicValue["Sign"]);
		data.TextSign = int.Parse((string)dicValue["TextSign"]);
		data.Time = int.Parse((string)dicValue["Time"]);
		data.TypeGroup = int.Parse((string)dicValue["TypeGroup"]);
		data.Value = int.Parse((string)dicValue["Value"]);
		
		dtBuffElement[intKey] = data;
	}

	#endregion BuffElement

	#region BuffEvent

	/// <summary>
	/// Fills dtBuffEvent, keeping Icon as a string and the stat columns as ints.
	/// </summary>
	public void LoadBuffEvents(IDictionary dic)
	{
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadBuffEvent(enu.Key, enu.Value);
		}
	}

	public void LoadBuffEvent(object key, object value)
	{
		var intKey = int.Parse((string)key);
		var dicValue = (IDictionary)value;

		var data = new BuffEvent();
		data.Icon = (string)dicValue["Icon"];
		data.ID = int.Parse((string)dicValue["ID"]);
		data.StatDisplay = int.Parse((string)dicValue["StatDisplay"]);
		data.StatID = int.Parse((string)dicValue["StatID"]);
		data.StatOperator = int.Parse((string)dicValue["StatOperator"]);
		data.StatType = int.Parse((string)dicValue["StatType"]);
		
		dtBuffEvent[intKey] = data;
	}

	#endregion BuffEvent

	#region CharData

	/// <summary>
	/// Walks CharData rows into dtCharData.
	/// </summary>
	public void LoadCharDatas(IDictionary dic)
	{
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadCharData(enu.Key, enu.Value);
		}
	}

	public void LoadCharData(object key, object value)
	{
		var intKey = int.Parse((string)key);
		var dicValue = (IDictionary)value;

		var data = new CharData();
		// Attack_RangeType is the only bool column in CharData, so the cell must hold true or
		// false text rather than a number.
		data.Attack_RangeType = bool.Parse((string)dicValue["Attack_RangeType"]);
		data.DialogOffsetX = float.Parse((string)dicValue["DialogOffsetX"], CultureInfo.InvariantCulture);
		data.DialogOffsetY = float.Parse((string)dicValue["DialogOffsetY"], CultureInfo.InvariantCulture);
		data.DialogScale = float.Parse((string)dicValue["DialogScale"], CultureInfo.InvariantCulture);
		data.EffectScale = float.Parse((string)dicValue["EffectScale"], CultureInfo.InvariantCulture);
		data.FaceImage = (string)dicValue["FaceImage"];
		data.Group = int.Parse((string)dicValue["Group"]);
		data.ID = int.Parse((string)dicValue["ID"]);
		data.IllustImage = (string)dicValue["IllustImage"];
		data.ImmuneAbnormalID = int.Parse((string)dicValue["ImmuneAbnormalID"]);
		data.MoveSpeed = float.Parse((string)dicValue["MoveSpeed"], CultureInfo.InvariantCulture);
		data.PrefabName = (string)dicValue["PrefabName"];
		data.Protect = int.Parse((string)dicValue["Protect"]);
		data.ReservedPos = int.Parse((string)dicValue["ReservedPos"]);
		data.Role = int.Parse((string)dicValue["Role"]);
		// Scale, UIScale and the dialog offsets are floats, so values such as "-0.25" parse the
		// same way on every locale.
		data.Scale = float.Parse((string)dicValue["Scale"], CultureInfo.InvariantCulture);
		data.UIScale = float.Parse((string)dicValue["UIScale"], CultureInfo.InvariantCulture);
		data.Voice_Get = (string)dicValue["Voice_Get"];
		data.Voice_Lose = (string)dicValue["Voice_Lose"];
		data.Voice_Win = (string)dicValue["Voice_Win"];
		data.WorldBossImage = (string)dicValue["WorldBossImage"];
		
		dtCharData[intKey] = data;
	}

	#endregion CharData

	#region ChatInputLimit

	/// <summary>
	/// Loads ChatInputLimit rows, each a pair of ints.
	/// </summary>
	public void LoadChatInputLimits(IDictionary dic)
	{
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadChatInputLimit(enu.Key, enu.Value);
		}
	}

	public void LoadChatInputLimit(object key, object value)
	{
		var intKey = int.Parse((string)key);
		var dicValue = (IDictionary)value;

		var data = new ChatInputLimit();
		data.ID = int.Parse((string)dicValue["ID"]);
		data.LimitTime = int.Parse((string)dicValue["LimitTime"]);
		
		dtChatInputLimit[intKey] = data;
	}

	#endregion ChatInputLimit

	#region CombatPoint

	/// <summary>
	/// Loads CombatPoint rows into dtCombatPoint.
	/// </summary>
	public void LoadCombatPoints(IDictionary dic)
	{
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadCombatPoint(enu.Key, enu.Value);
		}
	}

	public void LoadCombatPoint(object key, object value)
	{
		var intKey = int.Parse((string)key);
		var dicValue = (IDictionary)value;

		var data = new CombatPoint();
		data.FakeKey = int.Parse((string)dicValue["FakeKey"]);
		// Multiplier is the only float column of the row and uses the invariant culture like the
		// rest.
		data.Multiplier = float.Parse((string)dicValue["Multiplier"], CultureInfo.InvariantCulture);
		data.Stat = int.Parse((string)dicValue["Stat"]);
		data.StatType = int.Parse((string)dicValue["StatType"]);
		
		dtCombatPoint[intKey] = data;
	}

	#endregion CombatPoint

	#region Core

	/// <summary>
	/// Walks Core rows into dtCore.
	/// </summary>
	public void LoadCores(IDictionary dic)
	{
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadCore(enu.Key, enu.Value);
		}
	}

	public void LoadCore(object key, object value)
	{
		var intKey = int.Parse((string)key);
		var dicValue = (IDictionary)value;

		var data = new Core();
		data.CharID = int.Parse((string)dicValue["CharID"]);
		data.CharType = int.Parse((string)dicValue["CharType"]);
		data.CharTypeID = int.Parse((string)dicValue["CharTypeID"]);
		data.CoreType = int.Parse((string)dicValue["CoreType"]);
		data.DescID = int.Parse((string)dicValue["DescID"]);
		data.ID = int.Parse((string)dicValue["ID"]);
		data.InitEnchantLevel = int.Parse((string)dicValue["InitEnchantLevel"]);
		data.InitEvo = int.Parse((string)dicValue["InitEvo"]);
		data.InitRank = int.Parse((string)dicValue["InitRank"]);
		// The Is* columns are parsed with int.Parse rather than bool.Parse, so these cells must
		// hold numbers; text such as "true" throws FormatException.
		data.IsCoreEquip = int.Parse((string)dicValue["IsCoreEquip"]);
		data.IsCoreEvoMighty = int.Parse((string)dicValue["IsCoreEvoMighty"]);
		data.IsCoreStat = int.Parse((string)dicValue["IsCoreStat"]);
		data.IsDecompose = int.Parse((string)dicValue["IsDecompose"]);
		data.IsEnchantBase = int.Parse((string)dicValue["IsEnchantBase"]);
		data.IsEnchantMaterial = int.Parse((string)dicValue["IsEnchantMaterial"]);
		data.IsEvoBase = int.Parse((string)dicValue["IsEvoBase"]);
		data.IsEvoMaterial = int.Parse((string)dicValue["IsEvoMaterial"]);
		data.IsHeroEvoMaterial = int.Parse((string)dicValue["IsHeroEvoMaterial"]);
		data.IsHeroEvoMighty = int.Parse((string)dicValue["IsHeroEvoMighty"]);
		data.IsRandEvoMaterial = int.Parse((string)dicValue["IsRandEvoMaterial"]);
		data.IsSynthesis = int.Parse((string)dicValue["IsSynthesis"]);
		
		dtCore[intKey] = data;
	}

	#endregion Core

	#region CoreCost

	/// <summary>
	/// Loads CoreCost rows of cost item ids and amounts, all ints.
	/// </summary>
	public void LoadCoreCosts(IDictionary dic)
	{
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadCoreCost(enu.Key, enu.Value);
		}
	}

	public void LoadCoreCost(object key, object value)
	{
		var intKey = int.Parse((string)key);
		var dicValue = (IDictionary)value;

		var data = new CoreCost();
		data.CoreEnchantCostItemID = int.Parse((string)dicValue["CoreEnchantCostItemID"]);
		data.CoreEnchantCostItemVal = int.Parse((string)dicValue["CoreEnchantCostItemVal"]);
		data.CoreEvoCostItemID = int.Parse((string)dicValue["CoreEvoCostItemID"]);
		data.CoreEvoCostItemVal = int.Parse((string)dicValue["CoreEvoCostItemVal"]);
		data.HeroEvoAddCostItemID = int.Parse((string)dicValue["HeroEvoAddCostItemID"]);
		data.HeroEvoAddCostItemVal = int.Parse((string)dicValue["HeroEvoAddCostItemVal"]);
		data.HeroEvoCostItemID = int.Parse((string)dicValue["HeroEvoCostItemID"]);
		data.HeroEvoCostItemVal = int.Parse((string)dicValue["HeroEvoCostItemVal"]);
		data.ID = int.Parse((string)dicValue["ID"]);
		
		dtCoreCost[intKey] = data;
	}

	#endregion CoreCost

	#region CoreDecompose

	/// <summary>
	/// Fills dtCoreDecompose with ID and DecomposeItemID pairs.
	/// </summary>
	public void LoadCoreDecomposes(IDictionary dic)
	{
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadCoreDecompose(enu.Key, enu.Value);
		}
	}

	public void LoadCoreDecompose(object key, object value)
	{
		var intKey = int.Parse((string)key);
		var dicValue = (IDictionary)value;

		var data = new CoreDecompose();
		data.DecomposeItemID = int.Parse((string)dicValue["DecomposeItemID"]);
		data.ID = int.Parse((string)dicValue["ID"]);
		
		dtCoreDecompose[intKey] = data;
	}

	#endregion CoreDecompose

	#region CoreDesc

	/// <summary>
	/// Loads CoreDesc rows into dtCoreDesc.
	/// </summary>
	public void LoadCoreDescs(IDictionary dic)
	{
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadCoreDesc(enu.Key, enu.Value);
		}
	}

	public void LoadCoreDesc(object key, object value)
	{
		var intKey = int.Parse((string)key);
		var dicValue = (IDictionary)value;

		var data = new CoreDesc();
		// ID is the only column read, so any other columns in the row are ignored.
		data.ID = int.Parse((string)dicValue["ID"]);
		
		dtCoreDesc[intKey] = data;
	}

	#endregion CoreDesc

	#region CoreEnchantRate

	/// <summary>
	/// Loads CoreEnchantRate rows of one int and two floats.
	/// </summary>
	public void LoadCoreEnchantRates(IDictionary dic)
	{
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadCoreEnchantRate(enu.Key, enu.Value);
		}
	}

	public void LoadCoreEnchantRate(object key, object value)
	{
		var intKey = int.Parse((string)key);
		var dicValue = (IDictionary)value;

		var data = new CoreEnchantRate();
		// BonusRate and SuccessRate are stored as parsed, with no range check.
		data.BonusRate = float.Parse((string)dicValue["BonusRate"], CultureInfo.InvariantCulture);
		data.GradeDiff = int.Parse((string)dicValue["GradeDiff"]);
		data.SuccessRate = float.Parse((string)dicValue["SuccessRate"], CultureInfo.InvariantCulture);
		
		dtCoreEnchantRate[intKey] = data;
	}

	#endregion CoreEnchantRate

	#region CoreEvo

	/// <summary>
	/// Loads CoreEvo rows of ID and StatCount.
	/// </summary>
	public void LoadCoreEvos(IDictionary dic)
	{
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadCoreEvo(enu.Key, enu.Value);
		}
	}

	public void LoadCoreEvo(object key, object value)
	{
		var intKey = int.Parse((string)key);
		var dicValue = (IDictionary)value;

		var data = new CoreEvo();
		data.ID = int.Parse((string)dicValue["ID"]);
		data.StatCount = int.Parse((string)dicValue["StatCount"]);
		
		dtCoreEvo[intKey] = data;
	}

	#endregion CoreEvo

	#region CoreInven

	/// <summary>
	/// Fills dtCoreInven with slot counts and their cost item and amount.
	/// </summary>
	public void LoadCoreInvens(IDictionary dic)
	{
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadCoreInven(enu.Key, enu.Value);
		}
	}

	public void LoadCoreInven(object key, object value)
	{
		var intKey = int.Parse((string)key);
		var dicValue = (IDictionary)value;

		var data = new CoreInven();
		data.CostItemID = int.Parse((string)dicValue["CostItemID"]);
		data.CostItemVal = int.Parse((string)dicValue["CostItemVal"]);
		data.ID = int.Parse((string)dicValue["ID"]);
		data.SlotCount = int.Parse((string)dicValue["SlotCount"]);
		
		dtCoreInven[intKey] = data;
	}

	#endregion CoreInven

	#region CoreSelect

	/// <summary>
	/// Passes each CoreSelect row in turn to LoadCoreSelect, in the dictionary's enumeration order.
	/// </summary>
	public void LoadCoreSelects(IDictionary dic)
	{
		var enu = dic.GetEnumerator();

		while (enu.MoveNext())
		{
			LoadCoreSelect(enu.Key, enu.Value);
		}
	}
	
	#endregion CoreSelect
}
