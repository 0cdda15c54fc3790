/*
 * Drives a tabbed character page whose sub pages sit in one array, where a tab index plus
 * m_SubTabPageStartIndex gives the page index. Selecting a tab creates the page from its prefab if
 * needed and activates it. It then hides the other pages from the start index on and pushes the
 * selected item and callbacks into the active page. Core list clicks and target changes go only to
 * the current page. A page index of -1 means no page is showing, and every forwarding method
 * range-checks it, so calls made before a tab is chosen do nothing.
 */
using UnityEngine;

public class UICharacterPageHandler<T> : MonoBehaviour where T : CharListItem
{
    [SerializeField] protected Transform m_SubPageParentTransform = null;
    [SerializeField] protected UICharacterSubPageHandler[] m_SubPageHandlers = null;
    [SerializeField] protected GameObject[] m_SubPagePrefabs = null;
    /// <summary>
    /// Offset from tab index to page index. For example, with a start of 2, tab 1 shows page 3.
    /// Pages below this index are never shown or hidden by tab switching.
    /// </summary>
    [SerializeField] protected int m_SubTabPageStartIndex;
    [SerializeField] protected TabButtonGroup m_TabButtonGroup = null;
    [SerializeField] protected GameObject[] m_SubTabNotiObjs = null;

    protected int m_CurrentTabIndex = 0;
    protected int m_CurrentPageIndex;

    /// <summary>
    /// While true, tab clicks are ignored until an item has been selected.
    /// </summary>
    protected bool m_IsInitSelectItem = true;
    protected T m_SelectedItem = null;
    protected int m_CurrentItemID = 0;

    public int currentTabIndex { get { return m_CurrentTabIndex; } }
    public int currentPageIndex { get { return m_CurrentPageIndex; } }
    public int currentItemID { get { return m_CurrentItemID; } }

    /// <summary>
    /// Hides every existing sub page and sets the page index to -1, so nothing receives data until
    /// a tab is selected.
    /// </summary>
    public void Init()
    {
        m_SelectedItem = null;

        CloseTab();
    }

    public virtual void Open()
    {
    }

    /// <summary>
    /// Lets each created sub page release its content and sets the tab back to 0. The page index
    /// and active states are left unchanged.
    /// </summary>
    public virtual void Close()
    {
        for (int i = 0; i < m_SubPageHandlers.Length; i++)
        {
            if (m_SubPageHandlers[i] != null)
            {
                m_SubPageHandlers[i].Close();
            }
        }
        m_CurrentTabIndex = 0;
    }

    /// <summary>
    /// The item is stored before UpdateSubPage so the active page receives the new selection rather
    /// than the old one.
    /// </summary>
    public virtual void OnSelectItem(T item)
    {
        m_SelectedItem = item;

        UpdateSubPage();

        m_CurrentItemID = m_SelectedItem.GetID();
    }

    public virtual void OnClickCoreItem(CoreList list, CoreListItem item)
    {
        OnClickCoreListItem(list, item);
    }

    public virtual void OnLongClickCoreItem(CoreList list,CoreListItem item)
    {
        OnClickLongCoreListItem(list, item);
    }

    public void OnClickBtn_Tab(int tabIndex)
    {
        if (m_IsInitSelectItem && m_SelectedItem == null)
            return;

        SelectTab(tabIndex, false);
    }

    /// <summary>
    /// Clicking the already current tab is skipped unless forced. Init-style callers force it so
    /// the page is rebuilt.
    /// </summary>
    protected virtual void SelectTab(int tabIndex, bool isForced)
    {
        if (m_CurrentTabIndex == tabIndex && isForced == false)
            return;

        m_CurrentTabIndex = tabIndex;
        m_CurrentPageIndex = m_CurrentTabIndex + m_SubTabPageStartIndex;

        CheckAndActiveSubPage(m_CurrentPageIndex, true);

        ShowSubPage();
    }

    protected virtual void CloseTab()
    {
        for (int i = 0; i < m_SubPageHandlers.Length; i++)
        {
            if (m_SubPageHandlers[i] != null)
            {
                m_SubPageHandlers[i].gameObject.SetActive(false);
            }
        }
        m_CurrentPageIndex = -1;
    }

    /// <summary>
    /// Rebinds the tab callback and highlight on every call, then shows only the active page and
    /// refreshes its data.
    /// </summary>
    protected virtual void ShowSubPage()
    {
        if (m_TabButtonGroup != null)
        {
            m_TabButtonGroup.Init(OnClickBtn_Tab);
            m_TabButtonGroup.UpdateSelectTabButtonUI(m_CurrentTabIndex);
        }

        ShowSubPage(m_SubTabPageStartIndex, m_CurrentPageIndex);

        UpdateSubPage();
    }

