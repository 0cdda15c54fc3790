// Stats, buffs and abnormal states of the battle units.
// The stat enums index StatCalculator's arrays (parentStats[5], childStats[8], independentStats[27])
// and are the stat ids of the data tables (BuffElement.Value, CoreStat.Stat, ParentDist.Child...).

public enum STAT_TYPE
{
	PARENT_STAT = 1,
	CHILD_STAT = 2,
	INDEPENDENT_STAT = 3,
}

public enum PARENT_STAT
{
	NONE = 0,
	STR = 1,
	DEX = 2,
	INT = 3,
	VIT = 4,
	ENDINDEX = 5,
}

public enum CHILD_STAT
{
	NONE = 0,
	MAX_HP = 1,
	PHYSICAL = 2,
	PHYSICAL_DEF = 3,
	PHYSICAL_CRITICAL_CHANCE = 4,
	MAGICAL = 5,
	MAGICAL_DEF = 6,
	MAGICAL_CRITICAL_CHANCE = 7,
	ENDINDEX = 8,
}

// independentStats[13] is the general damaged amplify and [16] the general damage amplify
// (src/Assets/Scripts/Game/Player/CharacterBase.cs). The names of older versions of the battle
// code are the same stat under another name.
public enum INDEPENDENT_STAT
{
	NONE = 0,
	ANIM_SPEED = 1,
	MOVE_SPEED = 2,
	HIT_RATE = 3,
	DODGE = 4,
	PHYSICAL_CRITICAL_DAMAGE = 5,
	MAGICAL_CRITICAL_DAMAGE = 6,
	IGNORE_PHYSICAL_DEF = 7,
	IGNORE_MAGICAL_DEF = 8,
	VAMPIRIC = 9,
	DEF_MASTERY = 10,
	FATAL_CHARGE = 11,
	HEALED_AMPLIFY = 12,
	HEAL_RECEIVE_AMPLIFY = HEALED_AMPLIFY,
	DAMAGED_AMPLIFY = 13,
	PHYSICAL_DAMAGED_AMPLIFY = 14,
	MAGICAL_DAMAGED_AMPLIFY = 15,
	DAMAGE_AMPLIFY = 16,
	PHYSICAL_DAMAGE_AMPLIFY = 17,
	MAGICAL_DAMAGE_AMPLIFY = 18,
	SKILL_HASTE = 19,
	COOLTIME = SKILL_HASTE,
	NORMAL_COOLTIME = 20,
	AUTO_COOLTIME = 21,
	TOUCH_COOLTIME = 22,
	EVO_DAMAGE = 23,
	CRITICAL_DAMAGE_AMPLIFY = EVO_DAMAGE,
	EVO_DAMAGED = 24,
	DAMAGE_REDUCTION = EVO_DAMAGED,
	EVO_HEAL = 25,
	HEAL_AMPLIFY = EVO_HEAL,
	GB_MAX_HP_MULTIPLIER = 26,
	ENDINDEX = 27,
	END = ENDINDEX,
}

public enum ETC_STAT
{
	CUR_HP = 1,
	CUR_HP_RATE = 2,
}

public enum STAT_DISPLAY
{
	RATE = 1,
	TRATE = 2,
	GEM = 3,
}

public enum CALCULATE_TYPE
{
	PLUS = 1,
	MINUS = 2,
	RATE_PLUS = 3,
	RATE_MINUS = 4,
}

// BuffElement.TypeGroup
public enum BUFF_TYPE
{
	ABNORMAL_STATE = 1,
	PARENT_STAT = 2,
	CHILD_STAT = 3,
	INDEPENDENT_STAT = 4,
	ETC_STAT = 5,
	MOVE = 6,
	DAMAGE = 7,
	HEAL = 8,
	HP = 9,
	ATK = 10,
	DEF = 11,
	CRIT = 12,
	SPD = 13,
}

public enum BUFF_ELEMENT_TYPE
{
	ETC = (int)BUFF_TYPE.ETC_STAT,
}

public enum BUFF_ELEMENT_VALUE
{
	DOT = (int)ETC_STAT.CUR_HP,
	TICK = (int)ETC_STAT.CUR_HP_RATE,
}

// BuffElement.Time
public enum BUFF_TIME
{
	ONCE = 1,
	CONT = 2,
	TICK = 3,
	DURATION = 4,
}

// BuffElement.Value when TypeGroup is BUFF_TYPE.ABNORMAL_STATE. SHIELD is 10: the shield buff
// elements are looked up with GetBuffElementIDs(BUFF_TYPE.ABNORMAL_STATE, 10).
// ABNORMAL_STATE_TYPE, BUFF_ABNORMAL_TYPE and ABNORMAL_STATE_BUFF_TYPE below use the same codes.
public enum ABNORMAL_STATE
{
	NONE = 0,
	STUN = 1,
	KNOCKBACK = 2,
	PULLED = 3,
	EXILED = 4,
	DEADLYHIT = 5,
	BLANK = 6,
	IMMUNE_PLAY = 7,
	IMMUNE_PHYSIC = 8,
	IMMUNE_MAGIC = 9,
	SHIELD = 10,
	CHANGREDQUON = 11,
	REJUVENATION = 12,
	THORNS_PHYSICAL = 13,
	THORNS_MAGICAL = 14,
	UNABLE_SKILL = 15,
	UNABLE_SPELL = 16,
	UNABLE_NONSPELL = 17,
	UNABLE_MOVE = 18,
	PROVOKED = 19,
	PROVOKE = 20,
}

public enum ABNORMAL_STATE_TYPE
{
	INVINCIBLE = (int)ABNORMAL_STATE.IMMUNE_PLAY,
	PROVOKED = (int)ABNORMAL_STATE.PROVOKED,
	PROVOKE = (int)ABNORMAL_STATE.PROVOKE,
}

public enum BUFF_ABNORMAL_TYPE
{
	STUN = (int)ABNORMAL_STATE.STUN,
}

public enum ABNORMAL_STATE_BUFF_TYPE
{
	SILENCE = (int)ABNORMAL_STATE.UNABLE_SPELL,
}

// Datatable.BuffEvent ids (hot-time buffs; Goods.BuffEventID)
public enum BUFF_EVENT
{
	NONE = 0,
	SEARCH_COST = 1,
	BUILDING_COST = 2,
	HERO_LEVEL_COST = 3,
	HERO_EVO_COST = 4,
	CORE_ENCHANT_COST = 5,
	ATTACK_RESEARCH_COST = 6,
	DEFENSE_RESEARCH_COST = 7,
	SUPPORT_RESEARCH_COST = 8,
	PARTY_ATTACK = 9,
}

public enum DAMAGE_TYPE
{
	PHYSICAL_DAMAGE = 1,
	MAGICAL_DAMAGE = 2,
}
