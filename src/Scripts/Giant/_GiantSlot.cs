// 길드전 석상 슬롯 (거인과 타워, 배치한 길드원)
public class _GiantSlot : GiantNameElement
{
	public int idGiant;
	public int level;
	/// <summary>
	/// hp and maxHp are long; level and defense are int.
	/// </summary>
	public long hp;
	public long maxHp;
	public int defense;
	public int status;
	public long uidUser;
	public int authority;
	/// <summary>
	/// Both dictionaries start empty rather than null.
	/// </summary>
	public GiantDictionary<int, GuildTowerData> tower = new GiantDictionary<int, GuildTowerData>();
	public GiantDictionary<int, int> researchSkill = new GiantDictionary<int, int>();
}
