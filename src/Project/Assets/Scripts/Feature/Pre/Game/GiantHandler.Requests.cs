/*
 * Thin wrappers, one per game-server command, grouped by feature. Each forwards to Request with
 * the command name and alternating key/value pairs that become the JSON param object. Each returns
 * the GiantWebRequest so the caller can attach success or failure actions. Battle and duel result
 * commands add a formation entry built by DeckParam from the deck type, formation array and deck
 * count. Enum arguments are cast to int so they go out as numbers.
 */
using System.Collections.Generic;

// 게임 서버 요청 : cmd = 함수 이름에서 do를 뺀 것, param = 인자
public partial class GiantHandler
{
	#region Account
	public GiantWebRequest doClientData(GiantClientData clientData)
	{
		// The GiantClientData object itself is the clientData value; how it is written out is left
		// to AL.Util.JsonEncode2.
		return Request("clientData", "clientData", clientData);
	}

	public GiantWebRequest doChangeNickname(string nickname)
	{
		return Request("changeNickname", "nickname", nickname);
	}

	public GiantWebRequest doResetAccount()
	{
		// No arguments: the param object is sent empty, but Request still clears rewards and
		// counts the call.
		return Request("resetAccount");
	}

	public GiantWebRequest doCompleteEvent(int idEvent)
	{
		return Request("completeEvent", "idEvent", idEvent);
	}

	public GiantWebRequest doAchieveComplete(int idAchieve)
	{
		return Request("achieveComplete", "idAchieve", idAchieve);
	}

	public GiantWebRequest doClaimAttendCheck()
	{
		return Request("claimAttendCheck");
	}

	public GiantWebRequest doUseItem(int idItem)
	{
		return Request("useItem", "idItem", idItem);
	}

	public GiantWebRequest doSaleItem(Dictionary<int, int> items)
	{
		// The dictionary is sent as the items value as given; neither keys nor counts are checked
		// on the client side.
		return Request("saleItem", "items", items);
	}
	#endregion

	#region Exploration
	public GiantWebRequest doSearchArea(int idSearch)
	{
		return Request("searchArea", "idSearch", idSearch);
	}

	public GiantWebRequest doOpenArea(int idSearch)
	{
		return Request("openArea", "idSearch", idSearch);
	}

	public GiantWebRequest doSuccEp(int idSearch, int epNum)
	{
		// Names an episode by area id plus episode number, the same pair used by many exploration
		// and battle commands below.
		return Request("succEp", "idSearch", idSearch, "epNum", epNum);
	}

	public GiantWebRequest doCompleteMainQuest(int idQuest)
	{
		return Request("completeMainQuest", "idQuest", idQuest);
	}

	public GiantWebRequest doExtraBossCountReset()
	{
		return Request("extraBossCountReset");
	}

	public GiantWebRequest doSearchBuffCancel(int type)
	{
		return Request("searchBuffCancel", "type", type);
	}

	public GiantWebRequest doBuyEpMerchant(int idSearch, int epNum, int idMerchantItem, int count)
	{
		// Four values, each sent under a key that matches its parameter name.
		return Request("buyEpMerchant", "idSearch", idSearch, "epNum", epNum, "idMerchantItem", idMerchantItem, "count", count);
	}

	public GiantWebRequest doRequestBaseRaid(int idSearch, int epNum)
	{
		return Request("requestBaseRaid", "idSearch", idSearch, "epNum", epNum);
	}

	public GiantWebRequest doCraftAssign(int idSearch, int epNum, int craftType, int idHero, int count, int idCraft)
	{
		// Six key/value pairs, so the params array holds twelve entries after the command name, in
		// key-then-value order.
		return Request("craftAssign", "idSearch", idSearch, "epNum", epNum, "craftType", craftType, "idHero", idHero, "count", count, "idCraft", idCraft);
	}

