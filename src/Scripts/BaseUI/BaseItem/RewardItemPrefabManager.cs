/*
 * Maps reward prefab kinds to prefabs set in the inspector and makes them reachable through a
 * static instance.
 */
using UnityEngine;

/// <summary>
/// 보상 슬롯에 들어가는 아이템 프리팹 (종류별)
/// </summary>
public class RewardItemPrefabManager : MonoBehaviour
{
	[SerializeField] private GameObject m_DefaultPrefab;
	[SerializeField] private GameObject m_CorePrefab;
	[SerializeField] private GameObject m_HeroPrefab;
	[SerializeField] private GameObject m_BMMixPrefab;

	/// <summary>
	/// This is set in Awake. It stays null until then, and if there are several objects, the last
	/// one to wake wins.
	/// </summary>
	private static RewardItemPrefabManager m_Inst;
	public static RewardItemPrefabManager Inst { get { return m_Inst; } }

	private void Awake()
	{
		m_Inst = this;
	}

	public GameObject GetPrefab(RewardItemPrefabType type)
	{
		switch (type)
		{
			case RewardItemPrefabType.Core: return m_CorePrefab;
			case RewardItemPrefabType.Hero: return m_HeroPrefab;
			case RewardItemPrefabType.BMMix: return m_BMMixPrefab;
		}
		// Every type without its own case, including unlisted values, gets the default prefab.
		return m_DefaultPrefab;
	}
}
