/*
 * Displays one step of an item crafting chain in a scroll list: the item slot, the name colored by
 * tier, an arrow to the next step, and either a gold craft button, a disabled block or a cash buy
 * button. Callers configure it with chained setters, then SetRecipeItem or Refresh runs UpdateUI.
 * UpdateUI first recomputes craftability and the material chain in InitCraftMaterialData. A craft
 * passes through an optional start callback that may cancel it, then the GiantHandler request, and
 * on success plays a sound, shows a message and calls the end callback.
 */
using AL;
using UnityEngine;
using UnityEngine.UI;

public class ItemInfoRecipeListItem : STScrollRectItem
{
    [SerializeField]
    private RewardItemSlotItem m_ItemSlot;

    [SerializeField]
    private STImage m_ArrowImage;

    [SerializeField]
    private STText m_ItemNameText;

    [SerializeField]
    private AttachImageFromText m_ItemCostText;

    [SerializeField]
    private Animator m_ArrowAnimator;

    [SerializeField]
    private UICostButtonLinker m_CraftCostLinker;

    [SerializeField]
    private GameObject m_CraftDisableObject;

    [SerializeField]
    private GameObject m_BuyRecipeItemObject;

    [SerializeField]
    private GameObject m_SelectObject;

    [SerializeField]
    private STGrayScaleGroup m_MakeButtonGrayScaleGroup;

    /// <summary>
    /// Recomputed by InitCraftMaterialData on every redraw.
    /// </summary>
    bool m_IsPossibleCraft = false;
    /// <summary>
    /// Null when the item can be crafted directly from owned materials and gold; otherwise it holds
    /// the chain from GetCraftMaterialData, whose last entry carries the gold and enable state used
    /// for the whole chain.
    /// </summary>
    CraftMaterialItemData[] m_CraftMaterialItemDatas;
    Datatable.ItemBase m_MyItemBase;
    
    private System.Action m_OnEndCraft;
    private System.Action<Datatable.ItemBase> m_OnSelectItem;
    private System.Func<bool> m_OnStartCraft; 

    /// <summary>
    /// Together with m_Count this gives the row position; m_Index == m_Count - 1 marks the last
    /// row.
    /// </summary>
    private int m_Index;
    private int m_Count;
    private int m_CraftGoldValue;

    public int GetItemID()
    {
        // Needs SetRecipeItem to have set the item base first.
        return m_MyItemBase.ID;
    }

    public void SetSelect(bool value)
    {
        // Ignored until an item has been assigned.
        if (m_MyItemBase != null)
        {
            m_SelectObject.SetActive(value);
        }
    }

    public ItemInfoRecipeListItem SetOnStartCraft(System.Func<bool> onStartCraft)
    {
        m_OnStartCraft = onStartCraft;
        return this;
    }

    public ItemInfoRecipeListItem SetOnEndCraft(System.Action onEndCraft )
    {
        m_OnEndCraft = onEndCraft;
        return this;
    }

    public ItemInfoRecipeListItem SetSelectItemInfo(System.Action<Datatable.ItemBase>  onSelectItem)
    {
        m_OnSelectItem = onSelectItem;
        return this;
    }

    public ItemInfoRecipeListItem SetRecipeItem(Datatable.ItemBase itemBase , int index , int count )
    {
        m_MyItemBase = itemBase;

        m_Index = index;
        m_Count = count;
        UpdateUI();
        return this;
    }
   

    public ItemInfoRecipeListItem Refresh()
    {
        UpdateUI();
        return this;
    }

