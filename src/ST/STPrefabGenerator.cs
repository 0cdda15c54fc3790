using UnityEngine;

/// <summary>
/// 프리팹을 처음 요청될 때 자기 아래에 만들어 돌려준다 (Release 로 지운다)
/// </summary>
public class STPrefabGenerator : MonoBehaviour
{
	[SerializeField]
	private GameObject m_Prefab = null;

	private GameObject m_Instance = null;

	public T Get<T>() where T : Component
	{
		if (m_Instance == null)
		{
			m_Instance = Instantiate(m_Prefab, transform, false);
		}
		m_Instance.SetActive(true);
		return m_Instance.GetComponent<T>();
	}

	public void Release()
	{
		if (m_Instance == null) { return; }

		Destroy(m_Instance);
		m_Instance = null;
	}
}
