// Stands in for Unity's engine: coroutines and the things they yield.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Root;
		internal readonly string m_MethodName;
		// Nested enumerators run inside this coroutine; the top one is stepped.
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal int m_ResumeFrame;
		internal float m_ResumeTime;
		internal bool m_Running = true;
		internal bool m_Done;
		internal Coroutine m_Waiter;

		internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
		{
			m_Owner = owner;
			m_Root = root;
			m_MethodName = methodName;
			m_Stack.Push(root);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// Stepped like a nested enumerator: the coroutine waits while keepWaiting is true.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }

		public bool MoveNext() { return keepWaiting; }

		public void Reset() { }
	}

	// The game makes one where it yields it: the wait counts from there.
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float m_WaitUntilTime;

		public WaitForSecondsRealtime(float time) { m_WaitUntilTime = Time.realtimeSinceStartup + time; }

		public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_WaitUntilTime; } }
	}

	public class AsyncOperation : YieldInstruction
	{
		bool m_Done;

		public bool isDone { get { return IsDone(); } }

		internal virtual bool IsDone() { return m_Done; }

		internal void Complete() { m_Done = true; }
	}
}
