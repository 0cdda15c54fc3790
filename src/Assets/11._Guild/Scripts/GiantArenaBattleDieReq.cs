// 아레나 사망 보내기
public class GiantArenaBattleDieReq
{
	public int charIndex;
	public bool isMyChar;
}
