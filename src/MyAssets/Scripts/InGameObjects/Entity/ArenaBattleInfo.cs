// 서버에서 받은 전투 정보 (배치, 이동, 스킬, 사망)
public class ArenaBattleInfo : ArenaBattleData
{
	public GiantArenaBattleInfo info;

	public override ArenaBattleDataType type
	{
		get { return ArenaBattleDataType.Info; }
	}
}
