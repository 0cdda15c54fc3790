/*
 * Shows one guild shop entry with its remaining trade count and lets the player buy one unit or
 * all remaining units. Show expects the shop table id and a callback. UpdateUI reads the shop and
 * item tables to fill the name, the count and both cost buttons. A purchase checks the cost
 * locally, sends the request, then opens a reward result popup; closing that popup hides this one,
 * and every hide runs the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuildShopBuyItemPopup : PopupUI
{
    [SerializeField] private RewardItemSlotItem m_RewardItemSlotItem;

    [SerializeField] private STText m_ItemNameText;
    [SerializeField] private STText m_RemainCountText;

    [SerializeField] private GameObject m_BuyAllButton;
    [SerializeField] private UICostButtonLinker m_CostBuyButtonLinker;
	[SerializeField] private UICostButtonLinker m_CostBuyAllButtonLinker;

    [SerializeField] private RectTransform m_ButtonRefreshObj;

    [SerializeField] private RewardResultPopup m_RewardResultPopupPrefab = null;
    [SerializeField] private RewardResultListPopup m_RewardResultListPopupPrefab = null;

    /// <summary>
    /// This is the key into the guild shop table. Each lookup in this popup rereads the row by this
    /// id rather than caching it.
    /// </summary>
    private int m_IdGuildShop;
    private Action m_UpdateAction;
    
    public override void Show(params object[] values)
    {
        base.Show(values);
		// Both arguments must be present and non-null; otherwise the popup opens without its
		// contents being set.
		if(values.Length>1 && values[0] != null && values[1] != null)
            ShowPopup((int)values[0], (Action)values[1]);

        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
		base.Hide(values);

        if(m_UpdateAction != null)
            m_UpdateAction();

        CompleteHideAnimation();
    }

    private void ShowPopup(int idGuildShop, Action updateAction)
    {
        m_UpdateAction = updateAction;

        m_IdGuildShop = idGuildShop;
        UpdateUI();

        CompleteShowAnimation();
    }

    private void UpdateUI()
    {
        Datatable.GuildShop guildShopData = Datatable.Inst.dtGuildShop[m_IdGuildShop];
        Datatable.ItemBase itemTableData = Datatable.Inst.dtItemBase[guildShopData.ItemID];
        int remainTradeCount = guildShopData.GetGuildShopItemCount();

        m_ItemNameText.text = itemTableData.Name;
        m_RemainCountText.text = AL.Util.StringFormat("x {0}", remainTradeCount);

        m_RewardItemSlotItem.SetItem(itemTableData.ID, 0);
        m_CostBuyButtonLinker.SetEnoughCostType(guildShopData.CostItemID, guildShopData.CostItemVal, BUFF_EVENT.NONE);
		// The buy-all price is the unit cost times the remaining count, so 50 per unit with 3 left
		// shows 150.
		m_CostBuyAllButtonLinker.SetEnoughCostType(guildShopData.CostItemID, guildShopData.CostItemVal * remainTradeCount, BUFF_EVENT.NONE);

        // Buying all is offered only when more than one unit remains; with one left, the single
        // buy covers it.
        m_BuyAllButton.SetActive(guildShopData.GetGuildShopItemCount() > 1);

        // Rebuilds the layout now so the button row resizes to the new cost text in this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_ButtonRefreshObj);
    }

    //-------------------------------------- Buy Button 
    public void OnClickBtnClose()
    {
        Hide();
    } 

    public void OnClickBtnBuy()
    {
        Datatable.GuildShop guildShopData = Datatable.Inst.dtGuildShop[m_IdGuildShop];
        
        // Exits without sending a request when the player cannot pay for one unit.
        if(AccountDataStore.instance.CheckEnoughCostType(guildShopData.CostItemID, guildShopData.CostItemVal, true) == false) return;

        GiantHandler.Inst.doBuyItemGuildShop(m_IdGuildShop, 1).SetSuccessAction(() =>
        {
            ShowGetRewardAction();
        });
    }
    
	public void OnClickBtnBuyAll()
	{
		Datatable.GuildShop guildShopData = Datatable.Inst.dtGuildShop[m_IdGuildShop];
		
        int remainCount = guildShopData.GetGuildShopItemCount();
        
		// Checks the full price for every remaining unit, matching the amount shown on the buy-all
		// button.
		if(AccountDataStore.instance.CheckEnoughCostType(guildShopData.CostItemID, guildShopData.CostItemVal * remainCount, true) == false)
			return;
        
        GiantHandler.Inst.doBuyItemGuildShop(m_IdGuildShop, remainCount).SetSuccessAction(() =>
        {
            ShowGetRewardAction();
        });
	}

    private void ShowGetRewardAction()
    {
        List<GiantRewardData> resultList = new List<GiantRewardData>();
        // Reads the combined reward entries from the account store once the purchase has
        // succeeded.
        AccountDataStore.instance.GetIntegratedRewardDataList(ref resultList);

        int resultCount = resultList.Count;
        // With no rewards to show, the popup closes straight away, which still runs the update
        // callback.
        if(resultCount <= 0) {
            Hide();
            return;
        }

        // A single character reward switches to the single-result popup, which receives 0 instead
        // of the list. Otherwise the list popup receives every entry.
        bool isCharacter = false;
        for (int i = 0; i < resultCount; i++)
        {
            if (resultList[i].isCharacter)
            {
                isCharacter = true;
                break;
            }
        }

        if (isCharacter)
        {
            // Closing the result popup also closes this one, which triggers the update callback.
            GlobalPopupManager.Inst.ShowPopup<RewardResultPopup>(m_RewardResultPopupPrefab, RewardResultPopupType.GuildShop, 0).SetHidePopupAction(() =>
            {
                Hide();
            });
        }
        else
        {
            // Closing the list popup likewise hides this popup and runs its callback.
            GlobalPopupManager.Inst.ShowPopup<RewardResultListPopup>(m_RewardResultListPopupPrefab, RewardResultPopupType.GuildShop, resultList).SetHidePopupAction(() =>
            {
                Hide();
            });
        }

    }
}
