using System.Collections.Generic;
using System.Linq;
using SA.Android.Vending.Billing;
using UnityEngine;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J20 summon shop and J21 shop: buying through GameManager.Purchase from the summon shop and the
	// shop panels; the refusals every paid purchase can meet, and which goods the shop can sell while
	// the store is not connected.
	[Collection("Player")]
	public class ShopTests
	{
		/// <summary>
		/// Counts the requests under one command name that the world's server has received so far.
		/// </summary>
		static int Sent(GameWorld world, string cmd) { return world.Server.Received.Count(p => (string)p["cmd"] == cmd); }

		/// <summary>
		/// True only if a shown system popup's body is exactly this text. Hidden popups and partial
		/// matches do not count.
		/// </summary>
		static bool PopupShows(string text)
		{
			return Object.FindObjectsOfType<SystemPopup>().Any(p => p.isShow && Get<Text>(p, "m_BodyTexts").text == text);
		}

		// One summon (100 cash) from the summon shop (the lobby's menu button), confirmed in its detail popup.
		static SummonShopPanel SummonOnce(GameWorld world)
		{
			SummonShopPanel panel = Panel<SummonShopPanel>();
			PlayerHost.Tap(GameWorld.MenuButton("SummonShop"));
			// The summon buttons are clicked only once the summon shop is the current panel and no
			// panel is still in its show transition.
			world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.SummonShop) && !PanelManager.inst.isShowingPanel);

			// The first button only opens the detail popup. The summon request goes out from the
			// popup's own button.
			Get<SummonShopSummonButtonItem[]>(panel, "m_SummonButtonItems")[0].OnClickItem();
			Get<SummonShopSummonButtonItem>(Object.FindObjectOfType<SummonShopDetailPopup>(), "m_SummonButtonItem").OnClickItem();
			return panel;
		}

		[Fact]
		public void SummoningFromTheSummonShopBuysTheGoodsAndShowsTheResult()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				world.Server.Account["items"]["3001"] = 10;        // the account once the server has summoned
				// What the server's account holds after the 100-cash summon. The client takes
				// tCash from the reply and does not subtract the price itself.
				world.Server.Account["user"]["tCash"] = 200;
				SummonShopPanel panel = SummonOnce(world);
				world.RunUntil(() => Object.FindObjectOfType<RewardResultPopup>() != null);

				// Goods 11 is the summon behind the first button.
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "purchaseGoods" && (int)p["param"]["idGoods"] == 11);
				Assert.Equal(10, AccountDataStore.instance.GetItemCount(3001));
				Assert.Equal(200, AccountDataStore.instance.user.tCash);
				// The detail popup closes once the summon succeeds.
				Assert.Null(GlobalPopupManager.Inst.GetPopup(Get<SummonShopDetailPopup>(panel, "m_DetailPopupPrefab")));   // closed

				// The goods' summon list: the rates by evolution grade, highest first (its hero piece, of a hero of grade 1), its piece a main item.
				Object.FindObjectOfType<SummonShopListItem>().OnClickSummonListButton();
				world.RunUntil(() => Object.FindObjectOfType<SummonShopSummonListPopup>() != null);
				SummonShopSummonListPopup list = Object.FindObjectOfType<SummonShopSummonListPopup>();
				Assert.Equal(new[] { "(0.0%)", "(0.0%)", "(100.0%)" }, Get<SummonShopSummonCharacterRateItem[]>(list, "m_CharacterRateItems").Select(rate => Get<STText>(rate, "m_RateText").text));
				Assert.Equal(3001, Get<RewardItemSlotItem>(Object.FindObjectOfType<SummonShopNotHeroListItem>(), "m_RewardItemSlotItem").idItem);
			}
		}

		[Fact]
		public void ARefusedSummonShowsOnlyTheError()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				// Error code 11009, which the client shows as "The event is over."
				world.Server.SetReply("purchaseGoods", Replies.Reply("purchaseGoods", "'11009'", ""));
				SummonOnce(world);
				world.RunUntil(() => PopupShows("The event is over."));
				// A few more frames give a result popup the time it would need to appear before
				// the test checks that none did.
				world.RunFrames(10);

				Assert.Null(Object.FindObjectOfType<RewardResultPopup>());
			}
		}

		[Fact]
		public void BuyingTheGoldPackForCashGivesTheGold()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				world.Server.Account["user"]["tGold"] = 15000;
				world.Server.Account["user"]["tCash"] = 290;
				PurchasePanel panel = Panel<PurchasePanel>();
				PurchasePanel.Show(PURCHASE_GROUP.GOLD);           // as "refill gold" does
				world.RunUntil(() => !PanelManager.inst.isShowingPanel);

				((PurchaseListItem)Get<STScrollRect>(panel, "m_ScrollRect")[0]).OnClickBtnPurchase();
				// The first row of the gold group is goods 2, and it confirms in the same detail
				// popup the gotcha boxes use.
				Object.FindObjectOfType<GotchaBoxDetailPopup>().OnClickBtn_BuyGotchaBox();
				// The HUD shows gold with thousands separators, so 15000 reads "15,000".
				world.RunUntil(() => Object.FindObjectOfType<RewardResultPopup>() != null && Scenes.HudText(PlayerDataFieldType.Gold) == "15,000");

				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "purchaseGoods" && (int)p["param"]["idGoods"] == 2);
				// 290 is the server's figure after payment. The client keeps it as sent.
				Assert.Equal(290, AccountDataStore.instance.user.tCash);
			}
		}

		[Fact]
		public void UnpaidOrRefusedPurchasesGiveNothing()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				// Each Purchase call adds its result to the list, so the list's count shows how
				// many purchases have finished.
				List<bool> results = new List<bool>();
				// the store leaves the gem pack (in-app) unpaid: nothing goes to the servers
				GameManager.Inst.Purchase(1, false, -1, results.Add);
				// The first call, with no purchase held by the store, ends before any request.
				Assert.Equal(0, Sent(world, "iapPurchase"));

				// paid at the store, but the platform server refuses the receipt: the game server is not asked
				InappManager.Inst.SetPurchase(new AN_Purchase { ProductId = "gem_100", OriginalJson = "{\"orderId\":\"1\"}", Signature = "sig" });
				// The store now holds a paid gem_100 purchase for the same goods 1.
				GameManager.Inst.Purchase(1, false, -1, results.Add);
				world.RunUntil(() => results.Count == 2);
				Assert.True(PopupShows("Error: Invalid Receipt"));

				// the game server refuses a purchase for cash
				world.Server.SetReply("purchaseGoods", Replies.Reply("purchaseGoods", "'11009'", ""));
				// Goods 2, the gold pack, is paid in cash, so it goes straight to purchaseGoods.
				GameManager.Inst.Purchase(2, false, -1, results.Add);
				world.RunUntil(() => results.Count == 3);
				Assert.True(PopupShows("The event is over."));

				Assert.Equal(new[] { false, false, false }, results);
				// The single iapPurchase came from the second call. The first call sent none.
				Assert.Equal(1, Sent(world, "iapPurchase"));
				Assert.Equal(1, Sent(world, "purchaseGoods"));
				// 300 cash and 5000 gold are the account's starting values, so nothing was paid or
				// given.
				Assert.Equal(300, AccountDataStore.instance.user.tCash);
				Assert.Equal(5000, AccountDataStore.instance.user.tGold);
				// Without this, the store would still hold gem_100 in the tests that follow.
				InappManager.Inst.PurchaseComplete("gem_100");         // the store keeps the refused purchase: not for the tests after
			}
		}

		[Fact]
		public void InAppGoodsAreInvalidWhileTheStoreIsNotConnectedUnlessAlreadyBought()
		{
			Datatable dt = RulesData.Load();
			AccountDataStore ads = Account.New();
			// Both rows sell in-app product 1. The daily goods run for 30 days after purchase.
			var daily = new Datatable.Goods { ID = 901, Type = (int)PURCHASE_TYPE.DAILY, InappID = 1, DailyDuration = 30 };
			var goal = new Datatable.Goods { ID = 902, Type = (int)PURCHASE_TYPE.GOAL, InappID = 1 };
			dt.dtGoods[901] = daily;
			dt.dtGoods[902] = goal;
			// The rows go into the loaded table, and finally removes them again so the other tests
			// never see them.
			try
			{
				// Precondition: the store is never connected in these tests.
				Assert.False(PlatformManager.Inst.IsIAPInit());
				Assert.True(dt.IsInvalidGoodsInfo(1));              // the gem pack: bought through the store
				Assert.False(dt.IsInvalidGoodsInfo(2));             // the gold pack: paid in cash
				Assert.True(dt.IsInvalidGoodsInfo(901));
				Assert.True(dt.IsInvalidGoodsInfo(902));

				// bought before: the daily rewards and the goals can still be taken
				ads.goodsLogs.UpdateValues(Account.J("{'901':{'time':" + Account.Now + ",'claimDaily':0,'count':1},'902':{'time':" + Account.Now + ",'count':1}}"), false);
				// With a purchase logged now and no daily reward claimed yet, today's reward is
				// available.
				Assert.Equal(DailyGoodsState.AvailableReward, dt.GetDailyGoodsCondition(901));
				Assert.False(dt.IsInvalidGoodsInfo(901));
				Assert.False(dt.IsInvalidGoodsInfo(902));

				// the daily goods ran their days out: to be bought again, through the store
				ads.goodsLogs.UpdateValues(Account.J("{'901':{'time':" + (Account.Now - 31 * 86400000L) + "}}"), false);
				// The log above is 31 days old, past DailyDuration 30. 31 * 86400000 =
				// 2,678,400,000 ms needs the L suffix, because it overflows an int.
				Assert.True(dt.IsInvalidGoodsInfo(901));
			}
			finally
			{
				dt.dtGoods.Remove(901);
				dt.dtGoods.Remove(902);
			}
		}
	}
}
