// Stands in for Unity's engine: UnityEngine.Object (null semantics of destroyed objects, Instantiate, Destroy).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool m_Destroyed;
		string m_Name = "";

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value ?? ""; }

		// A destroyed object compares equal to null and converts to false, as in Unity.
		internal static bool IsNull(Object o)
		{
			return (object)o == null || o.m_Destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public override bool Equals(object other)
		{
			if (other == null)
				return IsNull(this);
			Object o = other as Object;
			return (object)o != null && this == o;
		}

		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original, Transform parent) { return Serialization.Instantiate(original, parent, false); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Serialization.Instantiate(original, null, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Serialization.Instantiate(original, parent, worldPositionStays); }

		// Destroyed at the end of the frame, as in Unity.
		public static void Destroy(Object obj) { PlayerLoop.Destroy(obj); }

		public static void DestroyImmediate(Object obj) { PlayerLoop.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target) { PlayerLoop.DontDestroyOnLoad(target); }

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> result = new List<T>();
			foreach (GameObject root in PlayerLoop.LoadedRoots())
			{
				foreach (T c in root.GetComponentsInChildren<T>())
					result.Add(c);
			}
			return result.ToArray();
		}
	}
}
