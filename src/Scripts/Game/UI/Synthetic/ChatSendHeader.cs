// 채팅 서버로 보내는 메시지
public class ChatSendHeader
{
	public string msg;
}
