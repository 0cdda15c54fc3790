/*
 * Lists the research skills of one group per tab and lets the player open an upgrade popup or
 * finish a completed research. Each popup action becomes a GiantHandler request, and a successful
 * request refreshes the list. Show picks the starting tab from the account's current research,
 * rebuilds the list through SetData and then initialises the tab buttons with OnPressTab. The
 * selected tab index, the rebuilt item list and the open popup with its item are shared between
 * these steps. UpdateControls runs on buff updates and after successful requests, and refreshes
 * the items and any open popup from them.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class LaboratoryPanel : Panel
{
    [SerializeField]
    private TabButtonGroup m_TabButtons;

    /// <summary>
    /// Zero-based tab index, kept equal to a research skill's GroupID minus one, so group 1 is tab
    /// 0.
    /// </summary>
    private int m_SelectedTabIndex;

    [SerializeField]
    LaboratoryListItem m_LaboratoryItemPreb;

    [SerializeField]
    private LaboratoryUpgradePopup m_LaboratoryPopupPreb;

    [SerializeField]
    private STScrollRect m_ScrollRect;

    List<LaboratoryListItem> m_SlotList = new List<LaboratoryListItem>();

    /// <summary>
    /// The item whose data the open popup shows; UpdateControls only uses it while
    /// m_LaboratoryUpgradePopup is also set.
    /// </summary>
    private LaboratoryListItem m_ShowPopupSlotItem;

    private LaboratoryUpgradePopup m_LaboratoryUpgradePopup;

    protected void OnEnable()
    {
        // Paired with the removal in OnDisable, so buff updates refresh the list only while the
        // panel is enabled.
        AccountDataStore.instance.updateBuffEventDelegate += UpdateControls;
    }

    protected void OnDisable()
    {
        AccountDataStore.instance.updateBuffEventDelegate -= UpdateControls;
    }

    protected override void Show(params object[] values)
    {
        int currentId = AccountDataStore.instance.baseData.researchUpgrade.idResearchSkill;
        // An id missing from the table falls back to the first tab; otherwise a current research
        // in GroupID 3 opens tab 2.
        if(Datatable.Inst.dtResearchSkill.ContainsKey(currentId))
        {
            Datatable.ResearchSkill tResearchSkill = Datatable.Inst.dtResearchSkill[currentId];
            m_SelectedTabIndex = tResearchSkill.GroupID - 1;
        }
        else
        {
            m_SelectedTabIndex = 0;
        }   

        CompleteShowAnimation();

        SetData(m_SelectedTabIndex);

        m_TabButtons.Init(OnPressTab);
        m_TabButtons.OnTouchTabButton(m_SelectedTabIndex);

		UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.OPEN_LAB_UI);
    }

    protected override void Hide(params object[] values)
    {
        CompleteHideAnimation();
    }

    public void OnPressTab(int selectType)
    {
        m_SelectedTabIndex = selectType;
        SetData(selectType);
    }

    public void SetData(int tabIndex)
    {
        // Both containers are emptied first, so items from the previous tab stay neither in the
        // scroll list nor in m_SlotList.
        m_ScrollRect.Clear();
        m_SlotList.Clear();

        Dictionary<int, Datatable.ResearchSkill> dicResearchSkillData = Datatable.Inst.dtResearchSkill;
        
        Dictionary<int, Datatable.ResearchSkill>.Enumerator enumerator = dicResearchSkillData.GetEnumerator();
        int count = 0;
        while (enumerator.MoveNext())
        {
            // Only skills whose group matches the tab are built, and count grows only for these,
            // so each tab numbers its items from zero.
            if (enumerator.Current.Value.GroupID - 1 == tabIndex)
            {
                LaboratoryListItem researchSkillItem = m_ScrollRect.GetReuseItem<LaboratoryListItem>(m_LaboratoryItemPreb);
                researchSkillItem.SetData(enumerator.Current.Value, tabIndex, OnClickLaboratoryItem);
                // The first matching item gets 63001 and 63501, the second 63002 and 63502, and so
                // on.
                researchSkillItem.SetUpgradeMarker(63001 + count);
                researchSkillItem.SetCompleteMarker(63501 + count);
                researchSkillItem.UpdateControls();
                m_SlotList.Add(researchSkillItem);
                ++count;
            }
        }

    }

    public void UpdateControls()
    {
        List<LaboratoryListItem>.Enumerator enumerator2 = m_SlotList.GetEnumerator();
         while (enumerator2.MoveNext())
        {
            if (enumerator2.Current.tabIndex == m_SelectedTabIndex)
            {
                 enumerator2.Current.UpdateControls();
            }
        }


        // The popup is refreshed only while both references are set; the popup's hide action
        // clears them.
        if (m_ShowPopupSlotItem != null && m_LaboratoryUpgradePopup != null) {
            m_LaboratoryUpgradePopup.UpdateData(m_ShowPopupSlotItem.researchSkillData, m_ShowPopupSlotItem.researchSkillStatus, m_ShowPopupSlotItem.tabIndex);
        }

		UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.ANY_RESEARCH_FINISH);
    }

    private void OnClickLaboratoryItem(LaboratoryListItem item)
    {
        m_ShowPopupSlotItem = item;
        Datatable.ResearchSkill researchSkillData = item.researchSkillData;
        UpgradeStatus researchSkillStatus = item.researchSkillStatus;

        // NONE does nothing, NORMAL and UPGRADING open the popup, and COMPLETE sends the
        // completion request straight away without a popup.
        switch (researchSkillStatus)
        {
            case UpgradeStatus.NONE:
                break;

            case UpgradeStatus.NORMAL:
                ShowLaboratoryPopup(researchSkillData, researchSkillStatus);
                break;

            case UpgradeStatus.COMPLETE:
                GiantHandler.Inst.doCompleteResearch().SetSuccessAction(() => {UpdateControls();});

                break;

            case UpgradeStatus.UPGRADING:
                ShowLaboratoryPopup(researchSkillData, researchSkillStatus);
                break;
        }
    }

    void ShowLaboratoryPopup(Datatable.ResearchSkill researchSkillData, UpgradeStatus researchStatus)
    {
        m_LaboratoryUpgradePopup = GlobalPopupManager.Inst.ShowPopup<LaboratoryUpgradePopup>(m_LaboratoryPopupPreb, researchSkillData, researchStatus, m_SelectedTabIndex);
        
        // Clearing both references when the popup hides stops UpdateControls from pushing data
        // into a closed popup.
        m_LaboratoryUpgradePopup.SetHidePopupAction(()=>{ m_LaboratoryUpgradePopup = null; 
                                                          m_ShowPopupSlotItem = null;}).SetInitOnceAction(InitLaboratoryPopup);
    }

    /// <summary>
    /// Routes the popup's four actions back to this panel's callbacks, each of which sends a
    /// request and refreshes the list on success.
    /// </summary>
    void InitLaboratoryPopup(PopupUI popup)
    {
        (popup as LaboratoryUpgradePopup).ugradeAction = OnUpgradeCallBack;
        (popup as LaboratoryUpgradePopup).instantCompleteAction = OnInstantCompleteResearchCallBack;
        (popup as LaboratoryUpgradePopup).completeAction = OnCompleteResearchCallBack;

        (popup as LaboratoryUpgradePopup).changeTabAction = OnChangeTabCallBack;
    }

    public void OnUpgradeCallBack(int researchID, int isCash)
    {
        GiantHandler.Inst.doUpgradeResearch(researchID, isCash).SetSuccessAction( ()=>{ 
            
            UpdateControls();
          
        });
    }

    public void OnInstantCompleteResearchCallBack()
    {
        GiantHandler.Inst.doInstantlyCompleteResearch().SetSuccessAction(()=>{UpdateControls();});
    }

    public void OnCompleteResearchCallBack()
    {
        GiantHandler.Inst.doCompleteResearch().SetSuccessAction(()=>{UpdateControls();});
    }

    public void OnChangeTabCallBack()
    {
        // Moves the tab buttons to the group of the account's current research, using the same
        // GroupID minus one mapping as Show.
        int currentId = AccountDataStore.instance.baseData.researchUpgrade.idResearchSkill;
        Datatable.ResearchSkill tResearchSkill = Datatable.Inst.dtResearchSkill[currentId];

        int nextTabIndex = tResearchSkill.GroupID - 1;
        m_TabButtons.OnTouchTabButton(nextTabIndex);
    }
}
