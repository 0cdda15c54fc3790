// 길드전 상대 길드 요약
public class GiantGuildBattleData : GiantNetElement
{
	public string name;
	public int level;
}
