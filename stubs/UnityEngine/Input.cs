// Stands in for Unity's engine: UnityEngine.Input (keys the host presses are down for one frame).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
	}

	public class Input
	{
		static readonly List<KeyCode> s_Pressed = new List<KeyCode>();
		static readonly List<KeyCode> s_Down = new List<KeyCode>();
		internal static Vector3 s_MousePosition;

		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }

		/// <summary>
		/// This holds only the position the host set and follows no real pointer, unlike Unity,
		/// which reports where the mouse currently is.
		/// </summary>
		public static Vector3 mousePosition { get { return s_MousePosition; } }

		internal static void Press(KeyCode key) { s_Pressed.Add(key); }

		internal static void BeginFrame()
		{
			s_Down.Clear();
			s_Down.AddRange(s_Pressed);
			s_Pressed.Clear();
		}

		internal static void Reset()
		{
			s_Pressed.Clear();
			s_Down.Clear();
			s_MousePosition = Vector3.zero;
		}
	}
}
