public partial class Datatable
{
	/// <summary>
	/// An unknown id goes through ErrorObject with an empty fallback. A level above 0 appends the
	/// level text in a Rank5 color tag after the name, and level 0 gives the bare name.
	/// </summary>
	public string GetGuildBuildingName(int id)
    {
		if (dtGuildBuilding.ContainsKey(id) == false) return ErrorObject(string.Empty, "GetGuildBuildingName", id);

		int guildBuildingLevel = AccountDataStore.instance.GetGuildBuildingLevel(id);
		if (guildBuildingLevel > 0)
		{
			string colorStr = AL.Util.StringFormat("<color=#{0}>{1}</color>", GlobalDataStore.Inst.GetGameColorString(ColorType.Rank5), Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL_NOSIZE, guildBuildingLevel));
			return AL.Util.StringFormat("{0} {1}", dtGuildBuilding[id].Name, colorStr);
		}

		return dtGuildBuilding[id].Name;
	}

	public int GetCurrentGBSeason()
    {
		foreach (var seasonData in dtGBSeason)
        {
			// Both bounds are strict, so a season is not current at its exact begin or end
			// instant. The first matching row is returned, and -1 if none match.
			if (seasonData.Value.GetGBSeasonBeginTimeStamp() < GiantHandler.Inst.serverTime && GiantHandler.Inst.serverTime < seasonData.Value.GetGBSeasonEndTimeStamp()) return seasonData.Value.Season;
        }
		return -1;
    }

	public long GetCurrentGBSeasonEndTime()
    {
		int currentSeason = GetCurrentGBSeason();
		if (dtGBSeason.ContainsKey(currentSeason) == true)
			return dtGBSeason[currentSeason].GetGBSeasonEndTimeStamp();
		else
			return -1;
	}

	public int GetNextGBSeasonID()
	{
		int curSeasonID = GetCurrentGBSeason();
		int seasonIdx = -1;
		// During a season only the next consecutive id is accepted, and -1 is returned when that
		// id is missing from the table.
		if (curSeasonID > 0)
        {
			if(dtGBSeason.ContainsKey(curSeasonID + 1))
            {
				return curSeasonID + 1;
            }
        }
        else
        {
			// Off season, the search window runs from now to GBOffSeasonDay days ahead in
			// milliseconds, so 3 days adds 259,200,000. The earliest begin time inside the window
			// wins.
			long minBeginTime = GiantHandler.Inst.serverTime + 86400000L * settingData.GBOffSeasonDay;

			foreach (var seasonData in dtGBSeason)
			{
				long beginTime = seasonData.Value.GetGBSeasonBeginTimeStamp();
                if (GiantHandler.Inst.serverTime < beginTime && beginTime < minBeginTime)
                {
					minBeginTime = beginTime;
					seasonIdx = seasonData.Key;
				}
			}
		}

		return seasonIdx;
	}

	public int GetGBCalculateSeasonID()
    {
		if (GetCurrentGBSeason() == -1)
        {
			// GBCalculateTime is in minutes, so 30 gives 1,800,000 ms. This finds the season that
			// was running that long ago, and only while no season is current.
			long calculateTimeSpan = (long)(settingData.GBCalculateTime) * 60 * 1000;

			foreach (var seasonData in dtGBSeason)
			{
				if (seasonData.Value.GetGBSeasonBeginTimeStamp() < (GiantHandler.Inst.serverTime - calculateTimeSpan) 
					&& (GiantHandler.Inst.serverTime - calculateTimeSpan) < seasonData.Value.GetGBSeasonEndTimeStamp()) return seasonData.Value.Season;
			}
		}
		return -1;
    }

}
