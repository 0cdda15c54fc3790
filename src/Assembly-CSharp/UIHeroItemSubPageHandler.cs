/*
 * Shows one item from a hero's equipment tree. It also shows a material item opened from it, with
 * slot index -1 meaning the item is not tied to a hero slot. UpdateUI writes the item texts and
 * the two material slots, then picks a no-button, equip or craft layout from the slot index and
 * the hero's slot state. The equip button rejects blocked states with a message and otherwise
 * hands off to m_OnUpdateAction. The craft button checks inventory room and currency before
 * sending the craft request. UpdateData drops the slot link when the hero's slot no longer holds
 * this item.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIHeroItemSubPageHandler : UIHeroSubPageHandler
{
    [SerializeField] private RewardItemSlotItem m_MainItem;
    [SerializeField] private STText m_NameText;
    [SerializeField] private STText m_InfoText;
    [SerializeField] private STText m_DescText;

    [SerializeField] private STGrayScaleGroup m_EquipButtonGrayScaleGroup;

    [SerializeField] private RewardItemSlotItem[] m_MaterialItems;
    [SerializeField] private UICostButtonLinker m_CraftCostButton;
    [SerializeField] private GameObject m_CraftDisableObject;

    private Datatable.ItemBase m_ItemBase;

    /// <summary>
    /// Slot in the hero's equip tree, or -1 when the page shows an item on its own, such as a
    /// material.
    /// </summary>
    private int m_SlotIndex;

    //======================================================================

    public void SetData(int idItem, int slotIndex)
    {
        Datatable.Inst.dtItemBase.TryGetValue(idItem, out m_ItemBase);

        m_SlotIndex = slotIndex;

        UpdateUI();
    }

    /// <summary>
    /// When the slot now holds another item, the index becomes -1 and the page keeps showing this
    /// item as a standalone one.
    /// </summary>
    public override void UpdateData()
    {
        base.UpdateData();

        // 데이터 갱신 시 아이템 교체 있을 수 있으니 체크
        if (m_SlotIndex >= 0 && m_HeroData.GetEquipTreeItem(m_SlotIndex) != m_ItemBase.ID)
            m_SlotIndex = -1;

        UpdateUI();
    }

    //======================================================================
    // e_vt : Callbacks from UGUI components

    public void OnClickEquipBtn()
    {
        ItemSlotState state = m_HeroData.GetItemSlotState(m_SlotIndex);

        // Only states not listed here, such as CanEquip or CanProduce, reach m_OnUpdateAction.
        switch (state)
        {
            case ItemSlotState.NoHero:
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_NOT_HAVE_HERO);
                return;

            case ItemSlotState.LowLevel:
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.HERO_EQUIP_NOT_ENOUGH_LEVEL);
                return;

            case ItemSlotState.Equipped:
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.HERO_EQUIP_ALREADY_EQUIP);
                return;

            case ItemSlotState.NoItem:
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.HERO_EQUIP_NO_HAVE_ITEM);
                return;
        }

        m_OnUpdateAction?.Invoke();
    }

    public void OnClickCraftBtn()
    {
        // 인벤토리 아이템 수량 체크
        if (AccountDataStore.instance.IsEnableReceiveItemMaxValue(m_ItemBase.ID, 0) == false)
            return;

        if (m_CraftCostButton.IsEnoughCost == false)
        {
            m_CraftCostButton.DefaultNotEnoughAction();
            return;
        }

        // Craft materials are gathered for this item and sent with 0 as the second argument.
        List<CraftItemData> craftData = AccountDataStore.instance.GetCraftItemListForEquipItem(m_ItemBase);

        GiantHandler.Inst.doCraftItem(craftData, 0)
            .SetSuccessAction(()=> 
            {
                SoundManager.instance.PlayEffect(SoundEffect.HeroMakeItem);
                // The message always reports one crafted item.
                GlobalSystemRewardMsgHandler.instance.ShowMessage($"{m_ItemBase.Name} x{1}");
                UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.OWN_ITEM);
            });
    }

    public void OnClickCraftDisableBtn()
    {
        // CraftDisbleBtn이 레이캐스트 차단 오브젝트지만 터치 시에 연출은 없으니 - 터치 시 메시지만 출력
        GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.HERO_EQUIP_NOT_ENOUGH_MATERIAL_ITEM_MSG);
    }

    public void OnClickMaterialItem(int index)
    {
        // Index 0 opens the main material and any other index opens the sub material, each with no
        // slot so it shows in craft or no-button mode.
        int idItem = index == 0 ? m_ItemBase.MaterialID : m_ItemBase.MaterialSubID;

        SetData(idItem, -1);
    }

    //======================================================================

    private void UpdateUI()
    {
        // 아이템 정보
        int idItem = m_ItemBase.ID;
        long combatPoint = Giant.Util.GetItemCombatPoint(idItem);

        m_MainItem.SetItem(idItem);

        m_NameText.text = m_ItemBase.Name;
        // Required level on one line and owned count on the next.
        m_InfoText.text = $"{Datatable.Inst.GetUIText(UITextEnum.ITEM_EQUIPLEVEL, m_ItemBase.Level)}\n{Datatable.Inst.GetUIText(UITextEnum.ITEM_POSSESS, AccountDataStore.instance.GetItemCount(idItem))}";
        m_DescText.text = $"{Datatable.Inst.GetCombatPointString(combatPoint)}\n\n{m_ItemBase.TooltipDesc()}";

        // 재료 아이템
        if (m_ItemBase.MaterialNum > 0)
        {
            m_MaterialItems[0].gameObject.SetActive(true);
            m_MaterialItems[0].SetItemHaveCount(m_ItemBase.MaterialID, m_ItemBase.MaterialNum);
        }
        else
        {
            m_MaterialItems[0].gameObject.SetActive(false);
        }

        if (m_ItemBase.MaterialSubNum > 0)
        {
            m_MaterialItems[1].gameObject.SetActive(true);
            m_MaterialItems[1].SetItemHaveCount(m_ItemBase.MaterialSubID, m_ItemBase.MaterialSubNum);
        }
        else
        {
            m_MaterialItems[1].gameObject.SetActive(false);
        }

        // Without a slot, an item that has a main material shows the craft layout; otherwise both
        // button areas are hidden.
        if (m_SlotIndex < 0)
        {
            if (m_ItemBase.MaterialNum > 0)
                UpdateUI_Craft();
            else
                UpdateUI_None();

            return;
        }

        ItemSlotState state = m_HeroData.GetItemSlotState(m_SlotIndex);

        switch (state)
        {
            case ItemSlotState.CanEquip:
                UpdateUI_Equip(false);
                break;

            case ItemSlotState.CanProduce:
                UpdateUI_Craft();
                break;

            case ItemSlotState.Equipped:
            case ItemSlotState.NoHero:
                UpdateUI_Equip(true);
                break;

            case ItemSlotState.LowLevel:
                // Below the level requirement with none owned, an item that can be crafted offers
                // crafting; otherwise the equip button is shown grayed.
                if (AccountDataStore.instance.GetItemCount(idItem) <= 0 && m_ItemBase.MaterialNum > 0)
                    UpdateUI_Craft();
                else
                    UpdateUI_Equip(true);
                break;

            case ItemSlotState.NoItem:
                // Not owned: craftable items show the craft layout, and others show a grayed equip
                // button.
                if (m_ItemBase.MaterialNum > 0)
                    UpdateUI_Craft();
                else
                    UpdateUI_Equip(true);
                break;
        }
    }

    private void UpdateUI_None()
    {
        m_EquipButtonGrayScaleGroup.gameObject.SetActive(false);

        m_CraftCostButton.gameObject.SetActive(false);
        m_CraftDisableObject.SetActive(false);
    }

    private void UpdateUI_Equip(bool isGrayScale)
    {
        m_EquipButtonGrayScaleGroup.gameObject.SetActive(true);
        // The group's object stays visible; the flag decides the grayed look.
        m_EquipButtonGrayScaleGroup.SetActive(isGrayScale);

        m_CraftCostButton.gameObject.SetActive(false);
        m_CraftDisableObject.SetActive(false);
    }

    private void UpdateUI_Craft()
    {
        // needCost is only used when crafting is possible; otherwise the blocking object replaces
        // the cost button.
        bool isPossible = AccountDataStore.instance.IsPossibleCraftItem(m_ItemBase, false, out int needCost);

        m_EquipButtonGrayScaleGroup.gameObject.SetActive(false);

        m_CraftCostButton.gameObject.SetActive(isPossible);
        m_CraftDisableObject.SetActive(!isPossible);

        if (isPossible)
            m_CraftCostButton.SetEnoughCostType(11, needCost, BUFF_EVENT.NONE);
    }
}