    private void UpdateUI()
    {
        m_ItemSlot.SetItemForGrayMask(m_MyItemBase.ID, AccountDataStore.instance.GetItemCount(m_MyItemBase.ID));
        // Turning the animator's object off and on again restarts the arrow animation on every
        // redraw.
        m_ArrowAnimator.gameObject.SetActive(false);
        m_ArrowAnimator.gameObject.SetActive(true);
        // Must run before the gold value below, which reads the chain this builds.
        InitCraftMaterialData();

        m_ItemNameText.text = m_MyItemBase.Name;
        // Tier 1 maps to ItemGrade1, and tier 3 to ItemGrade1 + 2.
        m_ItemNameText.color = GlobalDataStore.Inst.GetGameColor(ColorType.ItemGrade1 + (m_MyItemBase.Tier - 1));

        // Uses the chain's last entry gold when a chain exists, otherwise the item's own
        // GoldForCraft.
        m_CraftGoldValue = (m_CraftMaterialItemDatas != null ? m_CraftMaterialItemDatas[m_CraftMaterialItemDatas.Length - 1].CraftGold : m_MyItemBase.GoldForCraft);
        m_CraftCostLinker.SetEnableAndEnoughCostType(PlayerDataFieldType.Gold, m_IsPossibleCraft, m_CraftGoldValue, BUFF_EVENT.NONE);

        if (m_IsPossibleCraft)
        {
            m_CraftCostLinker.gameObject.SetActive(true);
            m_CraftDisableObject.SetActive(false);

            if (m_BuyRecipeItemObject != null)
            {
                m_BuyRecipeItemObject.SetActive(false);
            }
        }
        else
        {
            m_CraftCostLinker.gameObject.SetActive(false);
            // An uncraftable recipe on the last row offers the cash purchase; on any other row,
            // and for non-recipe items, the disabled block is shown.
            if ((ItemType)(m_MyItemBase.Type) == ItemType.RECIPE )
            {
                if (m_Index == m_Count - 1)
                {
                    if (m_BuyRecipeItemObject != null)
                    {
            
                        m_BuyRecipeItemObject.SetActive(true);
                    }
                    m_CraftDisableObject.SetActive(false);
                }
                else
                {
                    if (m_BuyRecipeItemObject != null)
                    {
                        m_BuyRecipeItemObject.SetActive(false);
                    }
                    m_CraftDisableObject.SetActive(true);
                }
            }
            else
            {
                m_CraftDisableObject.SetActive(true);
                if (m_BuyRecipeItemObject != null)
                {
                    m_BuyRecipeItemObject.SetActive(false);
                }
            }
        }
        m_MakeButtonGrayScaleGroup.SetActive(!m_IsPossibleCraft);
        m_ArrowImage.gameObject.SetActive(true);
        // The last row hides the arrow, and an item with MaterialID 0 hides the cost button even
        // when craftable, because these run after the branches above.
        if (m_Index == m_Count - 1)
        {
            LastItem();
        }

        if (m_MyItemBase.MaterialID == 0)
        {
            FirstItem();
        }
    }

    private void FirstItem()
    {
        m_CraftCostLinker.gameObject.SetActive(false);        
    }

    private void LastItem()
    {
        m_ArrowImage.gameObject.SetActive(false);
    }

    public void OnClickBtn_SelectItem()
    {
        if (m_OnSelectItem != null)
        {
            m_OnSelectItem(m_MyItemBase);
        }
    }

