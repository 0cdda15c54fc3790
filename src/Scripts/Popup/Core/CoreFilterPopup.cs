/*
 * Edits and stores the core list filter as one bitmask per filter row. The popup works on a struct
 * copy of the flags while buttons are toggled. Confirm copies it into the public filterFlag, saves
 * it as JSON to device storage and passes the popup to the callback. Hide resets the working copy
 * to the committed flags, so closing without confirming drops the edits.
 */
using System;
using UnityEngine;

/// <summary>
/// A value type, so every assignment copies all five masks; bit i of a mask stands for button i of
/// that row, and a mask of 0 means the row does not filter.
/// </summary>
public struct CoreFilterFlag
{
    public int raceFilterFlag;
    public int roleFilterFlag;
    public int evoFilterFlag;
    public int rankFilterFlag;
    public int lockFilterFlag;

    public void ResetFlag()
    {
        raceFilterFlag = roleFilterFlag = evoFilterFlag = rankFilterFlag = lockFilterFlag = 0;
    }

    /// <summary>
    /// True when any row has at least one bit set.
    /// </summary>
    public bool isCheckedFlag => raceFilterFlag != 0 || roleFilterFlag != 0 || evoFilterFlag != 0 || rankFilterFlag != 0 || lockFilterFlag != 0;
    public string jsonData => AL.Util.JsonEncode2(this);

    public int GetRowFilterFlag(CoreFilterRowType type)
    {
        switch (type)
        {
            case CoreFilterRowType.Group:
                return raceFilterFlag;
            case CoreFilterRowType.Role:
                return roleFilterFlag;
            case CoreFilterRowType.Evo:
                return evoFilterFlag;
            case CoreFilterRowType.Rank:
                return rankFilterFlag;
            case CoreFilterRowType.Lock:
                return lockFilterFlag;
        }

        // A row type not listed here reads as an empty mask.
        return 0;
    }

    /// <summary>
    /// In UI mode an empty row shows no button as enabled; in filter mode an empty row lets every
    /// index through. With a mask of 5, indices 0 and 2 are enabled in both modes and index 1 is
    /// not.
    /// </summary>
    public bool IsEnableFiterList(CoreFilterRowType type, int index, bool isShowFilterUI)
    {
        var filterFlag = GetRowFilterFlag(type);
        if (isShowFilterUI)
        {
            return filterFlag == 0 ? false : ((filterFlag & 1 << index) != 0);
        }

        return filterFlag == 0 ? true : ((filterFlag & 1 << index) != 0);
    }
}

public class CoreFilterPopup : PopupUI
{
    [SerializeField] private CoreListFilterButtonItem[] m_RaceFilterButtons;
    [SerializeField] private CoreListFilterButtonItem[] m_RoleFilterButtons;
    [SerializeField] private CoreListFilterButtonItem[] m_EvoFilterButtons;
    [SerializeField] private CoreListFilterButtonItem[] m_RankFilterButtons;
    [SerializeField] private CoreListFilterButtonItem[] m_LockFilterButtons;
    
    [HideInInspector] public CoreFilterFlag filterFlag;

    /// <summary>
    /// Holds the edits; being a struct, changes to it never touch filterFlag until Confirm copies
    /// it across.
    /// </summary>
    private CoreFilterFlag m_TempFilterFlag;
    private System.Action<CoreFilterPopup> m_OnClickConfirmButton = null;

    public override void Show(params object[] values)
    {
        base.Show(values);
        if (values == null)
        {
            return;
        }

        // Expects exactly the flags and a sort type; any other count shows the popup without
        // setting its flags.
        if (values.Length == 2)
        {
            ShowPopup((CoreFilterFlag)values[0], (CoreListSortType)values[1]);
        }
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);

