/*
 * Lists hot-time buff rows in a reusable scroll list: first the in-progress events from the
 * account's buff event table, then the reserved buffs, with the rows scaling in one after another.
 * Clicking a row hides the list and opens a detail popup; closing that popup shows the list again
 * and rebuilds it. Rows report when their time ends, and the first such report after each Show
 * rebuilds the list.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using STExtensions;

public class HotTimePopup : PopupUI
{
    /// <summary>
    /// Rows from the latest build, kept so their tweens can be killed before the scroll rect
    /// recycles them.
    /// </summary>
    readonly List<Item_HotTimeList> m_HotTimeList = new List<Item_HotTimeList>();

    [SerializeField] Item_HotTimeList m_HotTimeItemPrefab = null;
    [SerializeField] STScrollRect m_ScrollRect = null;
    [SerializeField] HotTimeDetailPopup m_HotTimeDetailPrefab = null;

    /// <summary>
    /// Cleared by Show; after the first end-time report, later reports are ignored until the next
    /// Show.
    /// </summary>
    bool m_UpdateOnce = false;

    public override void Show(params object[] values)
    {
        base.Show(values);

        m_UpdateOnce = false;

        UpdateUI();

        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);

        Clear();
        
        CompleteHideAnimation();
    }

    void OnEndTimeAction()
    {
        if (m_UpdateOnce)
            return;

        m_UpdateOnce = true;
        UpdateUI();
    }

    void OnClickItemAction(Item_HotTimeList item)
    {
        GlobalPopupManager.Inst.ShowPopup<HotTimeDetailPopup>(
            m_HotTimeDetailPrefab,
            item,
            new System.Action(OnCloseDetailPopup)
        );

        m_ScrollRect.gameObject.SetActive(false);
    }

    void OnCloseDetailPopup()
    {
        m_ScrollRect.gameObject.SetActive(true);

        UpdateUI();
    }

    void UpdateUI()
    {
        Clear();

        foreach (var item in AccountDataStore.instance.m_BuffEventDic)
        {
            if (item.Value.isProgress == false)
                continue;

            // One row per buff entry, so an event with three entries yields three rows sharing the
            // same event data.
            foreach (var data in item.Value.buff)
            {
                Item_HotTimeList newItem = m_ScrollRect.GetReuseItem<Item_HotTimeList>(m_HotTimeItemPrefab);
                newItem.SetData(item.Value, data, OnClickItemAction, OnEndTimeAction);

                m_HotTimeList.Add(newItem);
            }
        }

        var oreBuffList = AccountDataStore.instance.GetReservedBuff();

        // Reserved buffs are not filtered by isProgress the way the event table entries are.
        foreach (var buff in oreBuffList)
        {
            foreach (var data in buff.buff)
            {
                Item_HotTimeList newItem = m_ScrollRect.GetReuseItem<Item_HotTimeList>(m_HotTimeItemPrefab);
                newItem.SetData(buff, data, OnClickItemAction, OnEndTimeAction);

                m_HotTimeList.Add(newItem);
            }
        }

        StartAnimation();
    }

    void StartAnimation()
    {
        for (int i = 0; i < m_HotTimeList.Count; ++i)
            m_HotTimeList[i].transform.SetLocalScaleX(0f);

        // Staggered scale-in: row i waits i × 0.08 s, so the fourth row (i = 3) starts at 0.24 s
        // and is full width at 0.39 s.
        for (int i = 0; i < m_HotTimeList.Count; ++i)
            m_HotTimeList[i].transform.DOScaleX(1f, 0.15f).SetDelay(i * 0.08f);
    }

    void Clear()
    {
        // Kills tweens without completing them, so a pending delayed scale-in from an earlier
        // build stops before the row is reused.
        for (int i = 0; i < m_HotTimeList.Count; ++i)
            m_HotTimeList[i].transform.DOKill(false);

        m_HotTimeList.Clear();

        m_ScrollRect.Clear();
    }

    public void OnClickBtnOK()
    {
        Hide();
    }
}
