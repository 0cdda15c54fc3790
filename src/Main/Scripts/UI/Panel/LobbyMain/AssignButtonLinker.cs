/*
 * Keeps the lobby's gather assign button in step with the heroes sent on gather dispatches. When
 * the component is enabled, a coroutine scans every hero in AccountDataStore. It counts dispatched
 * and completed heroes and finds the soonest unfinished gather. It then grays the button when none
 * are dispatched and badges the completed count. It sleeps until that soonest gather should end
 * and scans again, stopping once every dispatch is complete. The counts from the last scan also
 * decide whether a click shows an empty message or opens the Gather panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AssignButtonLinker : MonoBehaviour
{
    #region Params

    [SerializeField]
    GameObject m_NotiIconObject;

    [SerializeField]
    STText m_NotiCountText;

    [SerializeField]
    STButton m_AssignInfoButton;

    [SerializeField]
    CanvasGroup m_CanvasGroup;

    [SerializeField]
    Text m_ButtonNameText;
    #endregion

    #region Private Fields

    /// <summary>
    /// Counts from the latest CheckRemainTime pass: heroes on a gather dispatch, and how many of
    /// those have completed; OnClickAssignButton reads the dispatch count as of that pass.
    /// </summary>
    int m_DispathCount;
    int m_CompleteCount;
    #endregion

    #region Mono Methods
    private void OnEnable()
    {
        StartCoroutine("CheckAssignInfo");
    }

    #endregion
    /// <summary>
    /// Repeats only while some dispatched hero is still gathering; with none dispatched, or all
    /// complete, it runs one pass and ends.
    /// </summary>
    IEnumerator CheckAssignInfo()
    {
        do
        {
            var remainSeconds = CheckRemainTime();

            SetButtonState(m_DispathCount > 0);
            SetNotiIcon(m_CompleteCount);

            if(remainSeconds < float.MaxValue)
            {
                // The value is divided by 1000 before an unscaled wait, so 5000 waits 5 seconds;
                // float.MaxValue means the scan found no unfinished dispatch, and then the loop
                // condition is false as well.
                yield return new WaitForSecondsRealtime(remainSeconds / 1000.0f);
            }
        }
        while (m_DispathCount > m_CompleteCount);
    }

    private float CheckRemainTime()
    {
        // Both counters are reset so each pass recounts from scratch.
        m_DispathCount = 0;
        m_CompleteCount = 0;

        var minRemainSeconds = float.MaxValue;
        var enumerator = AccountDataStore.instance.heroes.GetEnumerator();

        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value.isGatherDispatch)
            {
                ++m_DispathCount;

                if (enumerator.Current.Value.isGatherComplete)
                {
                    ++m_CompleteCount;
                }
                else
                {
                    // Only unfinished dispatches take part in the minimum, e.g. remaining times
                    // 3000 and 1200 give 1200.
                    if(enumerator.Current.Value.remainGatherTime < minRemainSeconds)
                    {
                        minRemainSeconds = enumerator.Current.Value.remainGatherTime;
                    }
                }
            }
        }

        return minRemainSeconds;
    }

    /// <summary>
    /// Grays and half-fades the button when no hero is dispatched; interactable is not changed
    /// here, so OnClickAssignButton does its own check.
    /// </summary>
    private void SetButtonState(bool isEnable)
    {
        if(isEnable)
        {
            m_AssignInfoButton.image.SetGrayScale(false);
            m_CanvasGroup.alpha = 1.0f;
            m_ButtonNameText.color = Color.white;
        }
        else
        {
            m_AssignInfoButton.image.SetGrayScale(true);
            m_CanvasGroup.alpha = 0.5f;
            m_ButtonNameText.color = Color.gray;
        }
    }

    /// <summary>
    /// At zero the badge is hidden and its text blanked rather than showing 0.
    /// </summary>
    private void SetNotiIcon(int completeCount)
    {
        m_NotiIconObject.SetActive(completeCount > 0);
        m_NotiCountText.text = completeCount > 0 ? completeCount.ToString() : string.Empty;
    }

    public void OnClickAssignButton()
    {
        // With no dispatch the click shows the empty-gather message and the Gather panel is not
        // opened.
        if(m_DispathCount <= 0)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.GATHER_EMPTY);
            return;
        }

        PanelManager.inst.PushPanel(PanelType.Gather, false);
    }
}
