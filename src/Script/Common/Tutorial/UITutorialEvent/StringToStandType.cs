namespace UITutorialEventCharacterItemStandType
{
	public static class StringToStandType
	{
		// The stand of a tutorial character as the event data writes it ("center", "left", "right").
		public static UITutorialEventCharacterItem.StandType ToStandType(this string standType)
		{
			UITutorialEventCharacterItem.StandType value;
			if (System.Enum.TryParse(standType, true, out value))
			{
				return value;
			}
			return UITutorialEventCharacterItem.StandType.None;
		}
	}
}
