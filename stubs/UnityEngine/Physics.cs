// Stands in for Unity's engine: UnityEngine.Physics (there is no physics scene: rays hit nothing) and colliders.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; }
		public float distance { get; }
		public Collider collider { get; }
	}

	public class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }
	}

	public class Collider : Component
	{
		bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	// Unity's default capsule.
	public class CapsuleCollider : Collider
	{
		/// <summary>
		/// Both sizes are fixed here with no setters, while Unity's CapsuleCollider lets radius and
		/// height be set.
		/// </summary>
		public float radius { get { return 0.5f; } }
		public float height { get { return 2f; } }
	}
}
