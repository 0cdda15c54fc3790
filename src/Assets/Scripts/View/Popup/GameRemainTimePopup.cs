/*
 * Shows a remaining-time text, updated by Giant.Util.CheckRemainTime running as a coroutine on the
 * server end time passed as a long in values[0].
 */
using UnityEngine;

public class GameRemainTimePopup : PopupUI
{
    [SerializeField] private STText m_RemainTimeText;
    
    public override void Show(params object[] values)
    {
        base.Show(values);

        if (values.Length >= 1)
        {
            ShowPopup((long)values[0]);
        }
    }

    private void ShowPopup(long serverEndTime)
    {
        // Runs as a coroutine on this component, so Unity stops it if this object is deactivated
        // or destroyed.
        StartCoroutine(Giant.Util.CheckRemainTime(m_RemainTimeText, serverEndTime));
        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        
        HidePopup();
    }
    
    private void HidePopup()
    {
        CompleteHideAnimation();
    }
}
