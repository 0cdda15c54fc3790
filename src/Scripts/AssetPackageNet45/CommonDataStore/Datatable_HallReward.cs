
public partial class Datatable
{
	/// <summary>
	/// An unknown id goes through ErrorObject with RESOURCE.ENDINDEX as the fallback.
	/// ConvertResourceToIDBuilding does the reverse lookup with a fallback of 0.
	/// </summary>
	public RESOURCE ConvertIDBuildingToResource(int id)
	{
		if (dtIDBuildingToResource.ContainsKey(id) == false) return ErrorObject(RESOURCE.ENDINDEX, "ConvertIDBuildingToResource", id);

		return dtIDBuildingToResource[id];
	}

	public int ConvertResourceToIDBuilding(RESOURCE resource)
	{
		if (dtResourceToIDBuilding.ContainsKey(resource) == false) return ErrorObject(0, "ConvertResourceToIDBuilding", resource);

		return dtResourceToIDBuilding[resource];
	}

	public string GetBuildingName(int id)
	{
		if (dtBaseBuilding.ContainsKey(id) == false) return ErrorObject(string.Empty, "GetBuildingName", id);

		return dtBaseBuilding[id].Name;
	}

	public string GetBuildingDesc(int id)
	{
		if (dtBaseBuilding.ContainsKey(id) == false) return ErrorObject(string.Empty, "GetBuildingDesc", id);

		return dtBaseBuilding[id].Desc;
	}

	public bool IsUnlockBuilding(int id)
    {
        if (dtBaseBuilding.ContainsKey(id) == false) return ErrorObject(false, "IsUnlockBuilding", id);

        // Building id 1 unlocks by player level against HallEnableMasterLevel. Every other id
        // unlocks by hall level against its own EnableHallLevel.
        if (id == 1)
        {
            return settingData.HallEnableMasterLevel <= PlayerDataStore.PlayerData.PlayerLv;
        }
        else
        {
            return dtBaseBuilding[id].EnableHallLevel <= PlayerDataStore.PlayerData.HallLv;
        }
    }

    public string GetUnlockBuildingLevelString(int id)
	{
        if (dtBaseBuilding.ContainsKey(id) == false) return ErrorObject(string.Empty, "GetUnlockBuildingLevelString", id);

        // Uses the same id 1 rule as IsUnlockBuilding, so the level shown matches the unlock
        // check.
        int enableLevel = id == 1 ? settingData.HallEnableMasterLevel : dtBaseBuilding[id].EnableHallLevel;

        return Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL, enableLevel, 35);
    }

    public string GetUnlockBuildingLevelTouchString(int id)
    {
        if (dtBaseBuilding.ContainsKey(id) == false) return ErrorObject(string.Empty, "GetUnlockBuildingLevelTouchString", id);

        if (id == 1)
        {
            return Datatable.Inst.GetUIText(UITextEnum.COMMON_UNLOCK_ENABLE_MASTER_LEVEL, settingData.HallEnableMasterLevel);
        }
        else
        {
            return Datatable.Inst.GetUIText(UITextEnum.COMMON_UNLOCK_ENABLE_HALL_LEVEL, dtBaseBuilding[id].EnableHallLevel);
        }
    }

    /// <summary>
    /// Finds the band where BeginResource &lt; neededReward &lt;= EndResource and interpolates
    /// linearly between BeginCash and EndCash. Example: a band of 100-200 with cash 10-30 and
    /// neededReward 150 gives 50*20/100 + 10 = 20. If no band matches, the method returns
    /// int.MaxValue.
    /// </summary>
    public int GetBaseResourceCost(int neededReward)
	{
		foreach (var item in dtBaseResourceCost)
		{
			BaseResourceCost data = item.Value;
			if (data.BeginResource < neededReward && neededReward <= data.EndResource)
			{
				// The decimal cast keeps the division fractional, so the only rounding is the
				// truncation by the final int cast.
				return (int)((((neededReward - data.BeginResource) * (data.EndCash - data.BeginCash)) / (decimal)(data.EndResource - data.BeginResource) + data.BeginCash));
			}
		}

		return int.MaxValue;
	}
}