	public GiantWebRequest doGatherAssign(int idSearch, int epNum, int idHero)
	{
		return Request("gatherAssign", "idSearch", idSearch, "epNum", epNum, "idHero", idHero);
	}

	public GiantWebRequest doInscriptionAssign(int idSearch, int epNum, int craftType, int idHero, int slotIndex)
	{
		// slotIndex replaces the count and idCraft of doCraftAssign; the other four values match.
		return Request("inscriptionAssign", "idSearch", idSearch, "epNum", epNum, "craftType", craftType, "idHero", idHero, "slotIndex", slotIndex);
	}

	public GiantWebRequest doCompleteAssign(List<int> idHeroes)
	{
		// The hero ids go as one list value in a single request, not one request per hero.
		return Request("completeAssign", "idHeroes", idHeroes);
	}

	public GiantWebRequest doInstantlyCompleteAssign(int idHero)
	{
		return Request("instantlyCompleteAssign", "idHero", idHero);
	}

	public GiantWebRequest doCancelAssign(int idHero)
	{
		return Request("cancelAssign", "idHero", idHero);
	}
	#endregion

	#region Battle
	public GiantWebRequest doStartBattle(int idSearch, int epNum)
	{
		return Request("startBattle", "idSearch", idSearch, "epNum", epNum);
	}

	public GiantWebRequest doSuccBattleEp(int idSearch, int epNum, int star, List<int> deck, DECK_TYPE deckType, int[] formation, int deckCount)
	{
		// deck goes out as a plain list while formation is the Hashtable from DeckParam, holding
		// deckType and the saveDeck value that AccountDataStore.ChangeSaveDeck returns.
		return Request("succBattleEp", "idSearch", idSearch, "epNum", epNum, "star", star, "deck", deck, "formation", DeckParam(deckType, formation, deckCount));
	}

	public GiantWebRequest doFailBattleEp(int idSearch, int epNum, DECK_TYPE deckType, int[] formation, int deckCount)
	{
		// Same formation entry as doSuccBattleEp, but with no star or deck.
		return Request("failBattleEp", "idSearch", idSearch, "epNum", epNum, "formation", DeckParam(deckType, formation, deckCount));
	}

	public GiantWebRequest doResultBaseRaid(int idSearch, int epNum, float damageRate, DECK_TYPE deckType, int[] formation, int deckCount)
	{
		// damageRate is sent as a float together with the area, episode and formation entry.
		return Request("resultBaseRaid", "idSearch", idSearch, "epNum", epNum, "damageRate", damageRate, "formation", DeckParam(deckType, formation, deckCount));
	}

	public GiantWebRequest doResultRevengeRaid(float damageRate, DECK_TYPE deckType, int[] formation, int deckCount)
	{
		// Two overloads share the command resultRevengeRaid; this one sends damageRate and
		// formation.
		return Request("resultRevengeRaid", "damageRate", damageRate, "formation", DeckParam(deckType, formation, deckCount));
	}

	public GiantWebRequest doResultRevengeRaid(bool isWin)
	{
		// This overload sends only isWin, so the server gets one of two different param shapes
		// under the same command.
		return Request("resultRevengeRaid", "isWin", isWin);
	}

	public GiantWebRequest doResultGroupBattle(int idSearch, int epNum, int groupPoint)
	{
		// No formation entry here, unlike the other result commands in this region.
		return Request("resultGroupBattle", "idSearch", idSearch, "epNum", epNum, "groupPoint", groupPoint);
	}

	public GiantWebRequest doResultWorldBoss(int idSearch, int epNum, long damage, int[] deck, long[] damageLogs, DECK_TYPE deckType, int[] formation, int deckCount)
	{
		// Sends both a deck array and a formation entry from DeckParam, plus damageLogs as a long
		// array and damage as a long.
		return Request("resultWorldBoss", "idSearch", idSearch, "epNum", epNum, "damage", damage, "deck", deck, "damageLogs", damageLogs, "formation", DeckParam(deckType, formation, deckCount));
	}

