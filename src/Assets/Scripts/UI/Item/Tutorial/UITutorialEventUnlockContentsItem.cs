/*
 * Tutorial panel that announces newly unlocked content. Show takes the title, text and image name
 * as three strings. Hiding, whether by the close button or otherwise, deactivates the panel and
 * then runs the next tutorial action.
 */
using UnityEngine;

using UnityEngine.UI;

public class UITutorialEventUnlockContentsItem : UITutorialEventItem
{
	[SerializeField]
	private STText m_subTitleText;
	[SerializeField]
	private STText m_contentsText;
	[SerializeField]
	private STRawImage m_contentsImage;

	public override void Show(params object[] values)
	{
		base.Show(values);

		ShowItem((string)values[0], (string)values[1], (string)values[2]);
	}

	private void ShowItem(string title, string text, string spriteName)
	{
		m_subTitleText.text = title;
		m_contentsText.text = text;
		m_contentsImage.AsyncLoadTexture(spriteName, (Texture tex) =>
		{
			// Resizes only after the texture has loaded, when its native size is known.
			m_contentsImage.SetNativeSize();
		});

		gameObject.SetActive(true);
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);

		gameObject.SetActive(false);
		CallNextAction();
	}

	public void OnClickCloseButton()
	{
		Hide();
	}
}
