// Stands in for Unity's engine: the player loop (lifecycle messages, coroutines, Invoke, delayed Destroy, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal sealed class SceneData
	{
		internal readonly bool loaded;
		internal readonly List<GameObject> roots = new List<GameObject>();

		internal SceneData(bool loaded) { this.loaded = loaded; }
	}

	internal static class PlayerLoop
	{
		sealed class Messages
		{
			/// <summary>
			/// Only these seven messages are looked up and sent, and the stub never sends
			/// FixedUpdate, OnGUI or the collision and trigger messages that Unity also sends.
			/// </summary>
			internal MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy;
		}

		sealed class InvokeCall
		{
			internal MonoBehaviour owner;
			internal string methodName;
			internal float time;
		}

		sealed class PendingLoad
		{
			internal string name;
			internal AsyncOperation operation;
		}

		internal static SceneData s_ActiveScene;
		internal static SceneData s_DontDestroyScene;
		// Prefabs and other assets: a scene that is never loaded, so its objects get no messages.
		internal static SceneData s_Assets;
		// Where new GameObjects go: the active scene, or the scene being loaded.
		internal static SceneData s_CreationScene;
		// Above zero while a scene or a blank-art object is being built: Awake and OnEnable wait.
		internal static int s_Defer;

		// Behaviours whose OnEnable has run, in that order (the order of Start, Update and LateUpdate).
		static readonly List<MonoBehaviour> s_Enabled = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeCall> s_Invokes = new List<InvokeCall>();
		static readonly List<Object> s_Destroys = new List<Object>();
		static readonly List<PendingLoad> s_Loads = new List<PendingLoad>();
		static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();

		static PlayerLoop() { Reset(); }

		// Everything built so far is gone (as null, without messages) and a new empty scene is active.
		internal static void Reset()
		{
			foreach (SceneData scene in new SceneData[] { s_ActiveScene, s_DontDestroyScene, s_Assets })
			{
				if (scene == null)
					continue;
				List<GameObject> all = new List<GameObject>();
				foreach (GameObject root in scene.roots)
					Collect(root, all);
				MarkDestroyed(all);
			}
			s_ActiveScene = new SceneData(true);
			s_DontDestroyScene = new SceneData(true);
			s_Assets = new SceneData(false);
			s_CreationScene = s_ActiveScene;
			s_Defer = 0;
			s_Enabled.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			s_Loads.Clear();
		}

		internal static bool IsLive(GameObject go)
		{
			return !Object.IsNull(go) && go.activeInHierarchy && go.scene.loaded;
		}

		internal static IEnumerable<GameObject> LoadedRoots()
		{
			List<GameObject> roots = new List<GameObject>(s_ActiveScene.roots);
			roots.AddRange(s_DontDestroyScene.roots);
			return roots;
		}

		// ---- messages ----

		static Messages GetMessages(Type type)
		{
			Messages m;
			if (!s_Messages.TryGetValue(type, out m))
			{
				m = new Messages();
				m.Awake = FindMethod(type, "Awake", 0);
				m.OnEnable = FindMethod(type, "OnEnable", 0);
				m.Start = FindMethod(type, "Start", 0);
				m.Update = FindMethod(type, "Update", 0);
				m.LateUpdate = FindMethod(type, "LateUpdate", 0);
				m.OnDisable = FindMethod(type, "OnDisable", 0);
				m.OnDestroy = FindMethod(type, "OnDestroy", 0);
				s_Messages[type] = m;
			}
			return m;
		}

		// Unity finds a message by name in the class or any base class, whatever its access.
		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition)
						return m;
				}
			}
			return null;
		}

		static object Call(MonoBehaviour mb, MethodInfo method)
		{
			if (method == null)
				return null;
			try
			{
				return method.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			return null;
		}

		// Brings every behaviour of the object and its children in line with its active state.
		internal static void Refresh(GameObject go)
		{
			if (s_Defer > 0 || Object.IsNull(go))
				return;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c is MonoBehaviour mb)
					RefreshBehaviour(mb);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				Refresh(child.m_GameObject);
		}

		internal static void RefreshBehaviour(MonoBehaviour mb)
		{
			if (s_Defer > 0 || Object.IsNull(mb))
				return;
			bool live = IsLive(mb.m_GameObject);
			if (live && !mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Call(mb, GetMessages(mb.GetType()).Awake);
				if (Object.IsNull(mb))
					return;
				live = IsLive(mb.m_GameObject);
			}
			bool enable = live && mb.enabled;
			if (enable && !mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = true;
				s_Enabled.Add(mb);
				Call(mb, GetMessages(mb.GetType()).OnEnable);
			}
			else if (!enable && mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = false;
				s_Enabled.Remove(mb);
				// Deactivating the object stops its coroutines; disabling only the script does not.
				if (!live)
					StopCoroutines(mb);
				Call(mb, GetMessages(mb.GetType()).OnDisable);
			}
		}

		// ---- the frame ----

		internal static void RunFrame()
		{
			// No fixed-timestep or physics step runs in this frame, unlike Unity's player loop,
			// which runs FixedUpdate and physics before Update.
			Time.Advance();
			Input.BeginFrame();
			ProcessLoads();
			RunStarts();
			PlayerHost.ProcessTaps();
			foreach (MonoBehaviour mb in s_Enabled.ToArray())
			{
				if (mb.m_OnEnableCalled && mb.m_Started)
					Call(mb, GetMessages(mb.GetType()).Update);
			}
			AI.NavMeshAgent.MoveAll();
			RunCoroutines(false);
			RunInvokes();
			foreach (MonoBehaviour mb in s_Enabled.ToArray())
			{
				if (mb.m_OnEnableCalled && mb.m_Started)
					Call(mb, GetMessages(mb.GetType()).LateUpdate);
			}
			ProcessDestroys();
			RunCoroutines(true);
		}

		// Start runs once, before the first Update, for every enabled behaviour.
		static void RunStarts()
		{
			for (int pass = 0; pass < 16; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in s_Enabled.ToArray())
				{
					if (mb.m_Started || !mb.m_OnEnableCalled)
						continue;
					any = true;
					mb.m_Started = true;
					object result = Call(mb, GetMessages(mb.GetType()).Start);
					if (result is IEnumerator routine && !Object.IsNull(mb))
						mb.StartCoroutine(routine);
				}
				if (!any)
					break;
			}
		}

		// ---- coroutines ----

		internal static void StartCoroutine(Coroutine c)
		{
			s_Coroutines.Add(c);
			Step(c);
		}

		internal static void StopCoroutine(Coroutine c)
		{
			c.m_Running = false;
			c.m_Owner.m_Coroutines.Remove(c);
		}

		static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in mb.m_Coroutines.ToArray())
				StopCoroutine(c);
		}

		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			StopCoroutine(c);
			Coroutine waiter = c.m_Waiter;
			if (waiter != null && waiter.m_Running && ReferenceEquals(waiter.m_Wait, c))
				Step(waiter);
		}

		// Runs the coroutine until its next yield and notes what it waits for.
		static void Step(Coroutine c)
		{
			while (c.m_Running)
			{
				IEnumerator top = c.m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(c);
					return;
				}
				if (!c.m_Running)
					return;
				if (!moved)
				{
					c.m_Stack.Pop();
					if (c.m_Stack.Count == 0)
					{
						Finish(c);
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					c.m_Stack.Push(nested);
					continue;
				}
				if (y is Coroutine other)
				{
					if (other.m_Done)
						continue;
					other.m_Waiter = c;
				}
				c.m_Wait = y;
				c.m_ResumeFrame = Time.frameCount + 1;
				if (y is WaitForSeconds wait)
					c.m_ResumeTime = Time.time + wait.m_Seconds;
				return;
			}
		}

		static bool IsReady(Coroutine c, bool endOfFrame)
		{
			object w = c.m_Wait;
			if (w is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame)
				return false;
			if (w is Coroutine other)
				return other.m_Done;
			if (w is AsyncOperation op)
				return op.isDone;
			if (Time.frameCount < c.m_ResumeFrame)
				return false;
			if (w is WaitForSeconds)
				return Time.time >= c.m_ResumeTime;
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Running && IsReady(c, endOfFrame))
					Step(c);
			}
			s_Coroutines.RemoveAll(c => !c.m_Running);
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float time)
		{
			s_Invokes.Add(new InvokeCall { owner = owner, methodName = methodName, time = Time.time + time });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string methodName)
		{
			s_Invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (methodName == null || i.methodName == methodName));
		}

		static void RunInvokes()
		{
			foreach (InvokeCall call in s_Invokes.ToArray())
			{
				if (Object.IsNull(call.owner))
				{
					s_Invokes.Remove(call);
					continue;
				}
				if (Time.time < call.time || !s_Invokes.Contains(call))
					continue;
				s_Invokes.Remove(call);
				MethodInfo method = FindMethod(call.owner.GetType(), call.methodName, 0);
				if (method == null)
					Debug.LogError("Trying to Invoke method: " + call.owner.GetType().Name + "." + call.methodName + " couldn't be called.");
				else
					Call(call.owner, method);
			}
		}

		// ---- Destroy ----

		internal static void Destroy(Object obj)
		{
			if (!Object.IsNull(obj))
				s_Destroys.Add(obj);
		}

		// The ones asked for during this frame; those asked for meanwhile wait for the next frame's end.
		static void ProcessDestroys()
		{
			Object[] pending = s_Destroys.ToArray();
			s_Destroys.Clear();
			foreach (Object obj in pending)
				DestroyNow(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj))
				return;
			if (obj is GameObject go)
			{
				DestroyGameObject(go);
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
					DestroyBehaviours(new List<MonoBehaviour> { mb });
				c.m_GameObject.m_Components.Remove(c);
				c.m_Destroyed = true;
			}
			else
			{
				obj.m_Destroyed = true;
			}
		}

		// The object leaves its parent; then OnDisable and OnDestroy run for the whole hierarchy.
		static void DestroyGameObject(GameObject go)
		{
			Transform t = go.transform;
			if ((object)t.m_Parent != null)
				t.m_Parent.m_Children.Remove(t);
			else
				go.m_Scene.roots.Remove(go);

			List<GameObject> all = new List<GameObject>();
			Collect(go, all);
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject g in all)
			{
				foreach (Component c in g.m_Components)
				{
					if (c is MonoBehaviour mb)
						behaviours.Add(mb);
				}
			}
			DestroyBehaviours(behaviours);
			MarkDestroyed(all);
		}

		static void Collect(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform.m_Children)
				Collect(child.m_GameObject, all);
		}

		static void MarkDestroyed(List<GameObject> all)
		{
			foreach (GameObject g in all)
			{
				foreach (Component c in g.m_Components)
					c.m_Destroyed = true;
				g.m_Destroyed = true;
			}
		}

		static void DestroyBehaviours(List<MonoBehaviour> behaviours)
		{
			foreach (MonoBehaviour mb in behaviours)
			{
				StopCoroutines(mb);
				CancelInvoke(mb, null);
				if (mb.m_OnEnableCalled)
				{
					mb.m_OnEnableCalled = false;
					s_Enabled.Remove(mb);
					Call(mb, GetMessages(mb.GetType()).OnDisable);
				}
			}
			foreach (MonoBehaviour mb in behaviours)
			{
				if (mb.m_Awoken)
				{
					mb.m_Awoken = false;
					Call(mb, GetMessages(mb.GetType()).OnDestroy);
				}
				mb.m_Destroyed = true;
			}
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (target is Component c)
				go = c.m_GameObject;
			if (Object.IsNull(go))
				return;
			if ((object)go.transform.m_Parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.m_Scene.roots.Remove(go);
			go.m_Scene = s_DontDestroyScene;
			s_DontDestroyScene.roots.Add(go);
		}

		// ---- scenes ----

		internal static void RequestLoad(string name, AsyncOperation operation)
		{
			s_Loads.Add(new PendingLoad { name = name, operation = operation });
		}

		/// <summary>
		/// Each pending load is finished whole at the start of the next frame, while Unity's
		/// asynchronous loads can take several frames.
		/// </summary>
		static void ProcessLoads()
		{
			foreach (PendingLoad load in s_Loads.ToArray())
			{
				s_Loads.Remove(load);
				LoadNow(load.name);
				load.operation.Complete();
			}
		}

		// Drops the active scene's objects, builds the registered content, then wakes it.
		internal static void LoadNow(string name)
		{
			// Every load replaces the active scene as Unity's single mode does, and nothing here
			// keeps that scene loaded as Unity's additive mode would.
			foreach (GameObject root in s_ActiveScene.roots.ToArray())
				DestroyNow(root);
			SceneData scene = new SceneData(true);
			s_ActiveScene = scene;
			s_CreationScene = scene;
			s_Defer++;
			try
			{
				PlayerHost.RunSceneContent(name);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				s_Defer--;
				s_CreationScene = s_ActiveScene;
			}
			foreach (GameObject root in scene.roots.ToArray())
				Refresh(root);
			PlayerHost.OnSceneLoaded(name);
			SceneManager.RaiseSceneLoaded(name);
		}
	}
}
