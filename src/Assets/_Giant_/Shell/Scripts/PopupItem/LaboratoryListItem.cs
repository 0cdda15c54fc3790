/*
 * Shows one research skill as a row in a scrolling list, with its title, target icons, level,
 * description and an upgrade button whose state follows the account's single running research
 * upgrade. SetData stores the skill row, the tab index and the click callback, and fills the
 * target icons. UpdateControls must be called after SetData because it reads researchSkillData; it
 * loads the current level and the next-level cost, themes the row by research group, and picks the
 * normal, upgrading or complete state. While this skill is upgrading, the CheckTimeLeft coroutine
 * refreshes the remaining time and the instant-complete price every tick until server time reaches
 * the end time, then marks the row complete. Clicks reach the SetData callback, which receives the
 * row itself.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using STDOTweenExtensions;
using STExtensions;
using UnityEngine;
using UnityEngine.UI;

public class LaboratoryListItem : STScrollRectItem
{
    [SerializeField] private Text m_Title;
    [SerializeField] private Text m_Desc;
    [SerializeField] private Text m_Level;
    [SerializeField] private TimeTextLinker m_TimeText;
    [SerializeField] private Text m_UpgradeBtnText;
    [SerializeField] private SpriteSet m_IconBaseSpriteSet;
    [SerializeField] private SpriteSet m_IconRoleSpriteSet;
    [SerializeField] private SpriteSet m_IconRaceSpriteSet;
    [SerializeField] private SpriteSet m_BackgroundSpriteSet;
    [SerializeField] private SpriteSet m_GlobalButtonSpriteSet;
    [SerializeField] private UICostButtonLinker m_UpdateBtnCostLinker;
    [SerializeField] private Image[] m_TargetGroupObject;
    [SerializeField] private Image m_BGImage;
    [SerializeField] private Image m_LevelImage;
    [SerializeField] private Image m_UpgradeButtonBG;

    [SerializeField] private GameObject m_LockObject;
    [SerializeField] private GameObject m_MaxLevelButtonObject;
    [SerializeField] private GameObject m_CompleteButtonObject;
    [SerializeField] private GameObject m_TimeObject;
    [SerializeField] private GameObject m_ProgressAnimator;
    [SerializeField] private GameObject m_CompleteAnimator;

    [SerializeField] private STButton m_UpgradeButton;
    [SerializeField] private STButton m_CompleteButton;

    /// <summary>
    /// Last state passed to SetStatus, so whoever receives this row in the click callback can read
    /// whether it was normal, upgrading or complete.
    /// </summary>
    [System.NonSerialized] public UpgradeStatus researchSkillStatus;
    [System.NonSerialized] public Datatable.ResearchSkill researchSkillData;
    private int m_TabIndex;
    /// <summary>
    /// The account's current level of this skill, refreshed by UpdateControls; 0 means not yet
    /// researched, which greys and locks the row.
    /// </summary>
    private int m_SkillLevel;
    /// <summary>
    /// True when the next-level cost row has IsFreeComplete equal to 1; while upgrading, the button
    /// then shows a free price instead of a ticking gem cost.
    /// </summary>
    private bool m_IsFreeInstantlyComplete;
    /// <summary>
    /// Cost row for level m_SkillLevel + 1, or null when the table has none, which UpdateControls
    /// treats as the maximum level.
    /// </summary>
    private Datatable.ResearchCost m_ResearchCostData;
    private System.Action<LaboratoryListItem> clickButtonAction;

    public int tabIndex
    {
        get { return m_TabIndex; }
    }

    protected override void Awake()
    {
        base.Awake();
        // The effects and the max-level button start hidden; SetStatus and UpdateControls turn on
        // whichever one the current state needs.
        m_ProgressAnimator.SetActive(false);
        m_CompleteAnimator.SetActive(false);
        m_MaxLevelButtonObject.SetActive(false);
    }

    /// <summary>
    /// Must run before UpdateControls or InitTargetIcon, since both read researchSkillData.
    /// </summary>
    public void SetData(Datatable.ResearchSkill data, int tabIndex, System.Action<LaboratoryListItem> action)
    {
        m_TabIndex = tabIndex;
        researchSkillData = data;
        m_Title.text = data.Name;
        clickButtonAction = action;
        InitTargetIcon();
    }

    public void SetUpgradeMarker(int marker, params int[] markers)
    {
        m_UpgradeButton.SetMarker(marker, markers);
    }

    public void SetCompleteMarker(int marker, params int[] markers)
    {
        m_CompleteButton.SetMarker(marker, markers);
    }

    /// <summary>
    /// Fills the icon slots with race icons from the skill's target groups or, only when that group
    /// list is empty, with role icons. Each slot is hidden first and shown only if the chosen list
    /// has an entry at its index, so extra slots stay hidden and list entries beyond the slot count
    /// are dropped. Example: three slots and groups [2, 5] give slot 0 the sprite RaceBase + 1,
    /// slot 1 RaceBase + 4, and slot 2 hidden.
    /// </summary>
    public void InitTargetIcon()
    {
        List<int> targetGroupList = DatatableExtensions.TargetGroupList(researchSkillData);
        List<int> targetRoleList = DatatableExtensions.TargetRoleList(researchSkillData);

        var isGroupEnable = true;

        if (targetGroupList.Count == 0)
        {
            isGroupEnable = false;
        }

        for (int i = 0; i < m_TargetGroupObject.Length; i++)
        {
            m_TargetGroupObject[i].gameObject.SetActive(false);

            if (isGroupEnable)
            {
                if (i >= targetGroupList.Count)
                    continue;
                
                m_TargetGroupObject[i].sprite = m_IconRaceSpriteSet.GetSprite(SpriteType.RaceBase + targetGroupList[i] - 1);
                m_TargetGroupObject[i].gameObject.SetActive(true);
            }
            else
            {
                if (i >= targetRoleList.Count)
                    continue;
                
                m_TargetGroupObject[i].sprite = m_IconRoleSpriteSet.GetSprite(SpriteType.RoleBase + targetRoleList[i] - 1);
                m_TargetGroupObject[i].gameObject.SetActive(true);
            }
        }
    }
    
    /// <summary>
    /// Ignores the tap unless the cost linker's IsCheckBuffEvent is true; OnClickButtonMaxLevel
    /// skips that check.
    /// </summary>
    public void OnClickButton()
    {
        if (!m_UpdateBtnCostLinker.IsCheckBuffEvent)
            return;
        
        clickButtonAction?.Invoke(this);
    }
    
    public void OnClickButtonMaxLevel()
    {
        clickButtonAction?.Invoke(this);
    }

    /// <summary>
    /// Rebuilds the row from account data and can be called repeatedly. It first resets the state
    /// to NORMAL and stops any countdown, then sets the group theme and the locked or unlocked
    /// look. Finally it reads the account's one research upgrade. If that upgrade is this skill,
    /// the row shows upgrading with a countdown while the end time is still ahead, or complete once
    /// it has passed. Otherwise the row shows the next-level cost, or the max-level button when
    /// there is no cost row.
    /// </summary>
    public void UpdateControls()
    {
        m_SkillLevel = AccountDataStore.instance.GetResearchSkillLevel(researchSkillData.ID);
        m_ResearchCostData = Datatable.Inst.GetResearchLevelUpCost(m_SkillLevel + 1, researchSkillData.ResearchCostType);
        m_Level.text = m_SkillLevel.ToString();
        m_IsFreeInstantlyComplete = m_ResearchCostData != null ? m_ResearchCostData.IsFreeComplete == 1 : false;
        SetStatus(UpgradeStatus.NORMAL);
        // Stops the countdown started by name below, so a repeated UpdateControls never leaves two
        // countdowns running.
        StopCoroutine(nameof(CheckTimeLeft));

        // The cast accepts any GroupID; unknown values fall to the default branch, which uses
        // background 0, button sprite 4 and the Support color.
        switch ((RESEARCH_GROUP) researchSkillData.GroupID)
        {
            case RESEARCH_GROUP.ATTACK:
                m_BGImage.sprite = m_BackgroundSpriteSet.GetSprite(SpriteType.Laboratory_Background_0);
                m_UpgradeButtonBG.sprite = m_GlobalButtonSpriteSet.GetSprite(SpriteType.GlobalButton_6);
                m_LevelImage.color = GlobalDataStore.Inst.GetGameColor(ColorType.Attack);
                break;
            case RESEARCH_GROUP.DEFENSE:
                m_BGImage.sprite = m_BackgroundSpriteSet.GetSprite(SpriteType.Laboratory_Background_1);
                m_UpgradeButtonBG.sprite = m_GlobalButtonSpriteSet.GetSprite(SpriteType.GlobalButton_1);
                m_LevelImage.color = GlobalDataStore.Inst.GetGameColor(ColorType.Defense);
                break;
            case RESEARCH_GROUP.SUPPORT:
                m_BGImage.sprite = m_BackgroundSpriteSet.GetSprite(SpriteType.Laboratory_Background_2);
                m_UpgradeButtonBG.sprite = m_GlobalButtonSpriteSet.GetSprite(SpriteType.GlobalButton_2);
                m_LevelImage.color = GlobalDataStore.Inst.GetGameColor(ColorType.Support);
                break;
            case RESEARCH_GROUP.GIANT:
                m_BGImage.sprite = m_BackgroundSpriteSet.GetSprite(SpriteType.Laboratory_Background_3);
                m_UpgradeButtonBG.sprite = m_GlobalButtonSpriteSet.GetSprite(SpriteType.GlobalButton_3);
                m_LevelImage.color = GlobalDataStore.Inst.GetGameColor(ColorType.Giant);
                break;
            default:
                m_BGImage.sprite = m_BackgroundSpriteSet.GetSprite(SpriteType.Laboratory_Background_0);
                m_UpgradeButtonBG.sprite = m_GlobalButtonSpriteSet.GetSprite(SpriteType.GlobalButton_4);
                m_LevelImage.color = GlobalDataStore.Inst.GetGameColor(ColorType.Support);
                break;
        }

        // Level 0 shows the row greyed and locked, hides the level number and describes level 1.
        // The else branch undoes every one of these changes, so a row reused for an unlocked skill
        // loses the locked look.
        if (m_SkillLevel == 0)
        {
            m_BGImage.SetGrayScale(true);
            m_UpgradeButtonBG.SetGrayScale(true);
            m_LevelImage.SetGrayScale(true);
            m_LockObject.SetActive(true);
            m_Level.gameObject.SetActive(false);
            m_Desc.text = DatatableExtensions.DescByLevel(researchSkillData, 1, m_SkillLevel == 0);
        }
        else
        {
            m_Level.gameObject.SetActive(true);
            m_LockObject.SetActive(false);
            m_BGImage.SetGrayScale(false);
            m_UpgradeButtonBG.SetGrayScale(false);
            m_LevelImage.SetGrayScale(false);
            m_Desc.text = DatatableExtensions.DescByLevel(researchSkillData, m_SkillLevel, m_SkillLevel == 0);
        }

        // The account tracks only one research upgrade, by skill id, so this row is upgrading or
        // complete only when that id is this skill's id.
        if (AccountDataStore.instance.baseData.researchUpgrade.idResearchSkill == researchSkillData.ID)
        {
            var nowMillis = GiantHandler.Inst.serverTime;
            var endMillis = AccountDataStore.instance.baseData.researchUpgrade.time;
            if (nowMillis < endMillis)
            {
                // Unity cannot start a coroutine on an inactive object, so an inactive row keeps
                // the NORMAL state set above until UpdateControls runs again while it is active.
                if (gameObject.activeSelf)
                {
                    SetStatus(UpgradeStatus.UPGRADING);
                    StartCoroutine(nameof(CheckTimeLeft));
                }
            }
            else
            {
                // The end time has passed but the upgrade is still recorded for this skill, so the
                // row shows the complete button.
                SetStatus(UpgradeStatus.COMPLETE);
            }
        }
        else
        {
            var anotherResearch = false;
            // This branch already excludes this skill, so any nonzero id means another skill is
            // upgrading, which disables upgrading here.
            if (AccountDataStore.instance.baseData.researchUpgrade.idResearchSkill != 0)
            {
                anotherResearch = true;
            }
            
            if (m_ResearchCostData != null)
            {
                // Upgrading needs the player's hall level to reach the cost row's EnableHallLevel
                // and no other research running. The displayed price uses the buff event for this
                // skill's group.
                var isEnable = PlayerDataStore.PlayerData.HallLv >= m_ResearchCostData.EnableHallLevel && !anotherResearch;
                
                var buffEvent = m_ResearchCostData.BuffEvent(researchSkillData.GroupID);
                
                m_UpdateBtnCostLinker.SetEnableAndEnoughCostType(
                    m_ResearchCostData.CostItemID,
                    isEnable,
                    m_ResearchCostData.CostValue(buffEvent),
                    buffEvent);

                m_MaxLevelButtonObject.SetActive(false);
            }
            else
            {
                // No cost row for the next level means the skill is at its maximum level.
                m_UpdateBtnCostLinker.gameObject.SetActive(false);
                m_MaxLevelButtonObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Runs only while this skill's upgrade end time is ahead of server time. With free instant
    /// complete, the button is set once to a Cash cost of 0 with the free label. Otherwise each
    /// tick recomputes the gem cost from the current server time. Every tick shows the whole
    /// seconds left against the full UpgradeTime, waits one second, and re-reads server time, so
    /// the loop ends by server clock rather than by counting ticks. It then switches the row to
    /// COMPLETE.
    /// </summary>
    private IEnumerator CheckTimeLeft()
    {
        var nowMillis = GiantHandler.Inst.serverTime;
        var endMillis = AccountDataStore.instance.baseData.researchUpgrade.time;
        var gemCost = Giant.Util.GetCompleteCost(GiantHandler.Inst.serverTime, AccountDataStore.instance.baseData.researchUpgrade.time, Datatable.Inst.settingData.InstantCompleteCostOnResearch);

        if (m_UpdateBtnCostLinker && m_IsFreeInstantlyComplete)
        {
            m_UpdateBtnCostLinker.SetEnableAndEnoughCostType(PlayerDataFieldType.Cash, true, 0, BUFF_EVENT.NONE);
            m_UpdateBtnCostLinker.SetText(Datatable.Inst.GetUIText(UITextEnum.PURCHASE_FREE), true);
        }

        bool isEnable = PlayerDataStore.PlayerData.HallLv >= m_ResearchCostData.EnableHallLevel;

        int upgradeTime = m_ResearchCostData != null ? m_ResearchCostData.UpgradeTime : 1;
        // One wait object is reused for every tick through SetWaitTime.
        STWaitForSecondsRealtime waitTime = new STWaitForSecondsRealtime();

        while (nowMillis < endMillis)
        {
            // Converts the gap to whole seconds, truncating: a gap of 2500 gives 2.5, shown as 2.
            var millis = (int) ((endMillis - nowMillis) * 0.001f);

            m_TimeText.SetTime(millis, upgradeTime);

            // Skipped on the free path, so the free label set before the loop stays in place.
            if (!m_IsFreeInstantlyComplete && m_UpdateBtnCostLinker)
            {
                gemCost = Giant.Util.GetCompleteCost(
                        GiantHandler.Inst.serverTime,
                        AccountDataStore.instance.baseData.researchUpgrade.time,
                        Datatable.Inst.settingData.InstantCompleteCostOnResearch);

                m_UpdateBtnCostLinker.SetEnableAndEnoughCostType(
                    PlayerDataFieldType.Cash, 
                    isEnable, 
                    gemCost, 
                    BUFF_EVENT.NONE);
            }

            yield return waitTime.SetWaitTime(1f);

            nowMillis = GiantHandler.Inst.serverTime;
        }

        SetStatus(UpgradeStatus.COMPLETE);
    }

    /// <summary>
    /// Records the state and hides both effects first, so only the effect for the new state shows.
    /// NORMAL and UPGRADING keep the cost button visible with different labels. UPGRADING also sets
    /// the button background to sprite 1, replacing the group sprite that UpdateControls applied
    /// after its NORMAL reset, and shows the timer and the progress effect. COMPLETE swaps the cost
    /// button for the complete button and plays the level pop.
    /// </summary>
    private void SetStatus(UpgradeStatus status)
    {
        researchSkillStatus = status;

        m_ProgressAnimator.SetActive(false);
        m_CompleteAnimator.SetActive(false);

        switch (status)
        {
            case UpgradeStatus.NORMAL:
                m_UpdateBtnCostLinker.gameObject.SetActive(true);
                m_UpgradeBtnText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_UPGRADE);
                m_CompleteButtonObject.SetActive(false);
                m_TimeObject.SetActive(false);
                break;
            case UpgradeStatus.UPGRADING:
                m_UpdateBtnCostLinker.gameObject.SetActive(true);
                m_UpgradeBtnText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_COMPLETE_INSTANTLY);
                m_UpgradeButtonBG.sprite = m_GlobalButtonSpriteSet.GetSprite(SpriteType.GlobalButton_1);
                m_CompleteButtonObject.SetActive(false);
                m_TimeObject.SetActive(true);
                m_ProgressAnimator.SetActive(true);
                break;
            case UpgradeStatus.COMPLETE:
                m_UpdateBtnCostLinker.gameObject.SetActive(false);
                m_CompleteButtonObject.SetActive(true);
                m_TimeObject.SetActive(false);
                m_CompleteAnimator.SetActive(true);
                CompleteAnimation();
                break;
        }
    }

    /// <summary>
    /// Pops the level number to 1.3 times its size, shrinks it to 0.8 and settles it at 1, taking
    /// 0.5 seconds in all (0.2 + 0.2 + 0.1).
    /// </summary>
    private Sequence CompleteAnimation()
    {
        Sequence seq = DOTween.Sequence();

        seq.Append(m_Level.gameObject.transform.DOScaleXY(1.3f, 0.2f));
        seq.Append(m_Level.gameObject.transform.DOScaleXY( 0.8f, 0.2f));
        seq.Append(m_Level.gameObject.transform.DOScaleXY( 1, 0.1f));

        return seq;
    }
}
