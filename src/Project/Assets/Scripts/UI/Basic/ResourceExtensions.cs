/// <summary>
/// Maps the three RESOURCE values that have player data fields to their PlayerDataFieldType, and
/// every other resource to None.
/// </summary>
public static class ResourceExtensions
{
	public static PlayerDataFieldType ConvertPlayerDataFieldType(this RESOURCE resource)
	{
		switch (resource)
		{
			case RESOURCE.DARKETHER:
				return PlayerDataFieldType.DarkEther;
			case RESOURCE.LUMBER:
				return PlayerDataFieldType.Lumber;
			case RESOURCE.CUBIC:
				return PlayerDataFieldType.Cubic;
		}
		return PlayerDataFieldType.None;
	}
}
