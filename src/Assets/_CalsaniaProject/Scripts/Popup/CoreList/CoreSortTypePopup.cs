/*
 * Lets the player pick how the core list is sorted. Show expects the current sort type and a world
 * position in its arguments, places the content there and labels each item by its array index.
 * Picking a different type invokes the change callback before hiding, and hiding clears that
 * callback.
 */
using System;
using UnityEngine;

/// <summary>
/// 코어 목록 정렬 기준 선택 팝업 (정렬 버튼 위치에 뜬다)
/// </summary>
public class CoreSortTypePopup : PopupUI
{
	[SerializeField] private RectTransform m_ContentRectTransform;
	[SerializeField] private CoreSortTypeSelectItem[] m_SortTypeItems;

	private CoreListSortType m_CurrentSortType;
	private Action<CoreListSortType> m_OnChangeSortType;

	public override void Show(params object[] values)
	{
		base.Show(values);

		// Casts values[0] to the sort type and values[1] to a Vector3, so callers must pass both
		// in that order.
		ShowPopup((CoreListSortType)values[0], (Vector3)values[1]);
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);

		// Drops the callback on hide, so each showing needs SetOnChangeSortType again.
		m_OnChangeSortType = null;
		CompleteHideAnimation();
	}

	public CoreSortTypePopup SetOnChangeSortType(Action<CoreListSortType> onChangeSortType)
	{
		m_OnChangeSortType = onChangeSortType;
		return this;
	}

	private void ShowPopup(CoreListSortType currentSortType, Vector3 position)
	{
		m_CurrentSortType = currentSortType;
		m_ContentRectTransform.position = position;

		// 항목 순서 = CoreListSortType 순서
		for (int i = 0; i < m_SortTypeItems.Length; i++)
		{
			// Index i becomes the sort type, so the array order must match the CoreListSortType
			// enum values starting at zero.
			m_SortTypeItems[i].SetData((CoreListSortType)i).SetOnClick(OnClickSortType);
		}

		CompleteShowAnimation();
	}

	private void OnClickSortType(CoreListSortType sortType)
	{
		// Choosing the current type only closes the popup without notifying.
		if (sortType != m_CurrentSortType && m_OnChangeSortType != null)
			m_OnChangeSortType(sortType);

		Hide();
	}

	public void OnClickClose()
	{
		Hide();
	}
}
