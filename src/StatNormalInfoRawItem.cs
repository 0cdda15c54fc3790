/*
 * Draws one stat line of a core: the name with a coloured value suffix, a gray-out when the stat
 * is not enabled, and at most one condition icon and text. SetData simply forwards to SetUI.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class StatNormalInfoRawItem : MonoBehaviour
{
    [SerializeField]
    private STText m_NameText;

    [SerializeField]
    private STText m_ConditionText;

    [SerializeField]
    private STImage m_ConditionIcon;

    [SerializeField]
    private STGrayScaleGroup m_GrayScaleGroup;

    [SerializeField]
    private SpriteSet m_RoleIconSpriteSet;

    [SerializeField]
    private SpriteSet m_RaceIconSpriteSet;

    [SerializeField]
    private SpriteSet m_ContentIconSpriteSet;

    public void SetData(int index, GiantCoreData coreData)
    {
        this.SetUI(index, coreData);
    }

    private void SetUI(int index, GiantCoreData coreData)
    {
        // Values are cyan, but on unique cores a stat at or above the table's max level turns
        // gold; for example, level 5 with StatMaxLevel 5 is gold.
        string format = "{0} <color=cyan>+{1}</color>";
        if (coreData.coreType == CORE_TYPE.UNIQUE)
        {
            Datatable.CoreUniqueStat uniqueCoreStat = Datatable.Inst.GetUniqueCoreStat(coreData.idDtCore, coreData.option[index].id);
            if (coreData.option[index].lv >= uniqueCoreStat.StatMaxLevel)
            {
                format = "{0} <color=#ffcc00ff>+{1}</color>";
            }
        }
        // For example, a name "Attack" with value "10" gives "Attack <color=cyan>+10</color>".
        this.m_NameText.text = AL.Util.StringFormat(format, new object[]
        {
            coreData.GetStatNameStr(index),
            coreData.GetStatStr(index),
        });
        this.m_GrayScaleGroup.SetActive(!coreData.IsEnableCoreStatByIndex(index));
        // Same rule as the change row: a role condition wins, a content condition is read only
        // when the role is 0, and both zero hides the icon and text.
        int num = coreData.GetStatConditionRole(index);
        if (num != 0)
        {
            this.m_ConditionIcon.gameObject.SetActive(true);
            // Role n uses sprite 301+n-1 and text id 101100+n; content n below uses sprite 3400+n
            // and text 101700+n.
            this.m_ConditionIcon.sprite = this.m_RoleIconSpriteSet.GetSprite((SpriteType)(301 + num - 1));
            this.m_ConditionText.gameObject.SetActive(true);
            this.m_ConditionText.text = Datatable.Inst.GetUIText(UITextEnum.CORE_STAT_EQUIP_CONDITION, new object[]
            {
                Datatable.Inst.GetUIText((UITextEnum)(101100 + num))
            });
        }
        else
        {
            num = coreData.GetStatConditionContent(index);
            if (num != 0)
            {
                this.m_ConditionIcon.gameObject.SetActive(true);
                this.m_ConditionIcon.sprite = this.m_ContentIconSpriteSet.GetSprite((SpriteType)(3400 + num));
                this.m_ConditionText.gameObject.SetActive(true);
                this.m_ConditionText.text = Datatable.Inst.GetUIText(UITextEnum.CORE_STAT_CONDITION_CONTENT, new object[]
                {
                    Datatable.Inst.GetUIText((UITextEnum)(101700L + (long)num))
                });
            }
            else
            {
                this.m_ConditionIcon.gameObject.SetActive(false);
                this.m_ConditionText.gameObject.SetActive(false);
            }
        }
    }
}
