/*
 * Lets the player pick one role filter and one group filter, and returns the choice through a
 * callback. Show takes the current role and group values, and InitUI tags each button with its
 * category and index. A click stores the clicked index in the matching field of m_Flag. Apply
 * hides the popup and passes m_Flag to the registered action; Cancel only hides it.
 */
using System;
using UnityEngine;

/// <summary>
/// Each field holds one button index per category, and a reset sets it to 0.
/// </summary>
public struct HeroFilterFlag
{
	public int roleType;
	public int groupType;

	public void ResetFlag()
	{
		roleType = groupType = 0;
	}

	public void ResetRoleFlag()
    {
        roleType = 0;
    }
}

public class HeroFilterPopup : PopupUI
{
    [SerializeField] private CoreListFilterButtonItem[] m_RoleButtons;
    [SerializeField] private CoreListFilterButtonItem[] m_GroupButtons;

    private Action<HeroFilterFlag>  m_OnApplyAction;
    /// <summary>
    /// Holds the edits. Apply hands over a copy because the struct is a value type.
    /// </summary>
    private HeroFilterFlag          m_Flag;

    public override void Show(params object[] values)
    {
        base.Show(values);

        if(values != null && values.Length >= 2)
        {
			m_Flag.roleType = (int)values[0];
			m_Flag.groupType = (int)values[1];

			ShowPopup();
        }
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);

        HidePopup();
    }

    private void ShowPopup()
    {
        InitUI();
        UpdateUI();
        
        CompleteShowAnimation();
	}

    private void HidePopup()
    {
        CompleteHideAnimation();
    }

    public void SetOnApplyAction(System.Action<HeroFilterFlag> action)
    {
        m_OnApplyAction = action;
    }

    public void OnClickApplyButton()
    {
        // Hides before invoking the action, so the callback runs after the popup has started
        // closing.
        Hide();
        if (m_OnApplyAction != null)
        {
            m_OnApplyAction(m_Flag);
        }
    }

    public void OnClickCancelButton()
    {
        Hide();
    }

    private void InitUI()
    {
        for (int i = 0; i < m_RoleButtons.Length; ++i)
        {
            // Category 0 is role and 1 is group. The index is written into the flag when the
            // button is clicked.
            m_RoleButtons[i].SetData(0, i).SetOnClickItem(OnClickRoleFilterItem);
        }
        for (int i = 0; i < m_GroupButtons.Length; ++i)
        {
            m_GroupButtons[i].SetData(1, i).SetOnClickItem(OnClickGroupFilterItem);
        }
    }

    private void UpdateUI()
    {
        UpdateButtons(m_RoleButtons, m_Flag.roleType);
        UpdateButtons(m_GroupButtons, m_Flag.groupType);
    }

    private void UpdateButtons(CoreListFilterButtonItem[] items, int typeValue)
    {
        for (int i = 0; i < items.Length; ++i)
        {
            // A check box receives true for every button whose index differs from the stored
            // value.
            items[i].SetCheckBox(IsSet(typeValue, i));
        }
    }

    private void OnClickRoleFilterItem(CoreListFilterButtonItem item)
    {
        // Passes the field by ref so the shared handler writes directly into m_Flag.
        OnClickFilterItem(item, m_RoleButtons, ref m_Flag.roleType);
    }

    private void OnClickGroupFilterItem(CoreListFilterButtonItem item)
    {
        OnClickFilterItem(item, m_GroupButtons, ref m_Flag.groupType);
    }

    private void OnClickFilterItem(CoreListFilterButtonItem item, CoreListFilterButtonItem[] items, ref int typeValue)
    {
        // Buttons with filtering disabled ignore clicks and leave the value unchanged.
        if (!item.isEnableFilterActive)
        {
            return;
        }

        typeValue = item.index;
        UpdateButtons(items, typeValue);
    }

    private bool IsSet(int value, int index)
    {
        return value != index;
    }
}
