/// <summary>
/// 게임 서버 로그인 상태 (GameManager가 로그인을 마치면 켠다)
/// </summary>
public class LoginManager
{
	private static LoginManager m_Inst = new LoginManager();
	public static LoginManager Inst { get { return m_Inst; } }

	public bool isLogined { get; set; }
}
