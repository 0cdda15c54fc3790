// Stands in for Unity's engine: UnityEngine.RectTransform and RectTransformUtility, as plain values.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		Vector2 m_SizeDelta = new Vector2(100f, 100f);

		internal RectTransform() { }

		// The pivot's offset from its anchors, kept as the local position's x and y.
		public Vector2 anchoredPosition
		{
			get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
			set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
		}

		public Vector2 sizeDelta
		{
			get { return m_SizeDelta; }
			set { m_SizeDelta = value; }
		}

		public Vector2 anchorMin
		{
			get { return m_AnchorMin; }
			set { m_AnchorMin = value; }
		}

		public Vector2 anchorMax
		{
			get { return m_AnchorMax; }
			set { m_AnchorMax = value; }
		}

		public Vector2 pivot
		{
			get { return m_Pivot; }
			set { m_Pivot = value; }
		}

		public Vector2 offsetMin { get { return anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); } }

		public Vector2 offsetMax { get { return anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); } }

		// The size is the size delta plus the part of the parent's rect between the anchors.
		public Rect rect
		{
			get
			{
				Vector2 size = m_SizeDelta;
				if (m_Parent is RectTransform parentRect)
					size += Vector2.Scale(parentRect.rect.size, m_AnchorMax - m_AnchorMin);
				return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
			}
		}
	}

	public static class RectTransformUtility
	{
		// Screen points map to world points through the camera, or one to one for an overlay canvas.
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			Vector3 world = cam == null ? new Vector3(screenPoint.x, screenPoint.y, 0f) : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
			Vector3 local = rect.InverseTransformPoint(world);
			return rect.rect.Contains(new Vector2(local.x, local.y));
		}
	}
}
