using System.Collections.Generic;

// 스킬: 타격 순서 -> 함수 키 -> 결과, 버프 uid -> 버프 요소 -> 결과
public class GiantArenaBattleSkillAns : GiantArenaBattleInfo
{
	public int objective;
	public int skillIndex;
	public int skillAniIndex;
	public Dictionary<int, Dictionary<int, List<GiantSkillSplit>>> results = new Dictionary<int, Dictionary<int, List<GiantSkillSplit>>>();
	public Dictionary<int, Dictionary<int, List<GiantSkillSplit>>> buffResults;
}
