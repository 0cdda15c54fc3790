/*
 * Detail screen with a giant page and a tower page, switched by a shared giant-and-tower list. The
 * list is taken from the object pool on open and returned on hide. Its tab and item events are
 * routed to the two page handlers. Each handler is fully initialised the first time its page is
 * shown in an opening and only re-initialised on later visits. HidePanel resets the page type, the
 * opened flags and the list, so each opening starts fresh.
 */
using UnityEngine;

public class BaseDetailPanel : Panel
{
	[SerializeField]
	private GameObject m_GiantAndTowerListPrefab;

	[SerializeField]
	private Transform m_GiantAndTowerListParentTransform;

	[SerializeField]
	private UIBaseDetailGiantPageHandler m_GiantPageHandler;

	[SerializeField]
	private UIBaseDetailTowerPageHandler m_TowerPageHandler;

	[SerializeField]
	private GameObject[] m_Objs_Page;

	private bool m_bIsFirstOpen;
	private GiantAndTowerList m_GiantAndTowerList;
	private bool m_isOpenedGiant;
	private bool m_isOpenedTower;
	private GiantTowerTabType m_CurrentPageType;

	private void OnChangeTab(int tab)
	{
		// Tab changes are forced, so selecting the current tab again still re-initialises its
		// page.
		ChangePage((GiantTowerTabType)tab, true);
	}

	protected override void Show(params object[] values)
	{
		// Without arguments the giant page opens.
		if (values == null || values.Length < 1)
		{
			ShowPanel(GiantTowerTabType.Giant, true);
		}
		else
		{
			ShowPanel((GiantTowerTabType)values[0], true);
		}

		CompleteShowAnimation();
	}

	protected override void Hide(params object[] values)
    {
		HidePanel();
		CompleteHideAnimation();
	}

	private void ShowPanel(GiantTowerTabType type, bool isForced)
	{
		m_bIsFirstOpen = true;
		Init();
		// The change is forced because HidePanel leaves the type at Giant. An unforced change to
		// Giant after reopening would return early and leave the page uninitialised.
		ChangePage(type, isForced);
	}

	private void HidePanel()
	{
		m_CurrentPageType = GiantTowerTabType.Giant;
		m_GiantPageHandler.Close();
		m_TowerPageHandler.Close();
		m_isOpenedGiant = m_isOpenedTower = false;
		RemoveGiantAndTowerList();
	}

	private void Init()
	{
		MakeGiantAndTowerList();
	}

	private void MakeGiantAndTowerList()
	{
		// Only one list exists at a time, so a second call keeps the existing one.
		if (m_GiantAndTowerList != null)
		{
			return;
		}

		m_GiantAndTowerList = GameObjectPool.Pop(m_GiantAndTowerListPrefab, false, m_GiantAndTowerListParentTransform)
			.GetComponent<GiantAndTowerList>();

		m_GiantAndTowerList.SetMode(GiantTowerSelectMode.Default);
		m_GiantAndTowerList.onChangeTab += OnChangeTab;
		m_GiantAndTowerList.onClickGiantListItem += m_GiantPageHandler.OnSelectItem;
		m_GiantAndTowerList.onClickTowerListItem += m_TowerPageHandler.OnSelectItem;
	}

	private void RemoveGiantAndTowerList()
	{
		if (m_GiantAndTowerList == null)
		{
			return;
		}

		// Handlers are detached before the list goes back to the pool, so a reused instance no
		// longer calls into this panel.
		m_GiantAndTowerList.onChangeTab -= OnChangeTab;
		m_GiantAndTowerList.onClickGiantListItem -= m_GiantPageHandler.OnSelectItem;
		m_GiantAndTowerList.onClickTowerListItem -= m_TowerPageHandler.OnSelectItem;
		
		m_GiantAndTowerList.Close();
		GameObjectPool.Push(m_GiantAndTowerList.gameObject);
		m_GiantAndTowerList = null;
	}

	private void ChangePage(GiantTowerTabType type, bool isForced)
	{
		if (type == m_CurrentPageType && isForced == false)
		{
			return;
		}

		m_CurrentPageType = type;
		int index = (int)type;
		// Page objects are indexed by the enum value, so m_Objs_Page must follow the
		// GiantTowerTabType order.
		for (int i = 0; i < m_Objs_Page.Length; ++i)
		{
			m_Objs_Page[i].SetActive((i == index));
		}

		switch (m_CurrentPageType)
		{
			case GiantTowerTabType.Giant:
				// The first visit in an opening runs the full Init and opens the list. Later
				// visits only call ReInit.
				if (m_isOpenedGiant == false)
				{
					m_GiantPageHandler.Init(m_bIsFirstOpen);
					m_GiantAndTowerList.OpenGiantList(0, 0, null);
					m_isOpenedGiant = true;
				}
				else
				{
					m_GiantPageHandler.ReInit();
				}
				break;
			case GiantTowerTabType.Tower:
				if (m_isOpenedTower == false)
				{
					m_TowerPageHandler.Init(m_bIsFirstOpen);
					m_GiantAndTowerList.OpenTowerList(0, 0, null);
					m_isOpenedTower = true;
				}
				else
				{
					m_TowerPageHandler.ReInit();
				}
				break;
			default:
				break;
		}
	}
}
