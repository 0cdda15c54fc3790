/*
 * Tracks how long an effect has played and hands completion to STEffectItemManager, with which it
 * registers while playing. Play sets the start time from a normalized position and registers;
 * Update adds scaled frame time unless paused. CheckCompleteItem reports a State, and
 * OnCompleteByManager acts on it: a loop wraps its time and keeps its callback, while a one-shot
 * stops, unregisters and clears its callback. Stop, also run when the object is disabled, clears
 * the callback and unregisters.
 */
using System;
using UnityEngine;

/// <summary>
/// 연출 아이템 : 켜지면(또는 Play) 재생하고, 재생 시간이 지나면 STEffectItemManager 를 통해 완료 콜백을 부른다.
/// 완료 콜백은 한 번 불리면(또는 멈추면) 지워진다. 반복 재생은 한 바퀴마다 부른다.
/// 재생 중에는 설정에 따라 이벤트 진행을 멈추거나 입력을 막는다.
/// </summary>
public class STEffectItem : MonoBehaviour
{
	/// <summary>
	/// The result of CheckCompleteItem: None when not playing, Active while paused or still short
	/// of m_Duration, and otherwise LoopComplete or Complete, chosen by m_IsLoop.
	/// </summary>
	public enum State
	{
		None,
		Active,
		Complete,
		LoopComplete,
	}

	[SerializeField]
	protected string m_Alias = string.Empty;
	[SerializeField]
	protected float m_Duration = 0f;
	[SerializeField]
	protected bool m_IsLoop = false;
	[SerializeField]
	protected bool m_IsPlayOnEnable = true;
	[SerializeField]
	protected bool m_IsPauseEventAction = false;
	[SerializeField]
	protected bool m_IsBlockInputEvent = false;

	private Action<STEffectItem> m_OnCompleteAction = null;
	private bool m_IsPlaying = false;
	private bool m_IsPause = false;
	private bool m_IsRegistered = false;
	private float m_ElapsedTime = 0f;

	public string alias { get { return m_Alias; } }
	public bool isPause { get { return m_IsPause; } }
	public bool isPauseEventAction { get { return m_IsPauseEventAction; } }
	public bool isBlockInputEvent { get { return m_IsBlockInputEvent; } }

	/// <summary>
	/// null 이면 등록된 완료 콜백을 지우고, 아니면 덧붙인다
	/// </summary>
	public STEffectItem SetOnCompleteAction(Action<STEffectItem> action)
	{
		m_OnCompleteAction = m_OnCompleteAction.AppendOrClear(action);
		return this;
	}

	/// <summary>
	/// Resumes a paused playback without resetting its time; in every other case it restarts from
	/// the beginning.
	/// </summary>
	public STEffectItem Play()
	{
		if (m_IsPlaying && m_IsPause)
		{
			m_IsPause = false;
			return this;
		}
		return Play(0f);
	}

	/// <summary>
	/// normalizedTime(0 ~ 1) 위치부터 재생한다
	/// </summary>
	public virtual STEffectItem Play(float normalizedTime)
	{
		// If the object was inactive, this runs OnEnable, which may call Play(0f) first; the lines
		// below then set the requested start time.
		gameObject.SetActive(true);
		m_IsPlaying = true;
		m_IsPause = false;
		// For example, m_Duration 2 and normalizedTime 0.5 start playback with 1 second already
		// elapsed.
		m_ElapsedTime = m_Duration * normalizedTime;
		Register();
		return this;
	}

	public void Pause()
	{
		m_IsPause = true;
	}

	public virtual void Stop()
	{
		m_IsPlaying = false;
		m_IsPause = false;
		m_OnCompleteAction = null;
		Unregister();
	}

	protected virtual void OnEnable()
	{
		if (m_IsPlayOnEnable) { Play(0f); }
	}

	protected virtual void Update()
	{
		// Time.deltaTime follows the time scale, so slowing the game also slows the effect.
		if (m_IsPlaying && m_IsPause == false) { m_ElapsedTime += Time.deltaTime; }
	}

	protected virtual void OnDisable()
	{
		Stop();
	}

	public State CheckCompleteItem()
	{
		if (m_IsPlaying == false) { return State.None; }
		if (m_IsPause || m_ElapsedTime < m_Duration) { return State.Active; }
		return m_IsLoop ? State.LoopComplete : State.Complete;
	}

	public void OnCompleteByManager(State state)
	{
		if (state == State.LoopComplete)
		{
			// For example, m_Duration 2 and elapsed 2.3 wrap to 0.3. A zero duration resets to 0,
			// because x % 0 gives NaN for floats.
			m_ElapsedTime = m_Duration > 0f ? m_ElapsedTime % m_Duration : 0f;
		}
		else
		{
			m_IsPlaying = false;
			Unregister();
		}

		// The callback is copied and then cleared before it is invoked, so a callback that
		// registers a new one through SetOnCompleteAction keeps it.
		Action<STEffectItem> completeAction = m_OnCompleteAction;
		if (state == State.Complete) { m_OnCompleteAction = null; }
		if (completeAction != null) { completeAction(this); }
	}

	private void Register()
	{
		// The flag stops a repeated Play from registering twice. Without a manager nothing is
		// registered, so completion is never reported.
		if (m_IsRegistered || STEffectItemManager.inst == null) { return; }

		m_IsRegistered = true;
		STEffectItemManager.inst.RegisterEffectItem(this);
	}

	private void Unregister()
	{
		if (m_IsRegistered == false) { return; }

		m_IsRegistered = false;
		STEffectItemManager.inst.UnregisterEffectItem(this);
	}
}
