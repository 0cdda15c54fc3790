// AL.Util.GetFields 로 채우는 서버 공지 요소의 기반 (SingPlatformHandler.NoticeData)
public class NetElement
{
}
