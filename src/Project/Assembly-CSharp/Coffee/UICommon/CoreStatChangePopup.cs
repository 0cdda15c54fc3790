/*
 * Lets the player pick one stat of a core and pay to change it. The cost comes from a table row
 * chosen by how many changes the core has already had. Show takes the core data as its first
 * value. ShowPopup fills the description, the cost item and one list item per stat, reusing list
 * items across calls, and Hide deactivates them. The change button sends the request, after a cost
 * confirmation popup while m_IsFirst is set. On success it reruns ShowPopup with the same core
 * data and invokes the callback given to SetOnChangeStat.
 */
using System;
using System.Collections.Generic;
using AL;
using UnityEngine;

public class CoreStatChangePopup : PopupUI
{
    [SerializeField]
    private STText m_DescText;

    [SerializeField]
    private RectTransform m_CoreStatChangeListItemParentTransform;

    [SerializeField]
    private UICostButtonLinker m_CostButtonLinker;

    [SerializeField]
    private RewardItemSlotItem m_RewardItemSlotItem;

    [SerializeField]
    private STText m_HaveCostItemText;

    [SerializeField]
    private CoreStatChangeListItem m_CoreStatChangeListItemPrefab;

    private readonly List<CoreStatChangeListItem> m_CoreStatChangeListItems = new List<CoreStatChangeListItem>();

    private Action m_OnChangeStat;

    private GiantCoreData m_CoreData;

    /// <summary>
    /// While true, the change button asks for confirmation first. ShowPopup sets it, and a
    /// successful change clears it after its own ShowPopup call.
    /// </summary>
    private bool m_IsFirst;

    private int m_IDCostItem;

    private int m_CostItemValue;

    /// <summary>
    /// -1 means no stat is selected; otherwise it indexes the list items.
    /// </summary>
    private int m_ChangeStatIndex;

    public override void Show(params object[] values)
    {
        base.Show(values);

        if (values == null || values.Length == 0)
        {
            return;
        }

        ShowPopup((GiantCoreData) values[0]);
        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        HidePopup();
        CompleteHideAnimation();
    }

    public CoreStatChangePopup SetOnChangeStat(Action onChangeStat)
    {
        m_OnChangeStat = onChangeStat;
        return this;
    }

