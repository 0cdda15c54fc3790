/*
 * Sets a system line's text, then sets its height to 20 plus the text's preferred height. JOIN
 * lines are formatted from UI text with desId in the highlight color; other lines show the raw
 * message.
 */
using UnityEngine;

// 채팅 : 시스템 알림 (입장, 오류, 시스템 메시지)
public class ChatNoticeMessage : STScrollRectItem
{
	[SerializeField]
	private STText m_MessageText = null;

	const float DEFAULT_MARGIN_H = 20.0f;

	public STScrollRectItem SetData(ChatData data)
	{
		var receiveData = data.GetReceiveData;

		if (data.chatFunc == CHAT_FUNC.JOIN)
		{
			m_MessageText.text = Datatable.Inst.GetUIText(UITextEnum.GUILD_CHANNEL_ENTER_MESSAGE, receiveData.desId, GlobalDataStore.Inst.GetGameColorString(ColorType.Highlight));
		}
		else
		{
			m_MessageText.text = receiveData.GetMessage();
		}

		height = DEFAULT_MARGIN_H + m_MessageText.preferredHeight;
		return this;
	}
}
