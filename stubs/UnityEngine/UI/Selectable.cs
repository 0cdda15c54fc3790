// Stands in for uGUI: UnityEngine.UI.Selectable, ColorBlock, Button and Slider.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock
	{
		Color m_NormalColor, m_HighlightedColor, m_PressedColor;

		public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
		public Color highlightedColor { get { return m_HighlightedColor; } set { m_HighlightedColor = value; } }
		public Color pressedColor { get { return m_PressedColor; } set { m_PressedColor = value; } }

		public static ColorBlock defaultColorBlock
		{
			get
			{
				ColorBlock c = new ColorBlock();
				c.m_NormalColor = new Color32(255, 255, 255, 255);
				c.m_HighlightedColor = new Color32(245, 245, 245, 255);
				c.m_PressedColor = new Color32(200, 200, 200, 255);
				return c;
			}
		}
	}

	public class Selectable : UIBehaviour
	{
		ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		bool m_Interactable = true;
		Graphic m_TargetGraphic;

		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		public Image image
		{
			get { return m_TargetGraphic as Image; }
			set { m_TargetGraphic = value; }
		}

		// As the editor's UI menu makes one: its graphic is an Image on the same object.
		internal override void OnBlankArt()
		{
			if (m_TargetGraphic == null)
				m_TargetGraphic = GetComponent<Graphic>() ?? (Graphic)gameObject.AddComponentQuiet(typeof(Image));
		}

		/// <summary>
		/// Reads only the flag, while Unity also requires every enclosing CanvasGroup to allow
		/// interaction.
		/// </summary>
		public virtual bool IsInteractable() { return m_Interactable; }

		// Nothing points headless: no pointer enters.
		public virtual void OnPointerEnter(PointerEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// Ignores eventData, while Unity's Button responds only to the left pointer button.
			if (IsActive() && IsInteractable())
				m_OnClick.Invoke();
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class Slider : Selectable
	{
		float m_MinValue;
		float m_MaxValue = 1f;
		float m_Value;

		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }

		/// <summary>
		/// Only clamps and stores, while Unity's Slider also invokes onValueChanged.
		/// </summary>
		public virtual float value { get { return m_Value; } set { Set(value); } }

		// Clamped to the range.
		void Set(float input)
		{
			m_Value = Mathf.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
		}
	}
}
