/*
 * Keeps the sub-tab items in the order they were added and ties each button to its position in
 * that list. A touch highlights that position, then passes it to the callback set by Init. Clear
 * empties the list but leaves the buttons wired, so call it before refilling; otherwise new tabs
 * get indexes after the old ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 상점 하위 분류 탭 묶음 : 분류가 바뀔 때마다 탭을 새로 채운다
public class PurchaseSubTabButtonGroup : MonoBehaviour
{
	private List<PurchaseSubTabItem> m_TabItems = new List<PurchaseSubTabItem>();
	private Action<int> m_OnTouchTabAction = null;

	public void Init(Action<int> onTouchTabAction)
	{
		m_OnTouchTabAction = onTouchTabAction;
	}

	public void Clear()
	{
		m_TabItems.Clear();
	}

	public void AddTabItem(PurchaseSubTabItem tabItem)
	{
		// Each closure captures its own local copy of the index: the third tab added always
		// reports 2. Removing the old listeners first stops a reused item from also firing an
		// earlier index.
		int index = m_TabItems.Count;
		tabItem.Index = index;
		tabItem.button.onClick.RemoveAllListeners();
		tabItem.button.onClick.AddListener(() => OnTouchTabButton(index));
		tabItem.SetSelect(false);

		m_TabItems.Add(tabItem);
	}

	public void OnTouchTabButton(int index)
	{
		// The highlight changes before the callback runs, so the callback sees the new selection.
		UpdateSelectTabButtonUI(index);
		if (m_OnTouchTabAction != null)
		{
			m_OnTouchTabAction(index);
		}
	}

	public void UpdateSelectTabButtonUI(int index)
	{
		for (int i = 0; i < m_TabItems.Count; i++)
		{
			m_TabItems[i].SetSelect(i == index);
		}
	}

	public void UpdateTapNoti()
	{
		for (int i = 0; i < m_TabItems.Count; i++)
		{
			m_TabItems[i].UpdateNoti();
		}
	}
}
