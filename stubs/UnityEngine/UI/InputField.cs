// Stands in for uGUI: UnityEngine.UI.InputField (nobody types headless: it never has the focus).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);

		[Serializable]
		public class EndEditEvent : UnityEvent<string>
		{
		}

		string m_Text = "";
		int m_CharacterLimit;
		EndEditEvent m_OnEndEdit = new EndEditEvent();

		public string text
		{
			get { return m_Text; }
			// Stores the text without raising any event, while Unity's setter also invokes
			// onValueChanged.
			set
			{
				string v = value ?? "";
				if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit)
					v = v.Substring(0, m_CharacterLimit);
				m_Text = v;
			}
		}

		public int characterLimit
		{
			get { return m_CharacterLimit; }
			set
			{
				m_CharacterLimit = Math.Max(0, value);
				text = m_Text;
			}
		}

		public OnValidateInput onValidateInput { get; set; }

		public EndEditEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

		public bool isFocused { get { return false; } }
	}
}
