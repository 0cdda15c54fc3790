/*
 * An HP gauge for one character at a time. ShowHP resets the timer, sets alpha to the maximum and
 * fills the gauge, and Update keeps the gauge in step with hpPercent. The gauge stays fully
 * visible for ShowTime, fades over FadeTime, and then hands the character back to the handler.
 */
using STExtensions;
using UnityEngine;

// 캐릭터 위의 HP 게이지: 피해나 회복을 받으면 보이고, 얼마 뒤 사라진다 (사라지면 핸들러가 풀로 돌려놓는다)
public class UIGameCharHP : MonoBehaviour
{
	private const float ShowTime = 2f;
	private const float FadeTime = 0.5f;

	[SerializeField]
	private STGauge m_HPGauge = null;
	[SerializeField]
	private CanvasGroup m_CanvasGroup = null;

	private PreGameUIHandler m_Handler;
	private CharacterBase m_Character;
	private float m_MaxAlpha = 1f;
	private float m_ShowElapsedTime;

	public void SetHandler(PreGameUIHandler handler)
	{
		m_Handler = handler;
	}

	public void SetMaxAlpha(float maxAlpha)
	{
		m_MaxAlpha = maxAlpha;
	}

	public void ShowHP(CharacterBase character)
	{
		m_Character = character;
		m_ShowElapsedTime = 0f;
		m_CanvasGroup.alpha = m_MaxAlpha;
		m_HPGauge.fillAmount = character.hpPercent;
	}

	private void Update()
	{
		if (m_Character == null)
		{
			return;
		}

		if (m_HPGauge.fillAmount != m_Character.hpPercent)
		{
			m_HPGauge.fillAmount = m_Character.hpPercent;
		}

		m_ShowElapsedTime += Time.deltaTime;
		if (m_ShowElapsedTime < ShowTime)
		{
			return;
		}

		// At 2.25 s elapsed, fadeRate is 0.5 and alpha is half of m_MaxAlpha; from 2.5 s on, the
		// gauge is released.
		float fadeRate = (m_ShowElapsedTime - ShowTime) / FadeTime;
		if (fadeRate < 1f)
		{
			m_CanvasGroup.alpha = m_MaxAlpha * (1f - fadeRate);
			return;
		}

		CharacterBase character = m_Character;
		m_Character = null;
		m_Handler.HideHPGauge(character);
	}
}
