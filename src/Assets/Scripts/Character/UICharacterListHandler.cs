/*
 * Manages a scrollable list of character items built from pooled scroll rect entries, indexed both
 * in order and by id. It keeps a single selection, re-sorts through an overridable comparison and
 * can auto-touch an item after a refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICharacterListHandler<T> : MonoBehaviour where T : CharListItem
{
	[SerializeField] protected STScrollRect m_ScrollRect;
	[SerializeField] protected T m_CharListItemPrefab;

	protected List<T> m_ItemsList = new List<T>();
	protected Dictionary<int, T> m_ItemsDict = new Dictionary<int, T>();
	protected T m_SelectedItem;

	protected bool m_AutoTouch = true;
	protected bool m_IsInited;
	protected bool m_IsCostumeMode;

	//==================================================================================================================
	public virtual void Init()
	{
		// The first call only marks the list as built; later calls refresh each existing item,
		// re-sort the list and reapply the auto touch.
		if (m_IsInited)
		{
			for (int i = 0; i < m_ItemsList.Count; ++i)
			{
				m_ItemsList[i].UpdateData();
			}

			RearrangeListItem();
			FindAutoTouch();
		}
		else
		{
			m_IsInited = true;
		}
	}

	public virtual void Close()
	{
		if (m_SelectedItem != null)
		{
			m_SelectedItem.Release();
			m_SelectedItem = null;
		}
	}

	protected void GoOnTopList()
	{
		m_ScrollRect.ScrollToFirst();
	}

	protected void ClearListItem()
	{
		m_ItemsList.Clear();
		m_ItemsDict.Clear();
		m_ScrollRect.Clear();
	}

	protected T AddListItem(int id)
	{
		T listItem = m_ScrollRect.GetReuseItem(m_CharListItemPrefab, InitListItem) as T;
		m_ItemsList.Add(listItem);
		// Dictionary.Add throws on a repeated id, so each id can be added only once between
		// ClearListItem calls.
		m_ItemsDict.Add(id, listItem);
		return listItem;
	}

	protected void InitListItem(T item)
	{
		item.onSelectAction += OnSelectItem;
	}

	protected void OnSelectItem(CharListItem item)
	{
		// Clicking the selected item again is ignored unless costume mode is on, where the click
		// passes through and the item is selected again.
		if (m_SelectedItem != null && m_SelectedItem.Equals(item) && !m_IsCostumeMode)
		{
			return;
		}
		OnSelectItem((T)item);
	}

	protected virtual void OnSelectItem(T item)
	{
		// Reselecting the same item skips Release but still calls Selected on it.
		if (m_SelectedItem != null && !m_SelectedItem.Equals(item))
		{
			m_SelectedItem.Release();
		}
		item.Selected();
		m_SelectedItem = item;
	}

	public T GetSelectedItem()
	{
		return m_SelectedItem;
	}

	public int GetCount()
	{
		return m_ScrollRect.count;
	}

	public int GetIndex(STScrollRectItem item)
	{
		return m_ScrollRect.GetItemIndex(item);
	}

	public STScrollRectItem GetItem(int index)
	{
		return m_ScrollRect.GetItemByIndex(index);
	}

	private int Sort(STScrollRectItem data1, STScrollRectItem data2)
	{
		return Sort((T) data1, (T) data2);
	}

	protected virtual int Sort(T data1, T data2)
	{
		// Returning 0 treats all items as equal; subclasses override this to set the list order.
		return 0;
	}

	protected void RearrangeListItem()
	{
		m_ScrollRect.Sort(Sort);
	}

	protected void FindAutoTouch()
	{
		if (!m_AutoTouch)
		{
			return;
		}
		// An existing selection is touched again; otherwise the first item whose IsAutoTouch is
		// true is touched, and nothing is touched if no item qualifies.
		if (m_SelectedItem == null)
		{
			for (int i = 0; i < m_ItemsList.Count; i++)
			{
				if (m_ItemsList[i].IsAutoTouch())
				{
					m_ItemsList[i].OnClickBtn_Touch();
					return;
				}
			}
		}
		else
		{
			m_SelectedItem.OnClickBtn_Touch();
		}
	}
}
