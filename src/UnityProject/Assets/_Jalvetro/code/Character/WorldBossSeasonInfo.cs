// 월드보스 시즌 정보
public class WorldBossSeasonInfo : SeasonInfo
{
    public WorldBossSeasonInfo() : base(SeasonInfoType.WorldBoss)
    {}

    /// <summary>
    /// The base update runs before the total and best rankings are emptied.
    /// </summary>
    protected override void UpdateSeasonAfter()
    {
        base.UpdateSeasonAfter();
        AccountDataStore.instance.worldBossTotalRanking.Clear();
        AccountDataStore.instance.worldBossBestRanking.Clear();
    }

    protected override bool IsReceiveSeasonReward()
    {
        // A season still owes a reward when it is a reward season and its reward flag is 0. Any
        // such entry returns false, and an empty map returns true.
        foreach (var item in AccountDataStore.instance.user.worldBoss)
        {
            int season = item.Key;
            if(item.Value.reward == 0 && Datatable.Inst.IsRewardSeason(seasonInfoType, season))
                return false;
        }
        return true;
    }

    // 시즌 정보
    public GiantWorldBossSeasonData seasonData
    {
        // Returns null when the account has no entry for idSeason; the properties below then fall
        // back to 0.
        get
        {
            GiantWorldBossSeasonData data = null;
            AccountDataStore.instance.user.worldBoss.TryGetValue(idSeason, out data);
            return data;
        }
    }
    
    public long damageTotal
    {
        get
        {
            GiantWorldBossSeasonData data = seasonData;
            if(data != null)
                return data.damageTotal;

            return 0;
        }
    }

    public long damageMax
    {
        get
        {
            GiantWorldBossSeasonData data = seasonData;
            if(data != null)
                return data.damageMax;

            return 0;
        }
    }

    public int count
    {
        get
        {
            GiantWorldBossSeasonData data = seasonData;
            if(data != null)
                return data.count;

            return 0;
        }
    }

    public bool IsReceiveChest(int grade)
    {
        GiantWorldBossSeasonData data = seasonData;
        // A chest counts as received only when its entry is exactly 1. A missing grade, missing
        // season data or any other value gives false.
        if (data != null && data.chest.ContainsKey(grade))
        {
            return data.chest[grade] == 1;
        }
        return false;
    }
}
