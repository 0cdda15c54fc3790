/*
 * Plays the result of swapping equipment between two heroes. Show passes the source and
 * destination hero data, and each slot first shows its own hero against the other in the before
 * state. When the animation raises the HeroEquipSwapResult event, both slots switch to the after
 * state.
 */
using UnityEngine;

public class HeroEquipSwapResultPopup : PopupUI
{
    [SerializeField] private HeroEquipSwapSlotItem m_SrcHeroEquipSwapSlot;
    [SerializeField] private HeroEquipSwapSlotItem m_DstHeroEquipSwapSlot;

    [SerializeField] private STAnimationItem m_AnimationItem;

    /// <summary>
    /// Kept so the animation event handler can fill in the after state.
    /// </summary>
    private GiantHeroData m_SrcHeroData = null;
    private GiantHeroData m_DstHeroData = null;

    public override void Show(params object[] values)
    {
        base.Show(values);

        // Both heroes are required; with fewer values, nothing is set.
        if (values != null && values.Length >= 2)
        {
            ShowPopup((GiantHeroData)values[0], (GiantHeroData)values[1]);
        }
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);

        HidePopup();
    }

    private void ShowPopup(GiantHeroData srcHeroData, GiantHeroData dstHeroData)
    {
        m_SrcHeroData = srcHeroData;
        m_DstHeroData = dstHeroData;
        m_SrcHeroEquipSwapSlot.SetBeforeEffectData(srcHeroData, dstHeroData);
        // The arguments are mirrored: each slot gets its own hero first and the other hero second.
        m_DstHeroEquipSwapSlot.SetBeforeEffectData(dstHeroData, srcHeroData);

        m_AnimationItem.SetOnAnimationEventAction(OnAnimationEvent);

        CompleteShowAnimation();
    }

    private void HidePopup()
    {
        CompleteHideAnimation();
    }

    public void OnClickBtnClose()
    {
        Hide();
    }

    private void OnAnimationEvent(string eventName)
    {
        if (eventName == "HeroEquipSwapResult")
        {
            m_SrcHeroEquipSwapSlot.SetAfterEffectData(m_SrcHeroData, m_DstHeroData);
            m_DstHeroEquipSwapSlot.SetAfterEffectData(m_DstHeroData, m_SrcHeroData);
        }
    }
}
