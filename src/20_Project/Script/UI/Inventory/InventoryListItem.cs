/*
 * A scrolling inventory row that remembers an item id, passes the id and count to a reward slot
 * for display, and hands itself to a caller-supplied click callback.
 */
using System;
using UnityEngine;

// 인벤토리 리스트 아이템 : 아이템 아이콘과 개수, 선택 표시
public class InventoryListItem : STScrollRectItem
{
	[SerializeField]
	private RewardItemSlotItem m_RewardItemSlotItem = null;
	[SerializeField]
	private GameObject m_SelectObj = null;

	private int m_IDItem = 0;
	private Action<InventoryListItem> m_OnClickItem = null;

	/// <summary>
	/// Looks up the id stored by the last SetData call; before any call, the id is still 0 and that
	/// is what gets looked up.
	/// </summary>
	public Datatable.ItemBase GetItemBase()
	{
		return Datatable.Inst.dtItemBase[m_IDItem];
	}

	public void SetData(int idItem, int count)
	{
		m_IDItem = idItem;
		m_RewardItemSlotItem.SetItem(idItem, count);
	}

	public void SetSelected(bool isSelected)
	{
		m_SelectObj.SetActive(isSelected);
	}

	public void SetOnClickItem(Action<InventoryListItem> onClickItem)
	{
		m_OnClickItem = onClickItem;
	}

	public void OnClickItem()
	{
		if (m_OnClickItem != null)
		{
			m_OnClickItem(this);
		}
	}
}
