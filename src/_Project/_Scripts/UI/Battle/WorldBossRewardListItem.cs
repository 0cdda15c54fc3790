/*
 * One row of a ranking reward list, with two fillers. The RankingRewardDataGroup overload shows
 * one slot per reward, leaves out rewards beyond the slot count, and can mark the player's group.
 * The GBRanking overload shows at most two items. Unused slots are hidden.
 */
using UnityEngine;

// 순위 보상 아이템 : 순위(또는 비율)와 보상 아이템들
public class WorldBossRewardListItem : STScrollRectItem
{
	[SerializeField]
	private STText m_TitleText = null;
	[SerializeField]
	private RewardItemSlotItem[] m_RewardItemSlots = null;
	[SerializeField]
	private GameObject m_MyRankObj = null;
	[SerializeField]
	private GameObject m_LineObj = null;

	// 월드 보스, 결투 순위 보상 묶음 (isMyGroup : 내 순위가 받는 보상)
	public void SetData(Datatable.RankingRewardDataGroup rewardGroup, bool isMyGroup)
	{
		m_TitleText.text = rewardGroup.GetTitle();

		for (int i = 0; i < m_RewardItemSlots.Length; ++i)
		{
			bool isActive = i < rewardGroup.rewards.Count;
			m_RewardItemSlots[i].gameObject.SetActive(isActive);
			if (isActive)
			{
				// Each reward is a pair: x is the item id and y is the amount.
				m_RewardItemSlots[i].SetItem(rewardGroup.rewards[i].x, rewardGroup.rewards[i].y);
			}
		}

		m_MyRankObj.SetActive(isMyGroup);
		m_LineObj.SetActive(true);
	}

	// 길드전 순위 보상 (index 번째 줄, 모두 rankingCount 줄)
	public void SetData(int index, int rankingCount, Datatable.GBRanking gbRanking)
	{
		m_TitleText.text = Datatable.Inst.GetUIText(UITextEnum.WORLD_BOSS_REWARD_RANKING_FORMAT, gbRanking.Ranking);

		SetReward(0, gbRanking.RewardItemID_0, gbRanking.RewardItemVal_0);
		SetReward(1, gbRanking.RewardItemID_1, gbRanking.RewardItemVal_1);
		for (int i = 2; i < m_RewardItemSlots.Length; ++i)
		{
			m_RewardItemSlots[i].gameObject.SetActive(false);
		}

		m_MyRankObj.SetActive(false);
		// Draws the divider under every row but the last. With rankingCount 5, index 4 has none.
		m_LineObj.SetActive(index < rankingCount - 1);
	}

	private void SetReward(int slotIndex, int idItem, int value)
	{
		if (slotIndex >= m_RewardItemSlots.Length)
		{
			return;
		}

		m_RewardItemSlots[slotIndex].gameObject.SetActive(idItem != 0);
		if (idItem != 0)
		{
			m_RewardItemSlots[slotIndex].SetItem(idItem, value);
		}
	}
}
