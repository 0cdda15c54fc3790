/*
 * Keeps the chat state in a singleton over one websocket. ConnectWS opens the socket once; on
 * success it joins the normal channel and, for guild members, the guild channel. A connect error
 * or a disconnect clears the socket so ConnectWS can run again. Incoming chat packets become
 * ChatData, are appended to the normal or guild list (each capped at 100), and are passed to
 * responseMsgAction; notice packets replace the notice list and show tickers. Sends are dropped
 * while the socket is not connected.
 */
using System;
using System.Collections;
using System.Collections.Generic;

// 채팅 (게임 서버 주소의 /chat, 웹소켓)
// 보내기 : {"type":"req","cmd":"join"|"leave"|"message","param":{..}}
// 받기 : {"type":"evt","cmd":"chat","param":{"chatType","chatFunc","chatSubType","data":{..}}}, {"type":"evt","cmd":"notice","param":{"list":[..]}}
public class ChatManager
{
	private static ChatManager _inst = new ChatManager();
	public static ChatManager Inst
	{
		get { return _inst; }
	}

	private const int MAX_CHAT_COUNT = 100;
	private const int MAX_GUILD_CHAT_COUNT = 100;

	public List<ChatData> chatDataList = new List<ChatData>();
	public List<ChatData> guildChatDataList = new List<ChatData>();
	public List<NoticeData> noticeDataList = new List<NoticeData>();

	public Action<ChatData> responseMsgAction;
	public Action guildNotiAction;

	/// <summary>
	/// Starts as "1" and changes only through JoinChat with NORMAL; LeaveChat and SendMessageChat
	/// read it.
	/// </summary>
	private string m_CurrentChannel = "1";
	private GameSocket m_Socket;

	public int MaxChatCount
	{
		get { return MAX_CHAT_COUNT; }
	}

	public int MaxGuildChatCount
	{
		get { return MAX_GUILD_CHAT_COUNT; }
	}

	public string CurrentChannel
	{
		get { return m_CurrentChannel; }
	}

	public bool IsConnected()
	{
		return m_Socket != null && m_Socket.IsOpen();
	}

	// 연결되면 일반 채널과 (길드원이면) 길드 채팅에 들어간다
	public void ConnectWS()
	{
		// Any existing socket, even one still connecting, blocks a second connect.
		if (m_Socket != null)
			return;

		GameSocket socket = new GameSocket();
		m_Socket = socket;
		// The callbacks capture this socket, so events from a replaced socket cannot clear a newer
		// one.
		socket.Connect("/chat", error => OnConnected(socket, error), OnReceive, () => OnDisconnected(socket));
	}

	public void JoinChat(CHAT_TYPE chatType, string channel)
	{
		if (chatType == CHAT_TYPE.NORMAL)
			m_CurrentChannel = channel;

		Send("join", chatType, channel, string.Empty, ChatMsgType.Normal);
	}

	public void LeaveChat(CHAT_TYPE chatType)
	{
		Send("leave", chatType, chatType == CHAT_TYPE.NORMAL ? m_CurrentChannel : string.Empty, string.Empty, ChatMsgType.Normal);

		// Leaving the guild clears its history; leaving the normal channel keeps chatDataList.
		if (chatType == CHAT_TYPE.GUILD)
			guildChatDataList.Clear();
	}

	public void SendMessageChat(CHAT_TYPE chatType, string msg, ChatMsgType msgType)
	{
		string channel = m_CurrentChannel;
		if (chatType == CHAT_TYPE.GUILD)
			channel = AccountDataStore.instance.guildData._id;

		Send("message", chatType, channel, msg, msgType);
	}

	public long GetLatestGuildChatTimeStamp()
	{
		// Returns 0 for an empty list or for entries without data.
		long latest = 0;
		for (int i = 0; i < guildChatDataList.Count; i++)
		{
			var data = guildChatDataList[i].GetReceiveData;
			if (data != null && data.timestamp > latest)
				latest = data.timestamp;
		}
		return latest;
	}

	// 마지막으로 본 뒤에 길드 채팅이 왔는가
	public bool IsOnGuildChatNotice()
	{
		return GetLatestGuildChatTimeStamp() > DeviceSaveManager.Inst.LoadChatNotiTimeStamp();
	}

