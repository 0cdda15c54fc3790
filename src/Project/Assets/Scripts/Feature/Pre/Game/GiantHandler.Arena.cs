/*
 * Runs the arena's real-time socket session. doMatchingArena tears down any earlier socket, clears
 * the stored result state and opens a new GameSocket; on connect it sends the arenaJoin packet and
 * completes the returned request. The do* senders then push commands over the open socket.
 * Incoming packets pass through OnReceiveArenaSocket to onReceiveSocketMessageDelegate. A close of
 * the current socket clears m_ArenaSocket and reports whether CloseArenaSocket caused it.
 */
using System;
using System.Collections;

// 아레나 실시간 대전 소켓 (게임 서버 주소의 /arena, 웹소켓)
// 보내기 : {"type":"req","cmd":..,"param":{..}}, 받기 : {"type":"evt","cmd":..,"param":{..}} -> onReceiveSocketMessageDelegate(cmd, param)
public partial class GiantHandler
{
	public Action<string, IDictionary> onReceiveSocketMessageDelegate;
	public Action<bool> onDisconnectedSocketDelegate;

	/// <summary>
	/// Last arenaResult value from the server; emptied at each new match so an old result is not
	/// read.
	/// </summary>
	public string recvArenaResult = string.Empty;
	public bool isArenaResultByDisconnected;

	private GameSocket m_ArenaSocket;
	/// <summary>
	/// Set by CloseArenaSocket before aborting, so the disconnect callback can tell a local close
	/// from a drop.
	/// </summary>
	private bool m_IsCalledByCloseArenaSocket;

	public bool IsConnectedArenaSocket()
	{
		return m_ArenaSocket != null && m_ArenaSocket.IsOpen();
	}

	public bool IsCalledByCloseArenaSocket()
	{
		return m_IsCalledByCloseArenaSocket;
	}

	public void CloseArenaSocket()
	{
		if (m_ArenaSocket == null)
			return;

		m_IsCalledByCloseArenaSocket = true;
		m_ArenaSocket.Abort();
	}

	// 매칭 시작 : 소켓 연결 후 arenaJoin. 연결에 실패하면 실패 액션
	public GiantWebRequest doMatchingArena(int[] idHeroes, DECK_TYPE deckType, int deckCount)
	{
		var req = new GiantWebRequest();

		CloseArenaSocket();

		recvArenaResult = string.Empty;
		isArenaResultByDisconnected = false;
		// CloseArenaSocket above sets this flag, so it is reset here after the teardown, for the
		// new session.
		m_IsCalledByCloseArenaSocket = false;

		string packet = requestJsonString(ArenaCmd.arenaJoin, "idHeroes", idHeroes, "formation", DeckParam(deckType, idHeroes, deckCount));
		m_ArenaSocket = new GameSocket();
		ConnectArenaSocket(m_ArenaSocket, packet, req);
		return req;
	}

	public void doArenaReady()
	{
		SendArenaSocket(ArenaCmd.arenaReady);
	}

	public void doArenaBattlePlacement(GiantArenaBattlePlacementReq req)
	{
		SendArenaSocket(ArenaCmd.arenaBattleInfo, "type", (int)ArenaBattleInfoType.Placement, "info", req);
	}

	public void doArenaBattleMove(GiantArenaBattleMoveReq req)
	{
		SendArenaSocket(ArenaCmd.arenaBattleInfo, "type", (int)ArenaBattleInfoType.Move, "info", req);
	}

	public void doArenaBattleSkill(GiantArenaBattleSkillReq req)
	{
		SendArenaSocket(ArenaCmd.arenaBattleInfo, "type", (int)ArenaBattleInfoType.Skill, "info", req);
	}

	public void doArenaBattleDie(GiantArenaBattleDieReq req)
	{
		SendArenaSocket(ArenaCmd.arenaBattleInfo, "type", (int)ArenaBattleInfoType.Die, "info", req);
	}

	public void doArenaBattleStat(GiantArenaBattleStatReq req)
	{
		// Unlike the other battle senders, this one uses a literal command string and sends no
		// type field.
		SendArenaSocket("arenaBattleStat", "info", req);
	}

	public void doArenaFinish(string result)
	{
		SendArenaSocket(ArenaCmd.arenaFinish, "result", result);
	}

	private void SendArenaSocket(string cmd, params object[] param)
	{
		// Commands sent while the socket is missing or closed are dropped without any error.
		if (!IsConnectedArenaSocket())
			return;

		m_ArenaSocket.Send(requestJsonString(cmd, param));
	}

	private void ConnectArenaSocket(GameSocket socket, string joinPacket, GiantWebRequest req)
	{
		socket.Connect("/arena", error =>
		{
			// The join packet is sent only after a successful connect; the request is completed
			// either way, with a null error on success.
			if (error == null)
				socket.Send(joinPacket);
			req.OnResponse(error);
		}, OnReceiveArenaSocket, () =>
		{
			// Ignores the close of a socket that has since been replaced, such as one from an
			// earlier match.
			if (socket != m_ArenaSocket)
				return;

			m_ArenaSocket = null;
			if (onDisconnectedSocketDelegate != null)
				onDisconnectedSocketDelegate(m_IsCalledByCloseArenaSocket);
		});
	}

	private void OnReceiveArenaSocket(string text)
	{
		var packet = AL.Util.JsonDecode(text) as IDictionary;
		// Text that does not decode to a JSON object is dropped.
		if (packet == null)
			return;

		string cmd = packet["cmd"].ToString();
		var param = packet.Contains("param") ? packet["param"] as IDictionary : null;

		if (cmd == ArenaCmd.arenaResult)
		{
			// The result is stored before listeners run, so they can read recvArenaResult; a
			// missing isDisconnected counts as false.
			recvArenaResult = param["result"].ToString();
			isArenaResultByDisconnected = param.Contains("isDisconnected") && Convert.ToBoolean(param["isDisconnected"]);
		}

		if (onReceiveSocketMessageDelegate != null)
			onReceiveSocketMessageDelegate(cmd, param);
	}
}