	public GiantWebRequest doResultGuildBattle(string gid, int value, long damage, DECK_TYPE deckType, int[] formation, int deckCount)
	{
		// gid is sent as a string next to value, damage and the formation entry.
		return Request("resultGuildBattle", "gid", gid, "value", value, "damage", damage, "formation", DeckParam(deckType, formation, deckCount));
	}

	public GiantWebRequest doCheckSkill(int idData, int idFunction, GiantSkillSplitMini split, GiantCheckStat attackerStat, GiantCheckStat defenderStat)
	{
		// split and both stat objects are passed whole, so their layout on the wire depends on the
		// encoder.
		return Request("checkSkill", "idData", idData, "idFunction", idFunction, "split", split, "attackerStat", attackerStat, "defenderStat", defenderStat);
	}

	public GiantWebRequest doCheckStat(int idData, CONTENT_TYPE contentType, GiantCheckStat stat, Dictionary<int, float> buffEvents, float statMultiplier, int idWorldBossSeason)
	{
		// contentType is cast to int so the enum goes out as its number; buffEvents is sent as one
		// int-to-float dictionary.
		return Request("checkStat", "idData", idData, "contentType", (int)contentType, "stat", stat, "buffEvents", buffEvents, "statMultiplier", statMultiplier, "idWorldBossSeason", idWorldBossSeason);
	}
	#endregion

	#region Hero, Giant, Tower
	public GiantWebRequest doEtherLevelUpHero(int idHero, int addLevel)
	{
		// addLevel is sent as given, with no range check on the client side.
		return Request("etherLevelUpHero", "idHero", idHero, "addLevel", addLevel);
	}

	public GiantWebRequest doRankupHero(int idHero)
	{
		return Request("rankupHero", "idHero", idHero);
	}

	public GiantWebRequest doEvoHero(int idHero)
	{
		return Request("evoHero", "idHero", idHero);
	}

	public GiantWebRequest doSkillUpHero(int idHero, int idSkill)
	{
		return Request("skillUpHero", "idHero", idHero, "idSkill", idSkill);
	}

	public GiantWebRequest doEquipItem(int idHero, int slotIndex)
	{
		return Request("equipItem", "idHero", idHero, "slotIndex", slotIndex);
	}

	public GiantWebRequest doEquipSwap(int idHeroSrc, int idHeroDst)
	{
		// Takes two hero ids, source then destination, under idHeroSrc and idHeroDst.
		return Request("equipSwap", "idHeroSrc", idHeroSrc, "idHeroDst", idHeroDst);
	}

	public GiantWebRequest doEquipCostume(int idHero, int idCostume)
	{
		return Request("equipCostume", "idHero", idHero, "idCostume", idCostume);
	}

	public GiantWebRequest doRecoveryGBBroken(int idHero)
	{
		return Request("recoveryGBBroken", "idHero", idHero);
	}

	public GiantWebRequest doCraftItem(int idItem, int count, int craftStatus = 0)
	{
		// First of three craftItem overloads. craftStatus defaults to 0 when a caller omits it and
		// is always sent.
		return Request("craftItem", "idItem", idItem, "count", count, "craftStatus", craftStatus);
	}

	public GiantWebRequest doCraftItem(List<CraftItemData> craftItems, int craftStatus)
	{
		// Sends a list of CraftItemData in place of idItem and count; craftStatus has no default
		// here.
		return Request("craftItem", "craftItems", craftItems, "craftStatus", craftStatus);
	}

	public GiantWebRequest doCraftItem(CraftMaterialItemData[] materials)
	{
		// Sends only materials, with no craftStatus key at all.
		return Request("craftItem", "materials", materials);
	}

