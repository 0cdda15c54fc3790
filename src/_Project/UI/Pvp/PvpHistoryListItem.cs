/*
 * Shows one PvP battle log entry in a list row, either from the attacking side or, when the tab
 * flag is false, from the defending side. InitData stores the log and calls UpdateData, which
 * chooses the hero-list sides, the result and point text, the gold reward and the revenge
 * controls. On the defending side the revenge button leads to OnClickBtnRevenge. That method
 * checks the clear flag and the season, then sends a revenge request. On success,
 * MoveGameFormEditPanel records the log id on the device and opens the formation editor.
 */
using UnityEngine;

public class PvpHistoryListItem : STScrollRectItem
{
    [SerializeField] private PvpHeroList m_HeroListAtk;
    [SerializeField] private PvpHeroList m_HeroListDfc;
    [SerializeField] private STText m_TextResult;
    [SerializeField] private GameObject m_RevengeButton;
    [SerializeField] private GameObject m_RevengeNoti;
    [SerializeField] private UICostLinker m_CostLinkerReward;
    [SerializeField] private STText m_TextPoint;
    [SerializeField] private STText m_TextTime;
    [SerializeField] private STText m_TextRevenge;
    [SerializeField] private STImage m_ImageRevengeButton;

    /// <summary>
    /// Set by InitData and read by every other method, so InitData must run before UpdateData,
    /// OnClickBtnRevenge or MoveGameFormEditPanel.
    /// </summary>
    private PvpUserLog m_PvpUserLog;

    public void InitData(PvpUserLog log, bool isAttackTab)
    {
        m_PvpUserLog = log;
        UpdateData(isAttackTab);
    }

