/*
 * Plays a looping wait animation until shortly before a start time given by the server, then swaps
 * to a one-shot animation whose completion hides the popup. ShowObject keeps the loop object and
 * the one-shot object mutually exclusive. When the first argument is true, the second argument is
 * a speed multiplier. It slows the loop animator and switches both animators to time-scaled
 * updates.
 */
using System.Collections;
using UnityEngine;

public class ArenaBattleStartPopup : PopupUI
{
    [SerializeField] private Animator m_LoopAnimator;
    [SerializeField] private STAnimationItem m_OnceAnimationItem;
    [SerializeField] private float m_OncePlayTime;

    public override void Show(params object[] values)
    {
        base.Show(values);

        // arena에서 배속 값 받아오기 / 배수값은 무조건 1.0 이상임 -> 0으로 나눌 일 없다.
        if (values.Length >= 2 && (bool)values[0])
            ChangeUpdateModeNormal((float)values[1]);

        m_OnceAnimationItem.SetOnCompleteAction((item) => {
            Hide();
        });

        ShowLoopObject();
        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        CompleteHideAnimation();
    }

    public void ShowLoopObject()
    {
        ShowObject(true);
    }

    public void ShowOnceObject()
    {
        ShowObject(false);
    }

    public void SetStartTime(long serverStartTime)
    {
        StartCoroutine(CheckTime(serverStartTime));
    }

    private void ChangeUpdateModeNormal(float speed)
    {
        // A multiplier of 2 gives a loop animator speed of 0.5.
        m_LoopAnimator.speed = 1 / speed;
        m_LoopAnimator.updateMode = AnimatorUpdateMode.Normal;
        m_OnceAnimationItem.animator.updateMode = AnimatorUpdateMode.Normal;
    }

    private void ShowObject(bool isLoop)
    {
        m_LoopAnimator.gameObject.SetActive(isLoop);
        m_OnceAnimationItem.gameObject.SetActive(!isLoop);
    }

    /// <summary>
    /// Uses real time, so game time scaling does not shift the swap moment.
    /// </summary>
    IEnumerator CheckTime(long serverStartTime)
    {
        // Server times are in milliseconds. A start 5000 ms away with m_OncePlayTime 1.5 waits 3.5
        // s, so the one-shot object appears m_OncePlayTime seconds before the start.
        var diff = 0.001f * (serverStartTime - GiantHandler.Inst.serverTime);
        yield return new WaitForSecondsRealtime(diff - m_OncePlayTime);
        ShowOnceObject();
    }
}
