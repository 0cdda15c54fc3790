using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J25 settings and account: switching the push alarm off from the settings popup, its community and inquiry
	// links, the account reset that waits until the player leaves the guild, and the name check (nickname, guild name)
	// with what a refusal says.
	[Collection("Player")]
	public class SettingsTests
	{
		// The lobby's settings button.
		static GameSettingPopup OpenSettings(GameWorld world)
		{
			PlayerHost.Tap(GameWorld.MenuButton("Settings"));
			world.RunUntil(() => world.Find<GameSettingPopup>() != null);
			return world.Find<GameSettingPopup>();
		}

		[Fact]
		public void SwitchingTheAlarmOffTellsThePlatformServer()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				GameSettingPopup popup = OpenSettings(world);
				popup.OnClickTab((int)GameSettingTabType.Alarm);
				GameObject check = Get<GameObject>(Get<UICheckBox>(popup, "m_CheckBoxAlertNotice"), "m_IconCheck");
				// The login account has the alarm on, so the check mark starts shown.
				Assert.True(check.activeSelf);

				popup.OnClickBtnAlertNotice();
				// The store's alarm turns 0 only after the server answers, and only then is the
				// check mark expected off.
				world.RunUntil(() => AccountDataStore.instance.sing.alarm == 0);

				Assert.Contains(world.Server.Received, p => (string)p["cmd"] == "setAlarm" && (int)p["param"]["alarm"] == 0);
				Assert.False(check.activeSelf);
			}
		}

		// The community page, and a mail to the support that names the player's CS code.
		[Fact]
		public void TheCommunityAndInquiryLinksOpenAWebPageAndAMail()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				GameSettingPopup popup = OpenSettings(world);
				popup.OnClickBtnCommunity();
				popup.OnClickBtnInquiry();

				// The two links open in the order clicked; the mail subject carries the player's
				// CS code.
				Assert.Equal(new[] { "https://www.example.com/community", "mailto:support@example.com?subject=GIANT0001" }, PlayerHost.openedUrls);
			}
		}

		// The language popup lists the data set's languages, the one in use checked; OK on it changes nothing.
		[Fact]
		public void TheLanguagePopupChecksTheLanguageInUse()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				OpenSettings(world).OnClickBtnLanguageSelect();
				world.RunUntil(() => world.Find<LanguageSettingItem>() != null);
				LanguageSettingItem english = world.Find<LanguageSettingItem>();
				Assert.Equal("English", Get<Text>(english, "m_TextLanguage").text);
				Assert.True(Get<GameObject>(Get<UICheckBox>(english, "m_CheckBox"), "m_IconCheck").activeSelf);

				LanguageSettingPopup popup = world.Find<LanguageSettingPopup>();
				popup.OnClickBtnOK();
				world.RunUntil(() => !popup.isShow);
				// Confirming the language already in use asks for no restart, so no two-button
				// popup shows.
				Assert.DoesNotContain(Object.FindObjectsOfType<SystemTwoButtonPopup>(), p => p.isShow);
			}
		}

		[Fact]
		public void TheAccountIsNotResetWhileThePlayerIsInAGuild()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				Assert.True(AccountDataStore.instance.IsOnGuildMembership());
				GameSettingPopup popup = OpenSettings(world);

				popup.OnClickBtnResetAccount();
				// Two frames let the refusal popup appear.
				world.RunFrames(2);

				string leaveFirst = Datatable.Inst.GetUIText(UITextEnum.GUILD_SECEDE_BEFORE_RESET);
				Assert.Contains(Object.FindObjectsOfType<SystemOneButtonPopup>(), p => p.isShow && Get<Text>(p, "m_BodyTexts").text == leaveFirst);
				Assert.DoesNotContain(Object.FindObjectsOfType<SystemTwoButtonPopup>(), p => p.isShow);
				// The reset request is never sent while the player is a guild member.
				Assert.DoesNotContain(world.Server.Received, p => (string)p["cmd"] == "resetAccount");
			}
		}

		[Fact]
		public void NamesNeedTheirLengthWithoutBannedWordsOrSignsAndARefusalSaysWhy()
		{
			Datatable dt = RulesData.Load();
			bool? failure = null;
			dt.LoadProhibitedNick(f => failure = f);
			// Real time is on only while the lists load on worker threads, then the stepped clock
			// comes back.
			PlayerHost.realTime = true;                 // the lists are read on worker threads
			Assert.True(PlayerHost.RunUntil(() => failure.HasValue, 300));
			PlayerHost.realTime = false;
			// Refusals are written to this handler's slide message, so it must exist and be the
			// current instance before any check.
			GlobalSystemRewardMsgHandler messages = PlayerHost.CreateSceneObject<GlobalSystemRewardMsgHandler>();
			Assert.True(PlayerHost.RunUntil(() => GlobalSystemRewardMsgHandler.instance == messages, 10));

			string banned = dt.GetUIText(UITextEnum.COMMON_PROHIBITED_WORD_ALERT);
			string nickLength = dt.GetUIText(UITextEnum.POPUP_NICKNAME_INPUT, Constant.MinNickNameLength, Constant.MaxNickNameLength);
			string guildLength = dt.GetUIText(UITextEnum.COMMON_GUILD_NAME_FORMAT, Constant.MinGuildNameLength, Constant.MaxGuildNameLength);
			// "gm" is a banned word, not a banned part of a word; a guild name may be longer than a nickname
			var cases = new (string name, TextLimitType type, string refusal)[]
			{
				("gmaster", TextLimitType.NickName, null), ("SixteenLettersAb", TextLimitType.NickName, null),
				("", TextLimitType.NickName, nickLength), ("Kai", TextLimitType.NickName, nickLength),
				("SeventeenLettersA", TextLimitType.NickName, nickLength), ("SeventeenLettersA", TextLimitType.GuildName, null),
				("Kai", TextLimitType.GuildName, guildLength), ("the gm", TextLimitType.NickName, banned),
				("Kai#1", TextLimitType.NickName, banned), ("운영자님", TextLimitType.NickName, banned), ("the gm", TextLimitType.GuildName, banned),
			};
			// Examples: 16 letters pass as a nickname and 17 fail, 17 pass as a guild name, and 3
			// are too short for both. A sign such as # gets the banned-word text.
			foreach (var c in cases)
			{
				// The slide text is cleared each round, so an accepted name must leave it empty.
				Get<STText>(Get<SlideMessageItem>(GlobalSystemRewardMsgHandler.instance, "m_SlideMessageObject"), "m_Text").text = "";
				bool? valid = null;
				// The result has to arrive before the call returns; a valid still null fails the
				// check.
				Giant.Util.CheckValidName(c.name, c.type, ok => valid = ok);
				Assert.Equal(c.refusal == null, valid);
				Assert.Equal(c.refusal ?? "", SlideMessage());
			}
		}
	}
}
