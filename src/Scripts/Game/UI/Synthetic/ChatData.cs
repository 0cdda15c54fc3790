// 채팅 목록의 한 줄: 채널, 기능, 받은 내용
public class ChatData
{
	public CHAT_TYPE chatType;
	public CHAT_FUNC chatFunc;
	public CHAT_SUB_TYPE chatSubType;

	private ChatRecvData m_ReceiveData;

	public ChatRecvData GetReceiveData
	{
		get { return m_ReceiveData; }
	}

	public void SetReceiveData(ChatRecvData data)
	{
		m_ReceiveData = data;
	}

	public bool IsMyMessage()
	{
		// False when no data is set. Otherwise it compares the sender uid string with the local
		// user's uid converted to a string.
		return m_ReceiveData != null && m_ReceiveData.uidUser == GiantHandler.Inst.GetUidUser().ToString();
	}
}
