/*
 * One guild shop entry. It reads its shop row and item row from the Datatable by id and shows the
 * name, icon, cost, remaining count and a sold-out overlay. A click is passed to the owner's
 * callback only when stock remains and the cost check passes.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildShopListItem : STScrollRectItem
{
    [SerializeField] private STText m_Txt_ItemName;
    [SerializeField] private STText m_Txt_Count;
    [SerializeField] private RewardItemSlotItem m_RewardItemSlotItem;
    [SerializeField] private UICostButtonLinker m_CostLinker;
    [SerializeField] private GameObject m_ObjSoldOut;

    private System.Action<GuildShopListItem, int> m_ClickItemAction;
    private int m_IdGuildShop;

    public void SetData(int idGuildShop, System.Action<GuildShopListItem, int> ClickItemAction)
    {
        m_IdGuildShop = idGuildShop;
        m_ClickItemAction = ClickItemAction;
        UpdateUI();
    }

    /// <summary>
    /// Stock of 0 or less shows a cannot-use message. A failed cost check returns without calling
    /// the owner.
    /// </summary>
    public void OnClickItem()
    {
        Datatable.GuildShop guildShopData = Datatable.Inst.dtGuildShop[m_IdGuildShop];
        if(guildShopData.GetGuildShopItemCount() <= 0)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_CANNOT_USE);
            return;
        }

        if(!AccountDataStore.instance.CheckEnoughCostType(guildShopData.CostItemID, guildShopData.CostItemVal, true))
            return;

        if (m_ClickItemAction != null)
        {
            m_ClickItemAction.Invoke(this, m_IdGuildShop);
        }
    }

    public void UpdateUI()
    {
        Datatable.GuildShop guildShopData = Datatable.Inst.dtGuildShop[m_IdGuildShop];
        Datatable.ItemBase itemBase = Datatable.Inst.dtItemBase[guildShopData.ItemID];

        m_Txt_ItemName.text = itemBase.Name;
        // The slot shows the item with a count of 0; the remaining stock is shown separately in
        // m_Txt_Count.
        m_RewardItemSlotItem.SetItem(itemBase.ID, 0);
        m_CostLinker.SetEnoughCostType(guildShopData.CostItemID, guildShopData.CostItemVal);
        // Forces an immediate layout rebuild so the cost linker resizes to its new text in this
        // frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_CostLinker.transform as RectTransform);
        
        // Remaining stock reads "x 3" for 3 items and is blank when sold out.
        m_Txt_Count.text = guildShopData.GetGuildShopItemCount() > 0 ? AL.Util.StringFormat("x {0}", guildShopData.GetGuildShopItemCount()) : string.Empty;
        m_ObjSoldOut.SetActive(guildShopData.GetGuildShopItemCount() <= 0);
    }
}
