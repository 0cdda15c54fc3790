// 아레나 스킬 결과: 가시 반사 피해 (가시를 건 캐릭터 -> 공격자)
public class GiantSkillThorn
{
	public bool isMyChar;
	public int charIndex;
	public int skillIndex;
	public int type;
	/// <summary>
	/// Whole-number damage, unlike the double value of GiantSkillSplit.
	/// </summary>
	public long value;
}
