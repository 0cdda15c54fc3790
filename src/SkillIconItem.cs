/*
 * A scroll-list cell showing a skill icon and level. SetData stores the click key and callback,
 * then hands the skill type, id and level to UpdateUI. UpdateUI clears the old texture and loads
 * the icon from the active or passive skill table, chosen by the type's range. It then shows the
 * level or blanks it, and grays the icon out when the level is zero or less.
 */
using Giant;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class SkillIconItem : STScrollRectItem
{
    [SerializeField]
    private STRawImage m_SkillIconImage;

    [SerializeField]
    private STText m_SkillLvText;

    [SerializeField]
    private STGrayScaleGroup m_GrayScaleGroup;

    [SerializeField]
    private GameObject m_PlusObject;

    /// <summary>
    /// The skill set's FakeKey, passed back to the click callback.
    /// </summary>
    private int m_Key;

    private Action<int> m_onClickAction;

    public void SetData(Datatable.SkillSet skillSet, int skillLv, bool isShowPlus = false, Action<int> onClickAction = null)
    {
        this.m_Key = skillSet.FakeKey;
        this.m_onClickAction = onClickAction;
        this.UpdateUI((SKILL_TYPE)skillSet.Type, skillSet.SkillID, skillLv, isShowPlus);
    }

    public void OnClickBtn()
    {
        if (this.m_onClickAction != null)
        {
            this.m_onClickAction(this.m_Key);
        }
    }

    private void UpdateUI(SKILL_TYPE skillType, int idSkill, int skillLv, bool isShowPlus)
    {
        this.ResetUI();
        int type = (int)skillType;
        // Type values 2 to 7 read the active-skill table and 8 to 10 the passive one; for example,
        // type 9 loads a passive icon. Other types, or ids missing from the table, leave the icon
        // empty.
        bool flag = type >= 2 && type <= 7;
        if (flag)
        {
            if (Datatable.Inst.dtActiveSkill.TryGetValue(idSkill, out Datatable.ActiveSkill activeSkill))
            {
                this.m_SkillIconImage.AsyncLoadTexture(activeSkill.Icon, null);
            }
        }
        else
        {
            bool flag2 = type >= 8 && type <= 10;
            if (flag2)
            {
                Datatable.PassiveSkill passiveSkill;
                if (Datatable.Inst.dtPassiveSkill.TryGetValue(idSkill, out passiveSkill))
                {
                    this.m_SkillIconImage.AsyncLoadTexture(passiveSkill.Icon, null);
                }
            }
        }
        if (this.m_PlusObject != null)
        {
            this.m_PlusObject.SetActive(isShowPlus);
        }
        // A level of 0 or below shows no text and also turns on the gray-out below.
        if (skillLv <= 0)
        {
            this.m_SkillLvText.text = "";
        }
        else
        {
            Giant.Util.SetCommonLevel(this.m_SkillLvText, skillLv, -1);
        }
        this.m_GrayScaleGroup.SetActive(skillLv <= 0);
    }

    private void ResetUI()
    {
        // Clearing first stops a recycled cell from showing the previous skill while the new
        // texture loads or when none is found.
        this.m_SkillIconImage.texture = null;
    }
}
