/*
 * Shows a stacked treasure chest by grade and hides itself when there is none. GetReward plays the
 * open effect and calls onComplete when the effect finishes, or at once with no chest.
 */
using System;
using UnityEngine;

// 레벨 업 팝업의 보물 상자 : 쌓인 보물 상자의 등급을 보이고, 열면 연출이 끝난 뒤 알린다
public class ChestTreasureBoxItem : MonoBehaviour
{
	[SerializeField]
	private STImage m_BoxImage = null;
	[SerializeField]
	private SpriteSet m_BoxSpriteSet = null;
	[SerializeField]
	private STEffectItem m_OpenEffectItem = null;

	private GiantTreasureChestData m_TreasureChestData = null;

	public void Init()
	{
		m_TreasureChestData = null;
		m_OpenEffectItem.Stop();
		m_OpenEffectItem.gameObject.SetActive(false);
		gameObject.SetActive(false);
	}

	public void SetTreasureChest(GiantTreasureChestData treasureChestData)
	{
		m_TreasureChestData = treasureChestData;

		// A null chest or a grade of 0 or less counts as no chest and hides the item.
		bool isStacked = treasureChestData != null && treasureChestData.grade > 0;
		gameObject.SetActive(isStacked);
		if (isStacked)
		{
			// Grade 1 uses Race_Box_1 and grade 3 the sprite type two members after it.
			m_BoxImage.sprite = m_BoxSpriteSet.GetSprite(SpriteType.Race_Box_1 + treasureChestData.grade - 1);
		}
	}

	// 상자를 여는 연출을 보이고, 끝나면(상자가 없으면 바로) onComplete
	public void GetReward(Action onComplete)
	{
		// Calls onComplete at once when there is no chest, so callers can chain without checking.
		if (m_TreasureChestData == null || m_TreasureChestData.grade <= 0)
		{
			if (onComplete != null)
			{
				onComplete();
			}
			return;
		}

		// Replaces the effect's completion action on each call, so only the latest onComplete
		// fires.
		m_OpenEffectItem.SetOnCompleteAction(item =>
		{
			if (onComplete != null)
			{
				onComplete();
			}
		});
		m_OpenEffectItem.Play();
	}
}
