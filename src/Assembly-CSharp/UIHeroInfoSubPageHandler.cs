/*
 * Shows a hero's info page and rebuilds it on every SetData and UpdateData. Each rebuild
 * recomputes stats through one StatCalculator and writes the role and group tag, the description
 * and the combat point. It then writes three role-dependent main stats and the four parent stats,
 * and shows the voice button only when a voice exists. The stat button hands that same calculator
 * to a popup, so the popup shows the values from the latest rebuild.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIHeroInfoSubPageHandler : UIHeroSubPageHandler
{
    [SerializeField] private STText m_TypeText;
    [SerializeField] private STText m_DescText;

    [SerializeField] private STText m_MainStatText;
    [SerializeField] private STText m_ParentStatText;

    [SerializeField] private GameObject m_VoiceObj;
    [SerializeField] private CharacterStatPopup m_StatPopupPrefab;

    /// <summary>
    /// Shared with CharacterStatPopup, which gets this instance rather than a copy computed
    /// separately.
    /// </summary>
    private StatCalculator m_StatCalculator = new StatCalculator();

    //======================================================================

    public override void SetData(HeroListItem item)
    {
        base.SetData(item);

        UpdateUI();
    }

    public override void UpdateData()
    {
        base.UpdateData();

        UpdateUI();
    }

    //======================================================================
    // e_vt : Callbacks from UGUI components

    public void OnClickStatButton()
    {
        PanelManager.inst.ShowPopup<CharacterStatPopup>(m_StatPopupPrefab, m_StatCalculator);
    }

    //======================================================================

    private void UpdateUI()
    {
        m_StatCalculator.SetData(m_HeroData, null, AccountDataStore.instance.core.inventory, AccountDataStore.instance.researchSkill, m_HeroData.GetEquipCostumeID());
        m_StatCalculator.CalculateStat();

        // Role and group are offsets from HERO_TAG_TANK and HERO_GROUP_NONE, so those UITextEnum
        // entries must follow the numeric order of role and group values.
        m_TypeText.text = $"{Datatable.Inst.GetUIText((UITextEnum)(UITextEnum.HERO_TAG_TANK + m_HeroData.role))}, {Datatable.Inst.GetUIText((UITextEnum)(UITextEnum.HERO_GROUP_NONE + m_HeroData.group))}";
        m_DescText.text = m_HeroData.desc;

        m_MainStatText.text = GetMainStatString();
        m_ParentStatText.text = GetParentStatString();

        // The voice object is shown only when the hero's Voice_Get entry is non-empty.
        m_VoiceObj.SetActive(!string.IsNullOrEmpty(m_HeroData.charData.Voice_Get));
    }

    private string GetMainStatString()
    {
        List<CHILD_STAT> statArray = new List<CHILD_STAT>();
        // A role not listed here leaves the list empty, so only the combat point line is written.
        switch ((ROLE)m_HeroData.role)
        {
            case ROLE.TANK:
                statArray.Add(CHILD_STAT.PHYSICAL_DEF);
                statArray.Add(CHILD_STAT.MAGICAL_DEF);
                statArray.Add(CHILD_STAT.MAX_HP);
                break;
            case ROLE.MELEE_DEAL:
                statArray.Add(CHILD_STAT.PHYSICAL);
                statArray.Add(CHILD_STAT.PHYSICAL_DEF);
                statArray.Add(CHILD_STAT.MAX_HP);
                break;
            case ROLE.RANGE_DEAL:
                statArray.Add(CHILD_STAT.PHYSICAL);
                statArray.Add(CHILD_STAT.PHYSICAL_CRITICAL_CHANCE);
                statArray.Add(CHILD_STAT.MAX_HP);
                break;
            case ROLE.MAGIC_DEAL:
            case ROLE.HEAL:
                statArray.Add(CHILD_STAT.MAGICAL);
                statArray.Add(CHILD_STAT.MAGICAL_CRITICAL_CHANCE);
                statArray.Add(CHILD_STAT.MAX_HP);
                break;
        }

        StringBuilder stringBuilder = Giant.Util.GetStringBuilder();

        // The cast drops the fraction and N0 adds group separators, e.g. 12345.7 becomes "12,345"
        // in an English culture.
        long combatPoint = (long)m_StatCalculator.GetCombatPoint(false);
        stringBuilder.AppendFormat("{0} : {1}", Datatable.Inst.GetUIText(UITextEnum.HERO_LIST_COMBATPOINT), combatPoint.ToString("N0"));
        stringBuilder.AppendLine();

        for (int i = 0; i < statArray.Count; i++)
        {
            int statType = (int)statArray[i];
            int statColorType = (int)Giant.Util.GetStatColorType(statArray[i]);

            stringBuilder.AppendFormat("{0} : {1}", Datatable.GetStatNameString(STAT_TYPE.CHILD_STAT, statType), m_StatCalculator.GetStatValueString(STAT_TYPE.CHILD_STAT, statType));

            // No line break after the last stat, so the text ends without an empty line.
            if (i < statArray.Count - 1)
                stringBuilder.AppendLine();
        }

        return stringBuilder.ToString();
    }

    private string GetParentStatString()
    {
        StringBuilder stringBuilder = Giant.Util.GetStringBuilder();

        // Parent stat ids 1 to 4; a line break goes before each entry except the first.
        for (int i = 1; i < 5; i++)
        {
            if (i != 1)
                stringBuilder.AppendLine();

            stringBuilder.AppendFormat("{0} : {1}", Datatable.GetStatNameString(STAT_TYPE.PARENT_STAT, i), m_StatCalculator.GetStatValueString(STAT_TYPE.PARENT_STAT, i));
        }

        return stringBuilder.ToString();
    }
}
