namespace GiantAPI
{
	// 예전 이름 GiantAPI.Datatable: 게임의 Datatable 그대로 (안의 행 클래스도 같은 형)
	public class Datatable : global::Datatable
	{
	}

	// 예전 이름 GiantAPI.UITextEnum 의 값
	public static class UITextEnum
	{
		public const global::UITextEnum COMMON_FORMAT_MAX = global::UITextEnum.COMMON_FORMAT_MAX;
	}
}
