// Chat channel and message codes (the chat server's protocol).

public enum CHAT_TYPE
{
	NORMAL = 1,
	GUILD = 2,
	ALL = 3,
}

public enum CHAT_FUNC
{
	MESSAGE = 1,
	SYSTEM_MSG = 2,
	JOIN = 3,
	LEAVE = 4,
	REQ_JOIN = 5,
	HISTORY = 6,
	ERROR = 7,
}

public enum CHAT_SUB_TYPE
{
	/// <summary>
	/// SIGNUP starts at 1, so a zero default matches no named sub type.
	/// </summary>
	SIGNUP = 1,
	REQUEST_SIGNUP = 2,
	ACCEPT_SIGNUP = 3,
	DENY_SIGNUP = 4,
	EXILE_SIGNUP = 5,
	SECEDE_SIGNUP = 6,
	CHANGE_AUTH = 7,
	CHANGE_SETTING = 8,
	UPGRADE_BUILDING = 9,
	DONATE_STOCK = 10,
	FULL_STOCK_NOTI = 11,
	TARGET_GUILD_SHARE = 12,
	JOIN_GUILD_BATTLE_REWARD = 13,
	REJOIN_GUILD_BATTLE = 14,
	GET_COIN_DEFENSE_BONUS = 15,
	GET_COIN_BROKEN_GUILD = 16,
}

public enum ChatMsgType
{
	/// <summary>
	/// Normal is 0, so a ChatMsgType left at its default value reads as Normal.
	/// </summary>
	Normal = 0,
	HeroEvo = 1,
}
