using UnityEngine;

/// <summary>
/// 다시 쓸 수 있는 실시간 대기 (timeScale 의 영향을 받지 않는다)
/// yield return wait.SetWaitTime(1f);
/// </summary>
public class STWaitForSecondsRealtime : CustomYieldInstruction
{
	private float m_EndTime = 0f;

	public override bool keepWaiting
	{
		get { return Time.realtimeSinceStartup < m_EndTime; }
	}

	public STWaitForSecondsRealtime SetWaitTime(float waitTime)
	{
		m_EndTime = Time.realtimeSinceStartup + waitTime;
		return this;
	}
}
