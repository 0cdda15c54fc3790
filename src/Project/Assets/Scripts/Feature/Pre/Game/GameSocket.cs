/*
 * Wraps one client websocket to the configured server URL. Connect opens it, then joins received
 * fragments into whole text messages until the socket closes or a read throws. ClientWebSocket
 * allows one send at a time, so Send queues callers behind a one-slot semaphore.
 */
using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;

// 게임 서버 주소(serverURL)의 웹소켓 하나 (아레나, 채팅)
// 연결 결과, 받은 메시지, 끊김은 메인 스레드(Global.PushTask)에서 알리고, 보내기는 순서대로 한다
public class GameSocket
{
	private readonly ClientWebSocket m_Socket = new ClientWebSocket();
	private readonly SemaphoreSlim m_SendLock = new SemaphoreSlim(1, 1);

	public bool IsOpen()
	{
		return m_Socket.State == WebSocketState.Open;
	}

	public void Abort()
	{
		m_Socket.Abort();
	}

	// onConnected(에러 메시지, 성공이면 null). 연결되지 않으면 onClosed 는 부르지 않는다
	public async void Connect(string path, Action<string> onConnected, Action<string> onReceive, Action onClosed)
	{
		var uri = new UriBuilder(Global.cfg.GetString("serverURL", ""));
		uri.Scheme = uri.Scheme == "https" ? "wss" : "ws";
		uri.Path = uri.Path.TrimEnd('/') + path;

		try
		{
			await m_Socket.ConnectAsync(uri.Uri, CancellationToken.None).ConfigureAwait(false);
		}
		catch (Exception e)
		{
			Global.Inst.PushTask(() => onConnected(e.Message));
			return;
		}

		Global.Inst.PushTask(() => onConnected(null));

		// A message longer than the buffer arrives over several reads. They are appended until
		// EndOfMessage.
		var buffer = new byte[8192];
		var message = new StringBuilder();
		try
		{
			while (m_Socket.State == WebSocketState.Open)
			{
				WebSocketReceiveResult result = await m_Socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).ConfigureAwait(false);
				if (result.MessageType == WebSocketMessageType.Close)
					break;

				message.Append(Encoding.UTF8.GetString(buffer, 0, result.Count));
				if (!result.EndOfMessage)
					continue;

				string text = message.ToString();
				// The text is copied into a local before clearing, so each queued callback gets
				// its own message.
				message.Clear();
				Global.Inst.PushTask(() => onReceive(text));
			}
		}
		catch (Exception)
		{
		}

		// Runs after a close frame, after the state leaves Open, or after a swallowed receive
		// error.
		Global.Inst.PushTask(onClosed);
	}

	public async void Send(string packet)
	{
		await m_SendLock.WaitAsync().ConfigureAwait(false);
		try
		{
			await m_Socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(packet)), WebSocketMessageType.Text, true, CancellationToken.None).ConfigureAwait(false);
		}
		catch (Exception)
		{
		}
		finally
		{
			// Releasing in finally means a failed send does not block the sends queued behind it.
			m_SendLock.Release();
		}
	}
}
