// 시즌별 월드보스 기록 (GiantUserData.worldBoss): chest 는 등급 -> 받음(1)
public class GiantWorldBossSeasonData : GiantNetElement
{
	public int count;
	public int reward;
	public long damageTotal;
	public long damageMax;
	public GiantDictionary<int, int> chest = new GiantDictionary<int, int>();
}
