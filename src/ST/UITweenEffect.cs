using DG.Tweening;
using UnityEngine;

/// <summary>
/// 켜질 때 재생되는 UI 연출 : 재생 시간 동안 설정에 따라 이벤트 진행을 멈추거나 입력을 막는다
/// </summary>
public class UITweenEffect : MonoBehaviour
{
	public bool m_IsBlockInputEvent = false;
	public bool m_IsPauseEventAction = false;

	[SerializeField]
	private float m_Duration = 0f;

	private Tween m_EffectTween = null;

	private void OnEnable()
	{
		if (STEffectItemManager.inst == null) { return; }

		STEffectItemManager.inst.RegisterUITweenEffect(this);
		m_EffectTween = DOVirtual.DelayedCall(m_Duration, OnCompleteEffect).SetTarget(this);
	}

	private void OnDisable()
	{
		if (m_EffectTween == null) { return; }

		Tween tween = m_EffectTween;
		m_EffectTween = null;
		tween.Kill();
		STEffectItemManager.inst.UnRegisterUITweenEffect(this);
	}

	private void OnCompleteEffect()
	{
		m_EffectTween = null;
		STEffectItemManager.inst.UnRegisterUITweenEffect(this);
	}
}
