// Stands in for uGUI: Canvas, CanvasGroup, CanvasRenderer and CanvasScaler (nothing is drawn).
namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		Camera m_WorldCamera;
		float m_ScaleFactor = 1f;

		public Camera worldCamera { get { return m_WorldCamera; } set { m_WorldCamera = value; } }
		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }

		// Layout is applied when it is set here, so there is nothing pending to bring up to date.
		public static void ForceUpdateCanvases() { }
	}

	public sealed class CanvasGroup : Behaviour
	{
		float m_Alpha = 1f;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
	}

	// The alpha that a graphic's fade sets; nothing is drawn with it headless.
	public sealed class CanvasRenderer : Component
	{
		float m_Alpha = 1f;

		public void SetAlpha(float alpha) { m_Alpha = alpha; }
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : EventSystems.UIBehaviour
	{
		Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

		public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
	}
}
