/*
 * Holds the attack and defense logs. The revenge notification shows when a defense entry is newer
 * than the timestamp saved on the device.
 */
using System;

// PVP 공격, 방어 기록 (AccountDataStore.pvpLog)
public class PvpLog : GiantNetElement
{
	public GiantList<PvpUserLog> battleLog = new GiantList<PvpUserLog>();
	public GiantList<PvpUserLog> defenseLog = new GiantList<PvpUserLog>();

	[NonSerialized] public Action updateDelegate;

	// 마지막으로 본 뒤에 새 방어 기록이 있는가
	public bool CheckRevengeNoti()
	{
		long savedTime = DeviceSaveManager.Inst.LoadPvpRevengeNotiTimeStamp();
		for (int i = 0; i < defenseLog.Count; i++)
		{
			// The comparison is strict: an entry at exactly the saved time does not count.
			if (defenseLog[i].time > savedTime)
			{
				return true;
			}
		}
		return false;
	}

	public void SaveRevengeNotiTime()
	{
		// Keeps the latest time, not the last entry's: times 5, 9, 7 save 9. An empty log saves 0,
		// so any later positive time counts as new.
		long lastTime = 0;
		for (int i = 0; i < defenseLog.Count; i++)
		{
			if (defenseLog[i].time > lastTime)
			{
				lastTime = defenseLog[i].time;
			}
		}
		DeviceSaveManager.Inst.SavePvpRevengeNotiTimeStamp(lastTime.ToString());
	}
}
