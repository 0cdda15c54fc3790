// UI: panels, popups, tabs, lists, tooltips, sounds and widget states. These values stay inside
// the client (tab indexes, saved settings, widget states) unless a comment says otherwise.

public enum PanelType
{
	LobbyMain,
	BaseMain,
	ExplorationMain,
	ExplorationMonsterInfo,
	AreaList,
	GameFormEdit,
	DeckSetting,
	DetailHero,
	DetailGiantAndTower,
	DetailPlant,
	Core,
	Inventory,
	Purchase,
	SummonShop,
	Laboratory,
	WorkRoom,
	NPC,
	Gather,
	Achievement,
	PvpInfo,
	GuildBase,
	GuildHall,
	GuildStorage,
	GuildShop,
	GuildLaboratory,
	GuildTarget,
	GuildBattle,
	GuildBattleDefenseSetting,
	Arena,
	Duel,
}

public enum PlaySceneType
{
	Lobby,
	Base,
	PreGame,
	GuildBase,
}

public enum HudType
{
	Exploration,
	ExplorationBP,
}

public enum SoundEffect
{
	None = 0,
	ButtonA,
	ButtonB,
	ExploreButton,
	FindTarget,
	NewTarget,
	TargetMark,
	TargetClear,
	ShowEPCard,
	OpenEPCardItem,
	OpenEPCardGold,
	OpenEPCardCash,
	OpenEPCardEther,
	CollectGold,
	CollectCash,
	CollectEther,
	CollectItem,
	ThrowReward,
	RefillGold,
	ShowMerchant,
	ExplorationBaseBattle,
	ExplorationExtraEP,
	ExplorationFever,
	ExplorationTreasureBox,
	ExplorationWorldBoss,
	DungeonMoveFloor,
	UnlockContents,
	BaseLevelup,
	ClearArea,
	QuestMark,
	QuestAdd,
	QuestGiveUp,
	QuestComplete,
	ItemSummon,
	HeroSummon,
	HeroMakeItem,
	HeroLevelup,
	HeroLevelupGauge,
	HeroSkillup,
	HeroEquipItem,
	HeroRankup,
	HeroEvolution,
	HeroInForm,
	HeroOutForm,
	BattleWin,
	BattleLose,
	BattleWarning,
	BattleDanger,
	ResultGood,
	ResultBad,
}

public enum SoundBGM
{
	None = 0,
	Title,
	Lobby,
	BaseNormal,
	GuildBaseNormal,
	ExplorationNormal,
	ExplorationFever,
	BattleNormal,
	BattleBoss,
	BGM_BATTLE_SCENE_01,
	BGM_BOSSBATTLE_SCENE_01,
}

public enum RewardResultPopupType
{
	Purchase,
	Post,
	Gather,
	WorkRoom,
	GuildShop,
	SummonShop,
	SummonHero,
	SelectSummon,
	GotchaBox,
	GroupBox,
	WorldBossBase,
	Arena,
	Duel,
	Decomposition,
	Achieve,
}

public enum EvolutionResultPopupType
{
	Hero,
	CoreNormal,
	CoreRandom,
	CoreSynthesis,
	CoreRankUp,
}

public enum TooltipType
{
	Info,
	Item,
	NotInventoryItem,
	GiftItem,
	TargetItem,
	Skill,
	Hero,
	HeroBan,
	Giant,
	Tower,
	Core,
	TargetCore,
	Post,
	GuildBuilding,
}

// TooltipManager keeps one tooltip object per prefab type; Max is "none".
public enum TooltipPrefabType
{
	Info,
	Core,
	Max,
}

// The default info texts are UITextEnum.INFO_TOOLTIP_TEXT_MERCENARY_ATTACK_TITLE + (int)type.
public enum InfoTooltipType
{
	BaseExp,
	HardModeExtraBossGauge,
	HardModeNormalTargetGauge,
	GoldInfo,
	CashInfo,
}

public enum InfoTooltipWidthType
{
	Small,
}

// AssetBundleManager.SetFaceTexture / Giant.Util.SetFaceSprite: which edge of a face image to keep.
public enum ImageFillOrigin
{
	Top,
}

public enum CoreListType
{
	Normal,
	EquipList,
	Sale,
	CoreDecomposition,
	CoreSmelt,
	CoreEnchantBase,
	CoreEnchantMaterial,
	CoreEvolutionBase,
	CoreEvolutionMaterial,
	CoreRandomEvolutionBase,
	CoreRandomEvolutionMaterial,
	CoreSynthesisBase,
	CoreSynthesisMaterial,
	HeroEvolutionMaterial,
	HeroEvolutionSet,
}

public enum CoreListItemSelectType
{
	NotSelect,
	InfoSelect,
	MaterialSelect,
	SynthesisSelect,
	HeroEvolutionSetSelect,
}

// Saved with DeviceSaveManager.SaveCorePopupSortType
public enum CoreListSortType
{
	Evo,
	IDHero,
	IDCore,
}

// The tab index of the core detail page
public enum CoreDetailPageSubTabType
{
	Info,
	Enchant,
	NormalEvolution,
	Synthesis,
	Sale,
}

