using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// ST 스크롤 렉트의 기반 : 아이템 프리팹으로 아이템을 만들고 재사용하며, 스크롤 방향으로 차례대로 놓는다.
/// 세로 스크롤이면 위에서 아래로, 가로 스크롤이면 왼쪽에서 오른쪽으로 놓는다.
/// </summary>
public class STScrollRectBase : ScrollRect
{
	// 보여주는 아이템 (순서대로, 필터를 통과한 것만)
	protected List<STScrollRectItem> m_ItemList = new List<STScrollRectItem>();
	// 필터와 상관없이 목록에 든 아이템
	private List<STScrollRectItem> m_AllItemList = new List<STScrollRectItem>();

	// 다시 쓰려고 꺼 둔 아이템과 그 아이템을 만든 프리팹
	private List<STScrollRectItem> m_ReuseItemList = new List<STScrollRectItem>();
	private Dictionary<STScrollRectItem, STScrollRectItem> m_PrefabByItem = new Dictionary<STScrollRectItem, STScrollRectItem>();

	public int count { get { return m_ItemList.Count; } }

	public STScrollRectItem this[int index] { get { return m_ItemList[index]; } }

	/// <summary>
	/// 프리팹으로 만든 아이템을 (꺼 둔 것이 있으면 다시 써서) 목록 끝에 더한다.
	/// initAction 은 아이템을 새로 만들었을 때 한 번 부른다.
	/// </summary>
	public T GetReuseItem<T>(T prefab, Action<T> initAction = null) where T : STScrollRectItem
	{
		T item = null;
		for (int i = 0; i < m_ReuseItemList.Count; i++)
		{
			if (m_PrefabByItem[m_ReuseItemList[i]] == prefab)
			{
				item = (T)m_ReuseItemList[i];
				m_ReuseItemList.RemoveAt(i);
				break;
			}
		}

		if (item == null)
		{
			item = Instantiate(prefab, content, false);
			m_PrefabByItem[item] = prefab;
			if (initAction != null) { initAction(item); }
		}

		item.gameObject.SetActive(true);
		item.rectTransformRef.SetAsLastSibling();
		OnGetReuseItem(item);
		return item;
	}

	/// <summary>
	/// 꺼낸 아이템을 목록에 넣는다
	/// </summary>
	protected virtual void OnGetReuseItem(STScrollRectItem item)
	{
		m_AllItemList.Add(item);
		m_ItemList.Add(item);
		CalculateContentSize();
	}

	public virtual void Clear()
	{
		for (int i = 0; i < m_AllItemList.Count; i++)
		{
			PushReuseItem(m_AllItemList[i]);
		}
		m_AllItemList.Clear();
		m_ItemList.Clear();
		CalculateContentSize();
	}

	public virtual void Remove(STScrollRectItem item)
	{
		if (m_AllItemList.Remove(item) == false) { return; }

		m_ItemList.Remove(item);
		PushReuseItem(item);
		CalculateContentSize();
	}

	/// <summary>
	/// 조건을 통과한 아이템만 보여준다
	/// </summary>
	public void Filter(Func<STScrollRectItem, bool> filterFunc)
	{
		m_ItemList.Clear();
		for (int i = 0; i < m_AllItemList.Count; i++)
		{
			STScrollRectItem item = m_AllItemList[i];
			bool isShow = filterFunc(item);
			item.gameObject.SetActive(isShow);
			if (isShow) { m_ItemList.Add(item); }
		}
		CalculateContentSize();
	}

	protected void PushReuseItem(STScrollRectItem item)
	{
		if (item == null) { return; }

		item.gameObject.SetActive(false);
		m_ReuseItemList.Add(item);
	}

	public int GetItemIndex(STScrollRectItem item)
	{
		return m_ItemList.IndexOf(item);
	}

	public STScrollRectItem GetItemByIndex(int index)
	{
		if (index < 0 || index >= m_ItemList.Count) { return null; }
		return m_ItemList[index];
	}

