// Stands in for uGUI: UnityEngine.UI.Text (sizes are a plain estimate from the characters and the font size).
using System;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8,
	}

	public enum TextAlignment
	{
		Center = 1,
	}
}

namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		[SerializeField] Font m_Font;
		int m_FontSize = 14;
		float m_LineSpacing = 1f;
		TextAnchor m_Alignment = TextAnchor.UpperLeft;
		string m_Text = "";

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}

		public Font font { get { return m_Font; } set { m_Font = value; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
		public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }

		// About half the font size per character, on the longest line.
		public virtual float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in m_Text.Split('\n'))
					longest = Math.Max(longest, line.Length);
				return longest * m_FontSize * 0.5f;
			}
		}

		public virtual float preferredHeight
		{
			get { return m_Text.Split('\n').Length * m_FontSize * m_LineSpacing; }
		}
	}
}
