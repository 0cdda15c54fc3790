// 유저가 쓴 채팅 메시지
public class ChatRecvDataMessage : ChatRecvData
{
}
