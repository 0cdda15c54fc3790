/*
 * Each manager caches one popup instance per prefab and records the order in which popups were
 * shown. A static list holds all managers with the newest first, so alias lookups search the most
 * recent layer first. A shared set of popups that are still animating reports whether any
 * animation is in progress.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 팝업 매니저 베이스 클래스 (UI 레이어마다 하나씩)
/// 프리팹마다 숨겨진 인스턴스를 재사용하고, 보여준 순서대로 백버튼으로 닫는다.
/// </summary>
public class PopupManager : MonoBehaviour
{
	// 위 레이어(나중에 생성된 매니저)가 앞에 온다.
	private static List<PopupManager> s_Managers = new List<PopupManager>();
	/// <summary>
	/// A popup adds itself here on Show or Hide and removes itself when its animation finishes or
	/// it is disabled.
	/// </summary>
	private static HashSet<PopupUI> s_PauseEventActionPopups = new HashSet<PopupUI>();

	public static int count { get { return s_Managers.Count; } }
	public static bool isPauseEventAction { get { return s_PauseEventActionPopups.Count > 0; } }

	private Dictionary<PopupUI, PopupUI> m_Popups = new Dictionary<PopupUI, PopupUI>();
	private List<PopupUI> m_ShowOrder = new List<PopupUI>();

	public static PopupManager ManagerAt(int index)
	{
		return s_Managers[index];
	}

	public static PopupUI GetPopupByAll(string alias)
	{
		for (int i = 0; i < s_Managers.Count; i++)
		{
			var popup = s_Managers[i].GetPopup(alias);
			if (popup != null)
				return popup;
		}
		return null;
	}

	public static void SetPauseEventAction(PopupUI popup, bool isPause)
	{
		if (isPause)
			s_PauseEventActionPopups.Add(popup);
		else
			s_PauseEventActionPopups.Remove(popup);
	}

	protected virtual void Awake()
	{
		// Inserting at the front makes index 0 the manager awakened last.
		s_Managers.Insert(0, this);
	}

	protected virtual void OnDestroy()
	{
		s_Managers.Remove(this);
	}

	public T ShowPopup<T>(T prefab, params object[] values) where T : PopupUI
	{
		PopupUI popup;
		// 보여지고 있으면 (같은 프리팹의 팝업이 연 팝업) 새 인스턴스를 만든다.
		if (m_Popups.TryGetValue(prefab, out popup) == false || popup == null || popup.isShow)
		{
			// A popup that is already showing is not reused: showing its prefab again creates a
			// second instance, and the map then points to the new one. The older instance keeps
			// its place in the show order.
			popup = Instantiate(prefab, transform, false);
			m_Popups[prefab] = popup;
		}

		// Removing before adding keeps each popup in the list only once and moves a re-shown popup
		// to the end.
		m_ShowOrder.Remove(popup);
		m_ShowOrder.Add(popup);

		popup.Show(values);
		return (T)popup;
	}

	public void HidePopup<T>(T prefab) where T : PopupUI
	{
		var popup = GetPopup(prefab);
		if (popup != null)
			popup.Hide();
	}

	public void HidePopup(string alias)
	{
		var popup = GetPopup(alias);
		if (popup != null)
			popup.Hide();
	}

	public void HideAllPopup()
	{
		for (int i = m_ShowOrder.Count - 1; i >= 0; i--)
		{
			var popup = m_ShowOrder[i];
			if (popup != null && popup.isShow)
				popup.Hide();
		}
	}

	/// <summary>
	/// 보여지고 있는 팝업 인스턴스 (없으면 null)
	/// </summary>
	public T GetPopup<T>(T prefab) where T : PopupUI
	{
		PopupUI popup;
		// A cached instance that is hidden counts as absent, so HidePopup on it does nothing.
		if (m_Popups.TryGetValue(prefab, out popup) && popup != null && popup.isShow)
			return (T)popup;
		return null;
	}

	public PopupUI GetPopup(string alias)
	{
		for (int i = m_ShowOrder.Count - 1; i >= 0; i--)
		{
			var popup = m_ShowOrder[i];
			if (popup != null && popup.isShow && popup.alias == alias)
				return popup;
		}
		return null;
	}

	public bool IsShowPopupByAliasName(string alias)
	{
		return GetPopup(alias) != null;
	}

	/// <summary>
	/// 마지막에 보여준 팝업을 백버튼으로 닫는다. 닫을 팝업이 없으면 false.
	/// </summary>
	public bool HideLastPopupByBackButtonManager()
	{
		for (int i = m_ShowOrder.Count - 1; i >= 0; i--)
		{
			var popup = m_ShowOrder[i];
			if (popup == null || popup.isShow == false)
				continue;

			// The topmost shown popup uses up the back press even when it declines to close, so
			// the popups under it stay open.
			if (popup.WillHidePopupByBackButtonManager())
				popup.HidePopupByBackButtonManager();
			return true;
		}
		return false;
	}
}
