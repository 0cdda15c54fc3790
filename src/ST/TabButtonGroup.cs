using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 탭 버튼 묶음 : 하나를 누르면 그 탭을 선택 상태로 보이고 콜백에 탭 번호를 넘긴다
/// </summary>
public class TabButtonGroup : MonoBehaviour
{
	[SerializeField]
	protected List<TabItem> m_TabItems = new List<TabItem>();

	private Action<int> m_OnTouchTabAction = null;
	private int m_SelectedIndex = -1;

	// 아직 고른 탭이 없으면 -1
	public int SelectedIndex { get { return m_SelectedIndex; } }

	public void Init(Action<int> onTouchTabAction)
	{
		m_OnTouchTabAction = onTouchTabAction;

		for (int i = 0; i < m_TabItems.Count; i++)
		{
			int index = i;
			m_TabItems[i].button.onClick.RemoveAllListeners();
			m_TabItems[i].button.onClick.AddListener(() => OnTouchTabButton(index));
		}
	}

	public void OnTouchTabButton(int index)
	{
		UpdateSelectTabButtonUI(index);
		if (m_OnTouchTabAction != null) { m_OnTouchTabAction(index); }
	}

	public void UpdateSelectTabButtonUI(int index)
	{
		m_SelectedIndex = index;
		for (int i = 0; i < m_TabItems.Count; i++)
		{
			m_TabItems[i].SetSelect(i == index);
		}
	}
}
