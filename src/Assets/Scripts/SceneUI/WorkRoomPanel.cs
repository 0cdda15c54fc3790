/*
 * Drives the work room screen, where transmute recipes are started in slots, completed and
 * claimed. A recipe list built from the transmute table sits beside a row of slot items, one per
 * slot table key. Choosing a recipe, plus a material item when the recipe has a choice group, sets
 * the flags that gate the start button. Every server action that succeeds calls ShowPanel, which
 * is the single refresh path. ShowPanel rebuilds the recipe list, refreshes the slots, restores
 * the remembered recipe selection and repositions the instant-complete button over a slot that is
 * making.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using STExtensions;

public class WorkRoomPanel : Panel
{
    [SerializeField] private STScrollRect m_ScrollRect;
    [SerializeField] private WorkRoomRecipeListItem m_WorkRoomRecipeItemPrefab;
    [SerializeField] private RectTransform m_SlotParentRectTransform;
    [SerializeField] private HorizontalLayoutGroup m_SlotHorizontalLayoutGroup;
    [SerializeField] private GameObject m_SlotItemPrefab;
    [SerializeField] private WorkRoomSelectItem m_WorkRoomChoiceItem;

    [SerializeField] private STGrayScaleGroup m_StartButtonGrayScaleGroup;
    [SerializeField] private STButton m_CompleteAllButton;
    [SerializeField] private STButton m_InstantlyCompleteButton;
    [SerializeField] private UICostLinker m_InstantlyCostLinker;

    [SerializeField] private RewardResultListPopup m_RewardResultListPopupPrefab;

    /// <summary>
    /// List item currently highlighted. ShowPanel reassigns it while rebuilding the list when a
    /// row's key equals m_IDSelectTransmuteData.
    /// </summary>
    private WorkRoomRecipeListItem m_SelectRecipeItem;

    /// <summary>
    /// Recipe id that outlives list rebuilds, so a refresh can find and reselect the same recipe.
    /// </summary>
    private int m_IDSelectTransmuteData;
    /// <summary>
    /// Chosen material item id, where 0 means none. ShowPanel and every recipe change reset it to
    /// 0.
    /// </summary>
    private int m_IDSelectMaterialItem;

    /// <summary>
    /// Latest cost reported for the slot that is making; the instant-complete popup shows it.
    /// </summary>
    private int m_InstantlyCompleteCost;

    /// <summary>
    /// UpdateStartButton recomputes these flags, except m_IsFullSlot, which ShowPanel sets.
    /// OnClickStartButton reads them.
    /// </summary>
    private bool m_IsEnableMaterial;
    private bool m_IsSelectRecipe;
    private bool m_IsSelectSelctMaterialItem;
    private bool m_IsFullSlot;

    /// <summary>
    /// Transmute keys in ascending order, built once. List row i shows the recipe for key i.
    /// </summary>
    private List<int> m_TransmuteKeys;
    /// <summary>
    /// One slot item per slot table key in ascending order. The items are created on the first
    /// ShowPanel and then updated in place.
    /// </summary>
    private List<WorkRoomSlotItem> m_SlotItemList;

    protected override void Show(params object[] values)
    {
        // Clears the remembered recipe id before the first rebuild of this showing.
        m_IDSelectTransmuteData = 0;

        ShowPanel();

        CompleteShowAnimation();
    }

    protected override void Hide(params object[] values)
    {
        CompleteHideAnimation();
    }

    /// <summary>
    /// The checks run in a fixed order and only the first failing one shows its message. A request
    /// goes out only when all four pass.
    /// </summary>
    public void OnClickStartButton()
    {
        if (m_IsFullSlot)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_FULL_SLOT);
        }
        else if (!m_IsEnableMaterial)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_NOT_ENOUGH_MATERIAL);
        }
        else if (!m_IsSelectRecipe)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.WORK_ROOM_SELECT_RECIPE_MSG);
        }
        else if (!m_IsSelectSelctMaterialItem)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.WORK_ROOM_SELECT_MATERIAL_ITEM_MSG);
        }
        else
        {
            // On success the whole panel refreshes, which also clears the material choice.
            GiantHandler.Inst.doCreateWorkRoomSlotItem(m_SelectRecipeItem.transmuteData.ID, m_IDSelectMaterialItem)
                .SetSuccessAction(ShowPanel);
        }
    }

    public void OnClickInstantlyComplete()
    {
        // The popup shows the cost as it is when opened. The OK handler reads the field again, so
        // the cash check uses whatever cost the making slot last reported.
        SystemPopupManager.Inst.ShowTwoButtonCostPopup(UITextEnum.COMMON_COMPLETE_INSTANTLY_ALERT, (int)PlayerDataFieldType.Cash, m_InstantlyCompleteCost)
            .SetClickOKButtonAction(() =>
            {
                if (AccountDataStore.instance.CheckEnoughCostType((int)PlayerDataFieldType.Cash, m_InstantlyCompleteCost, true))
                {
                    GiantHandler.Inst.doInstantlyCompleteWorkRoomSlotItem().SetSuccessAction(ShowPanel);
                }
            });
    }

    /// <summary>
    /// Collects the complete slots whose rewards still fit under each item's maximum, counting
    /// rewards already queued for the same item. For example, two complete slots that each give 5
    /// of item X: the first is checked against 0 pending and queued, and the second is checked
    /// against 5 pending. If the limit rejects the second, it is left out and stays in its slot.
    /// </summary>
    public void OnClickCompleteAllWorkRoomSlotItem()
    {
        List<int> slotList = new List<int>();
        Dictionary<int, int> targetItemCountDic = new Dictionary<int, int>();

        for (int i = 0; i < m_SlotItemList.Count; i++)
        {
            WorkRoomSlotItem slotItem = m_SlotItemList[i];

            if (slotItem.workRoomSlotData == null || !slotItem.workRoomSlotData.isComplete)
                continue;

            int targetItemId = slotItem.transmuteData.TargetItemID;

            if (!targetItemCountDic.ContainsKey(targetItemId))
            {
                targetItemCountDic.Add(targetItemId, 0);
            }

            bool isEnable = AccountDataStore.instance.IsEnableReceiveItemMaxValue(targetItemId, targetItemCountDic[targetItemId], slotItem.transmuteData.TargetItemVal, false, false);

            if (isEnable)
            {
                targetItemCountDic[targetItemId] += slotItem.transmuteData.TargetItemVal;
                slotList.Add(slotItem.workRoomSlotDTData.ID);
            }
        }

        // Nothing can be claimed, so no request is sent.
        if (slotList.Count <= 0)
            return;

        GiantHandler.Inst.doCompleteAllWorkRoomSlotItem(slotList).SetSuccessAction(() =>
        {
            // The reward popup opens only when the server returned rewards, and the panel
            // refreshes once that popup is shown.
            if (AccountDataStore.instance.GetRewardDataList().Length > 0)
            {
                GlobalPopupManager.Inst.ShowPopup<RewardResultListPopup>(m_RewardResultListPopupPrefab, RewardResultPopupType.WorkRoom)
                .SetShowPopupAction(ShowPanel);
            }
        });
    }

    private bool IsEnableGetRewardSlot(GiantWorkRoomSlot workRoomSlot)
    {
        if (!workRoomSlot.isComplete)
            return false;

        return true;
    }

    /// <summary>
    /// Shared refresh after every change. It hides the instant-complete cost and the choice item
    /// until later steps show them again.
    /// </summary>
    private void ShowPanel()
    {
        m_InstantlyCostLinker.gameObject.SetActive(false);
        m_WorkRoomChoiceItem.gameObject.SetActive(false);
        m_IDSelectMaterialItem = 0;
        if (m_TransmuteKeys == null)
        {
            m_TransmuteKeys = Datatable.Inst.dtTransmute.Keys.ToList();
            m_TransmuteKeys.Sort();
        }

        // The slots count as full unless some work room entry has idTransmute 0. With no entries
        // at all, the flag stays true.
        m_IsFullSlot = true;
        foreach (var item in AccountDataStore.instance.baseData.workRoom)
        {
            if(item.Value.idTransmute == 0)
            {
                m_IsFullSlot = false;
                break;
            }
        }

        // The scroll position is saved and restored so that the rebuild does not jump the list
        // back to the top.
        var contentPosition = m_ScrollRect.content.anchoredPosition;
        m_ScrollRect.Clear();
        m_ScrollRect.AddRange(m_TransmuteKeys.Count, (index) =>
        {
            var recipe = m_ScrollRect.GetReuseItem(m_WorkRoomRecipeItemPrefab).SetData(Datatable.Inst.dtTransmute[m_TransmuteKeys[index]], OnClickRecipe);

            // Restores the highlight target for the recipe that was selected before the rebuild.
            if (m_TransmuteKeys[index] == m_IDSelectTransmuteData)
            {
                m_SelectRecipeItem = recipe;
            }
            return recipe;
        });
        m_ScrollRect.SetContentPosition(contentPosition);

        // Slot items are created only on the first call. Later calls refresh each slot through
        // UpdateUI and then update its instant-complete hook again.
        if (m_SlotItemList == null)
        {
            m_SlotItemList = new List<WorkRoomSlotItem>();
            var keyList = Datatable.Inst.dtTransSlot.Keys.ToList();
            keyList.Sort();
            for (int i = 0; i < keyList.Count; i++)
            {
                var slotItem = Giant.Util.MakeItem(m_SlotItemPrefab, m_SlotParentRectTransform).GetComponent<WorkRoomSlotItem>();
                slotItem.SetData(keyList[i], OnUpdatePanelData, this.OnClickSlot);
                m_SlotItemList.Add(slotItem);

                SetInstantlyUpdateCB(slotItem, i);
            }
        }
        else
        {
            for (int i = 0; i < m_SlotItemList.Count; i++)
            {
                var slotItem = m_SlotItemList[i];
                slotItem = slotItem.UpdateUI();

                SetInstantlyUpdateCB(slotItem, i);
            }
        }

        // Reapplying the selection rebinds the choice item and recomputes the start button flags
        // for the refreshed data.
        if (m_SelectRecipeItem != null)
            OnClickRecipe(m_SelectRecipeItem);

        // The complete-all button is visible only when the data store reports a completed work
        // room slot.
        m_CompleteAllButton.gameObject.SetActive(AccountDataStore.instance.CheckCompleteWorkRoom());
        InputBlocker.inst.ResetBlock(gameObject);
    }

    /// <summary>
    /// A slot that is making moves the instant-complete button over its centre, shows the current
    /// cost and receives a callback for later cost updates. Other slots have the callback cleared.
    /// When several slots are making, the last one processed decides the position.
    /// </summary>
    private void SetInstantlyUpdateCB(WorkRoomSlotItem item, int index)
    {
        bool isMaking = item.state == WorkRoomSlotState.Making;

        if (isMaking)
        {
            float w = (item.transform as RectTransform).GetWidth();
            float anchoredPositionX = m_SlotHorizontalLayoutGroup.padding.left + w * 0.5f;
            // Centre of slot i is left padding + w/2 + i*(w + spacing). With padding 10, width
            // 100, spacing 20 and index 2, this gives 10 + 50 + 240 = 300.
            anchoredPositionX += index > 0 ? w * index + m_SlotHorizontalLayoutGroup.spacing * index : 0;

            m_InstantlyCompleteButton.rectTransformRef.SetAnchoredPositionX(anchoredPositionX);
            // Initial cost comes from the server time, the slot's end time and the work room
            // instant-cost setting.
            OnUpdateInstantlyCost(Giant.Util.GetCompleteCost(GiantHandler.Inst.serverTime, item.workRoomSlotData.endTime, Datatable.Inst.settingData.InstantCompleteCostOnWorkroom));
            m_InstantlyCostLinker.gameObject.SetActive(true);
            item.SetOnUpdateInstantlyCost(OnUpdateInstantlyCost);
        }
        else
        {
            item.SetOnUpdateInstantlyCost(null);
        }
    }

    private void UpdateWorkRoomData()
    {
        ShowPanel();
    }

    private void OnClickSlot(WorkRoomSlotItem slotItem)
    {
        switch (slotItem.state)
        {
            case WorkRoomSlotState.Lock:

                // Only the slot right after the existing entries can be unlocked. With 3 work room
                // entries, only slot ID 4 opens the cash popup, and other locked slots show a
                // message.
                if (slotItem.workRoomSlotDTData.ID != AccountDataStore.instance.baseData.workRoom.Count + 1)
                {
                    GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.WORK_ROOM_SLOT_NOT_EXTEND_MSG);
                }
                else
                {
                    int useCash = slotItem.workRoomSlotDTData.EnableCash;
                    SystemPopupManager.Inst.ShowTwoButtonCostPopup(Datatable.Inst.GetUIText(UITextEnum.WORK_ROOM_SLOT_EXTEND_CONFIRM_POPUP_MSG, useCash), (int)PlayerDataFieldType.Cash, useCash)
                    .SetClickOKButtonAction(() =>
                    {
                        // Cash is checked again when OK is pressed, and the unlock request goes
                        // out only if enough cash is held.
                        if (AccountDataStore.instance.CheckEnoughCostType(PlayerDataFieldType.Cash, useCash, true))
                        {
                            GiantHandler.Inst.doUnlockWorkRoomSlotByCash(slotItem.workRoomSlotDTData.ID).SetSuccessAction(ShowPanel);
                        }
                    });
                }

                break;
            case WorkRoomSlotState.Complete:
                //보상획득
                int itemId = slotItem.transmuteData.TargetItemID;
                int itemValue = slotItem.transmuteData.TargetItemVal;

                // A single completed slot is checked against 0 pending of its target item. If the
                // reward would exceed the maximum, the click does nothing.
                if (!AccountDataStore.instance.IsEnableReceiveItemMaxValue(itemId, 0, itemValue, false, true))
                {
                    return;
                }
                GiantHandler.Inst.doCompleteWorkRoomSlotItem(slotItem.workRoomSlotDTData.ID).SetSuccessAction(() =>
                {
                    GlobalPopupManager.Inst.ShowPopup<RewardResultListPopup>(m_RewardResultListPopupPrefab, RewardResultPopupType.WorkRoom)
                    .SetShowPopupAction(ShowPanel);
                });

                break;
            // Clicks on these states have no effect.
            case WorkRoomSlotState.Empty:
            case WorkRoomSlotState.Waiting:
            case WorkRoomSlotState.Making:
            default:
                break;
        }
    }

    /// <summary>
    /// Callback given to every slot item. It triggers the full panel refresh.
    /// </summary>
    private void OnUpdatePanelData()
    {
        ShowPanel();
    }

    private void OnUpdateInstantlyCost(int cost)
    {
        m_InstantlyCompleteCost = cost;
        m_InstantlyCostLinker.SetCostTypeAndValue(PlayerDataFieldType.Cash, m_InstantlyCompleteCost);
    }

    /// <summary>
    /// Moves the highlight to the clicked recipe, remembers its id for later rebuilds and clears
    /// any earlier material choice, because that choice belonged to the previous recipe.
    /// </summary>
    private void OnClickRecipe(WorkRoomRecipeListItem recipeItem)
    {
        if (m_SelectRecipeItem != null)
        {
            m_SelectRecipeItem.SetSelectActive(false);
        }

        m_SelectRecipeItem = recipeItem;
        m_SelectRecipeItem.SetSelectActive(true);

        m_IDSelectTransmuteData = m_SelectRecipeItem.transmuteData.ID;
        m_IDSelectMaterialItem = 0;
        m_WorkRoomChoiceItem.SetData(m_SelectRecipeItem, OnClickSelectItem);

        UpdateStartButton();
    }

    private void OnClickSelectItem(int idItem)
    {
        m_IDSelectMaterialItem = idItem;
        UpdateStartButton();
    }

    /// <summary>
    /// Material choice counts as done when the recipe has no choice group (id 0) or when an item
    /// has been picked. The start button turns grey when any condition fails. For example, a recipe
    /// with a choice group and no item picked stays grey even with enough material.
    /// </summary>
    private void UpdateStartButton()
    {
        m_IsSelectRecipe = m_SelectRecipeItem != null;
        m_IsEnableMaterial = m_IsSelectRecipe && m_SelectRecipeItem.isEnableMaterial;
        m_IsSelectSelctMaterialItem = m_IsSelectRecipe && (m_SelectRecipeItem.transmuteData.ChoiceCostItemGroupID == 0 || m_IDSelectMaterialItem != 0);
        m_StartButtonGrayScaleGroup.SetActive((!m_IsEnableMaterial || m_IsFullSlot || !m_IsSelectRecipe || !m_IsSelectSelctMaterialItem));
    }
}
