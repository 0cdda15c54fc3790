/*
 * Shows one slot per newbie attendance table entry, with a countdown to the server end time. Slots
 * below the claim count are complete, the slot at the claim count is open, and later slots are
 * normal. Slots are popped from GameObjectPool on Show and pushed back on Hide, so each Show
 * rebuilds the list from empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyAttendanceEventPopup : PopupUI
{
    private readonly List<DailyAttendanceEventSlotItem> m_DailyAttendaceItemList = new List<DailyAttendanceEventSlotItem>();

    [SerializeField]
    private GameObject m_DailyAttendanceItemPrefab;

    [SerializeField]
    private Transform m_ItemSlotParent;

    [SerializeField]
    private STText m_TextTitle;

    [SerializeField]
    private TimeTextLinker m_TimeTextLinker;

    public override void Show(params object[] values)
    {
        base.Show(values);
        ShowPopup();
        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        Clear();
	    CompleteHideAnimation();
    }

    private void Clear()
    {
        for (int i = 0; i < m_DailyAttendaceItemList.Count; ++i)
        {
            GameObjectPool.Push(m_DailyAttendaceItemList[i].gameObject);
        }
        // Emptying the list after returning the objects keeps a later Hide from pushing the same
        // objects again.
        m_DailyAttendaceItemList.Clear();
    }

    private void ShowPopup()
    {
        // A negative claim count is treated as zero.
        int last = (AccountDataStore.instance.attendCheck.claim > 0) ? AccountDataStore.instance.attendCheck.claim : 0;
        for (int i = 0; i < last; ++i)
        {
            var item = GameObjectPool.Pop(m_DailyAttendanceItemPrefab, false, m_ItemSlotParent).GetComponent<DailyAttendanceEventSlotItem>();
            item.SetData(i, DailyAttendanceItemState.DailyAttendanceStateComplete);
            m_DailyAttendaceItemList.Add(item);
        }
        // The open slot is added unconditionally; e.g. a claim of 3 with 7 table entries gives
        // slots 0 to 2 complete, 3 open and 4 to 6 normal.
        var cur = GameObjectPool.Pop(m_DailyAttendanceItemPrefab, false, m_ItemSlotParent).GetComponent<DailyAttendanceEventSlotItem>();
        cur.SetData(last, DailyAttendanceItemState.DailyAttendanceStateOpen);
        m_DailyAttendaceItemList.Add(cur);

        // Starts after the open slot so that no index is filled twice.
        for (int i = last + 1; i < Datatable.Inst.dtNewbieAttend.Count; ++i)
        {
            var item = GameObjectPool.Pop(m_DailyAttendanceItemPrefab, false, m_ItemSlotParent).GetComponent<DailyAttendanceEventSlotItem>();
            item.SetData(i, DailyAttendanceItemState.DailyAttendanceStateNormal);
            m_DailyAttendaceItemList.Add(item);
        }

        m_TimeTextLinker.SetTextFormat(Datatable.Inst.GetUIText(UITextEnum.COMMON_FORMAT_TIME_LEFT_0));
        m_TimeTextLinker.SetServerEndTime(AccountDataStore.instance.attendCheck.endTime);
    }
}
