/*
 * Shows a match reward popup in two phases. On Show, the pending rewards are scanned to total the
 * arena point and grade changes, which are handed to a result item for a three-second animation. A
 * delayed call then lays out one slot per integrated reward, skipping arena points.
 * m_IsShowAnimation tracks the phase: the close button skips the animation while it is set and
 * hides the popup once it is clear. Hide returns the slots to the pool so the next showing starts
 * empty.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ArenaRewardPopup : PopupUI
{
    [SerializeField]
    private STPrefabGenerator m_RewardItemPrefabGenerator = null;

    [SerializeField]
    private GameObject m_RewardItemSlotItemPrefab;

    [SerializeField]
    private Transform m_RewardItemParentTransform;

    /// <summary>
    /// True from the start of the result animation until ShowItems has run; it decides whether the
    /// close button skips ahead or closes.
    /// </summary>
    private bool m_IsShowAnimation;

    private List<RewardItemSlotItem> m_RewardItems = new List<RewardItemSlotItem>();

    private PvpResultItem m_PvpResultItem;
    
    /// <summary>
    /// The raw reward list taken at show time; ShowItems uses only its length to decide whether
    /// there is anything to lay out.
    /// </summary>
    private GiantRewardData[] m_Rewards;

    private Tween m_WaitingTween;

    public override void Show(params object[] values)
    {
        base.Show(values);
        ShowPopup();
        CompleteShowAnimation();
    }

    /// <summary>
    /// Slots are pushed back to the pool and the list is cleared, so reopening does not stack a
    /// second set of slots on the old ones.
    /// </summary>
    public override void Hide(params object[] values)
    {
        base.Hide(values);

        for (int i = 0; i < m_RewardItems.Count; i++)
        {
            GameObjectPool.Push(m_RewardItems[i].gameObject);
        }
        m_RewardItems.Clear();

        CompleteHideAnimation();
    }

    /// <summary>
    /// During the animation this stops it and shows the items at once, and it kills the pending
    /// delayed call so ShowItems does not run a second time and duplicate the slots.
    /// </summary>
    public void OnClickCloseButton()
    {
        if (m_IsShowAnimation == true)
        {
            m_PvpResultItem.StopAnimation();
            ShowItems();

            if (m_WaitingTween != null)
            {
                m_WaitingTween.Kill();
            }
        }
        else
        {
            Hide();
        }
    }

    private void ShowPopup()
    {
        m_Rewards = AccountDataStore.instance.GetRewardDataList();
        m_PvpResultItem = m_RewardItemPrefabGenerator.Get<PvpResultItem>();

        int arenaPoint = 0;
        int arenaGrade = 0;

        // Entries of the same type are summed: two arenaPoint rewards of 10 and -4 give 6. Other
        // types do not count toward these totals.
        for (int i = 0; i < m_Rewards.Length; i++)
        {
            var rewardData = m_Rewards[i];

            switch(m_Rewards[i].type)
            {
                case "arenaPoint":
                    arenaPoint += rewardData.value;
                    break;
                case "arenaGrade":
                    arenaGrade += rewardData.value;
                    break;
            }
        }

        m_IsShowAnimation = true;
        // The first argument flags a gain, so a total of 0 counts as a gain and -4 as a loss; 3 is
        // passed along with the delay used below.
        m_PvpResultItem.SetArenaData(arenaPoint >= 0, arenaPoint, arenaGrade, 0, 3);

        // Lays out the reward slots once the three-second animation has had time to play; the
        // reference is cleared afterwards so a later close does not act on a spent tween.
        m_WaitingTween = DOVirtual.DelayedCall(3f, delegate()
                         {
                            ShowItems();
                            m_WaitingTween = null;
                         });
    }

    private void ShowItems()
    {
        List<GiantRewardData> rewards0 = new List<GiantRewardData>();
        AccountDataStore.instance.GetIntegratedRewardDataList(ref rewards0);

        // With no raw rewards, nothing is laid out, but the flag still clears so the next close
        // hides the popup.
        if (m_Rewards.Length < 1)
        {
            m_IsShowAnimation = false;
            return;
        }

        for (int i = 0; i < rewards0.Count; i++)
        {
            // Arena points are already shown by the result animation, so they get no slot of their
            // own.
            if (rewards0[i].type != "arenaPoint")
            {
                var rewardItem = GameObjectPool.Pop(m_RewardItemSlotItemPrefab, false, m_RewardItemParentTransform).GetComponent<RewardItemSlotItem>();
                rewardItem.SetReward(rewards0[i], true);

                m_RewardItems.Add(rewardItem);
            }
        }

        m_IsShowAnimation = false;
    }

}
