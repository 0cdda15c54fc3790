/*
 * Holds callbacks until a pending count drops back to zero. IncreaseCount and DecreaseCount
 * bracket each pending piece of work, and AddWaitEvent runs its callback at once if nothing is
 * pending.
 */
using System;
using System.Collections.Generic;

// 여러 비동기 작업(카드 연출 등)이 모두 끝나기를 기다렸다가 등록된 일을 한다
public class Synchronizer
{
	private int m_Count = 0;
	private List<Action> m_WaitEvents = new List<Action>();

	public void Init()
	{
		m_Count = 0;
		m_WaitEvents.Clear();
	}

	public void IncreaseCount()
	{
		++m_Count;
	}

	public void DecreaseCount()
	{
		--m_Count;
		// Clamps at zero, so extra decreases never build up a negative debt; each such call still
		// runs whatever is queued.
		if (m_Count <= 0)
		{
			m_Count = 0;
			RunWaitEvents();
		}
	}

	public void AddWaitEvent(Action waitEvent)
	{
		m_WaitEvents.Add(waitEvent);
		if (m_Count <= 0)
		{
			RunWaitEvents();
		}
	}

	private void RunWaitEvents()
	{
		// Copies and clears the list before invoking, so a callback that adds more events cannot
		// change the list being walked.
		var events = new List<Action>(m_WaitEvents);
		m_WaitEvents.Clear();
		for (int i = 0; i < events.Count; i++)
		{
			events[i]();
		}
	}
}
