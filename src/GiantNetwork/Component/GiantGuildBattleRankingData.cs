/*
 * Ranking rows for the guild battle: the base class holds the received fields, and the subclass
 * returns the master and MVP names after passing them through Util.CheckNicknameEmpty.
 */
using UnityEngine;
using Giant;

public class _GiantGuildBattleRankingListData : GiantNetElement
{
    public int rank;
    public int gLevel;
    public string gName;
    public int uLevel;
    public string uName;
    public int coin;
    public int attack;
    public int defense;
    public int members;
    public string mvpName;
}


public class GiantGuildBattleRankingListData : _GiantGuildBattleRankingListData
{
    /// <summary>
    /// uName is the name that is returned as the master nickname.
    /// </summary>
    public string GetMasterNickname() => Util.CheckNicknameEmpty(uName);

    public string GetMvpNickname() => Util.CheckNicknameEmpty(mvpName);
}
