// Stands in for Unity's engine: UnityEngine.Events (runtime listeners, and the persistent ones a scene or prefab
// file holds: a blank prefab has none, the host adds them with the editor's UnityEventTools).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] internal List<Delegate> m_Listeners = new List<Delegate>();

		// Serialized: Instantiate copies them with their target mapped to the copy, as Unity does.
		internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		public void RemoveAllListeners() { m_Listeners.Clear(); }

		internal void InvokePersistentCalls()
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
			{
				if (call.m_Target == null)
					continue;
				object[] arguments = call.m_ObjectArgument != null ? new object[] { call.m_ObjectArgument } : call.m_IsIntCall ? new object[] { call.m_IntArgument } : null;
				Type[] types = arguments == null ? Type.EmptyTypes : new[] { arguments[0].GetType() };
				call.m_Target.GetType().GetMethod(call.m_MethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null)
					.Invoke(call.m_Target, arguments);
			}
		}
	}

	// A method of an object, called by the event without arguments or with the object or int argument that the call holds.
	[Serializable]
	internal class PersistentCall
	{
		public Object m_Target;
		public string m_MethodName;
		public Object m_ObjectArgument;
		public bool m_IsIntCall;
		public int m_IntArgument;
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { m_Listeners.Add(call); }

		public void Invoke()
		{
			InvokePersistentCalls();
			foreach (UnityAction call in m_Listeners.ToArray())
				call();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { m_Listeners.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in m_Listeners.ToArray())
				call(arg0);
		}
	}
}

namespace UnityEditor.Events
{
	using UnityEngine.Events;

	// The editor's tool that stores a listener in a scene or prefab file (the host builds the scenes).
	public static class UnityEventTools
	{
		public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
		{
			unityEvent.m_PersistentCalls.Add(new PersistentCall { m_Target = (UnityEngine.Object)call.Target, m_MethodName = call.Method.Name });
		}

		public static void AddObjectPersistentListener<T>(UnityEventBase unityEvent, UnityAction<T> call, T argument) where T : UnityEngine.Object
		{
			unityEvent.m_PersistentCalls.Add(new PersistentCall { m_Target = (UnityEngine.Object)call.Target, m_MethodName = call.Method.Name, m_ObjectArgument = argument });
		}

		public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument)
		{
			unityEvent.m_PersistentCalls.Add(new PersistentCall { m_Target = (UnityEngine.Object)call.Target, m_MethodName = call.Method.Name, m_IsIntCall = true, m_IntArgument = argument });
		}
	}
}
