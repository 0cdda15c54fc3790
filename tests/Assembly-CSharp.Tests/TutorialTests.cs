using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J26 guide events: the summon shop's first-visit guide (data set: trigger 9001 on IS_SUMMONSHOP,
	// one mini dialog) plays when the shop opens and, once read, is reported done to the server; an
	// account that has done it does not see it again. The first lobby after the login plays the initial guide (trigger 9000).
	[Collection("Player")]
	public class TutorialTests
	{
		[Fact]
		public void TheSummonShopGuideShowsItsDialogAndIsReportedDoneOnceRead()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				world.Server.Account["eventLogs"]["9001"] = 1;      // the account once the server has logged it
				// Pushing the panel directly raises the IS_SUMMONSHOP trigger, just as the lobby
				// button does.
				PanelManager.inst.PushPanel(PanelType.SummonShop);
				world.RunUntil(() => Object.FindObjectOfType<UITutorialEventDialogItem>() != null);
				UITutorialEventDialogItem dialog = Object.FindObjectOfType<UITutorialEventDialogItem>();
				Assert.Equal("Summon new heroes here.", Get<Text>(dialog, "m_MessageText").text);
				Assert.True(UITutorialEventManager.instance.IsPlaying());

				world.RunFrames(10);                                // the dialog fades in before it takes a tap
				dialog.OnClickDialog();
				world.RunUntil(() => !UITutorialEventManager.instance.IsPlaying());

				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "completeEvent" && (int)p["param"]["idEvent"] == 9001);
				// The client marks 9001 done from the reply's eventLogs.
				Assert.True(AccountDataStore.instance.IsCompletedEventTrigger(9001));
				Assert.False(dialog.isShow);
			}
		}

		[Fact]
		public void TheFirstLobbyAfterTheLoginPlaysTheInitialGuide()
		{
			// Empty eventLogs means no guide is done yet, so 9000 plays in the first lobby.
			using (GameWorld world = GameWorld.StartToLobby(account => account["eventLogs"] = new JsonObject()))   // a new account
			{
				world.RunUntil(() => Object.FindObjectOfType<UITutorialEventDialogItem>() != null);

				Assert.Equal("Welcome! Tap an area of the world map to explore it.", Get<Text>(Object.FindObjectOfType<UITutorialEventDialogItem>(), "m_MessageText").text);
			}
		}

		[Fact]
		public void AGuideTheAccountHasDoneDoesNotPlayAgain()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				AccountDataStore.instance.eventLogs.UpdateValues(Account.J("{'9001':1}"), false);   // as a reply logs it
				PanelManager.inst.PushPanel(PanelType.SummonShop);
				world.RunUntil(() => !PanelManager.inst.isShowingPanel);
				// These are the frames the guide needed to start in the shop test, given here with
				// the panel already shown.
				world.RunFrames(10);

				Assert.False(UITutorialEventManager.instance.IsPlaying());
				Assert.Null(Object.FindObjectOfType<UITutorialEventDialogItem>());
			}
		}
	}
}
