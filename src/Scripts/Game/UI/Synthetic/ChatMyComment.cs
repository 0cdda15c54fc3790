using UnityEngine;

// 채팅 : 내가 쓴 말 (말풍선, 시각, 보내는 중 표시)
public class ChatMyComment : STScrollRectItem
{
	[SerializeField]
	private STText m_MessageText = null;
	[SerializeField]
	private STText m_TimeText = null;
	[SerializeField]
	private RectTransform m_MessageBox = null;
	[SerializeField]
	private Transform m_ContentsParent = null;
	[SerializeField]
	private GameObject m_SendingObj = null;

	const float DEFAULT_MARGIN_H = 40.0f;

	// contents : 말풍선 아래에 붙여 보일 아이템 (없으면 null), isSending : 아직 서버 응답 전
	public STScrollRectItem SetData(ChatData data, STScrollRectItem contents, bool isSending)
	{
		var receiveData = data.GetReceiveData;
		m_MessageText.text = receiveData.GetMessage();
		m_TimeText.text = Giant.Util.GetBeforeTimeString(receiveData.timestamp);
		m_SendingObj.SetActive(isSending);

		float itemHeight = DEFAULT_MARGIN_H + m_MessageText.preferredHeight;
		m_MessageBox.SetHeight(m_MessageText.preferredHeight + DEFAULT_MARGIN_H * 0.5f);

		if (contents != null)
		{
			contents.transform.SetParent(m_ContentsParent, false);
			itemHeight += contents.height;
		}

		height = itemHeight;
		return this;
	}
}
