using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J23 post: taking a mail from the post box, and the rules the post box rests on: which posts are
	// expired or kept out of "receive all", and how the rewards of a reply are listed.
	[Collection("Player")]
	public class PostTests
	{
		[Fact]
		public void TakingAMailGivesItsRewardAndEmptiesThePostBox()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				// The stubbed reply first updates gold to 6000 with no posts left, then lists a
				// gold reward of 1000.
				world.Server.SetReply("receivePost", Replies.Reply("receivePost", "null", "{'cmd':'update','param':{'user':{'tGold':6000,'postCount':0}}},"
					+ "{'cmd':'reward','param':{'list':[{'type':'gold','id':0,'value':1000}]}}"));
				PlayerHost.Tap(GameWorld.MenuButton("Post"));
				world.RunUntil(() => Object.FindObjectOfType<PostListItem>() != null);
				PostListItem mail = Object.FindObjectOfType<PostListItem>();
				Assert.Equal("Welcome gift", Get<STText>(mail, "m_MessageText").text);

				mail.OnClickGetButton();
				world.RunUntil(() => Object.FindObjectOfType<RewardResultListPopup>() != null);

				// The request names the post by its id, p1, inside the idPosts array.
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "receivePost" && (string)p["param"]["idPosts"][0] == "p1");
				Assert.Empty(AccountDataStore.instance.posts);
				Assert.Null(Object.FindObjectOfType<PostListItem>());
				Assert.Equal(6000, AccountDataStore.instance.user.tGold);
				GiantRewardData reward = Get<List<GiantRewardData>>(Object.FindObjectOfType<RewardResultListPopup>(), "m_RewardList").Single();
				Assert.Equal(11, reward.id);
				Assert.Equal(1000, reward.value);
			}
		}

		[Fact]
		public void PostsExpireAfterTheirLimitAndSummonTicketsAreKeptOutOfReceiveAll()
		{
			// The post checks look up the item ids below in the rules data loaded here.
			RulesData.Load();
			var gold = new GiantPostData { idItem = 11, limitTime = 1000 };
			var heroTicket = new GiantPostData { idItem = 201 };            // HERO_SUMMON: a hero to choose

			// The limit is inclusive: a post with limitTime 1000 is still valid at 1000 and
			// expired at 1001.
			Assert.False(gold.GetIsExpired(1000));
			Assert.True(gold.GetIsExpired(1001));

			Assert.False(gold.isExceptable);
			Assert.False(gold.isSelectSummon);
			Assert.True(heroTicket.isExceptable);
			Assert.True(heroTicket.isSelectSummon);
		}

		[Fact]
		public void RewardsOfAReplyAreListedWithLikeItemsSummedAndMarkersLeftOut()
		{
			AccountDataStore ads = Account.New();
			// The store is cleared so that only the rewards added below are listed.
			ads.ClearReward();
			ads.AddReward(new GiantRewardData("gold", 0, 100));
			ads.AddReward(new GiantRewardData("item", 11, 50));            // gold as an item: the same item 11
			ads.AddReward(new GiantRewardData("hero", 2, 1));
			ads.AddReward(new GiantRewardData("hero", 2, 1));
			ads.AddReward(new GiantRewardData("levelUp", 0, 6));           // a marker, not a reward to show
			ads.AddReward(new GiantRewardData("cash", 0, 0));              // nothing given: not kept

			var each = new List<GiantRewardData>();
			ads.GetRewardDataList(ref each);
			// Each reward is listed in the order added. Gold is listed as item 11, duplicates stay
			// apart, and the levelUp marker and the zero-value cash are left out.
			Assert.Equal(new[] { "gold 11 100", "item 11 50", "hero 2 1", "hero 2 1" }, each.Select(r => r.type + " " + r.id + " " + r.value));

			var integrated = new List<GiantRewardData>();
			ads.GetIntegratedRewardDataList(ref integrated);
			// The integrated list sums gold 100 and item 11 50 into one entry of 150 and places it
			// after the heroes. The two heroes are still listed once each.
			Assert.Equal(new[] { "hero 2 1", "hero 2 1", "gold 11 150" }, integrated.Select(r => r.type + " " + r.id + " " + r.value));
		}
	}
}
