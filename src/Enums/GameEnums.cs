// Game content and account data: resources, items, buildings, player data fields, exploration.
// Most of these are codes of the data tables or of the server; the shipped data set uses them.

// Item ids of the currencies are the values of their fields (SpecialItemID in
// src/UnityProject/Assets/_Jalvetro/code/Common/Constant.cs): callers pass (int)PlayerDataFieldType.Cash
// where an item id is wanted. The other fields are numbered from 1001.
public enum PlayerDataFieldType
{
	None = 0,
	Energy = 2,
	GuildPoint = 9,
	GuildCoin = 10,
	Gold = 11,
	Cash = 12,
	Ether = 13,
	Ethereum = 14,
	DungeonToken = 15,
	DarkEther = 21,
	Lumber = 22,
	Cubic = 23,
	ArenaCurrency = 93,
	NormalTicket = 201,
	SpecialTicket = 202,

	PlayerName = 1001,
	PlayerLv = 1002,
	PlayerXP = 1003,
	HallLv = 1004,
	GuildHallLv = 1005,
	GuildMembership = 1006,
	GuildDarkEther = 1007,
	GuildLumber = 1008,
	GuildCubic = 1009,
}

// The base resources: (RESOURCE)(1 + i), (int)resource - 1 as index, loops up to ENDINDEX.
public enum RESOURCE
{
	DARKETHER = 1,
	LUMBER = 2,
	CUBIC = 3,
	ENDINDEX = 4,
}

// BaseBuilding.ID / PlantData.idPlant. The hall is building 1 (Datatable.IsUnlockBuilding);
// the workshop comes before the plants (HallSlotItem subtracts it from BuildingID).
public enum BUILDING
{
	HALL = 1,
	WORKSHOP = 2,
	REFINERY = 3,
	LUMBERMILL = 4,
	MINE = 5,
	GIANTBUILDING = 6,
	RESEARCH = 7,
	ARENA = 8,
	GUILD_BASE = 9,
}

// BaseUnlock.Type
public enum BASE_UNLOCK
{
	OPEN = 1,
	ADD_PRODUCTION = 2,
	ADD_STORAGE = 3,
	ADD_SLOT = 4,
	ADD_TOWER = 5,
}

public enum PlantSlotType
{
	Production = 1,
	Product = Production,
	Storage = 2,
}

// ItemBase.Type
public enum ITEM_TYPE
{
	NONE = 0,
	GOLD = 1,
	CASH = 2,
	CASH2 = 3,
	ETHER = 4,
	ETHEREUM = 5,
	DARKETHER = 6,
	LUMBER = 7,
	CUBIC = 8,
	ENERGY = 9,
	DUNGEON_TOKEN = 10,
	ARENA_CURRENCY = 11,
	GUILD_POINT = 12,
	GUILD_COIN = 13,
	MASTER_EXP = 14,
	FEVER_STAR = 15,
	SAPPHIRE = 16,
	EQUIPMENT = 17,
	MATERIAL = 18,
	EQUIP_MATERIAL = 19,
	EVO_MATERIAL = 20,
	EVO_ELEMENT = 21,
	EVOELEMENT_MATERIAL = 22,
	HERO_PIECE = 23,
	HERO_SUMMON = 24,
	HERO_SELECT = 25,
	GIANT_SUMMON = 26,
	CORE = 27,
	CORE_SUMMON = 28,
	CORE_SELECT = 29,
	CORESTAT_CHANGE = 30,
	ITEM_SELECT = 31,
	ELIXIR = 32,
	SCROLL = 33,
	INSCRIPTION_SCROLL = 34,
	TREASURE_CHEST = 35,
	ENDINDEX = 36,
}

public enum ItemType
{
	RECIPE = 100,
}

// Item ids that the exploration item cards switch on (ExplorationItemCardItem: switch (idItem)).
public enum HeroItemType
{
	GOLD = 11,
	CASH = 12,
	ETHER = 13,
}

// Datatable level data UnlockContents
public enum UNLOCK_CONTENTS
{
	LV_UP_BY_ETHER = 1,
	SKILL_UP = 2,
	MAXIMUM_BATTLE_SPEED = 3,
	FREE_TREASURE = 4,
	ONE_MORE = 5,
	SEARCH_BUFF = 6,
}

