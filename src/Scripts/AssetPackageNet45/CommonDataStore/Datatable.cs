using System.Collections.Generic;
using SimpleJSON;
using ICSharpCode.SharpZipLib.Zip;

public partial class Datatable
{
	public Dictionary<int, BaseBuilding>				dtBaseBuilding;
	public Dictionary<int, BaseResourceCost>			dtBaseResourceCost;
	public Dictionary<int, Core>						dtCore;
	public Dictionary<int, CoreCost>					dtCoreCost;
	public Dictionary<int, CoreDesc>					dtCoreDesc;
	public Dictionary<int, CoreEnchantRate>				dtCoreEnchantRate;
	public Dictionary<int, CoreInven>					dtCoreInven;
	public Dictionary<int, DuelSeason>					dtDuelSeason;
	public Dictionary<int, GBSeason>					dtGBSeason;
	public Dictionary<int, GuildBuilding>				dtGuildBuilding;
	public Dictionary<int, Hall>						dtHall;
	public Dictionary<int, PvpSeason>					dtPvpSeason;
	public Dictionary<int, Search_Region>				dtSearch_Region;
	public Dictionary<int, WebEvent>					dtWebEvent;
	public Dictionary<int, WorldBoss>					dtWorldBoss;
	public Dictionary<int, WorldBossSeason>				dtWorldBossSeason;
	public SettingData									settingData;

	// Reverse Dict
	private Dictionary<RESOURCE, int>					dtResourceToIDBuilding;
	private Dictionary<int, RESOURCE>					dtIDBuildingToResource;
	public Dictionary<WorldBoss, List<WorldBossOption>>	dtWorldBossOptions;



	public Dictionary<int, Dictionary<int, Search_Region>>			dtReverseSearchRegion;
	public Dictionary<int, Dictionary<int, List<int>>>				dtReverseSearchRegionAreaList;
	public Dictionary<int, List<int>>								dtRegionSerchAreaList;
	public Dictionary<int, List<int>>								dtSearchRegionSearchAreaList;

	//-------------------------------
	private static Datatable inst = null;
	public static Datatable Inst
	{
		get
		{
			if (inst == null)
			{
				inst = new Datatable();
			}

			return inst;
		}
	}

	// Season

	private void UpdatePvpSeason(SeasonInfo info)
	{
		PvpSeason currSeason = null;
		PvpSeason prevSeason = null;
		PvpSeason nextSeason = null;
		long currTimestamp = GiantHandler.Inst.serverTime;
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

	private void CheckSeason<T>(long serverTime, T data, long startTime, long rewardStartTime, long rewardEndTime, ref T current, ref T prev, ref T next, ref long currentStartTime, ref long nextStartTime)
	{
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
