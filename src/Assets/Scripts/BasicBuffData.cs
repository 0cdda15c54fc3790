// 버프 스택(BuffStackData)과 아레나 버프(ArenaBuffData)의 공통: 버프 아이디, 이펙트, 표시 상태
public class BasicBuffData
{
	public int idBuff;
	public bool isShow;
	public bool isEnd;
	public SkillEffect effect1;
	public SkillEffect effect2;

	public bool isPossibleDispel
	{
		get { return Datatable.Inst.dtBuff[idBuff].IsDispelled; }
	}
}
