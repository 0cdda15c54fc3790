public partial class Datatable
{
	// CharData.Role values; a boss's role is 6 (PreGameHandler, CharacterBase compare Role == 6)
	public enum CharRole
	{
		BOSS = 6,
	}
}
