/*
 * Shows an area's extra boss gauge, boss icon and tooltip, and refreshes them when the extra boss
 * clear resets. SetData runs on enable and on UpdateUI; for a cleared area it starts a realtime
 * wait for the remaining reset time, then asks the server to reset and redraws once both the
 * handler's reset-time delegate and the request's success callback have fired. The area is the one
 * set through SetSearchID, or the current area while that is 0.
 */
using System.Collections;
using UnityEngine;

public class ExtraBossSearchInfoItem : MonoBehaviour
{
    [SerializeField]
    private ExtraBossGaugeItem m_ExtraBossGauge;
    [SerializeField]
    private GameObject m_BossIconObject;
    [SerializeField]
    private InfoTooltipComponentItem m_ToolTipItem;
    
    private GiantExtraBoss m_ExtraBoss;
    private int m_WaitCount;
    private int m_TargetSearchID;
    private int m_RetryCount;


    private int m_CurrentSearchID => m_TargetSearchID != 0 ? m_TargetSearchID : AccountDataStore.instance.GetCurrentIDSearch();

    private void OnEnable()
    {
        // Resetting here allows up to two reset requests again for each enable.
        m_RetryCount = 0;
        SetData();
    }

    public void SetSearchID(int searchID)
    {
        m_TargetSearchID = searchID;
    }

    public void UpdateUI()
    {
        SetData();
    }

    private void SetData()
    {
        bool isClear = AccountDataStore.instance.GetAreaData(m_CurrentSearchID).exboss.clear > 0;

        m_ExtraBossGauge.SetSearchID(m_CurrentSearchID);
        SetResetTime(isClear);
        SetBossIconActive(isClear);
        SetToolTipInfo(isClear);
    }

    private void SetBossIconActive(bool isClear)
    {
        if (m_BossIconObject != null)
        {
            m_BossIconObject.SetActive(isClear);
        }
    }

    private void SetResetTime(bool isClear)
    {
        if (!isClear)
        {
            return;
        }

        // Each SetData on a cleared area starts another wait, so the redraw after a reset can
        // start a new one while the area still reads as cleared.
        StartCoroutine("WaitResetExtraBossGrade");
    }

    private void SetToolTipInfo(bool isClear)
    {
        if(m_ToolTipItem == null)
        {
            return;
        }

        if (isClear)
        {
            m_ToolTipItem.SetTooltipType(InfoTooltipType.HardModeExtraBossGauge);
        }
        else
        {
            m_ToolTipItem.SetTooltipType(InfoTooltipType.HardModeNormalTargetGauge);
        }
    }

    private IEnumerator WaitResetExtraBossGrade()
    {
        // The stored remaining time is scaled by 0.001 into seconds; realtime waiting ignores
        // Time.timeScale.
        yield return new WaitForSecondsRealtime(0.001f * AccountDataStore.instance.remainExtraBossResetTime);

        OnResetExtraBossGrade();
    }

    private void OnResetExtraBossGrade()
    {
        m_RetryCount += 1;
        // The third and later calls return, capping reset requests at two per enable.
        if(m_RetryCount > 2)
        {
            return;
        }

        m_WaitCount = 0;
        // OnExtraBossResetTime is reached both from this delegate and from the request's success
        // action, and m_WaitCount makes the refresh wait for both.
        GiantHandler.Inst.extraBossResetTimeDelegate += OnExtraBossResetTime;
        GiantHandler.Inst.doExtraBossCountReset().SetSuccessAction(OnExtraBossResetTime);
    }

    private void OnExtraBossResetTime()
    {
        m_WaitCount += 1;
        // The first of the two calls only counts; the second unsubscribes and redraws, whichever
        // source arrives first.
        if (m_WaitCount < 2)
        {
            return;
        }

        GiantHandler.Inst.extraBossResetTimeDelegate -= OnExtraBossResetTime;

        SetData();
    }

}