	public void Sort(Comparison<STScrollRectItem> comparison)
	{
		m_AllItemList.Sort(comparison);
		m_ItemList.Sort(comparison);
		for (int i = 0; i < m_ItemList.Count; i++)
		{
			m_ItemList[i].rectTransformRef.SetAsLastSibling();
		}
		CalculateContentSize();
	}

	#region 위치
	protected bool isVerticalList { get { return vertical; } }

	protected RectTransform viewRectTransform
	{
		get { return viewport != null ? viewport : (RectTransform)transform; }
	}

	/// <summary>
	/// index 번째 아이템의 스크롤 방향 시작 위치
	/// </summary>
	protected float GetItemOffset(int index)
	{
		float offset = 0f;
		for (int i = 0; i < index && i < m_ItemList.Count; i++)
		{
			if (m_ItemList[i] != null) { offset += GetItemSize(m_ItemList[i]); }
		}
		return offset;
	}

	protected float GetItemSize(STScrollRectItem item)
	{
		return isVerticalList ? item.height : item.width;
	}

	protected float GetContentSize()
	{
		return GetItemOffset(m_ItemList.Count);
	}

	protected float GetViewSize()
	{
		return isVerticalList ? viewRectTransform.GetHeight() : viewRectTransform.GetWidth();
	}

	/// <summary>
	/// 아이템을 차례대로 놓고 내용 크기를 맞춘다 (아이템 크기는 채운 뒤에 바뀔 수 있다)
	/// </summary>
	public void CalculateContentSize()
	{
		float offset = 0f;
		for (int i = 0; i < m_ItemList.Count; i++)
		{
			STScrollRectItem item = m_ItemList[i];
			if (item == null) { continue; }

			if (isVerticalList) { item.rectTransformRef.SetAnchoredPositionY(-offset); }
			else { item.rectTransformRef.SetAnchoredPositionX(offset); }
			offset += GetItemSize(item);
		}

		if (isVerticalList) { content.SetHeight(offset); }
		else { content.SetWidth(offset); }
	}

	/// <summary>
	/// 내용이 보이는 영역보다 커서 스크롤 할 수 있는지
	/// </summary>
	public bool isEnableScroll { get { return GetContentSize() > GetViewSize(); } }

	/// <summary>
	/// index 번째 아이템이 보이는 영역의 시작에 오도록 스크롤한다 (끝을 넘지 않는다)
	/// </summary>
	protected void MoveContentOffset(int index)
	{
		CalculateContentSize();
		SetScrollOffset(GetIndexScrollOffset(index));
	}

	protected float GetIndexScrollOffset(int index)
	{
		float maxOffset = Mathf.Max(0f, GetContentSize() - GetViewSize());
		return Mathf.Clamp(GetItemOffset(index), 0f, maxOffset);
	}

	protected void SetScrollOffset(float offset)
	{
		SetContentAnchoredPosition(GetContentPosition(offset));
	}

	/// <summary>
	/// 스크롤 방향으로 offset 만큼 스크롤했을 때의 내용 위치
	/// </summary>
	protected Vector2 GetContentPosition(float offset)
	{
		Vector2 position = content.anchoredPosition;
		if (isVerticalList) { position.y = offset; }
		else { position.x = -offset; }
		return position;
	}

	public void SetContentPosition(Vector2 position)
	{
		SetContentAnchoredPosition(position);
	}

	public void ScrollToFirst()
	{
		CalculateContentSize();
		SetScrollOffset(0f);
	}

	public void ScrollToLast()
	{
		CalculateContentSize();
		SetScrollOffset(Mathf.Max(0f, GetContentSize() - GetViewSize()));
	}
	#endregion

	#region 드래그 (튜토리얼 등에서 막을 수 있다)
	public override void OnBeginDrag(PointerEventData eventData)
	{
		if (IsEnableDrag() == false) { return; }
		base.OnBeginDrag(eventData);
	}

	public override void OnDrag(PointerEventData eventData)
	{
		if (IsEnableDrag() == false) { return; }
		base.OnDrag(eventData);
	}

	private bool IsEnableDrag()
	{
		return STGraphicManager.inst == null || STGraphicManager.inst.OnWillDragScrollRect();
	}
	#endregion
}
