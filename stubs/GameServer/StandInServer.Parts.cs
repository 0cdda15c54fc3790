// Stands in for the game's server: which parts of the account (AccountDataStore field names)
// the answer to each game request carries.
using System.Collections.Generic;

namespace GameServer
{
	public partial class StandInServer
	{
		private static readonly string[] s_Battle = { "user", "areas", "heroes", "items", "stageLogs", "mainQuests", "mainQuestLogs", "eventLogs", "achieve" };
		private static readonly string[] s_Hero = { "user", "heroes", "items" };
		private static readonly string[] s_Core = { "user", "core", "heroes", "items" };
		private static readonly string[] s_Base = { "user", "baseData", "hall", "plants", "giants", "towers", "researchSkill", "items" };
		private static readonly string[] s_Guild = { "user", "guildData", "items" };
		private static readonly string[] s_GuildBattle = { "guildBattleData", "guildBattleTargetDic" };
		private static readonly string[] s_Post = { "user", "posts", "items", "heroes" };

		private static readonly Dictionary<string, string[]> s_Parts = new Dictionary<string, string[]>
		{
			// account
			{ "changeNickname", new[] { "user" } },
			{ "resetAccount", new string[0] },
			{ "completeEvent", new[] { "eventLogs", "user", "items" } },
			{ "achieveComplete", new[] { "achieve", "user", "items" } },
			{ "claimAttendCheck", new[] { "attendCheck", "user", "items", "posts" } },
			{ "useItem", new[] { "items", "searchBuff", "user" } },
			{ "saleItem", new[] { "items", "user" } },

			// exploration
			{ "searchArea", new[] { "user", "areas", "searchBuff" } },
			{ "openArea", new[] { "user", "areas" } },
			{ "succEp", new[] { "user", "areas", "items", "mainQuests", "mainQuestLogs" } },
			{ "completeMainQuest", new[] { "user", "mainQuests", "mainQuestLogs", "items" } },
			{ "extraBossCountReset", new[] { "user", "areas" } },
			{ "searchBuffCancel", new[] { "searchBuff" } },
			{ "buyEpMerchant", new[] { "user", "areas", "items" } },
			{ "requestBaseRaid", new[] { "areas" } },
			{ "craftAssign", new[] { "user", "heroes", "npc", "items" } },
			{ "gatherAssign", new[] { "heroes", "gather", "areas" } },
			{ "inscriptionAssign", new[] { "user", "heroes", "npc", "items" } },
			{ "completeAssign", new[] { "user", "heroes", "gather", "npc", "items" } },
			{ "instantlyCompleteAssign", new[] { "user", "heroes", "gather", "npc", "items" } },
			{ "cancelAssign", new[] { "heroes", "npc" } },

			// battle
			{ "startBattle", new[] { "user", "areas" } },
			{ "succBattleEp", s_Battle },
			{ "failBattleEp", s_Battle },
			{ "resultBaseRaid", s_Battle },
			{ "resultRevengeRaid", new[] { "user", "baseData", "plantLogs", "items" } },
			{ "resultGroupBattle", new[] { "user", "areas", "groupBattleChest" } },
			{ "resultWorldBoss", new[] { "user", "areas", "items" } },
			{ "resultGuildBattle", new[] { "user", "areas", "guildBattleData" } },
			{ "checkSkill", new string[0] },
			{ "checkStat", new string[0] },

			// heroes, giants, towers
			{ "etherLevelUpHero", s_Hero },
			{ "rankupHero", s_Hero },
			{ "evoHero", s_Hero },
			{ "skillUpHero", s_Hero },
			{ "equipItem", s_Hero },
			{ "equipSwap", s_Hero },
			{ "equipCostume", s_Hero },
			{ "recoveryGBBroken", s_Hero },
			{ "craftItem", new[] { "user", "items" } },
			{ "inscriptionEnchant", s_Hero },
			{ "resetInscriptionEnchant", s_Hero },
			{ "etherLevelUpGiant", new[] { "user", "baseData", "giants" } },
			{ "levelUpTower", new[] { "user", "towers" } },
			{ "purchaseTower", new[] { "user", "towers" } },

			// cores
			{ "equipCore", s_Core },
			{ "cancelEquipCore", s_Core },
			{ "setHeroCores", s_Core },
			{ "enchantCore", s_Core },
			{ "normalEvoCore", s_Core },
			{ "randomEvoCore", s_Core },
			{ "synthesizeCore", s_Core },
			{ "smeltCore", s_Core },
			{ "saleCore", s_Core },
			{ "decomposeCore", s_Core },
			{ "coreStatChangeParam", s_Core },
			{ "lockCore", s_Core },
			{ "unlockCore", s_Core },
			{ "changeOldCore", s_Core },
			{ "coreInventoryUP", s_Core },

			// base
			{ "getBase", new[] { "user", "baseData", "hall", "plants", "giants", "towers", "researchSkill", "giantStorage", "resourceStorage" } },
			{ "getBaseResource", new[] { "user", "baseData", "plants", "giantStorage", "resourceStorage" } },
			{ "requestBaseRaidLog", new[] { "lootingLogs", "plantLogs" } },
			{ "requestRevengeRaid", new[] { "baseData", "plantLogs" } },
			{ "upgradeHall", s_Base },
			{ "completeUpgradeHall", s_Base },
			{ "instantlyCompleteUpgradeHall", s_Base },
			{ "upgradeProduction", s_Base },
			{ "upgradeStorage", s_Base },
			{ "completeUpgradeProduction", s_Base },
			{ "completeUpgradeStorage", s_Base },
			{ "instantlyCompleteUpgrade", s_Base },
			{ "extractResource", s_Base },
			{ "mountPlant", s_Base },
			{ "upgradeResearch", s_Base },
			{ "completeResearch", s_Base },
			{ "instantlyCompleteResearch", s_Base },
			{ "createWorkRoomSlotItem", s_Base },
			{ "completeWorkRoomSlotItem", s_Base },
			{ "completeAllWorkRoomSlotItem", s_Base },
			{ "instantlyCompleteWorkRoomSlotItem", s_Base },
			{ "cancelWorkRoomSlotItem", s_Base },
			{ "unlockWorkRoomSlotByCash", s_Base },
			{ "updateWorkRoomSlotList", s_Base },

			// guild
			{ "getGuildData", new[] { "user", "guildData", "guildBattleData" } },
			{ "getGuildInfo", new[] { "reviewGuildData" } },
			{ "suggestGuild", new[] { "suggestGuildInfoData" } },
			{ "searchGuild", new[] { "suggestGuildInfoData" } },
			{ "createGuild", s_Guild },
			{ "signUpGuild", s_Guild },
			{ "secedeGuild", s_Guild },
			{ "acceptMember", s_Guild },
			{ "denyMemberReq", s_Guild },
			{ "changeAuthority", s_Guild },
			{ "exileMember", s_Guild },
			{ "changeGuildSetting", s_Guild },
			{ "donateGuild", new[] { "user", "guildData", "baseData", "items" } },
			{ "buyItemGuildShop", s_Guild },
			{ "upgradeGuildBuilding", s_Guild },
			{ "upgradeGBResearchSkill", s_Guild },

			// guild battle
			{ "getTargetGuildList", s_GuildBattle },
			{ "getTargetGuildDetailInfo", new[] { "targetGuildBattleData" } },
			{ "shareTargetGuild", s_GuildBattle },
			{ "deleteShareTargetGuild", s_GuildBattle },
			{ "setGiantInSlot", s_GuildBattle },
			{ "removeGiantInSlotSkill", s_GuildBattle },
			{ "modifyGiantOrderInSlot", s_GuildBattle },
			{ "reOrganizeGuildBattle", s_GuildBattle },
			{ "completeOrganizeGuildBattle", s_GuildBattle },
			{ "getGuildBattleLog", new[] { "guildBattleAttackLogs", "guildBattleDefenseLogs", "guildBattleFullyLogs" } },
			{ "getGuildBattleDefenseLog", new[] { "guildBattleDefenseLogs" } },
			{ "guildBattleRanking", new[] { "guildBattleRankingData", "guildBattleMyRankingData" } },

			// hero pvp, world boss
			{ "startPvpHero", new[] { "user", "areas" } },
			{ "resultPvpHero", new[] { "user", "areas", "pvpLog" } },
			{ "requestRevengePvpHero", new[] { "pvpLog" } },
			{ "startRevengePvpHero", new[] { "user", "pvpLog" } },
			{ "resultRevengePvpHero", new[] { "user", "pvpLog" } },
			{ "setPvpDeck", new[] { "user" } },
			{ "pvpHeroDeckInfo", new string[0] },
			{ "pvpHeroRanking", new[] { "pvpHeroRanking", "pvpHeroRankingLastWeek" } },
			{ "pvpHeroSeasonInit", new[] { "user" } },
			{ "pvpHeroSeasonReward", new[] { "user", "items" } },
			{ "worldBossSeasonReward", new[] { "user", "items" } },

			// arena, duel
			{ "arenaRanking", new[] { "arena", "arenaRanking" } },
			{ "arenaDeckInfo", new string[0] },
			{ "takeArenaReward", new[] { "user", "arena", "items" } },
			{ "requestArenaBot", new[] { "user" } },
			{ "resultArenaBot", new[] { "user", "arena" } },
			{ "duelRequest", new[] { "user", "duel" } },
			{ "duelResult", new[] { "user", "duel" } },
			{ "duelDailyReward", new[] { "user", "duel", "items" } },
			{ "duelDeckInfo", new string[0] },
			{ "duelRanking", new[] { "duelRanking", "duelUserRanking" } },
			{ "duelSeasonInit", new[] { "user", "duel" } },
			{ "duelSeasonReward", new[] { "user", "duel", "items" } },

			// group battle chests, purchases, post
			{ "startGroupBattleChest", new[] { "user", "groupBattleChest" } },
			{ "instantlyGroupBattleChest", new[] { "user", "groupBattleChest", "items" } },
			{ "takeGroupBattleChest", new[] { "user", "groupBattleChest", "items" } },
			{ "purchaseGoods", new[] { "user", "goodsLogs", "items", "posts", "heroes" } },
			{ "takeFreeTreasureChest", new[] { "user", "treasureChest", "items" } },
			{ "claimDaily", new[] { "user", "goodsLogs", "items", "posts" } },
			{ "claimGoal", new[] { "user", "goodsLogs", "items", "posts" } },
			{ "requestPostList", new[] { "posts" } },
			{ "receivePost", s_Post },
			{ "receiveSelectHero", s_Post },
			{ "receiveSelectItem", s_Post },
		};

		private static string[] Parts(string cmd)
		{
			return s_Parts.TryGetValue(cmd, out string[] parts) ? parts : new string[0];
		}
	}
}
