/*
 * Shows details for an exploration area: its name and main quest clear progress, and either the
 * current main quest target with its grade, enemy name, stage card and rewards, or an all-clear
 * panel. ShowPopup stores the search id, resets the view through Init, then picks one of the two
 * by comparing the area with the account's current main quest area. The stage card and reward
 * slots are created once and reused on later openings, and the area info button hides the popup
 * and opens a monster info panel for the stored area.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// !@ 타겟 상세 정보 팝업
/// </summary>
public class TargetDetailInfoPopup : PopupUI
{
    [SerializeField]
    private STText m_TargetGradeText;
    [SerializeField]
    private STText m_TargetNameText;
    [SerializeField]
    private STText m_AreaTitleText;
    [SerializeField]
    private STText m_AreaClearProcessText;

    [SerializeField]
    private GameObject m_RewardObject;    // Reward 영역
    [SerializeField]
    private GameObject m_AllClearObject;    // 클리어 영역
    [SerializeField]
    private RectTransform m_CardSlotParent;

    [SerializeField]
    private RectTransform m_RewardSlotParent;
    
    [SerializeField]
    private ExplorationStageCardItem m_ExplorationStageCardItemPrefab;
    [SerializeField]
    private RewardSlotItem m_RewardSlotItemPrefab;

    /// <summary>
    /// Pool of reward slots; Init deactivates them and AddReward reuses inactive ones before
    /// creating more.
    /// </summary>
    private List<RewardSlotItem> m_RewardSlotItemList = new List<RewardSlotItem>();    // 보상 리워드

    /// <summary>
    /// Created on first use and kept, so later openings reuse the same card.
    /// </summary>
    private ExplorationStageCardItem m_StageCardItem;

    private int m_IDSearch;
    
    public override void Show(params object[] values)
    {
        base.Show(values);

        // With no values nothing is filled and the show animation is not completed here.
        if (values.Length >= 1)
        {
            ShowPopup((int)values[0]);
        }
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        
        HidePopup();
    }

    private void ShowPopup(int idSearch)
    {
        m_IDSearch = idSearch;
        Init();

        SetGainStar(m_IDSearch);
        // Only the area holding the current main quest has a target to show; every other area
        // shows the all-clear panel.
        if (AccountDataStore.instance.GetMainQuestSearchID() == idSearch)
        {
            // 클리어하지 않은 에리어이면
            SetMainQuestTarget(idSearch, AccountDataStore.instance.GetMainQuestStageID());
        }
        else
        {
            // 모두 클리어했으면
            SetAllClear();
        }

        CompleteShowAnimation();
    }

    private void HidePopup()
    {
        CompleteHideAnimation();
    }

    /// <summary>
    /// Resets texts and hides every section and pooled reward slot so only what this opening sets
    /// becomes visible.
    /// </summary>
    private void Init()
    {
        m_TargetGradeText.text = string.Empty;
        m_TargetNameText.text = string.Empty;
    
        m_CardSlotParent.gameObject.SetActive(false);
        m_RewardObject.SetActive(false);
        m_AllClearObject.SetActive(false);
        
        for (int i = 0; i < m_RewardSlotItemList.Count; i++)
        {
            m_RewardSlotItemList[i].gameObject.SetActive(false);
        }
    }

    private void SetMainQuestTarget(int idSearch, int idStage)
    {
        SetTargetInfo(idSearch, idStage);
        SetMainQuestReward(idSearch, idStage);
    }

    private void SetTargetInfo(int idSearch, int idStage)
    {
        SetTargetGrade(idStage);
        SetTargetName(idStage);
        SetStageCard(idSearch, idStage);
    }
    
    private void SetTargetGrade(int idStage)
    {
        int stageGradeIndex = Datatable.Inst.GetStageGrade(idStage);
        // The grade index offsets the UI text key from COMMON_STAGE_GRADE_E, so index 2 reads the
        // text two entries after it.
        string stageGradeString = Datatable.Inst.GetUIText((UITextEnum) ((int) UITextEnum.COMMON_STAGE_GRADE_E + stageGradeIndex));
        
        // 보스 여부에 따라서
        if (Datatable.Inst.GetIsBossStage(idStage))
        {
            m_TargetGradeText.text = Datatable.Inst.GetUIText(UITextEnum.POPUP_TARGET_DETAIL_INFO_BOSS, stageGradeString);
            m_TargetGradeText.color = GlobalDataStore.Inst.GetGameColor(ColorType.Boss);
        }
        else
        {
            m_TargetGradeText.text = Datatable.Inst.GetUIText(UITextEnum.POPUP_TARGET_DETAIL_INFO_MONSTER, stageGradeString);
            // Non-boss colors also step by grade, starting at ColorType.Monster for index 1; index
            // 2 gives the next color entry.
            m_TargetGradeText.color = GlobalDataStore.Inst.GetGameColor(ColorType.Monster + stageGradeIndex - 1);
        }
    }
    
    private void SetTargetName(int idStage)
    {
        m_TargetNameText.text = Datatable.Inst.GetStageEnemyName(idStage);
    }

    private void SetAllClear()
    {
        m_AllClearObject.SetActive(true);
    }

    private void SetGainStar(int idSearch)
    {
        m_AreaTitleText.text = Datatable.Inst.GetUIText(UITextEnum.POPUP_TARGET_DETAIL_INFO_AREA_TITLE, Datatable.Inst.GetAreaName(idSearch));
    
        int maxMainQuestCount = AccountDataStore.instance.GetMaxMainQuestCount(idSearch);
        int clearMainQuestCount = AccountDataStore.instance.GetClearMainQuestCount(idSearch);
        
        // Shown as cleared over total, for example 3 / 10.
        m_AreaClearProcessText.text = AL.Util.StringFormat("{0} / {1}", clearMainQuestCount, maxMainQuestCount);
    }

    private void SetStageCard(int idSearch, int idStage)
    {
        // The card is described by the stage type as category, the area id, and the stage id as
        // value.
        GiantEPData giantEPData = new GiantEPData();
        giantEPData.category = Datatable.Inst.GetStageType(idStage);
        giantEPData.idSearch = idSearch;
        giantEPData.value = idStage;

        m_CardSlotParent.gameObject.SetActive(true);
    
        m_StageCardItem = MakeStageCardItem();
        m_StageCardItem.SetData(giantEPData);
    }

    private void SetMainQuestReward(int idSearch, int idStage)
    {
        int mainQuestID = AccountDataStore.instance.GetMainQuest();
        int searchInMainQuest = Datatable.Inst.GetMainQuestSearchID(mainQuestID);

        // Returns without showing rewards when the quest is missing from the table or belongs to
        // another area, leaving the reward section hidden by Init.
        if (false == Datatable.Inst.dtMainQuest.ContainsKey(mainQuestID))
            return;

        if (idSearch != searchInMainQuest)
            return;

        Datatable.MainQuest dttMainQuest = Datatable.Inst.dtMainQuest[mainQuestID];
        
        m_RewardObject.gameObject.SetActive(true);
        // Four fixed reward columns; AddReward skips any whose item id is 0.
        AddReward(dttMainQuest.RewardItemID_0, dttMainQuest.RewardItemVal_0);
        AddReward(dttMainQuest.RewardItemID_1, dttMainQuest.RewardItemVal_1);
        AddReward(dttMainQuest.RewardItemID_2, dttMainQuest.RewardItemVal_2);
        AddReward(dttMainQuest.RewardItemID_3, dttMainQuest.RewardItemVal_3);
    }

    private ExplorationStageCardItem MakeStageCardItem()
    {
        if (null != m_StageCardItem)
            return m_StageCardItem;

        return Giant.Util.MakeItem(m_ExplorationStageCardItemPrefab, m_CardSlotParent, false);
    }
    
    private void AddReward(int idItem, int count)
    {
        if (0 == idItem)
            return;
        
        RewardSlotItem rewardSlotItem = null;

        // Takes the first inactive slot. Because Init deactivates all slots, a reopening that
        // showed three rewards before and shows two now reuses the first two and leaves the third
        // hidden.
        for (int i = 0; i < m_RewardSlotItemList.Count; i++)
        {
            if (m_RewardSlotItemList[i].gameObject.activeSelf == false)
            {
                rewardSlotItem = m_RewardSlotItemList[i];
                rewardSlotItem.gameObject.SetActive(true);
                break;
            }
        }

        if (null == rewardSlotItem)
        {
            rewardSlotItem = Giant.Util.MakeItem(m_RewardSlotItemPrefab, m_RewardSlotParent, false);
            m_RewardSlotItemList.Add(rewardSlotItem);
        }

        rewardSlotItem.SetData(idItem, count, false, true);
    }

    public void OnClickAreaInfoButton()
    {
        Hide();
        
        // Passes the stored area id so the panel opens for the same area.
        PanelManager.inst.PushPanel(PanelType.ExplorationMonsterInfo, false, m_IDSearch);
    }
}
