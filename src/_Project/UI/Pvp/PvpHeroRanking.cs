// PVP 순위표의 한 줄
public class PvpHeroRanking : GiantNameElement
{
	public long uidUser;
	/// <summary>
	/// Rank and beforeRank are kept as separate fields; this class derives no change between them.
	/// </summary>
	public int Rank;
	public int beforeRank;
	public int level;
	public int point;
	public int totalPoint;
	public bool LastWeek;
}
