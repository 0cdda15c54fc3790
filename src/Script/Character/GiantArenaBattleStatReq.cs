// 아레나 능력치 보내기
public class GiantArenaBattleStatReq
{
	public int charIndex;
	public GiantCheckStat stat = new GiantCheckStat();
}
