// 시즌별 결투 기록 (GiantUserData.duel)
public class GiantDuelSeasonData : GiantNetElement
{
	/// <summary>
	/// Only time is a long here; point and reward stay ints.
	/// </summary>
	public int point;
	public long time;
	public int reward;
}
