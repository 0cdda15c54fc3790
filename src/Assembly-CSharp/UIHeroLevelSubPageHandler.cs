/*
 * Levels a hero up by spending Ether, over one or more levels at once. Init resets the chosen step
 * count to 1, and InitUI sets the fixed texts and the slider range. InitUI also finds the highest
 * level the current Ether can pay for. UpdateUI then draws the chosen target level, its color and
 * its cost. The plus and minus buttons and the slider change m_AddLevel and redraw. The level-up
 * button checks its rules in order before sending the request. On success it plays a sound, checks
 * tutorial triggers and calls m_OnUpdateAction.
 */
using UnityEngine;

public class UIHeroLevelSubPageHandler : UIHeroSubPageHandler
{
    [SerializeField] private STText m_LevelText;
    [SerializeField] private STText m_ExpText;

    [SerializeField] private STText m_ShowLevelText;
    [SerializeField] private STGauge m_Gauge;

    [SerializeField] private STSlider m_Slider;
    [SerializeField] private STText m_SliderMinLevelText;
    [SerializeField] private STText m_SliderMaxLevelText;

    [SerializeField] private UICostButtonLinker m_CostButton;

    /// <summary>
    /// Highest level the current Ether can reach; equals the current level when even one level is
    /// unaffordable.
    /// </summary>
    private int m_MaxLevelByEther;
    /// <summary>
    /// Number of levels to add; the controls keep it at 1 or more.
    /// </summary>
    private int m_AddLevel;

    //======================================================================

    public override void SetData(HeroListItem item)
    {
        base.SetData(item);

        Init();
    }

    public override void UpdateData()
    {
        Init();
    }

    //======================================================================

