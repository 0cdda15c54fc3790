// 시즌별 PVP 기록 (GiantUserData.pvpHero)
public class GiantPvpSeasonData : GiantNetElement
{
	/// <summary>
	/// Same point and reward fields as the duel season record, with a count in place of a time.
	/// </summary>
	public int point;
	public int count;
	public int reward;
}
