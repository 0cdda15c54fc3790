/*
 * Keeps a list of giant items in step with the account's giant data and with the DarkEther player
 * field. Awake subscribes to giant updates and registers for DarkEther changes, and OnDestroy
 * undoes both. InitList rebuilds the items in sorted order, gives each a button marker, and sets
 * its notification state from the current select mode. A giant update refreshes the matching item,
 * rechecks every item's notifications and re-sorts the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGiantListHandler : UIPlantCharacterListHandler<GiantListItem>, IPlayerDataField
{
    private void Awake() {
        AccountDataStore.instance.giants.updateDelegate += UpdateGiantData;
        PlayerDataStore.RegisterCallback(PlayerDataFieldType.DarkEther, this);
    }

    private void OnDestroy() {
        // The null check on the store instance keeps teardown from throwing when the store is
        // already gone.
        if (AccountDataStore.instance != null)
            AccountDataStore.instance.giants.updateDelegate -= UpdateGiantData;
        PlayerDataStore.UnregisterCallback(PlayerDataFieldType.DarkEther, this);
    }

    public void UpdateData(PlayerDataFieldType type, string data) {
        // Only Default mode rechecks notifications on a DarkEther change; Edit mode leaves them as
        // they are.
        if (m_SelectMode == GiantTowerSelectMode.Default) {
            CheckNotification();
        }
    }

    private void UpdateGiantData(int key, GiantGiantData data) {
        // Updates are skipped while the list is hidden, so an inactive list can hold stale item
        // data.
        if (!gameObject.activeInHierarchy) return;

        if (m_ItemsDict.ContainsKey(key)) {
            m_ItemsDict[key].UpdateData();
        }

        CheckNotification();
        RearrangeListItem();
    }

    private void CheckNotification() {
        for (int i = 0; i < m_ItemsList.Count; i++) {
            m_ItemsList[i].CheckNotification();
        }
    }

    protected override void InitList(int idSelected, Dictionary<int, int> usedPlants)
    {
        var allGiantData = AccountDataStore.instance.GetAllGiantData();

        allGiantData.Sort(GiantGiantData.Sort);

        ClearListItem();

        var isUseButtonMarker = false;
        for (var i = 0; i < allGiantData.Count; i++) {
            var idGiant = allGiantData[i].idGiant;
            var giantListItem = AddListItem(idGiant);
            giantListItem.SetGiantData(allGiantData[i]);

            // Only the first giant not found in usedPlants gets the extra 61501 marker; if
            // usedPlants is null, that is the item at index 0. For example, giant 5 at index 0
            // gets markers 61501, 1300005 and 2300001.
            if (!isUseButtonMarker && (usedPlants == null || !usedPlants.ContainsKey(idGiant))) {
                giantListItem.SetButtonMarker(61501, 1300000 + idGiant, 2300001 + i);
                isUseButtonMarker = true;
            } else {
                giantListItem.SetButtonMarker(1300000 + idGiant, 2300001 + i);
            }

            // Edit mode clears notifications; any other mode leaves them unchanged.
            switch (m_SelectMode) {
                case GiantTowerSelectMode.Default:
                    giantListItem.CheckNotification();
                    break;
                case GiantTowerSelectMode.Edit:
                    giantListItem.ResetNotification();
                    break;
            }
            SetSelectAndUsedPlant(giantListItem, idSelected, usedPlants);
        }

        GoOnTopList();
    }

    protected override int Sort(GiantListItem data1, GiantListItem data2) {
        return data1.CompareTo(data2);
    }
}
