using UnityEngine;

/// <summary>
/// 통신/로딩 중 표시 ("연결 중")
/// </summary>
public class LoadingManager : MonoBehaviour
{
	[SerializeField] private GameObject m_ConnectingObject;

	// 짧은 통신에는 표시하지 않는다.
	const float SHOW_DELAY = 0.5f;

	private static LoadingManager m_Inst;
	public static LoadingManager inst { get { return m_Inst; } }

	private void Awake()
	{
		m_Inst = this;
		m_ConnectingObject.SetActive(false);
	}

	/// <param name="isImmediately">지연 없이 바로 표시</param>
	public void Connecting(bool isConnecting, bool isImmediately = false)
	{
		CancelInvoke(nameof(ShowConnecting));

		if (isConnecting == false)
		{
			m_ConnectingObject.SetActive(false);
			return;
		}

		if (isImmediately)
			ShowConnecting();
		else
			Invoke(nameof(ShowConnecting), SHOW_DELAY);
	}

	private void ShowConnecting()
	{
		m_ConnectingObject.SetActive(true);
	}
}
