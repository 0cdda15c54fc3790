/// <summary>
/// 가로/세로를 따로 켜고 끄는 표(통계) 스크롤 렉트
/// </summary>
public class STDirectionalLockScrollRect : STScrollRectBase
{
}
