using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J25 settings and account: switching the push alarm off from the settings popup, the account
	// reset that waits until the player leaves the guild, and the nickname check.
	[Collection("Player")]
	public class SettingsTests
	{
		[Fact]
		public void SwitchingTheAlarmOffTellsThePlatformServer()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				// The lobby's settings button (not in the code) opens the popup through the popup manager.
				GameSettingPopup popup = GlobalPopupManager.Inst.ShowPopup(PlayerHost.CreatePrefab<GameSettingPopup>());
				popup.OnClickTab((int)GameSettingTabType.Alarm);
				GameObject check = Get<GameObject>(Get<UICheckBox>(popup, "m_CheckBoxAlertNotice"), "m_IconCheck");
				Assert.True(check.activeSelf);

				popup.OnClickBtnAlertNotice();
				world.RunUntil(() => AccountDataStore.instance.sing.alarm == 0);

				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "setAlarm" && (int)p["param"]["alarm"] == 0);
				Assert.False(check.activeSelf);
			}
		}

		[Fact]
		public void TheAccountIsNotResetWhileThePlayerIsInAGuild()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				Assert.True(AccountDataStore.instance.IsOnGuildMembership());
				GameSettingPopup popup = GlobalPopupManager.Inst.ShowPopup(PlayerHost.CreatePrefab<GameSettingPopup>());

				popup.OnClickBtnResetAccount();
				world.RunFrames(2);

				string leaveFirst = Datatable.Inst.GetUIText(UITextEnum.GUILD_SECEDE_BEFORE_RESET);
				Assert.Contains(Object.FindObjectsOfType<SystemOneButtonPopup>(), p => p.isShow && Get<Text>(p, "m_BodyTexts").text == leaveFirst);
				Assert.DoesNotContain(Object.FindObjectsOfType<SystemTwoButtonPopup>(), p => p.isShow);
				Assert.DoesNotContain(world.Server.Received, p => (string)p["cmd"] == "resetAccount");
			}
		}

		[Fact]
		public void NicknamesNeedFourToSixteenCharactersWithoutBannedWordsOrSigns()
		{
			Datatable dt = RulesData.Load();
			bool? failure = null;
			dt.LoadProhibitedNick(f => failure = f);
			PlayerHost.realTime = true;                 // the lists are read on worker threads
			Assert.True(PlayerHost.RunUntil(() => failure.HasValue, 300));
			PlayerHost.realTime = false;

			// "gm" is a banned word, not a banned part of a word
			string[] names = { "gmaster", "Kai", "SixteenLettersAb", "SeventeenLettersA", "the gm", "Kai#1", "운영자님" };
			bool[] valid = names.Select(name =>
			{
				bool result = false;
				Giant.Util.CheckValidName(name, TextLimitType.NickName, ok => result = ok);
				return result;
			}).ToArray();

			Assert.Equal(new[] { true, false, true, false, false, false, false }, valid);
		}
	}
}