// EventTrigger.Trigger0Type / Trigger1Type. CheckAllTrigger walks INITIAL..RANKUP_CORE_COMPLETE.
public enum EVENT_TRIGGER
{
	INITIAL = 1,
	CLEAR_ALL_EP = 2,
	CLEAR_MAINQUEST = 3,
	MASTER_LV = 4,
	UNLOCK_SEARCH_ID = 5,
	HERO_EVO = 6,
	CLEAR_EVENT = 7,
	CURRENT_SEARCH_ID = 8,
	OWN_ITEM = 9,
	HERO_NUMBER = 10,
	ANY_HERO_REACHED_RANK = 11,
	ANY_HERO_REACHED_LV = 12,
	HERO_SUMMONED = 13,
	HERO_LV = 14,
	HERO_RANK = 15,
	SEARCH_COUNT = 16,
	EP_FIRST_FIND = 17,
	ANY_HERO_EQUIPED_6ITEMS = 18,
	ACTIVATE_SKILL = 19,
	ACTIVATE_FATAL = 20,
	ACTIVATE_BOSS_SKILL_WARNING = 21,
	START_BOSS_BATTLE = 22,
	STAGE_FIND = 23,
	TREASURE_BOX_FIND = 24,
	ITEM_EQUIP = 25,
	ITEM_UNEQUIP = 26,
	JOIN_FORM_EDIT = 27,
	JOIN_ASSIGN_HERO_SELECT = 28,
	IS_SUMMONSHOP = 29,
	IS_AREALIST = 30,
	IS_LOBBY = 31,
	IS_SEARCH_MAP = 32,
	IS_CHARACTER_INFO = 33,
	CLEAR_STAGE = 34,
	IS_BASE_MAP = 35,
	CORE_MAX_ENCHANT = 36,
	ANY_HERO_EVO_UP = 37,
	GET_CORE_IN_BATTLE = 38,
	ANY_CORE_EQUIP = 39,
	DEFEAT_BATTLE = 40,
	LOW_GOLD = 41,
	ANY_EXEP_FIND = 42,
	CHECK_FEVER = 43,
	ANY_SEARCH_BUFF_ACTIVATE = 44,
	SEARCH_BUFF_FINISH = 45,
	NPC_FIND = 46,
	NPC_CONTACT = 47,
	GATHERING = 48,
	GATHER_FINISH = 49,
	OPEN_PLANT_UI = 50,
	OPEN_LAB_UI = 51,
	OPEN_WORKSHOP_UI = 52,
	PLANT_PRODUCTION_LV = 53,
	PLANT_STORAGE_LV = 54,
	ANY_PLANT_START_BUILD = 55,
	ANY_PLANT_LV = 56,
	BUILD_PLANT_FULLSET = 57,
	ANY_RESEARCH_FINISH = 58,
	BASE_BE_ATTACKED = 59,
	CHECK_NOTHING_EVO_POPUP = 60,
	BUY_COUNT_GOTCHA = 61,
	UPGRADE_HALL = 62,
	GET_TOWER = 63,
	SET_GIANT = 64,
	CHECK_EVO_TUTORIAL2 = 65,
	NUMBERING = 66,
	SET_ENABLE_SCRIPT_ADS = 67,
	UNLOCK_ENABLE_SCRIPT_ADS = 68,
	CHECK_COVENANT_LV_UP = 69,
	CHECK_HERO_TEN_GACHA = 70,
	CHECK_HERO_ONE_GACHA = 71,
	CHECK_ITEM_GACHA = 72,
	FEVER_GAUGE_MAX = 73,
	ANY_SUBQUEST_CLEAR = 74,
	RANKUP_CORE_COMPLETE = 75,
}

// epData.category / StageData.Type / ItemBase.Val0 of materials
public enum EP_CATEGORY
{
	STAGE_MONSTER = 1,
	STAGE_BOSS = 2,
	STAGE_EXTRABOSS = 3,
	STAGE_DUNGEON_TARGET = 4,
	STAGE_GIANT_SKILL = 6,
	STAGE_MASTERY_SKILL = 7,
	STAGE_GIANT_SKILL_EXTRA = 8,
	STAGE_MASTERY_SKILL_EXTRA = 9,
	FLOWER_BATTLE_MONSTER = 10,
	FLOWER_BATTLE_BOSS = 11,
	GROUP_BATTLE = 12,
	PVP_BASE_BATTLE = 13,
	PVP_BASE_REVENGE = 14,
	PVP_HERO_BATTLE = 15,
	PVP_HERO_REVENGE = 16,
	PVP_ARENA_BATTLE = 17,
	PVP_DUEL_BATTLE = 18,
	GUILD_TARGET = 20,
	STAGE_WORLDBOSS = 21,	// ExplorationWorldBossCardItem: category != 21
	GUILD_BATTLE = 22,	// GuildBattleData.GetEpData
	GATHER_HERB = 23,
	GATHER_VEIN = 24,
	GATHER_TREE = 25,
	NPC = 26,
	TREASURE_NORMAL = 27,
	TREASURE_SINGLE = 28,
	TREASURE_CHAMBER = 29,
	GOLD = 30,
	FEVER = 31,
	ENDINDEX = 32,
}

