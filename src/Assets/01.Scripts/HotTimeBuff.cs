/*
 * Describes a hot-time event as a list of buff entries plus explicit time ranges, all compared
 * with GiantHandler.Inst.serverTime. isProgress and endBuffTime both go through GetCurrentRange,
 * which returns the first range that contains the server time. reservationTime looks for a range
 * that starts inside the configured reservation window. A nonzero stopActivation makes isProgress
 * false and reservationTime long.MaxValue, though endBuffTime still reports a running range.
 */
using System.Collections.Generic;

// 핫타임 이벤트: startDate~endDate 의 날마다 startTime~endTime 동안 buff 가 걸린다
public class HotTimeBuff
{
	public int _id;
	public string startTime;
	public string endTime;
	public long startDate;
	public long endDate;
	public long stopActivation;
	public List<HotTimeBuffData> buff = new List<HotTimeBuffData>();
	public List<BuffTimeRange> timeRange = new List<BuffTimeRange>();

	// 지금 걸려 있는가
	public bool isProgress
	{
		get { return stopActivation == 0 && GetCurrentRange() != null; }
	}

	// 지금 걸린 시간대의 끝
	public long endBuffTime
	{
		get
		{
			BuffTimeRange range = GetCurrentRange();
			return range == null ? 0 : range.endTime;
		}
	}

	// 곧(HotTimeReservationTime 안에) 시작할 시간대의 시작, 없으면 long.MaxValue
	public long reservationTime
	{
		get
		{
			if (stopActivation != 0 || isProgress)
			{
				return long.MaxValue;
			}

			long serverTime = GiantHandler.Inst.serverTime;
			long reserveLimit = serverTime + Datatable.Inst.settingData.HotTimeReservationTime * 1000L;
			for (int i = 0; i < timeRange.Count; i++)
			{
				// A range counts only if it starts strictly after now and no later than the limit,
				// which is HotTimeReservationTime multiplied by 1000 to match serverTime's unit.
				// With serverTime 1,000,000 and a setting of 600, the limit is 1,600,000, so a
				// start at 1,600,000 qualifies. The first qualifying range in list order wins.
				if (timeRange[i].startTime > serverTime && timeRange[i].startTime <= reserveLimit)
				{
					return timeRange[i].startTime;
				}
			}
			return long.MaxValue;
		}
	}

	public bool IsExistBuff(int buffKey)
	{
		for (int i = 0; i < buff.Count; i++)
		{
			if (buff[i].buff_key == buffKey)
			{
				return true;
			}
		}
		return false;
	}

	public float GetBuffValue(int buffKey)
	{
		float value = 0f;
		for (int i = 0; i < buff.Count; i++)
		{
			if (buff[i].buff_key == buffKey)
			{
				// Entries with the same key add up, so two entries of 0.1 give 0.2; no match gives
				// 0.
				value += buff[i].buff_value;
			}
		}
		return value;
	}

	private BuffTimeRange GetCurrentRange()
	{
		long serverTime = GiantHandler.Inst.serverTime;
		for (int i = 0; i < timeRange.Count; i++)
		{
			// Start is inclusive and end exclusive, so at serverTime == endTime the range is
			// already over.
			if (timeRange[i].startTime <= serverTime && serverTime < timeRange[i].endTime)
			{
				return timeRange[i];
			}
		}
		return null;
	}
}
