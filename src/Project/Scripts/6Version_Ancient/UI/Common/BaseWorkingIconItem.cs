/*
 * Shows a building's remaining work time. AnimationStart stores the end time, enables the animator
 * and sets UpdateUI as the timer's end callback, then refreshes at once. When the timer ends,
 * UpdateUI swaps the countdown for the complete object. AnimationStop clears that callback.
 */
using UnityEngine;

// 베이스 건물 위에 떠서 작업(업그레이드, 연구)이 끝날 때까지 남은 시간을 보여주는 아이콘
public class BaseWorkingIconItem : MonoBehaviour
{
	[SerializeField]
	private Animator m_Animator = null;
	[SerializeField]
	private TimeTextLinker m_TimeTextLinker = null;
	[SerializeField]
	private GameObject m_CompleteObj = null;

	private long m_EndTime = 0;

	public void AnimationStart(Transform targetTransform, long endTime)
	{
		m_EndTime = endTime;

		gameObject.SetActive(true);
		m_Animator.enabled = true;
		m_TimeTextLinker.timeEndAction = UpdateUI;

		UpdateUI();
	}

	public void AnimationStop()
	{
		m_Animator.enabled = false;
		m_TimeTextLinker.timeEndAction = null;
	}

	public void UpdateUI()
	{
		// The check uses server time, so an end time already past at start shows complete
		// immediately.
		bool isComplete = GiantHandler.Inst.serverTime >= m_EndTime;

		m_CompleteObj.SetActive(isComplete);
		m_TimeTextLinker.gameObject.SetActive(!isComplete);
		if (!isComplete)
		{
			m_TimeTextLinker.SetServerEndTime(m_EndTime);
		}
	}
}
