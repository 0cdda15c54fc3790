/*
 * Keeps the work icon on this transform in step with the work room. It refreshes when enabled and
 * whenever the work room's updateDelegate fires; it subscribes in Awake and unsubscribes in
 * OnDestroy.
 */
using UnityEngine;

public class WorkingRoomCheckItem : MonoBehaviour
{
    void Awake()
    {
        //작업대 일 경우에 체크 한다.
        if (AccountDataStore.instance.baseData.workRoom != null)
        {
            AccountDataStore.instance.baseData.workRoom.updateDelegate += SlotDelegate;
        }
    }

    void OnDestroy()
    {
        //작업대 일 경우에 체크 한다.
        if (AccountDataStore.instance.baseData.workRoom != null)
        {
            AccountDataStore.instance.baseData.workRoom.updateDelegate -= SlotDelegate;
        }
    }

    void OnEnable()
    {
        UpdateUI();
    }

    private void SlotDelegate(int id, GiantWorkRoomSlot data)
    {
        UpdateUI();
    }

    private void UpdateUI()
    {
        // Hiding first means a refresh never leaves a stale icon. An end time of 0 means nothing
        // is running, so the icon then stays hidden.
        BasePanel.instance.baseWorkingIconLinker.HideWorkingIcon(transform);

        //제작 완료(Work Complete)
        if (AccountDataStore.instance.baseData.isWorkRoomComplete)
        {
            BasePanel.instance.baseWorkingIconLinker.ShowWorkingIcon(transform, 0);
        }
        else
        {
            long endTime = AccountDataStore.instance.baseData.GetWorkRoomEndTime;
            if (endTime != 0)
            {
                BasePanel.instance.baseWorkingIconLinker.ShowWorkingIcon(transform, endTime);
            }   
        }
    }
}
