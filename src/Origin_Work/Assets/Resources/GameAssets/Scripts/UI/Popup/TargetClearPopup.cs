/*
 * Shows a cleared exploration target with its rewards and plays a clear sound. Show needs a search
 * id, stage id and reward array; with fewer than three values it returns after the base call, and
 * Hide finishes the hide animation at once.
 */
using UnityEngine;

public class TargetClearPopup : PopupUI
{
    [SerializeField]
    private UIRewardListHandler m_RewardList;
    [SerializeField]
    private ExplorationTargetCardItem m_TargetCardItem;

    public override void Show(params object[] values)
    {
        base.Show(values);

        if (null == values || values.Length < 3)
            return;

        ShowPopup((int)values[0], (int)values[1], (GiantRewardData[])values[2]);
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        HidePopup();
    }

    private void ShowPopup(int idSearch, int idStage, GiantRewardData[] rewards)
    {
        m_TargetCardItem.SetClearTarget(idSearch, idStage);
        m_RewardList.SetRewards(rewards, true);
        
        SoundManager.instance.PlayEffect(SoundEffect.TargetClear, 0.9f);
    }

    private void HidePopup()
    {
        CompleteHideAnimation();
    }
}
