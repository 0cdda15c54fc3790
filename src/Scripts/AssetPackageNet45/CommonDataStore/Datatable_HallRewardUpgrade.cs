
public partial class Datatable
{
	public bool IsUnlockGuildBuilding(int id)
	{
        if (dtGuildBuilding.ContainsKey(id) == false) return ErrorObject(false, "IsUnlockGuildBuilding", id);

        // Guild buildings unlock by the guild's level, compared with EnableHallLv, not by the
        // player's hall level.
        return dtGuildBuilding[id].EnableHallLv <= AccountDataStore.instance.guildData.level;
	}

    public string GetUnlockGuildBuildingLevelString(int id)
    {
        if (dtGuildBuilding.ContainsKey(id) == false) return ErrorObject(string.Empty, "GetUnlockBuildingLevelString", id);

        int enableLevel = dtGuildBuilding[id].EnableHallLv;

        return Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL, enableLevel, 35);
    }

    public string GetUnlockGuildBuildingLevelTouchString(int id)
    {
        if (dtGuildBuilding.ContainsKey(id) == false) return ErrorObject(string.Empty, "GetUnlockBuildingLevelTouchString", id);

        // No id is special here, unlike the player building case; every guild building uses
        // GUILD_UNLOCK_HALL_LEVEL_1 with its EnableHallLv.
        return Datatable.Inst.GetUIText(UITextEnum.GUILD_UNLOCK_HALL_LEVEL_1, dtGuildBuilding[id].EnableHallLv);
    }
}