    private void UpdateData(bool isAttackTab)
    {
        // A pvpResult of 1 counts as a win from the log's own side; any other value is a loss.
        bool isVictory = m_PvpUserLog.pvpResult == 1;
        int point;
        if (isAttackTab == true)
        {
            point = m_PvpUserLog.point;
            m_HeroListAtk.UpdateData(true, m_PvpUserLog, true, isVictory == true);
            m_HeroListDfc.UpdateData(false, m_PvpUserLog, false, isVictory == false);
            m_CostLinkerReward.gameObject.SetActive(false);
            m_RevengeButton.SetActive(false);
            m_RevengeNoti.SetActive(false);
        }
        else
        {
            // The result is inverted so it reads from the defending side: a log with pvpResult 1
            // shows as a defeat here.
            isVictory = !isVictory;
            // Points count on this side only when calcFlag is set; otherwise 0 is used, which
            // later shows as "+ 0" or "- 0".
            point = m_PvpUserLog.calcFlag ? m_PvpUserLog.point : 0;
            m_HeroListAtk.UpdateData(true, m_PvpUserLog, false, isVictory == false);
            m_HeroListDfc.UpdateData(false, m_PvpUserLog, true, isVictory == true);
            
            m_TextPoint.text = string.Empty;

            // Reset to the normal revenge text and colour before the clear check below, which is
            // the only place that greys the button and swaps in the success text.
            m_TextRevenge.text = Datatable.Inst.GetUIText(UITextEnum.BASE_BATTLE_LOG_REVENGE_NORMAL);
            m_ImageRevengeButton.SetGrayScale(false);
            
            if (isVictory == true)
            {
                m_CostLinkerReward.gameObject.SetActive(true);
                // A defence win shows a fixed gold amount from the settings table, not a value
                // from the log.
                m_CostLinkerReward.SetCostTypeAndValue(PlayerDataFieldType.Gold, Datatable.Inst.settingData.PvpDefenseGoldBase);

                m_RevengeButton.SetActive(false);
                m_RevengeNoti.SetActive(false);
            }
            else
            {
                m_CostLinkerReward.gameObject.SetActive(false);

                // 복수하기
                if(AccountDataStore.instance.IsExistArea(Datatable.Inst.settingData.PvpDefenseEnableArea) == true)
                {
                    m_RevengeButton.SetActive(true);
                }
                else
                {
                    m_RevengeButton.SetActive(false);
                }

                // The notification shows only if this log id has not been stored on the device by
                // MoveGameFormEditPanel and the log's start value is not 1.
                if (DeviceSaveManager.Inst.CheckPvpRevengeLog(m_PvpUserLog._id) == false && (m_PvpUserLog.start == 1) == false)
                {
                    m_RevengeNoti.SetActive(true);
                }
                else
                {
                    m_RevengeNoti.SetActive(false);
                }
                

                // A cleared log keeps the button visible but greyed; clicking it then only shows
                // the already-revenged message in OnClickBtnRevenge.
                if (m_PvpUserLog.clear == 1)
                {
                    m_ImageRevengeButton.SetGrayScale(true);
                    // 복수 완료
                    m_TextRevenge.text = Datatable.Inst.GetUIText(UITextEnum.BASE_BATTLE_LOG_REVENGE_SUCCESS);
                }
            }
        }
        
        if (isVictory == true)
        {
            // Mathf.Abs means the sign comes only from isVictory: a point of -12 on a win still
            // shows as "+ 12".
            m_TextPoint.text = "+ " + Mathf.Abs(point).ToString();
            m_TextPoint.color = GlobalDataStore.Inst.GetGameColor(ColorType.Up);
            m_TextResult.color = GlobalDataStore.Inst.GetGameColor(ColorType.Up);
            m_TextResult.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_RESULT_VICTORY);
        }
        else
        {
            m_TextPoint.text = "- " + Mathf.Abs(point).ToString();
            m_TextPoint.color = GlobalDataStore.Inst.GetGameColor(ColorType.Down);
            m_TextResult.color = GlobalDataStore.Inst.GetGameColor(ColorType.Down);
            m_TextResult.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_RESULT_DEFEAT);
        }
        
        m_TextTime.text = Giant.Util.GetBeforeTimeString(m_PvpUserLog.time);
    }

    /// <summary>
    /// Resets only the two hero lists; the texts and toggled objects keep their values until the
    /// next UpdateData.
    /// </summary>
    public void Clear()
    {
        m_HeroListAtk.Clear();
        m_HeroListDfc.Clear();
    }

    public void OnClickBtnRevenge()
    {
        // 이미 복수 하셨습니다. 
        // 복수 메시지 보여주기 
        if(m_PvpUserLog.clear == 1)
        {
            // 이 시점에 battleLog ui가 끝나기 때문에 이 메시지는 팝업창이 아니라 flyText로만 보여줌
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.BASE_BATTLE_LOG_ALREADY_REVENGE_MESSAGE);
            return;
        }

        // ui로 막아도 해당 영역에 처음 진입하는 시점에 대한 시즌 타입 체크가 들어가지 않기 때문에 
        // 시즌 타입에 대한 턴 체크는 필요하다 
        if (AccountDataStore.instance.pvpSeasonInfo.IsOnSeason() == false)
        {
            SystemPopupManager.Inst.ShowOneButtonPopup(Datatable.Inst.GetServerErrorText("28000"));
            return;
        }

        // MoveGameFormEditPanel runs only when the request succeeds, so the device record and the
        // panel push depend on the server accepting it.
        GiantHandler.Inst.doRequestRevengePvpHero(m_PvpUserLog._id)
                        .SetSuccessAction(MoveGameFormEditPanel);
    }
    private void MoveGameFormEditPanel()
    {
        // 상대가 입력한 복수목록에 아직 이 목록이 없으면 추가
        // 이 목록 아이디를 체크해서 "복수하기" 광고 지워줌 
        DeviceSaveManager.Inst.AddPvpRevengeLogList(m_PvpUserLog._id);

        // The formation data comes from the defense log looked up by id in AccountDataStore, not
        // from the stored m_PvpUserLog.
        PanelManager.inst.PushPanel(PanelType.GameFormEdit,false
                                  , AccountDataStore.instance.GetPvpDefenseLog(m_PvpUserLog._id).epData
                                  , Vector3.zero);
    }
}
