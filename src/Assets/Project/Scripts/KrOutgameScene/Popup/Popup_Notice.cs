/*
 * Shows a notice passed as the first Show argument: its title and body go into the text fields,
 * and its URL is kept so that the link button, shown only when the URL is non-empty, can open it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup_Notice : PopupUI
{
	[SerializeField]
	private Text m_TitleText;

	[SerializeField]
	private Text m_Body;

	[SerializeField]
	private Button m_UrlBtn;

	[SerializeField]
	private ScrollRect m_ScrollRect;

	private string m_Url;

	public override void Show(params object[] values)
	{	
		SingPlatformHandler.NoticeData noticeData = values[0] as SingPlatformHandler.NoticeData;
		
		m_TitleText.text = noticeData.title;
		m_Body.text = noticeData.body;
		m_Url = noticeData.url;

		if (string.IsNullOrEmpty(m_Url))
		{
			m_UrlBtn.gameObject.SetActive(false);
		}
		else
		{
			m_UrlBtn.gameObject.SetActive(true);
		}

		base.Show(values);
		CompleteShowAnimation();
		
		// Resets the scroll content to the top so a notice doesn't open at the scroll position
		// left from an earlier showing.
		Vector2 pos = m_ScrollRect.content.anchoredPosition;
		pos.y = 0.0f;
		m_ScrollRect.content.anchoredPosition = pos;
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);
		CompleteHideAnimation();
	}

	public void OnClickUrlBtn()
	{
		Application.OpenURL(m_Url);
	}
}