    public void OnClickBtn_DoCraft()
    {

        // Stops here when the item would exceed its receive limit, before any cost check.
        if (AccountDataStore.instance.IsEnableReceiveItemMaxValue(m_MyItemBase.ID) == false)
            return;

        if (m_CraftCostLinker.IsEnable)
        {
            if (m_CraftCostLinker.IsEnoughCost)
            {
                DoCraft();
            }
            else
            {
                // Enabled but short on gold falls back to the linker's default not-enough-cost
                // handling.
                m_CraftCostLinker.DefaultNotEnoughAction();
            }
        }
    }
    public void OnClickBtn_Disable()
    {
        GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.HERO_EQUIP_NOT_ENOUGH_MATERIAL_ITEM_MSG);
    }

    public void OnClickBtn_BuyItembyCash()
    {
        // Priced in red diamonds at InstantPurchase; on OK the cash balance is checked again, then
        // an INSTANTBUY craft of one item is requested.
        SystemPopupManager.Inst.ShowTwoButtonCostPopup(Datatable.Inst.GetUIText(UITextEnum.PURCHASE_ITEM_PARAM, m_MyItemBase.Name), GoodsType.RCash_RedDia, m_MyItemBase.InstantPurchase).
            SetClickOKButtonAction(() =>
            {
                if (AccountDataStore.instance.CheckEnoughCostType(PlayerDataFieldType.Cash, m_MyItemBase.InstantPurchase))
                {
                    GiantHandler.Inst.doCraftItem(m_MyItemBase.ID, 1, (int)CraftStatus.INSTANTBUY).SetSuccessAction(() => DoCraftResult());
                }
            });
    }

    private void DoCraft()
    {
        if (m_OnStartCraft != null)
        {
            // A start callback that returns false cancels the craft before any request is sent.
            if (m_OnStartCraft.Invoke() == false)
                return;
        }

        // A direct craft sends the item id with count 1; otherwise the whole material chain is
        // sent.
        if (m_CraftMaterialItemDatas == null)
        {
            GiantHandler.Inst.doCraftItem(m_MyItemBase.ID, 1).SetSuccessAction(() => DoCraftResult());
        }
        else
        {
            GiantHandler.Inst.doCraftItem(m_CraftMaterialItemDatas).SetSuccessAction(() => DoCraftResult());
        }
    }

    private void DoCraftResult()
    {
        // Reads the item again from the table by id to get the name for the "Name x1" message.
        Datatable.ItemBase itemData = Datatable.Inst.dtItemBase[m_MyItemBase.ID];

        SoundManager.instance.PlayEffect(SoundEffect.HeroMakeItem);
        GlobalSystemRewardMsgHandler.instance.ShowMessage(AL.Util.StringFormat("{0} x{1}", itemData.Name, 1));
        UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.OWN_ITEM);

        // The owner is notified last, after the sound, the message and the tutorial trigger.
        RunOnCraft();
    }
    private void RunOnCraft()
    {
        if (m_OnEndCraft != null)
            m_OnEndCraft();
    }

    private void InitCraftMaterialData()
    {
        // Starts by assuming a direct craft is possible and clears any previous chain, since this
        // runs on every redraw.
        m_IsPossibleCraft = true;
        m_CraftMaterialItemDatas = null;
        // Any failed direct requirement (main or sub material count, gold, or receive limit)
        // switches to the chain path; for example, MaterialNum 3 with only 2 owned does.
        if (AccountDataStore.instance.GetItemCount(m_MyItemBase.MaterialID) < m_MyItemBase.MaterialNum
          || AccountDataStore.instance.GetItemCount(m_MyItemBase.MaterialSubID) < m_MyItemBase.MaterialSubNum
          || PlayerDataStore.PlayerData.Gold < m_MyItemBase.GoldForCraft
          || AccountDataStore.instance.IsEnableReceiveItemMaxValue(m_MyItemBase.ID, 0, 1, false, false) == false)
        {
            m_CraftMaterialItemDatas = m_MyItemBase.GetCraftMaterialData();

            bool isEnableSubMaterial = true;

            if (m_CraftMaterialItemDatas != null)
            {
                for (int i = 0; i < m_CraftMaterialItemDatas.Length; i++)
                {
                    if (m_CraftMaterialItemDatas[i].IsEnableSubMaterial == false)
                    {
                        isEnableSubMaterial = false;
                        break;
                    }
                }
            }


            // The chain path is craftable only if a chain exists, its last entry is enabled, every
            // entry allows its sub material, and the receive limit still passes.
            m_IsPossibleCraft = (m_CraftMaterialItemDatas != null && m_CraftMaterialItemDatas[m_CraftMaterialItemDatas.Length - 1].IsEnable) && isEnableSubMaterial && AccountDataStore.instance.IsEnableReceiveItemMaxValue(m_MyItemBase.ID, 0, 1, false, false);
        }
    }
}
