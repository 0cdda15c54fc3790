/*
 * Builds every group battle reward row and drives how they are revealed and selected. SetData pops
 * one RaceRewardItem per table id, counting up from 1, so grade N addresses list entry N-1.
 * SetSelect moves the shared effect and reward slot to the target, hides the effect, and starts
 * the chosen row's tween. OnEndAnimation switches the effect on when that tween ends. Release
 * pushes every row back to the pool and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaceRewardsItem : MonoBehaviour
{
	[SerializeField]
	private GameObject m_RaceRewardItemPrefab;

	private List<RaceRewardItem> m_RewardItemList = new List<RaceRewardItem>();

	[SerializeField]
	private RewardItemSlotItem m_RewardItemSlotItem;

	[SerializeField]
	private GameObject m_RewardEffectObject;

	private Transform m_TransformRef;

	private void Awake()
	{
		m_TransformRef = base.transform;
	}

	public void SetData()
	{
		m_RewardEffectObject.SetActive(value: false);
		m_RewardItemSlotItem.gameObject.SetActive(value: false);
		int num = 1;
		// Ids must be contiguous: with ids 1, 2, 3 and 5 only three rows are built, because the
		// loop stops at the missing 4.
		while (Datatable.Inst.dtGroupBattleReward.ContainsKey(num))
		{
			RaceRewardItem component = GameObjectPool.Pop(m_RaceRewardItemPrefab, false, m_TransformRef).GetComponent<RaceRewardItem>();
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

	public bool ShowItem(int grade)
	{
		// Grades past the built rows return false, e.g. grade 6 when five rows exist.
		if (m_RewardItemList.Count < grade)
		{
			return false;
		}
		m_RewardItemList[grade - 1].ShowItem();
		return true;
	}

	public void ShowAllItem()
	{
		for (int i = 0; i < m_RewardItemList.Count; i++)
		{
			m_RewardItemList[i].ShowItem();
		}
	}

	public void SetSelect(int grade, bool isGet, float goldMoveTime, float goldMoveDelayTime, Vector2 moveTargetPosition)
	{
		m_RewardEffectObject.transform.position = new Vector3(moveTargetPosition.x, moveTargetPosition.y, m_RewardEffectObject.transform.position.z);
		m_RewardEffectObject.SetActive(value: false);
		m_RewardItemSlotItem.SetItem(11, Datatable.Inst.GetGroupBattleRewardGold(grade));
		m_RewardItemSlotItem.transform.position = new Vector3(moveTargetPosition.x, moveTargetPosition.y, m_RewardItemSlotItem.transform.position.z);
		// The row's tween gets OnEndAnimation as its callback, so the effect appears only after
		// the reward has finished moving.
		m_RewardItemList[grade - 1].SetSelected(isGet, moveTargetPosition, goldMoveTime, goldMoveDelayTime, OnEndAnimation);
	}

	private void OnEndAnimation()
	{
		m_RewardEffectObject.SetActive(value: true);
	}
}
