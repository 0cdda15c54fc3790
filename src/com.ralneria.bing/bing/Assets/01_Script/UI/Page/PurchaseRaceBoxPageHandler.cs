/*
 * Lists one reused row per race box chest the account holds. Each row's callback rebuilds the
 * whole list and then calls the tab-change action passed to Open.
 */
using System;
using UnityEngine;

public class PurchaseRaceBoxPageHandler : MonoBehaviour
{
    [SerializeField]
    STScrollRect m_Rect_ScrollView;
    [SerializeField]
    PurchaseRaceBoxItem m_PurchaseRaceBoxItemPrefab;

    Action m_OnChangeTab;

    public void Open(Action onChangeTab)
    {
        m_OnChangeTab = onChangeTab;
        Reload();
        gameObject.SetActive(true);
    }

    void Reload()
    {
        m_Rect_ScrollView.Clear();

        // A count of zero leaves the scroll view empty.
        int count = AccountDataStore.instance.groupBattleChest.Count;
        for (int i = 0; i < count; ++i)
        {
            var item = m_Rect_ScrollView.GetReuseItem<PurchaseRaceBoxItem>(m_PurchaseRaceBoxItemPrefab);
            item.SetData(i, () =>
            {
                Reload();
                m_OnChangeTab?.Invoke();
            });
        }
    }
}
