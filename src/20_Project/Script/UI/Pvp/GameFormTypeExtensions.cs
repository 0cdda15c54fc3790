// GameFormType.PvpDefense.GetNewGameFormData() is written in files that do not use EnumExtensions.
public static class GameFormTypeExtensions
{
	public static GameFormData GetNewGameFormData(this GameFormType gameFormType)
	{
		return EnumExtensions.GameFormExtensions.GetNewGameFormData(gameFormType);
	}
}
