/*
 * Shows the world boss entry only while IsOnSeason is true, with a countdown to the season end
 * date. When the countdown ends it reruns UpdateUI, which hides the entry if the season is over.
 */
using UnityEngine;

public class MainUIWorldBossItem : MonoBehaviour
{
    [SerializeField] private TimeTextLinker m_TimeTextLinker;

    private void OnEnable()
    {
        UpdateUI();
    }

    private void UpdateUI()
    {
        if (AccountDataStore.instance.worldBossSeasonInfo.IsOnSeason())
        {
            m_TimeTextLinker.timeEndAction = UpdateUI;
            m_TimeTextLinker.SetServerEndTime(AccountDataStore.instance.worldBossSeasonInfo.endDate);

            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
