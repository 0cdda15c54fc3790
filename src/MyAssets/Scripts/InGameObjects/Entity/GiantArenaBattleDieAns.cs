// 사망(부활 포함)
public class GiantArenaBattleDieAns : GiantArenaBattleInfo
{
	public bool isMyChar;
}
