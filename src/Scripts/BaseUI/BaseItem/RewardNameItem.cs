/*
 * Shows a reward's icon, with the system resource background enabled, and its name text in one
 * scroll list row.
 */
using UnityEngine;



public class RewardNameItem : STScrollRectItem
{
    [SerializeField]
    private RewardItemSlotItem m_RewardItemSlotItem;

    [SerializeField]
    private STText m_NameText;

    public void SetReward(GiantRewardData rewardData)
    {
        m_RewardItemSlotItem.SetReward(rewardData, true);
        m_NameText.text = rewardData.name;
    }
}
