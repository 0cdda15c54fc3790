/// <summary>
/// Giant character page that refreshes its sub page data on account giant updates, but only while
/// active in the hierarchy. The handler is subscribed in Awake and removed in OnDestroy, both
/// skipped when the account store is missing. Init(bool) runs the base Init and then reselects the
/// current tab, and item selection is ignored while the page is inactive.
/// </summary>
public class UIBaseDetailGiantPageHandler : UICharacterPageHandler<GiantListItem>
{
    private enum SubPageType
    {
        Giant,
        Skill,
    }

    private enum SubTabType
    {
        Giant,
        Skill,
    }

    private void Awake()
    {
        if (AccountDataStore.instance != null)
            AccountDataStore.instance.giants.updateDelegate += UpdateGiantData;
    }

    private void OnDestroy()
    {
        if (AccountDataStore.instance != null)
            AccountDataStore.instance.giants.updateDelegate -= UpdateGiantData;
    }

    void UpdateGiantData(int key, GiantGiantData data)
    {
        if (!gameObject.activeInHierarchy)
            return;

        UpdateSubPageData();
    }

    public void Init(bool isFade)
    {
        Init();
        SelectTab(m_CurrentTabIndex, true);
    }

    public void ReInit()
    {
        UpdateSubPage();
    }

    // 타 탭으로 이동했다가 다시 페이지값으로.
    public override void OnSelectItem(GiantListItem item)
    {
        if (!gameObject.activeInHierarchy)
            return;

        base.OnSelectItem(item);
    }
}
