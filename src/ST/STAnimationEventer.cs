using System;
using UnityEngine;

/// <summary>
/// 애니메이션 클립의 이벤트를 콜백으로 넘긴다
/// </summary>
public class STAnimationEventer : MonoBehaviour
{
	private Action<string> m_OnAnimationEventAction = null;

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
