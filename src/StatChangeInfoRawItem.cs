/*
 * One row of a stat comparison: name, before value, arrow, after value, a new-stat effect and a
 * condition icon with text. Every SetData overload sets texts, arrow and effect through SetUI,
 * then calls one of two SetStatConditionUI forms. The parameterless form clears the condition,
 * gray-out and new icon for plain text rows. The indexed form reads them from a core. The
 * before/after overload picks between three cases by whether a before core exists and holds the
 * stat.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using DG.Tweening;
using System;

public class StatChangeInfoRawItem : MonoBehaviour
{
    [SerializeField]
    private STText m_NameText;

    [SerializeField]
    private STText m_BeforeText;

    [SerializeField]
    private STText m_AfterText;

    [SerializeField]
    private GameObject m_ArrowImage;

    [SerializeField]
    private STEffectGenerator m_NewEffect;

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

    [SerializeField]
    private GameObject m_NewIconObject;

    /// <summary>
    /// Copies another row's displayed texts and arrow state; the new-stat effect is always off.
    /// </summary>
    public void SetData(StatChangeInfoRawItem item)
    {
        this.SetUI(item.m_NameText.text, item.m_BeforeText.text, item.m_AfterText.text, item.m_ArrowImage.activeSelf, false);
        // Also turns the new icon off, so callers that want it must set it afterwards.
        this.SetStatConditionUI();
    }

    public void SetData(string nameStr, string beforeStr, string afterStr, bool isActiveArrowIcon)
    {
        this.SetUI(nameStr, beforeStr, afterStr, isActiveArrowIcon, false);
        this.SetStatConditionUI();
    }

    public void SetData(int index, GiantCoreData coreData)
    {
        // Single-core row: empty before text and no arrow.
        this.SetUI(coreData.GetStatNameStr(index), string.Empty, coreData.GetStatStr(index), false, false);
        this.SetStatConditionUI(index, coreData);
    }

    public void SetData(int index, GiantCoreData coreData, string defaultStr)
    {
        // Current value goes in the before text and the given default string in the after text,
        // with the arrow shown.
        this.SetUI(coreData.GetStatNameStr(index), coreData.GetStatStr(index), defaultStr, true, false);
        this.SetStatConditionUI(index, coreData);
    }

    public void SetData(int index, GiantCoreData beforeCoreData, GiantCoreData afterCoreData, float newStatShowDelayTime)
    {
        // Without a before core the row looks like the single-core case.
        if (beforeCoreData == null)
        {
            this.SetUI(afterCoreData.GetStatNameStr(index), string.Empty, afterCoreData.GetStatStr(index), false, false);
            this.SetStatConditionUI(index, afterCoreData);
        }
        else if (beforeCoreData.statCount > index)
        {
            // The stat exists in both cores, so before, arrow and after are all shown; with 3
            // before stats, index 2 lands here and index 3 takes the delayed branch.
            this.SetUI(afterCoreData.GetStatNameStr(index), beforeCoreData.GetStatStr(index), afterCoreData.GetStatStr(index), true, false);
            this.SetStatConditionUI(index, afterCoreData);
        }
        else
        {
            // A stat only in the after core appears after the delay, on unscaled time, with the
            // new effect playing and no before text. Until then the row keeps its previous
            // contents.
            DOVirtual.DelayedCall(newStatShowDelayTime, delegate
            {
                this.SetUI(afterCoreData.GetStatNameStr(index), string.Empty, afterCoreData.GetStatStr(index), false, true);
                this.SetStatConditionUI(index, afterCoreData);
            }, true);
        }
    }

    public void SetNewIconActive(bool isActive)
    {
        if (this.m_NewIconObject != null)
        {
            this.m_NewIconObject.SetActive(isActive);
        }
    }

    /// <summary>
    /// Returns false when no new icon object is assigned.
    /// </summary>
    public bool IsNewIconActive()
    {
        return this.m_NewIconObject != null && this.m_NewIconObject.activeSelf;
    }

    private void SetUI(string name, string before, string after, bool isShowArrowIamge, bool isPlayAnimation)
    {
        this.m_NameText.text = name;
        this.m_BeforeText.text = before;
        this.m_AfterText.text = after;
        // The effect object is toggled rather than played, so showing it relies on the effect
        // starting when activated.
        this.m_ArrowImage.gameObject.SetActive(isShowArrowIamge);
        this.m_NewEffect.gameObject.SetActive(isPlayAnimation);
    }

    /// <summary>
    /// Used for rows built from plain text, which carry no condition, gray-out or new flag.
    /// </summary>
    private void SetStatConditionUI()
    {
        if (this.m_ConditionIcon != null)
        {
            this.m_ConditionIcon.gameObject.SetActive(false);
        }
        if (this.m_ConditionText != null)
        {
            this.m_ConditionText.gameObject.SetActive(false);
        }
        this.m_GrayScaleGroup.SetActive(false);
        if (this.m_NewIconObject != null)
        {
            this.m_NewIconObject.SetActive(false);
        }
    }

    private void SetStatConditionUI(int index, GiantCoreData coreData)
    {
        // Grayed out when the core reports this stat as not enabled.
        this.m_GrayScaleGroup.SetActive(!coreData.IsEnableCoreStatByIndex(index));
        int num = coreData.GetStatConditionRole(index);
        // A role condition takes precedence; the content condition is read only when the role is
        // 0, and both zero hides the icon and text.
        if (num != 0)
        {
            this.m_ConditionIcon.gameObject.SetActive(true);
            // Role n maps to sprite 301+n-1 and text id 101100+n, so role 2 uses sprite 302 and
            // text 101102.
            this.m_ConditionIcon.sprite = this.m_RoleIconSpriteSet.GetSprite((SpriteType)(301 + num - 1));
            this.m_ConditionText.gameObject.SetActive(true);
            this.m_ConditionText.text = Datatable.Inst.GetUIText(UITextEnum.CORE_STAT_EQUIP_CONDITION, new object[]
            {
                    Datatable.Inst.GetUIText((UITextEnum)(101100 + num), Array.Empty<object>())
            });
        }
        else
        {
            num = coreData.GetStatConditionContent(index);
            if (num != 0)
            {
                this.m_ConditionIcon.gameObject.SetActive(true);
                // Content n maps to sprite 3400+n and text id 101700+n; for example, content 3
                // uses 3403 and 101703.
                this.m_ConditionIcon.sprite = this.m_ContentIconSpriteSet.GetSprite((SpriteType)(3400 + num));
                this.m_ConditionText.gameObject.SetActive(true);
                this.m_ConditionText.text = Datatable.Inst.GetUIText(UITextEnum.CORE_STAT_CONDITION_CONTENT, new object[]
                {
                        Datatable.Inst.GetUIText((UITextEnum)(101700L + (long)num), Array.Empty<object>())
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
