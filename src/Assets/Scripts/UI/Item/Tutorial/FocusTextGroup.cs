/*
 * Shows tutorial text that fades in from transparent, and hides it at once.
 */
using DG.Tweening;
using STDOTweenExtensions;
using UnityEngine;

// 튜토리얼 포커스 옆의 설명 글 (서서히 나타난다)
public class FocusTextGroup : MonoBehaviour
{
	[SerializeField]
	private CanvasGroup m_CanvasGroup = null;
	[SerializeField]
	private STText m_Text = null;

	public void Show(string text, float fadeDuration = 0.5f)
	{
		gameObject.SetActive(true);
		m_Text.text = text;

		// Killing running tweens first keeps an earlier fade or hide from fighting this one when
		// Show is called again.
		m_CanvasGroup.DOKill();
		m_CanvasGroup.alpha = 0f;
		m_CanvasGroup.DOAlpha(1f, fadeDuration);
	}

	public void Hide()
	{
		m_CanvasGroup.DOKill();
		gameObject.SetActive(false);
	}
}
