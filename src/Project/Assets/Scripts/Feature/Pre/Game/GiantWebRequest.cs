using System;
using System.Collections;

// GiantHandler.doXxx()가 돌려주는 요청 객체.
// 응답이 AccountDataStore에 반영된 뒤 성공/실패 액션이 불린다.
public class GiantWebRequest
{
	private Action m_SuccessAction;
	private Action<object> m_FailureAction;

	private bool m_IsDone;
	private bool m_IsSuccess;

	public GiantWebRequest SetSuccessAction(Action successAction)
	{
		m_SuccessAction = successAction;
		return this;
	}

	public GiantWebRequest SetFailureAction(Action<object> failureAction)
	{
		m_FailureAction = failureAction;
		return this;
	}

	// 응답(성공/실패)이 올 때까지 대기
	public IEnumerator WaitForResponse()
	{
		while (!m_IsDone)
			yield return null;
	}

	// 성공 응답이 올 때까지 대기
	public IEnumerator WaitForSuccessResponse()
	{
		while (!m_IsSuccess)
			yield return null;
	}

	public void OnResponse(object error)
	{
		m_IsDone = true;

		if (error == null)
		{
			m_IsSuccess = true;
			if (m_SuccessAction != null)
				m_SuccessAction();
		}
		else if (m_FailureAction != null)
		{
			m_FailureAction(error);
		}
		else
		{
			GiantHandler.DefaultRequestFailure(error);
		}
	}
}
