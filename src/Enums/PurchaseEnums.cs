// Shop: goods types, categories, tags and states (Datatable.Goods columns).

// Goods.Category / PurchaseCategory ids (the shop tabs)
public enum PURCHASE_GROUP
{
	CASH = 1,
	GOLD = 2,
	ETHER = 3,
	ENERGY = 4,
	SPECIAL = 5,
	HIT_ITEM = 6,
	GROUP_BATTLE = 7,
	ENDINDEX = 8,
}

// Goods.Type
public enum PURCHASE_TYPE
{
	CASH = 1,
	GOLD = 2,
	DAILY = 3,
	GOAL = 4,
	OFFERWALL = 5,
	COSTUME = 6,
	GOTCHA = 7,
	FREE_TREASURE = 8,
	CASH_TREASURE = 9,
	GOLD_TREASURE = 10,
	GEM_TREASURE = 11,
	EVENT_TREASURE = 12,
}

// Goods.TagType
public enum PURCHASE_TAG
{
	NEW = 1,
	HOT = 2,
	EVENT = 3,
}

// Goods.CostItemID (an item id)
public enum PURCHASE_COST_ITEM
{
	CASH = 12,
}

// Goods.BuyCountInitType
public enum BUY_COUNT_INIT_TYPE
{
	DAILY = 1,
	WEEKLY = 2,
	COOLTIME = 3,
}

public enum PURCHASE_COOLTIME_TYPE
{
	MONTHLY = 4,
}

// GoodsGoal.Condition
public enum PURCHASE_GOAL_CONDITION
{
	MAINQUEST = 1,
	MASTERLEVEL = 2,
}

public enum PurchaseGoalState
{
	NotOpen,
	Open,
	ReadyToGet,
	Complete,
}

public enum DailyGoodsState
{
	NotPurchased,
	AvailableReward,
	DailyCoolTimeLimit,
	ExpiredReward,
	NotDayOff,
}

// Datatable.Goods.GetTimeLimitType()
public enum TimeLimitSaleType
{
	NoneTimeLimit = 0,
	TimeLimitOnSale = 1,
	TimeLimitOnClose = 2,
}

// Read from the same value as TimeLimitSaleType ((PURCHASE_SALE_TIME_TYPE)goods.GetTimeLimitType()):
// a sale that ends at a server time.
public enum PURCHASE_SALE_TIME_TYPE
{
	SERVER = (int)TimeLimitSaleType.TimeLimitOnSale,
}

// Compared with a TimeLimitSaleType (CostumeListItem): the same value under its other name.
public static class TimeLimitType
{
	public const TimeLimitSaleType LIMIT_AVAILABLE = TimeLimitSaleType.TimeLimitOnSale;
}
