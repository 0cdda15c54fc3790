using System;
using System.Reflection;
using UnityEngine;

namespace GameTests
{
	// The fields and texts the tests read of what the game shows (the host's scenes hold the screens whole),
	// and a field a rule test sets.
	internal static class PrefabWiring
	{
		/// <summary>
		/// Fields are looked up by name through the host's scenes, so the tests can read a screen's
		/// serialized fields without a public accessor.
		/// </summary>
		static FieldInfo Field(object target, string name) { return UnityPlayer.Scenes.Field(target, name); }

		public static T Get<T>(object target, string field) { return (T)Field(target, field).GetValue(target); }

		public static void Set(object target, string field, object value) { Field(target, field).SetValue(target, value); }

		public static string Text(object target, string field) { return Get<STText>(target, field).text; }

		public static T Panel<T>() where T : Panel
		{
			// Inactive panels count too. With none present, [0] throws instead of returning null.
			return PanelManager.inst.GetComponentsInChildren<T>(true)[0];
		}

		// The text of the slide message (GlobalSystemRewardMsgHandler.ShowMessage) shown last.
		public static string SlideMessage()
		{
			return Text(Get<SlideMessageItem>(GlobalSystemRewardMsgHandler.instance, "m_SlideMessageObject"), "m_Text");
		}
	}
}
