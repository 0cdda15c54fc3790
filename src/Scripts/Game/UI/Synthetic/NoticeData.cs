// 채팅 창 위에 고정되는 공지
public class NoticeData : GiantNetElement
{
	public long idNotice;
	public int type;
	public string msg;
	/// <summary>
	/// startDate and endDate are compared with GiantHandler server time in ChatManager.ShowTickers.
	/// </summary>
	public long startDate;
	public long endDate;
	/// <summary>
	/// Any nonzero value keeps the notice out of the tickers.
	/// </summary>
	public long stopActivation;

	public NoticeType noticeType
	{
		// The int is cast without a range check.
		get { return (NoticeType)type; }
	}

	public string GetMessage()
	{
		return msg;
	}
}
