/*
 * Shows one hero skill at a chosen level (icon, name, type, cooldown and description) together
 * with the conditions and costs for raising it. SetData records the skill, the hero and the
 * learned level, then probes the level-up cost table level by level to find the highest level the
 * player can browse to. UpdateUI rebuilds the text for the displayed level, then UpdateUI_Cost
 * loads the cost of the next level into shared fields (required evolution, required rank, cost
 * list) that OnClickSkillUpBtn checks before it sends a skill-up request. The browsed level and
 * the learned level are kept apart, so upgrades are only allowed while viewing the current level.
 */
using AL;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIHeroSkillSubPageHandler : UIHeroSubPageHandler
{
    [SerializeField]
    STRawImage m_IconImage;

    [SerializeField]
    STText m_NameText;

    [SerializeField]
    STText m_LevelText;

    [SerializeField]
    STText m_DescText;

    [SerializeField]
    STText m_ConditionText;

    [SerializeField]
    RewardItemSlotItem[] m_MaterialItems;

    [SerializeField]
    UICostButtonLinker m_CostButton;

    Datatable.SkillSet m_SkillSet;

    /// <summary>
    /// Cost list for the next level: entry 0 is the main cost paid through the cost button, with x
    /// as the cost type and y as the amount; later entries are extra materials.
    /// </summary>
    List<IntVector2> m_CostList;
    int m_SkillLv;
    /// <summary>
    /// Level currently displayed, at least 1; it differs from m_SkillLv while the player browses
    /// other levels with the arrow buttons.
    /// </summary>
    int m_ShowSkillLv;
    int m_MaxSkillLv;
    int m_UpEvo;
    int m_UpRank;

    /// <summary>
    /// Set in UpdateUI_Cost: the hero is unlocked, a next level exists, and the hero's evolution
    /// and rank meet that level's requirements.
    /// </summary>
    bool m_IsSatisfy;

    public void SetData(Datatable.SkillSet skillSet, int skillLv, GiantHeroData heroData)
    {
        m_SkillSet = skillSet;
        m_HeroData = heroData;
        m_SkillLv = skillLv;

        // An unlearned skill (level 0) is displayed at level 1.
        m_ShowSkillLv = Mathf.Max(skillLv, 1);

        int findLv = m_ShowSkillLv;

        // Walks upward while the table still has a cost for findLv; for example, starting at 3
        // with costs for 3, 4 and 5 but none for 6, m_MaxSkillLv ends at 5. The same call also
        // leaves the out fields filled with the failed lookup, and UpdateUI_Cost refills them.
        while (true)
        {
            Datatable.Inst.GetSkillLevelUpCost(m_SkillSet.CharSkillIndex, findLv, out m_UpEvo, out m_UpRank, out m_CostList);
            if (m_UpEvo <= 0 || m_CostList.Count <= 0)
            {
                break;
            }
            m_MaxSkillLv = findLv++;
        }
        UpdateUI();
    }

    public override void UpdateData()
    {
        base.UpdateData();
        UpdateUI();
    }

    public void OnClickSkillUpBtn()
    {
        if (m_HeroData.isLocked)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_NOT_HAVE_HERO);
            return;
        }

        // The checks run in order: hero owned, the cost button's buff event check, evolution and
        // rank requirement, extra materials, then the main cost. Each failure shows its own
        // message and stops.
        if (!m_CostButton.IsCheckBuffEvent) return;

        if (!m_IsSatisfy)
        {
            // A learned skill is blocked by the rank requirement, an unlearned one by the
            // evolution requirement, matching the condition text from UpdateUI_Cost.
            if (m_SkillLv > 0)
            {
                GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.HERO_SKILL_NEXT_HERO_RANK, m_UpRank));
            }
            else
            {
                GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.HERO_SKILL_OPEN_HERO_EVO, m_UpEvo));
            }
            return;
        }

        if (!IsEnoughExtraCost())
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.HERO_EQUIP_NOT_ENOUGH_MATERIAL_ITEM_MSG));
            return;
        }

        if (!m_CostButton.IsEnoughCost)
        {
            m_CostButton.DefaultNotEnoughAction();
            return;
        }

        int idSkill = m_SkillSet.SkillID;

        GiantHandler.Inst.doSkillUpHero(m_HeroData.idHero, idSkill).SetSuccessAction(() =>
        {
            // After success the learned level is read back from the hero data, and the display
            // snaps to that level so the next upgrade can be enabled.
            m_SkillLv = m_HeroData.skill[idSkill];
            m_ShowSkillLv = m_SkillLv;
            UpdateUI();
            SoundManager.instance.PlayEffect(SoundEffect.HeroSkillup);
            m_OnUpdateAction?.Invoke();
        });
    }

    public void OnClickPrevLevelBtn()
    {
        // Browsing is limited to 1 through m_MaxSkillLv.
        if (m_ShowSkillLv <= 1) return;
        --m_ShowSkillLv;
        UpdateUI();
    }

    public void OnClickNextLevelBtn()
    {
        if (m_ShowSkillLv >= m_MaxSkillLv) return;
        ++m_ShowSkillLv;
        UpdateUI();
    }

    private void UpdateUI()
    {
        // Fields are cleared first, so a skill type outside the switch or a missing table row
        // leaves them blank while the cost section is still refreshed.
        ResetUI();

        int idSkill = m_SkillSet.SkillID;

        SKILL_TYPE type = (SKILL_TYPE)m_SkillSet.Type;
        switch (type)
        {
            case SKILL_TYPE.FATAL_SKILL:
                {
                    UpdateUI_ActiveSkill(idSkill, m_ShowSkillLv, UserSkillType.Fatal);
                    break;
                }
            case SKILL_TYPE.TOUCH_SKILL:
                {
                    UpdateUI_ActiveSkill(idSkill, m_ShowSkillLv, UserSkillType.Touch);
                    break;
                }
            case SKILL_TYPE.ACTIVE_SKILL1:
            case SKILL_TYPE.ACTIVE_SKILL2:
            case SKILL_TYPE.ACTIVE_SKILL3:
            case SKILL_TYPE.ACTIVE_SKILL4:
                {
                    UpdateUI_ActiveSkill(idSkill, m_ShowSkillLv, UserSkillType.Auto);
                    break;
                }
            case SKILL_TYPE.PASSIVE_SKILL1:
            case SKILL_TYPE.PASSIVE_SKILL2:
            case SKILL_TYPE.PASSIVE_SKILL3:
                {
                    UpdateUI_PassiveSkill(idSkill, m_ShowSkillLv);
                    break;
                }
        }

        UpdateUI_Cost();
    }

    void UpdateUI_ActiveSkill(int idSkill, int skillLv, UserSkillType userSkillType)
    {
        Datatable.ActiveSkill activeSkill;
        if (!Datatable.Inst.dtActiveSkill.TryGetValue(idSkill, out activeSkill))
        {
            return;
        }

        string coolTimeString = "";
        SKILL_USE useType = (SKILL_USE)activeSkill.UseType;
        // Only touch and cooldown use types get a cooldown line; any other use type leaves it
        // empty, and its trailing newline is then omitted.
        switch (useType)
        {
            case SKILL_USE.TOUCH:
                coolTimeString = Datatable.Inst.GetUIText(UITextEnum.HERO_SKILL_COOLTIME_TOUCH, activeSkill.CoolTime) + "\n";
                break;
            case SKILL_USE.COOL:
                coolTimeString = Datatable.Inst.GetUIText(UITextEnum.HERO_SKILL_COOLTIME_COOL, activeSkill.CoolTime) + "\n";
                break;
        }

        UpdateUI_Common(skillLv, userSkillType, activeSkill.IsSpell != 0, coolTimeString,
            activeSkill.Icon, activeSkill.Name, Giant.Util.GetActiveSkillDesc(activeSkill, skillLv));
    }

    void UpdateUI_PassiveSkill(int idSkill, int skillLv)
    {
        Datatable.PassiveSkill passiveSkill;
        if (!Datatable.Inst.dtPassiveSkill.TryGetValue(idSkill, out passiveSkill))
        {
            return;
        }

        UpdateUI_Common(skillLv, UserSkillType.Auto, false, "",
            passiveSkill.Icon, passiveSkill.Name, Giant.Util.GetPassiveSkillDesc(passiveSkill, skillLv));
    }

    void UpdateUI_Common(int skillLv, UserSkillType userSkillType, bool isSpell, string coolTimeString, string icon, string name, string desc)
    {
        m_IconImage.AsyncLoadTexture(icon);

        Giant.Util.SetCommonLevel(m_LevelText, skillLv);
        m_NameText.text = name;

        string skillType = "";
        switch (userSkillType)
        {
            case UserSkillType.Fatal:
                skillType = Datatable.Inst.GetUIText(UITextEnum.HERO_SKILL_FATAL);
                break;
            case UserSkillType.Touch:
                skillType = Datatable.Inst.GetUIText(UITextEnum.HERO_SKILL_TOUCH);
                break;
            case UserSkillType.Auto:
                skillType = Datatable.Inst.GetUIText(UITextEnum.HERO_SKILL_AUTO);
                break;
        }

        // A spell wraps the type label in the spell text, with the plain label as its argument.
        if (isSpell)
            skillType = Datatable.Inst.GetUIText(UITextEnum.HERO_SKILL_SPELL, skillType);

        // The type label and the cooldown line are drawn at size 30 above the description.
        m_DescText.text =
             AL.Util.StringFormat("<size=30>{0}\n{1}</size>\n{2}",
                Datatable.Inst.GetUIText(UITextEnum.HERO_SKILL_TYPE_NAME, skillType),
                 coolTimeString, desc);
    }

    void UpdateUI_Cost()
    {
        // Costs are looked up for the level after the one displayed, so browsing to another level
        // shows what raising it would need.
        int findLv = m_ShowSkillLv + 1;
        Datatable.Inst.GetSkillLevelUpCost(m_SkillSet.CharSkillIndex, findLv, out m_UpEvo, out m_UpRank, out m_CostList);

        m_IsSatisfy = !m_HeroData.isLocked && m_UpEvo > 0 && m_HeroData.evo >= m_UpEvo && m_HeroData.rank >= m_UpRank;

        // No condition text is shown when the requirements are met or when m_UpEvo is 0, which is
        // treated as having no further level.
        if (m_IsSatisfy || m_UpEvo == 0)
        {
            m_ConditionText.text = "";
        }
        else
        {
            if (m_SkillLv > 0)
            {
                m_ConditionText.text = Datatable.Inst.GetUIText(UITextEnum.HERO_SKILL_NEXT_HERO_RANK, m_UpRank);
            }
            else
            {
                m_ConditionText.text = Datatable.Inst.GetUIText(UITextEnum.HERO_SKILL_OPEN_HERO_EVO, m_UpEvo);
            }
        }

        // MaterialItemlinker
        for (int i = 0; i < m_MaterialItems.Length; ++i)
        {
            m_MaterialItems[i].gameObject.SetActive(false);
        }

        // Costs are shown only for a learned skill that has a next level with at least one cost
        // entry.
        bool costActive = (m_SkillLv > 0 && m_UpEvo > 0 && m_CostList.Count > 0);

        m_CostButton.gameObject.SetActive(costActive);
        if (costActive)
        {
            // Materials start at cost entry 1 and fill m_MaterialItems from slot 0, so the
            // material array needs one slot fewer than the cost list has entries.
            for (int i = 1; i < m_CostList.Count; ++i)
            {
                m_MaterialItems[i - 1].gameObject.SetActive(true);
                m_MaterialItems[i - 1].SetItemHaveCount(m_CostList[i].x, m_CostList[i].y);
            }

            // The button is enabled only when skill-up content is unlocked, the displayed level is
            // the learned level, the requirements are met and every extra material is on hand.
            m_CostButton.SetEnableAndEnoughCostType(m_CostList[0].x, Datatable.Inst.IsUnlockContents(UNLOCK_CONTENTS.SKILL_UP) && m_SkillLv == m_ShowSkillLv && m_IsSatisfy && IsEnoughExtraCost(), m_CostList[0].y);
        }
    }

    private bool IsEnoughExtraCost()
    {
        // Entry 0 is skipped here; the cost button checks it separately through IsEnoughCost.
        for (int i = 1; i < m_CostList.Count; ++i)
        {
            if (!AccountDataStore.instance.CheckEnoughCostType(m_CostList[i].x, m_CostList[i].y))
            {
                return false;
            }
        }
        return true;
    }

    private void ResetUI()
    {
        m_IconImage.texture = null;
        m_NameText.text = null;
        m_LevelText.text = null;
        m_DescText.text = null;
    }
}
