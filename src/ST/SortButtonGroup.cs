using UnityEngine;

/// <summary>
/// 정렬 버튼 묶음 : 고른 정렬 버튼과 그 방향(내림/오름)을 보여준다
/// </summary>
public class SortButtonGroup : MonoBehaviour
{
	[SerializeField]
	private GameObject[] m_SelectObjects = null;
	[SerializeField]
	private GameObject[] m_DescendingObjects = null;

	public void SetSelect(int index, bool isDescending)
	{
		for (int i = 0; i < m_SelectObjects.Length; i++)
		{
			m_SelectObjects[i].SetActive(i == index);
		}
		for (int i = 0; i < m_DescendingObjects.Length; i++)
		{
			m_DescendingObjects[i].SetActive(i == index && isDescending);
		}
	}
}
