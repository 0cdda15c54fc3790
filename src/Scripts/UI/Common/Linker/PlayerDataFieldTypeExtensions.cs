public static class PlayerDataFieldTypeExtensions
{
	// The number format of a field's HUD text: the experience is a rate in percent, the guild
	// resources count in thousands.
	public static string GetFormatText(this PlayerDataFieldType type)
	{
		switch (type)
		{
			case PlayerDataFieldType.PlayerXP:
				return StringFormat.COMMON_HUD_XP;
			case PlayerDataFieldType.GuildDarkEther:
			case PlayerDataFieldType.GuildLumber:
			case PlayerDataFieldType.GuildCubic:
				return StringFormat.COMMON_HUD_GUILD;
			default:
				return StringFormat.COMMON_HUD;
		}
	}
}
