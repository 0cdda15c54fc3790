// 자동 탐색 진행 결과: 횟수, 걸린 시간(초), 시작 뒤로 늘어난 골드와 에테르
public class AutoExplorationResultData
{
	public float time;
	public int searchCount;
	public int feverCount;
	public int succBattleCount;
	public int failBattleCount;
	public int gold;
	public int ether;

	private bool m_IsChecked = false;
	private int m_StartGold;
	private int m_StartEther;

	public void Check(GiantUserData user)
	{
		if (!m_IsChecked)
		{
			m_IsChecked = true;
			m_StartGold = user.tGold;
			m_StartEther = user.ether;
		}

		gold = user.tGold - m_StartGold;
		ether = user.ether - m_StartEther;
	}
}
