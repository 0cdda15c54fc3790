using System;
using UnityEngine;

/// <summary>
/// 연출 프리팹을 자기 아래에 만들어 켜지면(또는 Play) 재생하고, 끝나면 완료 콜백을 부른다
/// </summary>
public class STEffectGenerator : MonoBehaviour
{
	[SerializeField]
	private STEffectItem m_EffectItemPrefab = null;

	private STEffectItem m_EffectItem = null;
	private Action m_OnCompleteAction = null;

	public void SetOnCompleteAction(Action action)
	{
		m_OnCompleteAction = action;
	}

	/// <summary>
	/// normalizedTime(0 ~ 1) 위치부터 재생한다 (1 이면 끝난 모습)
	/// </summary>
	public void Play(float normalizedTime = 0f)
	{
		if (m_EffectItem == null)
		{
			m_EffectItem = Instantiate(m_EffectItemPrefab, transform, false);
		}
		m_EffectItem.SetOnCompleteAction(null).SetOnCompleteAction(OnCompleteEffectItem);
		m_EffectItem.Play(normalizedTime);
	}

	private void OnEnable()
	{
		Play();
	}

	public void Stop()
	{
		if (m_EffectItem == null) { return; }

		m_EffectItem.Stop();
		m_EffectItem.gameObject.SetActive(false);
	}

	private void OnCompleteEffectItem(STEffectItem item)
	{
		if (m_OnCompleteAction != null) { m_OnCompleteAction(); }
	}
}
