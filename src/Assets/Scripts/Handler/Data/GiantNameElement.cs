// 닉네임을 가진 서버 데이터 요소
public class GiantNameElement : GiantNetElement
{
	public string nickname;

	public string GetNickname()
	{
		return Giant.Util.CheckNicknameEmpty(nickname);
	}
}
