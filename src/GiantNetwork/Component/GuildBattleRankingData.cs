/*
 * A season's guild battle ranking list, together with a completion flag derived from its integer.
 */
using System.Collections.Generic;
using UnityEngine;
using Giant;

public class _GuildBattleRankingData : GiantNetElement
{
    public int completed;
    public int idSeason;
    public List<GiantGuildBattleRankingListData> guildBattleRanking = new List<GiantGuildBattleRankingListData>();
}
public class GuildBattleRankingData : _GuildBattleRankingData
{
    /// <summary>
    /// Only the value 1 means complete; 0 and every other value read as false.
    /// </summary>
    public bool isComplete { get { return completed == 1 ? true : false; } }
}
