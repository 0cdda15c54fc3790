/*
 * Announces a world boss season by name and hides itself when its animation item reports
 * completion. Awake registers the completion callback; Show needs the season id as its first value
 * and otherwise returns without setting the name or completing the show animation.
 */
using UnityEngine;

public class WorldBossStartPopup : PopupUI
{
    [SerializeField]
    private STAnimationItem m_AnimationItem;
    [SerializeField]
    private STText m_WorldBossNameText;

    protected override void Awake()
    {
        base.Awake();
        
        m_AnimationItem.SetOnCompleteAction(OnCompleteAnimationItem);
    }

    public override void Show(params object[] values)
    {
        base.Show(values);

        if (null == values || values.Length < 1)
            return;
        
        ShowPopup((int)values[0]);
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        
        HidePopup();
    }

    private void ShowPopup(int idSeason)
    {
        m_WorldBossNameText.text = Datatable.Inst.GetWorldBossName(idSeason);
        
        CompleteShowAnimation();
    }

    private void HidePopup()
    {
        CompleteHideAnimation();
    }

    private void OnCompleteAnimationItem(STEffectItem item)
    {
        Hide();
    }
}
