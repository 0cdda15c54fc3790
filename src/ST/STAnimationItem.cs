using System;
using UnityEngine;

/// <summary>
/// 애니메이터로 재생하는 연출 아이템 (애니메이션 이벤트를 콜백으로 넘긴다)
/// </summary>
public class STAnimationItem : STEffectItem
{
	[SerializeField]
	private Animator m_Animator = null;
	[SerializeField]
	private string m_StateName = string.Empty;

	private Action<string> m_OnAnimationEventAction = null;

	public Animator animator { get { return m_Animator; } }

	public STEffectItem Play(string stateName)
	{
		m_StateName = stateName;
		return Play(0f);
	}

	public override STEffectItem Play(float normalizedTime)
	{
		base.Play(normalizedTime);
		if (string.IsNullOrEmpty(m_StateName) == false)
		{
			m_Animator.Play(m_StateName, 0, normalizedTime);
		}
		return this;
	}

	/// <summary>
	/// 멈추고 완료 콜백을 지운다
	/// </summary>
	public void Reset()
	{
		Stop();
	}

	public void SetOnAnimationEventAction(Action<string> action)
	{
		m_OnAnimationEventAction = action;
	}

	/// <summary>
	/// 애니메이션 클립의 이벤트가 부른다
	/// </summary>
	public void OnAnimationEvent(string eventName)
	{
		if (m_OnAnimationEventAction != null) { m_OnAnimationEventAction(eventName); }
	}
}