// NPCData.CraftType_0/1 and the category of an NPC assignment
public enum CRAFT_TYPE
{
	INSCRIPTION = 1,
	ALCHEMY_MIX = 2,
	ALCHEMY_EXTRACT = 3,
	BREWING = 4,
	SPELL_SCRIBING = 5,
	ENDINDEX = 6,
}

public enum CraftStatus
{
	INSTANTBUY = 1,
}

// AccountDataStore.searchBuff is keyed 1: elixir, 2: scroll; (int)type - 1 as index.
public enum SEARCH_BUFF_TYPE
{
	SB_ELIXIR_TYPE = 1,
	SB_SCROLL_TYPE = 2,
	ENDINDEX = 3,
}

// GiantSearchBuff.type of the elixir (searchBuff[1]) and of the scroll (searchBuff[2]).
public enum SB_ELIXIR_TYPE
{
	SEARCH_COST = 1,
	SEARCH_DUNGEON_ADD_EP = 2,
}

public enum SB_SCROLL_TYPE
{
}

// ResearchSkill.GroupID (the laboratory tabs are GroupID - 1)
public enum RESEARCH_GROUP
{
	ATTACK = 1,
	DEFENSE = 2,
	SUPPORT = 3,
	GIANT = 4,
}

public enum ResearchSkillGroupID
{
	SUPPORT = (int)RESEARCH_GROUP.SUPPORT,
}

// Hero form (deck) kinds saved on the device; GameFormType.Normal (0) also stands for "no group".
public enum GameFormType
{
	Normal = 0,
	Deck5 = 1,
	Deck10 = 2,
	Pvp = 3,
	PvpDefense = 4,
	GroupBattle = 5,
	Arena = 6,
	Duel = 7,
	PvpGroundBattle = 8,
	PvpGroupBattle = 9,
}

// None (no battle: the formation list, the PvP defence deck) is the one DeckSettingPanel saves as Normal.
public enum GameFormBattleType
{
	None = 0,
	Normal = None,
	Stage5 = 2,
	Stage10 = 3,
	BaseRaid = 4,
	Pvp = 5,
	GroupBattle = 6,
	WorldBoss = 7,
	GuildBattle = 8,
	Arena = 9,
	Duel = 10,
}

// Deck codes sent to the server with battle results (saveDecks[(int)type]); DeckInfo.deckType.
public enum DECK_TYPE
{
	MAIN = 1,
	AUTO_MEMBER = 2,
	BASE_RAID = 3,
	PVP = 4,
	ARENA = 5,
	WORLDBOSS = 6,
	GUILD_BATTLE = 7,
	DUEL = 8,
}

public enum TargetUserDeckType
{
	Pvp = (int)DECK_TYPE.PVP,
	Arena = (int)DECK_TYPE.ARENA,
	WorldBoss = (int)DECK_TYPE.WORLDBOSS,
	Duel = (int)DECK_TYPE.DUEL,
}

public enum CONTENT_TYPE
{
	NONE = 0,
	RAID = 1,
	PVP = 2,
	ARENA = 3,
}

public enum ARENADUEL_TYPE
{
	ARENA = 1,
	DUEL = 2,
}

// Achieve.Category; the achievement tabs are category - 1.
public enum ACHIEVE_CATEGORY
{
	DAILY = 1,
	WEEKLY = 2,
	HERO = 3,
	NORMAL = 4,
	DUNGEON = 5,
}

// AccountDataStore.achieveEffect values
public enum AchieveEffectType
{
	Read = 1,
}

// Sent by GiantHandler.updateUserDelegate with what a response changed.
[System.Flags]
public enum UserDataFlag
{
	Achieve = 1 << 0,
	BaseStorage = 1 << 1,
}

public enum CostumeStatus
{
	Buyable,
	InvalidMarketInfo,
	Unreceived,
	SaleExpired,
	Equiped,
	UnEquiped,
	EmptyHeroUnEquiped,
}

// GiantWorkRoomSlot.status: 2 runs until endTime, 3 is done (GiantWorkRoomSlot.isComplete)
public enum WorkRoomSlotState
{
	Lock = 0,
	Empty = 1,
	Making = 2,
	Complete = 3,
	Waiting = 4,
}

public enum InscriptionType
{
	Lock,
	Empty,
	Active,
}

public enum PostType
{
	None,
	Bonus,
	Purchase,
	HiveItem,
}

public enum NoticeType
{
	Guide = 1,
	Special = 2,
}

// GroupBattleChest.group / the grade of a race box
public enum GiantGroup
{
	NONE = 0,
}

public enum BOXGRADE
{
	NONE = 0,
}
