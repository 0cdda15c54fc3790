/*
 * Shows evolution stars: the first evo stars are active, so evo 3 of 5 lights three; SetEmpty
 * hides all.
 */
using UnityEngine;

public class EvoStarItem : MonoBehaviour
{
	[SerializeField]
	private GameObject[] m_StarImages;

	public void SetEvo(int evo)
	{
		for (int i = 0; i < m_StarImages.Length; i++)
		{
			m_StarImages[i].SetActive(i < evo);
		}
	}

	public void SetEmpty()
	{
		for (int i = 0; i < m_StarImages.Length; i++)
		{
			m_StarImages[i].SetActive(false);
		}
	}
}
