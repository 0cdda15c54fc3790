// Stands in for Unity's engine: UnityEngine.GameObject (components, active state, tag and layer).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> m_Components = new List<Component>();
		[NonSerialized] internal bool m_ActiveSelf = true;
		// The scene of a root object; children take their root's.
		[NonSerialized] internal SceneData m_Scene;
		[NonSerialized] string m_Tag = "Untagged";
		[NonSerialized] int m_Layer;

		public GameObject(string name) : this(name, false, PlayerLoop.s_CreationScene) { }

		internal GameObject(string name, bool rectTransform, SceneData scene)
		{
			this.name = name;
			Transform t = rectTransform ? new RectTransform() : new Transform();
			t.m_GameObject = this;
			m_Components.Add(t);
			m_Scene = scene;
			scene.roots.Add(this);
		}

		public Transform transform { get { return (Transform)m_Components[0]; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf)
					return false;
				Transform parent = transform.m_Parent;
				return (object)parent == null || parent.m_GameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			m_ActiveSelf = value;
			PlayerLoop.Refresh(this);
		}

		/// <summary>
		/// Any string is kept as the tag here, where Unity throws for a tag the project doesn't
		/// define; likewise layer takes any int here, where Unity rejects one outside 0 to 31.
		/// </summary>
		public string tag
		{
			get { return m_Tag; }
			set { m_Tag = value; }
		}

		public int layer
		{
			get { return m_Layer; }
			set { m_Layer = value; }
		}

		internal SceneData scene { get { return transform.root.m_GameObject.m_Scene; } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			Component c = AddComponentQuiet(componentType);
			if (c is MonoBehaviour mb)
				PlayerLoop.RefreshBehaviour(mb);
			return c;
		}

		// Adds the component (and the ones it requires) without running its lifecycle yet.
		internal Component AddComponentQuiet(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == typeof(RectTransform))
					EnsureRectTransform();
				return transform;
			}
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(req.m_Type) == null)
					AddComponent(req.m_Type);
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			return c;
		}

		// UI components live on a RectTransform: the plain Transform is replaced in place.
		internal RectTransform EnsureRectTransform()
		{
			Transform old = transform;
			if (old is RectTransform rt)
				return rt;
			RectTransform r = new RectTransform();
			r.m_GameObject = this;
			r.m_LocalPosition = old.m_LocalPosition;
			r.m_LocalRotation = old.m_LocalRotation;
			r.m_LocalScale = old.m_LocalScale;
			r.m_Parent = old.m_Parent;
			r.m_Children = old.m_Children;
			foreach (Transform child in r.m_Children)
				child.m_Parent = r;
			if ((object)old.m_Parent != null)
				old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = r;
			m_Components[0] = r;
			old.m_Destroyed = true;
			return r;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (c is T t)
					return t;
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			foreach (Component c in m_Components)
			{
				if (c is T t)
					result.Add(t);
			}
			return result.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] found = GetComponentsInChildren<T>(includeInactive);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> result = new List<T>();
			CollectInChildren(this, includeInactive, result);
			return result.ToArray();
		}

		static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> result)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			foreach (Component c in go.m_Components)
			{
				if (c is T t)
					result.Add(t);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				CollectInChildren(child.m_GameObject, includeInactive, result);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; (object)t != null; t = t.m_Parent)
			{
				if (!t.m_GameObject.activeInHierarchy)
					continue;
				T found = t.m_GameObject.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> result = new List<GameObject>();
			foreach (Transform t in FindObjectsOfType<Transform>())
			{
				if (t.m_GameObject.m_Tag == tag)
					result.Add(t.m_GameObject);
			}
			return result.ToArray();
		}
	}
}
