/*
 * Keeps the base panel's working icon on this object in step with the hall's upgrade state. It
 * subscribes to the hall's update delegate from Awake to OnDestroy and also refreshes whenever it
 * is enabled.
 */
using UnityEngine;

public class HallCheckItem : MonoBehaviour
{
    private void Awake()
    {
        AccountDataStore.instance.hall.m_UpdateDelegate += UpdateDelegate;
    }

    private void OnDestroy()
    {
        AccountDataStore.instance.hall.m_UpdateDelegate -= UpdateDelegate;
    }

    private void OnEnable()
    {
        UpdateUI();
    }

    private void UpdateDelegate()
    {
        UpdateUI();
    }

    /// <summary>
    /// The icon is always hidden first. It then shows plainly if the hall is complete, or with the
    /// upgrade time if one is set, and otherwise stays hidden.
    /// </summary>
    private void UpdateUI()
    {
        BasePanel.instance.baseWorkingIconLinker.HideWorkingIcon(transform);
        if(AccountDataStore.instance.hall.IsComplete())
        {
            BasePanel.instance.baseWorkingIconLinker.ShowWorkingIcon(transform);
        }
        else
        {
            long updateTime = AccountDataStore.instance.hall.upgradeTime;
            if (updateTime != 0)
            {
                BasePanel.instance.baseWorkingIconLinker.ShowWorkingIcon(transform, updateTime);
            }
        }
    }
}
