/*
 * Animates one hero's level and experience as a single float, level plus fraction. It tweens from
 * the before-battle value to the after-battle value, and StopAnimation jumps to the end.
 */
using DG.Tweening;
using UnityEngine;

// 전투 결과: 영웅 하나의 경험치 게이지 (전투 전 -> 후 레벨과 경험치를 aniTime 동안 채운다)
[RequireComponent(typeof(RectTransform))]
public class UIGameResultCharExpSlot : MonoBehaviour
{
	[SerializeField]
	private GameCharListItem m_CharListItem = null;
	[SerializeField]
	private STText m_LevelText = null;
	[SerializeField]
	private STGauge m_ExpGauge = null;
	[SerializeField]
	private GameObject m_LevelUpObj = null;

	private GameStatData m_StatData;
	private Tween m_ExpTween;

	public RectTransform rectTransform
	{
		get { return (RectTransform)transform; }
	}

	public void SetInfo(GiantHeroData heroData, GameStatData statData, float aniTime)
	{
		StopTween();
		m_StatData = statData;
		m_CharListItem.SetHeroData(heroData);
		m_LevelUpObj.SetActive(false);
		// Draws the start value at once, so the gauge is correct before the tween's first update.
		SetExp(statData.curLv + statData.curExpRate);

		float startValue = statData.curLv + statData.curExpRate;
		float endValue = statData.nextLv + statData.nextExpRate;
		m_ExpTween = DOVirtual.Float(startValue, endValue, aniTime, SetExp)
			.SetTarget(this)
			.OnComplete(() => m_ExpTween = null);
	}

	public void StopAnimation()
	{
		if (m_StatData == null)
		{
			return;
		}

		StopTween();
		SetExp(m_StatData.nextLv + m_StatData.nextExpRate);
	}

	// 레벨 + 경험치 비율
	private void SetExp(float value)
	{
		// For example, a tween from 3.2 to 5.4 shows levels 3, 4 and 5 in turn. The level-up mark
		// lights once the floor exceeds curLv, here from level 4 on.
		int level = Mathf.FloorToInt(value);
		m_LevelText.SetCommonLevel(level);
		m_ExpGauge.SetImmediateValue(value - level);
		m_LevelUpObj.SetActive(level > m_StatData.curLv);
	}

	private void StopTween()
	{
		if (m_ExpTween == null)
		{
			return;
		}

		Tween tween = m_ExpTween;
		m_ExpTween = null;
		tween.Kill();
	}
}
