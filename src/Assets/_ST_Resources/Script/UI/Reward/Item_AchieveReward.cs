/*
 * Shows an achievement reward by passing item ID and count to its slot.
 */
using UnityEngine;

public class Item_AchieveReward : MonoBehaviour
{
	[SerializeField]
	private RewardItemSlotItem m_RewardItemSlotItem;

	public void SetReward(int itemID, int count)
	{
		m_RewardItemSlotItem.SetItem(itemID, count);
	}
}
