// 아레나 상대가 없을 때의 봇: Datatable.dtDummyArena 의 키
public class ArenaBot : GiantNetElement
{
	/// <summary>
	/// Stores only the table key, so a key missing from dtDummyArena is not caught here.
	/// </summary>
	public int dummyKey;
}
