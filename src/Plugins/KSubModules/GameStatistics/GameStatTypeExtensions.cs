namespace EnumExtensions
{
	public static class GameStatTypeExtensions
	{
		// The column titles of the battle statistics are UIText keys BATTLE_STATISTICS_TITLE_START + type.
		public static string GetTitle(this GameStatType type)
		{
			return Datatable.Inst.GetUIText(UITextEnum.BATTLE_STATISTICS_TITLE_START + (int)type);
		}
	}
}
