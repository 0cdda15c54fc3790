// 내 순위: rank 등 / total 명
public class GiantUserRankingData : GiantNetElement
{
	public int rank;
	public int total;

	public float GetRate()
	{
		return total > 0 ? rank / (float)total : 0f;
	}
}
