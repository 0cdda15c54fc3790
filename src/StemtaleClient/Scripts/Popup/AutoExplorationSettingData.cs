// 자동 탐색 설정 (기기에 저장). *Type 은 항목별 비트 플래그
public class AutoExplorationSettingData
{
	public int searchCount;
	public int stopItemType;
	public int stopCardType;
	public int playMonsterStageType;
	public int playBattleType;
	public int playRewardType;
	public int playGatherType;
	public bool isAlarm;

	/// <summary>
	/// Restores the defaults: the maximum search count from the settings table, every flag field
	/// cleared to 0, and the alarm on. Returns this for chaining.
	/// </summary>
	public AutoExplorationSettingData Reset()
	{
		searchCount = Datatable.Inst.settingData.AutoExplorationMaxCount;
		stopItemType = 0;
		stopCardType = 0;
		playMonsterStageType = 0;
		playBattleType = 0;
		playRewardType = 0;
		playGatherType = 0;
		isAlarm = true;
		return this;
	}
}
