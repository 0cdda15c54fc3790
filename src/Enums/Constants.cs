// Names that read like enums but are compared with or passed as ints and strings without a cast:
// holders of constants.

// Item ids (SpecialItemID in src/UnityProject/Assets/_Jalvetro/code/Common/Constant.cs)
public static class ItemIdTable
{
	public const int GOLD = SpecialItemID.Gold;
	public const int CASH = SpecialItemID.Cash;
	public const int ARENA_COIN = SpecialItemID.ArenaCurrency;
}

// GoodsType.RCash_RedDia is passed as the cost item id of a cost popup: the cash item.
public static class GoodsType
{
	public const int RCash_RedDia = SpecialItemID.Cash;
}

// GBUpgrade.UpgradeRes_Dark/Lumber/Cubic: the resource is spent on the upgrade.
public static class DataResType
{
	public const int SHOP_BUY = 1;
}

// Search_Area.Difficulty (the world map's m_OverColors[difficulty]); as StageDifficulty.
public static class SEARCH_DIFFICULTY
{
	public const int NORMAL = (int)StageDifficulty.Normal;
	public const int HARD = (int)StageDifficulty.Hard;
}

public static class TagNameMap
{
	public const string Untagged = "Untagged";
}

// Tutorial focus markers (the numbers of the Marker_* constants of Constant).
public static class Marker
{
	public const int BASE_BUILDING_CONTENTS = Constant.Marker_PlantNavigationButtonType;
}

public static class MarkerType
{
	public const int AreaList = Constant.Marker_AreaBtnStart;
}

public static class ReplaceAssetMarker
{
	public const int BtnPurReno_00001 = Constant.Marker_GoodsBox_Item;
}

public enum OBJ_MARKER
{
	GATHER_TICKET_ALT_FIRST = Constant.Marker_Gather_Instantly_Complete_Button,
}

public enum UIHelp
{
	SearchBuff_01 = Constant.Marker_ItemIndexSlot,
}

// Item ids: the exploration HUD shows BP (energy); guild coin costs.
public enum CostType
{
	BP = SpecialItemID.Energy,
	GuildCoin = SpecialItemID.GuildCoin,
}

// Passed as the cost item id of the instant recovery of a broken hero, an instant completion
// cost like the others (paid in cash).
public enum eGOODS_TYPE
{
	GT_FLAGMENT = SpecialItemID.Cash,
}