	public GiantWebRequest doEtherLevelUpGiant(int idGiant, int addLevel, int isCash)
	{
		// isCash is an int here and in the other upgrade and purchase calls, while doDuelRequest
		// sends a bool under the same key.
		return Request("etherLevelUpGiant", "idGiant", idGiant, "addLevel", addLevel, "isCash", isCash);
	}

	public GiantWebRequest doLevelUpTower(int idTower, int isCash)
	{
		return Request("levelUpTower", "idTower", idTower, "isCash", isCash);
	}

	public GiantWebRequest doPurchaseTower(int idTower, int isCash)
	{
		return Request("purchaseTower", "idTower", idTower, "isCash", isCash);
	}

	public GiantWebRequest doInscriptionEnchant(int idHero, int slotIndex)
	{
		return Request("inscriptionEnchant", "idHero", idHero, "slotIndex", slotIndex);
	}

	public GiantWebRequest doResetInscriptionEnchant(int idHero, int slotIndex)
	{
		return Request("resetInscriptionEnchant", "idHero", idHero, "slotIndex", slotIndex);
	}
	#endregion

	#region Core
	public GiantWebRequest doEquipCore(int idHero, int idCore, int slotIndex)
	{
		return Request("equipCore", "idHero", idHero, "idCore", idCore, "slotIndex", slotIndex);
	}

	public GiantWebRequest doCancelEquipCore(int idHero, int slotIndex)
	{
		return Request("cancelEquipCore", "idHero", idHero, "slotIndex", slotIndex);
	}

	public GiantWebRequest doSetHeroCores(int idHero, Dictionary<int, int> cores)
	{
		// cores maps int to int and is sent as one dictionary value next to the hero id.
		return Request("setHeroCores", "idHero", idHero, "cores", cores);
	}

	public GiantWebRequest doEnchantCore(int idCore, List<int> idMaterialCores)
	{
		// The material cores go as one list next to the single target core id.
		return Request("enchantCore", "idCore", idCore, "idMaterialCores", idMaterialCores);
	}

	public GiantWebRequest doNormalEvoCore(int idCore, int idMaterialCore)
	{
		return Request("normalEvoCore", "idCore", idCore, "idMaterialCore", idMaterialCore);
	}

	public GiantWebRequest doRandomEvoCore(int idCore, int idMaterialCore)
	{
		// Same idCore and idMaterialCore pair as normalEvoCore and synthesizeCore; only the
		// command name differs.
		return Request("randomEvoCore", "idCore", idCore, "idMaterialCore", idMaterialCore);
	}

	public GiantWebRequest doSynthesizeCore(int idCore, int idMaterialCore)
	{
		return Request("synthesizeCore", "idCore", idCore, "idMaterialCore", idMaterialCore);
	}

	public GiantWebRequest doSmeltCore(int idCore)
	{
		return Request("smeltCore", "idCore", idCore);
	}

	public GiantWebRequest doSaleCore(List<int> idCores)
	{
		return Request("saleCore", "idCores", idCores);
	}

	public GiantWebRequest doDecomposeCore(int idCore)
	{
		return Request("decomposeCore", "idCore", idCore);
	}

	public GiantWebRequest doCoreStatChangeParam(int idCore, int statIndex)
	{
		return Request("coreStatChangeParam", "idCore", idCore, "statIndex", statIndex);
	}

	public GiantWebRequest doLockCore(int idCore)
	{
		return Request("lockCore", "idCore", idCore);
	}

	public GiantWebRequest doUnlockCore(int idCore)
	{
		return Request("unlockCore", "idCore", idCore);
	}

	public GiantWebRequest doChangeOldCore(int idCore)
	{
		return Request("changeOldCore", "idCore", idCore);
	}

	public GiantWebRequest doCoreInventoryUP(int count)
	{
		return Request("coreInventoryUP", "count", count);
	}
	#endregion

	#region Base
	public GiantWebRequest doGetBase()
	{
		return Request("getBase");
	}

	public GiantWebRequest doGetBaseResource()
	{
		return Request("getBaseResource");
	}

