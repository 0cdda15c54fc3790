// 아레나 매칭 상대
public class GiantArenaData : GiantNetElement
{
	public long uidUser;
	public int seqRoom;
	public bool isBot;
	/// <summary>
	/// Starts as an empty instance rather than null.
	/// </summary>
	public GiantEPData epData = new GiantEPData();
}
