// Stands in for Unity's engine: UnityEngine.Camera (a perspective projection of plain values) and Renderer.

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
	}

	public class Camera : Behaviour
	{
		float m_FieldOfView = 60f;
		int m_CullingMask = -1;
		CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
				{
					if (c.enabled && c.tag == "MainCamera")
						return c;
				}
				return null;
			}
		}

		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
		public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }

		float TanHalfFov { get { return Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad); } }
		float Aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = transform.InverseTransformPoint(position);
			if (p.z == 0f)
				return new Vector3(0.5f, 0.5f, 0f);
			float h = p.z * TanHalfFov;
			return new Vector3(p.x / (h * Aspect) * 0.5f + 0.5f, p.y / h * 0.5f + 0.5f, p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * TanHalfFov * Aspect, (position.y - 0.5f) * 2f * TanHalfFov, 1f);
			// The ray starts at the camera's position here, while Unity's rays from a camera start
			// on its near clip plane.
			return new Ray(transform.position, transform.TransformDirection(local));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}

		// The point at distance z in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 local = new Vector3((position.x / Screen.width - 0.5f) * 2f * TanHalfFov * Aspect, (position.y / Screen.height - 0.5f) * 2f * TanHalfFov, 1f);
			return transform.TransformPoint(local * position.z);
		}
	}

	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material[] m_Materials = new Material[0];

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material[] materials
		{
			// The array is a copy but it holds the same materials, while Unity's materials getter
			// gives this renderer its own instances of them.
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value ?? new Material[0]; }
		}
	}
}
