// Stands in for Unity's engine: UnityEngine.AI (no baked navigation mesh: agents walk straight to their destination).
using System.Collections.Generic;

namespace UnityEngine.AI
{
	public struct NavMeshHit
	{
		Vector3 m_Position;

		public Vector3 position { get { return m_Position; } set { m_Position = value; } }
	}

	public sealed class NavMeshPath
	{
	}

	public static class NavMesh
	{
		// Nothing blocks the way.
		public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
		{
			hit = new NavMeshHit();
			hit.position = targetPosition;
			return false;
		}

		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path) { return true; }
	}

	public sealed class NavMeshAgent : Behaviour
	{
		static readonly List<NavMeshAgent> s_Agents = new List<NavMeshAgent>();

		float m_Speed = 3.5f;
		[System.NonSerialized] bool m_IsStopped;
		[System.NonSerialized] bool m_HasPath;
		[System.NonSerialized] Vector3 m_Destination;

		public NavMeshAgent() { s_Agents.Add(this); }

		public float speed { get { return m_Speed; } set { m_Speed = value; } }
		public bool isStopped { get { return m_IsStopped; } set { m_IsStopped = value; } }
		public bool hasPath { get { return m_HasPath; } }

		public bool SetDestination(Vector3 target)
		{
			m_Destination = target;
			m_HasPath = true;
			return true;
		}

		// Each frame, moving agents step toward their destination at their speed.
		internal static void MoveAll()
		{
			s_Agents.RemoveAll(a => a.m_Destroyed);
			foreach (NavMeshAgent a in s_Agents.ToArray())
			{
				if (!a.m_HasPath || a.m_IsStopped || !a.isActiveAndEnabled)
					continue;
				Vector3 from = a.transform.position;
				Vector3 to = a.m_Destination;
				Vector3 way = to - from;
				float step = a.m_Speed * Time.deltaTime;
				if (way.magnitude <= step)
				{
					a.transform.position = to;
					a.m_HasPath = false;
				}
				else
				{
					a.transform.position = from + way.normalized * step;
				}
			}
		}
	}
}
