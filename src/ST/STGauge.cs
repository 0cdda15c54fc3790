/*
 * Animates a UI Image's fill toward a target value over m_Duration with DOTween, or sets it at
 * once when the duration is zero or less. Each new value kills the running tween, and the tween
 * starts from the fill currently shown.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 게이지 : 값을 바꾸면 게이지 이미지가 그 값까지 차오른다 (SetImmediateValue 는 바로 바꾼다)
/// </summary>
public class STGauge : MonoBehaviour
{
	[SerializeField]
	private Image m_GaugeImage = null;
	[SerializeField]
	private float m_Duration = 0f;

	private float m_Value = 0f;
	private Tweener m_GaugeTweener = null;

	public float fillAmount
	{
		get { return m_Value; }
		set
		{
			KillGaugeTweener();
			// m_Value holds the target at once, even while the image is still animating toward it.
			m_Value = value;
			if (m_Duration <= 0f)
			{
				m_GaugeImage.fillAmount = value;
				return;
			}
			m_GaugeTweener = DOVirtual.Float(m_GaugeImage.fillAmount, value, m_Duration, amount => m_GaugeImage.fillAmount = amount)
				.SetTarget(this)
				.OnComplete(() => m_GaugeTweener = null);
		}
	}

	public void SetImmediateValue(float value)
	{
		KillGaugeTweener();
		m_Value = value;
		m_GaugeImage.fillAmount = value;
	}

	public RectTransform GetGaugeRectTransform()
	{
		return m_GaugeImage.rectTransform;
	}

	private void KillGaugeTweener()
	{
		if (m_GaugeTweener == null) { return; }

		// The field is cleared before Kill so that no code sees a dead tween through it.
		Tweener tweener = m_GaugeTweener;
		m_GaugeTweener = null;
		tweener.Kill();
	}
}
