// Guilds and the guild battle.

// GuildMemberData.authority: 0 is the master, lower is higher (authority <= Admin may command,
// promotion is authority - 1, demotion authority + 1 up to 3).
public enum GuildAuthority
{
	Master = 0,
	MASTER = Master,
	Leader = Master,
	SubMaster = 1,
	Submaster = SubMaster,
	VICE_MASTER = SubMaster,
	Admin = SubMaster,
	Elder = 2,
	Normal = 3,
}

// GuildData.joinMethod: the setting popup cycles 0..2.
public enum GuildJoinMehod
{
	Public = 0,
	Approval = 1,
	Private = 2,
}

// Keys of GuildData.building / GuildBuilding ids
public enum GUILD_BUILDING
{
	GUILD_HALL = 1,
	STORAGE_DARK = 2,
	STORAGE_LUMBER = 3,
	STORAGE_CUBIC = 4,
	GUILD_SHOP = 5,
	GUILD_LABORATORY = 6,
	BATTLE_TOWER = 7,
}

public enum GuildBuildingType
{
	guildBattle = (int)GUILD_BUILDING.BATTLE_TOWER,
}

public enum GuildBuildingStatus
{
	GuildBuildingNormal,
	GuildBuildingLackOfMoney,
	GuildBuildingLockLevel,
}

public enum GiantSlotStatus
{
	Empty,
	Alive,
	Defeat,
}