        // Discards unconfirmed toggles; after Confirm this is a no-op, since filterFlag already
        // equals the working copy.
        m_TempFilterFlag = filterFlag;
        CompleteHideAnimation();
    }

    public CoreFilterPopup SetOnConfirmButton(System.Action<CoreFilterPopup> onClickConfirmButton)
    {
        m_OnClickConfirmButton = onClickConfirmButton;
        return this;
    }

    public void OnClickHideButton()
    {
        Hide();
    }

    public void OnClickConfirmButton()
    {
        // Commit happens before the callback, so the callback can read the new value from the
        // popup's filterFlag.
        filterFlag = m_TempFilterFlag;
        DeviceSaveManager.Inst.SaveCorePopupFilterFlag(m_TempFilterFlag.jsonData);
        if (m_OnClickConfirmButton != null)
        {
            m_OnClickConfirmButton(this);
        }
        Hide();
    }

    public void OnClickResetButton()
    {
        m_TempFilterFlag.ResetFlag();
        UpdateUI();
    }

    private void ShowPopup(CoreFilterFlag filterFlag, CoreListSortType sortType)
    {
        // The committed and working copies both start from the caller's flags.
        this.filterFlag = m_TempFilterFlag = filterFlag;
        UpdateUI();
        CompleteShowAnimation();
    }

    private void UpdateUI()
    {
        SetFilterButton(m_RaceFilterButtons, CoreFilterRowType.Group);
        SetFilterButton(m_RoleFilterButtons, CoreFilterRowType.Role);
        SetFilterButton(m_EvoFilterButtons, CoreFilterRowType.Evo);
        SetFilterButton(m_RankFilterButtons, CoreFilterRowType.Rank);
        SetFilterButton(m_LockFilterButtons, CoreFilterRowType.Lock);
    }

    private void SetFilterButton(CoreListFilterButtonItem[] buttons, CoreFilterRowType rowType)
    {
        int type = (int)rowType;

        var buttonCount = buttons.Length;
        for (var index = 0; index < buttonCount; index++)
        {
            var button = buttons[index];
            button.SetData(type, index).SetOnClickItem(OnClickFilterItem).SetCheckBox(!m_TempFilterFlag.IsEnableFiterList(rowType, index, true));
            // Only the race and role rows get their labels from UI text; the other rows keep their
            // own text.
            if (rowType == CoreFilterRowType.Group || rowType == CoreFilterRowType.Role)
            {
                button.SetText(GetButtonText(index, rowType));
            }
        }
    }

    private void OnClickFilterItem(CoreListFilterButtonItem item)
    {
        switch ((CoreFilterRowType)item.type)
        {
            case CoreFilterRowType.Group:
                // For example, clicking race button 3 flips bit 8: a mask of 0 becomes 8, and a
                // second click brings it back to 0.
                m_TempFilterFlag.raceFilterFlag ^= 1 << item.index;
                break;
            case CoreFilterRowType.Role:
                m_TempFilterFlag.roleFilterFlag ^= 1 << item.index;
                break;
            case CoreFilterRowType.Evo:
                m_TempFilterFlag.evoFilterFlag ^= 1 << item.index;
                break;
            case CoreFilterRowType.Rank:
                m_TempFilterFlag.rankFilterFlag ^= 1 << item.index;
                break;
            case CoreFilterRowType.Lock:
                m_TempFilterFlag.lockFilterFlag ^= 1 << item.index;
                break;
        }
        item.SetCheckBox(!item.isEnableFilterActive);
    }

    private string GetButtonText(int index, CoreFilterRowType type)
    {
        switch (type)
        {
            case CoreFilterRowType.Group:
                // The label text id is the row's start id plus the button index, so each row's
                // text ids must be consecutive in button order.
                return Datatable.Inst.GetUIText(UITextEnum.CORE_FILTER_CONDITION_FORMAT, Datatable.Inst.GetUIText(UITextEnum.MONSTER_FILTER_BUTTON_RACE_START + index));

            case CoreFilterRowType.Role:
                return Datatable.Inst.GetUIText(UITextEnum.CORE_FILTER_CONDITION_FORMAT, Datatable.Inst.GetUIText(UITextEnum.MONSTER_FILTER_BUTTON_ROLE_START + index));

        }

        return string.Empty;
    }
}
