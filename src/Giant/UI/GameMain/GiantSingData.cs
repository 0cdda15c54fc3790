// 플랫폼(Sing) 계정 설정: 알림 수신 여부
public class GiantSingData : GiantNetElement
{
	public int alarm;
	public int alarmNight;
}