	private void Send(string cmd, CHAT_TYPE chatType, string channel, string msg, ChatMsgType msgType)
	{
		// Messages are neither queued nor reported while disconnected.
		if (!IsConnected())
			return;

		var param = new Hashtable {
			{ "chatType", chatType },
			{ "channel", channel },
			{ "uidUser", GiantHandler.Inst.GetUidUser().ToString() },
			{ "nick", AccountDataStore.instance.user.GetNickname() },
			{ "msg", msg },
			{ "msgType", msgType } };
		var packet = new Hashtable { { "type", "req" }, { "cmd", cmd }, { "param", param } };
		m_Socket.Send(AL.Util.JsonEncode2(packet));
	}

	private void OnConnected(GameSocket socket, string error)
	{
		if (error != null)
		{
			// A connect error is handled like a disconnect, which clears the socket so ConnectWS
			// can retry.
			OnDisconnected(socket);
			return;
		}

		JoinChat(CHAT_TYPE.NORMAL, m_CurrentChannel);
		if (AccountDataStore.instance.IsOnGuildMembership())
			JoinChat(CHAT_TYPE.GUILD, AccountDataStore.instance.guildData._id);
	}

	private void OnDisconnected(GameSocket socket)
	{
		// Clears the field only if it still holds this socket.
		if (m_Socket == socket)
			m_Socket = null;
	}

	private void OnReceive(string text)
	{
		var packet = AL.Util.JsonDecode(text) as IDictionary;
		if (packet == null)
			return;

		var param = packet["param"] as IDictionary;
		// Commands other than notice and chat are ignored.
		switch (packet["cmd"].ToString())
		{
			case "notice":
				// Replaces the whole notice list rather than merging into it.
				noticeDataList = (List<NoticeData>)AL.Util.CastValue(typeof(List<NoticeData>), param["list"]);
				ShowTickers();
				break;

			case "chat":
				OnReceiveChat(param);
				break;
		}
	}

	// 안내도 특별 공지도 아닌 공지는 게시 기간 동안 티커로 보인다
	private void ShowTickers()
	{
		foreach (NoticeData data in noticeDataList)
		{
			// Shown only if not stopped (stopActivation 0), started strictly before server time
			// and ending strictly after it.
			if (data.noticeType != NoticeType.Guide && data.noticeType != NoticeType.Special
				&& data.stopActivation == 0L && data.startDate < GiantHandler.Inst.serverTime && data.endDate > GiantHandler.Inst.serverTime)
				SystemOverlayPopupManager.Inst.ShowTickerPopup(data.idNotice, data.GetMessage(), Datatable.Inst.settingData.TickerShowTime);
		}
	}

	private void OnReceiveChat(IDictionary param)
	{
		var chatData = new ChatData();
		chatData.chatType = (CHAT_TYPE)AL.Util.CastValue(typeof(CHAT_TYPE), param["chatType"]);
		chatData.chatFunc = (CHAT_FUNC)AL.Util.CastValue(typeof(CHAT_FUNC), param["chatFunc"]);
		// chatSubType is optional and keeps its default value when absent.
		if (param.Contains("chatSubType"))
			chatData.chatSubType = (CHAT_SUB_TYPE)AL.Util.CastValue(typeof(CHAT_SUB_TYPE), param["chatSubType"]);

		// MESSAGE lines decode into the ChatRecvDataMessage subtype; every other function decodes
		// into the base type.
		Type dataType = chatData.chatFunc == CHAT_FUNC.MESSAGE ? typeof(ChatRecvDataMessage) : typeof(ChatRecvData);
		chatData.SetReceiveData((ChatRecvData)AL.Util.CastValue(dataType, param["data"]));

		if (chatData.chatType == CHAT_TYPE.GUILD)
		{
			AddChatData(guildChatDataList, chatData, MAX_GUILD_CHAT_COUNT);

			// Notifies only for guild messages from other users, not for system lines or your own
			// messages.
			if (chatData.chatFunc == CHAT_FUNC.MESSAGE && !chatData.IsMyMessage() && guildNotiAction != null)
				guildNotiAction();
		}
		else
		{
			AddChatData(chatDataList, chatData, MAX_CHAT_COUNT);
		}

		// Called for both channels, after the data has been added to its list.
		if (responseMsgAction != null)
			responseMsgAction(chatData);
	}

	private void AddChatData(List<ChatData> list, ChatData chatData, int maxCount)
	{
		list.Add(chatData);
		// Drops the oldest entries: with 101 items, RemoveRange(0, 1) removes the first one.
		if (list.Count > maxCount)
			list.RemoveRange(0, list.Count - maxCount);
	}
}
