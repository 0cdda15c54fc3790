/*
 * Shows a read-only view of one hero from another player's deck: model, base item, level,
 * equipment slots and a skill icon list. SetData picks the hero by index and redraws everything.
 * The skill list puts learned skills before unlearned ones, and keeps each group in skill table
 * order.
 */
using System.Collections.Generic;
using UnityEngine;

public class UITargetUserSubPageHandler : MonoBehaviour
{
    [SerializeField]
    private CharacterDetailViewItem m_CharacterDetailViewItem;
    [SerializeField]
    private HeroBaseItem m_HeroBaseItem;
    [SerializeField]
    private STText m_LevelText;
    [SerializeField]
    private EquipItemLinker [] m_EquipItemLinkers;
    [SerializeField]
    private STScrollRect m_SkillScrollRect;
    [SerializeField]
    private SkillIconItem m_SkillIconPrefab;

    [SerializeField]
    private SpriteSet m_HeroSpriteSet;
    
    /// <summary>
    /// Reusable scratch lists that hold positions in the skill set array. They are cleared on each
    /// skill redraw.
    /// </summary>
    private List<int> m_TempActiveList = new List<int>();
    private List<int> m_TempInactiveList = new List<int>();

    private GiantHeroData m_HeroData;

    public void SetData(DeckInfo targetDeckInfo, int index)
    {
        m_HeroData = targetDeckInfo.GetHeroDataByIndex(index);
        
        UpdateUI();
    }

    private void UpdateUI()
    {
        m_CharacterDetailViewItem.Show(m_HeroData.idCharData, false);
        m_HeroBaseItem.SetData(m_HeroData);
        m_LevelText.text = m_HeroData.level.ToString();
        
        for (int i = 0; i < m_EquipItemLinkers.Length; i++)
        {
            m_EquipItemLinkers[i].SetData(m_HeroData, i);
        }
        
        UpdateUI_Skill();
    }

    private void UpdateUI_Skill()
    {
        int idChardata = m_HeroData.idCharData;
        m_SkillScrollRect.Clear();
        Datatable.SkillSet[] charSkillSetInfos;
        // If the character has no skill set, the list stays empty after the Clear above.
        if (!Datatable.Inst.dtCharSkillSets.TryGetValue(idChardata, out charSkillSetInfos))
            return;

        m_TempActiveList.Clear();
        m_TempInactiveList.Clear();

        for (var i = 0; i < charSkillSetInfos.Length; i++)
        {
            // Null entries and entries of type 1 are left out of both groups, so they never get an
            // icon.
            if (charSkillSetInfos[i] == null) continue;
            if (charSkillSetInfos[i].Type == 1) continue;

            int idSkill = charSkillSetInfos[i].SkillID;
            // A skill counts as learned only when the hero's skill map holds it with a level above
            // 0.
            if (m_HeroData.skill != null && m_HeroData.skill.ContainsKey(idSkill) && m_HeroData.skill[idSkill] > 0)
                m_TempActiveList.Add(i); // 오픈된 스킬 저장됨
            else
            {
                m_TempInactiveList.Add(i); // 미오픈된 스킬 저장됨
            }
        }

        for (int i = 0; i < m_TempActiveList.Count; i++)
        {
            var idx = m_TempActiveList[i];
            var item = m_SkillScrollRect.GetReuseItem(m_SkillIconPrefab);
            item.SetData(charSkillSetInfos[idx], m_HeroData.skill[charSkillSetInfos[idx].SkillID]);
        }

        for (int i = 0; i < m_TempInactiveList.Count; i++)
        {
            var idx = m_TempInactiveList[i];
            var item = m_SkillScrollRect.GetReuseItem(m_SkillIconPrefab);
            // Unlearned skills are drawn with level 0.
            item.SetData(charSkillSetInfos[idx], 0);
        }
    }
}
