/*
 * Lays out a strip of pooled RewardItemSlotItem icons, one per reward, shrunk to 0.65 scale.
 * Release restores each icon to scale 1 before pushing it back, so other users of the pool get it
 * at full size.
 */
using STExtensions;
using System.Collections.Generic;
using UnityEngine;

public class RewardSlotsItem : MonoBehaviour
{
    private const float ITEMSLOTITEM_SCALE = 0.65f;

    [SerializeField]
    private GameObject m_RewardItemPrefab;

    private Transform m_transformRef;

    private List<RewardItemSlotItem> m_RewardItemList = new List<RewardItemSlotItem>();

    private void Awake()
    {
        m_transformRef = transform;
    }

    public void SetRewards(List<GiantRewardData> rewards)
    {
        // Null or empty lists change nothing; otherwise the new slots are appended to any still
        // held, so call Release first to replace them.
        if (rewards == null || rewards.Count <= 0)
            return;

        for (int i = 0; i < rewards.Count; ++i)
        {
            RewardItemSlotItem slotItem = GameObjectPool.Pop(m_RewardItemPrefab, false, m_transformRef, false).GetComponent<RewardItemSlotItem>();

            slotItem.rectTransformRef.SetLocalScaleXY(ITEMSLOTITEM_SCALE);

            slotItem.SetReward(rewards[i], true);

            m_RewardItemList.Add(slotItem);
        }
    }

    public void Release()
    {
        for (int i = 0; i < m_RewardItemList.Count; ++i)
        {
            m_RewardItemList[i].rectTransformRef.SetLocalScaleXY(1.0f);

            GameObjectPool.Push(m_RewardItemList[i].gameObject);
        }

        m_RewardItemList.Clear();
    }
}
