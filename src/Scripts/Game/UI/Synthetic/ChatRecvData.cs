// 채팅 서버가 보낸 메시지의 내용 (길드 시스템 메시지의 행위자, 대상, 수치 포함)
public class ChatRecvData : GiantNetElement
{
	public string uidUser;
	public string nick;
	public string msg;
	public long timestamp;
	/// <summary>
	/// Kept as an int; GetMsgType casts it to ChatMsgType.
	/// </summary>
	public int msgType;
	public string reqId;
	/// <summary>
	/// ChatNoticeMessage puts this value into the join message.
	/// </summary>
	public string desId;

	// 길드 시스템 메시지
	public string doer;
	public int doerLv;
	public string target;
	public int targetLv;
	public int authority;
	public int amount;
	public int idItem;
	public int idBuilding;
	public int buildingLv;
	public string rating;

	/// <summary>
	/// The nickname goes through CheckNicknameEmpty rather than being returned raw.
	/// </summary>
	public string GetNickname() { return Giant.Util.CheckNicknameEmpty(nick); }
	public string GetMessage() { return msg; }
	public ChatMsgType GetMsgType() { return (ChatMsgType)msgType; }
	public string GetReqID() { return reqId; }
	public string GetDoer() { return doer; }
	public int GetDoerLv() { return doerLv; }
	public string GetTarget() { return target; }
	public int GetTargetLv() { return targetLv; }
	public int GetAutority() { return authority; }
	public int GetAmount() { return amount; }
	public int GetIdItem() { return idItem; }
	public int GetIdBuilding() { return idBuilding; }
	public int GetBuildingLv() { return buildingLv; }
	/// <summary>
	/// The only getter that turns null into an empty string; the other string getters return the
	/// field as it is.
	/// </summary>
	public string GetRating() { return rating ?? string.Empty; }
}
