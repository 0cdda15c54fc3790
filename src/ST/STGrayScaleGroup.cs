/*
 * Sets or clears grayscale on every Graphic under this object in a single call.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 자식 그래픽 전체를 함께 흑백으로 만든다
/// </summary>
public class STGrayScaleGroup : MonoBehaviour
{
	private bool m_IsActive = false;

	public bool active { get { return m_IsActive; } }

	public void SetActive(bool value)
	{
		m_IsActive = value;

		// Passing true includes inactive children. Graphics added later are not affected until
		// SetActive is called again.
		Graphic[] graphics = GetComponentsInChildren<Graphic>(true);
		for (int i = 0; i < graphics.Length; i++)
		{
			graphics[i].SetGrayScale(value);
		}
	}
}