	public GiantWebRequest doRequestBaseRaidLog()
	{
		return Request("requestBaseRaidLog");
	}

	public GiantWebRequest doRequestRevengeRaid(long uidBaseRaid)
	{
		// uidBaseRaid is a long; evtRevengeRaid reads the same key to find the plant log it
		// updates.
		return Request("requestRevengeRaid", "uidBaseRaid", uidBaseRaid);
	}

	public GiantWebRequest doUpgradeHall(int isCash)
	{
		return Request("upgradeHall", "isCash", isCash);
	}

	public GiantWebRequest doCompleteUpgradeHall()
	{
		return Request("completeUpgradeHall");
	}

	public GiantWebRequest doInstantlyCompleteUpgradeHall()
	{
		return Request("instantlyCompleteUpgradeHall");
	}

	public GiantWebRequest doUpgradeProduction(int idPlant, int slotIndex, int isCash)
	{
		return Request("upgradeProduction", "idPlant", idPlant, "slotIndex", slotIndex, "isCash", isCash);
	}

	public GiantWebRequest doUpgradeStorage(int idPlant, int slotIndex, int isCash)
	{
		return Request("upgradeStorage", "idPlant", idPlant, "slotIndex", slotIndex, "isCash", isCash);
	}

	public GiantWebRequest doCompleteUpgradeProduction(int idPlant, int slotIndex)
	{
		return Request("completeUpgradeProduction", "idPlant", idPlant, "slotIndex", slotIndex);
	}

	public GiantWebRequest doCompleteUpgradeStorage(int idPlant, int slotIndex)
	{
		return Request("completeUpgradeStorage", "idPlant", idPlant, "slotIndex", slotIndex);
	}

	public GiantWebRequest doInstantlyCompleteUpgrade(int idPlant, int slotIndex, PlantSlotType slotType)
	{
		// The slotType enum is cast to int before sending, like the other enum arguments.
		return Request("instantlyCompleteUpgrade", "idPlant", idPlant, "slotIndex", slotIndex, "slotType", (int)slotType);
	}

	public GiantWebRequest doExtractResource(int idPlant)
	{
		return Request("extractResource", "idPlant", idPlant);
	}

	public GiantWebRequest doMountPlant(int idPlant, int giantSocket, int[] towerSocket)
	{
		// towerSocket goes as an int array next to a single giantSocket value.
		return Request("mountPlant", "idPlant", idPlant, "giantSocket", giantSocket, "towerSocket", towerSocket);
	}

	public GiantWebRequest doUpgradeResearch(int researchID, int isCash)
	{
		return Request("upgradeResearch", "researchID", researchID, "isCash", isCash);
	}

	public GiantWebRequest doCompleteResearch()
	{
		return Request("completeResearch");
	}

	public GiantWebRequest doInstantlyCompleteResearch()
	{
		return Request("instantlyCompleteResearch");
	}

	public GiantWebRequest doCreateWorkRoomSlotItem(int idTransmute, int idMaterialItem)
	{
		return Request("createWorkRoomSlotItem", "idTransmute", idTransmute, "idMaterialItem", idMaterialItem);
	}

	public GiantWebRequest doCompleteWorkRoomSlotItem(int idSlot)
	{
		return Request("completeWorkRoomSlotItem", "idSlot", idSlot);
	}

	public GiantWebRequest doCompleteAllWorkRoomSlotItem(List<int> idSlots)
	{
		// Takes a list of slot ids, while the single-slot calls around it take one idSlot.
		return Request("completeAllWorkRoomSlotItem", "idSlots", idSlots);
	}

	public GiantWebRequest doInstantlyCompleteWorkRoomSlotItem()
	{
		return Request("instantlyCompleteWorkRoomSlotItem");
	}

	public GiantWebRequest doCancelWorkRoomSlotItem(int idSlot)
	{
		return Request("cancelWorkRoomSlotItem", "idSlot", idSlot);
	}

