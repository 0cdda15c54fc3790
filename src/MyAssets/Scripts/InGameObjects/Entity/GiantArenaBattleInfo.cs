// 아레나 전투 소켓 메시지 arenaBattleInfo 의 info (type: ArenaBattleInfoType)
public class GiantArenaBattleInfo : GiantNetElement
{
	public int type;
	public long uidUser;
	public int charIndex;

	public bool isMyCharacter
	{
		get { return uidUser == GiantHandler.Inst.GetUidUser(); }
	}
}
