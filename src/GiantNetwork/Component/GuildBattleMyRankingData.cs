/*
 * An empty wrapper around one guild battle ranking row.
 */
using UnityEngine;
using Giant;

public class _GuildBattleMyRankingData : GiantNetElement {
    public GiantGuildBattleRankingListData guildBattleRanking;
}
public class GuildBattleMyRankingData : _GuildBattleMyRankingData
{
}
