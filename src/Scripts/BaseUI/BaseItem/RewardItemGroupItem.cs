/*
 * Builds one tier group of a reward list. The tier label and two tinted images come from
 * minItemTier. The scroll rect is then refilled with reusable slot items for each reward whose
 * item tier lies between the min and max, plus non-item rewards when isShowEtc is set.
 */
using AL;
using System.Collections.Generic;
using UnityEngine;

public class RewardItemGroupItem : MonoBehaviour
{
    [SerializeField]
    private STText m_TierText;

    [SerializeField]
    private STImage m_DecorationImage;

    [SerializeField]
    private STImage m_BackgroundImage;

    [SerializeField]
    private STScrollRect m_ScrollRect;

    [SerializeField]
    private RewardItemSlotItem m_RewardItemPrefab;

    public void SetData(int minItemTier, int maxItemTier, bool isShowEtc, List<GiantRewardData> rewardList)
    {
        // Only tiers 1 to 6 get a label; anything else shows no text and is colored as tier 1,
        // though the raw min is still used for filtering.
        int itemTier = minItemTier;

        if (itemTier <= 0 || itemTier > 6)
        {
            itemTier = 1;

            m_TierText.text = string.Empty;
        }
        else
        {
            m_TierText.text = Datatable.Inst.GetUIText(UITextEnum.UNKOWN1600 + itemTier);
        }

        // Tier 3, for example, gives ItemTier01 + 2 and ItemTier01Darker + 2, so the color enums
        // must keep the six tiers in consecutive order.
        m_DecorationImage.colorType = (ColorType)((int)ColorType.ItemTier01 + itemTier - 1);
        m_BackgroundImage.colorType = (ColorType)((int)ColorType.ItemTier01Darker + itemTier - 1);

        SetRewards(minItemTier, maxItemTier, isShowEtc, rewardList);
    }

    public void Release()
    {
        m_ScrollRect.Clear();
    }

    private void SetRewards(int minItemTier, int maxItemTier, bool isShowEtc, List<GiantRewardData> rewardList)
    {
        m_ScrollRect.Clear();

        if (rewardList != null)
        {
            for (int iCount = 0; iCount < rewardList.Count; ++iCount)
            {
                if (rewardList[iCount].type != "item")
                {
                    if (isShowEtc)
                    {
                        AddItem(rewardList[iCount]);
                    }

                    continue;
                }

                int itemTier = Datatable.Inst.GetItemTier(rewardList[iCount].id);

                if (itemTier >= minItemTier && itemTier <= maxItemTier)
                {
                    AddItem(rewardList[iCount]);
                }
            }
        }

        m_ScrollRect.ScrollToFirst();
    }

    private void AddItem(GiantRewardData reward)
    {
        m_ScrollRect.GetReuseItem<RewardItemSlotItem>(m_RewardItemPrefab, null).SetReward(reward, true);
    }
}
