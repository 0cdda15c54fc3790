// Colours of the game's colour table (GlobalDataStore.GetGameColor / STText.colorType / STImage.colorType).
// The code pins some values: the tier colours start at 0 ((ColorType)(0 + tier - 1)), and the world
// boss damage text turns 9 (Disable) or 11 (Complete) (PreGameUIHandler). The palettes that are read
// with an offset (X + tier - 1, Rank1 + rank - 1, ...) are blocks of consecutive values; the several
// names of the tier palette are one block.
public enum ColorType
{
	// tier / grade palette: 0 .. 8
	ItemTier01 = 0,
	ItemTierFirst = ItemTier01,
	ItemGrade1 = ItemTier01,
	ItemGradeColorLine_1 = ItemTier01,
	COLOR_TIER_1 = ItemTier01,
	Tier1 = ItemTier01,
	NormalItemName = ItemTier01,
	CommonQualityMith = ItemTier01,
	Common_01 = ItemTier01,
	Monster = ItemTier01,

	Disable = 9,
	Normal = 10,
	Complete = 11,

	Warning = 12,
	Caution = 13,
	Highlight = 14,
	New = 15,
	Up = 16,
	Down = 17,
	Rate = 18,
	Empty = 19,
	EmptyAdd = 20,
	Default = 21,
	Font_White = 22,
	Font_Red = 23,
	ThumbAlpha = 24,
	Lv_Cost_Text = 25,
	Lv_Impossible_Text = 26,
	ItemEquipEnable = 27,
	ItemEquipDisable = 28,
	BaseExp = 29,
	Gold = 30,
	Cash = 31,
	Ether = 32,
	FeverStar = 33,
	Base = 34,
	HP = 35,
	HPBack = 36,
	EnemyHP = 37,
	EnemyHPBack = 38,
	MyTeamList = 39,
	EnemyTeamList = 40,
	Attack = 41,
	Defense = 42,
	Support = 43,
	Supporter = 44,
	Armor = 45,
	Sword = 46,
	Boss = 47,
	Giant = 48,
	AreaNormal = 49,
	AreaHard = 50,
	ResearchExtend = 51,
	ResearchExtend_15 = 52,
	WorldBossOptionGood = 53,
	WorldBossOptionBad = 54,
	SkillTouch = 55,
	SkillFatal = 56,
	SkillAuto = 57,

	// Rank1 + rank - 1
	Rank1 = 100,
	Rank2 = 101,
	Rank5 = 104,

	// ItemTier01Darker + tier - 1
	ItemTier01Darker = 110,

	// ExtraBoss_Freespot_01 + grade
	ExtraBoss_Freespot_01 = 120,

	// Pvp_Bronze + class, ARENA_GRADE_BRONZE + rank - 1: the grade palette
	Pvp_Bronze = 130,
	ARENA_GRADE_BRONZE = Pvp_Bronze,
}
