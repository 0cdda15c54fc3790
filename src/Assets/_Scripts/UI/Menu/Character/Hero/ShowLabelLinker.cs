/*
 * Shows a message, then over m_Duration seconds lifts the label by m_MoveY and fades it out. When
 * the fade ends, the object returns to GameObjectPool.
 */
using DG.Tweening;
using STDOTweenExtensions;
using UnityEngine;

// 떠올랐다 사라지는 알림 글 한 줄 (다 사라지면 풀로 돌아간다)
public class ShowLabelLinker : MonoBehaviour
{
	[SerializeField]
	private STText m_Text = null;
	[SerializeField]
	private CanvasGroup m_CanvasGroup = null;
	[SerializeField]
	private float m_MoveY = 100f;
	[SerializeField]
	private float m_Duration = 1f;

	public void Show(string msg)
	{
		m_Text.text = msg;

		// Kills running tweens before resetting, so a repeated Show restarts cleanly and the older
		// fade's completion cannot push the object back mid-display.
		transform.DOKill();
		m_CanvasGroup.DOKill();

		transform.localPosition = Vector3.zero;
		m_CanvasGroup.alpha = 1f;

		transform.DOLocalMoveY(m_MoveY, m_Duration);
		m_CanvasGroup.DOAlpha(0f, m_Duration).OnComplete(() => GameObjectPool.Push(gameObject));
	}
}
