/*
 * Reveals a single reward slot in step with an animation. Show registers the animation event
 * handler. ShowPopup then takes a slot from the pool, fills it from the GiantRewardData and keeps
 * it inactive. The "ShowItemIcon" event activates the slot. The show completes when the animation
 * item finishes. Hide resets the animation and returns the slot to the pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardRaceBoxPopup : PopupUI
{
    [SerializeField] STAnimationItem m_AnimationItem;
    [SerializeField] RectTransform   m_ItemSlotParent;
    [SerializeField] GameObject      m_RewardItemSlotItemPrefab;

    RewardItemSlotItem m_RewardSlotItem;

    public override void Show(params object[] values)
    {
        base.Show(values);
        m_AnimationItem.SetOnAnimationEventAction(OnAnimationEvent);

        if (values != null && values.Length >= 1)
        {
            ShowPopup((GiantRewardData)values[0]);
        }
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        HidePopup();
    }

    private void ShowPopup(GiantRewardData reward)
    {
        m_AnimationItem.SetOnCompleteAction(OnCompleteAnimationItem);

        m_RewardSlotItem = GameObjectPool.Pop(m_RewardItemSlotItemPrefab, false, m_ItemSlotParent).GetComponent<RewardItemSlotItem>();
        m_RewardSlotItem.SetReward(reward, true);
        // Kept hidden until the animation raises "ShowItemIcon".
        m_RewardSlotItem.gameObject.SetActive(false);
    }

    private void HidePopup()
    {
        m_AnimationItem.Reset();

        // The null check covers a Hide that ran without any Show carrying data.
        if (m_RewardSlotItem != null)
        {
            GameObjectPool.Push(m_RewardSlotItem.gameObject);
        }
        CompleteHideAnimation();
    }

    private void OnCompleteAnimationItem(STEffectItem item)
    {
        CompleteShowAnimation();
    }

    private void OnAnimationEvent(string eventName) 
    {
        if (eventName == "ShowItemIcon")
        {
            m_RewardSlotItem.gameObject.SetActive(true);
            // The layout is rebuilt so the newly active slot is positioned at once.
            LayoutRebuilder.ForceRebuildLayoutImmediate(m_ItemSlotParent);
        }
    }
}
