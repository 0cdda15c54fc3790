// Stands in for the game's socket servers, as WebSocket channels on the stand-in's listener:
// <server address>/arena (real-time arena: arenaJoin -> arenaJoined + arenaUserInfo, arenaReady -> arenaStart,
// arenaBattleInfo is sent back as the player's own, with its uidUser, arenaFinish -> arenaResult) and
// <server address>/chat (the document's chatNotices as the notice list on connect; join/leave/message, sent
// back to every connected chat client; a join carries its channel as desId; the guild's join requests and
// their answers come as REQ_JOIN and SYSTEM_MSG).
// Messages are JSON texts: client {"type":"req","cmd":..,"param":{..}}, server {"type":"evt","cmd":..,"param":{..}}.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
	public partial class StandInServer
	{
		private const long ARENA_START_DELAY = 3000;
		private const long ARENA_TIME = 180000;

		private readonly List<Channel> m_ChatChannels = new List<Channel>();

		private class Channel
		{
			public WebSocket socket;
			public readonly SemaphoreSlim sendLock = new SemaphoreSlim(1, 1);

			public async Task Send(string cmd, JsonObject param)
			{
				byte[] bytes = Encoding.UTF8.GetBytes(new JsonObject { ["type"] = "evt", ["cmd"] = cmd, ["param"] = param }.ToJsonString());
				await sendLock.WaitAsync();
				try
				{
					if (socket.State == WebSocketState.Open)
						await socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None);
				}
				catch (Exception)
				{
				}
				finally
				{
					sendLock.Release();
				}
			}
		}

		private async Task HandleSocket(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath.TrimEnd('/');
			bool isChat = path.EndsWith("/chat");
			if (!isChat && !path.EndsWith("/arena"))
			{
				context.Response.StatusCode = 404;
				context.Response.Close();
				return;
			}

			WebSocketContext ws = await context.AcceptWebSocketAsync(null);
			var channel = new Channel { socket = ws.WebSocket };
			if (isChat)
			{
				lock (m_ChatChannels)
					m_ChatChannels.Add(channel);
				JsonNode notices;
				lock (m_Lock)
					notices = m_Document["chatNotices"]?.DeepClone() ?? new JsonArray();
				await channel.Send("notice", new JsonObject { ["list"] = notices });
			}

			var buffer = new byte[8192];
			var message = new StringBuilder();
			try
			{
				while (channel.socket.State == WebSocketState.Open)
				{
					WebSocketReceiveResult result = await channel.socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
					if (result.MessageType == WebSocketMessageType.Close)
						break;

					message.Append(Encoding.UTF8.GetString(buffer, 0, result.Count));
					if (!result.EndOfMessage)
						continue;

					JsonObject packet = JsonNode.Parse(message.ToString()).AsObject();
					message.Clear();

					string cmd = (string)packet["cmd"] ?? "";
					JsonObject param = packet["param"] as JsonObject ?? new JsonObject();
					if (isChat)
						await OnChat(cmd, param);
					else if (await OnArena(channel, cmd, param))
						break;
				}

				if (channel.socket.State == WebSocketState.Open || channel.socket.State == WebSocketState.CloseReceived)
					await channel.socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
			}
			catch (Exception)
			{
			}
			finally
			{
				if (isChat)
				{
					lock (m_ChatChannels)
						m_ChatChannels.Remove(channel);
				}
				channel.socket.Dispose();
			}
		}

		// returns true when the match is over (the socket is closed)
		private async Task<bool> OnArena(Channel channel, string cmd, JsonObject param)
		{
			switch (cmd)
			{
				case "arenaJoin":
					{
						JsonObject userInfo;
						lock (m_Lock)
							userInfo = m_Document["arenaOpponent"].DeepClone().AsObject();
						await channel.Send("arenaJoined", new JsonObject());
						await channel.Send("arenaUserInfo", new JsonObject { ["userInfo"] = userInfo });
						return false;
					}
				case "arenaReady":
					{
						long startTime = Now + ARENA_START_DELAY;
						await channel.Send("arenaStart", new JsonObject { ["startTime"] = startTime, ["finishTime"] = startTime + ARENA_TIME });
						return false;
					}
				case "arenaBattleInfo":
					{
						JsonObject info = param["info"] as JsonObject ?? new JsonObject();
						info["type"] = param["type"]?.DeepClone();
						lock (m_Lock)
							info["uidUser"] = m_Document["uidUser"].DeepClone();
						await channel.Send("arenaBattleInfo", new JsonObject { ["time"] = Now, ["info"] = info.DeepClone() });
						return false;
					}
				case "arenaFinish":
					await channel.Send("arenaResult", new JsonObject { ["result"] = param["result"]?.DeepClone(), ["isDisconnected"] = false });
					return true;
			}
			return false;
		}

		private async Task OnChat(string cmd, JsonObject param)
		{
			string chatFunc;
			switch (cmd)
			{
				case "join": chatFunc = "JOIN"; break;
				case "leave": chatFunc = "LEAVE"; break;
				case "message": chatFunc = "MESSAGE"; break;
				default: return;
			}

			var data = new JsonObject
			{
				["uidUser"] = param["uidUser"]?.DeepClone(),
				["nick"] = param["nick"]?.DeepClone(),
				["msg"] = param["msg"]?.DeepClone(),
				["msgType"] = param["msgType"]?.DeepClone(),
				["timestamp"] = Now,
			};
			if (chatFunc == "JOIN")
				data["desId"] = param["channel"]?.DeepClone();
			var evt = new JsonObject
			{
				["chatType"] = param["chatType"]?.DeepClone(),
				["channel"] = param["channel"]?.DeepClone(),
				["chatFunc"] = chatFunc,
				["data"] = data,
			};
			await SendChat(evt);
		}

		// A message of the guild's channel from the server: a join request (REQ_JOIN) or a system message.
		private Task PushGuildChat(string gid, string chatFunc, string chatSubType, JsonObject data)
		{
			data["timestamp"] = Now;
			return SendChat(new JsonObject { ["chatType"] = "GUILD", ["channel"] = gid, ["chatFunc"] = chatFunc, ["chatSubType"] = chatSubType, ["data"] = data });
		}

		private async Task SendChat(JsonObject evt)
		{
			Channel[] channels;
			lock (m_ChatChannels)
				channels = m_ChatChannels.ToArray();
			foreach (Channel channel in channels)
				await channel.Send("chat", evt.DeepClone().AsObject());
		}
	}
}
