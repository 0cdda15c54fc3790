/// <summary>
/// Tracks the player's PvP hero season. On a season update it clears both PvP rankings and raises
/// lastWeekRankRefresh. Its getters read point and match count for the current season from the
/// account's pvpHero map, and grade is derived from point.
/// </summary>
public class PvpSeasonInfo : SeasonInfo
{
    /// <summary>
    /// Set to true on every season update; nothing in this class lowers it again.
    /// </summary>
    public bool lastWeekRankRefresh = false;

    public PvpSeasonInfo() : base(SeasonInfoType.Pvp)
    {}

    protected override void UpdateSeasonAfter()
    {
        base.UpdateSeasonAfter();

        lastWeekRankRefresh = true;

        AccountDataStore.instance.pvpHeroRanking.Clear();
        AccountDataStore.instance.pvpHeroRankingLastWeek.Clear();
    }

    protected override bool IsReceiveSeasonReward()
    {
        // Returns false at the first reward season whose reward is still 0. With no entries it
        // returns true.
        foreach (var item in AccountDataStore.instance.user.pvpHero)
        {
            int season = item.Key;
            if(item.Value.reward == 0 && Datatable.Inst.IsRewardSeason(seasonInfoType, season))
                return false;
        }
        return true;
    }

    public GiantPvpSeasonData seasonData
    {
        get
        {
            GiantPvpSeasonData pvpSeason = null;
            AccountDataStore.instance.user.pvpHero.TryGetValue(idSeason, out pvpSeason);
            return pvpSeason;
        }
    }
    
    public int point
    {
        get
        {
            GiantPvpSeasonData data = seasonData;
            if(data != null)
                return data.point;

            // 0 stands for missing season data, so grade and matchCount cannot tell a new season
            // apart from one with zero points.
            return 0;
        }
    }

    public int grade
    {
        get
        {
            // With no season data, point is 0, so this yields the grade the table gives for 0
            // points.
            return Datatable.Inst.GetPvpGradeByPoint(point);
        }
    }

    public int matchCount
    {
        get
        {
            GiantPvpSeasonData data = seasonData;
            if(data != null)
                return data.count;

            return 0;
        }
    }
}
