using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J27 chat: the community popup joins the world chat over the stand-in server's chat socket and
	// shows what the player sends once the server sends it back; a message with a banned word is not sent.
	[Collection("Player")]
	public class ChatTests
	{
		[Fact]
		public void AMessageSentInTheWorldChatComesBackAsThePlayersOwn()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				// The lobby's community button (not in the code) opens the popup through the popup manager.
				CommunityPopup popup = GlobalPopupManager.Inst.ShowPopup(PlayerHost.CreatePrefab<CommunityPopup>());
				Get<TabButtonGroup>(popup, "m_TabButtonGroup").OnTouchTabButton((int)CommunityTab.CHAT);
				world.RunUntil(() => ChatManager.Inst.IsConnected() && ChatManager.Inst.chatDataList.Any(c => c.chatFunc == CHAT_FUNC.JOIN));

				Get<InputField>(popup, "m_ChatInputField").text = "hello all";
				popup.OnClickBtn_SendChat();
				world.RunUntil(() => Object.FindObjectOfType<ChatMyComment>() != null);

				ChatData mine = ChatManager.Inst.chatDataList.Last();
				Assert.Equal(CHAT_FUNC.MESSAGE, mine.chatFunc);
				Assert.True(mine.IsMyMessage());
				Assert.Equal("hello all", ((ChatRecvDataMessage)mine.GetReceiveData).msg);
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.GUILD_CHANNEL_NAME, "1"), Get<Text>(popup, "m_TextChannel").text);

				// a banned word: the player sees the warning in the chat, and nothing is sent
				Get<InputField>(popup, "m_ChatInputField").text = "you shit";
				popup.OnClickBtn_SendChat();
				world.RunFrames(30);
				ChatRecvDataMessage warning = (ChatRecvDataMessage)ChatManager.Inst.chatDataList.Last().GetReceiveData;
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.COMMON_PROHIBITED_WORD_ALERT), warning.msg);
				Assert.DoesNotContain(ChatManager.Inst.chatDataList, c => c.GetReceiveData is ChatRecvDataMessage m && m.msg == "you shit");
			}
		}
	}
}
