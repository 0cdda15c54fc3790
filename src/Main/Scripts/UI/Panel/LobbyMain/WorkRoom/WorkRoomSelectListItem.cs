/*
 * One selectable choice material in the work room list. It shows the item with a gray mask based
 * on the owned count and forwards clicks to its owner only when at least one is owned.
 */
using System;
using UnityEngine;

public class WorkRoomSelectListItem : MonoBehaviour
{
    #region Params

    [SerializeField]
    RewardItemSlotItem m_RewardItem;
    
    [SerializeField]
    GameObject m_SelectObject;

    [HideInInspector]
    public int id;

    private Action<WorkRoomSelectListItem> m_OnClickItem;

    private bool m_IsEnableCount;

    #endregion

    #region Public Methods

    /// <summary>
    /// Returns itself so calls can chain; the owned count is read once here, so a later change in
    /// stock is not seen until SetData runs again.
    /// </summary>
    public WorkRoomSelectListItem SetData(int idItem, Action<WorkRoomSelectListItem> onClickItem)
    {
        id = idItem;
        m_OnClickItem = onClickItem;

        var count = AccountDataStore.instance.GetItemCount(id);
        m_IsEnableCount = count > 0;

        m_RewardItem.SetItemForGrayMask(id, count);
        m_SelectObject.SetActive(false);

        return this;
    }

    public void SetSelectObject(bool isActivity)
    {
        m_SelectObject.SetActive(isActivity);
    }
    #endregion

    public void OnClickItem()
    {

        // With none owned, the click shows the not-enough-material message and the owner is not
        // told.
        if (m_IsEnableCount == false)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_NOT_ENOUGH_MATERIAL);

            return;
        }

        if (m_OnClickItem != null)
        {
            m_OnClickItem.Invoke(this);
        }
    }
}
