// 아레나 전투에서 서버 시간(resultTime)에 실행할 데이터
public abstract class ArenaBattleData
{
	public long resultTime;
	public bool isRemoved;

	public abstract ArenaBattleDataType type { get; }

	public static int Sort(ArenaBattleData a, ArenaBattleData b)
	{
		return a.resultTime.CompareTo(b.resultTime);
	}
}
