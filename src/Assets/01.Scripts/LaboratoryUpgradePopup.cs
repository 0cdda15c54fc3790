/*
 * Shows one research skill's current and next level, cost, research time and target hero icons,
 * and switches between upgrade, in-progress and complete panels according to the UpgradeStatus it
 * was given. The popup does not perform upgrades itself: its buttons check conditions and then
 * call the public actions the owner assigns. While the status is UPGRADING, CheckTimeLeft ticks
 * once a second, refreshing the remaining time and the instant-complete cost, and flips the status
 * to COMPLETE when server time reaches the stored end time. While enabled, buff event updates
 * re-run UpdateUI so buff-adjusted costs are redrawn.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Datatable;

public class LaboratoryUpgradePopup : PopupUI
{
    [SerializeField] SpriteSet m_IconSpriteSet = null;
    [SerializeField] SpriteSet m_IconGroupSpriteSet = null;
    [SerializeField] SpriteSet m_IconRoleSpriteSet = null;

    [SerializeField] GameObject m_NormalObj = null;
    [SerializeField] GameObject m_UpgradeObj = null;
    [SerializeField] GameObject m_CompleteObj = null;
    [SerializeField] GameObject m_MaxLevelObj = null;

    [SerializeField] GameObject m_BeforeLockObj = null;
    [SerializeField] GameObject m_BeforeStatObj = null;

    [SerializeField] GameObject m_AfterLockObj = null;
    [SerializeField] GameObject m_AfterStatObj = null;

    [SerializeField] GameObject m_OwnedHeroInfoBtn = null;
    [SerializeField] Text m_SkillDescText = null;
    [SerializeField] Text m_ResearchTimeText = null;

    [SerializeField] Text m_BeforeStat = null;
    [SerializeField] Text m_BeforeLevel = null;
    [SerializeField] Text m_AfterStat = null;
    [SerializeField] Text m_AfterLevel = null;
    [SerializeField] Text m_UnlockLevelText = null;

    [SerializeField] TimeTextLinker m_LeftTimeTextLinker = null;

    [SerializeField] Image[] m_TargetGroupImage = null;
    [SerializeField] UICostButtonLinker m_UpdateBtnCostLinker = null;
    [SerializeField] UICostButtonLinker m_InstantUpdateBtnCostLinker = null;

    [SerializeField] OwnedHeroListPopup m_OwnedHeroListPopupPrefab = null;

    [SerializeField] Image m_ImageGauge = null;

    /// <summary>
    /// Called with the skill ID and 0 when the cost is on hand, or with 1 after the player confirms
    /// the purchase popup for the missing resource.
    /// </summary>
    public System.Action<int, int> ugradeAction;

    public System.Action instantCompleteAction;

    public System.Action completeAction;

    /// <summary>
    /// Run when the player agrees to move to the tab of the research already in progress.
    /// </summary>
    public System.Action changeTabAction;

    ResearchSkill m_ResearchSkillData;
    /// <summary>
    /// Cost row of the next level, or of the current level at max level; refreshed by every
    /// UpdateUI.
    /// </summary>
    ResearchCost m_ResearchCostData;

    UpgradeStatus m_ResearchStatus;

    /// <summary>
    /// Zero-based tab index; group IDs are one-based, so GroupID 2 matches tab 1.
    /// </summary>
    int m_SelectedTabIndex;
    /// <summary>
    /// Latest Cash price for instant completion, recomputed by CheckTimeLeft each tick.
    /// </summary>
    int m_InstantCompleteCost;

    bool m_IsFreeInstatlyComplete;

    protected override void OnEnable()
    {
        // Paired with the removal in OnDisable, so only an enabled popup reacts to buff updates.
        AccountDataStore.instance.updateBuffEventDelegate += UpdateUI;
    }

    protected override void OnDisable()
    {
        AccountDataStore.instance.updateBuffEventDelegate -= UpdateUI;
    }

    public override void Show(params object[] values)
    {
        base.Show(values);

        // Expects values[0] as the ResearchSkill, values[1] as the UpgradeStatus and values[2] as
        // the tab index.
        ShowPopup((ResearchSkill)values[0], (UpgradeStatus)values[1], (int)values[2]);
    }

    public void UpdateData(ResearchSkill researchSkillData, UpgradeStatus researchStatus, int selectedTabIndex)
    {
        // Stops the previous skill's timer before swapping data; UpdateUI restarts it only if the
        // new status is UPGRADING. Stopping by name works because the coroutine is also started by
        // name.
        StopCoroutine("CheckTimeLeft");

        m_ResearchSkillData = researchSkillData;
        m_ResearchStatus = researchStatus;
        m_SelectedTabIndex = selectedTabIndex;

        UpdateUI();
    }

    private void ShowPopup(ResearchSkill researchSkillData, UpgradeStatus researchStatus, int selectedTabIndex)
    {
        m_ResearchSkillData = researchSkillData;
        m_ResearchStatus = researchStatus;
        m_SelectedTabIndex = selectedTabIndex;

        UpdateUI();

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

    public void OnClickBtn_Close()
    {
        Hide();
    }

    public void OnClickBtn_Normal()
    {
        // Routes the shared button to whichever panel is showing, checking complete first, then
        // upgrade, then instant complete.
        if (m_CompleteObj.activeInHierarchy)
        {
            OnClickBtn_Complete();
        }
        else if (m_UpgradeObj.activeInHierarchy)
        {
            OnClickBtn_Upgrade();
        }
        else if(m_InstantUpdateBtnCostLinker.gameObject.activeInHierarchy)
        {
            OnClickBtn_InstantComplete();
        }
    }

    public void OnClickBtn_Upgrade()
    {
        // Ignored entirely while the cost linker's buff event check fails.
        if(m_UpdateBtnCostLinker.IsCheckBuffEvent == false)
        {
            return;
        }

        // UpdateUI passes "hall level met and no research running" as this linker's enable flag.
        if (m_UpdateBtnCostLinker.IsEnable)
        {
            if (m_UpdateBtnCostLinker.IsEnoughCost)
            {
                if (ugradeAction != null)
                    ugradeAction(m_ResearchSkillData.ID, 0);
            }
            else
            {
                if(ugradeAction != null)
                {
                    List<KeyValuePair<PlayerDataFieldType, int>> reward = new List<KeyValuePair<PlayerDataFieldType, int>>();

                    // Lists the cost item's CostItemVal, converted to a player data field type, as
                    // the resource to buy.
                    reward.Add(new KeyValuePair<PlayerDataFieldType, int>(SpecialItemID.CovertToDataFieldType(m_ResearchCostData.CostItemID), m_ResearchCostData.CostItemVal));

                    SystemPopupManager.Inst.ShowTwobuttonCostRewardPopup(Datatable.Inst.GetUIText(UITextEnum.PURCHASE_NEEDED_RESOURCE), reward).SetClickOKButtonAction(() =>
                    {
                        ugradeAction(m_ResearchSkillData.ID, 1);
                    });
                }
            }
        }
        else
        {
            // A nonzero idResearchSkill means some research is running.
            if (AccountDataStore.instance.baseData.researchUpgrade.idResearchSkill != 0)
            {
                // That research belongs to another tab, so offer to switch there; on the same tab
                // just show the alert.
                if (Datatable.Inst.dtResearchSkill[AccountDataStore.instance.baseData.researchUpgrade.idResearchSkill].GroupID - 1 != m_SelectedTabIndex)
                {
                    SystemPopupManager.Inst.ShowTwoButtonPopup(UITextEnum.LABORATORY_UPGRADING_ALERT).SetClickOKButtonAction(() =>
                    {
                        if (changeTabAction != null)
                            changeTabAction();
                    });
                }
                else
                {
                    GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.LABORATORY_UPGRADING_ALERT));
                }
            }
            else
            {
                // With no research running, only a hall level shortfall gets a message; otherwise
                // nothing happens.
                if (PlayerDataStore.PlayerData.HallLv < m_ResearchCostData.EnableHallLevel)
                {

                    GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.COMMON_HALL_LEVEL_LACK));
                }
                
            }
        }
    }

    public void OnClickBtn_MaxSkill()
    {
        GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVELUP_MAXLEVEL));
    }

    public void OnClickBtn_ShowOwnedHeroList()
    {
        List<GiantHeroData> checkList = new List<GiantHeroData>();
        List<GiantHeroData> allHeroList = AccountDataStore.instance.GetAllHeroDatasList();

        // Sorted with GiantHeroData.Sort before filtering, so the list popup receives heroes in
        // that order.
        allHeroList.Sort(GiantHeroData.Sort);

        for (int i = 0; i < allHeroList.Count; ++i)
        {
            // Keeps only heroes whose role and group the skill targets; an empty result shows a
            // message instead of the popup.
            if (m_ResearchSkillData.IsFitTarget(allHeroList[i].role, allHeroList[i].group) == false)
                continue;

            checkList.Add(allHeroList[i]);
        }

        if (checkList.Count > 0)
            GlobalPopupManager.Inst.ShowPopup<OwnedHeroListPopup>(m_OwnedHeroListPopupPrefab, checkList);
        else
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.LABORATORY_NO_HERO_LIST);
    }

    public void OnClickBtn_InstantComplete()
    {
        if (m_InstantUpdateBtnCostLinker.IsEnoughCost)
        {
            if (instantCompleteAction == null)
                return;

            // Paid completion asks for confirmation with the current Cash price; free completion
            // runs the action immediately.
            if (m_IsFreeInstatlyComplete == false)
                SystemPopupManager.Inst.ShowTwoButtonCostPopup(UITextEnum.COMMON_COMPLETE_INSTANTLY_ALERT, PlayerDataFieldType.Cash, m_InstantCompleteCost)
                    .SetClickOKButtonAction(instantCompleteAction);
            else
                instantCompleteAction();
        }
        else
        {
            GlobalSystemRewardMsgHandler.instance.ShowNotEnoughItemMessage(12);
        }
    }

    public void OnClickBtn_Complete()
    {
        if(completeAction != null)
            completeAction();
    }

    private IEnumerator CheckTimeLeft()
    {
        // Holds the current server time in milliseconds, re-read after each wait, despite its
        // name.
        long leftTime = GiantHandler.Inst.serverTime;
        long endMillis = AccountDataStore.instance.baseData.researchUpgrade.time;
        STWaitForSecondsRealtime waitTime = new STWaitForSecondsRealtime();

        // Falls back to 1 when no cost row was found, and is passed to SetTime alongside the
        // seconds left.
        int upgradeTime = m_ResearchCostData != null ? m_ResearchCostData.UpgradeTime : 1;

        // The free label is set once; the paid price below is only refreshed when completion is
        // not free.
        if (m_IsFreeInstatlyComplete)
            m_InstantUpdateBtnCostLinker.SetText(Datatable.Inst.GetUIText(UITextEnum.PURCHASE_FREE));

        while (leftTime < endMillis)
        {
            // Milliseconds to whole seconds, truncated: 90,500 ms left gives 90.
            var leftSec = (int)((endMillis - leftTime) * 0.001f);

            if (m_IsFreeInstatlyComplete == false)
            {
                // Recomputed every tick from the current server time, the stored end time and the
                // research cost setting.
                m_InstantCompleteCost = Giant.Util.GetCompleteCost(GiantHandler.Inst.serverTime, AccountDataStore.instance.baseData.researchUpgrade.time,
                    Datatable.Inst.settingData.InstantCompleteCostOnResearch);
                m_InstantUpdateBtnCostLinker.SetEnableAndEnoughCostType(PlayerDataFieldType.Cash, true, m_InstantCompleteCost, BUFF_EVENT.NONE);
            }

            m_LeftTimeTextLinker.SetTime(leftSec, upgradeTime);

            // Waits one second between ticks before re-reading server time.
            yield return waitTime.SetWaitTime(1f);

            leftTime = GiantHandler.Inst.serverTime;
        }

        // Reached once server time reaches the end time, immediately if it already had; UpdateUI
        // then shows the complete panel.
        m_ResearchStatus = UpgradeStatus.COMPLETE;
        UpdateUI();
    }

    private void UpdateUI()
    {
        bool isMaxLevel = false;

        int currentLevel = AccountDataStore.instance.GetResearchSkillLevel(m_ResearchSkillData.ID);

        // The max level is looked up per ResearchCostType, so skills sharing a cost type share a
        // cap.
        if (currentLevel >= Datatable.Inst.GetResearchMaxLevel(m_ResearchSkillData.ResearchCostType))
        {
            isMaxLevel = true;
        }

        //초기화
        m_LeftTimeTextLinker.SetGaugeFillAmount(1f, false);

        m_NormalObj.SetActive(!isMaxLevel);
        m_MaxLevelObj.SetActive(isMaxLevel);

        //일반조건일 경우
        if (isMaxLevel == false)
        {
            // Cost row for the level researched next: at level 4 this reads the level 5 row.
            m_ResearchCostData = Datatable.Inst.GetResearchLevelUpCost(currentLevel + 1, m_ResearchSkillData.ResearchCostType);
            m_IsFreeInstatlyComplete = m_ResearchCostData != null ? m_ResearchCostData.IsFreeComplete == 1 : false;

            m_ResearchTimeText.text = Giant.Util.GetFormattedTime(m_ResearchCostData.UpgradeTime);

            // Both conditions feed the upgrade button's enabled state that OnClickBtn_Upgrade
            // checks.
            bool isEnalbeHallLevel = PlayerDataStore.PlayerData.HallLv >= m_ResearchCostData.EnableHallLevel &&
                    AccountDataStore.instance.baseData.researchUpgrade.idResearchSkill == 0;

            // The buff event for this skill's group adjusts the cost value shown on the upgrade
            // button.
            BUFF_EVENT buffEvent = m_ResearchCostData.BuffEvent(m_ResearchSkillData.GroupID);


            m_UpdateBtnCostLinker.SetEnableAndEnoughCostType(m_ResearchCostData.CostItemID, isEnalbeHallLevel, m_ResearchCostData.CostValue(buffEvent), buffEvent);

            switch (m_ResearchStatus)
            {
                case UpgradeStatus.NORMAL:
                    m_UpgradeObj.SetActive(true);
                    m_CompleteObj.SetActive(false);
                    m_InstantUpdateBtnCostLinker.gameObject.SetActive(false);
                    break;
                case UpgradeStatus.UPGRADING:
                    m_CompleteObj.SetActive(false);
                    m_UpgradeObj.SetActive(false);
                    // Price computed right away so the instant button shows a value before the
                    // coroutine's first tick.
                    int instantCompleteCost = Giant.Util.GetCompleteCost(GiantHandler.Inst.serverTime, AccountDataStore.instance.baseData.researchUpgrade.time,
                        Datatable.Inst.settingData.InstantCompleteCostOnResearch);
                    m_InstantUpdateBtnCostLinker.gameObject.SetActive(true);
                    m_InstantUpdateBtnCostLinker.SetEnoughCostType(PlayerDataFieldType.Cash, instantCompleteCost, BUFF_EVENT.NONE);
                    // Stopping before starting keeps a single timer running when UpdateUI is
                    // called repeatedly.
                    StopCoroutine("CheckTimeLeft");
                    StartCoroutine("CheckTimeLeft");
                    break;
                case UpgradeStatus.COMPLETE:
                    m_CompleteObj.SetActive(true);
                    m_UpgradeObj.SetActive(false);
                    m_InstantUpdateBtnCostLinker.gameObject.SetActive(false);
                    break;
                // Any other status shows the upgrade panel and leaves the instant button as it
                // was.
                default:
                    m_CompleteObj.SetActive(false);
                    m_UpgradeObj.SetActive(true);
                    break;
            }

            m_MaxLevelObj.SetActive(false);

            m_ImageGauge.material = null;

            m_AfterLockObj.SetActive(false);
            m_AfterStatObj.SetActive(true);
            m_BeforeStat.text = m_ResearchSkillData.StatValueString(currentLevel);
            m_BeforeLevel.text = Datatable.Inst.GetUIText(UITextEnum.LABORATORY_CURRENT_LEVEL, currentLevel);

            m_AfterStat.text = m_ResearchSkillData.StatValueString(currentLevel + 1);
            m_AfterLevel.text = Datatable.Inst.GetUIText(UITextEnum.LABORATORY_NEXT_LEVEL, currentLevel + 1);

            // At level 0 there is no current stat, so the current panel is locked and the
            // description previews level 1.
            if (currentLevel == 0)
            {
                m_BeforeLockObj.SetActive(true);
                m_BeforeStatObj.SetActive(false);

                m_SkillDescText.text = m_ResearchSkillData.DescByLevel(1, true);
            }
            else
            {
                m_BeforeLockObj.SetActive(false);
                m_BeforeStatObj.SetActive(true);

                m_SkillDescText.text = m_ResearchSkillData.DescByLevel(currentLevel);
            }

            // Shows the hall level needed for the next research level, or nothing when the player
            // meets it.
            if (PlayerDataStore.PlayerData.HallLv < m_ResearchCostData.EnableHallLevel)
                m_UnlockLevelText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_NEXT_ENABLE_HALL_LEVEL_TEXT, m_ResearchCostData.EnableHallLevel);
            else
                m_UnlockLevelText.text = System.String.Empty;
        }
        else//최대레벨일 경우
        {
            // At max level the current level's row is read, here only for the research time text.
            m_ResearchCostData = Datatable.Inst.GetResearchLevelUpCost(currentLevel, m_ResearchSkillData.ResearchCostType);

            m_ResearchTimeText.text = Giant.Util.GetFormattedTime(m_ResearchCostData.UpgradeTime);

            m_CompleteObj.SetActive(false);
            m_UpgradeObj.SetActive(false);
            m_MaxLevelObj.SetActive(true);
            m_InstantUpdateBtnCostLinker.gameObject.SetActive(false);

            // The gauge gets the gray-scale material at max level; the other branch clears it.
            m_ImageGauge.material = GlobalDataStore.Inst.GetUIMaskGrayScaleMaterial();
            m_BeforeStat.text = m_ResearchSkillData.StatValueString(currentLevel);
            m_BeforeLevel.text = Datatable.Inst.GetUIText(UITextEnum.LABORATORY_CURRENT_LEVEL, currentLevel);

            m_BeforeLockObj.SetActive(false);
            m_BeforeStatObj.SetActive(true);
            m_SkillDescText.text = m_ResearchSkillData.DescByLevel(currentLevel);

            m_AfterStat.text = System.String.Empty;
            m_AfterLevel.text = System.String.Empty;

            // Nothing follows the max level, so the next-level panel is locked and its texts are
            // blanked.
            m_AfterLockObj.SetActive(true);
            m_AfterStatObj.SetActive(false);
            m_UnlockLevelText.text = System.String.Empty;
        }

        InitTargetIcon();

        // The tab index + 1 is compared with the one-based group ID.
        m_OwnedHeroInfoBtn.SetActive(m_SelectedTabIndex + 1 != (int)ResearchSkillGroupID.SUPPORT);//서포트 스킬일 경우 꺼준다.
    }

    void InitTargetIcon()
    {
        // Group targets take precedence; role icons are shown only when the skill lists no groups.
        List<int> targetGroupList = m_ResearchSkillData.TargetGroupList();
        List<int> targetRoleList = m_ResearchSkillData.TargetRoleList();
        bool isGroup = true;

        if(targetGroupList.Count == 0)
        {
            isGroup = false;
        }

        for (int i = 0; i < m_TargetGroupImage.Length; ++i)
        {
            // Every image is hidden first, so images beyond the list's length stay hidden, and
            // list entries beyond the image count are not shown.
            m_TargetGroupImage[i].gameObject.SetActive(false);

            if (isGroup)
            {
                if (i < targetGroupList.Count)
                {
                    // The sprite is the first group mark offset by ID - 1: group 3 gives
                    // BASIC_GROUPMARK1 + 2, which relies on the mark values being consecutive.
                    m_TargetGroupImage[i].sprite = m_IconGroupSpriteSet.GetSprite((SpriteType)((int)SpriteType.BASIC_GROUPMARK1 + targetGroupList[i] - 1));
                    m_TargetGroupImage[i].gameObject.SetActive(true);
                }
            }
            else
            {
                if (i < targetRoleList.Count)
                {
                    // The same offset applies to roles, starting from BASIC_ROLEMARK1.
                    m_TargetGroupImage[i].sprite = m_IconRoleSpriteSet.GetSprite((SpriteType)((int)SpriteType.BASIC_ROLEMARK1 + targetRoleList[i] - 1));
                    m_TargetGroupImage[i].gameObject.SetActive(true);
                }
            }
        }
    }
}
