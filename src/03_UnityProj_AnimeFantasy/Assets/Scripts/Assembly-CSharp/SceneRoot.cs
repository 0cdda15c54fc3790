/*
 * Awake stores this object as the static instance, so the root awakened last wins, and it caches
 * its canvas transform as a RectTransform for later use.
 */
using UnityEngine;

/// <summary>
/// 씬의 최상위 UI 캔버스
/// </summary>
public class SceneRoot : MonoBehaviour
{
	[SerializeField] private Canvas m_Canvas;

	private static SceneRoot m_Inst;
	public static SceneRoot inst { get { return m_Inst; } }

	public Canvas canvas { get { return m_Canvas; } }
	public RectTransform canvasRectTransformRef { get; private set; }

	private void Awake()
	{
		m_Inst = this;
		canvasRectTransformRef = m_Canvas.transform as RectTransform;
	}
}
