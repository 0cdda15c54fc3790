// 정해진 서버 시간에 실행할 동작
public class ArenaBattleAction : ArenaBattleData
{
	public CharacterBase character;
	public System.Action action;

	public override ArenaBattleDataType type
	{
		get { return ArenaBattleDataType.Action; }
	}
}
