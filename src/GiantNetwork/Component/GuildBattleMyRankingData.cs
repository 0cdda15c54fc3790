using UnityEngine;
using Giant;
using Giant.Manager;
using Giant.Util;
using Giant.Mgr;

using Giant.Tool;
public class _GuildBattleMyRankingData : GiantNetElement {
    public GiantGuildBattleRankingListData guildBattleRanking;
}
public class GuildBattleMyRankingData : _GuildBattleMyRankingData
{
}
