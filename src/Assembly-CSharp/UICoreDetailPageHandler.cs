/*
 * Runs the core detail page. While open it holds one pooled CoreList, whose click and long-click
 * events go to the current sub page. Each tab puts the list into its own mode, or hands a target
 * core ID from Init to the sub page. Open must run before Init, because tab selection uses the
 * list. For the component's whole lifetime it listens to the account core inventory and refreshes
 * matching list items.
 */
using UnityEngine;

public class UICoreDetailPageHandler : UICharacterPageHandler<HeroListItem>
{
    [SerializeField] private GameObject m_CoreListPrefab = null;
    [SerializeField] private Transform m_CoreListPrentTransform = null;

    private CoreList m_CoreList = null;

    private int m_IdTargetCore = 0;
    /// <summary>
    /// Last selected tab. It is used for the repeat check and the tab highlight because Init writes
    /// m_CurrentTabIndex directly before selecting.
    /// </summary>
    private int m_OrignIndex = 0;

    private void Awake()
    {
        AccountDataStore.instance.core.inventory.updateDelegate += UpdateCoreData;
    }

    private void OnDestroy ()
    {
        AccountDataStore.instance.core.inventory.updateDelegate -= UpdateCoreData;
    }

    public override void Open()
    {
        base.Open();

        // Reuses the existing list if Open runs again without a Close.
        MakeCoreList();

        // Removing first keeps repeated Open calls from attaching the handlers twice.
        m_CoreList.onClickItem -= OnClickCoreItem;
        m_CoreList.onLongClickItem -= OnLongClickCoreItem;

        m_CoreList.onClickItem += OnClickCoreItem;
        m_CoreList.onLongClickItem += OnLongClickCoreItem;
    }

    public override void Close()
    {
        m_CoreList.onClickItem -= OnClickCoreItem;
        m_CoreList.onLongClickItem -= OnLongClickCoreItem;

        // Returns the list to the pool and nulls the field, so the next Open pops a fresh one.
        GameObjectPool.Push(m_CoreList.gameObject);
        m_CoreList = null;

        base.Close();
    }

    /// <summary>
    /// args => 1. int NormalEnchantTab, 2. int idCore
    /// </summary>
    public void Init(params object[] args)
    {
        // Tab clicks work here even with no hero selected.
        m_IsInitSelectItem = false;

        if (args != null && args.Length >= 1)
        {
            // Arguments are unboxed as int, so a value of another type throws
            // InvalidCastException.
            m_CurrentTabIndex = (int)args[0];
        }

        if (args != null && args.Length >= 2)
        {
            m_IdTargetCore = (int)args[1];
        }

        base.Init();
        // Forced so reopening on the same tab as last time still rebuilds the list and page.
        SelectTab(m_CurrentTabIndex, true);

        // The target core applies to this opening only, and the stored panel values are cleared
        // after use.
        m_IdTargetCore = 0;
        PanelManager.inst.currentPanelData.panelValues = null;
    }

    public CoreListItem GetCoreListItem(int idChar, int evo, int rank, int enchant)
    {
        return m_CoreList.GetCoreListItem(idChar, evo, rank, enchant);
    }

    protected override void SelectTab(int tabIndex, bool isForced)
    {
        if (m_OrignIndex == tabIndex && isForced == false)
            return;

        if (m_SubPageHandlers[m_CurrentTabIndex] != null)
        {
            m_SubPageHandlers[m_CurrentTabIndex].Close();
        }

        m_CurrentTabIndex = tabIndex;
        m_CurrentPageIndex = m_CurrentTabIndex + m_SubTabPageStartIndex;
        m_OrignIndex = tabIndex;

        CheckAndActiveSubPage(m_CurrentPageIndex, true);

        // Info selects the first item. Enchant, evolution and synthesis pass a pending target core
        // to the sub page and otherwise load their base list. Sale loads the sale list.
        switch ((CoreDetailPageSubTabType)tabIndex)
        {
            case CoreDetailPageSubTabType.Info:
                m_CoreList.ClearSelect();
                m_CoreList.Init(CoreListType.Normal);
                m_CoreList.ClickFirstItem();
                break;
            case CoreDetailPageSubTabType.Enchant:
                m_CoreList.ClearSelect();
                if (m_IdTargetCore != 0)
                    InitSelectCore();
                else
                    m_CoreList.Init(CoreListType.CoreEnchantBase);
                break;
            case CoreDetailPageSubTabType.NormalEvolution:
                m_CoreList.ClearSelect();
                if (m_IdTargetCore != 0)
                    InitSelectCore();
                else
                    m_CoreList.Init(CoreListType.CoreEvolutionBase);
                break;
            case CoreDetailPageSubTabType.Synthesis:
                m_CoreList.ClearSelect();
                if (m_IdTargetCore != 0)
                    InitSelectCore();
                else
                    m_CoreList.Init(CoreListType.CoreSynthesisBase);
                break;
            case CoreDetailPageSubTabType.Sale:
                m_CoreList.ClearSelect();
                m_CoreList.Init(CoreListType.Sale);
                break;
            default:
                break;
        }
        m_IdTargetCore = 0;
        ShowSubPage();
    }

    protected override void ShowSubPage()
    {
        if (m_TabButtonGroup != null)
        {
            m_TabButtonGroup.Init(OnClickBtn_Tab);
            m_TabButtonGroup.UpdateSelectTabButtonUI(m_OrignIndex);
        }
        ShowSubPage(m_SubTabPageStartIndex, m_CurrentPageIndex);
        UpdateSubPage();
    }

    /// <summary>
    /// Unlike the base version, this neither activates the page nor bounds-checks the index;
    /// ShowSubPage handles visibility. It passes the current tab and the shared list on every call.
    /// </summary>
    protected override void CheckAndActiveSubPage(int index, bool isActive)
    {
        if (m_SubPageHandlers[index] == null)
        {
            if (!isActive || m_SubPagePrefabs[index] == null)
                return;

            m_SubPageHandlers[index] = Giant.Util.MakeItem<UICharacterSubPageHandler>(m_SubPagePrefabs[index], m_SubPageParentTransform);
        }
        m_SubPageHandlers[index].SetSubPageType(m_OrignIndex);
        m_SubPageHandlers[index].SetCoreList(m_CoreList);
    }

    private void MakeCoreList()
    {
        if (m_CoreList != null)
            return;

        m_CoreList = GameObjectPool.Pop(m_CoreListPrefab, false, m_CoreListPrentTransform, false).GetComponent<CoreList>();
        m_CoreList.ClearPosition();

        m_CoreList.transform.SetAsLastSibling();
    }

    private void UpdateCoreData(int key, GiantCoreData data)
    {
        // Changes to cores not in the current list are ignored. Null data leaves the item as it
        // is.
        if (m_CoreList == null  || m_CoreList.GetCoreListItemById(key) == null)
            return;
        
        if (data != null)
        {
            m_CoreList.GetCoreListItemById(key).UpdateUI();
        }
    }

    private void InitSelectCore()
    {
        // Indexed by tab, not page, and assumes that page already exists.
        m_SubPageHandlers[m_CurrentTabIndex].SetTargetIDCore(m_CoreList, m_IdTargetCore);
    }

}
