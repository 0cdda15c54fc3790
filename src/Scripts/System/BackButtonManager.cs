using System;
using UnityEngine;

/// <summary>
/// 백버튼(ESC) 처리 순서 : 등록된 콜백 → 마지막 팝업 → 현재 패널 (처리하지 않으면 이전 패널로)
/// </summary>
public class BackButtonManager : MonoBehaviour
{
	private static BackButtonManager m_Inst;
	public static BackButtonManager Inst { get { return m_Inst; } }

	private Action m_BackButtonCB;

	private void Awake()
	{
		m_Inst = this;
	}

	public void SetBackButtonCB(Action backButtonCB = null)
	{
		m_BackButtonCB = backButtonCB;
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) == false)
			return;

		if (InputBlocker.inst.isBlock)
			return;

		OnBackButton();
	}

	private void OnBackButton()
	{
		if (m_BackButtonCB != null)
		{
			m_BackButtonCB();
			return;
		}

		for (int i = 0; i < PopupManager.count; i++)
		{
			if (PopupManager.ManagerAt(i).HideLastPopupByBackButtonManager())
				return;
		}

		// 패널이 없는 씬도 있다. (전투)
		var panelManager = PanelManager.inst;
		if (panelManager == null || panelManager.currentPanelData == null)
			return;

		if (panelManager.currentPanelData.panel.OnCallByBackButtonManager() == false)
			panelManager.PopPanel();
	}
}
