// Stands in for Unity's engine: the host side of the player (what Unity's runtime and editor do), for stubs/UnityPlayer and the tests.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class PlayerHost
	{
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, int> s_ArtLengths = new Dictionary<string, int>();
		static readonly Dictionary<string, Type[]> s_ArtPrefabs = new Dictionary<string, Type[]>();
		static readonly Dictionary<string, object> s_ArtValues = new Dictionary<string, object>();
		static readonly Dictionary<Type, Action<Component>> s_ArtChildren = new Dictionary<Type, Action<Component>>();
		static readonly List<GameObject> s_Taps = new List<GameObject>();
		static readonly Stopwatch s_Clock = new Stopwatch();

		// Scene names in the order the game asked for them or loaded them.
		public static readonly List<string> requestedScenes = new List<string>();
		public static readonly List<string> loadedScenes = new List<string>();
		// Addresses the game asked to open (Application.OpenURL), in order.
		public static readonly List<string> openedUrls = new List<string>();

		// Errors and exceptions logged (Debug.LogError, LogException, exceptions in scripts).
		public static readonly List<string> errors = new List<string>();
		public static bool logToConsole = true;
		// Application.Quit was called: frames stop running.
		public static bool quitRequested { get; internal set; }

		// Each frame advances the clock by this much; with realTime the loop also waits that long.
		internal const float frameTime = 1f / 30f;
		public static bool realTime;

		// The persistent data folder (PlayerPrefs too); null means a folder beside the program.
		public static string persistentDataPath;

		public static void RegisterScene(string name, Action content) { s_Scenes[name] = content; }

		// What the art holds in an array (or list) field of a script where the code indexes it (one object a tab, a state...):
		// a blank object of that script gets that many blank elements there instead of none. The field may be a
		// path through the object that blank art made for a field of the script ("m_Generator.m_Items").
		public static void SetArtLength(Type script, string field, int length) { s_ArtLengths[script.FullName + "." + field] = length; }

		// What a prefab file names where blank art can't tell: the script on the root of the prefab that a prefab
		// reference of the script holds (a GameObject field, or a generator's "m_Generator.m_Prefab"), or one a slot
		// of a prefab array (null: an empty slot).
		public static void SetArtPrefab(Type script, string field, params Type[] scripts) { s_ArtPrefabs[script.FullName + "." + field] = scripts; }

		// A value that a prefab file sets in a field of the script (a count, a flag), where blank art leaves the type's default.
		public static void SetArtValue(Type script, string field, object value) { s_ArtValues[script.FullName + "." + field] = value; }

		internal static bool ArtValue(string key, out object value) { return s_ArtValues.TryGetValue(key, out value); }

		// What a prefab file holds that no field names (children that its script finds with GetComponentsInChildren):
		// the host makes them in each blank prefab with the script on its root, once blank art has filled it.
		public static void SetArtChildren(Type script, Action<Component> children) { s_ArtChildren[script] = children; }

		internal static void ArtChildren(Component root)
		{
			Action<Component> children;
			if (root != null && s_ArtChildren.TryGetValue(root.GetType(), out children))
				children(root);
		}

		internal static bool HasArt(string key) { return s_ArtLengths.ContainsKey(key) || s_ArtPrefabs.ContainsKey(key) || s_ArtValues.ContainsKey(key); }

		internal static bool HasArtPrefab(string key) { return s_ArtPrefabs.ContainsKey(key); }

		internal static int ArtLength(string key)
		{
			int length;
			Type[] scripts;
			if (s_ArtPrefabs.TryGetValue(key, out scripts))
				return scripts.Length;
			return s_ArtLengths.TryGetValue(key, out length) ? length : 0;
		}

		internal static Type ArtPrefab(string key, int index)
		{
			Type[] scripts;
			return s_ArtPrefabs.TryGetValue(key, out scripts) && index < scripts.Length ? scripts[index] : null;
		}

		public static bool IsSceneRegistered(string name) { return s_Scenes.ContainsKey(name); }

		// Loads the scene now (as the player does with the first scene) and runs its Awake and OnEnable.
		public static void LoadScene(string name)
		{
			if (OnSceneRequested(name))
				PlayerLoop.LoadNow(name);
		}

		public static void RunFrame()
		{
			if (realTime)
			{
				double wait = frameTime * 1000.0 - s_Clock.Elapsed.TotalMilliseconds;
				if (s_Clock.IsRunning && wait > 0)
					Thread.Sleep((int)wait);
				s_Clock.Restart();
			}
			PlayerLoop.RunFrame();
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count && !quitRequested; i++)
				RunFrame();
		}

		// Runs frames until the condition holds (true) or the cap is reached or the game quits (false).
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames && !quitRequested; i++)
			{
				if (condition())
					return true;
				RunFrame();
			}
			return condition();
		}

		// A scene object whose serialized fields are filled as Unity deserializes a prefab with blank art.
		public static T CreateSceneObject<T>(string name = null) where T : Component
		{
			Component c = Serialization.CreateBlank(typeof(T), name, false);
			PlayerLoop.Refresh(c.m_GameObject);
			return (T)c;
		}

		// The same as a prefab asset: it gets no messages until instantiated.
		public static T CreatePrefab<T>(string name = null) where T : Component
		{
			return (T)Serialization.CreateBlank(typeof(T), name, true);
		}

		public static void PressKey(KeyCode key) { Input.Press(key); }

		// A tap on the object (a Button...): the click goes to its handler next frame.
		public static void Tap(Component target) { s_Taps.Add(target.gameObject); }

		// Drops every object, scene, pending call and record, and puts the settings back, for the next test.
		public static void Reset()
		{
			realTime = false;
			logToConsole = true;
			persistentDataPath = null;
			PlayerLoop.Reset();
			SceneManager.ClearHandlers();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reload();
			s_Scenes.Clear();
			s_ArtLengths.Clear();
			s_ArtPrefabs.Clear();
			s_ArtValues.Clear();
			s_ArtChildren.Clear();
			Serialization.Reset();
			s_Taps.Clear();
			requestedScenes.Clear();
			loadedScenes.Clear();
			openedUrls.Clear();
			errors.Clear();
			quitRequested = false;
		}

		internal static bool OnSceneRequested(string name)
		{
			requestedScenes.Add(name);
			if (s_Scenes.ContainsKey(name))
				return true;
			Debug.LogWarning("Scene '" + name + "' couldn't be loaded: the host registered no content for it.");
			return false;
		}

		internal static void RunSceneContent(string name) { s_Scenes[name](); }

		internal static void OnSceneLoaded(string name) { loadedScenes.Add(name); }

		internal static void ProcessTaps()
		{
			foreach (GameObject target in s_Taps.ToArray())
			{
				s_Taps.Remove(target);
				if (!PlayerLoop.IsLive(target))
					continue;
				Vector3 p = target.transform.position;
				Input.s_MousePosition = new Vector3(p.x, p.y, 0f);
				PointerEventData data = new PointerEventData();
				data.position = new Vector2(p.x, p.y);
				Click(target, data);
			}
		}

		// As the event system does: the nearest object, from the target up, that handles the click.
		static void Click(GameObject target, PointerEventData data)
		{
			for (Transform t = target.transform; (object)t != null; t = t.m_Parent)
			{
				IPointerClickHandler[] handlers = t.m_GameObject.GetComponents<IPointerClickHandler>();
				bool handled = false;
				foreach (IPointerClickHandler h in handlers)
				{
					if (h is Behaviour b && !b.isActiveAndEnabled)
						continue;
					handled = true;
					try
					{
						h.OnPointerClick(data);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
				if (handled)
					return;
			}
		}

		internal static void ReportError(string message)
		{
			errors.Add(message);
			if (logToConsole)
				Console.Error.WriteLine(message);
		}
	}
}
