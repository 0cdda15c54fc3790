// Stands in for Unity's engine: serialized fields, as Instantiate copies them and as a prefab with blank art fills them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Serialization
	{
		// Blank child objects are made for references up to this depth below the object the host creates.
		internal const int MaxBlankDepth = 3;
		const int MaxNesting = 8;

		static readonly Assembly s_Engine = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> s_Serialized = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, FieldInfo[]> s_Copied = new Dictionary<Type, FieldInfo[]>();

		// ---- which fields Unity serializes ----

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializableElement(t.GetGenericArguments()[0]);
			return IsSerializableElement(t);
		}

		static bool IsSerializableElement(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string))
				return true;
			if (typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray || t.IsInterface || t.IsPointer || typeof(Delegate).IsAssignableFrom(t))
				return false;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return false;
			if (t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System.")))
				return false;
			if (t.IsValueType && t.Assembly == s_Engine)
				return true;
			return !t.IsAbstract && Attribute.IsDefined(t, typeof(SerializableAttribute), false);
		}

		static bool IsNonSerialized(FieldInfo f) { return Attribute.IsDefined(f, typeof(NonSerializedAttribute), false); }

		static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || IsNonSerialized(f))
				return false;
			if (!f.IsPublic && !Attribute.IsDefined(f, typeof(SerializeField)))
				return false;
			return IsSerializableType(f.FieldType);
		}

		static IEnumerable<Type> Hierarchy(Type type)
		{
			List<Type> types = new List<Type>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				types.Add(t);
			types.Reverse();
			return types;
		}

		// Public and [SerializeField] fields, in the class and its bases (what a prefab stores for a script);
		// copied: also the whole stored state of engine parts (what Instantiate copies).
		static FieldInfo[] Fields(Type type, bool copied)
		{
			Dictionary<Type, FieldInfo[]> cache = copied ? s_Copied : s_Serialized;
			FieldInfo[] fields;
			if (!cache.TryGetValue(type, out fields))
			{
				List<FieldInfo> list = new List<FieldInfo>();
				foreach (Type t in Hierarchy(type))
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (copied && t.Assembly == s_Engine ? !IsNonSerialized(f) && !f.IsLiteral && IsSerializableType(f.FieldType) : IsSerializedField(f))
							list.Add(f);
					}
				}
				fields = list.ToArray();
				cache[type] = fields;
			}
			return fields;
		}

		static object New(Type t)
		{
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return RuntimeHelpers.GetUninitializedObject(t);
		}

		// ---- blank art ----

		// Prefab assets that blank art made, one a field (or a path of the host's art): every reference through
		// that field is the same asset, as a prefab file is one asset.
		static readonly Dictionary<string, Object> s_Prefabs = new Dictionary<string, Object>();

		internal static void Reset() { s_Prefabs.Clear(); }

		// A new object (root of a scene object or of a prefab) with the component, filled as from blank art.
		internal static Component CreateBlank(Type componentType, string name, bool asPrefab)
		{
			PlayerLoop.s_Defer++;
			try
			{
				GameObject go = new GameObject(name ?? componentType.Name, true, asPrefab ? PlayerLoop.s_Assets : PlayerLoop.s_CreationScene);
				Component c = go.AddComponentQuiet(componentType);
				FillObject(go, 0, null);
				if (asPrefab)
					PlayerHost.ArtChildren(c);
				return c;
			}
			finally
			{
				PlayerLoop.s_Defer--;
			}
		}

		// path: the field that the object was made for ("Script.field"), which the host's art may name.
		static void FillObject(GameObject go, int depth, string path)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is Transform))
					FillFields(c, go, depth, 0, path);
			}
		}

		static void FillFields(object target, GameObject owner, int depth, int nesting, string path)
		{
			foreach (FieldInfo f in Fields(target.GetType(), false))
			{
				// What the host's art says of the field, through the path that made the object first, then
				// of the object's own class (a base class's field may hold another prefab in each subclass).
				string key = f.DeclaringType.FullName + "." + f.Name;
				if (PlayerHost.HasArt(target.GetType().FullName + "." + f.Name))
					key = target.GetType().FullName + "." + f.Name;
				if (path != null && PlayerHost.HasArt(path + "." + f.Name))
					key = path + "." + f.Name;
				object current = f.GetValue(target);
				object value;
				if (!PlayerHost.ArtValue(key, out value))
					value = (f.FieldType.IsArray || IsList(f.FieldType)) && (current == null || ((ICollection)current).Count == 0) && PlayerHost.ArtLength(key) > 0
						? ArtArray(f, key, owner, nesting)
						: BlankValue(f.FieldType, current, owner, depth, nesting, f.Name, key, PlayerHost.ArtPrefab(key, 0));
				if (!ReferenceEquals(value, current) || f.FieldType.IsValueType)
					f.SetValue(target, value);
			}
			if (target is Component c)
				c.OnBlankArt();
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		// An array or list that the art fills with a known number of elements (PlayerHost.SetArtLength, SetArtPrefab), each blank
		// and filled whole (MaxBlankDepth counts from the element, as from a prefab's root).
		static object ArtArray(FieldInfo f, string key, GameObject owner, int nesting)
		{
			Type e = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
			Array array = Array.CreateInstance(e, PlayerHost.ArtLength(key));
			for (int i = 0; i < array.Length; i++)
			{
				Type prefab = PlayerHost.ArtPrefab(key, i);
				if (prefab != null || !PlayerHost.HasArtPrefab(key))
					array.SetValue(BlankValue(e, null, owner, 0, nesting, f.Name + i, key, prefab), i);
			}
			return f.FieldType.IsArray ? array : Activator.CreateInstance(f.FieldType, array);
		}

		static object BlankValue(Type t, object current, GameObject owner, int depth, int nesting, string fieldName, string key, Type prefab)
		{
			if (t == typeof(string))
				return current ?? "";
			if (t.IsPrimitive || t.IsEnum)
				return current;
			if (t.IsArray)
				return current ?? Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return current ?? Activator.CreateInstance(t);
			if (typeof(Object).IsAssignableFrom(t))
				return !Object.IsNull(current as Object) ? current : BlankReference(t, owner, depth, fieldName, key, prefab);
			if (t.IsValueType && t.Assembly == s_Engine)
				return current;
			if (nesting >= MaxNesting)
				return current;
			object value = current ?? New(t);
			FillFields(value, owner, depth, nesting + 1, null);
			return value;
		}

		// An element of an array field is named after the field and its index.
		static readonly char[] s_Digits = "0123456789".ToCharArray();

		// Components and GameObjects become blank children; prefab references (but not the scene's "...PrefabGenerator"
		// components that make them) a whole blank prefab, with the script the host's art names for it; assets a blank asset.
		static Object BlankReference(Type t, GameObject owner, int depth, string fieldName, string key, Type prefab)
		{
			// A prefab field typed Object that the host's art names a script for holds the prefab's GameObject.
			if (prefab != null && t == typeof(Object))
				t = typeof(GameObject);
			// A field of an abstract type holds some concrete one, which blank art can't tell: the first that the type's
			// library declares (a LayoutGroup a HorizontalLayoutGroup), as any of them does what the field's type offers.
			if (t.IsAbstract)
				t = Array.Find(t.Assembly.GetTypes(), c => !c.IsAbstract && c.IsSubclassOf(t)) ?? t;
			if (t.IsAbstract || t.IsInterface || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))
				return null;
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				if (prefab != null || fieldName.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 && !fieldName.TrimEnd(s_Digits).EndsWith("Generator", StringComparison.Ordinal))
					return Prefab(t, prefab ?? (t == typeof(GameObject) ? null : t), fieldName, key);
				if (depth >= MaxBlankDepth)
					return null;
				GameObject go = new GameObject(fieldName, true, owner.scene);
				go.transform.SetParent(owner.transform, false);
				Object result = go;
				if (t != typeof(GameObject))
					result = go.AddComponentQuiet(t);
				FillObject(go, depth + 1, key);
				return result;
			}
			Object asset = (Object)New(t);
			if (asset is ScriptableObject && depth < MaxBlankDepth)
				FillFields(asset, owner, depth + 1, 0, null);
			return asset;
		}

		static Object Prefab(Type t, Type script, string name, string key)
		{
			Object asset;
			if (!s_Prefabs.TryGetValue(key + "/" + name, out asset))
			{
				GameObject go = new GameObject(name, true, PlayerLoop.s_Assets);
				if (script != null)
					go.AddComponentQuiet(script);
				s_Prefabs[key + "/" + name] = go;
				FillObject(go, 0, key);
				if (script != null)
					PlayerHost.ArtChildren(go.GetComponent(script));
				asset = go;
			}
			return t == typeof(GameObject) ? asset : ((GameObject)asset).GetComponent(t);
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original, Transform parent, bool worldSpace)
		{
			if (Object.IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");

			GameObject source = original as GameObject;
			if (original is Component comp)
				source = comp.m_GameObject;
			if ((object)source == null)
			{
				Object copy = original is Material material ? new Material(material) : (Object)New(original.GetType());
				CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone;
			PlayerLoop.s_Defer++;
			try
			{
				clone = CloneTree(source, map);
				foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				{
					if (pair.Key is Component)
						CopyFields(pair.Key, pair.Value, map, 0);
				}
				clone.name = source.name + "(Clone)";
				Transform t = clone.transform;
				if (worldSpace && (object)parent != null)
				{
					t.m_LocalPosition = source.transform.position;
					t.m_LocalRotation = source.transform.rotation;
					t.m_LocalScale = source.transform.lossyScale;
					t.SetParent(parent, true);
				}
				else if ((object)parent != null)
				{
					t.SetParent(parent, false);
				}
			}
			finally
			{
				PlayerLoop.s_Defer--;
			}
			PlayerLoop.Refresh(clone);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name, source.transform is RectTransform, PlayerLoop.s_CreationScene);
			go.m_ActiveSelf = source.m_ActiveSelf;
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform)
					continue;
				Component copy = (Component)New(c.GetType());
				copy.m_GameObject = go;
				go.m_Components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.m_Children)
			{
				GameObject childCopy = CloneTree(child.m_GameObject, map);
				childCopy.transform.SetParent(go.transform, false);
			}
			return go;
		}

		static void CopyFields(object source, object target, Dictionary<object, object> map, int nesting)
		{
			foreach (FieldInfo f in Fields(source.GetType(), true))
				f.SetValue(target, CopyValue(f.GetValue(source), map, nesting));
		}

		static object CopyValue(object value, Dictionary<object, object> map, int nesting)
		{
			if (value == null)
				return null;
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string)
				return value;
			if (value is Object o)
			{
				object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map, nesting), i);
				return copy;
			}
			if (value is IList list && t.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list)
					copy.Add(CopyValue(item, map, nesting));
				return copy;
			}
			if (t.IsValueType && t.Assembly == s_Engine)
				return value;
			if (nesting >= MaxNesting)
				return null;
			object result = New(t);
			CopyFields(value, result, map, nesting + 1);
			return result;
		}
	}
}
