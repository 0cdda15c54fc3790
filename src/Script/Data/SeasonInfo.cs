/*
 * Tracks one season's time windows against the server clock and drives season reloads and reward
 * requests. UpdateLogin reloads the season data from Datatable at each login. UpdateLobby runs as
 * a coroutine: once the next season has started, it reloads, waits for a server season init for
 * Pvp and Duel, and then asks for the reward. UpdateLobbySub is a second coroutine that polls the
 * shared isWaiting flag until that init has finished. Subclasses supply UpdateSeasonAfter and
 * IsReceiveSeasonReward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Giant;
using DG.Tweening;


public class SeasonInfo
{
    /// <summary>
    /// Selects which table data, server init and reward request apply to this instance.
    /// </summary>
    protected SeasonInfoType seasonInfoType;

    public int idSeason;
    public long startDate;
    public long endDate;
    public long rewardStartDate;
    public long rewardEndDate;

    public int idSeasonPrev;
    public long rewardStartDatePrev;
    public long rewardEndDatePrev;

    public int idSeasonNext;
    public long startDateNext;

    /// <summary>
    /// True only while UpdateLobby is waiting for a Pvp or Duel season init response;
    /// UpdateLobbySub polls it.
    /// </summary>
    bool isWaiting;

    public SeasonInfo(SeasonInfoType type)
    {
        this.seasonInfoType = type;
    }

    public bool IsNewSeason()
    {
        // An idSeasonNext of 0 means no next season is known, so no new-season check can pass.
        return idSeasonNext != 0 && GiantHandler.Inst.serverTime >= startDateNext;
    }

    public bool IsShowRanking()
    {
        return IsOnSeason();
    }

    public bool IsOnSeason()
    {
        // Each window is half-open: the start is inclusive and the end is exclusive.
        return GiantHandler.Inst.serverTime >= startDate && GiantHandler.Inst.serverTime < endDate;
    }

    public bool IsCheckingTime()
    {
        // The gap after the season ends and before rewards open.
        return GiantHandler.Inst.serverTime >= endDate && GiantHandler.Inst.serverTime < rewardStartDate;
    }

    public bool IsSeasonRewardTime()
    {
        return GiantHandler.Inst.serverTime >= rewardStartDate && GiantHandler.Inst.serverTime < rewardEndDate;
    }

    public bool IsPrevSeasonRewardTime()
    {
        return GiantHandler.Inst.serverTime >= rewardStartDatePrev && GiantHandler.Inst.serverTime < rewardEndDatePrev;
    }

    public bool IsRewardTime()
    {
        // The season end is pushed back by GetCalculateStartTime times 60000, so the setting is
        // read as minutes on a millisecond clock; for example, 5 moves the end by 300000.
        return GiantHandler.Inst.serverTime >= startDate && GiantHandler.Inst.serverTime < endDate + GetCalculateStartTime() * 60000;
    }

    public int GetCalculateStartTime()
    {
        // Only Arena has a calculation delay. Every other type returns 0, so IsRewardTime then
        // matches IsOnSeason.
        switch(seasonInfoType)
        {
            case SeasonInfoType.Arena:
                return Datatable.Inst.settingData.ArenaResetCalculateStart;
        }

        return 0;
    }

    //로그인 할 때마다 체크할 시즌정보.
    public void UpdateLogin(Action cb)
    {
        // The callback runs right after the reload and UpdateSeasonAfter, in the same call.
        Datatable.Inst.UpdateSeason(seasonInfoType, this);
        UpdateSeasonAfter();
        cb();
    }

    //로비에서 시즌지변경시, 혹은 보상수령시.
    public IEnumerator UpdateLobby(Action cb = null)
    {
        // If no new season has started, the reload is skipped and only the reward step runs.
        if (IsNewSeason())
        {
            switch (seasonInfoType)
            {
                default:
                    break;
                case SeasonInfoType.Pvp:
                    {
                        Datatable.Inst.UpdateSeason(seasonInfoType, this);

                        // The flag surrounds the yield, so UpdateLobbySub stays blocked until the
                        // init response arrives.
                        isWaiting = true;
                        yield return GiantHandler.Inst.doPvpHeroSeasonInit().WaitForResponse();
                        isWaiting = false;
                    }
                    break;
                case SeasonInfoType.Duel:
                    {
                        Datatable.Inst.UpdateSeason(seasonInfoType, this);

                        isWaiting = true;
                        yield return GiantHandler.Inst.doDuelSeasonInit().WaitForResponse();
                        isWaiting = false;
                    }
                    break;
                // WorldBoss reloads its data without a server init, so isWaiting is never set for
                // it.
                case SeasonInfoType.WorldBoss:
                    {
                        Datatable.Inst.UpdateSeason(seasonInfoType, this);
                    }
                    break;
            }

            // Runs after a new-season reload for every type, including those that hit the default
            // case.
            UpdateSeasonAfter();
        }

        // Reached whether or not the season changed; cb is handed on and invoked from there.
        ReceiveSeasonReward(cb);
    }

    public IEnumerator UpdateLobbySub(Action cb = null)
    {
        // With no new season, cb runs at once and the coroutine ends.
        if (!IsNewSeason())
        {
            if (cb != null)
                cb();
            yield break;
        }

        //한프레임 대기.
        yield return null;

        // The frame waited before this loop lets an UpdateLobby started in the same frame reach
        // its request and set isWaiting.
        while(isWaiting)
        {
            yield return null;
        }

        if (cb != null)
            cb();
    }

    protected virtual void UpdateSeasonAfter()
    {

    }

    /// <summary>
    /// The base returns false, so the base class always goes on to request the reward.
    /// </summary>
    protected virtual bool IsReceiveSeasonReward()
    {
        return false;
    }

    public void ReceiveSeasonReward(Action cb)
    {
        // Success and failure both invoke cb, so the caller continues either way; a failure is
        // also reported through DefaultRequestFailure.
        Action successAction = () =>
        {
            if (cb != null)
                cb();
        };

        Action<object> failureAction = (object error) =>
        {
            GiantHandler.DefaultRequestFailure(error);

            if (cb != null)
                cb();
        };


        // Only Pvp, Duel and WorldBoss send a reward request here.
        if (!IsReceiveSeasonReward())
        {
            switch (seasonInfoType)
            {
                default:
                    break;
                case SeasonInfoType.Pvp:
                    {
                        GiantHandler.Inst.doPvpHeroSeasonReward()
                        .SetSuccessAction(successAction)
                        .SetFailureAction(failureAction);
                    }
                    break;
                case SeasonInfoType.Duel:
                    {
                        GiantHandler.Inst.doDuelSeasonReward()
                        .SetSuccessAction(successAction)
                        .SetFailureAction(failureAction);
                    }
                    break;
                case SeasonInfoType.WorldBoss:
                    {
                        GiantHandler.Inst.doWorldBossSeasonReward()
                        .SetSuccessAction(successAction)
                        .SetFailureAction(failureAction);
                    }
                    break;
            }
        }
        else
        {
            // When the reward is already received, cb runs at once without a request.
            successAction();
        }
    }
}