    public void OnClickChangeButton()
    {
        // The request is wrapped so it can run directly or as the OK action of the confirmation
        // popup.
        Action action = () =>
        {
            if (!AccountDataStore.instance.CheckEnoughCostType(m_IDCostItem, m_CostItemValue))
            {
                return;
            }

            GiantHandler.Inst.doCoreStatChangeParam(m_CoreData.idCore, m_ChangeStatIndex).SetSuccessAction(() =>
            {
                m_CoreStatChangeListItems[m_ChangeStatIndex].ShowEffect(true);
                ShowPopup(m_CoreData);
                m_OnChangeStat?.Invoke();
                // Cleared after ShowPopup, which has just set it back to true, so later presses in
                // this session skip the confirmation.
                m_IsFirst = false;
            });
        };

        // A stat must be selected before any cost check or confirmation.
        if (m_ChangeStatIndex == -1)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.CORE_STAT_CHANGE_SELECT_STAT_MSG);
            return;
        }

        if (!m_CostButtonLinker.IsEnoughCost)
        {
            m_CostButtonLinker.DefaultNotEnoughAction();
            return;
        }

        if (!m_IsFirst)
        {
            action();
            return;
        }

        // A core with no prior changes gets the BEFORE warning text, otherwise it gets the AFTER
        // one.
        if (m_CoreData.change.cnt == 0)
        {
            SystemPopupManager
                .Inst
                .ShowTwoButtonCostPopup(UITextEnum.CORE_STAT_CHANGE_FIRST_WARNING_BEFORE_MSG, m_IDCostItem, m_CostItemValue)
                .SetClickOKButtonAction(action);
        }
        else
        {
            SystemPopupManager
                .Inst
                .ShowTwoButtonCostPopup(UITextEnum.CORE_STAT_CHANGE_FIRST_WARNING_AFTER_MSG, m_IDCostItem, m_CostItemValue)
                .SetClickOKButtonAction(action);
        }
    }

    public void OnClickClose()
    {
        Hide();
    }

    private void ShowPopup(GiantCoreData coreData)
    {
        m_CoreData = coreData;
        m_IsFirst = true;
        var maxTrainNumber = Datatable.Inst.dtCoreStatChange.Count;
        var trainNumber = m_CoreData.change.cnt;
        // The row is the change count plus one, capped at the table size; e.g. with 4 rows, 2
        // prior changes pick row 3, and 5 prior changes still pick row 4.
        trainNumber = trainNumber + 1 > maxTrainNumber ? maxTrainNumber : trainNumber + 1;
        m_DescText.text = m_CoreData.change.idx != -1 ? Datatable.Inst.GetUIText(UITextEnum.CORE_STAT_CHANGE_DESC_AFTER) : Datatable.Inst.GetUIText(UITextEnum.CORE_STAT_CHANGE_DESC_BEFORE);

        // If the row is missing, the cost, selection and stat list keep their previous state.
        if (!Datatable.Inst.dtCoreStatChange.TryGetValue(trainNumber, out var coreStatChange))
        {
            return;
        }

        m_IDCostItem = coreStatChange.CostItemID;
        m_CostItemValue = coreStatChange.CostItemVal;

        var itemCount = AccountDataStore.instance.GetItemCount(m_IDCostItem);
        m_RewardItemSlotItem.SetItem(m_IDCostItem, 0);
        m_HaveCostItemText.text = Datatable.Inst.GetUIText(UITextEnum.ITEM_POSSESS, itemCount);

        // A core that already has a change index starts with that stat selected, and
        // OnClickStatItem rejects every other stat.
        m_ChangeStatIndex = m_CoreData.change.idx;
        var disableStatSelect = m_ChangeStatIndex == -1;

        for (var statIndex = 0; statIndex < m_CoreData.statCount; statIndex++)
        {
            CoreStatChangeListItem item;

            // List items are created only when more stats are needed than exist. Existing ones are
            // reactivated, since HidePopup only deactivates them.
            if (m_CoreStatChangeListItems.Count <= statIndex)
            {
                item = Giant.Util.MakeItem<CoreStatChangeListItem>(m_CoreStatChangeListItemPrefab, m_CoreStatChangeListItemParentTransform).GetComponent<CoreStatChangeListItem>();
                item.transform.SetParent(m_CoreStatChangeListItemParentTransform);
                m_CoreStatChangeListItems.Add(item);
            }
            else
            {
                item = m_CoreStatChangeListItems[statIndex];
                item.gameObject.SetActive(true);
            }

            // When the core has a fixed index, every other stat is grayed out; with no fixed
            // index, nothing is grayed.
            item.SetData(m_CoreData, statIndex)
                .SetSelect(m_ChangeStatIndex == statIndex)
                .SetGrayScale(!disableStatSelect && m_ChangeStatIndex != statIndex)
                .SetOnClickItem(OnClickStatItem);
        }

        UpdateChangeButton();
    }

    private void HidePopup()
    {
        for (var i = 0; i < m_CoreStatChangeListItems.Count; i++)
        {
            var item = m_CoreStatChangeListItems[i];
            item.gameObject.SetActive(false);
            item.ShowEffect(false);
        }
    }

    private void UpdateChangeButton()
    {
        m_CostButtonLinker.SetEnableAndEnoughCostType(m_IDCostItem, m_ChangeStatIndex != -1, m_CostItemValue);
    }

    private void OnClickStatItem(int statIndex)
    {
        // Clicking the already fixed stat does nothing.
        if (m_CoreData.change.idx == statIndex)
        {
            return;
        }

        if (m_CoreData.change.idx != -1 && m_CoreData.change.idx != statIndex)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.CORE_STAT_CHANGE_INDEX_SELECT_DISABLE_MSG);
            return;
        }

        m_ChangeStatIndex = statIndex;

        for (var i = 0; i < m_CoreStatChangeListItems.Count; i++)
        {
            m_CoreStatChangeListItems[i].SetSelect(m_ChangeStatIndex == i);
        }

        UpdateChangeButton();
    }
}
