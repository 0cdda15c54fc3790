/*
 * Shows the guild battle entry only while a season is current and the account is in a guild, with
 * a countdown to the season end. When the countdown ends it reruns UpdateUI, which refreshes or
 * hides the entry.
 */
using UnityEngine;

public class MainUIGuildBattleItem : MonoBehaviour
{
    [SerializeField] private TimeTextLinker m_TimeTextLinker;
    [SerializeField] private STGrayScaleGroup m_GrayScaleGroup;

    private void OnEnable()
    {
        UpdateUI();
    }

    private void UpdateUI()
    {
        if (Datatable.Inst.GetCurrentGBSeason() > 0 && AccountDataStore.instance.IsOnGuildMembership())
        {
            m_TimeTextLinker.timeEndAction = UpdateUI;
            m_TimeTextLinker.SetServerEndTime(Datatable.Inst.GetCurrentGBSeasonEndTime());
            // Greyed while the guild battle placement is 0.
            m_GrayScaleGroup.SetActive(AccountDataStore.instance.guildBattleData.placement == 0);
            gameObject.SetActive(true);
        }
        else
            gameObject.SetActive(false);
    }
}
