using System;
using UnityEngine;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J10 inventory and items: the inventory panel, its item info and the sell popup.
	[Collection("Player")]
	public class InventoryTests
	{
		/// <summary>
		/// Matched by the item's init data id; null once the item has left the list.
		/// </summary>
		static InventoryListItem ListItem(int idItem)
		{
			return Array.Find(UnityEngine.Object.FindObjectsOfType<InventoryListItem>(), item => item.idItemInitData == idItem);
		}

		[Fact]
		public void SellAnItemFromTheInventory()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				UIInventoryDetailPageHandler page = Get<UIInventoryDetailPageHandler>(Panel<InventoryPanel>(), "m_InventoryDetailPage");
				PlayerHost.Tap(GameWorld.MenuButton("Inventory"));
				world.RunUntil(() => ListItem(1001) != null);
				ListItem(1001).OnClickItem();
				Assert.Equal("Sword", Text(page, "m_TextItemName"));
				page.OnClickBtnSellItem();
				SellItemPopup popup = world.Find<SellItemPopup>();
				// The sell count starts at everything held: three swords.
				Assert.Equal("3", Text(popup, "m_TextSellCount"));

				// The server's answer: all three sold for 10 gold each.
				world.Server.Account["items"]["1001"] = 0;
				// 5000 + 3 × 10 = 5030.
				world.Server.Account["user"]["gold"] = 5030;
				popup.OnClickBtnSellitem();

				world.RunUntil(() => ListItem(1001) == null);
				// The items to sell go as a map from item id to count.
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "saleItem" && (int)p["param"]["items"]["1001"] == 3);
				Assert.False(popup.isShow);
				Assert.Equal(0, AccountDataStore.instance.GetItemCount(1001));
				Assert.Equal(5030, AccountDataStore.instance.user.gold);
			}
		}

		// An emblem shard (an evo element material) offers its craft: the popup lists the emblem line, and
		// the first emblem is crafted from three shards.
		[Fact]
		public void AnEvoElementIsCraftedFromItsMaterialInTheInventory()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				UIInventoryDetailPageHandler page = Get<UIInventoryDetailPageHandler>(Panel<InventoryPanel>(), "m_InventoryDetailPage");
				PlayerHost.Tap(GameWorld.MenuButton("Inventory"));
				world.RunUntil(() => ListItem(4201) != null);
				ListItem(4201).OnClickItem();
				Assert.True(Get<GameObject>(page, "m_CraftBtnObj").activeSelf);
				page.OnClickBtnCraftItem();
				ItemInfoRecipeListItem[] recipes = world.Find<QuickItemInfoPopup>().GetComponentsInChildren<ItemInfoRecipeListItem>();
				// The shard's own entry comes first, so recipes[1] is the first emblem.
				Assert.Equal(new[] { 4201, 4101, 4102 }, Array.ConvertAll(recipes, recipe => recipe.GetItemID()));

				// The server's answer: an emblem made, the shards and 100 gold spent.
				world.Server.Account["items"]["4101"] = 5;
				world.Server.Account["items"]["4201"] = 0;
				world.Server.Account["user"]["gold"] = 4900;
				recipes[1].OnClickBtn_DoCraft();

				world.RunUntil(() => AccountDataStore.instance.GetItemCount(4101) == 5);
				// Unlike the hero page's craftItems array, this craft sends one id and count.
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "craftItem" && (int)p["param"]["idItem"] == 4101 && (int)p["param"]["count"] == 1);
				Assert.Equal("Kingdom Emblem 1 x1", SlideMessage());
			}
		}

		// ---- the rules of AccountDataStore that costs and rewards rest on ----

		// A cost named by item id or by field goes to the right holding (gold 5000, normal tickets 5, swords 3),
		// and a lack is told the way that holding tells it.
		[Fact]
		public void CheckEnoughCostTypeDispatchesToTheHolding()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				AccountDataStore account = AccountDataStore.instance;
				// Item 11 and the Gold field reach the same holding: 5000 held passes, 5001 does
				// not.
				Assert.True(account.CheckEnoughCostType(11, 5000, true));
				Assert.True(account.CheckEnoughCostType(PlayerDataFieldType.Gold, 5000, true));
				Assert.Null(SystemPopupManager.Inst.GetPopup("notenoughgold"));
				Assert.False(account.CheckEnoughCostType(11, 5001, true));
				// A gold lack is told by the notenoughgold popup; an item lack, below, by a slide
				// message.
				Assert.True(SystemPopupManager.Inst.GetPopup("notenoughgold").isShow);

				Assert.True(account.CheckEnoughCostType(PlayerDataFieldType.NormalTicket, 5, true));
				Assert.True(account.CheckEnoughCostType(1001, 3, true));
				Assert.False(account.CheckEnoughCostType(1001, 4, true));
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.COMMON_RESOURCE_LACK, "Sword"), SlideMessage());

				// a field that is no cost
				Assert.False(account.CheckEnoughCostType(PlayerDataFieldType.PlayerLv, 0, false));
			}
		}

		// Whether a reward fits: each holding has its cap (ether its bar of 1000, items 999999 a kind,
		// the core inventory its slots), ethereum never refuses.
		[Fact]
		public void IsEnableReceiveItemMaxValueCapsEachHolding()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				AccountDataStore account = AccountDataStore.instance;
				Assert.True(account.IsEnableReceiveItemMaxValue(11, 0, 1000));
				// The last flag shows the max message on refusal.
				Assert.False(account.IsEnableReceiveItemMaxValue(13, 0, 1, false, true));
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.COMMON_RESOURCE_MAX, Datatable.Inst.GetItemName(13)), SlideMessage());
				Assert.True(account.IsEnableReceiveItemMaxValue(14, 99999999));

				// With the three swords held, 3 + 999996 = 999999 is at the cap and fits; one more
				// does not.
				Assert.True(account.IsEnableReceiveItemMaxValue(1001, 0, 999996));
				Assert.False(account.IsEnableReceiveItemMaxValue(1001, 0, 999997));
				Assert.True(account.IsEnableReceiveItemMaxValue(4001, 999998, 1));

				Assert.True(account.IsEnableReceiveItemMaxValue(99, 0, 1, true));
				// Fills the core inventory with 48 cores, ids 3 to 50; afterwards a core reward
				// fits only when the core check is off.
				for (int idCore = 3; idCore <= 50; idCore++)
					account.core.inventory[idCore] = new GiantCoreData { idCore = idCore, idDtCore = 1, evo = 1, rank = 1 };
				Assert.False(account.IsEnableReceiveItemMaxValue(99, 0, 1, true));
				Assert.True(account.IsEnableReceiveItemMaxValue(99, 0, 1, false));
			}
		}
	}
}
