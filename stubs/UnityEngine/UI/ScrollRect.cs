// Stands in for uGUI: UnityEngine.UI.ScrollRect (the position is the content's offset in the viewport).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		[SerializeField] RectTransform m_Content;
		[SerializeField] RectTransform m_Viewport;
		bool m_Horizontal = true;
		bool m_Vertical = true;
		ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		RectTransform ViewRect { get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; } }

		// 0 at the left and bottom, 1 at the right and top, with the content moving left and up as it scrolls.
		public Vector2 normalizedPosition
		{
			get
			{
				Vector2 hidden = m_Content.rect.size - ViewRect.rect.size, p = m_Content.anchoredPosition;
				return new Vector2(hidden.x > 0f ? -p.x / hidden.x : 0f, hidden.y > 0f ? 1f - p.y / hidden.y : 1f);
			}
		}

		protected virtual void SetContentAnchoredPosition(Vector2 position)
		{
			if (!m_Horizontal)
				position.x = m_Content.anchoredPosition.x;
			if (!m_Vertical)
				position.y = m_Content.anchoredPosition.y;
			if (position == m_Content.anchoredPosition)
				return;
			m_Content.anchoredPosition = position;
			m_OnValueChanged.Invoke(normalizedPosition);
		}

		// Nothing drags headless.
		public virtual void OnBeginDrag(PointerEventData eventData) { }

		public virtual void OnDrag(PointerEventData eventData) { }
	}
}
