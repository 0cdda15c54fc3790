/*
 * Shows a popup that describes one item together with its crafting chain. SetData picks the item
 * from the item table, SetupRecipeList follows the MaterialID links to build one list row per
 * chain step, and UpdateUI fills the detail panel for whichever row is selected. Rows report back
 * through OnSelectItem, OnStartCraft and OnEndCraft, which share m_SelectedItemBase and the
 * m_IsRunning flag with the popup. With the hero overload the popup also offers an equip button;
 * its click checks the hero's slot state before invoking the callback given to SetOnEquip. SetData
 * must run before the popup is used, since UpdateUI reads the selected item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using AL;

public class QuickItemInfoPopup : PopupUI
{
    [SerializeField]
    STScrollRect m_ScrollRect;
    [SerializeField]
    STText m_ItemNameText;
    [SerializeField]
    STText m_ItemDescText;
    [SerializeField]
    STText m_ItemEquipLevelText;
    [SerializeField]
    STText m_CombatPointText;
    [SerializeField]
    STGrayScaleGroup m_EquipButtonGrayScaleGroup;
    [SerializeField]
    ItemInfoRecipeListItem m_ItemInfoRecepiItemPrefab;

    [SerializeField]
    GameObject m_NotMaterialObject;
    [SerializeField]
    RewardItemSlotItem m_TargetSlotItem;
    [SerializeField]
    RewardItemSlotItem[] m_MaterialSlotItems;

    [SerializeField]
    GameObject m_OkButton;
    [SerializeField]
    GameObject m_EquipButton;

    /// <summary>
    /// Rows currently shown in the scroll view, in chain order; SetupRecipeList rebuilds them and
    /// the refresh and selection loops walk them.
    /// </summary>
    List<ItemInfoRecipeListItem> m_ListItems = new List<ItemInfoRecipeListItem>();
    Action m_OnEquip;

    Datatable.ItemBase m_ItemBase = null;
    /// <summary>
    /// m_ItemBase is the item the popup was opened for; m_SelectedItemBase is the row shown in the
    /// detail panel and starts out equal to it.
    /// </summary>
    Datatable.ItemBase m_SelectedItemBase = null;

    /// <summary>
    /// Set while a row's craft is in progress, so OnStartCraft refuses a second craft until
    /// OnEndCraft clears it; Show also resets it.
    /// </summary>
    bool m_IsRunning;

    GiantHeroData m_HeroData = null;
    int m_SlotIndex = -1;
    /// <summary>
    /// True only after the hero overload of SetData; it gates the equip button, the level and
    /// combat point texts, and every read of m_HeroData and m_SlotIndex.
    /// </summary>
    bool m_Equipable = false;

    public override void Show(params object[] values)
    {
        base.Show(values);

        m_IsRunning = false;
        CompleteShowAnimation();
    }

    public QuickItemInfoPopup SetData(GiantHeroData heroData, int slot)
    {
        m_Equipable = true;

        m_HeroData = heroData;
        m_SlotIndex = slot;
        // The item shown is the one the hero's equip tree gives for this slot, looked up by ID in
        // the item table.
        m_ItemBase = Datatable.Inst.dtItemBase[m_HeroData.GetEquipTreeItem(m_SlotIndex)];
        m_SelectedItemBase = m_ItemBase;

        SetupRecipeList(true);

        UpdateUI();

        return this;
    }

    public QuickItemInfoPopup SetData(int idItem)
    {
        m_Equipable = false;

        m_ItemBase = Datatable.Inst.dtItemBase[idItem];
        m_SelectedItemBase = m_ItemBase;

        SetupRecipeList(true);

        UpdateUI();

        return this;
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        CompleteHideAnimation();
    }

    public QuickItemInfoPopup SetOnEquip(Action onEquip)
    {
        m_OnEquip = onEquip;
        return this;
    }

    public void OnClickBtn_Equip()
    {
        if (m_Equipable == false)
            return;

        // Each blocking slot state shows its own message and leaves the popup open. Any other
        // state counts as equippable, so the callback runs, is cleared so a repeated click cannot
        // fire it again, and the popup closes.
        switch (m_HeroData.GetItemSlotState(m_SlotIndex))
        {
            case ItemSlotState.NoHero:
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_NOT_HAVE_HERO);
                break;
            case ItemSlotState.LowLevel:
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.HERO_EQUIP_NOT_ENOUGH_LEVEL);
                break;
            case ItemSlotState.Equipped:
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.HERO_EQUIP_ALREADY_EQUIP);
                break;
            case ItemSlotState.NoItem:
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.HERO_EQUIP_NO_HAVE_ITEM);
                break;
            case ItemSlotState.CanProduce:
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.HERO_EQUIP_AFTER_CRAFT_ITEM);
                break;
            default:
                if (m_OnEquip != null)
                    m_OnEquip();
                m_OnEquip = null;
                OnClickBtn_Close();
                break;
        }
    }

    public void OnClickBtn_Close()
    {
        Hide();
    }

    /// <summary>
    /// Builds the chain from the base material up to the target. Starting at m_ItemBase, it follows
    /// MaterialID until an item has MaterialID 0, inserting each item at the front. For example,
    /// target C made from B, which is made from A (MaterialID 0), gives A, B, C, and C is row index
    /// 2 of 3.
    /// </summary>
    void SetupRecipeList(bool isChangeScroll)
    {
        m_ScrollRect.Clear();
        m_ListItems.Clear();

        List<Datatable.ItemBase> recipeItemList = new List<Datatable.ItemBase>();

        Datatable.ItemBase itemBase = m_ItemBase;
        while (true)
        {
            recipeItemList.Insert(0, itemBase);

            if (itemBase.MaterialID == 0)
                break;

            itemBase = Datatable.Inst.dtItemBase[itemBase.MaterialID];
        }

        for (int i = 0; i < recipeItemList.Count; i++)
        {
            m_ListItems.Add(m_ScrollRect.GetReuseItem<ItemInfoRecipeListItem>(m_ItemInfoRecepiItemPrefab)
                .SetRecipeItem(recipeItemList[i], i, recipeItemList.Count)
                .SetOnStartCraft(OnStartCraft)
                .SetOnEndCraft(OnEndCraft)
                .SetSelectItemInfo(OnSelectItem)
            );
        }

        // The selection highlight is applied to the fresh rows, then the view scrolls to the last
        // row, which is the target item.
        UpdateSelectItem();
        m_ScrollRect.ScrollToLast();
    }

    void UpdateItemList()
    {
        for (int i = 0; i < m_ListItems.Count; i++)
            m_ListItems[i].Refresh();
    }

    void UpdateSelectItem()
    {
        for (int i = 0; i < m_ListItems.Count; i++)
            m_ListItems[i].SetSelect(m_ListItems[i].GetItemID() == m_SelectedItemBase.ID);
    }

    void UpdateUI()
    {
        m_TargetSlotItem.SetItem(m_SelectedItemBase.ID, AccountDataStore.instance.GetItemCount(m_SelectedItemBase.ID));

        UpdateSelectItem();

        m_ItemNameText.text = m_SelectedItemBase.Name;
        // Tier picks a color from the ColorType entries starting at ItemTierFirst: tier 1 maps to
        // ItemTierFirst itself, and tier 3 maps to the entry two after it.
        m_ItemNameText.color = GlobalDataStore.Inst.GetGameColor((ColorType)((int)ColorType.ItemTierFirst + (m_SelectedItemBase.Tier - 1)));

        // A material slot is shown only when its ID is non-zero and its count is positive; when
        // neither slot qualifies, the no-material object is shown instead.
        var haveMaterial = m_SelectedItemBase.MaterialID != 0 && m_SelectedItemBase.MaterialNum > 0;
        m_MaterialSlotItems[0].gameObject.SetActive(haveMaterial);
        if (haveMaterial)
            m_MaterialSlotItems[0].SetItemHaveCount(m_SelectedItemBase.MaterialID, m_SelectedItemBase.MaterialNum);
        var haveSubMaterial = m_SelectedItemBase.MaterialSubID != 0 && m_SelectedItemBase.MaterialSubNum > 0;
        m_MaterialSlotItems[1].gameObject.SetActive(haveSubMaterial);
        if (haveSubMaterial)
            m_MaterialSlotItems[1].SetItemHaveCount(m_SelectedItemBase.MaterialSubID, m_SelectedItemBase.MaterialSubNum);

        m_NotMaterialObject.SetActive(!haveMaterial && !haveSubMaterial);

        m_ItemDescText.text = m_SelectedItemBase.StatDesc();

        if (m_Equipable == true)
        {
            int heroLevel = m_HeroData.level;
            m_ItemEquipLevelText.text = Datatable.Inst.GetUIText(UITextEnum.ITEM_EQUIPLEVEL, m_SelectedItemBase.Level);
            // The level text uses the disabled color when the item's required level exceeds the
            // hero's, e.g. level 30 against a level 25 hero.
            m_ItemEquipLevelText.color = m_SelectedItemBase.Level > heroLevel ? GlobalDataStore.Inst.GetGameColor(ColorType.ItemEquipDisable) : GlobalDataStore.Inst.GetGameColor(ColorType.ItemEquipEnable);
            m_CombatPointText.text = Datatable.Inst.GetCombatPointString(Giant.Util.GetItemCombatPoint(m_SelectedItemBase.ID));

            m_OkButton.SetActive(false);
            m_EquipButton.SetActive(true);
            // The equip button stays visible but is grayed unless the slot state is CanEquip; a
            // click then shows the matching message in OnClickBtn_Equip.
            m_EquipButtonGrayScaleGroup.SetActive(m_HeroData.GetItemSlotState(m_SlotIndex) != ItemSlotState.CanEquip);
        }
        else
        {
            m_ItemEquipLevelText.text = string.Empty;
            m_CombatPointText.text = string.Empty;

            m_OkButton.SetActive(true);
            m_EquipButton.SetActive(false);
        }
    }

    /// <summary>
    /// A row calls this before crafting; returning false tells it that another craft is already
    /// running.
    /// </summary>
    bool OnStartCraft()
    {
        if (m_IsRunning)
            return false;

        m_IsRunning = true;
        return true;
    }

    void OnEndCraft()
    {
        UpdateUI();
        UpdateItemList();
        // Crafting can change the slot state, so the gray state is recomputed; the m_Equipable
        // guard keeps the item-only popup from reading m_HeroData.
        m_EquipButtonGrayScaleGroup.SetActive(m_Equipable && m_HeroData.GetItemSlotState(m_SlotIndex) != ItemSlotState.CanEquip);

        m_IsRunning = false;
    }

    /// <summary>
    /// Rows call this when tapped; it only switches the detail panel and does not rebuild the row
    /// list.
    /// </summary>
    void OnSelectItem(Datatable.ItemBase itemBase)
    {
        m_SelectedItemBase = itemBase;
        UpdateUI();
    }
}
