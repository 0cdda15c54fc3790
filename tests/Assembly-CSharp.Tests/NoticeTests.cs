using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J24 notices and events: reading a notice the platform server sent at login, the daily attendance,
	// the web events and their page, and the hot time events the server pushes after the login (listed in the hot time popup;
	// their daily window, stop, and the discount they give).
	[Collection("Player")]
	public class NoticeTests
	{
		[Fact]
		public void ANoticeFromTheLoginAndTheRunningWebEventsOpen()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				PlayerHost.Tap(GameWorld.MenuButton("Notice"));
				world.RunUntil(() => Object.FindObjectOfType<NoticeListItem>() != null);
				NoticeListItem item = Object.FindObjectOfType<NoticeListItem>();
				Assert.Equal("Update 1.1", Get<Text>(item, "m_TitleText").text);

				item.OnClickNotice();
				// Two frames give the notice popup time to open and fill its body.
				world.RunFrames(2);

				Popup_Notice notice = Object.FindObjectOfType<Popup_Notice>();
				Assert.True(notice.isShow);
				Assert.Equal("New heroes have arrived.", Get<Text>(notice, "m_Body").text);
				Assert.False(Get<Button>(notice, "m_UrlBtn").gameObject.activeSelf);   // no link to open

				// The lobby's web event icon lists the events running now.
				world.Find<WebEventIconItem>().OnClickBtnIcon();
				world.RunUntil(() => world.Find<WebEventSlotItem>() != null);
				Assert.Equal("Guild Festival", Text(world.Find<WebEventSlotItem>(), "m_TextTitle"));
				world.Find<WebEventSlotItem>().OnClickItem();
				// PlayerHost records every opened URL instead of leaving the game, so exactly one
				// page opened here.
				Assert.Equal("https://www.example.com/events/guild-festival", PlayerHost.openedUrls.Single());
			}
		}

		// The daily attendance: on the player's second day the exploration panel claims it, and the
		// popup shows the seven days of rewards (the first claimed, the second open).
		[Fact]
		public void TheAttendancePopupShowsItsSevenDaysAfterAClaim()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				// The client is told it is the player's second day, and the server's claim reply
				// carries the same count with the claim set.
				GiantHandler.Inst.evtUpdate(Account.J("{'attendCheck':{'count':2}}"));   // the second day's login
				world.Server.Account["attendCheck"]["claim"] = 1;
				world.Server.Account["attendCheck"]["count"] = 2;

				PanelManager.inst.PushPanel(PanelType.ExplorationMain, false, 1, true, false, false);
				world.RunUntil(() => world.Find<DailyAttendanceEventPopup>() != null);

				// The exploration panel sends the claim on its own; the test only pushes the
				// panel.
				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "claimAttendCheck");
				DailyAttendanceEventSlotItem[] days = world.Find<DailyAttendanceEventPopup>().GetComponentsInChildren<DailyAttendanceEventSlotItem>();
				Assert.Equal(7, days.Length);
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.COMMON_DAY, 7), Text(days[6], "m_TextDay"));
				Assert.Equal("+ 1000", Text(days[0], "m_TextCount"));
				// The first day's slot shows 1000 and the seventh 100, as the attendance data
				// lists them.
				Assert.Equal("+ 100", Text(days[6], "m_TextCount"));
			}
		}

		// The account's hot time (all day, every day), pushed after the login: the lobby's hot time button lists it.
		[Fact]
		public void TheAccountsHotTimeIsListedInTheHotTimePopup()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				PlayerHost.Tap(GameWorld.MenuButton("HotTime"));
				world.RunUntil(() => world.Find<Item_HotTimeList>() != null);

				Item_HotTimeList item = Assert.Single(Object.FindObjectsOfType<Item_HotTimeList>());
				Assert.Equal("Exploration cost -30%", Text(item, "m_TextTitle"));
			}
		}

		[Fact]
		public void AHotTimeGivesItsDiscountOnlyInsideItsDailyWindowUntilStopped()
		{
			AccountDataStore ads = Account.New();
			// Times are in milliseconds, and day0 is a whole number of days. For example, day0 +
			// day + 9 * hour + hour / 2 is 9:30 on day 2, half an hour before the 10:00 window.
			const long day = 86400000L, hour = 3600000L, day0 = 19675 * day;
			string hotTime = "{'_id':7,'startTime':'10:00:00','endTime':'12:00:00','startDate':" + day0 + ",'endDate':" + (day0 + 3 * day)
				+ ",'stopActivation':0,'buff':[{'buff_key':1,'buff_value':0.3}]}";
			// The real clock value is kept so the finally block can put it back for the tests that
			// follow.
			long now = Account.Now;
			try
			{
				GiantHandler.Inst.evtTime(Account.J("{'time':" + (day0 + day + 9 * hour + hour / 2) + "}"));   // day 2, 9:30
				GiantHandler.Inst.evtGenerateBuffEvent(Account.J(hotTime));
				// The same event under id 8, with buff_key 99, tests that a buff the client does
				// not know is never stored.
				GiantHandler.Inst.evtGenerateBuffEvent(Account.J(hotTime.Replace("'_id':7", "'_id':8").Replace("'buff_key':1", "'buff_key':99")));
				Assert.Equal(new[] { 7 }, ads.m_BuffEventDic.Keys);                         // an unknown buff is left out
				Assert.False(ads.IsExistBuff(BUFF_EVENT.SEARCH_COST));
				// At 9:30 the event is not active yet, only reserved, so the cost stays 1000.
				Assert.Equal(7, ads.GetReservedBuff().Single()._id);                        // starts within the hour
				Assert.Equal(1000, ads.GetCostValueByBuff(1000, BUFF_EVENT.SEARCH_COST));

				GiantHandler.Inst.evtTime(Account.J("{'time':" + (day0 + day + 11 * hour) + "}"));          // day 2, 11:00
				Assert.True(ads.IsExistBuff(BUFF_EVENT.SEARCH_COST));
				// A buff_value of 0.3 takes 1000 to 700, and only for SEARCH_COST; the building
				// cost is untouched.
				Assert.Equal(700, ads.GetCostValueByBuff(1000, BUFF_EVENT.SEARCH_COST));
				Assert.Equal(1000, ads.GetCostValueByBuff(1000, BUFF_EVENT.BUILDING_COST));

				// Stopping works inside the window too: at 11:00 the discount is gone at once.
				GiantHandler.Inst.evtStopBuffEvent(Account.J("{'_id':7}"));
				Assert.False(ads.IsExistBuff(BUFF_EVENT.SEARCH_COST));
				Assert.Equal(1000, ads.GetCostValueByBuff(1000, BUFF_EVENT.SEARCH_COST));

				GiantHandler.Inst.evtTime(Account.J("{'time':" + (day0 + 3 * day) + "}"));                 // over: a late push is dropped
				GiantHandler.Inst.evtGenerateBuffEvent(Account.J(hotTime.Replace("'_id':7", "'_id':9")));
				Assert.False(ads.m_BuffEventDic.ContainsKey(9));
			}
			finally
			{
				// The clock goes back to the saved value even when an assertion fails, so later
				// tests do not run at day0.
				GiantHandler.Inst.evtTime(Account.J("{'time':" + now + "}"));
			}
		}
	}
}
