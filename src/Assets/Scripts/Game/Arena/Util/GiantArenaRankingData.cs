// 아레나 순위표의 한 줄
public class GiantArenaRankingData : GiantRankingData
{
	public int grade;
}
