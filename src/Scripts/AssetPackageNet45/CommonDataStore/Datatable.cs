/*
 * Works out which PVP, duel and world boss season is current, which is next and which is in its
 * reward window, and writes the results into a SeasonInfo. Each Update method walks its season
 * table once and passes every row to CheckSeason. CheckSeason keeps the running picks and their
 * start times in ref locals, which the caller seeds with long.MinValue and long.MaxValue.
 * Afterwards the three Set helpers copy the picks into the info. A missing pick only zeroes its id
 * field.
 */
using System.Collections.Generic;

public partial class Datatable
{

	// Season

	private void UpdatePvpSeason(SeasonInfo info)
	{
		PvpSeason currSeason = null;
		PvpSeason prevSeason = null;
		PvpSeason nextSeason = null;
		// Every comparison in the scan uses this one server time snapshot, so all three picks are
		// judged at the same instant.
		long currTimestamp = GiantHandler.Inst.serverTime;
		// With MinValue here, the first season that has started wins at once; with MaxValue below,
		// the first future season does.
		long currStartTimeStamp = long.MinValue;
		long nextStartTimeStamp = long.MaxValue;

		foreach (var data in dtPvpSeason)
		{
			var item = data.Value;
			this.CheckSeason(currTimestamp, item, item.StartTime, item.RewardStartTime, item.RewardEndTime, ref currSeason, ref prevSeason, ref nextSeason, ref currStartTimeStamp, ref nextStartTimeStamp);
		}

		if (currSeason != null)
		{
			SetSeasonInfo(info, currSeason.Season, currSeason.StartTime, currSeason.EndTime, currSeason.RewardStartTime, currSeason.RewardEndTime);
		}
		else
		{
			// Only the id is cleared, and the date fields keep whatever the info held before, so
			// readers should check idSeason before the dates.
			info.idSeason = 0;
		}

		if (prevSeason != null)
		{
			SetPrevSeasonInfo(info, prevSeason.Season, prevSeason.RewardStartTime, prevSeason.RewardEndTime);
		}
		else
		{
			info.idSeasonPrev = 0;
		}

		if (nextSeason != null)
		{
			SetNextSeasonInfo(info, nextSeason.Season, nextSeason.StartTime);
		}
		else
		{
			info.idSeasonNext = 0;
		}
	}

	private void UpdateDuelSeason(SeasonInfo info)
	{
		DuelSeason currSeason = null;
		DuelSeason prevSeason = null;
		DuelSeason nextSeason = null;
		long currTimestamp = GiantHandler.Inst.serverTime;
		long currStartTimeStamp = long.MinValue;
		long nextStartTimeStamp = long.MaxValue;

		foreach (var data in dtDuelSeason)
		{
			var item = data.Value;
			CheckSeason(currTimestamp, item, item.StartTime, item.RewardStartTime, item.RewardEndTime, ref currSeason, ref prevSeason, ref nextSeason, ref currStartTimeStamp, ref nextStartTimeStamp);
		}

		if (currSeason != null)
		{
			SetSeasonInfo(info, currSeason.Season, currSeason.StartTime, currSeason.EndTime, currSeason.RewardStartTime, currSeason.RewardEndTime);
		}
		else
		{
			info.idSeason = 0;
		}

		if (prevSeason != null)
		{
			SetPrevSeasonInfo(info, prevSeason.Season, prevSeason.RewardStartTime, prevSeason.RewardEndTime);
		}
		else
		{
			info.idSeasonPrev = 0;
		}

		if (nextSeason != null)
		{
			SetNextSeasonInfo(info, nextSeason.Season, nextSeason.StartTime);
		}
		else
		{
			info.idSeasonNext = 0;
		}
	}

	private void UpdateWorldBossSeason(SeasonInfo info)
	{
		WorldBossSeason currSeason = null;
		WorldBossSeason prevSeason = null;
		WorldBossSeason nextSeason = null;
		long currTimestamp = GiantHandler.Inst.serverTime;
		long currStartTimeStamp = long.MinValue;
		long nextStartTimeStamp = long.MaxValue;

		foreach (var data in dtWorldBossSeason)
		{
			var item = data.Value;
			this.CheckSeason(currTimestamp, item, item.StartTime, item.RewardStartTime, item.RewardEndTime, ref currSeason, ref prevSeason, ref nextSeason, ref currStartTimeStamp, ref nextStartTimeStamp);
		}

		if (currSeason != null)
		{
			SetSeasonInfo(info, currSeason.Season, currSeason.StartTime, currSeason.EndTime, currSeason.RewardStartTime, currSeason.RewardEndTime);
		}
		else
		{
			info.idSeason = 0;
		}

		if (prevSeason != null)
		{
			SetPrevSeasonInfo(info, prevSeason.Season, prevSeason.RewardStartTime, prevSeason.RewardEndTime);
		}
		else
		{
			info.idSeasonPrev = 0;
		}

		if (nextSeason != null)
		{
			SetNextSeasonInfo(info, nextSeason.Season, nextSeason.StartTime);
		}
		else
		{
			info.idSeasonNext = 0;
		}
	}

	/// <summary>
	/// Updates the running picks for one row. Current is the started season with the latest start,
	/// next is the unstarted season with the earliest start, and prev is any season whose reward
	/// window [rewardStart, rewardEnd) holds serverTime. For prev, the last such row in the scan
	/// wins. Example: starts of 100, 200 and 300 with serverTime 250 give current 200 and next 300.
	/// </summary>
	private void CheckSeason<T>(long serverTime, T data, long startTime, long rewardStartTime, long rewardEndTime, ref T current, ref T prev, ref T next, ref long currentStartTime, ref long nextStartTime)
	{
		// The strict comparison keeps the first row seen when two seasons share a start time; the
		// same holds for next below.
		if (serverTime >= startTime && currentStartTime < startTime)
		{
			current = data;
			currentStartTime = startTime;
		}

		if (serverTime < startTime && nextStartTime > startTime)
		{
			next = data;
			nextStartTime = startTime;
		}

		if (serverTime >= rewardStartTime && serverTime < rewardEndTime)
		{
			prev = data;
		}
	}

	private void SetSeasonInfo(SeasonInfo info, int idSeason, long startTime, long endTime, long rewardStartTime, long rewardEndTime)
	{
		info.idSeason = idSeason;
		info.startDate = startTime;
		info.endDate = endTime;
		info.rewardStartDate = rewardStartTime;
		info.rewardEndDate = rewardEndTime;
	}

	private void SetPrevSeasonInfo(SeasonInfo info, int idSeason, long rewardStartTime, long rewardEndTime)
	{
		info.idSeasonPrev = idSeason;
		info.rewardStartDatePrev = rewardStartTime;
		info.rewardEndDatePrev = rewardEndTime;
	}

	private void SetNextSeasonInfo(SeasonInfo info, int idSeason, long startTime)
	{
		info.idSeasonNext = idSeason;
		info.startDateNext = startTime;
	}
}
