using System.Linq;
using UnityEngine;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J22 achievements: taking a cleared achievement's reward from the achievement panel, and the
	// account's rules for which achievements can pay out and which are still to be reported.
	[Collection("Player")]
	public class AchieveTests
	{
		[Fact]
		public void TakingAClearedAchievementsRewardMarksItDone()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				// The server's account is marked paid before the click, so the reply to
				// achieveComplete carries isComplete true into the client's store.
				world.Server.Account["achieve"]["101"]["isComplete"] = true;   // the account once the server has paid
				// The client's tGold must equal this after the reply, so the assert checks that
				// the gold shown comes from the server's account.
				world.Server.Account["user"]["tGold"] = 5100;
				world.Find<AchieveButtonItem>().OnClickBtnAchievement();        // the lobby's button: the daily tab
				// The list items are searched only once the panel has finished showing.
				world.RunUntil(() => !PanelManager.inst.isShowingPanel);
				AchieveListItem item = Object.FindObjectsOfType<AchieveListItem>().Single(i => i.AchievementID == 101);

				item.OnClickButtonComplete();
				world.RunUntil(() => Object.FindObjectOfType<RewardResultListPopup>() != null);

				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "achieveComplete" && (int)p["param"]["idAchieve"] == 101);
				Assert.True(AccountDataStore.instance.achieve[101].isComplete);
				Assert.Equal(5100, AccountDataStore.instance.user.tGold);
				Assert.Equal("Achieve reward complete Achieve tab daily", Text(Object.FindObjectOfType<RewardResultListPopup>(), "m_TitleText"));
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.ACHIEVE_CLEAR), Text(Object.FindObjectsOfType<AchieveListItem>().Single(i => i.AchievementID == 101), "m_TextBtnReward"));
			}
		}

		[Fact]
		public void OnlyClearedAndUnpaidAchievementsPayOutAndNewClearsAreReportedOnce()
		{
			AccountDataStore ads = Account.New();
			// 101 and 102 both stand at 5 and differ only in their targets (5 and 10). 201 is at 5
			// but already paid.
			ads.achieve.UpdateValues(Account.J("{'101':{'value':5,'isComplete':false},'102':{'value':5,'isComplete':false},'201':{'value':5,'isComplete':true}}"), true);

			Assert.True(ads.CanGetAchieveReward(101));          // 5 of 5
			Assert.False(ads.CanGetAchieveReward(102));         // 5 of 10
			Assert.False(ads.CanGetAchieveReward(201));         // paid already
			Assert.False(ads.CanGetAchieveReward(301));         // not in the account
			Assert.True(ads.IsExistAchieveRewardAble(ACHIEVE_CATEGORY.DAILY));
			Assert.False(ads.IsExistAchieveRewardAble(ACHIEVE_CATEGORY.WEEKLY));

			// 201 is listed though paid, because the clear list goes by the values reached. The
			// list's order is not relied on.
			Assert.Equal(new[] { 101, 201 }, ads.GetAchieveClearList().OrderBy(i => i));
			ads.InitAchievementEffect();                        // at login: what is cleared then is not reported
			Assert.Empty(ads.GetAchieveClearList());
			// Only 102's value changes. Reaching 10 makes it a new clear, while 101 and 201,
			// cleared at login, stay out.
			ads.achieve.UpdateValues(Account.J("{'102':{'value':10}}"), false);
			Assert.Equal(new[] { 102 }, ads.GetAchieveClearList());
		}
	}
}
