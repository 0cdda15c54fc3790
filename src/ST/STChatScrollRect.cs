using System;

/// <summary>
/// 채팅 스크롤 렉트 : 메시지 아이템을 아래로 쌓는다 (아이템마다 높이가 다르다)
/// </summary>
public class STChatScrollRect : STScrollRectBase
{
	/// <summary>
	/// 목록을 비우고 count 개의 메시지 아이템을 차례대로 만든다
	/// </summary>
	public void InitChatList(int itemCount, Func<int, STScrollRectItem> makeItemFunc)
	{
		Clear();
		for (int i = 0; i < itemCount; i++)
		{
			makeItemFunc(i);
		}
		CalculateContentSize();
	}
}
