/*
 * One core picked for sale. SetData shows the core through a CoreListItem that is made once from
 * the generator and reused on later calls, and shows the sale price. A click and a long click each
 * pass this item to their callbacks, so the owner can read idCore.
 */
using System;
using UnityEngine;

// 판매하려고 고른 코어 리스트 아이템
public class CoreSaleListItem : STScrollRectItem
{
	[SerializeField]
	private STPrefabGenerator m_CoreListItemGenerator = null;
	[SerializeField]
	private STText m_PriceText = null;

	private CoreListItem m_CoreListItem = null;
	private int m_IDCore = 0;

	private Action<CoreSaleListItem> m_OnClickItem = null;
	private Action<CoreSaleListItem> m_OnLongClickItem = null;

	public int idCore { get { return m_IDCore; } }

	public CoreSaleListItem SetData(GiantCoreData data)
	{
		m_IDCore = data.idCore;

		if (m_CoreListItem == null)
		{
			m_CoreListItem = m_CoreListItemGenerator.Get<CoreListItem>();
		}
		m_CoreListItem.SetData(data, CoreListType.Normal);
		// N0 adds group separators and no decimals. For example, 12500 shows as 12,500 in the
		// current culture.
		m_PriceText.text = data.salePrice.ToString("N0");

		return this;
	}

	public CoreSaleListItem SetOnClickItem(Action<CoreSaleListItem> onClickItem)
	{
		m_OnClickItem = onClickItem;
		return this;
	}

	public CoreSaleListItem SetOnLongClickItem(Action<CoreSaleListItem> onLongClickItem)
	{
		m_OnLongClickItem = onLongClickItem;
		return this;
	}

	public void OnClickItem()
	{
		if (m_OnClickItem != null)
		{
			m_OnClickItem(this);
		}
	}

	public void OnLongClickItem()
	{
		if (m_OnLongClickItem != null)
		{
			m_OnLongClickItem(this);
		}
	}
}
