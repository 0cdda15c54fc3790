// 아레나 스킬 결과 하나: 대상, 결과 종류(GiantSkillSplitType 비트), 값, 흡혈, 가시, 버프 uid
public class GiantSkillSplit
{
	public int charIndex;
	/// <summary>
	/// Several bits may be set, so test single results with a bitwise AND.
	/// </summary>
	public int type;
	public double value;
	public double power;
	public long vampiric;
	public GiantSkillThorn thorn;
	public int uid;
}
