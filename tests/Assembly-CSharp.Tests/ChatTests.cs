using System.Linq;
using System.Net.Http;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J27 chat: the community popup joins the world chat over the stand-in server's chat socket and
	// shows what the player sends once the server sends it back; a message with a banned word is not sent.
	// The chat server's tickers show; the guild chat brings the join requests that the leader answers.
	[Collection("Player")]
	public class ChatTests
	{
		[Fact]
		public void TheWorldChatEchoesThePlayerAndTheGuildChatBringsJoinRequests()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				// The lobby menu's community popup (on its guild tab for the guild's member).
				PlayerHost.Tap(GameWorld.MenuButton("Community"));
				world.RunUntil(() => world.Find<CommunityPopup>() != null);
				CommunityPopup popup = world.Find<CommunityPopup>();
				Assert.Equal("Giants", Get<Text>(popup, "m_TextGuildName").text);
				// The chat tab is opened before the wait, which needs a connection and the join
				// line.
				Get<TabButtonGroup>(popup, "m_TabButtonGroup").OnTouchTabButton((int)CommunityTab.CHAT);
				// (the chat list lives on with the chat's singleton: the ticker of this connection's notice list is waited for too)
				world.RunUntil(() => ChatManager.Inst.IsConnected() && ChatManager.Inst.chatDataList.Any(c => c.chatFunc == CHAT_FUNC.JOIN)
					&& Object.FindObjectOfType<TickerInfoPopup>() != null);
				// the chat server's notice list: a notice that is neither a guide nor a special one runs as a ticker
				Assert.Equal("Double EXP this weekend!", Get<Text>(Object.FindObjectOfType<TickerInfoPopup>(), "m_TextDesc").text);

				Get<InputField>(popup, "m_ChatInputField").text = "hello all";
				popup.OnClickBtn_SendChat();
				// The player's comment appears only after the server sends the message back.
				world.RunUntil(() => Object.FindObjectOfType<ChatMyComment>() != null);

				// The last entry is that echo.
				ChatData mine = ChatManager.Inst.chatDataList.Last();
				Assert.Equal(CHAT_FUNC.MESSAGE, mine.chatFunc);
				Assert.True(mine.IsMyMessage());
				Assert.Equal("hello all", ((ChatRecvDataMessage)mine.GetReceiveData).msg);
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.GUILD_CHANNEL_NAME, "1"), Get<Text>(popup, "m_TextChannel").text);
				// the enter notice names the channel the player joined
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.GUILD_CHANNEL_ENTER_MESSAGE, "1", GlobalDataStore.Inst.GetGameColorString(ColorType.Highlight)),
					Text(Object.FindObjectOfType<ChatNoticeMessage>(), "m_MessageText"));

				// a banned word: the player sees the warning in the chat, and nothing is sent
				Get<InputField>(popup, "m_ChatInputField").text = "you shit";
				popup.OnClickBtn_SendChat();
				// Nothing comes back to wait for, so a fixed number of frames is run. Then the
				// checks confirm that no message arrived.
				world.RunFrames(30);
				ChatRecvDataMessage warning = (ChatRecvDataMessage)ChatManager.Inst.chatDataList.Last().GetReceiveData;
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.COMMON_PROHIBITED_WORD_ALERT), warning.msg);
				// The banned text never reached the list, neither sent nor echoed.
				Assert.DoesNotContain(ChatManager.Inst.chatDataList, c => c.GetReceiveData is ChatRecvDataMessage m && m.msg == "you shit");

				// another player's client asks to join the player's guild: the request shows in the guild
				// chat with the leader's buttons, and accepting it makes that player a member
				using (HttpClient client = new HttpClient())
					client.PostAsync(world.Server.Url + "game", new StringContent("{'type':'req','cmd':'signUpGuild','param':{'gid':'g1','msg':'Let me in','uidUser':2,'nickname':'Rival','level':5}}".Replace('\'', '"'))).Result.EnsureSuccessStatusCode();
				// The request comes in over the guild chat, not the world chat.
				world.RunUntil(() => ChatManager.Inst.guildChatDataList.Any(c => c.chatFunc == CHAT_FUNC.REQ_JOIN));
				// The guild tab is opened so that the request's system message item is built.
				Get<TabButtonGroup>(popup, "m_TabButtonGroup").OnTouchTabButton((int)CommunityTab.GUILD);
				ChatSystemMessage request = Object.FindObjectOfType<ChatSystemMessage>();
				// The request's message shows in quotes.
				Assert.Equal("\"Let me in\"", Get<Text>(request, "m_TextMessage").text);
				Assert.True(Get<RectTransform>(request, "m_Buttons").gameObject.activeSelf);

				request.OnClickBtn_JoinAcception();
				// Both the member count and the accept notice are waited for, because they arrive
				// separately.
				world.RunUntil(() => AccountDataStore.instance.guildData.memberCount == 2 && ChatManager.Inst.guildChatDataList.Any(c => c.chatSubType == CHAT_SUB_TYPE.ACCEPT_SIGNUP));

				// Member 2 is the uidUser of the request.
				Assert.Equal("Rival", AccountDataStore.instance.guildData.GetGuildMemberData(2).nickname);
			}
		}
	}
}
