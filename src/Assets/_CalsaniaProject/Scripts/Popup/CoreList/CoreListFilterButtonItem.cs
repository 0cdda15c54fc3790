/*
 * Displays one filter option as a checkbox row. SetData stores the option's type and index, and
 * SetCheckBox records the on/off state and swaps the check sprite. OnClickItem passes the row
 * itself to the registered callback, so the owner can read type, index and isEnableFilterActive.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CoreListFilterButtonItem : MonoBehaviour
{
    [SerializeField] private STImage m_CheckIcon;
    [SerializeField] private SpriteSet m_CoreFilterSpriteSet;
    [SerializeField] private STText m_ConditionText;
    [SerializeField] private STGrayScaleGroup m_GrayScaleGroup;
    [SerializeField] private bool m_IsChangeTextColor = false;
    [SerializeField] private Color[] m_TextColors;

    [HideInInspector] public int type;
    [HideInInspector] public int index;
    [HideInInspector] public bool isEnableFilterActive;
    private System.Action<CoreListFilterButtonItem> m_OnClickItem;

    public CoreListFilterButtonItem SetData(int type, int index)
    {
        this.type = type;
        this.index = index;

        return this;
    }

    /// <summary>
    /// The text component is optional, so a row without one ignores the call.
    /// </summary>
    public CoreListFilterButtonItem SetText(string text)
    {
        if (m_ConditionText == null)
            return this;

        m_ConditionText.text = text;

        return this;
    }

    public CoreListFilterButtonItem SetOnClickItem(System.Action<CoreListFilterButtonItem> onClickItem)
    {
        m_OnClickItem = onClickItem;
        return this;
    }

    /// <summary>
    /// When m_IsChangeTextColor is set, m_TextColors[0] colors a checked row and m_TextColors[1] an
    /// unchecked one, so the array needs at least two entries.
    /// </summary>
    public CoreListFilterButtonItem SetCheckBox(bool isActive)
    {
        isEnableFilterActive = isActive;
        m_CheckIcon.sprite = m_CoreFilterSpriteSet.GetSprite(isActive ? SpriteType.core_Filter_btn_check_on : SpriteType.core_Filter_btn_check_off);
        if (m_IsChangeTextColor)
        {
            m_ConditionText.color = (isActive) ? m_TextColors[0] : m_TextColors[1];
        }
        return this;
    }

    /// <summary>
    /// The gray-scale group is optional, so a row without one returns unchanged.
    /// </summary>
    public CoreListFilterButtonItem SetGrayScale(bool isActive)
    {
        if (m_GrayScaleGroup == null)
            return this;

        m_GrayScaleGroup.SetActive(isActive);
        return this;
    }
    public void OnClickItem()
    {
        if (m_OnClickItem != null)
            m_OnClickItem(this);
    }

}
