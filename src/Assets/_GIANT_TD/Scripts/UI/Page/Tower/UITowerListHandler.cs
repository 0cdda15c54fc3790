/*
 * Lists the player's towers for selection or browsing, built on the generic plant character list
 * base. InitList gathers the towers, adding locked ones in Default mode, and sorts them. It then
 * creates one item per tower with marker ids and selection state. Open hides locked items outside
 * Default mode. Awake subscribes to the account tower store so items refresh while the list is
 * active, and OnDestroy removes those subscriptions.
 */
using UnityEngine;

public class UITowerListHandler : UIPlantCharacterListHandler<TowerListItem>
{
    [SerializeField]
    private GameObject m_EmptyObject;
    private bool m_isMakedListAll;

    private void Awake()
    {
        AccountDataStore.instance.towers.newDelegate += NewTowerData;
        AccountDataStore.instance.towers.updateDelegate += UpdateTowerData;
    }
    
    private void OnDestroy()
    {
        if (AccountDataStore.instance != null)
        {
            AccountDataStore.instance.towers.newDelegate -= NewTowerData;
            AccountDataStore.instance.towers.updateDelegate -= UpdateTowerData;
        }
    }
    
    private void NewTowerData(int key, GiantTowerData data)
    {
        // Store events are handled only while this list is active in the hierarchy.
        if (gameObject.activeInHierarchy == false) return;

        // A newly added tower refreshes only the currently selected item, not the whole list.
        if (m_SelectedItem != null)
            m_SelectedItem.UpdateData();
    }

    private void UpdateTowerData(int key, GiantTowerData data)
    {
        if (gameObject.activeInHierarchy == false) return;
		
        for (var i = 0; i < m_ItemsList.Count; i++) {
            m_ItemsList[i].UpdateData();
            m_ItemsList[i].CheckNotification();
        }

        // Reorders the items after every item has been refreshed.
        RearrangeListItem();
    }

    public override void Open(GiantTowerSelectMode mode, int idSelected, System.Collections.Generic.Dictionary<int, int> usedPlants)
    {
        base.Open(mode, idSelected, usedPlants);
        for (int i = 0; i < m_ItemsList.Count; i++)
        {
            // Outside Default mode, locked towers are hidden. In Default mode every item is shown.
            m_ItemsList[i].gameObject.SetActive(m_SelectMode == GiantTowerSelectMode.Default || !m_ItemsList[i].GetTowerData().isLocked);
        }
    }


    protected override void InitList(int idSelected, System.Collections.Generic.Dictionary<int, int> usedPlants)
    {
        var towers = AccountDataStore.instance.GetAllTowerData();

        if (m_SelectMode == GiantTowerSelectMode.Default)
        {
            GiantTowerData[] lockedTower = AccountDataStore.instance.GetLockedTowerDatas();
            towers.AddRange(lockedTower);
        }

        towers.Sort(GiantTowerData.Sort);

        ClearListItem();
        bool firstIndexAdded = false;
        for (int i = 0; i < towers.Count; i++)
        {
            int idTower = towers[i].idTower;
            TowerListItem item = AddListItem(idTower);
            item.SetTowerData(towers[i]);
            // Marker ids are offset by list position and tower id. For example, position 0 for
            // tower 5 gives 62001, 1400005 and 2400001.
            item.SetPurchaseTowerMarker(62001 + i);
            if (firstIndexAdded == false)
            {
                // Only one tower gets the extra 61601 marker: the first one not already in use, or
                // simply the first tower when usedPlants is null.
                if (usedPlants == null || usedPlants.ContainsKey(idTower) == false)
                {
                    item.SetButtonMarker(61601, 1400000 + idTower, 2400001 + i);
                    firstIndexAdded = true;
                }
                else
                    item.SetButtonMarker(1400000 + idTower, 2400001 + i);
                    
            }
            else
                item.SetButtonMarker(1400000 + idTower, 2400001 + i);
            
            switch (m_SelectMode)
            {
                // Default mode evaluates notifications, and Edit mode clears them.
                case GiantTowerSelectMode.Default:
                    item.CheckNotification();
                    break;
                case GiantTowerSelectMode.Edit:
                    item.ResetNotification();
                    break;
            }
            SetSelectAndUsedPlant(m_ItemsDict[idTower], idSelected, usedPlants);
        }

        GoOnTopList();
        // The empty placeholder appears when no tower produced an item.
        m_EmptyObject.SetActive(m_ItemsList.Count <= 0);
    }

    protected override int Sort(TowerListItem data1, TowerListItem data2)
    {
        return data1.CompareTo(data2);
    }
}
