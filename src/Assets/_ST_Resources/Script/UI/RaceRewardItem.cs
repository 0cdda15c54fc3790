/*
 * Shows one tier row of the group battle reward table. SetData fills the chest sprites, a grayed
 * reward slot and the point range from the table row for the id, then hides every part. ShowItem
 * must follow before anything is visible, and it reveals the slot, the point text and the disabled
 * overlay. SetSelected ungrays the slot, shows the got or not-got marker, and tweens the slot to a
 * target, hiding it and calling back once the move ends.
 */
using DG.Tweening;
using STDOTweenExtensions;
using UnityEngine;

public class RaceRewardItem : MonoBehaviour
{
	[SerializeField]
	private STImage[] m_ChestImages;

	[SerializeField]
	private RewardItemSlotItem m_RewardItemSlotItem;

	[SerializeField]
	private STText m_PointText;

	[SerializeField]
	private SpriteSet m_BoxSpriteSet;

	[SerializeField]
	private GameObject m_DisableObject;

	[SerializeField]
	private GameObject m_GetObject;

	[SerializeField]
	private GameObject m_NoneGetObject;

	public void SetData(int id)
	{
		Datatable.GroupBattleReward groupBattleReward = Datatable.Inst.dtGroupBattleReward[id];
		// The sprite type is a base value plus the zero-based row index, so id 1 gives 940 and id
		// 3 gives 942; every chest image gets the same sprite.
		Sprite sprite = m_BoxSpriteSet.GetSprite((SpriteType)(940 + (id - 1)));
		for (int i = 0; i < m_ChestImages.Length; i++)
		{
			m_ChestImages[i].sprite = sprite;
		}
		m_RewardItemSlotItem.SetItem(11, groupBattleReward.Gold);
		m_RewardItemSlotItem.SetGrayScale(isGrayScale: true);
		// A negative Max marks an open-ended tier, so only the minimum is printed.
		if (groupBattleReward.Max < 0)
		{
			m_PointText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_GROUP_POINT_MIN, groupBattleReward.Min);
		}
		else
		{
			m_PointText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_GROUP_POINT_MINMAX, groupBattleReward.Min, groupBattleReward.Max);
		}
		m_RewardItemSlotItem.gameObject.SetActive(value: false);
		m_PointText.gameObject.SetActive(value: false);
		m_DisableObject.SetActive(value: false);
		m_GetObject.SetActive(value: false);
		m_NoneGetObject.SetActive(value: false);
	}

	public void ShowItem()
	{
		m_PointText.gameObject.SetActive(value: true);
		m_DisableObject.SetActive(value: true);
		m_RewardItemSlotItem.gameObject.SetActive(value: true);
	}

	public void SetSelected(bool isGet, Vector2 moveTargetPosition, float goldMoveTime, float goldMoveDelayTime, System.Action onEndAnimation)
	{
		if (m_RewardItemSlotItem != null)
		{
			m_RewardItemSlotItem.SetGrayScale(isGrayScale: false);
		}
		m_DisableObject.SetActive(value: false);
		m_GetObject.SetActive(isGet);
		m_NoneGetObject.SetActive(!isGet);
		// The move waits goldMoveDelayTime before starting; on completion the slot hides itself
		// and then onEndAnimation runs if one was passed.
		m_RewardItemSlotItem.rectTransformRef.DOMoveXY(moveTargetPosition.x, moveTargetPosition.y, goldMoveTime).OnComplete(delegate
		{
			m_RewardItemSlotItem.gameObject.SetActive(value: false);
			if (onEndAnimation != null)
			{
				onEndAnimation();
			}
		}).SetDelay(goldMoveDelayTime);
	}
}
