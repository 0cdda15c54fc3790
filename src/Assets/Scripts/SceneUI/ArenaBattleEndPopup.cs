/*
 * Plays an arena end animation after a delay that the caller sets. Show keeps the animation item
 * inactive, and SetDelay waits in scaled game time before activating it. When the item reports
 * completion, the stored action runs and the popup hides itself. If SetDelay is never called, the
 * item stays inactive and the popup does not close on its own.
 */
using System.Collections;
using UnityEngine;

public class ArenaBattleEndPopup : PopupUI
{
    [SerializeField] private STAnimationItem m_AnimationItem;

    private System.Action m_OnCompleteAction;

    public override void Show(params object[] values)
    {
        base.Show(values);

        ShowObject(false);
        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        CompleteHideAnimation();
    }

    /// <summary>
    /// Returns the popup so this call can be chained. The action is read only when the animation
    /// completes, so it can be set any time before then.
    /// </summary>
    public ArenaBattleEndPopup SetOnCompleteAction(System.Action onCompleteAction)
    {
        m_OnCompleteAction = onCompleteAction;
        return this;
    }

    public void SetDelay(float delay)
    {
        StartCoroutine(CheckTime(delay));
    }

    private void OnCompleteAnimationItem(STEffectItem item)
    {
        m_OnCompleteAction?.Invoke();
        Hide();
    }

    private void ShowObject(bool value)
    {
        m_AnimationItem.gameObject.SetActive(value);

        if (value)
            m_AnimationItem.SetOnCompleteAction(OnCompleteAnimationItem);
    }

    private IEnumerator CheckTime(float delay)
    {
        yield return new WaitForSeconds(delay);
        ShowObject(true);
    }
}
