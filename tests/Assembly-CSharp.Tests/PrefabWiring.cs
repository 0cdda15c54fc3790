using System;
using System.Reflection;
using UnityEngine;

namespace GameTests
{
	// What a prefab file holds and blank art leaves out, for the panels and popups the tests open: a
	// prefab reference typed GameObject gets a prefab carrying the component the code looks for, a
	// fixed-size array of items gets its items, an object deeper than blank art reaches gets filled as
	// a whole, a scene generator named "...PrefabGenerator" is a child. And the fields and texts the
	// tests read of what the game shows.
	internal static class PrefabWiring
	{
		static FieldInfo Field(object target, string name) { return UnityPlayer.Scenes.Field(target, name); }

		public static T Get<T>(object target, string field) { return (T)Field(target, field).GetValue(target); }

		public static void Set(object target, string field, object value) { Field(target, field).SetValue(target, value); }

		public static string Text(object target, string field) { return Get<STText>(target, field).text; }

		// The GameObject prefab field of target: a prefab whose root carries T.
		public static void Prefab<T>(object target, string field) where T : Component
		{
			Set(target, field, PlayerHost.CreatePrefab<T>().gameObject);
		}

		// The field of target: a whole object of its own (blank art fills references only to a small depth).
		public static T Whole<T>(object target, string field) where T : Component
		{
			T whole = PlayerHost.CreatePrefab<T>(field);
			Set(target, field, whole);
			return whole;
		}

		// The field of owner: a child object of owner.
		public static T Child<T>(Component owner, string field) where T : Component
		{
			T child = PlayerHost.CreatePrefab<T>(field);
			child.transform.SetParent(owner.transform, false);
			Set(owner, field, child);
			return child;
		}

		// The array field of owner: count items, children of owner.
		public static void Items<T>(Component owner, string field, int count) where T : Component
		{
			T[] items = new T[count];
			for (int i = 0; i < count; i++)
			{
				items[i] = PlayerHost.CreatePrefab<T>(field + i);
				items[i].transform.SetParent(owner.transform, false);
			}
			Set(owner, field, items);
		}

		public static T Panel<T>() where T : Panel
		{
			return PanelManager.inst.GetComponentsInChildren<T>(true)[0];
		}

		// The text of the slide message (GlobalSystemRewardMsgHandler.ShowMessage) shown last.
		public static string SlideMessage()
		{
			return Text(Get<SlideMessageItem>(GlobalSystemRewardMsgHandler.instance, "m_SlideMessageObject"), "m_Text");
		}
	}
}
