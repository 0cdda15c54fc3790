/*
 * Shows a star at a world position, fades it out over one second while sliding to a fixed anchored
 * point, then hides it; Init must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using STDOTweenExtensions;

public class AreaFeverStarItem : MonoBehaviour {

	public Image m_Img_Star;
	private RectTransform m_MyTransform;

	public void Init() {
		m_MyTransform = transform as RectTransform;
	}

	public void ShowItem(Vector3 _worldPos) {

		// Stops any running tween so a repeated call restarts cleanly.
		DOTween.Kill (m_MyTransform);

		m_Img_Star.color = new Color (1f, 1f, 1f, 1f);
		m_Img_Star.canvasRenderer.SetAlpha (1f);
		m_MyTransform.position = _worldPos;
		gameObject.SetActive (true);
		m_Img_Star.CrossFadeAlpha (0f, 1f, false);
		m_MyTransform.DOAnchorPos(new Vector3(-275f, 56f), 1f).SetEase(Ease.OutSine).OnCompleteAppend(OnCompleted_);
	}

	void OnCompleted_() {

		gameObject.SetActive (false);
	}
}
