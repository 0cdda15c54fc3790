/*
 * Fills one row of a reward list: SetData draws the reward icon through the shared slot item and
 * writes a count or message text. It shows a hero card only for heroExp and inscription rewards,
 * creating that card on first need and hiding it for other types so a reused row does not keep a
 * stale hero.
 */
using AL;
using UnityEngine;

public class RewardListItem : STScrollRectItem
{
	[SerializeField]
	private RewardItemSlotItem m_RewardItemSlot;
	[SerializeField]
	private Transform m_CharListItemParentTransform;

	[SerializeField]
	private GameObject m_CharListItemPrefab;

	[SerializeField]
	private STText m_Text;

	private GameCharListItem m_HeroListItem;

	public RewardListItem SetData(GiantRewardData rewardData)
	{
		SetItemSlot(rewardData);
		SetString(rewardData);
		SetHero(rewardData);

		return this;
	}

	private void SetItemSlot(GiantRewardData rewardData)
	{
		switch (rewardData.type)
		{
			case "feverStar":
				m_RewardItemSlot.SetSprite(SpriteType.Icon_FeverStar_Large, 0, 0);
				break;
			case "giant":
				m_RewardItemSlot.SetGiant(rewardData.id);
				break;
			case "core":
				m_RewardItemSlot.SetCore(rewardData.id, rewardData.value);
				break;
			case "inscription":
				// The reward's value is used as an index into the hero's inscription list, and its
				// id as the hero id.
				int idInscriptionData = AccountDataStore.instance.GetHeroData(rewardData.id).inscription[rewardData.value].idInscription;
				m_RewardItemSlot.SetInscription(idInscriptionData);
				break;
			case "heroExp":
				m_RewardItemSlot.SetSprite(SpriteType.Icon_HeroExp, 0, 0);
				break;
			case "hero":
				m_RewardItemSlot.SetHero(rewardData.id);
				break;
			default:
				m_RewardItemSlot.SetItem(rewardData.id, 0);
				break;
		}
	}

	private void SetString(GiantRewardData rewardData)
	{
		switch (rewardData.type)
		{
			case "item":
				// For a value of 5, items show "x 5" and other numeric rewards "+ 5"; inscriptions
				// show a fixed completion text.
				m_Text.text = Util.StringFormat("x {0}", rewardData.value);
				break;
			case "inscription":
				m_Text.text = Datatable.Inst.GetUIText(UITextEnum.NPC_INSCRIPTION_COMPLETE);
				break;
			default:
				m_Text.text = Util.StringFormat("+ {0}", rewardData.value);
				break;
		}		
	}

	private void SetHero(GiantRewardData rewardData)
	{
		if(rewardData.type == "heroExp" ||
			rewardData.type == "inscription")
		{
			if(m_HeroListItem == null)
			{
				// Made once per row and reused; later calls only toggle and refill it.
				m_HeroListItem = Giant.Util.MakeItem<GameObject>(m_CharListItemPrefab, m_CharListItemParentTransform, false).GetComponent<GameCharListItem>();
			}

			m_HeroListItem.gameObject.SetActive(true);
			m_HeroListItem.SetHeroData(AccountDataStore.instance.GetHeroData(rewardData.id));
		}
		else
		{
			if(m_HeroListItem != null)
			{
				m_HeroListItem.gameObject.SetActive(false);
			}
		}
	}
}