public enum CoreFilterRowType
{
	Group,
	Role,
	Evo,
	Rank,
	Lock,
}

public enum CoreBatchRowType
{
	Evo,
	Rank,
	Enchant,
	EnchantPigEvo,
}

public enum GiantTowerSelectMode
{
	Default,
	Edit,
}

// Tab index of the giant / tower lists (m_idsSelected[(int)type]); Max is "none".
public enum GiantTowerTabType
{
	Giant,
	Tower,
	Max,
}

public enum SeasonInfoType
{
	Pvp,
	Arena,
	Duel,
	WorldBoss,
}

public enum AreaEnterItemType
{
	Area,
	Region,
	Arena,
	Duel,
}

public enum AutoExplorationStopReason
{
	UserAction,
	SearchCount,
	NotEnoughCost,
	StopItem,
	StopCard,
	ServerError,
}

public enum AutoExplorationFilterType
{
	StopItem,
	StopCard,
	PlayMonsterStage,
	PlayBattle,
	PlayBattleReward,
	PlayGather,
}

public enum ExplorationWarningType
{
	RemainCard,
	OtherSearch,
}

// Base building navigation buttons: sprite 2110 + type, text 200200 + type,
// tutorial marker Marker.BASE_BUILDING_CONTENTS + type; the name is also written out (ToString).
public enum BaseNavigationButtonType
{
	Info,
	Upgrade,
	Save,
	Defense,
	GuildDonation,
	Craft,
	Laboratory,
	GiantTowerSetting,
}

public enum SaveBtnState
{
	None,
	Empty,
	Enable,
	Full,
}

public enum PlantSpriteType
{
	Production,
	PRODUCTION = Production,
	Storage,
	STORAGE = Storage,
	Resource01,
	Resource02,
	Resource03,
}

public enum BaseLevelUpLicenseType
{
	Energy,
	Ether,
	DungeonToken,
}

public enum HeroSelectMode
{
	Detail,
	Battle,
	PVP,
	GroupBattle,
	WorldBoss,
	GuildBattle,
	Duel,
	Gather,
	HeroEquipSwap,
}

public enum HeroSelectType
{
	Default,
	Elite,
	Supporter,
}

public enum HeroSortType
{
	Level,
	Evo,
	CombatPoint,
}

public enum HeroMainNotiType
{
	None,
	Main,
	Equip,
}

// The hero detail sub page (UIHeroDetailPageHandler.SubPageType: Skill 4, Item 5)
public enum HERO_PAGE_TYPE
{
	DETAIL_SKILL = 4,
	INVENTORY_EQUIP_ITEM = 5,
}

// The first three states have a state object each (m_ItemStateObjs[(int)state] when state < 3).
public enum ItemSlotState
{
	CanEquip,
	CanProduce,
	LowLevel,
	NoItem,
	NoHero,
	Locked,
	Equipped,
	UnEquipped,
}

public enum NotiType
{
	None,
	Red,
	Purple,
}

// RewardBMMixItem: ItemBase.Val1 / 100000000
public enum BMIconType
{
	HeroRandom = 1,
	HeroSelect = 2,
	HeroDecided = 3,
	CoreRandeom = 4,
	CoreSelect = 5,
	CoreDecided = 6,
}

public enum BMMixSideIconType
{
	None,
	Random,
	Select,
}

public enum RewardItemPrefabType
{
	None,
	Default,
	Hero,
	Core,
	BMMix,
}

public enum RewardItemAnimationType
{
	None,
	Single,
	TreasureBox,
	Gotcha,
}

public enum SelectSummonType
{
	Hero,
	Item,
}

public enum DailyAttendanceItemState
{
	DailyAttendanceStateNormal,
	DailyAttendanceStateOpen,
	DailyAttendanceStateComplete,
}

public enum DuelDailyRewardState
{
	NotReady,
	Ready,
	Received,
}

// Tab indexes
public enum GuildBattleTabType
{
	GuildBattle,
	BattleJoin,
}

public enum PvpMainTabType
{
	PvpDefenseDeck,
	PvpRanking,
	PvpReward,
	PvpAttackLog,
	PvpDefenseLog,
}

public enum PvpRewardTabType
{
	RewardSeason,
	RewardGrade,
}

public enum Select_Week_Type
{
	ThisWeek,
	LastWeek,
}

public enum GameSettingTabType
{
	Account,
	Options,
	Alarm,
}

public enum CommunityTab
{
	CHAT,
	GUILD,
}

public enum TextLimitType
{
	NickName,
	GuildName,
}

public enum NPCSpeechType
{
	Center,
	Left,
	Right,
}

public enum NPCCharacterSideType
{
	Left,
	Right,
}

// EventAction.DialogType
public enum DIALOG_TYPE
{
	CENTER = 1,
	MINI = 2,
}

// Tutorial data: the kind of list focus / smart focus
public enum TutorialListFocusType
{
	ID = 1,
	Index = 2,
}

public enum TutorialSmartFocusType
{
	EnableEvolutionHero = 1,
	LowLevelHero = 2,
	ExistHeroCore = 3,
}

// RectTransformExtensions
public enum ChangeAnchorType
{
	Left,
	Center,
}

public enum RectTransformWorldPivotType
{
	Center,
}