    private void Init()
    {
        m_AddLevel = 1;

        // InitUI must run first, because UpdateUI colors the target level using m_MaxLevelByEther.
        InitUI();
        UpdateUI();

        if (m_HeroData.level == m_HeroData.maxLevel)
        {
            if (m_HeroData.isMaxEvo)
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.CORE_HERO_LEVELUP_MAX_EVO_MSG);
            else
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.CORE_HERO_LEVELUP_MAX_MSG);
        }
    }

    //======================================================================
    // e_vt : Callbacks from UGUI components

    public void OnClickPlusBtn()
    {
        // Stops growing once the target reaches max level; at level 10 with max 20, m_AddLevel can
        // reach 10.
        if (m_HeroData.level + m_AddLevel >= m_HeroData.maxLevel)
            return;

        m_AddLevel++;

        UpdateUI();
    }

    public void OnClickMinusBtn()
    {
        if (m_AddLevel <= 1)
            return;

        m_AddLevel--;

        UpdateUI();
    }

    public void OnValueChangeLevelSlider(float value)
    {
        // The slider value is cast to int, dropping any fraction.
        int addLevel = (int)m_Slider.value;

        // Returns early when nothing changed, as when UpdateUI sets the slider back to m_AddLevel.
        if (addLevel == m_AddLevel)
            return;

        m_AddLevel = addLevel;
        UpdateUI();
    }

    public void OnClickLevelUpBtn()
    {
        if (m_HeroData.isLocked)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_NOT_HAVE_HERO);
            return;
        }

        // 재료 체크
        if (m_CostButton.IsCheckBuffEvent == false)
            return;

        // 토글 레벨 업 체크 
        if (m_CostButton.IsEnable == false)
            return;

        // 재화 체크
        if (m_CostButton.IsEnoughCost == false)
        {
            m_CostButton.DefaultNotEnoughAction();
            return;
        }

        // Sends at least one level even if m_AddLevel dropped below 1.
        GiantHandler.Inst.doEtherLevelUpHero(m_HeroData.idHero, Mathf.Max(m_AddLevel, 1))
            .SetSuccessAction(DoLevelUpResult);
    }

    private void DoLevelUpResult()
    {
        SoundManager.instance.PlayEffect(SoundEffect.HeroLevelup);
        UITutorialEventManager.instance.CheckTriggers(EVENT_TRIGGER.ANY_HERO_REACHED_LV, EVENT_TRIGGER.HERO_LV);

        m_OnUpdateAction?.Invoke();
    }

    //======================================================================

    private void InitUI()
    {
        int nowHeroLevel = m_HeroData.level;
        int maxHeroLevel = m_HeroData.maxLevel;

        m_LevelText.text = $"{Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL_ML)} {nowHeroLevel} / {maxHeroLevel}";

        if (nowHeroLevel == maxHeroLevel)
            m_ExpText.text = "";
        else
        {
            Datatable.Inst.GetHeroExp(nowHeroLevel, m_HeroData.exp, out int currentExp, out int requireExp);

            m_ExpText.text = $"{Datatable.Inst.GetUIText(UITextEnum.COMMON_EXP)} {currentExp} / {requireExp}";
        }


        // The slider's low label is the next level, or the current level when already at max.
        int minLevel = nowHeroLevel == maxHeroLevel ? nowHeroLevel : nowHeroLevel + 1;

        m_Slider.value = m_AddLevel;
        m_Slider.minValue = 1;
        // At level 10 with max 20, minLevel is 11 and the slider runs 1 to 10, matching levels 11
        // to 20; at max it is fixed at 1.
        m_Slider.maxValue = maxHeroLevel - minLevel + 1;

        m_SliderMinLevelText.text = minLevel.ToString();
        m_SliderMaxLevelText.text = maxHeroLevel.ToString();


        m_MaxLevelByEther = nowHeroLevel;
        int heroExp = m_HeroData.exp;

        // Each level costs its cumulative required exp minus the hero's current exp; the loop
        // stops at the first level the Ether cannot cover.
        for (int i = nowHeroLevel + 1; i <= maxHeroLevel; i++)
        {
            if (AccountDataStore.instance.CheckEnoughCostType((int)PlayerDataFieldType.Ether, Datatable.Inst.GetRequireExp(CHARACTER_TYPE.HERO, i) - heroExp, false) == false)
                break;

            m_MaxLevelByEther = i;
        }

        // Share of the remaining levels that are affordable: at level 10, max 20, affordable to
        // 14, the gauge is 0.4.
        m_Gauge.fillAmount = nowHeroLevel == maxHeroLevel ? 0 : (float)(m_MaxLevelByEther - nowHeroLevel) / (maxHeroLevel - nowHeroLevel);
    }

    private void UpdateUI()
    {
        int nowHeroLevel = m_HeroData.level;
        int nowHeroEXP = m_HeroData.exp;
        int maxHeroLevel = m_HeroData.maxLevel;

        // The target is clamped so it never passes max level.
        int afterHeroLevel = Mathf.Min(nowHeroLevel + m_AddLevel, maxHeroLevel);

        m_ShowLevelText.text = $"{Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL_ML)} {afterHeroLevel}";
        // Targets above the affordable level get the impossible color.
        m_ShowLevelText.colorType = afterHeroLevel <= m_MaxLevelByEther ? ColorType.Lv_Cost_Text : ColorType.Lv_Impossible_Text;

        m_Slider.value = m_AddLevel;

        if (nowHeroLevel == maxHeroLevel)
        {
            m_CostButton.gameObject.SetActive(false);
            return;
        }

        Datatable.Inst.GetHeroExp(afterHeroLevel, m_HeroData.exp, out int currentExp, out int requireExp);

        // Cost is the total exp for the target level minus current exp, so one request covers all
        // chosen levels.
        int needCost = m_AddLevel > 0 ? Datatable.Inst.GetRequireExp(CHARACTER_TYPE.HERO, afterHeroLevel) - nowHeroEXP : 0;

        m_CostButton.gameObject.SetActive(true);
        // Enabled only when Ether level-up is unlocked, the hero is owned and at least one level
        // is chosen.
        m_CostButton.SetEnableAndEnoughCostType((int)PlayerDataFieldType.Ether, Datatable.Inst.IsUnlockContents(UNLOCK_CONTENTS.LV_UP_BY_ETHER) && !m_HeroData.isLocked && m_AddLevel > 0, needCost, BUFF_EVENT.NONE);
    }
}
