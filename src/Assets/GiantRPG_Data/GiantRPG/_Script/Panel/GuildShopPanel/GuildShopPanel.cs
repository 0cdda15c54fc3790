/*
 * Shows the guild shop items the player may see and a countdown to the next shop reset. UpdateUI
 * clears and refills the scroll list and keeps the shown items in m_ShopItemList, so every listed
 * item can redraw itself after a purchase popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildShopPanel : Panel
{
	private List<GuildShopListItem> m_ShopItemList = new List<GuildShopListItem>();

	[SerializeField]
	private STScrollRect m_ScrollRect;

	[SerializeField]
	private GuildShopListItem m_GuildShopItemPrefab;

	[SerializeField]
	private GuildShopBuyItemPopup m_GuildShopBuyPopupPrefab;

	[SerializeField]
	private TimeTextLinker m_TimeTextLinkerSeasonEnd;

	protected override void Show(params object[] values)
	{
		CompleteShowAnimation();
		m_TimeTextLinkerSeasonEnd.SetTextFormat(Datatable.Inst.GetUIText(UITextEnum.GUILD_SHOP_REFRESH_DESC));
		UpdateUI();
	}

	protected override void Hide(params object[] values)
	{
		CompleteHideAnimation();
		m_ScrollRect.Clear();
	}

	public void UpdateUI()
	{
		m_ScrollRect.Clear();
		m_ShopItemList.Clear();
		GuildMemberData guildMyMemberData = AccountDataStore.instance.guildData.GetGuildMyMemberData();
		// Without the player's own member data there is no season or reset time, so the list stays
		// empty and the countdown is not set.
		if (guildMyMemberData == null)
		{
			return;
		}
		Dictionary<int, Datatable.GuildShop>.Enumerator enumerator = Datatable.Inst.dtGuildShop.GetEnumerator();
		while (enumerator.MoveNext())
		{
			// A row with Season -1 is offered in every season; any other row appears only in the
			// season matching the member's shopSeason.
			if (enumerator.Current.Value.Season != -1 && enumerator.Current.Value.Season != guildMyMemberData.shopSeason)
			{
				continue;
			}
			// Rows that need a higher guild level than the current one are left out.
			if (AccountDataStore.instance.guildData.level >= enumerator.Current.Value.GuildLv)
			{
				GuildShopListItem reuseItem = m_ScrollRect.GetReuseItem(m_GuildShopItemPrefab);
				reuseItem.SetData(enumerator.Current.Key, OpenGuildShopBuyPopup);
				m_ShopItemList.Add(reuseItem);
			}
		}
		m_TimeTextLinkerSeasonEnd.SetServerEndTime(guildMyMemberData.shopReset);
	}

	private void OpenGuildShopBuyPopup(GuildShopListItem shopListItem, int idGuildShopItem)
	{
		// The popup receives UpdateShopItemList as its action, so the listed items can refresh
		// their state.
		GlobalPopupManager.Inst.ShowPopup(m_GuildShopBuyPopupPrefab, idGuildShopItem, new System.Action(UpdateShopItemList));
	}

	private void UpdateShopItemList()
	{
		List<GuildShopListItem>.Enumerator enumerator = m_ShopItemList.GetEnumerator();
		while (enumerator.MoveNext())
		{
			enumerator.Current.UpdateUI();
		}
	}
}
