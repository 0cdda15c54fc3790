using UnityEngine;

// 채팅 : 모두에게 알리는 소식 한 줄 (영웅 진화 성공 등, 보낸 쪽이 만든 글)
public class ChatListMessage : STScrollRectItem
{
	[SerializeField]
	private STText m_MessageText = null;

	const float DEFAULT_MARGIN_H = 20.0f;

	public STScrollRectItem SetData(ChatData data)
	{
		m_MessageText.text = data.GetReceiveData.GetMessage();
		height = DEFAULT_MARGIN_H + m_MessageText.preferredHeight;
		return this;
	}
}
