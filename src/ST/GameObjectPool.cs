using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 프리팹별 게임 오브젝트 풀 : Pop 으로 꺼내고 Push 로 돌려놓는다.
/// 이름으로 등록한 프리팹(에셋 번들에서 읽은 것)은 이름으로 꺼낼 수 있다.
/// autoDisable 로 꺼낸 오브젝트는 스스로 꺼지면(연출이 끝나면) 풀로 돌아간다.
/// 꺼낸 프레임에 바로 꺼 둔 것(숨긴 채 준비하는 캐릭터)은 꺼낸 쪽의 것으로 남는다.
/// </summary>
public static class GameObjectPool
{
	private static Dictionary<string, Object> m_PrefabByName = new Dictionary<string, Object>();
	private static Dictionary<Object, Stack<GameObject>> m_PoolByPrefab = new Dictionary<Object, Stack<GameObject>>();
	private static Dictionary<GameObject, Object> m_PrefabByInstance = new Dictionary<GameObject, Object>();
	private static List<GameObject> m_AutoDisableInstances = new List<GameObject>();
	private static Dictionary<GameObject, int> m_PopFrameByInstance = new Dictionary<GameObject, int>();	// autoDisable 로 꺼낸 프레임

	/// <summary>
	/// isGameObject 가 false 면 꺼내 쓰지 않는 에셋(머티리얼 등)을 이름으로 보관만 한다
	/// </summary>
	public static void RegisterPrefab(string prefabName, Object prefab, bool isGameObject = true)
	{
		m_PrefabByName[prefabName] = prefab;
		if (isGameObject && prefab != null && m_PoolByPrefab.ContainsKey(prefab) == false)
		{
			m_PoolByPrefab[prefab] = new Stack<GameObject>();
		}
	}

	public static Object GetPrefab(string prefabName)
	{
		Object prefab;
		m_PrefabByName.TryGetValue(prefabName, out prefab);
		return prefab;
	}

	public static bool ContainsKey(string prefabName)
	{
		return m_PrefabByName.ContainsKey(prefabName);
	}

	public static bool ContainsKey(Object prefab)
	{
		return m_PrefabByName.ContainsKey(prefab.name);
	}

	public static GameObject Pop(Object prefab, bool autoDisable = false, Transform parent = null, bool resetLocalTransform = true)
	{
		GameObject instance = PopInstance(prefab, autoDisable, parent);
		if (resetLocalTransform)
		{
			Transform instanceTransform = instance.transform;
			instanceTransform.localPosition = Vector3.zero;
			instanceTransform.localRotation = Quaternion.identity;
			instanceTransform.localScale = Vector3.one;
		}
		instance.SetActive(true);
		return instance;
	}

	public static GameObject Pop(Object prefab, bool autoDisable, Vector3 position, Quaternion rotation, bool isLocal, Transform parent)
	{
		GameObject instance = PopInstance(prefab, autoDisable, parent);
		Transform instanceTransform = instance.transform;
		if (isLocal)
		{
			instanceTransform.localPosition = position;
			instanceTransform.localRotation = rotation;
		}
		else
		{
			instanceTransform.position = position;
			instanceTransform.rotation = rotation;
		}
		instance.SetActive(true);
		return instance;
	}

	public static GameObject Pop(string prefabName, bool autoDisable, Vector3 position, Quaternion rotation, bool isLocal, Transform parent)
	{
		return Pop(GetPrefab(prefabName), autoDisable, position, rotation, isLocal, parent);
	}

	/// <summary>
	/// 풀에서 꺼낸 오브젝트는 꺼서 풀로 돌려놓고, 풀에서 꺼낸 것이 아니면 지운다
	/// </summary>
	public static void Push(GameObject instance)
	{
		Object prefab;
		if (m_PrefabByInstance.TryGetValue(instance, out prefab) == false)
		{
			Object.Destroy(instance);
			return;
		}

		m_AutoDisableInstances.Remove(instance);
		instance.SetActive(false);
		Stack<GameObject> pool = m_PoolByPrefab[prefab];
		if (pool.Contains(instance) == false) { pool.Push(instance); }
	}

	private static GameObject PopInstance(Object prefab, bool autoDisable, Transform parent)
	{
		CollectAutoDisableInstances();

		Stack<GameObject> pool;
		if (m_PoolByPrefab.TryGetValue(prefab, out pool) == false)
		{
			pool = new Stack<GameObject>();
			m_PoolByPrefab[prefab] = pool;
		}

		GameObject instance = null;
		while (instance == null && pool.Count > 0)
		{
			instance = pool.Pop();
		}

		if (instance == null)
		{
			GameObject prefabObject = prefab as GameObject;
			if (prefabObject == null) { prefabObject = ((Component)prefab).gameObject; }
			instance = Object.Instantiate(prefabObject, parent, false);
			m_PrefabByInstance[instance] = prefab;
		}
		else
		{
			instance.transform.SetParent(parent, false);
		}

		if (autoDisable)
		{
			m_AutoDisableInstances.Add(instance);
			m_PopFrameByInstance[instance] = Time.frameCount;
			if (instance.GetComponent<PopFrameWatcher>() == null) { instance.AddComponent<PopFrameWatcher>(); }
		}
		return instance;
	}

	/// <summary>
	/// 꺼낸 프레임에 꺼지면 autoDisable 목록에서 빼서 꺼낸 쪽의 것으로 남긴다
	/// </summary>
	private class PopFrameWatcher : MonoBehaviour
	{
		private void OnDisable()
		{
			int popFrame;
			if (gameObject.activeSelf == false && m_PopFrameByInstance.TryGetValue(gameObject, out popFrame) && popFrame == Time.frameCount)
			{
				m_AutoDisableInstances.Remove(gameObject);
			}
		}
	}

	/// <summary>
	/// autoDisable 로 꺼낸 오브젝트 중 꺼진 것을 풀로 돌려놓는다
	/// </summary>
	private static void CollectAutoDisableInstances()
	{
		for (int i = m_AutoDisableInstances.Count - 1; i >= 0; i--)
		{
			GameObject instance = m_AutoDisableInstances[i];
			if (instance == null)
			{
				m_PrefabByInstance.Remove(instance);
				m_PopFrameByInstance.Remove(instance);
				m_AutoDisableInstances.RemoveAt(i);
			}
			else if (instance.activeSelf == false && m_PopFrameByInstance[instance] < Time.frameCount)
			{
				Push(instance);
			}
		}
	}
}
