/*
 * Shows one sort option. SetData turns on the single label object that matches the type, and
 * OnClick passes the stored type to the callback.
 */
using System;
using UnityEngine;

// 코어 정렬 방식 하나를 보여 주는 버튼 (정렬 방식마다 이름표 오브젝트가 따로 있다)
public class CoreSortTypeSelectItem : MonoBehaviour
{
	[SerializeField]
	private GameObject m_EvoObj = null;
	[SerializeField]
	private GameObject m_IDHeroObj = null;
	[SerializeField]
	private GameObject m_IDCoreObj = null;

	private CoreListSortType m_SortType;
	private Action<CoreListSortType> m_OnClick = null;

	public CoreSortTypeSelectItem SetData(CoreListSortType sortType)
	{
		m_SortType = sortType;
		// A type with no matching object leaves all three labels off.
		m_EvoObj.SetActive(sortType == CoreListSortType.Evo);
		m_IDHeroObj.SetActive(sortType == CoreListSortType.IDHero);
		m_IDCoreObj.SetActive(sortType == CoreListSortType.IDCore);
		return this;
	}

	public CoreSortTypeSelectItem SetOnClick(Action<CoreListSortType> onClick)
	{
		m_OnClick = onClick;
		return this;
	}

	public void OnClick()
	{
		// With no callback set, a click does nothing.
		if (m_OnClick != null)
		{
			m_OnClick(m_SortType);
		}
	}
}