	public GiantWebRequest doUnlockWorkRoomSlotByCash(int idSlot)
	{
		return Request("unlockWorkRoomSlotByCash", "idSlot", idSlot);
	}

	public GiantWebRequest doUpdateWorkRoomSlotList()
	{
		return Request("updateWorkRoomSlotList");
	}
	#endregion

	#region Guild
	public GiantWebRequest doGetGuildData()
	{
		return Request("getGuildData");
	}

	public GiantWebRequest doGetGuildInfo(string gid)
	{
		return Request("getGuildInfo", "gid", gid);
	}

	public GiantWebRequest doSuggestGuild()
	{
		return Request("suggestGuild");
	}

	public GiantWebRequest doSearchGuild(string name)
	{
		return Request("searchGuild", "name", name);
	}

	public GiantWebRequest doCreateGuild(string name)
	{
		return Request("createGuild", "name", name);
	}

	public GiantWebRequest doSignUpGuild(string gid, string msg)
	{
		return Request("signUpGuild", "gid", gid, "msg", msg);
	}

	public GiantWebRequest doSecedeGuild(string gid)
	{
		return Request("secedeGuild", "gid", gid);
	}

	public GiantWebRequest doAcceptMember(string idReq)
	{
		return Request("acceptMember", "idReq", idReq);
	}

	public GiantWebRequest doDenyMemberReq(string idReq)
	{
		return Request("denyMemberReq", "idReq", idReq);
	}

	public GiantWebRequest doChangeAuthority(string gid, long uidUser, int authority)
	{
		// uidUser is a long and authority an int, sent with the guild's gid string.
		return Request("changeAuthority", "gid", gid, "uidUser", uidUser, "authority", authority);
	}

	public GiantWebRequest doExileMember(string gid, long uidUser)
	{
		return Request("exileMember", "gid", gid, "uidUser", uidUser);
	}

	public GiantWebRequest doChangeGuildSetting(string gid, string introduction, string rule, int joinLevel, int joinMethod)
	{
		// Five values; the strings are passed through with no trimming or length checks.
		return Request("changeGuildSetting", "gid", gid, "introduction", introduction, "rule", rule, "joinLevel", joinLevel, "joinMethod", joinMethod);
	}

	public GiantWebRequest doDonateGuild(int idItem, int index, int isCash)
	{
		// index and isCash are sent together with idItem.
		return Request("donateGuild", "idItem", idItem, "index", index, "isCash", isCash);
	}

	public GiantWebRequest doBuyItemGuildShop(int idGuildShop, int count)
	{
		return Request("buyItemGuildShop", "idGuildShop", idGuildShop, "count", count);
	}

	public GiantWebRequest doUpgradeGuildBuilding(int idBuilding)
	{
		return Request("upgradeGuildBuilding", "idBuilding", idBuilding);
	}

	public GiantWebRequest doUpgradeGBResearchSkill(int idResearch)
	{
		return Request("upgradeGBResearchSkill", "idResearch", idResearch);
	}
	#endregion

	#region GuildBattle
	public GiantWebRequest doGetTargetGuildList()
	{
		return Request("getTargetGuildList");
	}

	public GiantWebRequest doGetTargetGuildDetailInfo(string gid)
	{
		return Request("getTargetGuildDetailInfo", "gid", gid);
	}

	public GiantWebRequest doShareTargetGuild(string gid, int idSearch, int epNum)
	{
		return Request("shareTargetGuild", "gid", gid, "idSearch", idSearch, "epNum", epNum);
	}

	public GiantWebRequest doDeleteShareTargetGuild(string gid)
	{
		return Request("deleteShareTargetGuild", "gid", gid);
	}

