// 서버와 맞춘 상수
public static class Const
{
	public static class NETWORK
	{
		public enum MSG_CATEGOTY
		{
			// 기지 원정(복수) 카드
			RAID_EP = EP_CATEGORY.PVP_BASE_REVENGE,
		}
	}
}
