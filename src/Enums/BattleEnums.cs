// Battle flow, characters and battle display.

public enum GameState
{
	None,
	GameLoad,
	Start,
	PlayBefore,
	Play,
	EndWait,
	End,
	Clear,
	Result,
}

public enum GameResult
{
	None,
	Win,
	Lose,
	Draw,
}

// m_SkillAutoInfos[(int)gameCharType - 1]
public enum GameCharacterType
{
	MyCharacter = 1,
	EnemyCharacter = 2,
}

// CharData.Role / HeroData.role. dtBonusAggro[1] is the tank's bonus and [2] the melee dealer's;
// the role names are the UI texts 101100 + role.
public enum ROLE
{
	NONE = 0,
	TANK = 1,
	MELEE_DEAL = 2,
	RANGE_DEAL = 3,
	MAGIC_DEAL = 4,
	HEAL = 5,
	BOSS = 6,
	ROLE_SUMMON_MAGICAL = 7,
	ROLE_SUMMON_MAGICAL_SUPPORT = 8,
}

public enum RoleType
{
	FIGHTER = (int)ROLE.BOSS,
}

// HeroData.group (the hero's race); the group names are the UI texts 101000 + group.
public enum GROUP
{
	NONE = 0,
}

// CoreData.CoreType
public enum CORE_TYPE
{
	HERO = 1,
	UNIQUE = 2,
	ENCHANT = 3,
	MIGHTY = 4,
}

// None and Init are one state: the code resets to None and checks "nothing pending" with Init.
public enum AnimState
{
	None,
	Init = None,
	Idle,
	Run,
	Skill,
	Damage,
	Knockback,
	Stun,
	Dead,
}

public enum NextActionType
{
	None,
	Skill,
	Turn,
}

// The auto battle button cycles Off -> Touch -> All; autoBattleObjects[(int)autoBattleType].
public enum AutoBattleType
{
	Off = 0,
	None = Off,
	Touch = 1,
	All = 2,
	Auto = All,
}

public enum FeverState
{
	Normal,
	Active,
}

public enum DamageFontType
{
	Damage,
	CriticalDamage,
	Heal,
	CriticalHeal,
	BUFF_BATTLE_DAMAGE,
	BUFF_BATTLE_DAMAGE_SHIELD,
	DEBUFF_BATTLE_DAMAGE,
	DEBUFF_BATTLE_DAMAGE_PENETRATION,
}

// The vampiric heal of a character of mine is colour 2 and of an enemy 3
// (src/Draggable/Script/Area7/CharacterBase.cs), MyHeal and EnemyHeal elsewhere.
public enum DamageFontColorType
{
	MyDamage = 0,
	EnemyDamage = 1,
	MyHeal = 2,
	EnemyHeal = 3,
	MyCritical = 4,
	EnemyCritical = 5,
	BATTLE_DAMAGE_RED = MyDamage,
	BATTLE_DAMAGE_RED_PENETRATION = MyCritical,
	BATTLE_DAMAGE_NAVY = EnemyDamage,
	BATTLE_DAMAGE_NAVY_PENETRATION = EnemyCritical,
	BATTLE_DAMAGE_GREEN = MyHeal,
	BATTLE_DAMAGE_GREEN_SHIELD = 6,
	BATTLE_DAMAGE_ORANGE = EnemyHeal,
	BATTLE_DAMAGE_ORANGE_SHIELD = 7,
}

public enum BuffTextColorType
{
	BLUE,
	RED,
}

// CharacterBase.boneRefs[(int)BONE_TYPE.X] / GetBoneTransform(BoneType)
public enum BONE_TYPE
{
	BODY = 0,
}

public enum BoneType
{
	Spine = 0,
}

// StageData.Type shares the codes of EP_CATEGORY (GetStageType is read as an EP_CATEGORY).
public enum STAGE_TYPE
{
	BOSS = (int)EP_CATEGORY.STAGE_BOSS,
	WORLDBOSS = (int)EP_CATEGORY.STAGE_WORLDBOSS,
	SANTA_BOSS = (int)EP_CATEGORY.FLOWER_BATTLE_BOSS,
}

public enum STAGE_MODE
{
	WORLD_BOSS = (int)EP_CATEGORY.STAGE_WORLDBOSS,
	HERO_ASSIST = 100,
}

// Search_Area.Difficulty; m_OverColors[difficulty] of the world map.
public enum StageDifficulty
{
	Normal = 0,
	Hard = 1,
}

// StageData.Grade (1 first: colours ColorType + grade - 1, texts 101200 + grade)
public enum StageGrade
{
	Easy = 1,
	Normal = 2,
	Hard = 3,
	Hell = 4,
	Mythology = 5,
}

// InStageInfo.Type (arena 4 and duel 6: the values ArenaSubPageMain and DuelSubPageMain save)
public enum InStageInfoType
{
	Default = 0,
	BaseRevenge = 1,
	HeroRevenge = 2,
	Arena = 4,
	GuildBattle = 5,
	Duel = 6,
}

public enum PveCheckType
{
	None,
	SkillHeal,
	Stat,
	SkillDamage,
}

// "type" of the arena socket's arenaBattleInfo messages
public enum ArenaBattleInfoType
{
	Placement = 1,
	Move = 2,
	Skill = 3,
	Die = 4,
}

public enum ArenaBattleDataType
{
	Info,
	Split,
	Action,
}

public enum FormHero
{
	Max = 5,
}

// GuildBattleData.placement
public enum GiantPlacementType
{
	GBPlacement_Main = 1,
}

// Battle statistics: GameStatData.gameStats[(int)type] (36 values). gameStats[10] (DPS) and [26]
// (HPS) are worked out from [1] (Damage) and [3] (Heal) at the end of a battle; the skill kinds of
// a statistic follow each other as UpdateGameStat adds Normal 0, Touch 1, Auto 2, Fatal 3.
// The order is the order of the statistics tables (GameStatisticsItem).
public enum GameStatType
{
	Damage = 1,
	Damaged = 2,
	Heal = 3,
	Healed = 4,
	NormalSkillCount = 5,
	TouchSkillCount = 6,
	AutoSkillCount = 7,
	FatalSkillCount = 8,
	Kill = 9,
	DPS = 10,
	DamageCount = 11,
	HitCount = 12,
	CriticalDamageCount = 13,
	IgnoreDefCount = 14,
	PhysicalDamage = 15,
	MagicalDamage = 16,
	NormalSkillDamage = 17,
	TouchSkillDamage = 18,
	AutoSkillDamage = 19,
	FatalSkillDamage = 20,
	DefDamage = 21,
	DamagedCount = 22,
	CriticalDamagedCount = 23,
	DodgeCount = 24,
	Aggro1Count = 25,
	HPS = 26,
	HealCount = 27,
	CriticalHealCount = 28,
	NormalSkillHeal = 29,
	TouchSkillHeal = 30,
	AutoSkillHeal = 31,
	FatalSkillHeal = 32,
	HealedCount = 33,
	BuffCount = 34,
	BuffTaken = BuffCount,
	DebuffCount = 35,
	DebuffTaken = DebuffCount,
}
