/*
 * Lists PvP log entries in a scroll view. InitUI first clears the old rows, then chooses the
 * attack or defense log, toggles the empty message and creates one pooled row per entry. It keeps
 * each row so that Clear can reset every row before clearing the scroll rect.
 */
using System.Collections.Generic;
using UnityEngine;
using Giant;

public class UIPvpHistoryPageHandler : MonoBehaviour
{
    [SerializeField] private STScrollRect m_ScrollRect;
    [SerializeField] private PvpHistoryListItem m_PvpHistoryListItemPrefab;
    [SerializeField] private STText m_TextEmpty;
    [SerializeField] private GameObject m_EmptyObject;
    private List<PvpHistoryListItem> m_ListItem = new List<PvpHistoryListItem>();

    public void InitUI(bool isAttackTab)
    {
        Clear();

        GiantList<PvpUserLog> logList;

        if (isAttackTab)
        {
            logList = AccountDataStore.instance.pvpLog.battleLog;
        }
        else
        {
            logList = AccountDataStore.instance.pvpLog.defenseLog;
            // Opening the defense tab records the revenge notice time, but only when a notice is
            // pending.
            if (AccountDataStore.instance.pvpLog.CheckRevengeNoti())
            {
                AccountDataStore.instance.pvpLog.SaveRevengeNotiTime();
            }
        }

        if (logList.Count == 0)
        {
            m_EmptyObject.SetActive(true);
            // The empty message text differs between the attack and defense tabs.
            m_TextEmpty.text = Datatable.Inst.GetUIText(isAttackTab ? UITextEnum.PVP_NONE_LOG : UITextEnum.PVP_NONE_LOG_DEFEND);
        }
        else
        {
            m_EmptyObject.SetActive(false);
        }

        for (int i = 0; i < logList.Count; i++)
        {
            //Create
            var newItem = m_ScrollRect.GetReuseItem<PvpHistoryListItem>(m_PvpHistoryListItemPrefab);
            newItem.InitData(logList[i], isAttackTab);
            m_ListItem.Add(newItem);
        }
    }

    public void Clear()
    {
        //Delete
        for (int i = 0; i < m_ListItem.Count; i++)
        {
            // Each row is reset before the scroll rect is cleared, so reused rows start from a
            // blank state.
            m_ListItem[i].Clear();
        }
        m_ListItem.Clear();

        m_ScrollRect.Clear();
    }
}
