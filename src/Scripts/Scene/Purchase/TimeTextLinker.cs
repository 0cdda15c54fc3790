using System;
using UnityEngine;

// 서버 시간 기준으로 끝나는 시각까지 남은 시간을 글자(와 게이지)로 보여준다
public class TimeTextLinker : MonoBehaviour
{
	[SerializeField]
	private STText m_TimeText = null;
	[SerializeField]
	private STGauge m_Gauge = null;

	// 남은 시간이 0 이 되면 한 번 불린다
	public Action timeEndAction = null;
	// 남은 시간 글자를 갱신할 때마다 불린다
	public Action onUpdateAction = null;

	private string m_TextFormat = null;
	private long m_ServerStartTime = 0;
	private long m_ServerEndTime = 0;
	private bool m_IsRunning = false;
	private long m_ShowSeconds = -1;

	private void Update()
	{
		if (m_IsRunning)
		{
			UpdateTime(true);
		}
	}

	// {0} 자리에 남은 시간이 들어간다
	public void SetTextFormat(string format)
	{
		m_TextFormat = format;
	}

	public void SetServerEndTime(long serverEndTime)
	{
		SetServerEndTime(0, serverEndTime);
	}

	// 시작 시각을 주면 게이지가 시작부터 끝까지 지난 비율만큼 찬다
	public void SetServerEndTime(long serverStartTime, long serverEndTime)
	{
		m_ServerStartTime = serverStartTime;
		m_ServerEndTime = serverEndTime;
		m_IsRunning = true;
		m_ShowSeconds = -1;

		// 끝났는지는 다음 Update 에서 본다 (부른 쪽이 이어서 timeEndAction 을 넣을 수 있도록)
		UpdateTime(false);
	}

	public void SetTime(int seconds)
	{
		m_IsRunning = false;
		ShowTime(seconds);
	}

	public void SetTime(int seconds, int totalSeconds)
	{
		SetTime(seconds);
		SetGaugeFillAmount(totalSeconds > 0 ? 1f - (float)seconds / totalSeconds : 1f);
	}

	// nextChangeSeconds : 보이는 글자가 다음에 바뀔 때까지의 시간(초)
	public void SetTime(int seconds, out float nextChangeSeconds)
	{
		SetTime(seconds);

		if (seconds >= 86400) { nextChangeSeconds = seconds % 3600 + 1; }
		else if (seconds >= 3600) { nextChangeSeconds = seconds % 60 + 1; }
		else { nextChangeSeconds = 1f; }
	}

	public void SetText(string text)
	{
		m_IsRunning = false;
		m_TimeText.text = text;
	}

	public void SetText(UITextEnum textEnum)
	{
		SetText(Datatable.Inst.GetUIText(textEnum));
	}

	public void SetGaugeFillAmount(float fillAmount, bool isAnimation = false)
	{
		if (m_Gauge == null)
		{
			return;
		}

		if (isAnimation)
		{
			m_Gauge.fillAmount = fillAmount;
		}
		else
		{
			m_Gauge.SetImmediateValue(fillAmount);
		}
	}

	private void UpdateTime(bool isCheckEnd)
	{
		long serverTime = GiantHandler.Inst.serverTime;
		long remainMillis = Math.Max(0, m_ServerEndTime - serverTime);
		long remainSeconds = (remainMillis + 999) / 1000;

		if (remainSeconds != m_ShowSeconds)
		{
			m_ShowSeconds = remainSeconds;
			ShowTime(remainSeconds);

			if (m_ServerStartTime > 0 && m_ServerEndTime > m_ServerStartTime)
			{
				SetGaugeFillAmount(Mathf.Clamp01((float)(serverTime - m_ServerStartTime) / (m_ServerEndTime - m_ServerStartTime)));
			}

			if (onUpdateAction != null)
			{
				onUpdateAction();
			}
		}

		if (isCheckEnd && remainMillis <= 0)
		{
			m_IsRunning = false;
			if (timeEndAction != null)
			{
				timeEndAction();
			}
		}
	}

	private void ShowTime(long seconds)
	{
		string timeString = Giant.Util.GetFormattedTime(seconds, m_TimeText.fontSize);
		m_TimeText.text = string.IsNullOrEmpty(m_TextFormat) ? timeString : AL.Util.StringFormat(m_TextFormat, timeString);
	}
}
