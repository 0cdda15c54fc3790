using UnityEngine;

/// <summary>
/// 공성전 기록 팝업 : 탭마다 기록 페이지(공격, 방어 GuildLogSubPageBattleLog, 완승, 지난 전투)를 보이고, 페이지는 켜질 때 AccountDataStore의 기록으로 채워진다.
/// </summary>
public class GuildBattleLogPopup : PopupUI
{
	[SerializeField]
	private TabButtonGroup m_TabButtonGroup = null;

	[SerializeField]
	private GameObject[] m_Pages = null;

	public override void Show(params object[] values)
	{
		base.Show(values);
		m_TabButtonGroup.Init(OnClickTabButton);
		m_TabButtonGroup.OnTouchTabButton(0);
		CompleteShowAnimation();
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);
		CompleteHideAnimation();
	}

	private void OnClickTabButton(int index)
	{
		for (int i = 0; i < m_Pages.Length; i++)
		{
			m_Pages[i].SetActive(i == index);
		}
	}

	public void OnClickClose()
	{
		Hide();
	}
}
