/*
 * Fills another user's chat line and computes its height for the scroll list, optionally attaching
 * a contents item beneath the bubble.
 */
using UnityEngine;

// 채팅 : 다른 사람이 쓴 말 (닉네임, 말풍선, 시각)
public class ChatComment : STScrollRectItem
{
	[SerializeField]
	private STText m_NicknameText = null;
	[SerializeField]
	private STText m_MessageText = null;
	[SerializeField]
	private STText m_TimeText = null;
	[SerializeField]
	private RectTransform m_MessageBox = null;
	[SerializeField]
	private Transform m_ContentsParent = null;

	const float DEFAULT_MARGIN_H = 40.0f;

	// contents : 말풍선 아래에 붙여 보일 아이템 (없으면 null)
	public STScrollRectItem SetData(ChatData data, STScrollRectItem contents)
	{
		var receiveData = data.GetReceiveData;
		m_NicknameText.text = receiveData.GetNickname();
		m_MessageText.text = receiveData.GetMessage();
		m_TimeText.text = Giant.Util.GetBeforeTimeString(receiveData.timestamp);

		// For example, a nickname 30 high and a message 60 high give 40 + 30 + 60 = 130.
		float itemHeight = DEFAULT_MARGIN_H + m_NicknameText.rectTransform.sizeDelta.y + m_MessageText.preferredHeight;
		// With a message 60 high, the bubble is 60 + 20 = 80.
		m_MessageBox.SetHeight(m_MessageText.preferredHeight + DEFAULT_MARGIN_H * 0.5f);

		if (contents != null)
		{
			// Passing false keeps the contents' local layout instead of its world position.
			contents.transform.SetParent(m_ContentsParent, false);
			itemHeight += contents.height;
		}

		height = itemHeight;
		return this;
	}
}
