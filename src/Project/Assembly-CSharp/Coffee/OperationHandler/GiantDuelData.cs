// 결투 상대
public class GiantDuelData : GiantNetElement
{
	public GiantEPData epData = new GiantEPData();
}
