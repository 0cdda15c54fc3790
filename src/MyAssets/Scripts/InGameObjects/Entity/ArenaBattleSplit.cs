using System.Collections.Generic;

// 스킬 결과 하나 (버프 결과는 buffResults 로 이어진다)
public class ArenaBattleSplit : ArenaBattleData
{
	public GiantArenaBattleSkillAns ans;
	public GiantSkillSplit skillSplit;
	public int idFunction;
	public int idBuffElement;
	public int prevCharIndex;
	public List<ArenaBattleSplit> buffResults;

	public override ArenaBattleDataType type
	{
		get { return ArenaBattleDataType.Split; }
	}
}
