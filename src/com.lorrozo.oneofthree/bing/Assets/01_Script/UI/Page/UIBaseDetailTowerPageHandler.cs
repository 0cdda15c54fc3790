/// <summary>
/// Tower counterpart of the giant page. It subscribes to account tower updates from Awake to
/// OnDestroy when the store exists, refreshes sub page data only while active, reselects the
/// current tab after Init, and ignores item selection while the object is inactive.
/// </summary>
public class UIBaseDetailTowerPageHandler : UICharacterPageHandler<TowerListItem>
{
    private void Awake()
    {
        if (AccountDataStore.instance != null)
            AccountDataStore.instance.towers.updateDelegate += UpdateTowerData;
    }

    private void OnDestroy()
    {
        if (AccountDataStore.instance != null)
            AccountDataStore.instance.towers.updateDelegate -= UpdateTowerData;
    }

    void UpdateTowerData(int key, GiantTowerData data)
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
    public override void OnSelectItem(TowerListItem item)
    {
        if (!gameObject.activeInHierarchy)
            return;

        base.OnSelectItem(item);
    }
}
