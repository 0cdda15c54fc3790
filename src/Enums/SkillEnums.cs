// Skills: slots, use types, functions, objectives and targets.

// SkillSet.Type: the skill slot of a character (dtCharSkillSets[idChar][Type - 1], 10 slots).
// (SKILL_TYPE)(skillIndex + 1) is the slot of a skill index; MAX - 1 is the slot count.
// ACTIVE_SKILL1 is 4: its animation is "SKILL" + ((int)skillType - 4 + 1). The normal skill is
// index 0 (TurnToNormalSkillObjective, GiantHeroData.isSkillNotification's basicSkillIndex).
public enum SKILL_TYPE
{
	NORMAL_SKILL = 1,
	FATAL_SKILL = 2,
	TOUCH_SKILL = 3,
	ACTIVE_SKILL1 = 4,
	ACTIVE_SKILL2 = 5,
	ACTIVE_SKILL3 = 6,
	ACTIVE_SKILL4 = 7,
	PASSIVE_SKILL1 = 8,
	PASSIVE_SKILL2 = 9,
	PASSIVE_SKILL3 = 10,
	MAX = 11,

	UNLOCKED_SKILL = 12,
	PERFORMANCE_SKILL = 13,
	AUTO_SKILL = 14,
	ALLURE_SKILL = 15,
	CAPTURE_SKILL = 16,
	HERO_RELOCATE = 17,
	GIANT_RELOACTE = 18,
	BOSS_RELOACTE = 19,
}

public enum UserSkillType
{
	Fatal,
	Touch,
	Auto,
}

// ActiveSkill.UseType. TOUCH has the value of SKILL_TYPE.FATAL_SKILL, as InfoTooltipItem.GetIDFataSkill
// finds the fatal skill of a SkillSet list by comparing SkillSet.Type with SKILL_USE_TYPE.TOUCH.
public enum SKILL_USE
{
	NONE = 0,
	FATAL = 1,
	TOUCH = 2,
	COOL = 3,
	CONDITION = 4,
	INSTANT = 5,
	INSTANT_ALL = 6,
	AURA = 7,
}

public enum SKILL_USE_TYPE
{
	TOUCH = (int)SKILL_USE.TOUCH,
	AUTO = (int)SKILL_USE.COOL,
	AURA = (int)SKILL_USE.AURA,
}

public enum SkillUseType
{
	PASSIVE = (int)SKILL_USE.AURA,
}

// Compared with ActiveSkill.UseType (an int) without a cast: a constant holder.
public static class ACTIVESKILL_USETYPE
{
	public const int COOL = (int)SKILL_USE.COOL;
}

// ActiveSkill.Condition
public enum SKILL_CONDITION
{
	DIE = 1,
	DAMAGED = 2,
	CRITICAL_DAMAGED = 3,
	DODGE = 4,
	ATTACK = 5,
	CRITICAL_ATTACK = 6,
	ALLY_DEAD = 7,
	ENEMY_DEAD = 8,
}

// ActiveSkillFunction.Function
public enum SKILL_FUNCTION
{
	DAMAGE = 1,
	DAMAGE_RATE = 2,
	DAMAGE_CHAIN = 3,
	DAMAGE_REPEAT = 4,
	DAMAGE_TOGETHER = 5,
	HEAL = 6,
	HEAL_CHAIN = 7,
	HEAL_REPEAT = 8,
	BUFF = 9,
	DEBUFF = 10,
	DISPEL_BUFF = 11,
	DISPEL_DEBUFF = 12,
	DISABLE_BUFF = 13,
	SUMMON = 14,
	SUMMON_KILL = 15,
	RESURRECT = 16,
	RESURRECTION = RESURRECT,
}

public enum ACTIVE_SKILL_FUNCTION
{
	ADD_BUFF = (int)SKILL_FUNCTION.BUFF,
}

public enum RIKHTER_EFF
{
	RESURRECT = (int)SKILL_FUNCTION.RESURRECT,
}

// Bits of the skill split type sent to the arena server (GiantSkillSplit.type is an int).
public static class GiantSkillSplitType
{
	public const int MISS = 1;
	public const int IMMUNE = 2;
	public const int IS_CRITICAL = 4;
	public const int IS_COUNTER = 8;
}

public enum SKILL_FUNCTION_DAMAGE_TYPE
{
	EVASION = (int)GiantSkillSplitType.MISS,
	IMMUNITY = (int)GiantSkillSplitType.IMMUNE,
	DAMAGE_PENETRATION = 16,
}

public enum SKILL_FUNCTION_BUFF_TYPE
{
	NORMAL_SHIELD = 32,
}

// ActiveSkill.Objective. The allies lie between ALLY_SELECTED and ALLY_MINHP (and from
// ALLY_MAXLOSSHP up to ENEMY_MAXAGGRO); ALLY_MAXDEBUFF is tested on its own.
public enum SKILL_OBJECTIVE
{
	SELF = 1,
	ALLY_SELECTED = 2,
	ALLY_MAXLOSSHP = 3,
	ALLY_MINLOSSHP = 4,
	ALLY_CLOSEST = 5,
	ALLY_FARTHEST = 6,
	ALLY_RANDOM = 7,
	ALLY_RANDOMEXCEPTME = 8,
	ALLY_MAXAGGRO = 9,
	ALLY_SMARTHEAL = 10,
	ALLY_MINHP = 11,
	ENEMY_MAXAGGRO = 12,
	ENEMY_MINHP = 13,
	ENEMY_MAXHP = 14,
	ENEMY_CLOSEST = 15,
	ENEMY_FARTHEST = 16,
	ENEMY_RANDOM = 17,
	ENEMY_SMARTDAMAGE = 18,
	ENEMY_SMARTPROVOKED = 19,
	ALLY_MAXDEBUFF = 20,
	ENEMY_MAXBUFF = 21,
}

// ActiveSkillFunction.TargetType
public enum SKILL_TARGET
{
	OBJ_SINGLE = 1,
	OBJ_CIRCLE_ALLY = 2,
	OBJ_CIRCLE_ENEMY = 3,
	OBJ_LINE_ALLY = 4,
	OBJ_LINE_ENEMY = 5,
	SELF = 6,
	ALLY_ALL = 7,
	ENEMY_ALL = 8,
	ALLY_SUMMON_ALL = 9,
	ENEMY_SUMMON_ALL = 10,
	ALLY_DEAD_ALL = 11,
	ENEMY_DEAD_ALL = 12,
}

// ActiveSkill.Auto (how the auto battle uses a touch skill)
public enum SKILL_AUTO
{
	NONE = 0,
	HEAL = 1,
	PROVOKE = 2,
	RESURRECT = 3,
}

// ActiveSkill.MoveType
public enum SKILL_MOVE_TYPE
{
	RUSH = 1,
}

public enum TouchSkillTimeType
{
	None,
	Charge,
	Reuse,
	Block,
}

[System.Flags]
public enum FocusTouchSkillFlag
{
	None = 0,
	TimeEnd = 1,
	ActionEnd = 2,
}
