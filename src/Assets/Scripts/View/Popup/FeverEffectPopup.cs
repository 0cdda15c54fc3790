/*
 * Shows an optional result string from values[0] and registers a completion callback on the
 * animation item that hides the popup. Hide resets the animation item.
 */
using DG.Tweening;
using UnityEngine;

public class FeverEffectPopup : PopupUI
{
    [SerializeField] private STAnimationItem m_AnimationItem;
    [SerializeField] private STText m_TextResult;
    
    public override void Show(params object[] values)
    {
        base.Show(values);

        if (values.Length > 0 && values[0] != null)
        {
            m_TextResult.text = (string)values[0];
        }

        // Registered again on every show, so the popup closes itself whenever the animation item
        // reports completion.
        m_AnimationItem.SetOnCompleteAction(OnCompleteAnimationItem);
        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);

        m_AnimationItem.Reset();
        CompleteHideAnimation();
    }

    private void OnCompleteAnimationItem(STEffectItem item)
    {
        Hide();
    }
}