	public GiantWebRequest doSetGiantInSlot(int slotIndex, int idGiant, List<int> idTowers)
	{
		// The idTowers list travels with one slot index and one giant id.
		return Request("setGiantInSlot", "slotIndex", slotIndex, "idGiant", idGiant, "idTowers", idTowers);
	}

	public GiantWebRequest doRemoveGiantInSlotSkill(int slotIndex)
	{
		return Request("removeGiantInSlotSkill", "slotIndex", slotIndex);
	}

	public GiantWebRequest doModifyGiantOrderInSlot(Dictionary<int, long> slots)
	{
		// slots maps int to long and is sent as one dictionary value.
		return Request("modifyGiantOrderInSlot", "slots", slots);
	}

	public GiantWebRequest doReOrganizeGuildBattle()
	{
		return Request("reOrganizeGuildBattle");
	}

	public GiantWebRequest doCompleteOrganizeGuildBattle()
	{
		return Request("completeOrganizeGuildBattle");
	}

	public GiantWebRequest doGetGuildBattleLog()
	{
		return Request("getGuildBattleLog");
	}

	public GiantWebRequest doGetGuildBattleDefenseLog(string gid)
	{
		return Request("getGuildBattleDefenseLog", "gid", gid);
	}

	public GiantWebRequest doGuildBattleRanking()
	{
		return Request("guildBattleRanking");
	}
	#endregion

	#region Pvp
	public GiantWebRequest doStartPvpHero(int idSearch, int epNum)
	{
		return Request("startPvpHero", "idSearch", idSearch, "epNum", epNum);
	}

	public GiantWebRequest doResultPvpHero(int idSearch, int epNum, bool isWin, Dictionary<int, int> myChar, Dictionary<int, int> enemyChar, DECK_TYPE deckType, int[] formation, int deckCount)
	{
		// myChar and enemyChar are two int-to-int dictionaries, sent with isWin and the formation
		// entry.
		return Request("resultPvpHero", "idSearch", idSearch, "epNum", epNum, "isWin", isWin, "myChar", myChar, "enemyChar", enemyChar, "formation", DeckParam(deckType, formation, deckCount));
	}

	public GiantWebRequest doRequestRevengePvpHero(long uidPvpHeroLog)
	{
		return Request("requestRevengePvpHero", "uidPvpHeroLog", uidPvpHeroLog);
	}

	public GiantWebRequest doStartRevengePvpHero(long uidPvpHeroLog)
	{
		return Request("startRevengePvpHero", "uidPvpHeroLog", uidPvpHeroLog);
	}

	public GiantWebRequest doResultRevengePvpHero(long uidPvpHeroLog, bool isWin, List<int> deck, DECK_TYPE deckType, int[] formation, int deckCount)
	{
		// Keyed by the long uidPvpHeroLog in place of idSearch and epNum, and still carries a
		// formation entry.
		return Request("resultRevengePvpHero", "uidPvpHeroLog", uidPvpHeroLog, "isWin", isWin, "deck", deck, "formation", DeckParam(deckType, formation, deckCount));
	}

	public GiantWebRequest doSetPvpDeck(List<int> deck)
	{
		return Request("setPvpDeck", "deck", deck);
	}

	public GiantWebRequest doPvpHeroDeckInfo(long uidUser)
	{
		// Its reply is handled by evtDeckInfo, which converts it and passes a DeckInfo to
		// deckInfoDelegate.
		return Request("pvpHeroDeckInfo", "uidUser", uidUser);
	}

	public GiantWebRequest doPvpHeroRanking()
	{
		return Request("pvpHeroRanking");
	}

	public GiantWebRequest doPvpHeroSeasonInit()
	{
		return Request("pvpHeroSeasonInit");
	}

	public GiantWebRequest doPvpHeroSeasonReward()
	{
		return Request("pvpHeroSeasonReward");
	}

	public GiantWebRequest doWorldBossSeasonReward()
	{
		return Request("worldBossSeasonReward");
	}
	#endregion

