/// <summary>
/// Holds duel-season state: a group buff and banned hero ids loaded from the duel tables when the
/// season updates. It also exposes the player's point and match time for the current season, read
/// from the account's duel map. UpdateSeasonAfter resets the ranking and the bans before reloading
/// them, so the getters reflect the season loaded last.
/// </summary>
public class DuelSeasonInfo : SeasonInfo
{
    private int groupBuff;
    /// <summary>
    /// Sized by Constant.HeroBanMax. UpdateSeasonAfter writes slots 0 to 2, so that constant must
    /// stay at least 3.
    /// </summary>
    private int[] idBannedHeroes = new int[Constant.HeroBanMax];

    public DuelSeasonInfo() : base(SeasonInfoType.Duel)
    {}

    protected override void UpdateSeasonAfter()
    {
        base.UpdateSeasonAfter();
        
        AccountDataStore.instance.duelRanking.Clear();


        // Clearing first means a season with no ban row ends with every slot at 0.
        for (int i = 0; i < idBannedHeroes.Length; ++i)
        {
            idBannedHeroes[i] = 0;
        }

        // With no season row, groupBuff becomes 0. With a season row but no ban row, groupBuff is
        // set and the bans stay 0.
        Datatable.DuelSeason dataDuel;
        if(Datatable.Inst.dtDuelSeason.TryGetValue(idSeason, out dataDuel))
        {
            groupBuff = dataDuel.GroupBuff;

            Datatable.DuelHeroBan dataHeroBan;
            if(Datatable.Inst.dtDuelHeroBan.TryGetValue(dataDuel.HeroBanGroup, out dataHeroBan))
            {
                idBannedHeroes[0] = dataHeroBan.BannedHeroID_0;
                idBannedHeroes[1] = dataHeroBan.BannedHeroID_1;
                idBannedHeroes[2] = dataHeroBan.BannedHeroID_2;
            }

        }
        else
        {
            groupBuff = 0;
        }
    }

    protected override bool IsReceiveSeasonReward()
    {
        // Returns false at the first reward season whose reward is still 0. An empty duel map
        // returns true.
        foreach (var item in AccountDataStore.instance.user.duel)
        {
            int season = item.Key;
            if(item.Value.reward == 0 && Datatable.Inst.IsRewardSeason(seasonInfoType, season))
                return false;
        }
        return true;
    }

    public GiantDuelSeasonData seasonData
    {
        get
        {
            GiantDuelSeasonData data = null;
            AccountDataStore.instance.user.duel.TryGetValue(idSeason, out data);
            return data;
        }
    }
    
    
    public int GetGroupBuff()
    {
        return groupBuff;
    }

    public int[] GetBannedHeroIDs()
    {
        // Returns the internal array, so a caller that writes to it changes what IsBannedHero
        // reports.
        return idBannedHeroes;
    }

    public bool IsBannedHero(int idHero)
    {
        for (int i = 0; i < idBannedHeroes.Length; ++i)
        {
            // Cleared slots hold 0, so IsBannedHero(0) returns true.
            if(idHero == idBannedHeroes[i])
                return true;
        }
        return false;
    }

    public int duelPoint
    {
        get
        {
            GiantDuelSeasonData data = seasonData;
            if(seasonData != null)
                return data.point;

            // -1 marks missing season data here, while matchTime falls back to 0.
            return -1;
        }
    }

    public long matchTime
    {
        get
        {
            GiantDuelSeasonData data = seasonData;
            if(seasonData != null)
                return data.time;

            return 0;
        }
    }
}
