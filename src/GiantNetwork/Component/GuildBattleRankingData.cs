using System.Collections.Generic;
using UnityEngine;
using Giant;
using Giant.Manager;
using Giant.Util;
using Giant.Mgr;

using Giant.Tool;
public class _GuildBattleRankingData : GiantNetElement
{
    public int completed;
    public int idSeason;
    public List<GiantGuildBattleRankingListData> guildBattleRanking = new List<GiantGuildBattleRankingListData>();
}
public class GuildBattleRankingData : _GuildBattleRankingData
{
    public bool isComplete { get { return completed == 1 ? true : false; } }
}
