// 핫타임 버프가 걸리는 시간대 (서버 시간, ms)
public class BuffTimeRange
{
	public long startTime;
	public long endTime;
}
