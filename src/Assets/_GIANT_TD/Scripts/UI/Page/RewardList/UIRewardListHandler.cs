/*
 * Shows a list of rewards in pooled slot items, and can first fold core rewards that share an icon
 * into one entry. SetRewards works on a copy of the input and filters it through CheckValidReward.
 * It fills slots in order, reuses existing ones and creates new ones only when the pool is too
 * small. It then hides any leftover slots from an earlier, longer call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIRewardListHandler : MonoBehaviour
{
    [SerializeField]
    private GameObject rewardSlotItemPrefab;
    [SerializeField]
    private RectTransform rewardSlotParent;
    
    private const int MAX_REWARDSLOT_IN_LINE = 4;

    /// <summary>
    /// The pool of created slots only grows. Slots beyond the current reward count are hidden
    /// rather than destroyed.
    /// </summary>
    private List<RewardItemSlotItem> rewardSlotItems = new List<RewardItemSlotItem>();
    
    public void SetRewards(GiantRewardData[] rewards, bool isMergingCore = false)
    {
        var tempRewards = rewards.ToList();
        //if merge core then merge same reward core
        Dictionary<GiantCoreData, int> mergedCores = new Dictionary<GiantCoreData, int>();
        var IsMerged         = false;
        if (isMergingCore == true)
        {
            for (int c = 0; c < tempRewards.Count; c++)
            {
                if (tempRewards[c].type == "core")
                {
                    GiantCoreData core = AccountDataStore.instance.GetCoreData(tempRewards[c].id);
                    // Removing the entry and stepping the index back keeps the loop on the element
                    // that slid into this position.
                    tempRewards.RemoveAt(c);
                    c--;
                    List<GiantCoreData> mergedCoreKeys = mergedCores.Keys.ToList();
                    for (int m = 0; m < mergedCoreKeys.Count; m++)
                    {
                        // A core that matches an already collected key adds one to that key's
                        // count. A merged value counts entries and ignores the original reward
                        // values.
                        if (core.IsSameRewardIcon(mergedCoreKeys[m]))
                        {
                            mergedCores[mergedCoreKeys[m]]++;
                            IsMerged                   = true;
                        }
                    }

                    if (IsMerged == false)
                    {
                        mergedCores.Add(core, 1);
                    }
                    IsMerged = false;
                }
            }
            //add merged cores to reward list
            foreach (KeyValuePair<GiantCoreData, int> c in mergedCores)
            {
                // Merged cores are added after all non-core rewards. For example, gold, coreA,
                // coreA' (same icon) and coreB become gold, coreA x2 and coreB x1.
                tempRewards.Add(new GiantRewardData("core", c.Key.idCore, c.Value));
            }
        }
        var rewardOffset = 0;
        for (var i = 0; i < tempRewards.Count; i++)
        {
            if (CheckValidReward(tempRewards[i]))
            {
                // rewardOffset counts only valid rewards, so slot indices stay contiguous even
                // when invalid rewards are skipped.
                if (rewardOffset >= rewardSlotItems.Count)
                {
                    var slotItem = Giant.Util.MakeItem<RewardItemSlotItem>(rewardSlotItemPrefab, rewardSlotParent);
                    rewardSlotItems.Add(slotItem);
                }
                rewardSlotItems[rewardOffset].SetReward(tempRewards[i]);
                rewardSlotItems[rewardOffset].gameObject.SetActive(true);
                rewardOffset++;
            }
        }

        for (var i = rewardOffset; i < rewardSlotItems.Count; i++)
        {
            rewardSlotItems[i].gameObject.SetActive(false);
        }
    }
    
    private bool CheckValidReward(GiantRewardData reward)
    {
        switch (reward.type)
        {
            case "exp":
            case "gold":
            case "ether":
            case "ethereum":
            case "dungeonToken":
            case "item":
            case "feverStar":
            case "cash":
            case "darkether":
            case "lumber":
            case "cubic":
                // Amount-based types are shown only with a positive amount. The unit types below
                // are always shown, and any other type string is dropped.
                return (reward.value > 0);

            case "giant":
            case "core":
            case "hero":
                return true;
                
            default:
                return false;
        }
    }
}
