/*
 * Keeps a stack of panel entries and turns each push or pop into a queued change that a coroutine
 * handles one at a time. For each change, it hides the old panel and waits for that panel to
 * report hide complete, then shows the new panel and waits for show complete. Input stays blocked
 * until the whole queue is done. Panels are found by type among this object's children at Awake,
 * and the stack changes at once, before any animation plays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 씬의 패널을 PanelType으로 쌓아서 보여주는 매니저
/// 패널은 이 오브젝트의 자식으로 씬에 들어 있고, 각 패널의 PanelType으로 찾는다.
/// 패널 위에 뜨는 팝업도 이 매니저로 보여준다.
/// </summary>
public class PanelManager : PopupManager
{
	public class PanelData
	{
		public PanelType type;
		public Panel panel;
		public object[] panelValues;
	}

	private class ChangeData
	{
		public PanelData hidePanelData;
		public PanelData showPanelData;
		public Panel.Direction direction;
	}

	private static PanelManager m_Inst;
	public static PanelManager inst { get { return m_Inst; } }

	public Action<PanelData> willShowPanelAction;
	public Action<PanelData> didHidePanelAction;

	private Dictionary<PanelType, Panel> m_Panels = new Dictionary<PanelType, Panel>();
	private List<PanelData> m_PanelDataStack = new List<PanelData>();
	private Queue<ChangeData> m_ChangeQueue = new Queue<ChangeData>();
	private HashSet<GameObject> m_PlayAnimationObjects = new HashSet<GameObject>();

	private bool m_IsChanging;
	private PanelData m_ShowingPanelData;
	private PanelData m_HidingPanelData;

	/// <summary>
	/// The top of the stack is the current panel; null when the stack is empty.
	/// </summary>
	public PanelData currentPanelData { get { return m_PanelDataStack.Count > 0 ? m_PanelDataStack[m_PanelDataStack.Count - 1] : null; } }
	public bool isShowingPanel { get { return m_ShowingPanelData != null; } }
	public bool isHidingPanel { get { return m_HidingPanelData != null; } }
	public bool isRunAnimation { get { return m_PlayAnimationObjects.Count > 0; } }

	public static bool IsShowCurrentPanel(PanelType type)
	{
		if (m_Inst == null || m_Inst.currentPanelData == null)
			return false;
		return m_Inst.currentPanelData.type == type;
	}

	protected override void Awake()
	{
		base.Awake();
		m_Inst = this;

		foreach (var panel in GetComponentsInChildren<Panel>(true))
		{
			// If two children share a type, the later one in the search wins.
			m_Panels[panel.type] = panel;
		}
	}

	/// <param name="isReplace">현재 패널을 스택에서 빼고 교체한다.</param>
	public void PushPanel(PanelType type, bool isReplace = false, params object[] values)
	{
		var prevPanelData = currentPanelData;
		// With isReplace, the old top leaves the stack but is still hidden by the change below, so
		// going back later skips it.
		if (isReplace && prevPanelData != null)
			m_PanelDataStack.RemoveAt(m_PanelDataStack.Count - 1);

		var panelData = new PanelData();
		panelData.type = type;
		// The dictionary indexer throws if no child panel has this type.
		panelData.panel = m_Panels[type];
		panelData.panelValues = values;
		m_PanelDataStack.Add(panelData);

		ChangePanel(prevPanelData, panelData, Panel.Direction.Forward);
	}

	public void PopPanel()
	{
		// PopPanel never removes the last remaining entry, so there is always a panel to go back
		// to.
		if (m_PanelDataStack.Count <= 1)
			return;

		var hidePanelData = currentPanelData;
		m_PanelDataStack.RemoveAt(m_PanelDataStack.Count - 1);

		ChangePanel(hidePanelData, currentPanelData, Panel.Direction.Backward);
	}

	public void SetPlayAnimationObject(GameObject obj)
	{
		m_PlayAnimationObjects.Add(obj);
	}

	public void ResetPlayAnimationObject(GameObject obj)
	{
		m_PlayAnimationObjects.Remove(obj);
	}

	public void OnCompleteShowPanel(PanelData panelData)
	{
		// Only the panel being waited on can end the wait; calls for other entries are ignored.
		if (m_ShowingPanelData == panelData)
			m_ShowingPanelData = null;
	}

	public void OnCompleteHidePanel(PanelData panelData)
	{
		if (m_HidingPanelData != panelData)
			return;

		m_HidingPanelData = null;

		if (didHidePanelAction != null)
			didHidePanelAction(panelData);
	}

	private void ChangePanel(PanelData hidePanelData, PanelData showPanelData, Panel.Direction direction)
	{
		var changeData = new ChangeData();
		changeData.hidePanelData = hidePanelData;
		changeData.showPanelData = showPanelData;
		changeData.direction = direction;
		m_ChangeQueue.Enqueue(changeData);

		// If a change is already running, the new entry waits in the queue and the running
		// coroutine picks it up.
		if (m_IsChanging == false)
			StartCoroutine(ProcessChangePanel());
	}

	// 패널 교체는 하나씩 차례대로: 이전 패널을 숨기고, 숨기기가 끝나면 다음 패널을 보여준다.
	private IEnumerator ProcessChangePanel()
	{
		m_IsChanging = true;
		InputBlocker.inst.SetBlockByPanel();

		while (m_ChangeQueue.Count > 0)
		{
			var changeData = m_ChangeQueue.Dequeue();

			if (changeData.hidePanelData != null)
			{
				m_HidingPanelData = changeData.hidePanelData;
				changeData.hidePanelData.panel.SetPanelData(changeData.hidePanelData, changeData.direction);
				changeData.hidePanelData.panel.HidePanelByManager();

				// Waits until the hidden panel calls CompleteHideAnimation; until then, later
				// changes stay queued and input stays blocked.
				while (m_HidingPanelData != null)
					yield return null;
			}

			if (changeData.showPanelData != null)
			{
				m_ShowingPanelData = changeData.showPanelData;
				changeData.showPanelData.panel.SetPanelData(changeData.showPanelData, changeData.direction);

				if (willShowPanelAction != null)
					willShowPanelAction(changeData.showPanelData);

				changeData.showPanelData.panel.ShowPanelByManager(changeData.direction, changeData.showPanelData.panelValues);

				while (m_ShowingPanelData != null)
					yield return null;
			}
		}

		InputBlocker.inst.ResetBlockByPanel();
		m_IsChanging = false;
	}
}
