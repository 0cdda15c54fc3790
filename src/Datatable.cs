/*
 * Loads the game's data tables from JSON resources, picks and loads the text language, and lets
 * single values be overridden live and later restored. Load reads the main table file and passes
 * the language step along as its callback. That step loads the default language's text and then
 * the chosen one, then the chat word lists, and finally queues OnLoaded, which builds the derived
 * client data and sets the loaded flag. UpdateDT patches a table field or a text entry through
 * reflection and stores each first original in updateDatas so a reset can restore it. The
 * prohibited-word checks read dictionaries that the LoadProhibited methods fill.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Reflection;

public partial class Datatable {

	/// <summary>
	/// Each sheet is looked up by name, and an entry that is not an IDictionary reaches its loader
	/// as null through the as cast. Fields that depend on other sheets are resolved later in
	/// MakeClientDT, once every sheet is in place.
	/// </summary>
	public void LoadDatatable(IDictionary dict) {
		LoadAchieves(dict["Achieve"] as IDictionary);
		LoadAchievementOSs(dict["AchievementOS"] as IDictionary);
		LoadActiveSkills(dict["ActiveSkill"] as IDictionary);
		LoadActiveSkillFunctions(dict["ActiveSkillFunction"] as IDictionary);
		LoadArenaGrades(dict["ArenaGrade"] as IDictionary);
		LoadBaseBuildings(dict["BaseBuilding"] as IDictionary);
		LoadBaseResourceCosts(dict["BaseResourceCost"] as IDictionary);
		LoadBaseUnlocks(dict["BaseUnlock"] as IDictionary);
		LoadBattleSceneDatas(dict["BattleSceneData"] as IDictionary);
		LoadBattleSpeeds(dict["BattleSpeed"] as IDictionary);
		LoadBonusAggros(dict["BonusAggro"] as IDictionary);
		LoadBonusStatValues(dict["BonusStatValue"] as IDictionary);
		LoadBuffs(dict["Buff"] as IDictionary);
		LoadBuffElements(dict["BuffElement"] as IDictionary);
		LoadBuffEvents(dict["BuffEvent"] as IDictionary);
		LoadCharDatas(dict["CharData"] as IDictionary);
		LoadChatInputLimits(dict["ChatInputLimit"] as IDictionary);
		LoadCombatPoints(dict["CombatPoint"] as IDictionary);
		LoadCores(dict["Core"] as IDictionary);
		LoadCoreCosts(dict["CoreCost"] as IDictionary);
		LoadCoreDecomposes(dict["CoreDecompose"] as IDictionary);
		LoadCoreDescs(dict["CoreDesc"] as IDictionary);
		LoadCoreEnchantRates(dict["CoreEnchantRate"] as IDictionary);
		LoadCoreEvos(dict["CoreEvo"] as IDictionary);
		LoadCoreInvens(dict["CoreInven"] as IDictionary);
		LoadCoreSelects(dict["CoreSelect"] as IDictionary);
		LoadCoreStats(dict["CoreStat"] as IDictionary);
		LoadCoreStatChanges(dict["CoreStatChange"] as IDictionary);
		LoadCoreSummons(dict["CoreSummon"] as IDictionary);
		LoadCoreSynthesiss(dict["CoreSynthesis"] as IDictionary);
		LoadCoreUniques(dict["CoreUnique"] as IDictionary);
		LoadCoreUniqueStats(dict["CoreUniqueStat"] as IDictionary);
		LoadCostumeDatas(dict["CostumeData"] as IDictionary);
		LoadCPWeightRates(dict["CPWeightRate"] as IDictionary);
		LoadCraftExtracts(dict["CraftExtract"] as IDictionary);
		LoadCraftItemGroups(dict["CraftItemGroup"] as IDictionary);
		LoadCraftMixs(dict["CraftMix"] as IDictionary);
		LoadCRMPopups(dict["CRMPopup"] as IDictionary);
		LoadCRMPopupDetails(dict["CRMPopupDetail"] as IDictionary);
		LoadDeckSlots(dict["DeckSlot"] as IDictionary);
		LoadDuelHeroBans(dict["DuelHeroBan"] as IDictionary);
		LoadDuelRankRewards(dict["DuelRankReward"] as IDictionary);
		LoadDuelSeasons(dict["DuelSeason"] as IDictionary);
		LoadDummyArenas(dict["DummyArena"] as IDictionary);
		LoadDummyDuels(dict["DummyDuel"] as IDictionary);
		LoadEquipTrees(dict["EquipTree"] as IDictionary);
		LoadEventActions(dict["EventAction"] as IDictionary);
		LoadEventTriggers(dict["EventTrigger"] as IDictionary);
		LoadEvoStats(dict["EvoStat"] as IDictionary);
		LoadExtraBosss(dict["ExtraBoss"] as IDictionary);
		LoadGather_Herbs(dict["Gather_Herb"] as IDictionary);
		LoadGather_Trees(dict["Gather_Tree"] as IDictionary);
		LoadGather_Veins(dict["Gather_Vein"] as IDictionary);
		LoadGBRankings(dict["GBRanking"] as IDictionary);
		LoadGBResearchCosts(dict["GBResearchCost"] as IDictionary);
		LoadGBResearchSkills(dict["GBResearchSkill"] as IDictionary);
		LoadGBSeasons(dict["GBSeason"] as IDictionary);
		LoadGiantDatas(dict["GiantData"] as IDictionary);
		LoadGiantExps(dict["GiantExp"] as IDictionary);
		LoadGoodss(dict["Goods"] as IDictionary);
		LoadGoodsDescs(dict["GoodsDesc"] as IDictionary);
		LoadGoodsGoals(dict["GoodsGoal"] as IDictionary);
		LoadGroupBattles(dict["GroupBattle"] as IDictionary);
		LoadGroupBattleRewards(dict["GroupBattleReward"] as IDictionary);
		LoadGuildBuildings(dict["GuildBuilding"] as IDictionary);
		LoadGuildShops(dict["GuildShop"] as IDictionary);
		LoadGuildUpgrades(dict["GuildUpgrade"] as IDictionary);
		LoadHalls(dict["Hall"] as IDictionary);
		LoadHelpGroups(dict["HelpGroup"] as IDictionary);
		LoadHelpTexts(dict["HelpText"] as IDictionary);
		LoadHeroDatas(dict["HeroData"] as IDictionary);
		LoadHeroEvoUps(dict["HeroEvoUp"] as IDictionary);
		LoadHeroExps(dict["HeroExp"] as IDictionary);
		LoadHeroSelects(dict["HeroSelect"] as IDictionary);
		LoadImmuneAbnormals(dict["ImmuneAbnormal"] as IDictionary);
		LoadInapps(dict["Inapp"] as IDictionary);
		LoadInscriptionDatas(dict["InscriptionData"] as IDictionary);
		LoadInscriptionSlots(dict["InscriptionSlot"] as IDictionary);
		LoadItemBases(dict["ItemBase"] as IDictionary);
		LoadItemSelects(dict["ItemSelect"] as IDictionary);
		LoadLanguageSupports(dict["LanguageSupport"] as IDictionary);
		LoadLevelDatas(dict["LevelData"] as IDictionary);
		LoadMainQuests(dict["MainQuest"] as IDictionary);
		LoadMonsterDatas(dict["MonsterData"] as IDictionary);
		LoadMonsterStatBonuss(dict["MonsterStatBonus"] as IDictionary);
		LoadNewbieAttends(dict["NewbieAttend"] as IDictionary);
		LoadNPCDatas(dict["NPCData"] as IDictionary);
		LoadParentDists(dict["ParentDist"] as IDictionary);
		LoadPassiveSkills(dict["PassiveSkill"] as IDictionary);
		LoadPlantLimits(dict["PlantLimit"] as IDictionary);
		LoadPlantProductions(dict["PlantProduction"] as IDictionary);
		LoadPlantStorages(dict["PlantStorage"] as IDictionary);
		LoadPurchaseCategorys(dict["PurchaseCategory"] as IDictionary);
		LoadPurchaseHitCategorys(dict["PurchaseHitCategory"] as IDictionary);
		LoadPurchaseSubCategorys(dict["PurchaseSubCategory"] as IDictionary);
		LoadPushLeftUsers(dict["PushLeftUser"] as IDictionary);
		LoadPushMsgs(dict["PushMsg"] as IDictionary);
		LoadPvpCosts(dict["PvpCost"] as IDictionary);
		LoadPvpGrades(dict["PvpGrade"] as IDictionary);
		LoadPvpSeasons(dict["PvpSeason"] as IDictionary);
		LoadPvpWeeklyRewards(dict["PvpWeeklyReward"] as IDictionary);
		LoadResearchCosts(dict["ResearchCost"] as IDictionary);
		LoadResearchSkills(dict["ResearchSkill"] as IDictionary);
		LoadReservedPoss(dict["ReservedPos"] as IDictionary);
		LoadSearch_Areas(dict["Search_Area"] as IDictionary);
		LoadSearch_Regions(dict["Search_Region"] as IDictionary);
		LoadSearchBuffs(dict["SearchBuff"] as IDictionary);
		LoadServerErrorTexts(dict["ServerErrorText"] as IDictionary);
		LoadSettingWorlds(dict["SettingWorld"] as IDictionary);
		LoadSkillHeroCosts(dict["SkillHeroCost"] as IDictionary);
		LoadSkillInitLevels(dict["SkillInitLevel"] as IDictionary);
		LoadSkillSets(dict["SkillSet"] as IDictionary);
		LoadStageDatas(dict["StageData"] as IDictionary);
		LoadStageEnemiesInfos(dict["StageEnemiesInfo"] as IDictionary);
		LoadStageRewards(dict["StageReward"] as IDictionary);
		LoadStatDatas(dict["StatData"] as IDictionary);
		LoadSummonDatas(dict["SummonData"] as IDictionary);
		LoadSummonShops(dict["SummonShop"] as IDictionary);
		LoadSummonShopCategorys(dict["SummonShopCategory"] as IDictionary);
		LoadTips(dict["Tip"] as IDictionary);
		LoadTowerDatas(dict["TowerData"] as IDictionary);
		LoadTowerUpCosts(dict["TowerUpCost"] as IDictionary);
		LoadTransmutes(dict["Transmute"] as IDictionary);
		LoadTransSlots(dict["TransSlot"] as IDictionary);
		LoadTreasureChests(dict["TreasureChest"] as IDictionary);
		LoadUITexts(dict["UIText"] as IDictionary);
		LoadWebEvents(dict["WebEvent"] as IDictionary);
		LoadWorldBosss(dict["WorldBoss"] as IDictionary);
		LoadWorldBossBaseRewards(dict["WorldBossBaseReward"] as IDictionary);
		LoadWorldBossBestRewards(dict["WorldBossBestReward"] as IDictionary);
		LoadWorldBossOptions(dict["WorldBossOption"] as IDictionary);
		LoadWorldBossRages(dict["WorldBossRage"] as IDictionary);
		LoadWorldBossSeasons(dict["WorldBossSeason"] as IDictionary);
		LoadWorldBossTotalRewards(dict["WorldBossTotalReward"] as IDictionary);
	}


    // 아래는 다른 컬럼에 의존하는 경우에 대한 파싱 코드
	private void ParsingDatatable() {
		// Runs the per-row OnLoaded pass over five sheets; MakeClientDT calls it right after
		// MakeSettingData.
		ParsingDuelSeason();
		ParsingPvpSeason();
		ParsingSummonShop();
		ParsingWebEvent();
		ParsingWorldBossSeason();
	}
	private void ParsingDuelSeason() {
		// Rows whose value is not a DuelSeason are skipped by the null check instead of throwing
		// on the cast.
		foreach(var item in dtDuelSeason) {
			var e = item.Value as DuelSeason;
			if(e == null) continue;
			e.OnLoaded();
		}
	}
	/// <summary>
	/// Same per-row OnLoaded pass as the others, over dtGoods.
	/// </summary>
	private void ParsingGoods() {
		foreach(var item in dtGoods) {
			var e = item.Value as Goods;
			if(e == null) continue;
			e.OnLoaded();
		}
	}
	private void ParsingPvpSeason() {
		foreach(var item in dtPvpSeason) {
			var e = item.Value as PvpSeason;
			if(e == null) continue;
			e.OnLoaded();
		}
	}
	private void ParsingSummonShop() {
		foreach(var item in dtSummonShop) {
			var e = item.Value as SummonShop;
			if(e == null) continue;
			e.OnLoaded();
		}
	}
	private void ParsingWebEvent() {
		foreach(var item in dtWebEvent) {
			var e = item.Value as WebEvent;
			if(e == null) continue;
			e.OnLoaded();
		}
	}
	private void ParsingWorldBossSeason() {
		foreach(var item in dtWorldBossSeason) {
			var e = item.Value as WorldBossSeason;
			if(e == null) continue;
			e.OnLoaded();
		}
	}

    /// <summary>
    /// Null or empty input returns 0. Otherwise the string is parsed with DateTime.Parse under the
    /// current culture and shifted back by ServerTimeOffsetHour before conversion, so with an
    /// offset of 9 a time read as 12:00 is converted as 03:00. The offset comes from
    /// Inst.settingData, so this needs MakeSettingData to have run.
    /// </summary>
    private static long MakeTime(string time) {
        if (string.IsNullOrEmpty(time)) {
            return 0;
        }
        return Giant.Util.GetUnixTimeFromDateTime(System.DateTime.Parse(time).AddHours(-Inst.settingData.ServerTimeOffsetHour));
    }

    /// <summary>
    /// The getter creates nothing and returns whatever _inst currently holds.
    /// </summary>
    public static Datatable Inst { get { return _inst; } }

	/// <summary>
	/// Load sets this to false at its start, and only OnLoaded sets it back to true, so it reads
	/// false for the whole of a reload.
	/// </summary>
	public bool isLoaded { get { return _isLoaded; } }

    /// <summary>
    /// Checks Contains first so a missing key gives null, whatever the IDictionary implementation's
    /// indexer does on a miss.
    /// </summary>
    private object GetDict(IDictionary dict, object key) {
        if (!dict.Contains(key)) return null;
        return dict[key];
    }

    /// <summary>
    /// Pairs names[i] with values[i] by position, so values needs at least as many entries as
    /// names, and extra values are ignored. It fills and returns the same dictionary it was given.
    /// </summary>
    private Dictionary<string, string> ToObject(Dictionary<string, string> d, IList names, IList values) {
        for (int i = 0; i < names.Count; i++) {
            d[(string)names[i]] = (string)values[i];
        }
        return d;
    }

    /// <summary>
    /// Turns a column-oriented sheet (names, datas rows, keyIndex) into one name-to-value
    /// dictionary per row. Each dictionary goes to loadDT together with the row's key cell.
    /// keyIndex is unboxed as long and then narrowed to int, so it must be a JSON integer.
    /// </summary>
    private void ToJson(IDictionary dt, Action<object, object> loadDT) {
        object keyIndex = GetDict(dt, "keyIndex");
        IList names = dt["names"] as IList;
        List<string> searchNames = new List<string>();
        for (int i = 0; i < names.Count; i++) {
            // Dots become underscores, so "Stat.Atk" is looked up as "Stat_Atk". UpdateDT applies
            // the same replacement to its type argument.
            searchNames.Add(Regex.Replace(names[i].ToString(), @"\.", "_"));
        }
        // One dictionary is reused for every row and cleared after each call, so loadDT must copy
        // out any values it keeps rather than keeping the dictionary itself.
        var temp = new Dictionary<string, string>();
        IList datas = dt["datas"] as IList;
        for (int i = 0; i < datas.Count; i++) {
            IList row = datas[i] as IList;
            // With names ["ID","Name"], keyIndex 0 and row ["101","Sword"], this calls
            // loadDT("101", {ID:"101", Name:"Sword"}).
            loadDT(row[(int)(long)keyIndex], ToObject(temp, searchNames, row));
            temp.Clear();
        }
    }

    /// <summary>
    /// Reads dt/&lt;name&gt;.json and hands the parsed object, cast to IDictionary, to
    /// LoadSettingData along with the callback.
    /// </summary>
    private void LoadDT(string name, Action cb = null) {
		ResourceManager.Inst.LoadJsonFileByThread("dt/" + name + ".json", (object json) => {
            LoadSettingData(json as IDictionary, cb);
        });
    }

    /// <summary>
    /// Reads dt/&lt;filename&gt;.json and hands it with the per-entry loader to LoadPureJSON, so
    /// "ml.ko" reads dt/ml.ko.json.
    /// </summary>
    private void LoadML(string name, string filename, Action<object, object> loadDT, Action cb = null) {
		ResourceManager.Inst.LoadJsonFileByThread("dt/" + filename + ".json", (object json) => {
			LoadPureJSON(json as IDictionary, cb, loadDT);
		});
	}

	public void Load(string defaultLanguage, string language, Action<bool> cb) {
		_isLoaded = false;
		_failure = false;
		_isUpdatedDT = false;
		// Clearing saved originals means overrides recorded against the previous data are never
		// restored onto freshly loaded tables.
		updateDatas.Clear();

        // Final stage: OnLoaded is queued only when no failure was flagged, and it is queued ahead
        // of the callback. The callback receives _failure, so true means the load failed.
        Action loaded = () => {
			Global.Inst.PushThreadTask(() => {
				if(!_failure) Global.Inst.PushTask(OnLoaded);

				Global.Inst.PushTask(() => {
					if(cb != null) cb(_failure);
				});

			});
        };

        Action loadedDT = () => {
            // With no saved language, the LanguageSupport row whose SystemLanguage equals Unity's
            // system-language enum name (for example "Korean") supplies the code. Without a match
            // the default is used, and the choice is saved on the device.
            if (string.IsNullOrEmpty(language)) {
                string systemLanguage = Application.systemLanguage.ToString();
                LanguageSupport targetDT = dtLanguageSupport.Values.FirstOrDefault(item => item.SystemLanguage.Equals(systemLanguage));
                language = targetDT != null ? targetDT.Code : defaultLanguage;
                DeviceSaveManager.Inst.SaveLanguage(language);
            }
            else if (!dtLanguageSupport.ContainsKey(language)) {
                language = defaultLanguage;
                DeviceSaveManager.Inst.SaveLanguage(language);
            }
            // The default language loads first and then the chosen one, and the chat word lists
            // load after both, before the final stage.
            LoadLanguage(defaultLanguage, language, () => {
                LoadProhibitedChat(loaded);
            });
        };
        // Starts the chain: main tables, then language, then chat lists, then the final stage.
        LoadDT(DATATABLE_NAME, loadedDT);
    }

	public void LoadLanguage(string defaultLanguage, string language, Action cb) {
		// Clearing currentLanguage makes the first SetLanguage load the default even if it was
		// already current. When both codes are equal, the second SetLanguage sees the code already
		// set and only calls cb, so the file is read once.
		dtML.Clear();
		BuiltInTextAdder.inst.AddBuiltInString(language);
		currentLanguage = "";
		SetLanguage(defaultLanguage, () => {
			SetLanguage(language, cb);
		});
	}

	/// <summary>
	/// Rebuilds every derived structure before setting the flag. PostProcessUpdateDT reuses this
	/// after live overrides.
	/// </summary>
	private void OnLoaded() {
		MakeClientDT();

		_isLoaded = true;
	}

	/// <summary>
	/// sheet names a dt field ("Hero" means dtHero) or "ml.&lt;lang&gt;" for text. type names the
	/// column, and index names one row, with an empty index meaning every row. The override key
	/// joins the three, so "Hero", "Atk", "101" give "Hero.Atk.101".
	/// </summary>
	public void UpdateDT(string sheet, string type, string index, object value, bool isReset) {
		type = Regex.Replace(type, @"\.", "_");
		string updateId = sheet + "." + type + "." + index;
		// Returns early before loading finishes, and when a single-row reset has no saved original
		// under updateId.
		if (!_isLoaded || (isReset && index.Length > 0) && !updateDatas.ContainsKey(updateId)) return;
		if (sheet.StartsWith("ml.")) {
			if (!CheckDTML(sheet, type, index)) return;
			if (isReset) {
				// A text reset restores the saved original and drops it, so a second reset of the
				// same key stops at the check above.
				dtML[index] = (string)updateDatas[updateId];
				updateDatas.Remove(updateId);
			}
			else {
				// Only the first override stores the original, so after several overrides a reset
				// still returns the value from before any of them.
				if (!updateDatas.ContainsKey(updateId)) {
					updateDatas.Add(updateId, dtML[index]);
				}
				dtML[index] = (string)value;
			}
		}
		else {
			FieldInfo dtFieldInfo = null;
			FieldInfo memberFieldInfo = null;
			object indexObject = null;
			object classObject = null;
			if (!CheckDTField(sheet, type, index, ref dtFieldInfo, ref indexObject, ref classObject, ref memberFieldInfo)) return;
			if (index.Length > 0) {
				if (isReset) {
					// Restores the saved original through AL.Util.CastValue to the field's type,
					// then forgets it.
					memberFieldInfo.SetValue(classObject, AL.Util.CastValue(memberFieldInfo.FieldType, updateDatas[updateId]));
					updateDatas.Remove(updateId);
				}
				else {
					if (!updateDatas.ContainsKey(updateId)) {
						updateDatas.Add(updateId, memberFieldInfo.GetValue(classObject));
					}
					// Single-row values arrive untyped and are converted with AL.Util.CastValue to
					// the member's field type.
					memberFieldInfo.SetValue(classObject, AL.Util.CastValue(memberFieldInfo.FieldType, value));
				}
			}
			else {
				// With no index the value is a multiplier applied to every row's saved original.
				// An int of 150 with "1.5" becomes 225, and a later "2" gives 300 from the
				// original, not 450. Each per-row key is updateId plus the row key, "Hero.Atk." +
				// "101", which is the same key a single-row update of that row uses.
				Type type2 = dtFieldInfo.FieldType;
				if (type2.IsGenericType) {
					if (type2.GetGenericTypeDefinition() == typeof(Dictionary<,>)) {
						IDictionary dict = (IDictionary)dtFieldInfo.GetValue(this);
						if (isReset) {
							foreach (DictionaryEntry entry in dict) {
								string tUpdateId = updateId + entry.Key.ToString();
								if (updateDatas.ContainsKey(tUpdateId)) {
									memberFieldInfo.SetValue(entry.Value, updateDatas[tUpdateId]);
									updateDatas.Remove(tUpdateId);
								}
							}
						}
						else {
							Type memberType = memberFieldInfo.FieldType;
							float update = float.Parse(value.ToString());
							foreach (DictionaryEntry entry in dict) {
								string tUpdateId = updateId + entry.Key.ToString();
								if (!updateDatas.ContainsKey(tUpdateId)) {
									updateDatas.Add(tUpdateId, memberFieldInfo.GetValue(entry.Value));
								}
								object val = updateDatas[tUpdateId];
								if (memberType == typeof(int)) {
									// The product is truncated by the int cast, so 0.5 times 3
									// stores 1.
									int value2 = (int)(update * (int)val);
									memberFieldInfo.SetValue(entry.Value, value2);
								}
								else if (memberType == typeof(float)) {
									float value2 = update * (float)val;
									memberFieldInfo.SetValue(entry.Value, value2);
								}
								else {
									// For member types other than int and float, the original of
									// the first row is stored and the method returns, so
									// _isUpdatedDT stays unset.
									return;
								}
							}
						}
					}
					else if (type2.GetGenericTypeDefinition() == typeof(List<>)) {
						// Same multiplier scheme for list sheets, with the key suffix being the
						// row's position i instead of a dictionary key.
						IList list = (IList)dtFieldInfo.GetValue(this);
						if (isReset) {
							for (int i = 0; i < list.Count; i++) {
								string tUpdateId = updateId + i.ToString();
								if (updateDatas.ContainsKey(tUpdateId)) {
									memberFieldInfo.SetValue(list[i], updateDatas[tUpdateId]);
									updateDatas.Remove(tUpdateId);
								}
							}
						}
						else {
							Type memberType = memberFieldInfo.FieldType;
							float update = float.Parse(value.ToString());
							for (int i = 0; i < list.Count; i++) {
								string tUpdateId = updateId + i.ToString();
								if (!updateDatas.ContainsKey(tUpdateId)) {
									updateDatas.Add(tUpdateId, memberFieldInfo.GetValue(list[i]));
								}
								object val = updateDatas[tUpdateId];
								if (memberType == typeof(int)) {
									int value2 = (int)(update * (int)val);
									memberFieldInfo.SetValue(list[i], value2);
								}
								else if (memberType == typeof(float)) {
									float value2 = update * (float)val;
									memberFieldInfo.SetValue(list[i], value2);
								}
								else {
									return;
								}
							}
						}
					}
					else return;
				}
			}
		}
		// Marks that derived data must be rebuilt; PostProcessUpdateDT reads this flag.
		_isUpdatedDT = true;
	}

	/// <summary>
	/// Call this after a batch of UpdateDT calls so the derived data is rebuilt once rather than
	/// per update.
	/// </summary>
	public void PostProcessUpdateDT() {
		if (!_isUpdatedDT) return;
		_isUpdatedDT = false;
		OnLoaded();
	}

	private bool CheckDTML(string sheet, string type, string index) {
		// Substring(3) drops "ml.", so "ml.ko" passes only while currentLanguage is "ko". Only the
		// Text column is editable, and index must already be a loaded key.
		if (sheet.Length < 4 || currentLanguage != sheet.Substring(3)) return false;
		if (type != "Text") return false;
		return dtML.ContainsKey(index);
	}

	/// <summary>
	/// Resolves the dt+sheet field by reflection. For a Dictionary field, an empty index takes the
	/// member from the value type argument; otherwise the index is cast to the key type and the
	/// member comes from the stored row's runtime type. A List field uses a parsed int position
	/// with a bounds check. Any other field type gives false.
	/// </summary>
	private bool CheckDTField(string sheet, string type, string index, ref FieldInfo dtFieldInfo, ref object indexObject, ref object classObject, ref FieldInfo memberFieldInfo) {
		dtFieldInfo = GetType().GetField("dt" + sheet);
		if (dtFieldInfo == null) return false;
		Type type2 = dtFieldInfo.FieldType;
		if (type2.IsGenericType) {
			Type[] types = type2.GetGenericArguments();
			if (type2.GetGenericTypeDefinition() == typeof(Dictionary<,>)) {
				if (types.Length < 2) return false;
				if (index.Length == 0) {
					memberFieldInfo = types[1].GetField(type);
					return memberFieldInfo != null;
				}
				else {
					IDictionary dict = (IDictionary)dtFieldInfo.GetValue(this);
					indexObject = AL.Util.CastValue(types[0], index);
					if (!dict.Contains(indexObject)) return false;
					classObject = dict[indexObject];
					memberFieldInfo = classObject.GetType().GetField(type);
					return memberFieldInfo != null;
				}
			}
			else if (type2.GetGenericTypeDefinition() == typeof(List<>)) {
				if (types.Length < 1) return false;
				if (index.Length == 0) {
					memberFieldInfo = types[0].GetField(type);
					return memberFieldInfo != null;
				}
				else {
					IList list = (IList)dtFieldInfo.GetValue(this);
					// A non-numeric index throws here rather than returning false.
					int id = int.Parse(index);
					if (id < 0 || id >= list.Count) return false;
					indexObject = id;
					classObject = list[id];
					memberFieldInfo = classObject.GetType().GetField(type);
					return memberFieldInfo != null;
				}
			}
		}
		return false;
	}
	
	private void SetLanguage(string lang, Action cb = null) {
		if (!string.IsNullOrEmpty(lang) && currentLanguage != lang) {
			// currentLanguage stays empty while the file loads, so CheckDTML rejects text updates
			// until loading completes.
			currentLanguage = "";
			LoadML("ML", "ml." + lang, LoadML, () => {
				currentLanguage = lang;
				if (cb != null) cb();
			});
		}
		else {
			// An empty code or the current language skips loading and calls cb right away.
			if (cb != null) cb();
		}
	}

	public void LoadProhibitedNick(Action<bool> cb = null) {
		dtProhibitedNickKo.Clear();
		dtProhibitedNickAll.Clear();
		dtProhibitedNickSpecial.Clear();
		// Loads the three nickname lists one after another, and cb receives _failure once all
		// three have been handled.
		LoadML("PW", "pw.nick.all", LoadProhibitedNickAll, () => {
			LoadML("PW", "pw.nick.ko", LoadProhibitedNickKo, () => {
				LoadML("PW", "pw.nick.special", LoadProhibitedNickSpecial, () => {
					if (cb != null) cb(_failure);
				});
			});
		});
	}

	public void LoadProhibitedChat(Action cb = null) {
		dtProhibitedChatAll.Clear();
		dtProhibitedChatKo.Clear();
		// Loads the two chat lists in sequence; Load calls this before its final stage.
		LoadML("PW", "pw.chat.all", LoadProhibitedChatAll, () => {
			LoadML("PW", "pw.chat.ko", LoadProhibitedChatKo, () => {
				if (cb != null) cb();
			});
		});
	}

	/// <summary>
	/// Clears all three nickname lists, so CheckProhibitedNick and CheckProhibitedNickSpecial find
	/// nothing until LoadProhibitedNick runs again.
	/// </summary>
	public void UnloadProhibitedNick() {
		dtProhibitedNickKo.Clear();
		dtProhibitedNickAll.Clear();
		dtProhibitedNickSpecial.Clear();
	}

	public bool CheckProhibitedChat(string sentence) {
		// The first pass lowercases the input, splits it on DELIMITERCHARS and looks for exact
		// whole-word matches in the chat "all" list.
		string search = sentence.ToLower();
		string[] words = search.Split(DELIMITERCHARS);
		foreach (string word in words) {
			if (dtProhibitedChatAll.ContainsKey(word)) return true;
		}
		// The second pass strips every DELIMITERCHARS_KO character and then looks for substrings
		// from the chat "ko" list, so if "-" were in that set, "a-b-c" would be checked as "abc".
		string word2 = search;
		foreach (var ch in DELIMITERCHARS_KO) {
			word2 = word2.Replace(ch.ToString(), "");
		}
		foreach (var e in dtProhibitedChatKo) {
			if (word2.Contains(e.Key)) return true;
		}
		return false;
	}

	public bool CheckProhibitedNickSpecial(string sentence) {
		// Any listed entry found anywhere in the lowercased name counts as a match, and no
		// delimiters are removed first.
		string search = sentence.ToLower();
		foreach (var e in dtProhibitedNickSpecial) {
			if (search.Contains(e.Key)) return true;
		}
		return false;
	}

	public bool CheckProhibitedNick(string sentence) {
		// Same two passes as CheckProhibitedChat, but against the nickname lists.
		string search = sentence.ToLower();
		string[] words = search.Split(DELIMITERCHARS);
		foreach (string word in words) {
			if (dtProhibitedNickAll.ContainsKey(word)) return true;
		}
		string word2 = search;
		foreach (var ch in DELIMITERCHARS_KO) {
			word2 = word2.Replace(ch.ToString(), "");
		}
		foreach (var e in dtProhibitedNickKo) {
			if (word2.Contains(e.Key)) return true;
		}
		return false;
	}

	public void MakeClientDT() {
        // MakeSettingData runs first so that settingData, which MakeTime reads for its offset, is
        // ready before the parsing passes that follow.
        MakeSettingData();
        ParsingDatatable();
        ParsingActiveSkill();
        ParsingActiveSkillFunction();
        ParsingImmuneAbnormal();
        ParsingBonusStatValues();
        ParsingEvoStat();
        ParsingCoreStat();
        ParsingCoreUniqueStat();
        ParsingEquipTree();
        ParsingCostumeData();
        ParsingEventTriggerGroups();
        ParsingEventActionGroups();
        ParsingSkillSet();
        ParsingSkillHeroCost();
        ParsingReverseSearchRegion();
        ParsingReverseSearchArea();
        ParsingStageDataGroups();
        ParsingStageRewardItemGroup();
        ParsingStageEnemiesInfo();
        ParsingStageDataEnemyLeader();
        ParsingReservedPos();
        ParsingBaseBuilding();
        ParsingPlantLimit();
        ParsingPlantProduction();
        ParsingPlantStorage();
        ParsingResearchSkill();
        ParsingGBResearchSkill();
        ParsingWorldBossOption();
        ParsingWorldBoss();
        ParsingWorldBossRewardDataGroup();
        ParsingDuelRankingRewardDataGroup();
        ParsingAchieves();
        ParsingGoodsDesc();
        MakeSortedGroupBattle();
        MakeGroupHeroID();
        MakeParentDistSet();
        MakeUnlockContentsData();
        MakeBuffElementIDsByStat();
        MakeSelectSummons();
        MakeMainQuestStageIDGroup();
        MakeCraftItemGroupByGroupID();
        MakeHerbGetSearchIDs();
        MakeGBResearchCostByCostType();
    }

    private void MakeSettingData() {
        // Builds settingData from the SettingWorld sheet rows.
        settingData.MakeSettingData(dtSettingWorld);
    }

    /// <summary>
    /// True only when GBBetaSeasonActive is exactly 1; any other value reads as false.
    /// </summary>
    public bool isGBBetaSeason { get { return Inst.settingData.GBBetaSeasonActive == 1; } }
}