	#region Arena, Duel
	public GiantWebRequest doArenaRanking()
	{
		return Request("arenaRanking");
	}

	public GiantWebRequest doArenaDeckInfo(long uidUser)
	{
		return Request("arenaDeckInfo", "uidUser", uidUser);
	}

	public GiantWebRequest doTakeArenaReward()
	{
		return Request("takeArenaReward");
	}

	public GiantWebRequest doRequestArenaBot()
	{
		return Request("requestArenaBot");
	}

	public GiantWebRequest doResultArenaBot(string result)
	{
		// result is a string, the same type doArenaFinish sends over the arena socket.
		return Request("resultArenaBot", "result", result);
	}

	public GiantWebRequest doDuelRequest(bool isCash, int[] idHeroes)
	{
		// isCash is a bool here, unlike the int isCash of the upgrade calls.
		return Request("duelRequest", "isCash", isCash, "idHeroes", idHeroes);
	}

	public GiantWebRequest doDuelResult(string result, DECK_TYPE deckType, int[] formation, int deckCount)
	{
		// Sends result with the formation entry built by DeckParam.
		return Request("duelResult", "result", result, "formation", DeckParam(deckType, formation, deckCount));
	}

	public GiantWebRequest doDuelDailyReward()
	{
		return Request("duelDailyReward");
	}

	public GiantWebRequest doDuelDeckInfo(long uidUser)
	{
		return Request("duelDeckInfo", "uidUser", uidUser);
	}

	public GiantWebRequest doDuelRanking()
	{
		return Request("duelRanking");
	}

	public GiantWebRequest doDuelSeasonInit()
	{
		return Request("duelSeasonInit");
	}

	public GiantWebRequest doDuelSeasonReward()
	{
		return Request("duelSeasonReward");
	}
	#endregion

	#region GroupBattle, Purchase, Post
	public GiantWebRequest doStartGroupBattleChest(int idSlot)
	{
		return Request("startGroupBattleChest", "idSlot", idSlot);
	}

	public GiantWebRequest doInstantlyGroupBattleChest(int idSlot)
	{
		return Request("instantlyGroupBattleChest", "idSlot", idSlot);
	}

	public GiantWebRequest doTakeGroupBattleChest(int idSlot)
	{
		return Request("takeGroupBattleChest", "idSlot", idSlot);
	}

	// 상품 구매 (GameManager.Purchase : 인앱 상품은 Sing 검증 뒤에)
	public GiantWebRequest doPurchaseGoods(int idGoods, bool isBuff, int index)
	{
		// isBuff and index are sent together with idGoods.
		return Request("purchaseGoods", "idGoods", idGoods, "isBuff", isBuff, "index", index);
	}

	public GiantWebRequest doTakeFreeTreasureChest()
	{
		return Request("takeFreeTreasureChest");
	}

	public GiantWebRequest doClaimDaily(int idGoods)
	{
		return Request("claimDaily", "idGoods", idGoods);
	}

	public GiantWebRequest doClaimGoal(int idGoodsGoal)
	{
		return Request("claimGoal", "idGoodsGoal", idGoodsGoal);
	}

	public GiantWebRequest doRequestPostList()
	{
		return Request("requestPostList");
	}

	public GiantWebRequest doReceivePost(string[] idPosts)
	{
		// Post ids are strings, sent as one array value.
		return Request("receivePost", "idPosts", idPosts);
	}

	public GiantWebRequest doReceiveSelectHero(int idHero, string[] idPosts)
	{
		// Sends one idHero together with a string array of post ids.
		return Request("receiveSelectHero", "idHero", idHero, "idPosts", idPosts);
	}

	public GiantWebRequest doReceiveSelectItem(int idItem, string[] idPosts)
	{
		// Same shape as doReceiveSelectHero, with idItem in place of idHero.
		return Request("receiveSelectItem", "idItem", idItem, "idPosts", idPosts);
	}
	#endregion
}