    protected void ShowSubPage(int startPageIndex, int activePageIndex)
    {
        // Starts at startPageIndex, so pages before it keep their current visibility. Unity's null
        // check skips pages that were never created.
        for (int i = startPageIndex; i < m_SubPageHandlers.Length; i++)
        {
            if (m_SubPageHandlers[i])
            {
                m_SubPageHandlers[i].gameObject.SetActive(i == activePageIndex);
            }
        }
    }

    /// <summary>
    /// Pushes the selected item, which may be null so the page resets, and reattaches all three
    /// callbacks each time the page is refreshed.
    /// </summary>
    protected virtual void UpdateSubPage()
    {
        if (m_CurrentPageIndex < 0 || m_CurrentPageIndex >= m_SubPageHandlers.Length)
            return;

        m_SubPageHandlers[m_CurrentPageIndex].SetData(m_SelectedItem);

        m_SubPageHandlers[m_CurrentPageIndex].SetOnClickEmptySlotItem(OnClickEmptySlot);
        m_SubPageHandlers[m_CurrentPageIndex].SetOnClickSwapTargetSlotItem(OnClickEquipSwapTargetSlot);
        m_SubPageHandlers[m_CurrentPageIndex].SetOnClearSwapTarget(OnClearSwapTarget);
    }

    protected virtual void CloseSubPage()
    {
        if (m_CurrentPageIndex < 0 || m_CurrentPageIndex >= m_SubPageHandlers.Length)
            return;
        m_SubPageHandlers[m_CurrentPageIndex].gameObject.SetActive(false);
        m_CurrentPageIndex = -1;
    }

    protected virtual void SetTargetSelected(bool value)
    {
        if (m_CurrentPageIndex < 0 || m_CurrentPageIndex >= m_SubPageHandlers.Length)
            return;

        m_SubPageHandlers[m_CurrentPageIndex].SetTargetSelected(value);
    }

    protected virtual void UpdateSubPageData()
    {
        if (m_CurrentPageIndex < 0 || m_CurrentPageIndex >= m_SubPageHandlers.Length)
            return;

        m_SubPageHandlers[m_CurrentPageIndex].UpdateData();
    }

    protected virtual void OnClearSwapTarget()
    {
    }

    protected virtual void OnClickEmptySlot()
    {

    }

    protected virtual void OnClickEquipSwapTargetSlot(int idSrcHero, int idTargetHero)
    {

    }

    /// <summary>
    /// Creates a page lazily, only when it is being activated and its slot has a prefab. Asking to
    /// deactivate a page that was never created does nothing, and so does an index past the array.
    /// </summary>
    protected virtual void CheckAndActiveSubPage(int index, bool isActive)
    {
        if(index >= m_SubPageHandlers.Length)
        {
            return;
        }

        if (m_SubPageHandlers[index] == null)
        {
            if (!isActive || m_SubPagePrefabs[index] == null)
                return;
            MakeSubPage(index);
        }

        m_SubPageHandlers[index].gameObject.SetActive(isActive);
    }

    protected virtual void MakeSubPage(int index)
    {
        m_SubPageHandlers[index] = Giant.Util.MakeItem<UICharacterSubPageHandler>(m_SubPagePrefabs[index], m_SubPageParentTransform);
    }

    /// <summary>
    /// Forwards a core list click to the visible page only; with no page showing the click is
    /// dropped.
    /// </summary>
    protected void OnClickCoreListItem(CoreList list, CoreListItem item)
    {
        if (m_CurrentPageIndex < 0 || m_CurrentPageIndex >= m_SubPageHandlers.Length)
            return;
        m_SubPageHandlers[m_CurrentPageIndex].OnClickCoreItem(list, item);
    }

    protected void OnClickLongCoreListItem(CoreList list, CoreListItem item)
    {
        if (m_CurrentPageIndex < 0 || m_CurrentPageIndex >= m_SubPageHandlers.Length)
            return;

        m_SubPageHandlers[m_CurrentPageIndex].OnLongClickCoreItem(list, item);
    }

    protected void OnClickSwapHeroTargetItem(HeroListItem item)
    {
        if (m_CurrentPageIndex < 0 || m_CurrentPageIndex >= m_SubPageHandlers.Length)
            return;

        m_SubPageHandlers[m_CurrentPageIndex].SetSwapTargetHeroData(item);
    }
}
