/*
 * Builds the inventory page. It collects the IDs of owned items whose count is above zero, filters
 * them by the current tab and sorts them into m_ItemDataList. That list feeds a recycling scroll
 * list whose rows are bound by MakeItemList. Clicking a row highlights it, stores its item ID and
 * fills the detail panel from the item table. The sell and craft popups rebuild the list when they
 * close, then either refresh the detail panel or move the selection to whatever row now sits at
 * the old index. Open must run first because it wires the tab group and resets the selection to
 * -1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Giant;

public class UIInventoryDetailPageHandler : MonoBehaviour
{
    [SerializeField] private STDynamicScrollRect m_ScrollRect;
    [SerializeField] private InventoryListItem m_InventoryItemPrefab;
    [SerializeField] private TabButtonGroup m_TabButtonGroup;

    [SerializeField] private STText m_TextItemName;
    [SerializeField] private STText m_TextItemType;
    [SerializeField] private STText m_TextItemDesc;

    [SerializeField] private STText m_TextItemEquipLevel;
    [SerializeField] private STText m_TextCombatPoint;

    [SerializeField] private GameObject m_ComBatPointObj;
    [SerializeField] private GameObject m_SellBtnObj;
    [SerializeField] private GameObject m_CraftBtnObj;
    [SerializeField] private GameObject m_ListEmptyObj;
    [SerializeField] private GameObject m_SubPageItemInfoObj;
    [SerializeField] private RewardItemSlotItem m_RewardItemSlotItem;
    [SerializeField] private SellItemPopup m_InventorySellPopupPrefab;
    [SerializeField] private QuickItemInfoPopup m_CraftEvoElementPopupPrefab;
    [SerializeField] private QuickItemInfoPopup m_CraftItemPopupPrefab;
    [SerializeField] private UICostLinker m_CostLinker;



    /// <summary>
    /// Tab indices from the tab group are cast to this enum in IsEnableFilter. An index outside
    /// 0..3 matches no case, so the list comes out empty.
    /// </summary>
    private enum InventoryTabType
    {
        ALL = 0,
        EQIUPMENT = 1,
        CONSUMABLE = 2,
        MATERIAL = 3,
    }

    /// <summary>
    /// Item IDs in display order; scroll row i shows m_ItemDataList[i]. InitList rebuilds it on
    /// every UpdateUI.
    /// </summary>
    private List<int> m_ItemDataList = new List<int>();
    private int m_CurrentTab;
    /// <summary>
    /// Item ID of the highlighted row, or -1 when nothing is selected.
    /// </summary>
    private int m_IDSelectedListItem = 0;
    private InventoryListItem m_TempInventoryListItem = null;

    public void Open()
    {
        m_IDSelectedListItem = -1;
        m_TabButtonGroup.Init(OnPressTab);
        m_TabButtonGroup.UpdateSelectTabButtonUI(m_CurrentTab);
        UpdateUI(true);
    }

    public void OnPressTab(int tabIdx)
    {
        // Pressing the active tab again keeps the current list, scroll position and selection.
        if (m_CurrentTab == tabIdx)
            return;

        m_CurrentTab = tabIdx;
        UpdateUI(true);
    }

    private void OnClickItem(InventoryListItem item)
    {
        if (item == null)
            return;

        // GetItemByIdItem returns null when the old ID is not in the current list, so a stale
        // selection is simply not unhighlighted.
        m_TempInventoryListItem = GetItemByIdItem(m_IDSelectedListItem);
        if (m_TempInventoryListItem != null)
            m_TempInventoryListItem.SetSelected(false);

        item.SetSelected(true);

        Datatable.ItemBase item_base = item.GetItemBase();
        m_IDSelectedListItem = item_base.ID;
        UpdateInfoUI(m_IDSelectedListItem);
    }

    private void ShowEmptyInfoUI()
    {
        m_TextItemName.text = string.Empty;
        m_TextItemType.text = string.Empty;
        m_TextItemDesc.text = string.Empty;
    }


    private void UpdateInfoUI(int idItem)
    {
        // An ID missing from the table leaves the previous texts on screen.
        if (!Datatable.Inst.dtItemBase.ContainsKey(idItem))
            return;

        Datatable.ItemBase item_base = Datatable.Inst.dtItemBase[idItem];
        m_TextItemName.text = item_base.Name;
        // The type label key is INVENTORY_TAB_TYPE offset by the item's numeric Type.
        m_TextItemType.text = Datatable.Inst.GetUIText(UITextEnum.INVENTORY_TAB_TYPE + item_base.Type);
        m_TextItemDesc.text = item_base.TooltipDesc();

        m_CostLinker.SetCostTypeAndValue(PlayerDataFieldType.Gold, item_base.SaleGold);

        m_RewardItemSlotItem.SetInventoryItem(idItem);

        if (item_base.Type == (int)(ITEM_TYPE.EQUIPMENT))
        {
            m_ComBatPointObj.SetActive(true);
            m_TextItemEquipLevel.text = Datatable.Inst.GetUIText(UITextEnum.ITEM_EQUIPLEVEL, item_base.Level);
            m_TextCombatPoint.text = Datatable.Inst.GetCombatPointString(Util.GetItemCombatPoint(item_base.ID));
        }
        else
        {
            m_ComBatPointObj.SetActive(false);
            m_TextItemEquipLevel.text = string.Empty;
        }

        // Sell is offered only for non-MATERIAL items worth more than zero gold, so an item with
        // SaleGold 0 hides the button.
        m_SellBtnObj.SetActive(item_base.Type != (int)ITEM_TYPE.MATERIAL && item_base.SaleGold > 0);

        ITEM_TYPE item_type = (ITEM_TYPE)item_base.Type;
        switch (item_type)
        {
            case ITEM_TYPE.EVOELEMENT_MATERIAL:
                m_CraftBtnObj.SetActive(true);
                break;
            default:
                m_CraftBtnObj.SetActive(false);
                break;
        }
    }

    public void OnClickBtnSellItem()
    {
        // The position is captured before the popup opens, so the close callback knows where the
        // item sat before the list is rebuilt.
        int item_idx = m_ItemDataList.FindIndex((int itemData) => { return itemData == m_IDSelectedListItem; });
        GlobalPopupManager.Inst.ShowPopup<SellItemPopup>(m_InventorySellPopupPrefab, m_IDSelectedListItem)
            .SetHidePopupAction(() => { UpdateItemAction(item_idx); });
    }

    public void OnClickBtnCraftItem()
    {
        if (!Datatable.Inst.dtItemBase.ContainsKey(m_IDSelectedListItem))
            return;

        Datatable.ItemBase item = Datatable.Inst.dtItemBase[m_IDSelectedListItem];
        // Equipment uses the item craft popup; every other type uses the evo element popup.
        QuickItemInfoPopup craft_popup = item.Type == (int)ITEM_TYPE.EQUIPMENT ? m_CraftItemPopupPrefab : m_CraftEvoElementPopupPrefab;

        int item_idx = m_ItemDataList.FindIndex((int itemData) => { return itemData == m_IDSelectedListItem; });

        int ingridient_item_id = item.ID;
        // For an evo element material, the popup shows the item returned by GetMaxEvoElementItem
        // for its Val0, not the selected item itself.
        if (item.Type == (int)ITEM_TYPE.EVOELEMENT_MATERIAL)
            ingridient_item_id = Datatable.Inst.GetMaxEvoElementItem(item.Val0);

        GlobalPopupManager.Inst.ShowPopup<QuickItemInfoPopup>(craft_popup)
            .SetData(ingridient_item_id)
            .SetHidePopupAction(() => { UpdateItemAction(item_idx); });
    }

    private void UpdateItemAction(int index)
    {
        // false rebuilds the rows without scrolling to the top or auto-clicking a row.
        UpdateUI(false);
        // The item is used up, so the row that moved into its index is selected. For example,
        // selling the last of 5 items (index 4) leaves Count 4, which equals index, so index 3 is
        // selected. If nothing is left, the method returns and UpdateUI has already shown the
        // empty view.
        if (!AccountDataStore.instance.items.ContainsKey(m_IDSelectedListItem) ||
            AccountDataStore.instance.items[m_IDSelectedListItem] <= 0)
        {
            if (m_ItemDataList.Count == 0)
                return;
            if (m_ItemDataList.Count == index)
                index -= 1;
            OnClickItem((InventoryListItem)m_ScrollRect.GetItemByIndex(index));
        }
        else
        {
            UpdateInfoUI(m_IDSelectedListItem);
        }
    }

    private InventoryListItem GetItemByIdItem(int idItem)
    {
        int findIdx = m_ItemDataList.IndexOf(idItem);
        // Maps the item ID to its list position and asks the scroll rect for that row. The result
        // is null when the ID is not listed.
        return findIdx < 0 ? (null) : m_ScrollRect.GetItemByIndex(findIdx) as InventoryListItem;
    }

    private void UpdateUI(bool init)
    {
        // The list is rebuilt before the empty check, so a tab change or a sale is reflected
        // immediately.
        InitList();

        bool is_list_empty = m_ItemDataList.Count == 0;

        m_ScrollRect.gameObject.SetActive(!is_list_empty);
        m_SubPageItemInfoObj.SetActive(!is_list_empty);
        m_ListEmptyObj.SetActive(is_list_empty);

        if (is_list_empty)
            return;

        // The scroll rect calls back per visible index with a reusable row, which may be null, and
        // MakeItemList binds it.
        m_ScrollRect.InitList(m_ItemDataList.Count, (index, item) => {
            return MakeItemList(m_ItemDataList[index], (InventoryListItem)item);
        });

        if (init)
        {
            // On a fresh open or tab change, the view scrolls to the top and the row handed back
            // is clicked, so the detail panel is filled.
            m_ScrollRect.SetContentOffset(0, (item) => {
                OnClickItem((InventoryListItem)item);
            });
        }
    }

    private STScrollRectItem MakeItemList(int idItem, InventoryListItem item)
    {
        if (item == null)
        {
            // With no recycled row, one is taken from the scroll rect's pool by prefab.
            item = m_ScrollRect.GetReuseItem<InventoryListItem>(m_InventoryItemPrefab);
        }
        else
        {
            if (item.IsActive())
            {
                // An active row already showing this ID is returned as is, which skips a needless
                // SetData.
                if (item.idItemInitData == idItem)
                    return item;
            }
        }

        item.idItemInitData = idItem;

        // Rebinding sets the count, restores the highlight when this ID is the selection, and
        // reattaches the click handler.
        item.SetData(idItem, AccountDataStore.instance.GetItemCount(idItem));
        item.SetSelected(m_IDSelectedListItem == idItem);
        item.SetOnClickItem(OnClickItem);
        return item;
    }

    private void InitList()
    {
        m_ItemDataList.Clear();

        var etr = AccountDataStore.instance.items.GetEnumerator();
        while (etr.MoveNext())
        {
            // Zero or negative counts are left out, so used-up items vanish on rebuild.
            if (etr.Current.Value > 0)
            {
                if (IsEnableFilter(etr.Current.Key, m_CurrentTab))
                    m_ItemDataList.Add(etr.Current.Key);
            }
        }

        m_ItemDataList.Sort(SortItemList);
    }

    private bool IsEnableFilter(int idItem, int tabIdx)
    {
        if (!Datatable.Inst.dtItemBase.ContainsKey(idItem))
            return false;

        Datatable.ItemBase itemData = Datatable.Inst.dtItemBase[idItem];

        // Hidden items are excluded from every tab, including ALL.
        if (itemData.InvenHidden == 1)
            return false;

        ITEM_TYPE item_type = (ITEM_TYPE)itemData.Type;
        switch ((InventoryTabType)tabIdx)
        {
            case InventoryTabType.ALL:
                return true;
            case InventoryTabType.EQIUPMENT:
                if (item_type == ITEM_TYPE.EQUIPMENT)
                    return true;
                break;
            case InventoryTabType.CONSUMABLE:
                if (item_type == ITEM_TYPE.INSCRIPTION_SCROLL
                    || item_type == ITEM_TYPE.ELIXIR
                    || item_type == ITEM_TYPE.SCROLL
                    || item_type == ITEM_TYPE.CORESTAT_CHANGE)
                    return true;
                break;
            case InventoryTabType.MATERIAL:
                if (((item_type == ITEM_TYPE.MATERIAL) ||
                    (item_type == ITEM_TYPE.EVOELEMENT_MATERIAL) ||
                    (item_type == ITEM_TYPE.EQUIP_MATERIAL)))
                    return true;
                break;
        }

        return false;
    }

    /// <summary>
    /// 타입 오름차순, 등급 내림차순, id 오름차순 정렬
    /// </summary>
    private int SortItemList(int idItem1, int idItem2)
    {
        int type1 = (int)Datatable.Inst.GetItemType(idItem1);
        int type2 = (int)Datatable.Inst.GetItemType(idItem2);

        if (type1 != type2)
            return type1.CompareTo(type2);

        int tier1 = Datatable.Inst.GetItemTier(idItem1);
        int tier2 = Datatable.Inst.GetItemTier(idItem2);

        // Tier is compared in reverse. With idItem1 at tier 3 and idItem2 at tier 5,
        // 5.CompareTo(3) is 1, so the tier 5 item sorts first.
        if (tier1 != tier2)
            return tier2.CompareTo(tier1);

        // The ID is the final tie-break, which makes the order stable across rebuilds.
        return idItem1.CompareTo(idItem2);
    }
}
