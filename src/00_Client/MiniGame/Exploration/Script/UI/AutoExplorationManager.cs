using UnityEngine;

/// <summary>
/// 자동 탐색 : 설정한 횟수만큼 탐색하는 동안 진행 상황(탐색/피버/전투 횟수, 시간)을 모으고,
/// 로비/전투 진행 팝업과 끝났을 때 결과 팝업을 보여준다.
/// </summary>
public class AutoExplorationManager : MonoBehaviour
{
	[SerializeField] private AutoExplorationPopup m_LobbyPopupPrefab;
	[SerializeField] private AutoExplorationPopup m_BattlePopupPrefab;
	[SerializeField] private AutoExplorationResultPopup m_ResultPopupPrefab;

	private static AutoExplorationManager m_Inst;
	public static AutoExplorationManager Inst { get { return m_Inst; } }

	private AutoExplorationSettingData m_SettingData;
	private AutoExplorationResultData m_ResultData;

	public bool isPlaying { get; private set; }
	public bool isReserveStop { get; set; }
	public bool isNeedShowPopup { get; private set; }

	private void Awake()
	{
		m_Inst = this;
	}

	private void Update()
	{
		if (isPlaying)
			m_ResultData.time += Time.unscaledDeltaTime;
	}

	public void StartPlay(AutoExplorationSettingData settingData)
	{
		m_SettingData = settingData;
		m_ResultData = new AutoExplorationResultData();
		m_ResultData.Check(AccountDataStore.instance.user);	// 시작할 때의 재화 기준

		isPlaying = true;
		isReserveStop = false;

		ShowAutoExplorationLobbyPopup();
	}

	/// <summary>
	/// 탐색 화면으로 돌아왔을 때 : 정한 횟수를 다 채웠으면 끝낸다.
	/// </summary>
	public void ResumePlay()
	{
		if (m_ResultData.searchCount >= m_SettingData.searchCount)
			StopPlay(AutoExplorationStopReason.SearchCount);
	}

	public void StopPlay(AutoExplorationStopReason reason, int reasonValue = 0)
	{
		isPlaying = false;
		isReserveStop = false;

		HideAutoExplorationPopup();

		GlobalPopupManager.Inst.ShowPopup(m_ResultPopupPrefab, m_SettingData, m_ResultData, reason, reasonValue);
	}

	public void AddSearchCount()
	{
		m_ResultData.searchCount++;
	}

	public void AddFeverCount()
	{
		m_ResultData.feverCount++;
	}

	public void AddBattleCount(bool isWin)
	{
		if (isWin)
			m_ResultData.succBattleCount++;
		else
			m_ResultData.failBattleCount++;
	}

	public void ShowAutoExplorationLobbyPopup()
	{
		isNeedShowPopup = false;
		GlobalPopupManager.Inst.ShowPopup(m_LobbyPopupPrefab, m_SettingData, m_ResultData);
	}

	public void ShowAutoExplorationBattlePopup()
	{
		isNeedShowPopup = false;
		GlobalPopupManager.Inst.ShowPopup(m_BattlePopupPrefab, m_SettingData, m_ResultData);
	}

	/// <summary>
	/// 진행 팝업을 닫는다. (씬을 떠날 때) 다음 탐색 화면에서 다시 보여준다.
	/// </summary>
	public void HideAutoExplorationPopup()
	{
		GlobalPopupManager.Inst.HidePopup(m_LobbyPopupPrefab);
		GlobalPopupManager.Inst.HidePopup(m_BattlePopupPrefab);
		isNeedShowPopup = true;
	}
}
