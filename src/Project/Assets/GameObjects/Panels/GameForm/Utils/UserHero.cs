// PVP 기록에 남은 영웅의 모습
public class UserHero : GiantNetElement
{
	/// <summary>
	/// Plain snapshot fields; nothing in this class recalculates them from a hero's current state.
	/// </summary>
	public int lv;
	public int evo;
	public int rank;
	public int die;
}
