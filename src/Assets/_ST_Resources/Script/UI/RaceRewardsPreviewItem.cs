/*
 * Pops one RaceRewardPreviewItem for each consecutive reward id from 1 up to the first missing id
 * and keeps them in a list, so that Release can push each one back to the pool and clear it.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaceRewardsPreviewItem : MonoBehaviour
{
	[SerializeField]
	private GameObject m_RaceRewardItemPrefab;

	private List<RaceRewardPreviewItem> m_RewardItemList = new List<RaceRewardPreviewItem>();

	private Transform m_TransformRef;

	private void Awake()
	{
		m_TransformRef = base.transform;
	}

	public void SetData()
	{
		int num = 1;
		while (Datatable.Inst.dtGroupBattleReward.ContainsKey(num))
		{
			RaceRewardPreviewItem component = GameObjectPool.Pop(m_RaceRewardItemPrefab, false, m_TransformRef).GetComponent<RaceRewardPreviewItem>();
			component.SetData(num);
			m_RewardItemList.Add(component);
			num++;
		}
	}

	public void Release()
	{
		for (int i = 0; i < m_RewardItemList.Count; i++)
		{
			GameObjectPool.Push(m_RewardItemList[i].gameObject);
		}
		m_RewardItemList.Clear();
	}
}
