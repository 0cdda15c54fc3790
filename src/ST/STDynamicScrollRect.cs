using System;
using System.Collections.Generic;

/// <summary>
/// 데이터 개수만큼 아이템 자리를 두고, 자리마다 makeItemFunc 로 아이템을 채우는 스크롤 렉트.
/// 다시 채울 때는 그 자리에 있던 아이템을 넘겨주어 그대로 쓰거나 다시 채우게 한다.
/// </summary>
public class STDynamicScrollRect : STScrollRectBase
{
	public List<STScrollRectItem> activeItemList { get { return m_ItemList; } }

	/// <summary>
	/// GetReuseItem 으로 꺼낸 아이템은 InitList 가 자리에 넣는다
	/// </summary>
	protected override void OnGetReuseItem(STScrollRectItem item)
	{
	}

	public void InitList(int itemCount, Func<int, STScrollRectItem, STScrollRectItem> makeItemFunc)
	{
		for (int i = m_ItemList.Count - 1; i >= itemCount; i--)
		{
			PushReuseItem(m_ItemList[i]);
			m_ItemList.RemoveAt(i);
		}

		for (int i = 0; i < itemCount; i++)
		{
			STScrollRectItem item = i < m_ItemList.Count ? m_ItemList[i] : null;
			STScrollRectItem madeItem = makeItemFunc(i, item);
			if (item != null && item != madeItem) { PushReuseItem(item); }

			if (i < m_ItemList.Count) { m_ItemList[i] = madeItem; }
			else { m_ItemList.Add(madeItem); }
		}

		CalculateContentSize();
	}

	public override void Clear()
	{
		for (int i = 0; i < m_ItemList.Count; i++)
		{
			PushReuseItem(m_ItemList[i]);
		}
		m_ItemList.Clear();
		CalculateContentSize();
	}

	public override void Remove(STScrollRectItem item)
	{
		if (m_ItemList.Remove(item) == false) { return; }

		PushReuseItem(item);
		CalculateContentSize();
	}

	/// <summary>
	/// index 번째 아이템이 보이는 영역의 시작에 오도록 스크롤하고, 그 아이템을 넘겨준다
	/// </summary>
	public void SetContentOffset(int index, Action<STScrollRectItem> movedAction = null)
	{
		MoveContentOffset(index);
		if (movedAction != null) { movedAction(GetItemByIndex(index)); }
	}
}
